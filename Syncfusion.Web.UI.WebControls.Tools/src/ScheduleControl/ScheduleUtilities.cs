/*
 * Static date helpers for the schedule. They truncate a date to midnight, test for weekend days,
 * combine a day with a time, and find week starts and the first or last working or weekend day of
 * a month. The month helpers use the fixed Saturday-Sunday weekend, not a configured Holidays
 * value. Week boundaries follow the current culture's first day of the week. A separate helper
 * wraps the license check in a temporary assembly resolver.
 */
using System;
using System.Globalization;

using Syncfusion.Schedule;
using Syncfusion.Core.Licensing;

namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl
{
	internal class ScheduleUtilities
	{
        /// <summary>
        /// Subtracts hours, minutes and seconds, then the leftover sub-second ticks, which gives
        /// midnight of the same day with the same Kind. For example, 14:35:20.5 becomes 00:00:00.
        /// </summary>
        public static DateTime GetDay(DateTime dtDate)
		{
            DateTime dt = dtDate;
			if (dt.Hour > 0)
			{
				dt = dt.AddHours( - dt.Hour);
			}
			if (dt.Minute > 0)
			{
				dt = dt.AddMinutes( - dt.Minute);
			}
			if (dt.Second > 0)
			{
				dt = dt.AddSeconds( - dt.Second);
			}
			dt = dt.AddTicks( - (dt.Ticks % TimeSpan.TicksPerSecond));
			return dt;
		}

        public static bool IsHoliday(DateTime date)
        {
            return IsHoliday(date, Holidays.Weekend);
        }

        /// <summary>
        /// Holidays.None, or any other value, matches no case, so the result is false for every
        /// day.
        /// </summary>
        public static bool IsHoliday(DateTime date, Holidays eHolidays)
        {
            bool bIs = false;
            DayOfWeek dayOfWeek = date.DayOfWeek;

            switch (eHolidays)
            {
                case Holidays.Sunday:
                    {
                        bIs = (dayOfWeek == DayOfWeek.Sunday);
                        break;
                    }
                case Holidays.Weekend:
                    {
                        bIs = (dayOfWeek == DayOfWeek.Saturday) || (dayOfWeek == DayOfWeek.Sunday);
                        break;
                    }
            }
            return bIs;
        }

        public static DateTime MergeDateTime(DateTime dtDay, DateTime dtTime)
        {
            // Seconds and milliseconds are dropped, and the result has Unspecified Kind whatever
            // the inputs had.
            DateTime dtMerged = new DateTime(dtDay.Year, dtDay.Month, dtDay.Day, dtTime.Hour, dtTime.Minute, 0, 0);
            return dtMerged;
        }

        /// <summary>
        /// Uses the Gregorian calendar, matching the Year and Month of dtDay.
        /// </summary>
        public static int GetDaysCountInMonth(DateTime dtDay)
        {
            int nDaysCount = DateTime.DaysInMonth(dtDay.Year, dtDay.Month);
            return nDaysCount;
        }

        public static DayOfWeek GetFirstDayOfWeek()
        {
            DayOfWeek dayOfWeek = DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;
            return dayOfWeek;
        }

        /// <summary>
        /// Returns the day before the culture's first day of the week, wrapping Sunday to Saturday.
        /// A Monday-first culture therefore gets Sunday.
        /// </summary>
        public static DayOfWeek GetLastDayOfWeek()
        {
            DayOfWeek lastFWeekDate = DayOfWeek.Saturday;
            DayOfWeek dayOfWeek = DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;

            if (dayOfWeek == DayOfWeek.Sunday)
            {
                lastFWeekDate = DayOfWeek.Saturday;
            }
            else
            {
                lastFWeekDate = dayOfWeek - 1;
            }
            return lastFWeekDate;
        }

        public static DateTime GetFirstDayOfWeek(DateTime dtWeekDay)
        {
            DateTime dtFDay = GetDay(dtWeekDay);
            DayOfWeek dayFirstWeek = GetFirstDayOfWeek();

            if (dtWeekDay.DayOfWeek != dayFirstWeek)
            {
                // Counts the days back from the given day to the week start, wrapped into 0..6.
                // With a Monday-first week and a Sunday date, 0 - 1 = -1 becomes 6, so the result
                // is the previous Monday.
                int nDiff = (int) dtWeekDay.DayOfWeek - (int)dayFirstWeek;
                if (nDiff < 0)
                {
                    nDiff = 7 + nDiff;
                }
                dtFDay = dtFDay.AddDays(-nDiff);
            }
            return dtFDay;
        }

        public static DateTime GetFirstWeekday(DateTime dtMonth)
        {
            return GetFirstWeekday(dtMonth, 1);
        }

        /// <summary>
        /// Returns the nIdx-th non-weekend day counted from the 1st of the month. An nIdx of 0 or
        /// less acts like 1. If nIdx exceeds the weekdays in the month, the loop runs into the
        /// following month.
        /// </summary>
        public static DateTime GetFirstWeekday(DateTime dtMonth, int nIdx)
        {
            DateTime dtFirtWD = new DateTime(dtMonth.Year, dtMonth.Month, 1);
            while (true)
            {
                if (!IsHoliday(dtFirtWD))
                {
                    nIdx--;
                    if (nIdx <= 0)
                    {
                        break;
                    }
                }
                dtFirtWD = dtFirtWD.AddDays(1);
            }
            return dtFirtWD;
        }

        public static DateTime GetLastWeekday(DateTime dtMonth)
        {
            // Starts at the month's last day and steps back over Saturdays and Sundays.
            DateTime dtEndWorkWeekDay = new DateTime(dtMonth.Year, dtMonth.Month, GetDaysCountInMonth(dtMonth));
            while(IsHoliday(dtEndWorkWeekDay))
            {
                dtEndWorkWeekDay = dtEndWorkWeekDay.AddDays(-1);
            }
            return dtEndWorkWeekDay;
        }

        public static DateTime GetFirstWeekendDay(DateTime dtMonth)
        {
            DateTime dtFirstWED = new DateTime(dtMonth.Year, dtMonth.Month, 1);
            while(!IsHoliday(dtFirstWED))
            {
                dtFirstWED = dtFirstWED.AddDays(1);
            }
            return dtFirstWED;
        }

        public static DateTime GetLastWeekendDay(DateTime dtMonth)
        {
            DateTime dtLastWED = new DateTime(dtMonth.Year, dtMonth.Month, GetDaysCountInMonth(dtMonth));
            while(!IsHoliday(dtLastWED))
            {
                dtLastWED = dtLastWED.AddDays(-1);
            }
            return dtLastWED;
        }

        /// <summary>
        /// True when dtTime is at or before nMaxHour:00 on the same date, so 17:00 with nMaxHour 17
        /// is true and 17:01 is false. nMaxHour must be 0..23, or the DateTime constructor throws.
        /// </summary>
        internal static bool IsNoMoreHour(DateTime dtTime, int nMaxHour)
        {
            DateTime dtMaxHour = new DateTime(dtTime.Year, dtTime.Month, dtTime.Day, nMaxHour, 0, 0);
            bool bNomore = dtTime <= dtMaxHour;
            return bNomore;
        }

        /// <summary>
        /// The resolver is attached only while the license object is being constructed. The finally
        /// block detaches it even when the check throws.
        /// </summary>
        internal static void ValidateLicense(Type typeToValidate)
        {
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ScheduleWebAssembly.AssemblyResolver);

                new LicensedWebComponent(typeToValidate);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(ScheduleWebAssembly.AssemblyResolver);
            }
        }
    }
}
