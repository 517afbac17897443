using System;
using System.Globalization;

namespace Caltavex.Utils
{
    /// <summary>Units of time.</summary>
    public enum TimeUnits
    {
        /// <summary>Milliseconds.</summary>
        Millisecond,
        /// <summary>Seconds.</summary>
        Second,
        /// <summary>Minutes.</summary>
        Minute,
        /// <summary>Hours.</summary>
        Hour,
        /// <summary>Days.</summary>
        Day,
        /// <summary>Weeks.</summary>
        Week,
        /// <summary>Months (30 days).</summary>
        Month,
        /// <summary>Years (365 days).</summary>
        Year,
        /// <summary>Same as <see cref="Minute"/>.</summary>
        Minutes = Minute,
        /// <summary>Same as <see cref="Hour"/>.</summary>
        Hours = Hour,
        /// <summary>Same as <see cref="Day"/>.</summary>
        Days = Day,
        /// <summary>Same as <see cref="Week"/>.</summary>
        Weeks = Week,
        /// <summary>Same as <see cref="Month"/>.</summary>
        Months = Month,
        /// <summary>Same as <see cref="Year"/>.</summary>
        Years = Year,
    }

    /// <summary>Date and time helpers.</summary>
    public static class TimingUtils
    {
        /// <summary>The value stored for "no date".</summary>
        public static readonly DateTime DateTimeNullValue = new DateTime(1900, 1, 1);

        /// <summary>The base of Unix time, 1970-01-01 UTC.</summary>
        public static readonly DateTime BaseDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>Seconds since <see cref="BaseDateTime"/>.</summary>
        public static long ToUnixTime(DateTime time)
        {
            return (long)(time.ToUniversalTime() - BaseDateTime).TotalSeconds;
        }

        /// <summary>The date as year, month and day joined by <paramref name="separator"/>, e.g. 2024_05_31.</summary>
        public static string ToDateString(DateTime time, char separator)
        {
            return time.ToString(string.Format("yyyy{0}MM{0}dd", separator), CultureInfo.InvariantCulture);
        }

        /// <summary>Converts an amount of time from one unit to another.</summary>
        public static double ConvertTimeUnits(double value, TimeUnits from, TimeUnits to)
        {
            return value * Milliseconds_(from) / Milliseconds_(to);
        }

        /// <summary>The first time after <paramref name="now"/> at the time of day of <paramref name="timeOfDay"/>.</summary>
        public static DateTime GetNextTimeOfDay(DateTime now, DateTime timeOfDay)
        {
            DateTime next = now.Date + timeOfDay.TimeOfDay;
            return next > now ? next : next.AddDays(1);
        }

        /// <summary>The first time after <paramref name="now"/> on <paramref name="dayOfWeek"/> at the time of day of <paramref name="timeOfDay"/>.</summary>
        public static DateTime GetNextDayOfWeek(DateTime now, DateTime timeOfDay, DayOfWeek dayOfWeek)
        {
            DateTime next = now.Date.AddDays(((int)dayOfWeek - (int)now.DayOfWeek + 7) % 7) + timeOfDay.TimeOfDay;
            return next > now ? next : next.AddDays(7);
        }

        /// <summary>
        /// The first time after <paramref name="now"/> on day <paramref name="dayOfMonth"/> of a
        /// month at <paramref name="timeOfDay"/>; in shorter months, on the month's last day.
        /// </summary>
        public static DateTime GetNextDayOfMonth(DateTime now, DateTime timeOfDay, int dayOfMonth)
        {
            for (DateTime month = new DateTime(now.Year, now.Month, 1); ; month = month.AddMonths(1))
            {
                DateTime next = month.AddDays(Math.Min(dayOfMonth, DateTime.DaysInMonth(month.Year, month.Month)) - 1) + timeOfDay.TimeOfDay;
                if (next > now)
                {
                    return next;
                }
            }
        }

        private static double Milliseconds_(TimeUnits unit)
        {
            switch (unit)
            {
                case TimeUnits.Millisecond: return 1;
                case TimeUnits.Second: return 1000;
                case TimeUnits.Minute: return 60000;
                case TimeUnits.Hour: return 3600000;
                case TimeUnits.Day: return 86400000;
                case TimeUnits.Week: return 7 * 86400000.0;
                case TimeUnits.Month: return 30 * 86400000.0;
                default: return 365 * 86400000.0;
            }
        }
    }
}
