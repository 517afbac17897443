using System;
using System.Globalization;
using System.Xml;

namespace Caltavex.Utils
{
    /// <summary>
    /// When a scheduled task runs. In XML a schedule is one element whose attributes are:
    /// type ("Never", "Once", "Periodic", "Daily", "Monthly"); for Once: date (yyyy-MM-dd) and time
    /// (HH:mm:ss); for Periodic: hours, minutes, seconds and optionally start (a date and time,
    /// the first run; without it the first run is one period after the scheduler starts); for
    /// Daily: time; for Monthly: day, interval (months) and time.
    /// </summary>
    [Serializable]
    public class Schedule
    {
        private enum Kinds { Never, Once, Periodic, Daily, Monthly }

        private Kinds kind_;
        private DateTime date_;
        private TimeSpan period_;
        private ScheduleTime time_;
        private int day_;
        private int interval_ = 1;

        private Schedule(Kinds kind)
        {
            kind_ = kind;
        }

        /// <summary>
        /// Reads a schedule from its XML element (see the class summary).
        /// </summary>
        public Schedule(XmlElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            kind_ = (Kinds)Enum.Parse(typeof(Kinds), element.GetAttribute("type"), true);
            string time = element.GetAttribute("time");
            if (time.Length > 0) time_ = ScheduleTime.Parse(time);
            switch (kind_)
            {
                case Kinds.Once:
                    date_ = DateTime.ParseExact(element.GetAttribute("date"), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case Kinds.Periodic:
                    period_ = new TimeSpan(Int_(element, "hours", 0), Int_(element, "minutes", 0), Int_(element, "seconds", 0));
                    if (element.HasAttribute("start"))
                        StartAt = DateTime.Parse(element.GetAttribute("start"), CultureInfo.InvariantCulture);
                    break;
                case Kinds.Monthly:
                    day_ = Int_(element, "day", 1);
                    interval_ = Int_(element, "interval", 1);
                    break;
            }
            if ((kind_ == Kinds.Periodic && period_ <= TimeSpan.Zero) ||
                ((kind_ == Kinds.Once || kind_ == Kinds.Daily || kind_ == Kinds.Monthly) && time_ == null))
            {
                throw new FormatException("Invalid schedule: " + element.OuterXml);
            }
        }

        /// <summary>A schedule that never runs.</summary>
        public static Schedule Never()
        {
            return new Schedule(Kinds.Never);
        }

        /// <summary>A single run at the given date and time.</summary>
        public static Schedule Once(ScheduleDate date, ScheduleTime time)
        {
            Schedule s = new Schedule(Kinds.Once);
            s.date_ = date.Date;
            s.time_ = time;
            return s;
        }

        /// <summary>A run every given number of hours, minutes and seconds.</summary>
        public static Schedule Periodic(int hours, int minutes, int seconds)
        {
            Schedule s = new Schedule(Kinds.Periodic);
            s.period_ = new TimeSpan(hours, minutes, seconds);
            if (s.period_ <= TimeSpan.Zero) throw new ArgumentOutOfRangeException("hours");
            return s;
        }

        /// <summary>A run on the given day of the month, every given number of months, at the given time.</summary>
        public static Schedule Monthly(int dayOfMonth, int intervalInMonths, ScheduleTime time)
        {
            if (dayOfMonth < 1 || dayOfMonth > 31) throw new ArgumentOutOfRangeException("dayOfMonth");
            if (intervalInMonths < 1) throw new ArgumentOutOfRangeException("intervalInMonths");
            Schedule s = new Schedule(Kinds.Monthly);
            s.day_ = dayOfMonth;
            s.interval_ = intervalInMonths;
            s.time_ = time;
            return s;
        }

        /// <summary>
        /// The first run of a periodic schedule; later runs follow at whole periods after it.
        /// DateTime.MinValue when not set.
        /// </summary>
        public DateTime StartAt { get; set; }

        /// <summary>
        /// The first run strictly after the given time, or null when there is none. A periodic
        /// schedule without a start counts from 'origin' (when the scheduler took the schedule).
        /// </summary>
        internal DateTime? GetNextRun(DateTime after, DateTime origin)
        {
            switch (kind_)
            {
                case Kinds.Once:
                    DateTime once = date_ + time_.TimeOfDay;
                    return once > after ? once : (DateTime?)null;
                case Kinds.Periodic:
                    DateTime start = StartAt != DateTime.MinValue ? StartAt : origin + period_;
                    if (start > after) return start;
                    long periods = (after - start).Ticks / period_.Ticks + 1;
                    return start + TimeSpan.FromTicks(periods * period_.Ticks);
                case Kinds.Daily:
                    DateTime today = after.Date + time_.TimeOfDay;
                    return today > after ? today : today.AddDays(1);
                case Kinds.Monthly:
                    // The months are counted from the month the schedule was taken in.
                    DateTime month = new DateTime(origin.Year, origin.Month, 1);
                    for (int i = 0; i < 1200; i += interval_)
                    {
                        DateTime m = month.AddMonths(i);
                        DateTime run = m.AddDays(Math.Min(day_, DateTime.DaysInMonth(m.Year, m.Month)) - 1) + time_.TimeOfDay;
                        if (run > after) return run;
                    }
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The schedule as its XML element (see the class summary).
        /// </summary>
        public override string ToString()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement e = doc.CreateElement("schedule");
            e.SetAttribute("type", kind_.ToString());
            if (time_ != null) e.SetAttribute("time", time_.ToString());
            switch (kind_)
            {
                case Kinds.Once:
                    e.SetAttribute("date", new ScheduleDate(date_).ToString());
                    break;
                case Kinds.Periodic:
                    e.SetAttribute("hours", ((int)period_.TotalHours).ToString(CultureInfo.InvariantCulture));
                    e.SetAttribute("minutes", period_.Minutes.ToString(CultureInfo.InvariantCulture));
                    e.SetAttribute("seconds", period_.Seconds.ToString(CultureInfo.InvariantCulture));
                    if (StartAt != DateTime.MinValue) e.SetAttribute("start", StartAt.ToString("s", CultureInfo.InvariantCulture));
                    break;
                case Kinds.Monthly:
                    e.SetAttribute("day", day_.ToString(CultureInfo.InvariantCulture));
                    e.SetAttribute("interval", interval_.ToString(CultureInfo.InvariantCulture));
                    break;
            }
            return e.OuterXml;
        }

        private static int Int_(XmlElement element, string name, int defaultValue)
        {
            string value = element.GetAttribute(name);
            return value.Length == 0 ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
