using System;
using System.Globalization;

namespace Caltavex.Utils
{
    /// <summary>
    /// A time of day of a schedule.
    /// </summary>
    [Serializable]
    public class ScheduleTime
    {
        /// <summary>
        /// Takes the time of day of the given date and time.
        /// </summary>
        public ScheduleTime(DateTime time) : this(time.Hour, time.Minute, time.Second) { }

        /// <summary>
        /// Creates the time of day from its parts.
        /// </summary>
        private ScheduleTime(int hour, int minute, int second)
        {
            TimeOfDay = new TimeSpan(hour, minute, second);
            if (TimeOfDay.Days != 0 || TimeOfDay.Ticks < 0) throw new ArgumentOutOfRangeException("hour");
        }

        /// <summary>The hour, 0 to 23.</summary>
        public int Hour { get { return TimeOfDay.Hours; } }

        /// <summary>The minute.</summary>
        public int Minute { get { return TimeOfDay.Minutes; } }

        /// <summary>The second.</summary>
        public int Second { get { return TimeOfDay.Seconds; } }

        internal TimeSpan TimeOfDay { get; private set; }

        /// <summary>
        /// The time as "HH:mm:ss".
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", Hour, Minute, Second);
        }

        /// <summary>
        /// The time in a DateTime format, such as "HH:mm".
        /// </summary>
        public string ToString(string format)
        {
            return DateTime.MinValue.Add(TimeOfDay).ToString(format, CultureInfo.InvariantCulture);
        }

        internal static ScheduleTime Parse(string text)
        {
            TimeSpan t = TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            return new ScheduleTime(t.Hours, t.Minutes, t.Seconds);
        }
    }

    /// <summary>
    /// A calendar date of a schedule.
    /// </summary>
    [Serializable]
    public class ScheduleDate
    {
        /// <summary>
        /// Takes the date part of the given date and time.
        /// </summary>
        public ScheduleDate(DateTime date)
        {
            Date = date.Date;
        }

        internal DateTime Date { get; private set; }

        /// <summary>
        /// The date as "yyyy-MM-dd".
        /// </summary>
        public override string ToString()
        {
            return Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
