/*
 * Holds every setting of a schedule control, including visible days and resources, the hour range,
 * work hours, cell sizes, client-side handler names, styles, date bounds and header formatting,
 * and turns the whole object into a compressed Base64 string and back. Most setters store values
 * as given. A few coerce or reject bad input, the hour getters clamp and write the result back,
 * and any change to the three header format properties recomputes HeaderFormatString through
 * UpdateFormatPattern. The host control is left out of serialization, so a restored instance needs
 * HostControl assigned before use. The class also serves as the factory for schedule categories.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Drawing;
using System.Runtime.Serialization.Formatters.Binary;
using Syncfusion.Compression;
using Syncfusion.Web.UI.WebControls.Tools.Common.Designers;
namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl
{
	#region ScheduleCore
	/// <summary>
	/// Schedule core that contain all properties Schedule control.
	/// </summary>
		
	[Serializable]
	internal class ScheduleCore : IScheduleFactory
	{
		#region ScheduleCore structure
		#region  Fields


		/// <summary>
		/// Marked NonSerialized, so BinaryFormatter skips the host. An instance returned by
		/// ConvertScheduleCoreFromString has a null host until HostControl is assigned.
		/// </summary>
		[NonSerialized]
		Schedule m_schHostControl;
		
		/// <summary>
		/// Unlike the host, the data provider is serialized with the core. Whatever object is
		/// assigned must be serializable, or BinaryFormatter throws inside
		/// ConvertScheduleCoreToString.
		/// </summary>
		IScheduleWebDataProvider  m_iDataProvider;
		
		/// <summary>
		/// Never below 1 once set through VisibleDays, whose setter turns zero or negative input
		/// into 1.
		/// </summary>
		int m_nVisibleDays = 1;
		
		/// <summary>
		/// Holds -1 or a positive count. The setter maps 0 and anything below -1 to -1, which is
		/// also the default.
		/// </summary>
		int m_nVisibleResources = -1;
		
		/// <summary>
		/// Stored as given. StartDate is not checked against MinDate or MaxDate here.
		/// </summary>
		DateTime m_dtStartDay = ScheduleDefaults.StartDate;
		int m_nResourceIndex;
		bool m_bShowNavigator = true;
		TimeMode m_tmTimeMode = ScheduleDefaults.TimeMode;
		/// <summary>
		/// Together with m_nDayStartHour (default 0), this is read only through getters that clamp
		/// both values to 0..24 and keep start no later than end.
		/// </summary>
		int m_nDayEndHour = 24;
		int m_nDayStartHour;
		/// <summary>
		/// The work hours are clamped to 0..24 on read, each on its own. No check here relates them
		/// to each other or to the day start and end hours.
		/// </summary>
		int m_nStartWorkHour = 7;
		int m_nEndWorkHour = 20;
		int m_nResolutionHeight = 18;
		int m_nResolutionWidth = 18;
		TimeInterval m_tiTimeInterval = ScheduleDefaults.TimeInterval;
		Holidays m_eHiddenDays = ScheduleDefaults.HiddenDays;
		
		bool m_bAllowAppointmentDrag = true;
		
		bool m_bAllowAppointmentResize = true;
		string m_sClientSideOnScheduleClick = "";
		string m_sClientSideOnAppointmentClick = "";
		string m_sClientSideOnAllDayAppointmentClick = "";
		string m_sClientSideOnAppointmentDragging = "";
		string m_sClientSideOnAppointmentDragStart = "";
		string m_sClientSideOnAppointmentDrop = "";
		string m_sClientSideOnAppointmentResizing = "";
		string m_sClientSideOnAppointmentResizeStart = "";
		string m_sClientSideOnAppointmentResizeEnd = "";
		bool m_bAutoPostBackOnAppointmentClick;
		bool m_bAutoPostBackOnScheduleClick;
		
		GridLines m_eGridLines = GridLines.Both;
		
		Syncfusion.Web.UI.TextAlign m_eHorizontalAlign = Syncfusion.Web.UI.TextAlign.Center;
		
		VerticalAlign m_eHeaderBarVerticalAlign = VerticalAlign.Middle;
		NavigatorPosition m_eDayNavigatorPosition = NavigatorPosition.HeaderLeftRight;

		ScheduleCalendarPosition m_eCalendarPosition = ScheduleCalendarPosition.None;
		
		
		bool m_bAllDayAppointmentRowVisible = true;
		
		bool m_bShowHeaderBar = true;
		
		bool m_bShowScheduleCellTooltip;
		DateTime m_dtMinDate = ScheduleDefaults.MinDate;
		DateTime m_dtMaxDate = ScheduleDefaults.MaxDate;
		string m_sHeaderCustomFormat = "";
		/// <summary>
		/// The default 'D' is assigned directly, so it never passes through the PATTERNS check in
		/// HeaderCustomFormatChar's setter.
		/// </summary>
		char m_cHeaderCustomFormatChar = 'D';
		ScheduleDateTimeFormatType m_dtfHeaderFormat = ScheduleDateTimeFormatType.Long;
		/// <summary>
		/// Empty until HeaderFormat, HeaderCustomFormat or HeaderCustomFormatChar changes to a
		/// different value. Only UpdateFormatPattern writes it, and HeaderFormatString exposes it
		/// read-only.
		/// </summary>
		string m_sHeaderFormatString = "";

		
		Color m_colorAppointmentRowColor = ScheduleDefaults.AppointmentRowColor;
		Color m_colorAppointmentRowTextColor = ScheduleDefaults.AppointmentRowTextColor;
		Color m_colorAppointmentRowBorderColor = ScheduleDefaults.AppointmentRowBorderColor;
		BorderStyle m_eAppointmentRowBorderStyle = ScheduleDefaults.AppointmentRowBorderStyle;
		Color m_colorWorkCellColor = ScheduleDefaults.WorkCellColor;
		Color m_colorScheduleCellColor = ScheduleDefaults.ScheduleCellColor;
		
		/// <summary>
		/// The two navigator image fields are public and also wrapped by the NextDayNavigatorImgUrl
		/// and PreviousDayNavigatorImgUrl properties, so either path changes the same value.
		/// </summary>
		public string m_sNextDayNavigatorImgUrl = "";
		public string m_sPreviousDayNavigatorImgUrl = "";

		
		/// <summary>
		/// Public field, also reached through the ViewMode property.
		/// </summary>
		public ScheduleViewMode m_eViewMode = ScheduleViewMode.Vertical;
		ScheduleViewType m_eScheduleType = ScheduleViewType.Day;
		
		bool m_bViewStrip = false;

		#endregion

		/// <summary>
		/// Only stores the host. SetHostControlRecursive is not called here, only from the
		/// HostControl setter.
		/// </summary>
		public ScheduleCore(Schedule schHost)
		{
			m_schHostControl = schHost;
		}
        
		#region Properties
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The IScheduleDataProvider data source for this control.")]
		[Browsable(false)]
		public IScheduleWebDataProvider DataSource
		{
			get
			{
				return m_iDataProvider;
			}
			set
			{
				m_iDataProvider = value;
			}
		}
		/// <summary>
		/// Because the host field is not serialized, assigning this after deserialization is what
		/// reconnects the core to its control.
		/// </summary>
		public Schedule HostControl 
		{
			get
			{
				return m_schHostControl;
			}
			set
			{
				// Assigning the host already held does nothing, so the SetHostControlRecursive
				// hook runs only on a real change.
				if(m_schHostControl != value)
				{
					m_schHostControl = value;
					SetHostControlRecursive();
				}
			}
		}

		/// <summary>
		/// Empty virtual hook that the HostControl setter calls after a new host is stored. A
		/// derived class can override it to pass the host on to objects it owns.
		/// </summary>
		protected virtual void SetHostControlRecursive()
		{
		}

		#region Common property


		[Bindable(true)]
		[DefaultValue("")]
		[Description("Gets / sets image URL of next day navigator.")]
		[CategoryEx(CategoryExAttribute.ECategory.Navigator)]
		
		[Browsable(true)]
		public string NextDayNavigatorImgUrl
		{
			get
			{
				return m_sNextDayNavigatorImgUrl;
			}
			set
			{
				m_sNextDayNavigatorImgUrl = value;
			}
		}

		[Bindable(true)]
		[DefaultValue("")]
		[Description("Gets / sets image URL of previous day navigator.")]
		[CategoryEx(CategoryExAttribute.ECategory.Navigator)]
		
		[Browsable(true)]
		public string PreviousDayNavigatorImgUrl
		{
			get
			{
				return m_sPreviousDayNavigatorImgUrl;
			}
			set
			{
				m_sPreviousDayNavigatorImgUrl = value;
			}
		}

		[Bindable(true)]
		[DefaultValue(ScheduleViewMode.Vertical)]
		[CategoryEx(CategoryExAttribute.ECategory.Appearance)]
		[Browsable(true)]
		[Description("Gets / sets Schedule view mode.")]
		
		public ScheduleViewMode ViewMode
		{
			get
			{
				return m_eViewMode;
			}
			set
			{
				m_eViewMode = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Gets / sets value, that indicate to show view strip.")]
		[CategoryEx(CategoryExAttribute.ECategory.Appearance)]
		public bool ViewStrip
		{
			get
			{
				return m_bViewStrip;
			}
			set
			{
				m_bViewStrip = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(1)]
		[Description("Specifies the number of days to be displayed in a days view of Schedule")]
		[CategoryEx(CategoryExAttribute.ECategory.Behavior)]
		public int VisibleDays
		{
			get
			{
				return m_nVisibleDays;
			}
			// Zero and negative counts become 1. For example, -3 is stored as 1 and 5 is stored as
			// 5.
			set
			{
				if( value <= 0)
				{
					value = 1;
				}
				m_nVisibleDays = value;
			}
		}
		
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(-1)]
		[CategoryEx(CategoryExAttribute.ECategory.Behavior)]
		[Description("Gets or sets the number of resources to be dispalyed at the Schedule for a single day")]
		public int VisibleResources
		{
			get
			{
				return m_nVisibleResources;
			}
			set
			{
				// Treats 0 and anything below -1 as invalid and stores -1. For example, 0 becomes
				// -1, -7 becomes -1 and 4 stays 4.
				if(value < -1 || value == 0)
				{
					value = -1;
				}
				m_nVisibleResources = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[CategoryEx(CategoryExAttribute.ECategory.Date)]
		[Description("Specifies the default date in the Schedule")]
		public DateTime StartDate
		{
			get
			{
				return m_dtStartDay;
			}
			set
			{
				m_dtStartDay = value;
			}
		}

		[Bindable(true)]
		[CategoryEx(CategoryExAttribute.ECategory.Behavior)]
		[DefaultValue(0)]
		[Description("Gets or sets the first visible Resource for a day in the Schedule.")]
		
		[Browsable(true)]
		public int ResourceIndex
		{
			get
			{
				return m_nResourceIndex;
			}
			set
			{
				// Unlike VisibleDays and VisibleResources, a negative index is rejected with an
				// exception rather than coerced. No upper bound is checked here.
				if(value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				m_nResourceIndex = value;
			}
		}

		[Bindable(true)]
		[CategoryEx(CategoryExAttribute.ECategory.Appearance)]
		[DefaultValue(true)]
		[Description("Specifies whether there should be buttons to change the current page of a Schedule.")]
		
		[Browsable(true)]
		public bool ShowNavigator
		{
			get
			{
				return m_bShowNavigator;
			}
			set
			{
				m_bShowNavigator = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[Description("Gets or sets a format to display time in the scheduler.")]
		[DefaultValue(TimeMode.AmPm)]
		[CategoryEx(CategoryExAttribute.ECategory.Appearance)]
		
		[Localizable(true)]
		public TimeMode TimeMode
		{
			get
			{
				return m_tmTimeMode;
			}
			set
			{
				m_tmTimeMode = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("Gets or sets the first hour displayed on a scheduler.")]
		[CategoryEx(CategoryExAttribute.ECategory.Appearance)]
		
		public int DayStartHour
		{
			get
			{
				// The getter clamps the raw field to 0..24, pulls it down to the raw end hour if
				// it is later, and writes the result back. For example, start 10 and end 8 stores
				// and returns 8; start 30 and end 24 becomes 24.
				m_nDayStartHour = GetNotOutsideHour(m_nDayStartHour);
				if(m_nDayStartHour > m_nDayEndHour)
				{
					m_nDayStartHour = m_nDayEndHour;
				}
				return m_nDayStartHour;
			}
			set
			{
				m_nDayStartHour = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(24)]
		[Description("Gets or sets the end hour displayed on a scheduler.")]
		[CategoryEx(CategoryExAttribute.ECategory.Appearance)]
		
		public int DayEndHour
		{
			get
			{
				// The end is pulled up to the stored start without clamping the start first, so
				// read order matters. With start 10 and end 8, reading DayEndHour first gives 10,
				// but reading DayStartHour first turns the start into 8 and DayEndHour then
				// returns 8.
				m_nDayEndHour = GetNotOutsideHour(m_nDayEndHour);
				if(m_nDayStartHour > m_nDayEndHour)
				{
					m_nDayEndHour = m_nDayStartHour;
				}
				return m_nDayEndHour;
			}
			set
			{
				m_nDayEndHour = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(7)]
		[Description("Gets or sets the start work hour displayed on a scheduler.")]
		[CategoryEx(CategoryExAttribute.ECategory.Appearance)]
		
		public int StartWorkHour
		{
			get
			{
				// Clamps to 0..24 and stores the clamped value back. For example, 30 becomes 24
				// and -2 becomes 0.
				m_nStartWorkHour = GetNotOutsideHour(m_nStartWorkHour);
				return m_nStartWorkHour;
			}
			set
			{
				m_nStartWorkHour = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(20)]
		[Description("Gets or sets the end work hour displayed for the scheduler.")]
		[CategoryEx(CategoryExAttribute.ECategory.Appearance)]
		
		public int EndWorkHour
		{
			get
			{
				// Clamped the same way as StartWorkHour. The two work hours are not compared, so
				// this can end up earlier than StartWorkHour.
				m_nEndWorkHour = GetNotOutsideHour(m_nEndWorkHour);
				return m_nEndWorkHour;
			}
			set
			{
				m_nEndWorkHour = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(18)]
		[CategoryEx(CategoryExAttribute.ECategory.Appearance)]
		[Description("Gets or sets value (in pixels), that indicate height the one resolution.")]
		public int ResolutionHeight
		{
			get
			{
				return m_nResolutionHeight;
			}
			set
			{
				m_nResolutionHeight = value;
			}
		}

		[Bindable(true)]
		[DefaultValue(18)]
		[Browsable(true)]
		[CategoryEx(CategoryExAttribute.ECategory.Appearance)]
		[Description("Gets or sets value (in pixels), that indicate width the one resolution.")]
		
		public int ResolutionWidth
		{
			get
			{
				return m_nResolutionWidth;
			}
			set
			{
				m_nResolutionWidth = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(TimeInterval.Thirtymin)]
		[CategoryEx(CategoryExAttribute.ECategory.Appearance)]
		[Description("Gets or sets the time interval for which the appointment rows is divided.")]
		
		public TimeInterval TimeInterval
		{
			get
			{
				return m_tiTimeInterval;
			}
			set
			{
				m_tiTimeInterval = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(Holidays.None)]
		[CategoryEx(CategoryExAttribute.ECategory.Behavior)]
		[Description("Determines days not to be displayed on a scheduler.")]
		public Holidays HiddenDays
		{
			get
			{
				return m_eHiddenDays;
			}
			set
			{
				m_eHiddenDays = value;
			}
		}

		#endregion
		
		#region Drag and Drop Events

		[Browsable(true)]
		[Bindable(true)]
		[DefaultValue(true)]
		[CategoryEx(CategoryExAttribute.ECategory.Behavior)]
		[Description("Gets or sets whether appointments in the scheduler is allowed to drag.")]
		
		public bool AllowAppointmentDrag
		{
			get
			{
				return m_bAllowAppointmentDrag;
			}
			set
			{
				m_bAllowAppointmentDrag = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(true)]
		[CategoryEx(CategoryExAttribute.ECategory.Behavior)]
		[Description("Gets or sets whether appointments in the scheduler is allowed to resize.")]
		
		public bool AllowAppointmentResize
		{
			get
			{
				return m_bAllowAppointmentResize;
			}
			set
			{
				m_bAllowAppointmentResize = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue("")]
		[CategoryEx(CategoryExAttribute.ECategory.ClientSideEventHandling)]
		[Description("Specifies the client side function to call, when Appointment is dragging.")]
		
		public string ClientSideOnAppointmentDragging
		{
			get
			{
				return m_sClientSideOnAppointmentDragging;
			}
			set
			{
				m_sClientSideOnAppointmentDragging = value;
			}
		}
	
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue("")]
		[CategoryEx(CategoryExAttribute.ECategory.ClientSideEventHandling)]
		[Description("Specifies the client-side function to call on Appointment start drag.")]
		
		public string ClientSideOnAppointmentDragStart
		{
			get
			{
				return m_sClientSideOnAppointmentDragStart;
			}
			set
			{
				m_sClientSideOnAppointmentDragStart = value;
			}
		}
	
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue("")]
		[CategoryEx(CategoryExAttribute.ECategory.ClientSideEventHandling)]
		[Description("Specifies the client side function to call, when Appointment is dropped on document.")]
		
		public string ClientSideOnAppointmentDrop
		{
			get
			{
				return m_sClientSideOnAppointmentDrop;
			}
			set
			{
				m_sClientSideOnAppointmentDrop = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue("")]
		[CategoryEx(CategoryExAttribute.ECategory.ClientSideEventHandling)]
		[Description("Specifies the client side function to call, when Appointment is resizing.")]
		
		public string ClientSideOnAppointmentResizing
		{
			get
			{
				return m_sClientSideOnAppointmentResizing;
			}
			set
			{
				m_sClientSideOnAppointmentResizing = value;
			}
		}
	
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue("")]
		[CategoryEx(CategoryExAttribute.ECategory.ClientSideEventHandling)]
		[Description("Specifies the client-side function to call on Appointment start resize.")]
		
		public string ClientSideOnAppointmentResizeStart
		{
			get
			{
				return m_sClientSideOnAppointmentResizeStart;
			}
			set
			{
				m_sClientSideOnAppointmentResizeStart = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue("")]
		[CategoryEx(CategoryExAttribute.ECategory.ClientSideEventHandling)]
		[Description("Specifies the client side function to call, when Appointment is end resize.")]
		
		public string ClientSideOnAppointmentResizeEnd
		{
			get
			{
				return m_sClientSideOnAppointmentResizeEnd;
			}
			set
			{
				m_sClientSideOnAppointmentResizeEnd = value;
			}
		}
	
		#endregion

		#region Client side Events
		
		
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue("")]
		[CategoryEx(CategoryExAttribute.ECategory.ClientSideEventHandling)]
		[Description("Specifies the client side function to call, when a Schedule cell is clicked.")]
		
		public string ClientSideOnScheduleClick
		{
			get
			{
				return m_sClientSideOnScheduleClick;
			}
			set
			{
				m_sClientSideOnScheduleClick = value;
			}
		}
		
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue("")]
		[CategoryEx(CategoryExAttribute.ECategory.ClientSideEventHandling)]
		[Description("Specifies the client side function to call, when a appointment is clicked.")]
		
		public string ClientSideOnAppointmentClick
		{
			get
			{
				return m_sClientSideOnAppointmentClick;
			}
			set
			{
				m_sClientSideOnAppointmentClick = value;
			}
		}
		
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue("")]
		[CategoryEx(CategoryExAttribute.ECategory.ClientSideEventHandling)]
		[Description("Specifies the client side function to call, when all day appointment is clicked.")]
		
		public string ClientSideOnAllDayAppointmentClick
		{
			get{ return m_sClientSideOnAllDayAppointmentClick; }
			set{ m_sClientSideOnAllDayAppointmentClick = value; }
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(false)]
		[CategoryEx(CategoryExAttribute.ECategory.Behavior)]
		[Description("Indicates whether to do page postback, when a appointment is clicked.")]
		
		public bool AutoPostBackOnAppointmentClick
		{
			get
			{
				return m_bAutoPostBackOnAppointmentClick;
			}
			set
			{
				m_bAutoPostBackOnAppointmentClick = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(false)]
		[CategoryEx(CategoryExAttribute.ECategory.Behavior)]
		[Description("Indicates whether to do page postback, when a scheduler cell is clicked.")]
		
		public bool AutoPostBackOnScheduleClick
		{
			get
			{
				return m_bAutoPostBackOnScheduleClick;
			}
			set
			{
				m_bAutoPostBackOnScheduleClick = value;
			}
		}

		#endregion
		
		#region Format

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(GridLines.Both)]
		[CategoryEx(CategoryExAttribute.ECategory.Layout)]
		[Description("Gets or sets a value that specifies whether the border between the cells of the table control is displayed.")]
		
		public GridLines GridLines
		{
			get
			{
				return m_eGridLines;
			}
			set
			{
				m_eGridLines = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(Syncfusion.Web.UI.TextAlign.Center)]
		[CategoryEx(CategoryExAttribute.ECategory.Layout)]
		[Description("Gets or sets text horizontal align in navigator row.")]
		
		public virtual Syncfusion.Web.UI.TextAlign HorizontalAlign
		{
			get
			{
				return m_eHorizontalAlign;
			}
			set
			{
				m_eHorizontalAlign = value;
			}
		}

		
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(VerticalAlign.Middle)]
		[Description("Gets or sets text vertical align in header row.")]
		[Category("HeaderStyle")]

         public VerticalAlign HeaderBarVerticalAlign
		{
			get
			{
				return m_eHeaderBarVerticalAlign;
			}
			set
			{
				m_eHeaderBarVerticalAlign = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(NavigatorPosition.HeaderLeftRight)]
		[Description("Gets or sets the position of navigator buttons.")]
		[Category("HeaderStyle")]
		
		public NavigatorPosition DayNavigatorPosition
		{
			get
			{
				return m_eDayNavigatorPosition;
			}
			set
			{
				m_eDayNavigatorPosition = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(ScheduleCalendarPosition.None)]
		[Description("Gets or sets the position of calendar.")]
		[CategoryEx(CategoryExAttribute.ECategory.Appearance)]
		public ScheduleCalendarPosition CalendarPosition
		{			
			get 
			{ 
				return m_eCalendarPosition; 
			}
			set
			{
				m_eCalendarPosition = value;
			}
		}

		#endregion

		#region Visibility

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(true)]
		[Description("Gets or sets whether a row containing all-day appointments is visible.")]
		[CategoryEx(CategoryExAttribute.ECategory.Behavior)]
		public bool AllDayAppointmentRowVisible
		{
			get
			{
				return m_bAllDayAppointmentRowVisible;
			}
			set
			{
				m_bAllDayAppointmentRowVisible = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(true)]
		[Description("Specifies whether header bar with date and navigation button is visible.")]
		[CategoryEx(CategoryExAttribute.ECategory.Behavior)]
		public bool ShowHeaderBar
		{
			get
			{
				return m_bShowHeaderBar;
			}
			set
			{
				m_bShowHeaderBar = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Specifies whether tooltip is shown over scheduler cells.")]
		[CategoryEx(CategoryExAttribute.ECategory.Appearance)]
		
		public bool ShowScheduleCellTooltip
		{
			get
			{
				return m_bShowScheduleCellTooltip;
			}
			set
			{
				m_bShowScheduleCellTooltip = value;
			}
		}

		#endregion
		
		#region Bound

		[Bindable(true)]
		[Browsable(true)]
		[CategoryEx(CategoryExAttribute.ECategory.Date)]
		[Description("Gets/sets the maximum Schedule date.")]
		
		public DateTime MaxDate
		{
			get
			{
				return m_dtMaxDate;
			}
			set
			{
				// Ignores assignments of Utilities.DateTimeEmpty and of the value already held.
				// Any other value is stored without being compared to MinDate.
				if(m_dtMaxDate != value && value != Utilities.DateTimeEmpty)
				{
					m_dtMaxDate = value;
				}
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[CategoryEx(CategoryExAttribute.ECategory.Date)]
		[Description("Gets/sets the minimum Schedule date.")]
		
		public DateTime MinDate
		{
			get
			{
				return m_dtMinDate;
			}
			set
			{
				// Same rule as MaxDate. Utilities.DateTimeEmpty and repeats are ignored, and
				// nothing orders MinDate against MaxDate here.
				if(m_dtMinDate != value && value != Utilities.DateTimeEmpty)
				{
					m_dtMinDate = value;
				}
			}
		}
		
		#endregion
		
		#region Styles

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(typeof(Color), "")]
		[TypeConverter(typeof(WebColorConverter))]
		[Description("Specifies the back color of appointments row.")]
		[Category("Styles")]
		
		public Color AppointmentRowColor
		{
			get
			{
				return m_colorAppointmentRowColor;
			}
			set
			{
				m_colorAppointmentRowColor = value;
			}
		}
		
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(typeof(Color), "")]
		[TypeConverter(typeof(WebColorConverter))]
		[Description("Specifies the text color of appointments row.")]
		[Category("Styles")]
		
		public Color AppointmentRowTextColor
		{
			get
			{
				return m_colorAppointmentRowTextColor;
			}
			set
			{
				m_colorAppointmentRowTextColor = value;
			}
		}
		
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(typeof(Color), "")]
		[TypeConverter(typeof(WebColorConverter))]
		[Description("Specifies the border color of appointnments row.")]
		[Category("Styles")]
		
		public Color AppointmentRowBorderColor
		{
			get
			{
				return m_colorAppointmentRowBorderColor;
			}
			set
			{
				m_colorAppointmentRowBorderColor = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(BorderStyle.NotSet)]
		[Category("Styles")]
		[Description("Specifies the border style of appointment row.")]
		
		public BorderStyle AppointmentRowBorderStyle
		{
			get
			{
				return m_eAppointmentRowBorderStyle;
			}
			set
			{
				m_eAppointmentRowBorderStyle = value;
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(typeof(Color), "")]
		[TypeConverter(typeof(WebColorConverter))]
		[Description("Specifies the back color of Schedule work hour cells")]
		[Category("Styles")]
		
		public Color WorkCellColor
		{
			get
			{
				return m_colorWorkCellColor;
			}
			set
			{
				m_colorWorkCellColor = value;
			}
		}
		
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(typeof(Color), "")]
		[TypeConverter(typeof(WebColorConverter))]
		[Description("Specifies the back color of Schedule non-work hour cells.")]
		[Category("Styles")]
		public Color ScheduleCellColor
		{
			get
			{
				return m_colorScheduleCellColor;
			}
			set
			{
				m_colorScheduleCellColor = value;
			}
		}
		#endregion

		#region Formatting
		[Bindable(true)]
		[DefaultValue("")]
		[Description("Gets / sets custom format string.")]
		[CategoryEx(CategoryExAttribute.ECategory.Formatting)]
		[Browsable(true)]
		public string HeaderCustomFormat
		{
			get
			{
				return m_sHeaderCustomFormat;
			}
			set
			{
				// A real change triggers a recompute. The new string only reaches
				// HeaderFormatString when HeaderFormat is CustomString; in the other modes the
				// recompute leaves the result unaffected by it.
				if(m_sHeaderCustomFormat != value)
				{
					m_sHeaderCustomFormat = value;
					OnChangeDateTimeFormatType();
				}
			}
		}
	
		[DefaultValue('D')]
		[Bindable(true)]
		[Browsable(true)]
		[Description("Gets / sets custom format char.")]
		[CategoryEx(CategoryExAttribute.ECategory.Formatting)]
		public char HeaderCustomFormatChar
		{
			get
			{
				return m_cHeaderCustomFormatChar;
			}
			set
			{
				if(m_cHeaderCustomFormatChar != value)
				{
					// The character must be one listed in ScheduleDefaults.PATTERNS. Checking here
					// keeps UpdateFormatPattern from passing an unsupported character to
					// GetAllDateTimePatterns.
					if(!Utilities.Contains(value, ScheduleDefaults.PATTERNS))
					{
						// The exception names "CustomFormat" as its parameter, and the old
						// character stays in place because the assignment below is skipped.
						throw new System.ArgumentException("Value must be equal one of next value \r\n{ 'd', 'D', 'f', 'F', 'g', 'G', 'm', 'M', \r\n'r', 'R', 's','t', 'T', 'u', 'U', 'y', 'Y'  }", "CustomFormat");
					}
					m_cHeaderCustomFormatChar = value;
					OnChangeDateTimeFormatType();
				}
			}
		}

		[DefaultValue(ScheduleDateTimeFormatType.Long)]
		[Browsable(true)]
		[Bindable(true)]
		[Description("Gets / sets format type.")]
		[CategoryEx(CategoryExAttribute.ECategory.Formatting)]
		public ScheduleDateTimeFormatType HeaderFormat
		{
			get
			{
				return m_dtfHeaderFormat;
			}
			set
			{
				// Setting the format type to the value already held, such as Long on a fresh
				// instance, does not recompute HeaderFormatString, which then stays empty.
				if(m_dtfHeaderFormat != value)
				{
					m_dtfHeaderFormat = value;
					OnChangeDateTimeFormatType();
				}
			}
		}

		[Bindable(true)]
		[Browsable(true)]
		[Description("Gets format pattern string.")]
		[CategoryEx(CategoryExAttribute.ECategory.Formatting)]
		public string HeaderFormatString
		{
			// There is no setter. The value comes only from UpdateFormatPattern, or from the
			// serialized state when an instance is restored.
			get
			{
				return m_sHeaderFormatString;
			}
		}
		#endregion
		
		#region ScheduleType Property
		/// <summary>
		/// Internal and not browsable. It travels with the other fields when the core is
		/// serialized.
		/// </summary>
		[DefaultValue(ScheduleViewType.Day)]
		internal ScheduleViewType ScheduleType
		{
			get
			{
				return m_eScheduleType;
			}
			set
			{
				m_eScheduleType = value;
			}
		}
		#endregion  

		#endregion
		#region ScheduleCore methods


		/// <summary>
		/// This method converts the ScheduleCore object to string.
		/// </summary>
		/// <param name="mcCore">Object to convert to string.</param>
		/// <returns>String that represents ScheduleCore object.</returns>
		internal static string ConvertScheduleCoreToString(ScheduleCore mcCore)
		{
			// Serializes the object graph, except the NonSerialized host, into memory and copies
			// it into a byte array. This method has no try block, so a serialization failure
			// reaches the caller.
			MemoryStream msData = new MemoryStream();
			BinaryFormatter bformatter = new BinaryFormatter();
			bformatter.Serialize(msData, mcCore);
			// The stream length is cast to int, and the whole buffer is read back from position 0
			// into an array of exactly that size.
			int nByteLength = (int)msData.Length;
			byte[] bytes = new byte[nByteLength];
			msData.Position = 0;
			msData.Read(bytes, 0, nByteLength);
			msData.Close();
            
			MemoryStream msCompressSource = new MemoryStream();
			// The serialized bytes are compressed into a second memory stream at the AboveNormal
			// level. The compressed bytes are then copied out the same way as above.
			CompressedStreamWriter csw = new CompressedStreamWriter(msCompressSource, true , CompressionLevel.AboveNormal , false);
			csw.Write(bytes, 0 , nByteLength , true);
			int nLength = (int)msCompressSource.Length;
			byte[] OutStream = new byte[nLength];
			msCompressSource.Position = 0;
			msCompressSource.Read(OutStream , 0 , nLength);
			msCompressSource.Close();
			// Base64 turns the compressed bytes into plain text. ConvertScheduleCoreFromString
			// reverses these steps: decode, then decompress, then deserialize.
			string sViewStateCore = Convert.ToBase64String(OutStream);

			return sViewStateCore;
		}

		/// <summary>
		/// This method converts the given string to ScheduleCore object.
		/// </summary>
		/// <param name="sData">String that contain ScheduleCore object information.</param> 
		/// <returns>ScheduleCore object.</returns>
		internal static ScheduleCore ConvertScheduleCoreFromString(string sData)
		{
			// Stays null unless every step below succeeds, so callers must handle a null result.
			ScheduleCore schReturnValue = null;
			try
			{
                
				// Undoes ConvertScheduleCoreToString in reverse order. Base64 is decoded,
				// ReadToBuffer decompresses, and BinaryFormatter rebuilds the object.
				byte[] arrBytes = Convert.FromBase64String(sData);
				MemoryStream msCompressSource = new MemoryStream(arrBytes);
				CompressedStreamReader cr = new CompressedStreamReader(msCompressSource, true);
				byte[] nOutData = cr.ReadToBuffer();		   
				msCompressSource.Close();
                
				MemoryStream msData = new MemoryStream(nOutData);            
                
				BinaryFormatter bformatter = new BinaryFormatter();
				// The cast throws if the stream holds another type. That exception is caught below
				// like any other.
				schReturnValue = (ScheduleCore)bformatter.Deserialize(msData);
				msData.Close();
			}
			catch(Exception)
			{
			}
			
			// Any failure, such as bad Base64, corrupt compressed data or a wrong type, is
			// swallowed and yields null.
			return schReturnValue;
		}

		/// <summary>
		/// This method returns valid hour.
		/// </summary>
		/// <param name="nHour">Hour</param>
		/// <returns>Valid hour</returns>
		protected int GetNotOutsideHour(int nHour)
		{
			// Clamps to the range 0..24, with 24 allowed so an end hour can mean the end of the
			// day. For example, 25 becomes 24, -3 becomes 0 and 12 stays 12.
			int nReturnHour = nHour;
			if(nHour > 24)
			{
				nReturnHour = 24;
			}
			else if(nHour < 0)
			{
				nReturnHour = 0;
			}
			return nReturnHour;
		}

		/// <summary>
		/// This method updates the header format pattern.
		/// </summary>
		private void OnChangeDateTimeFormatType()
		{
			// Called by all three header format setters, and only after their value has actually
			// changed.
			UpdateFormatPattern();
		}
		
		/// <summary>
		/// This method update format pattern string for custom formatting.
		/// </summary>
		private void UpdateFormatPattern()
		{
			// 'D' is only a starting value. bAllowInvoke marks whether a standard format character
			// was chosen that needs to be turned into a pattern.
			char nFormat = 'D';
			bool bAllowInvoke = false;
			// Any HeaderFormat value not listed in the cases leaves bAllowInvoke false, so
			// m_sHeaderFormatString keeps its previous value.
			switch(HeaderFormat)
			{
				case ScheduleDateTimeFormatType.Long:
					nFormat = 'D';
					bAllowInvoke = true;
				break;
				case ScheduleDateTimeFormatType.Short:
					nFormat = 'd';
					bAllowInvoke = true;
				break;
				// Uses the stored custom character, which the HeaderCustomFormatChar setter has
				// checked against PATTERNS unless it is still the default 'D'.
				case ScheduleDateTimeFormatType.CustomChar:
					nFormat = HeaderCustomFormatChar;
					bAllowInvoke = true;
				break;
				// The custom string is copied as the pattern itself and not looked up. The method
				// returns early so the lookup below is skipped.
				case ScheduleDateTimeFormatType.CustomString:
						m_sHeaderFormatString = HeaderCustomFormat;
					return;
			}
			if(bAllowInvoke)
			{
				// A DateTimeFormatInfo created with new is culture-independent. The pattern for a
				// given character is therefore the same whatever the server's current culture.
				DateTimeFormatInfo objDateTimeFormatInfo = new DateTimeFormatInfo();
				string[] sPatterns = objDateTimeFormatInfo.GetAllDateTimePatterns(nFormat);
				// Several patterns can match one format character, and only the first is kept. An
				// empty result gives an empty header format string.
				m_sHeaderFormatString = (sPatterns.Length > 0)? sPatterns[0] : "";
			}
		}
		#endregion

		#region IScheduleFactory Members

		/// <summary>
		/// Each call returns a new category named "None". Nothing is cached or shared between
		/// calls.
		/// </summary>
		public IScheduleCategory CreateCategory()
		{
			return new ScheduleCategory("None");
		}

		/// <summary>
		/// Returns a new empty collection on each call. The caller owns it and fills it.
		/// </summary>
		public ScheduleCategoryCollection CreateCategoryCollection()
		{
			return new ScheduleCategoryCollection();
		}

		#endregion
	}
	#endregion
	#endregion
}
