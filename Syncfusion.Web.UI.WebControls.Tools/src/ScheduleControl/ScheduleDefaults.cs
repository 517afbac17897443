/*
 * Default values for a schedule web control: view flags, script, style-sheet and image file names,
 * alignment, time range and interval, appointment, resource and category defaults, cell sizing and
 * date format characters. Most are compile-time constants, and C# copies those into every assembly
 * that uses them, so changing one means rebuilding those callers. The static readonly and plain
 * static fields are read at run time instead. Several enum defaults also have a string constant
 * holding the same value as text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI.WebControls;

namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl
{
	public class ScheduleDefaults
	{
		#region Default Values

		#region ViewProperties
		public const bool AllDayAppointmentRowVisible = true;
		public	const bool ShowHeaderBar = true;
		#endregion ViewProperties

		#region JavaScript, CSS, images

		/// <summary>
		/// These hold bare file names; the folders are kept separately in ImageFilesPath and
		/// ScriptFilesPath.
		/// </summary>
		public const string ScriptShedulerLinkHorizontal="schedule_hor.js";
		public const string ScriptShedulerLinkVertical="schedule.js";
		public const string ScriptShedulerLinkBase="schedule_base.js";
		public const string CSSScheduleDefaultLink="sch_default.css";
		public const string CSSScheduleDefaultLink_Horizontal="sch_default_hor.css";
		public	const string Image_NextDay="nextday.gif";
		public	const string Image_PrevDay="prevday.gif";
		public	const string Image_NextResource="nextresource.gif";
		public	const string Image_PrevResource="prevresource.gif";
		public const string Image_CategoryCollapsed="plus.gif";
		public const string Image_CategoryExpanded="minus.gif";
        public const string Image_Reminder = "reminder.gif";
        public const string Image_Recurrence = "recurrence.gif";
        public const string Image_Occurrence = "occurrence.gif";
        
		/// <summary>
		/// Root-relative paths starting with a slash, so when used as URLs they resolve against the
		/// site root rather than the page's folder.
		/// </summary>
		public const string ImageFilesPath = "/Syncfusion_5_2_0_25/Resources/ToolsWeb/Images";
        public const string ScriptFilesPath = "/Syncfusion_5_2_0_25/Resources/ToolsWeb/Scripts";
		/// <summary>
		/// An empty string is the default for the custom style sheet, both navigator image URLs and
		/// every client-side handler below.
		/// </summary>
		public const string CustomCSS = "";
		public const bool AutoPostBackOnAppointmentClick = false;
		public const bool AutoPostBackOnScheduleClick = false;
		public const string NextDayNavigatorImgUrl = "";
		public const string PreviousDayNavigatorImgUrl = "";
		public const string ClientSideOnAppointmentClick = ""; 
		public const string ClientSideOnAllDayAppointmentClick = ""; 
		public const string ClientSideOnScheduleClick = "";
		public const string ClientSideOnAppointmentDragging = "";
		public const string ClientSideOnAppointmentDragStart = "";
		public const string ClientSideOnAppointmentDrop = "";
		public const string ClientSideOnAppointmentResizing = "";
		public const string ClientSideOnAppointmentResizeStart = "";
		public const string ClientSideOnAppointmentResizeEnd = "";
		#endregion JavaScript, CSS images

		#region Schedule

		#region VisualProperties

		public const GridLines DefaultGridLines = GridLines.Both;
		public const Syncfusion.Web.UI.TextAlign HorizontalAlign = Syncfusion.Web.UI.TextAlign.Center;
		public const VerticalAlign HeaderBarVerticalAlign = VerticalAlign.Middle;
		public const NavigatorPosition DayNavigatorPosition = NavigatorPosition.HeaderLeftRight;
		public const ScheduleCalendarPosition CalendarPosition = ScheduleCalendarPosition.None;
		#endregion VisualProperties
		
		#region ScheduleProperties

		/// <summary>
		/// Evaluated once, when the class is first used, so it keeps that day's date for the life
		/// of the process instead of moving on at midnight.
		/// </summary>
		public static readonly DateTime StartDate	= DateTime.Today;
		public static readonly TimeMode TimeMode = TimeMode.AmPm;
		public static readonly TimeInterval TimeInterval = TimeInterval.ThirtyMin;
		public const ScheduleViewMode ViewMode = ScheduleViewMode.Vertical;
		/// <summary>
		/// Text form of ViewMode; TimeModeStr, TimeIntervalStr, HiddenDaysStr and HeaderFormatStr
		/// name their enum defaults the same way, so changing an enum default needs a matching
		/// change to its string.
		/// </summary>
		public const string ViewModeStr = "Vertical";
		internal const ScheduleViewType ScheduleType = ScheduleViewType.Day;
		public const int VisibleDays = 1;
		public const int VisibleResources = -1;
		public const int ResourceIndex = 0;
		public const string TimeModeStr = "AmPm";
		public const string TimeIntervalStr = "Thirtymin";
		public static readonly Holidays HiddenDays = Holidays.None;
		public const string HiddenDaysStr = "None";
		public static readonly DateTime MinDate = new DateTime(1753, 1, 1);
		public static readonly DateTime MaxDate = new DateTime(9998, 12, 31, 23, 59, 59);
		/// <summary>
		/// Same character as PATTERN_LONG, the long-date specifier; HeaderCustomFormat stays empty
		/// by default.
		/// </summary>
		public const char HeaderCustomFormatChar = 'D';
		public const string HeaderCustomFormat = "";
		public const ScheduleDateTimeFormatType HeaderFormat = ScheduleDateTimeFormatType.Long;
		public const string HeaderFormatStr = "Long";

		/// <summary>
		/// The day runs from hour 0 to hour 24, a full 24 hours, while the work hours 7 to 20 cover
		/// 13 of them.
		/// </summary>
		public const int DayStartHour = 0;
		public const int DayEndHour = 24;
		public const int StartWorkHour = 7;
		public const int EndWorkHour = 20;
		public const bool ShowNavigator = true;
		public const bool ShowScheduleCellTooltip = false;
		internal const string DefaultCategoryName = "None";
		/// <summary>
		/// Plain static fields rather than readonly: assigning one changes the value for every
		/// later reader in the process.
		/// </summary>
		public static Color WorkCellColor = Color.Empty;
		public static Color ScheduleCellColor = Color.Empty;
		public const string ScheduleEmptyColorStr = "";

		#endregion ScheduleProperties

		#region AppointmentProperties

		public const string DefaultAppointmentID = "Appointment_Default";
		public const bool AllowAppointmentDrag = true;
		public const bool AllowAppointmentResize = true;

		/// <summary>
		/// A default-constructed Color, the same empty value that Color.Empty holds, so no color is
		/// chosen.
		/// </summary>
		public static readonly Color AppointmentRowColor		= new System.Drawing.Color();
		public static readonly Color AppointmentRowTextColor	= new System.Drawing.Color();
		public static readonly Color AppointmentRowBorderColor	= new System.Drawing.Color();
		public static readonly BorderStyle AppointmentRowBorderStyle = BorderStyle.NotSet;

		#endregion AppointmentProperties

		#region Resources
		/// <summary>
		/// Nested, so callers read these defaults as ScheduleDefaults.ResourceDefaults.Name and so
		/// on; CategoryDefaults follows the same pattern.
		/// </summary>
		public class ResourceDefaults
		{
			public const int UniqueID = 0;
			public const string Name = "";
			public const string Description = "";
			public const string Info = "";
			public const string Category = "";
		}
		#endregion Resources

		#region Categories
		public class CategoryDefaults
		{
			public const string Name = "";
			public const string Description = "";
			public const string Info = "";
			public const string ShortName = "";
			public const bool Expanded = true;

			/// <summary>
			/// Mutable like WorkCellColor; the Str constant beside each color holds its empty text
			/// form.
			/// </summary>
			public static Color TimeSpanColor = Color.Empty;
			public const string TimeSpanColorStr = "";

			public static Color BackColor = Color.Empty;
			public const string BackColorStr = "";
		}
		#endregion Categories

		#region Constants from ScheduleStyleInfo
		public const bool ViewStrip = false;

		/// <summary>
		/// The default cell height and width, both 18, stay above the floor of 10 set by
		/// ResolutionMinimumValue.
		/// </summary>
		public const int ResolutionHeight = 18;
		public const int ResolutionWidth = 18;
		public const int ResolutionMinimumValue = 10;
		#endregion
		#endregion Schedule

		#region Schedule Internal Constants
		internal const int ScrollValueDefault = 0;
		internal const int AppointmetnsMarginRight = 3;
		internal const int ResourceColumnMarginLeft = 3;
		#endregion Schedule Internal Constants

		#region Representation of patterns

		/// <summary>
		/// Standard .NET DateTime format specifiers: 'D' gives the long date pattern and 'd' the
		/// short one.
		/// </summary>
		public const char PATTERN_LONG = 'D';
		/// <summary>
		/// PATTERNS below lists the standard single-character specifiers that can be used as date
		/// format strings.
		/// </summary>
		public const char PATTERN_SHORT = 'd';
		
		/// <summary>
		/// The constant char pattern list
		/// </summary>
		public static readonly char[] PATTERNS = new char[] {'d', 'D', 'f', 'F', 'g', 'G', 'm'
															   , 'M', 'r', 'R', 's', 't', 'T', 'u', 
															   'U', 'y', 'Y'};

		#endregion

		#endregion Default Values
	}
}
