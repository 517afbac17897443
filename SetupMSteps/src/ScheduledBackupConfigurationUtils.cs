/*
 * Turns backup schedule values into localized display text: a schedule type, a day of the week, or
 * a whole schedule configuration as one phrase. All lookups go through one resource manager opened
 * from "SetupMSteps.Strings" when the class is first used. The "On" and "At" words are fetched
 * once in the static constructor and reused, while type and day names are looked up on each call.
 * The configuration overload builds its phrase from the other two overloads plus those cached
 * words.
 */
using System;
using System.Text;
using System.Resources;
using Caltavex.Utils.Resources;
using Caltavex.Utils;

namespace Caltavex
{
    public class ScheduledBackupConfigurationUtils
    {
        /// <summary>
        /// Resource manager for localization strings
        /// </summary>
        private abstract class Strings
        {
            // format of data and text

            public const String ScheduledBackupConfigurationUtils_Daily = "ScheduledBackupConfigurationUtils_Daily"; // Ex: Daily
            public const String ScheduledBackupConfigurationUtils_Weekly = "ScheduledBackupConfigurationUtils_Weekly"; // Ex: Weekly
            public const String ScheduledBackupConfigurationUtils_Monthly = "ScheduledBackupConfigurationUtils_Monthly"; // Ex: Monthly

            public const String ScheduledBackupConfigurationUtils_Sunday = "ScheduledBackupConfigurationUtils_Sunday"; // Ex: Sunday
            public const String ScheduledBackupConfigurationUtils_Monday = "ScheduledBackupConfigurationUtils_Monday"; // Ex: Monday
            public const String ScheduledBackupConfigurationUtils_Tuesday = "ScheduledBackupConfigurationUtils_Tuesday"; // Ex: Tuesday
            public const String ScheduledBackupConfigurationUtils_Wednesday = "ScheduledBackupConfigurationUtils_Wednesday"; // Ex: Wednesday
            public const String ScheduledBackupConfigurationUtils_Thursday = "ScheduledBackupConfigurationUtils_Thursday"; // Ex: Thursday
            public const String ScheduledBackupConfigurationUtils_Friday = "ScheduledBackupConfigurationUtils_Friday"; // Ex: Friday
            public const String ScheduledBackupConfigurationUtils_Saturday = "ScheduledBackupConfigurationUtils_Saturday"; // Ex: Saturday

            /// <summary>
            /// Only these two keys are resolved once and cached; every other key is looked up per
            /// call.
            /// </summary>
            public const String ScheduledBackupConfigurationUtils_On = "ScheduledBackupConfigurationUtils_On"; // Ex: On
            public const String ScheduledBackupConfigurationUtils_At = "ScheduledBackupConfigurationUtils_At"; // Ex: At
        }

        /// <summary>
        /// Custom format for the time part: a 24-hour clock with leading zeros, so 2:05 PM renders
        /// as "14:05".
        /// </summary>
        private const String TimeFormat = "HH:mm";

        /// <summary>
        /// Static field initializers run before the static constructor body, so this manager is
        /// ready when textOn_ and textAt_ are read from it.
        /// </summary>
        private static ResourceManager resourceManager_ = LocalizationUtils.OpenResource("SetupMSteps.Strings");

        /// <summary>
        /// Cached for the life of the process after the first use of the class.
        /// </summary>
        private static String textOn_;
        private static String textAt_;

        static ScheduledBackupConfigurationUtils()
        {
            textOn_ = LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationUtils_On);
            textAt_ = LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationUtils_At);
        }

        /// <summary>
        /// Returns null for any value other than Daily, Weekly or Monthly, since no default case
        /// assigns typeStr.
        /// </summary>
        public static String ToString(ScheduleType type)
        {
            String typeStr = null;
            switch (type)
            {
                case ScheduleType.Daily:
                    typeStr = LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationUtils_Daily);
                    break;
                case ScheduleType.Weekly:
                    typeStr = LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationUtils_Weekly);
                    break;
                case ScheduleType.Monthly:
                    typeStr = LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationUtils_Monthly);
                    break;
            }
            return typeStr;
        }

        /// <summary>
        /// Each of the seven named days has a case; only a value cast from outside 0 to 6 falls
        /// through and returns null.
        /// </summary>
        public static String ToString(DayOfWeek dayOfWeek)
        {
            String dayOfWeekStr = null;
            switch (dayOfWeek)
            {
                case DayOfWeek.Sunday:
                    dayOfWeekStr = LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationUtils_Sunday);
                    break;
                case DayOfWeek.Monday:
                    dayOfWeekStr = LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationUtils_Monday);
                    break;
                case DayOfWeek.Tuesday:
                    dayOfWeekStr = LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationUtils_Tuesday);
                    break;
                case DayOfWeek.Wednesday:
                    dayOfWeekStr = LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationUtils_Wednesday);
                    break;
                case DayOfWeek.Thursday:
                    dayOfWeekStr = LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationUtils_Thursday);
                    break;
                case DayOfWeek.Friday:
                    dayOfWeekStr = LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationUtils_Friday);
                    break;
                case DayOfWeek.Saturday:
                    dayOfWeekStr = LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationUtils_Saturday);
                    break;
            }
            return dayOfWeekStr;
        }

        /// <summary>
        /// The phrase is the type, then "On" and the day for weekly or monthly schedules, then "At"
        /// and the time. With texts matching the key names, daily at 02:30 gives "Daily At 02:30",
        /// weekly on Tuesday at 18:00 gives "Weekly On Tuesday At 18:00", and monthly on day 15 at
        /// 09:15 gives "Monthly On 15 At 09:15".
        /// </summary>
        public static String ToString(ScheduledBackupConfiguration config)
        {
            String strScheduledBackupConfig = null;
            // A null config throws here, and a BackupType outside the three handled values returns
            // null.
            switch (config.BackupType)
            {
                case ScheduleType.Daily:
                    // Daily omits the day part entirely, so DayOfWeek and DayOfMonth are ignored
                    // for it.
                    strScheduledBackupConfig = String.Format("{0} {1} {2}", ToString(config.BackupType), textAt_, config.TimeOfDay.ToString(TimeFormat));
                    break;
                case ScheduleType.Weekly:
                    strScheduledBackupConfig = String.Format("{0} {1} {2} {3} {4}", ToString(config.BackupType), textOn_, ToString(config.DayOfWeek), textAt_, config.TimeOfDay.ToString(TimeFormat));
                    break;
                case ScheduleType.Monthly:
                    // The day of month is written as a plain number with no ordinal suffix.
                    strScheduledBackupConfig = String.Format("{0} {1} {2} {3} {4}", ToString(config.BackupType), textOn_, config.DayOfMonth.ToString(), textAt_, config.TimeOfDay.ToString(TimeFormat));
                    break;
            }
            return strScheduledBackupConfig;
        }
    }
}
