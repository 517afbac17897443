/*
 * Declares the contracts shared by the web schedule parts. They cover the settings a schedule
 * exposes, the extra text fields of a web resource and category, a category factory, and an
 * internal link from items back to their owning schedule. Resources, resource lists and
 * appointments carry that link so that an item can reach schedule data such as its categories.
 */
using System;

using Syncfusion.Schedule;

namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl
{
	/// <summary>
	/// Implemented by items and lists that need their owning schedule. Setting it on a resource
	/// list also pushes the same host to every item in the list.
	/// </summary>
	internal interface IObjectWithHostControl
	{
        ISchedule HostControl { get; set; }
    }
    
    /// <summary>
    /// Extends the base resource with a default flag and category, description and info strings.
    /// The category holds a category name as text, not a category object.
    /// </summary>
    public interface IScheduleWebResource : IScheduleResource
    {
        bool IsDefault { get; set; }
        string Description { get; set; }
        string Info { get; set; }
        string Category { get; set; }
    }

    /// <summary>
    /// Lets a schedule create categories and category collections without naming their concrete
    /// types.
    /// </summary>
    public interface IScheduleFactory
    {
        IScheduleCategory CreateCategory();
        ScheduleCategoryCollection CreateCategoryCollection();
    }

    /// <summary>
    /// Can be used to get or set schedule settings.
    /// </summary>
    public interface ISchedule
    {
        ScheduleViewMode ViewMode { get; set; }
        int VisibleDays { get; set; }
        int VisibleResources { get; set; }

        DateTime StartDate { get; set; }
        int ResourceIndex { get; set; }
        

        TimeMode TimeMode { get; set; }
        int DayStartHour { get; set; }
        int DayEndHour { get; set; }
        int StartWorkHour { get; set; }
        int EndWorkHour { get; set; }
        TimeInterval TimeInterval { get; set; }


        Holidays HiddenDays { get; set; }

        bool AllowAppointmentDrag { get; set; }
        bool AllowAppointmentResize { get; set; }
        NavigatorPosition DayNavigatorPosition { get; set; }

        bool AllDayAppointmentRowVisible { get; set; }
        bool ShowHeaderBar { get; set; }
        DateTime MaxDate { get; set; }
        DateTime MinDate { get; set; }
        /// <summary>
        /// HeaderFormat chooses which custom value applies: CustomChar uses HeaderCustomFormatChar,
        /// and CustomString uses HeaderCustomFormat.
        /// </summary>
        string HeaderCustomFormat { get; set; }
        char HeaderCustomFormatChar { get; set; }
        ScheduleDateTimeFormatType HeaderFormat { get; set; }
        string HeaderFormatString { get; }
        ScheduleCategoryCollection Categories { get; }
        /// <summary>
        /// Returns the factory the schedule uses to build its category objects.
        /// </summary>
        IScheduleFactory Factory { get; }
    }
    /// <summary>
    /// Provides base category for the Scheduler.
    /// </summary>
    public interface IScheduleCategory
    {
        /// <summary>
        /// Gets or sets name of category.
        /// </summary>
        string Name { get; set; }
        
        /// <summary>
        /// Gets or sets description of category.
        /// </summary>
        string Description { get; set; }
        
        /// <summary>
        /// Gets or sets information of category.
        /// </summary>
        string Info { get; set; }
    }
}
