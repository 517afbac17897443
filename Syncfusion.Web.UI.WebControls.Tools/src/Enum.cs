using System;

namespace Syncfusion.Web.UI.WebControls.Tools
{
    /// <summary>
    /// Calendar position against the schedule table.
    /// </summary>
    public enum ScheduleCalendarPosition : int
    {
        /// <summary>
        /// No calendar control.
        /// </summary>
        None = 0,
        /// <summary>
        /// On the left to the schedule table.
        /// </summary>
        Left = 1,
        /// <summary>
        /// On the right to the schedule table.
        /// </summary>
        Right = 2,
    }

    /// <summary>
    /// By using this property developers can define the visibility of the previous and next
    /// day navigated views using '&lt;&lt;' and '&gt;&gt;' signs.
    /// </summary>
    public enum NavigatorPosition : int
    {
        /// <summary>
        /// The next and previous day navigation shortcut is located Header Left of the Scheduler.
        /// </summary>
        HeaderLeft = 0,
        /// <summary>
        /// The next and previous day navigation shortcut is located Header Left and Right to each other.
        /// </summary>
        HeaderLeftRight = 1,
    }

    /// <summary>
    /// Specifies how the time is displayed.
    /// </summary>
    public enum TimeMode
    {
        /// <summary>
        /// 12 Hour plus AM or PM depending on the time. 
        /// </summary>
        AmPm = 0,
        /// <summary>
        /// Military time, in 24-hour mode.
        /// </summary>
        Hours24 = 1
    }


    /// <summary>
    /// Used to specify the format of the date and time shown in the header.
    /// </summary>
    public enum ScheduleDateTimeFormatType : int
    {
        /// <summary>
        /// Shows the information in the Long Date Time format depending on the current culture.
        /// </summary>
        Long = 0,
        /// <summary>
        /// Shows the information in the Short DateTime format depending on the current culture.
        /// </summary>
        Short = 1,
        /// <summary>
        /// Uses the Custom Char set in the HeaderCustomFormatChar Property.
        /// </summary>
        CustomChar = 2,
        /// <summary>
        /// Uses the Custom String set in the HeaderCustomFormat Property.
        /// </summary>
        CustomString = 3,
    }

    /// <summary>
    /// Used to specify the schedule time interval.
    /// </summary>
    public enum TimeInterval : int
    {
        /// <summary>
        /// 60 Minutes.
        /// </summary>
        OneHr = 60,
        /// <summary>
        /// 30 Minutes.
        /// </summary>
        ThirtyMin = 30,
        /// <summary>
        /// 20 Minutes.
        /// </summary>
        TwentyMin = 20,
        /// <summary>
        /// 15 Minutes.
        /// </summary>
        FifteenMin = 15,
        /// <summary>
        /// 10 Minutes.
        /// </summary>
        TenMin = 10,
        /// <summary>
        /// 6 Minutes.
        /// </summary>
        SixMin = 6,
        /// <summary>
        /// 5 minutes.
        /// </summary>
        FiveMin = 5
    }

    /// <summary>
    /// Used to specify the visibility of the holidays.
    /// </summary>
    public enum Holidays : int
    {
        /// <summary>
        /// None of the week holidays are hidden.
        /// </summary>
        None = 0,
        /// <summary>
        /// Sunday is hidden for week ranges.
        /// </summary>
        Sunday = 1,
        /// <summary>
        /// Saturday and Sunday are hidden for week ranges.
        /// </summary>
        Weekend = 2,
    }

    /// <summary>
    /// This defines whether the scheduler should display the records belonging to a single resource for
    /// multiple days side by side or display the resources side by side with each resource having its own scheduler and dates.
    /// </summary>
    public enum ScheduleViewMode : int
    {
        /// <summary>
        /// A resource per column.
        /// </summary>
        Vertical = 0,
        /// <summary>
        /// A resource per row.
        /// </summary>
        Horizontal = 1,
    }


    /// <summary>
    ///  Identifies the view mode that Scheduler uses.
    /// </summary>
    internal enum ScheduleViewType : int
    {
        /// <summary>
        /// Explicit values starting at 0 with no gaps; reordering the members does not change them.
        /// </summary>
        Day = 0, WorkWeek = 1, Week = 2,
    }
}
