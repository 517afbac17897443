/*
 * Turns backup schedule settings into readable, localized text for the admin UI. The static
 * constructor opens the string resource set once and caches the connector words "on" and "at". Two
 * overloads look up the names of schedule types and weekdays by resource key. The configuration
 * overload joins those pieces with single spaces and adds the time of day. Any enum value without
 * a matching case gives null rather than an exception.
 */
using System;
using System.Data;
using System.Resources;
using System.Text;
using System.Windows.Forms;

using Caltavex.UI.Common.Controls.XP;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Resources;


namespace Caltavex.Protector.Admin.App.UI.Administration
{
    /// <summary>
    /// All members are static, so the class serves only as a holder for these helpers.
    /// </summary>
    public class ScheduledBackupConfigurationUtils
    {
        /// <summary>
        /// Custom format pattern applied to the configured time of day: hours and minutes, with no
        /// seconds.
        /// </summary>
        private const string TimeFormat = "HH:mm";
        /// <summary>
        /// Set once by the static constructor and shared by every lookup below, so each string
        /// comes from the same resource set.
        /// </summary>
        private static ResourceManager _resourceManager;

        /// <summary>
        /// The connector words are cached here because each formatted schedule text uses them,
        /// which saves a resource lookup on every call.
        /// </summary>
        private static string _textOn;
        private static string _textAt;

        /// <summary>
        /// Runs before any static member is first used, so the resource manager and both connector
        /// words are ready before any ToString overload reads them.
        /// </summary>
        static ScheduledBackupConfigurationUtils()
        {
            _resourceManager = LocalizationUtils.OpenResource("Admin.App.UI.Strings");

            _textOn = LocalizationUtils.GetString(_resourceManager, Strings.ScheduledBackupConfigurationUtils_On);
            _textAt = LocalizationUtils.GetString(_resourceManager, Strings.ScheduledBackupConfigurationUtils_At);
        }

        /// <summary>
        /// Maps each schedule type to its localized name. A type other than Daily, Weekly or
        /// Monthly skips every case and returns null.
        /// </summary>
        public static string ToString(ScheduleType type)
        {
            string result = null;

            switch (type)
            {
                case ScheduleType.Daily:
                    result = LocalizationUtils.GetString(_resourceManager, Strings.ScheduledBackupConfigurationUtils_Daily);
                    break;
                case ScheduleType.Weekly:
                    result = LocalizationUtils.GetString(_resourceManager, Strings.ScheduledBackupConfigurationUtils_Weekly);
                    break;
                case ScheduleType.Monthly:
                    result = LocalizationUtils.GetString(_resourceManager, Strings.ScheduledBackupConfigurationUtils_Monthly);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps every DayOfWeek member to its localized name. A value cast from an integer outside
        /// the range Sunday to Saturday matches no case and returns null.
        /// </summary>
        public static string ToString(DayOfWeek dayOfWeek)
        {
            string result = null;

            switch (dayOfWeek)
            {
                case DayOfWeek.Sunday:
                    result = LocalizationUtils.GetString(_resourceManager, Strings.ScheduledBackupConfigurationUtils_Sunday);
                    break;
                case DayOfWeek.Monday:
                    result = LocalizationUtils.GetString(_resourceManager, Strings.ScheduledBackupConfigurationUtils_Monday);
                    break;
                case DayOfWeek.Tuesday:
                    result = LocalizationUtils.GetString(_resourceManager, Strings.ScheduledBackupConfigurationUtils_Tuesday);
                    break;
                case DayOfWeek.Wednesday:
                    result = LocalizationUtils.GetString(_resourceManager, Strings.ScheduledBackupConfigurationUtils_Wednesday);
                    break;
                case DayOfWeek.Thursday:
                    result = LocalizationUtils.GetString(_resourceManager, Strings.ScheduledBackupConfigurationUtils_Thursday);
                    break;
                case DayOfWeek.Friday:
                    result = LocalizationUtils.GetString(_resourceManager, Strings.ScheduledBackupConfigurationUtils_Friday);
                    break;
                case DayOfWeek.Saturday:
                    result = LocalizationUtils.GetString(_resourceManager, Strings.ScheduledBackupConfigurationUtils_Saturday);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Builds the sentence from the type name, the connector words and the time, separated by
        /// single spaces. A null config throws NullReferenceException when BackupType is read, and
        /// an unrecognised BackupType returns null.
        /// </summary>
        public static string ToString(ScheduledBackupConfiguration config)
        {
            string result = null;

            switch (config.BackupType)
            {
                // Daily gives three parts: type name, "at" and time. The day fields are not read
                // here.
                case ScheduleType.Daily:
                    result = string.Format(
                        "{0} {1} {2}",
                        ToString(config.BackupType),
                        _textAt,
                        config.TimeOfDay.ToString(TimeFormat));
                    break;
                // Weekly gives five parts. For example, Monday becomes the localized weekly name,
                // "on", the Monday name, "at" and then the time.
                case ScheduleType.Weekly:
                    result = string.Format(
                        "{0} {1} {2} {3} {4}",
                        ToString(config.BackupType),
                        _textOn,
                        ToString(config.DayOfWeek),
                        _textAt,
                        config.TimeOfDay.ToString(TimeFormat));
                    break;
                // Monthly prints the day number with a plain ToString and no ordinal suffix, so
                // day 15 appears as "15" between "on" and "at".
                case ScheduleType.Monthly:
                    result = string.Format(
                        "{0} {1} {2} {3} {4}",
                        ToString(config.BackupType),
                        _textOn,
                        config.DayOfMonth.ToString(),
                        _textAt,
                        config.TimeOfDay.ToString(TimeFormat));
                    break;
            }

            return result;
        }

        /// <summary>
        /// Holds the resource keys used by the lookups. Each constant's value matches its name, so
        /// a renamed key must also be renamed in the resource file.
        /// </summary>
        private abstract class Strings
        {
            public const string ScheduledBackupConfigurationUtils_Daily = "ScheduledBackupConfigurationUtils_Daily";
            public const string ScheduledBackupConfigurationUtils_Weekly = "ScheduledBackupConfigurationUtils_Weekly";
            public const string ScheduledBackupConfigurationUtils_Monthly = "ScheduledBackupConfigurationUtils_Monthly";
            public const string ScheduledBackupConfigurationUtils_Sunday = "ScheduledBackupConfigurationUtils_Sunday";
            public const string ScheduledBackupConfigurationUtils_Monday = "ScheduledBackupConfigurationUtils_Monday";
            public const string ScheduledBackupConfigurationUtils_Tuesday = "ScheduledBackupConfigurationUtils_Tuesday";
            public const string ScheduledBackupConfigurationUtils_Wednesday = "ScheduledBackupConfigurationUtils_Wednesday";
            public const string ScheduledBackupConfigurationUtils_Thursday = "ScheduledBackupConfigurationUtils_Thursday";
            public const string ScheduledBackupConfigurationUtils_Friday = "ScheduledBackupConfigurationUtils_Friday";
            public const string ScheduledBackupConfigurationUtils_Saturday = "ScheduledBackupConfigurationUtils_Saturday";
            public const string ScheduledBackupConfigurationUtils_On = "ScheduledBackupConfigurationUtils_On";
            public const string ScheduledBackupConfigurationUtils_At = "ScheduledBackupConfigurationUtils_At";

        }
    }
}
