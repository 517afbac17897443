/*
 * Implements an ASP.NET scheduling control that shows appointments from a pluggable data provider
 * in a vertical or horizontal grid of days and resources, with an optional view-strip toolbar and
 * month calendar as child controls. Most settings live on a ScheduleCore object, which is
 * serialized as one string into view state, while a renderer chosen by ViewMode is built in
 * OnPreRender (or for a callback result) and writes the markup in RenderBeginTag. Appointment,
 * resource, category and rendered-day lists are cached and rebuilt only after a dirty flag is set
 * by a setter, a new data source or an edit. Client actions arrive as underscore-separated event
 * strings, by postback or callback, and become navigation, view changes or appointment edits that
 * raise the server events; on each postback, posted hidden fields restore scroll positions,
 * category expansion, splitter and calendar state and the selected appointment.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Drawing.Design;

using Syncfusion.Schedule;
using Syncfusion.Web.UI.WebControls.Tools.Common;
using Syncfusion.Web.UI.WebControls.Tools.Common.Designers;
using Syncfusion.Web.UI.WebControls.Tools.Common.Controls.Designers;
using Syncfusion.Web.UI.WebControls.Tools.ToolBarControl;
using Syncfusion.Web.UI.WebControls.Tools.ScheduleControl;
using Syncfusion.Web.UI.WebControls.Tools.ScheduleControl.Designers;

namespace Syncfusion.Web.UI.WebControls.Tools
{
    /// <summary>
    /// Schedule web control.
    /// </summary>
    [
	ToolboxBitmap(typeof(Syncfusion.Web.UI.WebControls.Tools.Schedule),"ToolboxIcons.Schedule.bmp"),
	Designer(typeof(ScheduleDesigner)),
	ToolboxData("<{0}:Schedule runat=server Height=\"200px\" Width=\"250px\"></{0}:Schedule>")
    ]
    public class Schedule : CallbackWebControl
                          , ICallbackResourceProvider
                          , IAutoFormat
                          , IWaitingPopupAutoFormat
                          , IPostBackEventHandler
                          , ISchedule
    {
        /// <summary>
        /// The license check runs only when Utilities reports the security permission as available.
        /// Core and the ID manager are created here, before any property can be read. Core may
        /// later be replaced by a copy restored from view state, so other code should reach it
        /// through the Core property instead of keeping an older instance.
        /// </summary>
        public Schedule() : base("_sf", null)
        {
            // validate license
            if( Utilities.IsSecurityPermissionAvailable())
                ScheduleUtilities.ValidateLicense( typeof(Schedule) );

            CallbackEnabler.RenderConstructionStartupScript = false;

            m_scCore = new ScheduleCore( this );
            m_scimIDManager = new ScheduleClientIDManager( this );
        }

        /// <summary>
        /// Produces the client element IDs and hidden-field names that ReadPostBackHiddenData reads
        /// and SetupChildControlsServerData assigns, so server and client agree on the names.
        /// </summary>
        internal ScheduleClientIDManager IDManager
        {
            get
            {
                return m_scimIDManager;
            }
        }

        /// <summary>
        /// Holds most scheduling and appearance settings; the public properties below forward to
        /// it, and SaveControlToViewState serializes it as a whole, which is how those settings
        /// survive postbacks.
        /// </summary>
        internal ScheduleCore Core
        {
            get
            {
                return m_scCore;
            }
        }

        /// <summary>
        /// Returns the cached list from GetCategories, which is refetched from the data provider
        /// only after UpdateProviderData, a core restore or a DataSource change.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.DataValue),
        Description("Gets the collection of resources Categories in the Schedule."),
        Bindable(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Browsable(true)
        ]
        public ScheduleCategoryCollection Categories
        {
            get
            {
                return GetCategories();
            }
        }

        /// <summary>
        /// Reading this goes through GetResources, which caches the provider's owner list; at
        /// design time it also attaches this control as the list's host.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.DataValue),
        Description("Gets the collection of records displayed in the Schedule."),
        Bindable(true),
        Editor(typeof(ScheduleResourceCollectionEditor), typeof(UITypeEditor)),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Browsable(true)
        ]
        public ScheduleWebResourceList Resources
        {
            get
            {
                return GetResources();
            }
        }	

        /// <summary>
        /// Backed by GetAppointments, so this is the same list instance that click, drag, resize
        /// and delete events search by ID until the cache is marked stale.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.DataValue),
        Description("Gets the collection of appointment displayed in the Schedule."),
        Bindable(true),
        Editor(typeof(ScheduleAppointmentCollectionEditor), typeof(UITypeEditor)),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Browsable(true)
        ]
        public ScheduleWebAppointmentList Appointments
        {
            get
            {
                return GetAppointments();
            }
        }

        /// <summary>
        /// Chooses the renderer in GetAssociatedRenderer: Horizontal builds the horizontal
        /// renderer, any other value the vertical one. It also decides how posted scroll data and
        /// the drag and resize event fields are parsed, so the mode at postback time governs how
        /// those fields are read.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Looks),
        Description("Gets / sets Schedule view mode."),
        DefaultValue(typeof(ScheduleViewMode), "Vertical"),
        Bindable(true),
        Browsable(true)
        ]
        public ScheduleViewMode ViewMode
        {
            get
            {
                return Core.ViewMode;
            }
            set
            {
                Core.ViewMode = value;
            }
        }	

        /// <summary>
        /// When false, ScheduleType reports Day whatever type is stored, and
        /// SetupChildControlClientData builds no toolbar items.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Looks),
        Description("Gets / sets value, that indicate to show view strip."),
        DefaultValue(false),
        Bindable(true),
        Browsable(true)
        ]
        public bool ViewStrip
        {
            get
            {
                return Core.ViewStrip;
            }
            set
            {
                Core.ViewStrip = value;
            }
        }

        /// <summary>
        /// Forwarded to Core, so it is persisted in the serialized core string rather than under
        /// its own view-state key.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Images),
        Description("Gets / sets image URL of next day navigator."),
        DefaultValue(""),
        Bindable(true),
        Browsable(true)
        ]
        public string NextDayNavigatorImgUrl
        {
            get
            {
                return Core.NextDayNavigatorImgUrl;
            }
            set
            {
                Core.NextDayNavigatorImgUrl = value;
            }
        }

        [
        CategoryEx(CategoryExAttribute.ECategory.Images),
        Description("Gets / sets image URL of previous day navigator."),
        DefaultValue(""),
        Bindable(true),
        Browsable(true)
        ]
        public string PreviousDayNavigatorImgUrl
        {
            get
            {
                return Core.PreviousDayNavigatorImgUrl;
            }
            set
            {
                Core.PreviousDayNavigatorImgUrl = value;
            }
        }

        /// <summary>
        /// Custom CSS files delimited by semicolon applied to control.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Data),
        Description("Custom CSS files delimited by semicolon applied to control."),
        DefaultValue(""),
        Bindable(true),
	    Browsable(true)
        ]
        public virtual string CustomCSS
        {
            // Stored directly in view state under the enum name; an unset value reads back as the
            // matching entry of c_aoDefautValues.
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.CustomCSS);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.CustomCSS, value);
            }
        }

           
        /// <summary>
        /// Specifies the number of days to be displayed in a single page of a Scheduler. Default value is 1.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Behavior),
        Description("Specifies the number of days to be displayed in a single page of a Scheduler. Default value is 1."),
		DefaultValue(1),
        Bindable(true),
	    Browsable(true)
        ]
        public int VisibleDays
        {
            get
            {
                return Core.VisibleDays;
            }
            // Only a real change marks the rendered-day cache stale, so assigning the same count
            // keeps the cached day array.
            set
            {
                if( Core.VisibleDays != value )
                {
                    Core.VisibleDays = value;
                    m_bNeedToUpdateRenderedDays = true;
                }
            }
        }

        /// <summary>
        /// Interpreted by GetActualStartResourceIndex and GetRenderResourcesCount: -1 shows every
        /// resource, 0 renders no resource columns, and a count at or above the number of resources
        /// also shows them all.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Behavior),
        Description("Gets or sets the number of resources to be dispalyed at the Scheduler for a single day without scrolling."),
		DefaultValue(-1),
        Bindable(true),
	    Browsable(true)
        ]
        public int VisibleResources
        {
            get
            {
                return Core.VisibleResources;
            }
            set
            {
                Core.VisibleResources = value;
            }
        }

        [
        CategoryEx(CategoryExAttribute.ECategory.Scheduling),
        Description("Specifies the default date in the Schedule"),
        Bindable(true),
        Browsable(true)
        ]
        public DateTime StartDate
        {
            // At run time the getter normalizes as well as reads: it drops the time of day, clamps
            // to MinDate through MaxDate and, when days are visible, moves the date onto the first
            // rendered day if it is not itself rendered, then writes the result back into Core. At
            // design time the stored value is returned untouched.
            get
            {
                DateTime dtStartDate = Core.StartDate;
                if( !Utilities.IsDesignTime() )
                {
                    dtStartDate = GetCorrectStartDay(dtStartDate);

                    // MaxDate is already truncated to its day, so any moment on or after the
                    // following midnight is pulled back to MaxDate.
                    if( dtStartDate >= MaxDate.AddDays(1) )
                        dtStartDate = MaxDate;
                    else if( dtStartDate < MinDate )
                        dtStartDate = MinDate;

                    if( VisibleDays > 0 )
                    {
                         // GetRenderDays is passed the date being checked but returns the cached
                         // array if the dirty flag is clear. Example: in Week view a start date on
                         // a hidden day is absent from the week's array and becomes that week's
                         // first rendered day.
                         if( Array.IndexOf( GetRenderDays(dtStartDate), dtStartDate ) == -1 )
                             dtStartDate = GetRenderDays(dtStartDate)[0];

                        // Writing to Core directly keeps later reads and the serialized core in
                        // step with what is rendered, without setting the rendered-day dirty flag.
                        Core.StartDate = dtStartDate;
                    }
                }
               
                return dtStartDate;
            }

            set
            {
                // Only a real change invalidates the rendered-day cache; assigning the current
                // value again leaves it in place.
                if( Core.StartDate != value )
                {
                    m_bNeedToUpdateRenderedDays = true;
                    Core.StartDate = value;
                }
            }
        }

        /// <summary>
        /// Reduces a date to its day with ScheduleUtilities.GetDay; StartDate, MinDate and MaxDate
        /// all pass through it, so comparisons between them are made at day precision.
        /// </summary>
        private DateTime GetCorrectStartDay(System.DateTime dtDate)
        {
            dtDate = ScheduleUtilities.GetDay( dtDate );  
            return dtDate;
        }


        /// <summary>
        /// Gets or sets the first visible Resource for a day in the Scheduler. Used when VisibleResources > 0.
        /// </summary>
		[
        CategoryEx(CategoryExAttribute.ECategory.Behavior),
        Description("Gets or sets the first visible Resource for a day in the Scheduler. Used when VisibleResources > 0."),
		DefaultValue(0),
        Bindable(true),
	    Browsable(true)
        ]
        public int ResourceIndex
        {
            // At run time the getter returns the clamped index from GetActualStartResourceIndex,
            // not the raw stored value, so it can differ from what was assigned; -1 means there
            // are no resources.
            get
            {
                int nResourceIndex = Core.ResourceIndex;
                if( !Utilities.IsDesignTime() )
                {
                    nResourceIndex = GetActualStartResourceIndex();
                }
                return nResourceIndex;
            }
            set
            {
                // Stored unclamped; any clamping happens only when the getter runs, which
                // PrevResource and NextResource depend on when they read the value back.
                Core.ResourceIndex = value;
            }
        }


        [
        CategoryEx(CategoryExAttribute.ECategory.Looks),
        Description("Specifies whether there should be buttons to change the current page of a Schedule."),
		DefaultValue(true),
        Bindable(true),
        Browsable(true)
        ]
        public bool ShowNavigator
        {
            get
            {
                return Core.ShowNavigator;
            }
            set
            {
                Core.ShowNavigator = value;
            }
        }


       
        /// <summary>	
        /// Gets or sets a format to display time in the Schedule.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Looks),
        Description("Gets or sets a format to display time in the Schedule."),
        DefaultValue(TimeMode.AmPm),
        Bindable(true),
        Browsable(true),
		Localizable(true)
        ]
        public TimeMode TimeMode
        {
            get
            {
                return Core.TimeMode;
            }
            set
            {
                Core.TimeMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the first hour displayed on a Schedule.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Looks),
        Description("Gets or sets the first hour displayed on a Schedule."),
		DefaultValue(0),
        Bindable(true),
	    Browsable(true)
        ]
        public int DayStartHour
        {
            // Together with DayEndHour this fixes the minutes per rendered day that the horizontal
            // drag and resize code uses to turn slot positions back into times.
            get
            {
                return Core.DayStartHour;
            }
            set
            {
                Core.DayStartHour = value;
            }
        }
                

        /// <summary>
        /// Gets or sets the end hour displayed on a scheduler.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Looks),
        Description("Gets or sets the end hour displayed on a scheduler."),
		DefaultValue(24),
        Bindable(true),
	    Browsable(true)
        ]
        public int DayEndHour
        {
            get
            {
                return Core.DayEndHour;
            }
            set
            {
                Core.DayEndHour = value;
            }
        }




        /// <summary>
        /// Gets or sets the start work hour displayed in a Schedule.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Looks),
        Description("Gets or sets the start work hour displayed in a Schedule."),
		DefaultValue(7),
        Bindable(true),
        Browsable(true)
        ]
        public int StartWorkHour
        {
            get
            {
                return Core.StartWorkHour;
            }
            set
            {
                Core.StartWorkHour = value;
            }
        }
        

        /// <summary>
        /// Gets or sets the end work hour displayed in the Schedule.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Looks),
        Description("Gets or sets the end work hour displayed in the Schedule."),
		DefaultValue(20),
        Bindable(true),
	    Browsable(true)
        ]
        public int EndWorkHour
        {
            get
            {
                return Core.EndWorkHour;
            }
            set
            {
                Core.EndWorkHour = value;
            }
        }

        /// <summary>
        /// Gets or sets value (in pixels), that indicate the height of each time interval.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Looks),
        Description("Gets or sets value (in pixels), that indicate the height of each time interval."),
		DefaultValue(18),
        Bindable(true),
        Browsable(true)
        ]
        public int ResolutionHeight
        {
            get
            {
                return Core.ResolutionHeight;
            }
            set
            {
                // Values below 10 are raised to 10, so 4 becomes 10 while 18 is kept.
                if( value < 10 )
                    Core.ResolutionHeight = 10;                    
                else
                    Core.ResolutionHeight = value;
            }
        }

        /// <summary> 
        /// Gets or sets value (in pixels), that indicate the width of each time interval.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Looks),
        Description("Gets or sets value (in pixels), that indicate the width of each time interval."),
		DefaultValue(18),
        Bindable(true),
        Browsable(true)
        ]
        public int ResolutionWidth
        {
            get
            {
                return Core.ResolutionWidth;
            }
            set
            {
                // Same lower limit of 10 pixels as ResolutionHeight.
                if( value < 10 )
                    Core.ResolutionWidth = 10;
                else
                    Core.ResolutionWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the time interval for which the appointment rows is divided.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Looks),
        Description("Gets or sets the time interval for which the appointment rows is divided."),
		DefaultValue(TimeInterval.Thirtymin),
        Bindable(true),
        Browsable(true)
        ]
        public TimeInterval TimeInterval
        {
            // Its integer value is used as a number of minutes in all of the drag, resize and
            // calendar-drop arithmetic below.
            get
            {
                return Core.TimeInterval;
            }
            set
            {
                Core.TimeInterval = value;
            }
        }

        /// <summary>
        /// Specifies the days that are not to be displayed on a schedule. Default is None.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Behavior),
        Description("Specifies the days that are not to be displayed on a schedule. Default is None."),
		DefaultValue(Holidays.None),
        Bindable(true),
	    Browsable(true)
        ]
        public Holidays HiddenDays
        {
            // Flags passed to IsHoliday. At run time they give only the starting verdict that
            // CheckVisibleDay handlers may change, while design time and GetRealMinMaxDate use the
            // flags alone.
            get
            {
                return Core.HiddenDays;
            }
            set
            {
                Core.HiddenDays = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether appointments in the schedule are allowed to be dragged.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Behavior),
        Description("Gets or sets a value indicating whether appointments in the schedule are allowed to be dragged."),
        DefaultValue(true),
        Bindable(true),
        Browsable(true)
        ]
        public bool AllowAppointmentDrag
        {
            get
            {
                return Core.AllowAppointmentDrag;
            }
            set
            {
                Core.AllowAppointmentDrag = value;
            }
        }
        /// <summary>
        /// Gets or sets whether appointments in the scheduler is allowed to resize.
        /// </summary>
		[
        CategoryEx(CategoryExAttribute.ECategory.Behavior),
        Description("Gets or sets whether appointments in the scheduler is allowed to resize."),
		DefaultValue(true),
        Bindable(true),
        Browsable(true)
        ]
        public bool AllowAppointmentResize
        {
            get
            {
                return Core.AllowAppointmentResize;
            }
            set
            {
                Core.AllowAppointmentResize = value;
            }
        }

        /// <summary>
        /// Specifies the client side function to call, when Appointment is dragging.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents),
        Description("Specifies the client side function to call, when Appointment is dragging."),
		DefaultValue(""),
        Bindable(true),
        Browsable(true)
        ]
        public string ClientSideOnAppointmentDragging
        {
            get
            {
                return Core.ClientSideOnAppointmentDragging;
            }
            set
            {
                Core.ClientSideOnAppointmentDragging = value;
            }
        }
        /// <summary>
        /// Specifies the client-side function to call on Appointment drag start.
        /// </summary>
		[
        CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents),
        Description("Specifies the client-side function to call on Appointment drag start."),
		DefaultValue(""),
        Bindable(true),
        Browsable(true)
        ]
        public string ClientSideOnAppointmentDragStart
        {
            get
            {
                return Core.ClientSideOnAppointmentDragStart;
            }
            set
            {
                Core.ClientSideOnAppointmentDragStart = value;
            }
        }

        /// <summary>
        /// Specifies the client side function to call, when Appointment is dropped.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents),
        Description("Specifies the client side function to call, when Appointment is dropped."),
		DefaultValue(""),
        Bindable(true),
        Browsable(true)
        ]
        public string ClientSideOnAppointmentDrop
        {
            get
            {
                return Core.ClientSideOnAppointmentDrop;
            }
            set
            {
                Core.ClientSideOnAppointmentDrop = value;
            }
        }

        /// <summary>
        /// Specifies the client side function to call, when a Schedule cell is clicked.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents),
        Description("Specifies the client side function to call, when a Schedule cell is clicked."),
		DefaultValue(""),
        Bindable(true),
        Browsable(true)
        ]
        public string ClientSideOnScheduleClick
        {
            get
            {
                return Core.ClientSideOnScheduleClick;
            }
            set
            {
                Core.ClientSideOnScheduleClick = value;
            }
        }
        
        /// <summary>
        /// Specifies the client side function to call, when a appointment is clicked.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents),
        Description("Specifies the client side function to call, when a appointment is clicked."),
		DefaultValue(""),
        Bindable(true),
        Browsable(true)
        ]
        public string ClientSideOnAppointmentClick
        {
            get
            {
                return Core.ClientSideOnAppointmentClick;
            }
            set
            {
                Core.ClientSideOnAppointmentClick = value;
            }
        }
        
        /// <summary>
        /// Specifies the client side function to call, when all day appointment is clicked.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents),
        Description("Specifies the client side function to call, when all day appointment is clicked."),
		DefaultValue(""),
        Bindable(true),
        Browsable(true)
        ]
        public string ClientSideOnAllDayAppointmentClick
        {
            get
            {
                return Core.ClientSideOnAllDayAppointmentClick;
            }
            set
            {
                Core.ClientSideOnAllDayAppointmentClick = value;
            }
        }


        /// <summary>
        /// Indicates whether to do page postback, when a appointment is clicked.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Behavior),
        Description("Indicates whether to do page postback, when a appointment is clicked."),
        DefaultValue(false),
        Bindable(true),
        Browsable(true)
        ]
        public bool AutoPostBackOnAppointmentClick
        {
            get
            {
                return Core.AutoPostBackOnAppointmentClick;
            }
            set
            {
                Core.AutoPostBackOnAppointmentClick = value;
            }
        }
        
        /// <summary>
        /// Indicates whether to do page postback, when a scheduler cell is clicked.
        /// </summary>
		[
        CategoryEx(CategoryExAttribute.ECategory.Behavior),
        Description("Indicates whether to do page postback, when a scheduler cell is clicked."),
        DefaultValue(false),
        Bindable(true),
        Browsable(true)
        ]
        public bool AutoPostBackOnScheduleClick
        {
            get
            {
                return Core.AutoPostBackOnScheduleClick;
            }
            set
            {
                Core.AutoPostBackOnScheduleClick = value;
            }
        }





        /// <summary>
        /// Specifies the client side function to call, when Appointment is resizing.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents),
        Description("Specifies the client side function to call, when Appointment is resizing."),
		DefaultValue(""),
        Bindable(true),
        Browsable(true)
        ]
        public string ClientSideOnAppointmentResizing
        {
            get
            {
                return Core.ClientSideOnAppointmentResizing;
            }
            set
            {
                Core.ClientSideOnAppointmentResizing = value;
            }
        }
        
        /// <summary>
        /// Specifies the client-side function to call on Appointment start resize.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents),
        Description("Specifies the client-side function to call on Appointment start resize."),
		DefaultValue(""),
        Bindable(true),
        Browsable(true)
        ]
        public string ClientSideOnAppointmentResizeStart
        {
            get
            {
                return Core.ClientSideOnAppointmentResizeStart;
            }
            set
            {
                Core.ClientSideOnAppointmentResizeStart = value;
            }
        }
        
        /// <summary>
        /// Specifies the client side function to call, when Appointment is end resize.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents),
        Description("Specifies the client side function to call, when Appointment is end resize."),
		DefaultValue(""),
        Bindable(true),
        Browsable(true)
        ]
        public string ClientSideOnAppointmentResizeEnd
        {
            get
            {
                return Core.ClientSideOnAppointmentResizeEnd;
            }
            set
            {
                Core.ClientSideOnAppointmentResizeEnd = value;
            }
        }

        /// <summary>
        /// Is used to remember last scroll position of a schedule.
        /// </summary>
        [
        DefaultValue(0)
        ]
        internal int ScrollTop
        {
            // Filled by ReadPostBackHiddenData from a posted hidden field; it stays 0 on the first
            // request, when the field is absent, or in vertical mode when the value contains an
            // underscore.
            get
            {
                return m_nScrollTop;
            }
        }
        /// <summary>
        /// Is used to remember last ResourcesScrollLeft position of a databoard.
        /// </summary>
        [
        DefaultValue(0)
        ]
        internal int ResourcesScrollLeft
        {
            // Set only in horizontal mode, from the third underscore-separated value of the posted
            // scroll data.
            get
            {
                return m_nResourcesScrollLeft;
            }
        }
        
        /// <summary>
        /// Is used to remember last ContentScrollLeft position of a databoard.
        /// </summary>
        [
        DefaultValue(0)
        ]
        internal int ContentScrollLeft
        {
            // Set only in horizontal mode, from the second underscore-separated value of the
            // posted scroll data.
            get
            {
                return m_nContentScrollLeft;
            }
        }

        /// <summary>
        /// Gets / sets a value that specifies whether the border between the cells of the table control is displayed.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Appearance),
        Description("Gets or sets a value that specifies whether the border between the cells of the table control is displayed."),
        DefaultValue(GridLines.Both),
        Bindable(true),
        Browsable(true)
        ]
        public GridLines GridLines
        {
            get
            {
                return Core.GridLines;
            }
            set
            {
                Core.GridLines = value;
            }
        }

        /// <summary>
        /// Gets / sets default text horizontal align in navigator row.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Appearance),
        Description("Gets or sets text horizontal align in navigator row."),
		DefaultValue(TextAlign.Left),
        Bindable(true),
        Browsable(true)
        ]
        public virtual TextAlign HorizontalAlign
        {
            get
            {
                return Core.HorizontalAlign;
            }
            set
            {
                Core.HorizontalAlign = value;
            }
        }				

        /// <summary>
        /// Gets / sets default text vertical align in header row.
        /// </summary>
        [
        Category("HeaderStyle"),
        Description("Gets or sets text vertical align in header row."),
		DefaultValue(VerticalAlign.Middle),
        Bindable(true),
        Browsable(true)
        ]
        public VerticalAlign HeaderBarVerticalAlign
        {
            get
            {
                return Core.HeaderBarVerticalAlign;
            }
            set
            {
                Core.HeaderBarVerticalAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets the position of navigator buttons.
        /// </summary>
        [
        Category("HeaderStyle"),
        Description("Gets or sets the position of navigator buttons."),
		DefaultValue(NavigatorPosition.HeaderLeftRight),
        Bindable(true),
        Browsable(true)
        ]
        public NavigatorPosition DayNavigatorPosition
        {
            get
            {
                return Core.DayNavigatorPosition;
            }
            set
            {
                Core.DayNavigatorPosition = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the position of calendar.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Looks),
        Description("Gets or sets the position of calendar."),
        DefaultValue(ScheduleCalendarPosition.None),
        Bindable(true),
        Browsable(true)
        ]
        public ScheduleCalendarPosition CalendarPosition
        {
            get
            {
                return Core.CalendarPosition;
            }
            set
            {
                Core.CalendarPosition = value;
            }
        }
      
        /// <summary>
        /// Gets or sets whether a row containing all-day appointments is visible.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Behavior),
        Description("Gets or sets whether a row containing all-day appointments is visible."),
        DefaultValue(true),
        Bindable(true),
        Browsable(true)
        ]
        public bool AllDayAppointmentRowVisible
        {
            get
            {
                return Core.AllDayAppointmentRowVisible;
            }
            set
            {
                Core.AllDayAppointmentRowVisible = value;
            }
        }
        
        /// <summary>
        /// Specifies whether header bar with date and navigation button is visible.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Behavior),
        Description("Specifies whether header bar with date and navigation button is visible."),
        DefaultValue(true),
        Bindable(true),
        Browsable(true)
        ]
        public bool ShowHeaderBar
        {
            get
            {
                return Core.ShowHeaderBar;
            }
            set
            {
                Core.ShowHeaderBar = value;
            }
        }

        /// <summary>
        /// Specifies whether tooltip is shown over scheduler cells.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Looks),
        Description("Specifies whether tooltip is shown over scheduler cells."),
        DefaultValue(false),
        Bindable(true),
        Browsable(true)
        ]
        public bool ShowScheduleCellTooltip
        {
            get
            {
                return Core.ShowScheduleCellTooltip;
            }
            set
            {
                Core.ShowScheduleCellTooltip = value;
            }
        }     
  
        /// <summary>
        /// Gets/sets the maximum Schedule date.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Scheduling),
        Description("Gets/sets the maximum Schedule date."),
        Bindable(true),
        Browsable(true)
        ]
        public DateTime MaxDate
        {
            // Returned truncated to its day, so a stored time of day never affects the range
            // checks that use it.
            get
            {
                return GetCorrectStartDay( Core.MaxDate );
            }
            set
            {
                // The date range bounds the rendered-day arrays, so a change marks them for
                // rebuild.
                if( Core.MaxDate != value )
                {
                    m_bNeedToUpdateRenderedDays = true;
                    Core.MaxDate = value;
                }
            }
        }
        /// <summary>
        /// Lets the designer persist MaxDate only when it differs from the library default,
        /// compared at day precision.
        /// </summary>
        protected bool ShouldSerializeMaxDate()
        {
            return MaxDate != GetCorrectStartDay( ScheduleDefaults.MaxDate);
        }

        /// <summary>
        /// Gets/sets the minimum Schedule date.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Scheduling),
        Description("Gets/sets the minimum Schedule date."),
        Bindable(true),
        Browsable(true)
        ]
        public DateTime MinDate
        {
            // Returned truncated to its day, like MaxDate.
            get
            {
                return GetCorrectStartDay( Core.MinDate );
            }
            set
            {
                if( Core.MinDate != value )
                {
                    m_bNeedToUpdateRenderedDays = true;
                    Core.MinDate = value;
                }
            }
        }
        /// <summary>
        /// Persisted by the designer only when it differs from the default minimum at day
        /// precision.
        /// </summary>
        protected bool ShouldSerializeMinDate()
        {
            return MinDate != GetCorrectStartDay( ScheduleDefaults.MinDate);
        }




        /// <summary>
        /// Created lazily and reused; CreateChildControls adds it to Controls only at run time, and
        /// BuildViewStripToolBarClientData refills its items each time client data is set up.
        /// </summary>
        protected internal ToolBar ViewStripToolBar
        {
            get
            {
                if ( m_tbViewStripToolBar == null )
                {
                    m_tbViewStripToolBar = new ToolBar();
                }
                return m_tbViewStripToolBar;
            }
        }

        /// <summary>
        /// Created lazily and reused for the whole request; its server settings come from
        /// SetupChildControlsServerData and its per-request state from
        /// BuildCalendarControlClientData.
        /// </summary>
        protected internal Syncfusion.Web.UI.WebControls.Tools.Calendar Calendar
        {
            get
            {
                if ( m_clCalendar == null )
                    m_clCalendar = new Syncfusion.Web.UI.WebControls.Tools.Calendar();
                
                return m_clCalendar;
            }
        }


        /// <summary>
        /// Set by ReadPostBackHiddenData from the posted appointment ID; null when nothing was
        /// posted or the ID is not in the current appointment list.
        /// </summary>
        internal ScheduleWebAppointment SelectedAppointment
        {
            get
            {
                return m_appSelectedAppointment;
            }
        }
        
        [DefaultValue(ScheduleViewType.Day)]
        internal ScheduleViewType ScheduleType
        {
            get
            {
                // Without the view strip the effective type is Day; the stored type is kept and
                // applies again once ViewStrip is turned on.
                ScheduleViewType schtViewType = Core.ScheduleType;
                if( !ViewStrip )
                    schtViewType = ScheduleViewType.Day;
                return schtViewType;
            }
            set
            {
                // Compares against the stored type, not the effective one, and flags the rendered
                // days for rebuild on a change.
                if( Core.ScheduleType != value )
                {
                    m_bNeedToUpdateRenderedDays = true;
                    Core.ScheduleType = value;
                }
            }
        }



        /// <summary>
        /// The data source that binds to this control.
        /// </summary>
        [
        Description("The IScheduleDataProvider data source for this control."),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ),
        Browsable( false )
        ]
        public IScheduleWebDataProvider DataSource
        {
            // Never returns null: the first read without a provider installs an
            // ArrayListWebDataProvider and records that the default provider is in use.
            get
            {
                if ( Core.DataSource == null )
                {
                    Core.DataSource = new ArrayListWebDataProvider();
                    m_bUseDefault = true;
                }
                return Core.DataSource;
            }
            set
            {
                // Replacing the provider marks appointments, resources and categories stale so the
                // next access refetches from the new provider; assigning the current instance
                // again changes nothing.
                if ( value != Core.DataSource )
                {
                    m_bUseDefault = false;
                    m_bNeedToUpdateAppointments = true;
                    m_bNeedToUpdateResources = true;
                    m_bNeedToUpdateCategories = true;
                    Core.DataSource = value;
                }
            }
        }

        [
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ),
        Browsable( false )
        ]
        internal string SplitterData
        {
            // Raw splitter state posted back in horizontal mode; it is replaced only when a
            // non-empty value arrives.
            get
            {
                return m_sSplitterData;
            }
        }

        [
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ),
        Browsable( false )
        ]
        internal string CalendarData
        {
            // Holds the posted calendar string after ReadPostBackHiddenData and is overwritten by
            // BuildCalendarControlClientData with the state to send back to the client.
            get
            {
                return m_sCalendarData;
            }
        }

        /// <summary>
        /// Indicates the waiting or indicator images must be displayed when callback is being processed.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Callback),
        Description("Specifies whether a \"Waiting...\" text and image should be shown on disabled element when the callback is being processed."),
        DefaultValue(false)
        ]
        public bool ShowWaitingPopupOnCallback
        {
            // The waiting-popup and callback settings live on CallbackEnabler rather than on Core,
            // so they are not part of the serialized core string.
            get
            {
                return CallbackEnabler.ShowWaitingPopupOnCallback;
            }
            set
            {
                CallbackEnabler.ShowWaitingPopupOnCallback = value;
            }
        }

        /// <summary>
        /// Gets or sets the time, in milliseconds, after which the cancel button is shown in a WaitingPopup.
        /// </summary>
		[
        CategoryEx(CategoryExAttribute.ECategory.Callback),
        Description("Specifies time, in milliseconds, after which the cancel button will be shown in WaitingPopup."),
        DefaultValue(0)
        ]
        public int TimeSpan
        {   
            get
            {
                return CallbackEnabler.TimeSpan;
            }
            set
            {
                CallbackEnabler.TimeSpan = value;
            }
        }

        /// <summary>
        /// Gets or sets the Text to be displayed in the WaitingPopup.
        /// </summary>
		[
        CategoryEx(CategoryExAttribute.ECategory.Callback),
        Description("The text, which will be shown disabling the control."),
        DefaultValue("Waiting...")
        ]
        public string WaitingPopupText
        {
            get
            {
                return CallbackEnabler.WaitingPopupText;
            }
            set
            {
                CallbackEnabler.WaitingPopupText = value;
            }
        }

        /// <summary>
        /// Get or Sets the CSS class to applied for WaitingPopup.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Callback),
        Description("The Css class, which will be applied to the WaitingPopup."),
        DefaultValue("")
        ]
        public string WaitingPopupCSSClass
        {
            get
            {
                return CallbackEnabler.WaitingPopup.CssClass;
            }
            set
            {
                CallbackEnabler.WaitingPopup.CssClass = value;
            }
        }

        [
        CategoryEx(CategoryExAttribute.ECategory.Callback),
        Bindable(true),
        Browsable(true),
        Description("Specifies color of disabled background element."),
        DefaultValue(typeof(Color), ""),
        ]
        public Color DisabledBackgroundColor
        {
            get
            {
                return CallbackEnabler.DisabledBackgroundColor;
            }
            set
            {
                CallbackEnabler.DisabledBackgroundColor = value;
            }
        }

		/// <summary>
		/// Gets or sets the predefined set of waiting images and other settings.
		/// </summary>
		[
		CategoryEx(CategoryExAttribute.ECategory.Callback),
		Bindable(true),
		Browsable(true),
		Description("Predefined set of waiting images and other settings."),
        Editor(typeof(WaitingPopupAutoFormatEditor), typeof(UITypeEditor)),
		DefaultValue("Default")
		]
		public string WaitingPopupAutoFormat
		{
			get
			{
				return CallbackEnabler.AutoFormat;
			}
			set
			{				
				CallbackEnabler.AutoFormat = value;
			}
		}

        /// <summary>
        /// Specifies the style settings for resource row.
        /// </summary>
		[
        Category("Styles"),
        Description("Specifies the style settings for resource row."),
		Bindable(true),
        Browsable(true),
        NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public Style ResourceRowStyle
        {
            // Created on first use with view-state tracking switched on, so later changes are
            // recorded and saved in slot 2 of SaveViewState's array. ReplaceUnnecessaryValue runs
            // on every read, so any Width set on this style is cleared again before use.
            get
            {
                if (m_stResourceRowStyle == null) 
                {
                    m_stResourceRowStyle = new Style();
                    ((IStateManager)m_stResourceRowStyle).TrackViewState();
                }
                
                ReplaceUnnecessaryValue( m_stResourceRowStyle );
                return m_stResourceRowStyle;
            }
        }

        /// <summary>
        /// Specifies the style settings for header resource row.
        /// </summary>
		[
        Category("Styles"),
        Description("Specifies the style settings for header resource row."),
		Bindable(true),
        Browsable(true),
        NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public Style HeaderResourceRowStyle
        {
            // Same lazy creation and tracking as ResourceRowStyle; saved in slot 5, and its Width
            // is cleared on every read.
            get
            {
                if (m_stHeaderResourceRowStyle == null) 
                {
                    m_stHeaderResourceRowStyle = new Style();
                    ((IStateManager)m_stHeaderResourceRowStyle).TrackViewState();
                }
                
                ReplaceUnnecessaryValue( m_stHeaderResourceRowStyle );
                return m_stHeaderResourceRowStyle;
            }
        }

        /// <summary>
        /// Specifies the style settings for header bar.
        /// </summary>
		[
        Category("Styles"),
        Description("Specifies the style settings for header bar."),
		Bindable(true),
        Browsable(true),
        NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public Style HeaderBarStyle
        {
            // Saved in slot 1 of the view-state array; Width is cleared on every read.
            get
            {
                if (m_stHeaderBarStyle == null) 
                {
                    m_stHeaderBarStyle = new Style();
                    ((IStateManager)m_stHeaderBarStyle).TrackViewState();
                }
                
                ReplaceUnnecessaryValue( m_stHeaderBarStyle );
                return m_stHeaderBarStyle;
            }
        }

        /// <summary>
        /// Specifies styles for the top-left indent cell of the header bar.
        /// </summary>
		[
        Category("Styles"),
        Description("Specifies styles for the top-left indent cell of the header bar."),
		Bindable(true),
        Browsable(true),
        NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public Style TopLeftIndentCellStyle
        {
            // Saved in slot 4. Unlike the other row styles, Width is not cleared here, so a width
            // set on this cell style is kept.
            get
            {
                if (m_stTopLeftIndentCellStyle == null) 
                {
                    m_stTopLeftIndentCellStyle = new Style();
                    ((IStateManager)m_stTopLeftIndentCellStyle).TrackViewState();
                }
                
                return m_stTopLeftIndentCellStyle;
            }
        }

        /// <summary>
        /// Specifies styles for the all-day appointments row.
        /// </summary>
		[
        Category("Styles"),
        Description("Specifies styles for the all-day appointments row."),
		Bindable(true),
        Browsable(true),
        NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public Style AllDayAppointmentRowStyle
        {
            // Saved in slot 3 of the view-state array; Width is cleared on every read.
            get
            {
                if (m_stAllDayAppointmentRowStyle == null)
                {
                    m_stAllDayAppointmentRowStyle = new Style();
                    ((IStateManager)m_stAllDayAppointmentRowStyle).TrackViewState();
                }
                
                ReplaceUnnecessaryValue( m_stAllDayAppointmentRowStyle );
                return m_stAllDayAppointmentRowStyle;
            }
        }


        /// <summary>
        /// Gets/sets the back color of appointments row.
        /// </summary>
        [
        Category("Styles"),
        Description("Specifies the back color of appointments row."),
        DefaultValue( typeof( Color),""),
		TypeConverter(typeof(WebColorConverter)),
        Bindable(true),
        Browsable(true)
        ]
        public Color AppointmentRowColor
        {
            get
            {
                return Core.AppointmentRowColor;
            }
            set
            {
                Core.AppointmentRowColor = value;
            }
        }  

        /// <summary>
        /// Gets/sets the text color of appointments row.
        /// </summary>
        [
        Category("Styles"),
        Description("Specifies the text color of appointments row."),
        DefaultValue( typeof( Color),""),
        Bindable(true),
 		TypeConverter(typeof(WebColorConverter)),
        Browsable(true)
       ]
        public Color AppointmentRowTextColor
        {
            get
            {
                return Core.AppointmentRowTextColor;
            }
            set
            {
                Core.AppointmentRowTextColor = value;
            }
        }

        /// <summary>
        /// Gets/sets the border color of appointnments row.
        /// </summary>
        [
        Category("Styles"),
        Description("Specifies the border color of appointnments row."),
        DefaultValue( typeof( Color),""),
		Bindable(true),
		TypeConverter(typeof(WebColorConverter)),
        Browsable(true)
        ]
        public Color AppointmentRowBorderColor
        {
            get
            {
                return Core.AppointmentRowBorderColor;
            }
            set
            {
                Core.AppointmentRowBorderColor = value;
            }
        }  

        /// <summary>
        /// Gets/sets the border style of appointment row.
        /// </summary>
        [
        Category("Styles"),
        Description("Specifies the border style of appointment row."),
        DefaultValue( typeof( BorderStyle ),"NotSet"),
        Bindable(true),
        Browsable(true)
        ]
        public BorderStyle AppointmentRowBorderStyle
        {
            get
            {
                return Core.AppointmentRowBorderStyle;
            }
            set
            {
                Core.AppointmentRowBorderStyle = value;
            }
        }  
        
        /// <summary>
        /// Gets/sets the back color of Schedule work hour cells
        /// </summary>
        [
        Category("Styles"),
        Description("Specifies the back color of Schedule work hour cells"),
        DefaultValue( typeof( Color),""),
		TypeConverter(typeof(WebColorConverter)),
        Bindable(true),
        Browsable(true)
        ]
        public Color WorkCellColor
        {
            get
            {
                return Core.WorkCellColor;
            }
            set
            {
                Core.WorkCellColor = value;
            }
        }  
        
        /// <summary>
        /// Gets/sets the back color of Schedule non-work hour cells.
        /// </summary>
        [
        Category("Styles"),
        Description("Specifies the back color of Schedule non-work hour cells."),
        DefaultValue( typeof( Color),""),
		TypeConverter(typeof(WebColorConverter)),
        Bindable(true),
        Browsable(true)
        ]
        public Color ScheduleCellColor
        {
            get
            {
                return Core.ScheduleCellColor;
            }
            set
            {
                Core.ScheduleCellColor = value;
            }
        }


        /// <summary>
        /// Exposes Core as the factory for the ISchedule interface; after a view-state restore this
        /// is the restored core.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
         IScheduleFactory ISchedule.Factory
        {
            get
            {
                return Core;
            }
        }
        /// <summary>
        /// Clears Width in place on the style object itself; because the style getters call it,
        /// every read resets the width.
        /// </summary>
        private void ReplaceUnnecessaryValue( Style stStyle )
        {
            stStyle.Width = Unit.Empty; 
        }

        /// <summary>
        /// Gets or sets content of the custom date time header.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.HeaderDateTimeFormat),
        Description("Gets / sets custom format string."),
		DefaultValue(""),
        Bindable(true),
        Browsable(true)
        ]
        public string HeaderCustomFormat
        {
            get
            {
                return Core.HeaderCustomFormat;
            }
            set
            {
                Core.HeaderCustomFormat = value;
            }
        }
        /// <summary>
        /// Gets or sets the custom format char of the header.
        /// Default value is "D".
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.HeaderDateTimeFormat),
        Description("Gets / sets custom format char."),
		DefaultValue('D'),
        Bindable(true),
        Browsable(true)
        ]
        public char HeaderCustomFormatChar
        {
            get
            {
                return Core.HeaderCustomFormatChar;
            }
            set
            {
                Core.HeaderCustomFormatChar = value;
            }
        }
        /// <summary>
        /// Gets or sets format type.
        /// </summary>		
        [
        CategoryEx(CategoryExAttribute.ECategory.HeaderDateTimeFormat),
        Description("Gets / sets format type."),
		DefaultValue(ScheduleDateTimeFormatType.Long),
        Bindable(true),
        Browsable(true)
        ]
        public ScheduleDateTimeFormatType HeaderFormat
        {
            get
            {
                return Core.HeaderFormat;
            }
            set
            {
                Core.HeaderFormat = value;
            }
        }
        /// <summary>
        /// Gets format pattern string. 
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.HeaderDateTimeFormat),
        Description("Gets format pattern string."),
        Bindable(true),
        Browsable(true)
        ]
        public string HeaderFormatString
        {
            get
            {
                return Core.HeaderFormatString;
            }
        }


        /// <summary>
        /// Raised only from RaiseCallbackEvent for arguments that start with the refresh prefix;
        /// handlers receive the text after that prefix.
        /// </summary>
        [
        Description("Server-side event that is fired on client Refresh method."),
        Bindable(true)
        ]
        public virtual event CallbackEventHandler CallbackRefresh;
            
        /// <summary>
        /// Raises the CallbackRefresh event.
        /// </summary>
        /// <param name="e">An CallbackEventArgs that contains the event data.</param>
        protected virtual void OnCallbackRefresh(CallbackEventArgs e)
        {
            if (CallbackRefresh != null) 
                CallbackRefresh(this, e);
        }


        
        /// <summary>
        /// Server-side event used to obtain info on day visibility.
        /// </summary>
        [
        Description("Server-side event used to obtain info on day visibility."),
		Bindable(true)
        ]
        public virtual event CheckVisibleDayEventHandler CheckVisibleDay;
        
        /// <summary>
        /// Raises the CheckVisibleDay event.
        /// </summary>
        /// <param name="e">An CheckVisibleDayEventArgs that contains the event data.</param>
        protected virtual void OnCheckVisibleDay(CheckVisibleDayEventArgs e)
        {
            // Runs once for each day that IsHiddenDay examines, which can be many times per
            // request while day arrays are built and while stepping back in Custom view.
            if (CheckVisibleDay != null) 
                CheckVisibleDay(this, e);
        }


        /// <summary>
        /// Server-side event that is fired when start date was changed.
        /// </summary>
        [
        Description("Server-side event that is fired when start date was changed."),
		Bindable(true)
        ]
        public virtual event StartDateChangedEventHandler StartDateChanged;
        
        /// <summary>
        /// Raises the StartDateChanged event.
        /// </summary>
        /// <param name="e">An StartDateChangedEventArgs that contains the event data.</param>
        protected virtual void OnStartDateChanged(StartDateChangedEventArgs e)
        {
            // Callers build the args from the start date read before the change, so handlers see
            // the old value in the args and the new one through StartDate.
            if (StartDateChanged != null) 
                StartDateChanged(this, e);
        }

      
        /// <summary>
        /// Server-side event that is fired when resource start index was changed.
        /// </summary>
        [
        Description("Server-side event that is fired when resource start index was changed."),
		Bindable(true)
        ]
        public virtual event ResourceIndexChangedEventHandler ResourceIndexChanged;
        
        /// <summary>
        /// Raises the ResourceIndexChanged event.
        /// </summary>
        /// <param name="e">An ResourceIndexChangedEventArgs that contains the event data.</param>
        protected virtual void OnResourceIndexChanged(ResourceIndexChangedEventArgs e)
        {
            // The args carry the index read before the change; the new index is available from
            // ResourceIndex.
            if (ResourceIndexChanged != null) 
                ResourceIndexChanged(this, e);
        }

        
        /// <summary>
        /// Server-side event that is fired on appointment click.
        /// </summary>
        [
        Description("Server-side event that is fired on appointment click."),
		Bindable(true)
        ]
        public virtual event AppointmentClickedEventHandler AppointmentClicked;
        
        /// <summary>
        /// Raises the AppointmentClicked event.
        /// </summary>
        /// <param name="e">An AppointmentEventArgs that contains the event data.</param>
        protected virtual void OnAppointmentClicked(AppointmentEventArgs e)
        {
            if (AppointmentClicked != null) 
                AppointmentClicked(this, e);
        }


        /// <summary>
        /// Server-side event that is fired on Schedule cell click.
        /// </summary>
        [
        Description("Server-side event that is fired on Schedule cell click."),
		Bindable(true)
        ]
        public virtual event ScheduleClickedEventHandler ScheduleClicked;
        
        /// <summary>
        /// Raises the ScheduleClicked event.
        /// </summary>
        /// <param name="e">An ScheduleClickEventArgs that contains the event data.</param>
        protected virtual void OnScheduleClicked(ScheduleClickEventArgs e)
        {
            if (ScheduleClicked != null) 
                ScheduleClicked(this, e);
        }

        /// <summary>
        /// Server-side event that is fired when any Appointment is about to change.
        /// </summary>
        [
        Description("Server-side event that is fired when any Appointment is about to change."),
		Bindable(true)
        ]
        public virtual event ScheduleAppointmentChangingEventHandler AppointmentChanging;
        
        /// <summary>
        /// Raises the AppointmentChanging event.
        /// </summary>
        protected virtual void OnAppointmentChanging(ScheduleAppointmentCancelEventArgs args)
        {
            // Handlers may set Cancel on the args; DoChangeAppointment then skips the provider
            // update and does not raise AppointmentChanged.
            if (AppointmentChanging != null) 
                AppointmentChanging(this, args);
        }

        /// <summary>
        /// Server-side event that is fired when Appointment has to changed.
        /// </summary>
        [
        Description("Server-side event that is fired when Appointment has to changed."),
		Bindable(true)
        ]
        public virtual event ScheduleAppointmentChangedEventHandler AppointmentChanged;
        
        /// <summary>
        /// Raises the AppointmentChanged event.
        /// </summary>
        protected virtual void OnAppointmentChanged(ScheduleAppointmentEventArgs args)
        {
 
            // For deletions the new appointment in the args is null.
            if (AppointmentChanged != null) 
                AppointmentChanged(this, args);                        
        }

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                HtmlTextWriterTag htagTag = HtmlTextWriterTag.Div;

                return htagTag;
            }
        }
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Ensures the postback script is registered, so that callbacks keep script enabled.
            Page.GetPostBackEventReference(this);
		}

        /// <summary>
        /// Load the ViewState.
        /// </summary>
        protected override void LoadViewState(object savedState) 
        {
            // When callback support and recursive saving are on and CallbackEnabler is not already
            // loading, loading is handed to CallbackEnabler; the LoadingViewState check lets a
            // nested call fall through to the code below.
            if(CallbackEnabler.IsCallbackSupportAvailable &&
                CallbackEnabler.IsRecursiveViewStateSaveAllowed && 
                !CallbackEnabler.LoadingViewState )
            {
                CallbackEnabler.LoadViewState(savedState);
                return;
            }
            
            // load styles
            if( savedState != null )
            {
                // Slots must match SaveViewState: 0 base state, 1 header bar, 2 resource row, 3
                // all-day row, 4 top-left indent cell, 5 header resource row. Reading a style
                // property here creates the style and starts tracking before its state is loaded.
                object[] states = (object[])savedState;
                if (states[0] != null) 
                {
                    base.LoadViewState(states[0]);
                }

                if( states[1] != null )
                {
                    ((IStateManager)HeaderBarStyle).LoadViewState( states[1] );
                }
                
                if( states[2] != null )
                {
                    ((IStateManager)ResourceRowStyle).LoadViewState( states[2] );
                }

                if( states[3] != null )
                {
                    ((IStateManager)AllDayAppointmentRowStyle).LoadViewState( states[3] );
                }

                if( states[4] != null )
                {
                    ((IStateManager)TopLeftIndentCellStyle).LoadViewState( states[4] );
                }

                if( states[5] != null )
                {
                    ((IStateManager)HeaderResourceRowStyle).LoadViewState( states[5] );
                }
            }

            // Read after base.LoadViewState so that the ViewState bag already holds the posted
            // core string; restoring replaces Core and marks provider data and rendered days
            // stale.
            object oControlData = ViewState[ "ControlCore" ];
            
            if( oControlData != null )
            {
                m_bNeedToUpdateRenderedDays = true;
                RestoreControlFromViewState( oControlData );
            }
        }

        /// <summary>
        /// Save the ViewState.
        /// </summary>
        protected override object SaveViewState() 
        {
            // Mirror of LoadViewState: unless CallbackEnabler is itself saving, only the base
            // state is returned here.
            if(CallbackEnabler.IsCallbackSupportAvailable &&
                CallbackEnabler.IsRecursiveViewStateSaveAllowed && 
                !CallbackEnabler.SavingViewState )
            {
                return base.SaveViewState();
            }
            
            // The core string is put into ViewState before the base state is saved so that it ends
            // up in slot 0; with EnableViewState off the string is empty.
            ViewState[ "ControlCore" ] = SaveControlToViewState();
 
            base.SaveViewState();    
            
            // The slot order must stay in step with the indices LoadViewState reads.
            object[] states = new object[6];
            states[0] = base.SaveViewState();
            states[1] = ((IStateManager)HeaderBarStyle).SaveViewState();
            states[2] = ((IStateManager)ResourceRowStyle).SaveViewState();
            states[3] = ((IStateManager)AllDayAppointmentRowStyle).SaveViewState();
            states[4] = ((IStateManager)TopLeftIndentCellStyle).SaveViewState();
            states[5] = ((IStateManager)HeaderResourceRowStyle).SaveViewState();

            return states;
        }

        /// <summary>
        /// The OnLoad event.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Posted hidden fields are read before child controls are created and before
            // base.OnLoad, so scroll positions, category expansion, calendar state and the
            // selected appointment are in place for later event handling.
            ReadPostBackHiddenData();

            EnsureChildControls();

            // update element disabled on callback.
            ScheduleClientIDManager idGenerator = IDManager;
            // Points the element that is disabled during a callback at the root table's client ID.
            CallbackEnabler.DisableOnCallbackElementID = idGenerator.GetRootTableID( true );
            
            base.OnLoad( e );
        }

        /// <summary>
        /// The OnPreRender event.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // Order matters: data is verified first, throwing on duplicate IDs or bad times, child
            // controls then get their client data, and BeginRendering finally builds a fresh
            // renderer and runs its pre-render pass.
            VerifyScheduleData();

            SetupChildControlClientData();
               
            BeginRendering();

            base.OnPreRender( e );
        }

        /// <summary>
        /// EndRendering writes the whole schedule into the writer before the base opens the
        /// control's div tag. At design time the child client data is also set up here.
        /// </summary>
        public override void RenderBeginTag( HtmlTextWriter writer )
        {
            if( Utilities.IsDesignTime() )
            {
                SetupChildControlClientData();                
            }

            EndRendering( writer );

            base.RenderBeginTag( writer );
        }


        /// <summary>
        /// At design time no child controls are added; at run time the toolbar and calendar receive
        /// their IDs and fixed settings before they join the control tree.
        /// </summary>
        protected override void CreateChildControls()
        {
            if( !Utilities.IsDesignTime() )
            {
                SetupChildControlsServerData();

                Controls.Add( ViewStripToolBar );
                Controls.Add(   Calendar  );
            }
            base.CreateChildControls();
        }

        /// <summary>
        /// Applies the fixed server-side settings of the two child controls; neither keeps view
        /// state, so what they show is rebuilt on each request from SetupChildControlClientData and
        /// the posted calendar data.
        /// </summary>
        internal void SetupChildControlsServerData()
        {
            ScheduleClientIDManager idManager = IDManager;

            ToolBar tbViewStripToolBar = ViewStripToolBar;
            tbViewStripToolBar.ID = idManager.GetViewStripID();
            tbViewStripToolBar.EnableViewState = false;
            tbViewStripToolBar.Locked = true;
            tbViewStripToolBar.CustomCSS = "javascript:''";
            tbViewStripToolBar.TextPosition = Syncfusion.Web.UI.WebControls.Tools.ToolBarControl.TextPosition.Above;
            tbViewStripToolBar.ImageBaseURL = "";

            Syncfusion.Web.UI.WebControls.Tools.Calendar clCalendar = Calendar;
            clCalendar.ID = idManager.GetCalendarID();
            // The calendar follows the current culture's first day of week and culture, and allows
            // up to seven selected days so a whole week can be marked.
            clCalendar.FirstDayOfWeek = DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;
            clCalendar.TitleFormat = TitleFormat.MonthYear;
            clCalendar.MaxSelectedDays = 7;
            clCalendar.CellPadding = 3;
            clCalendar.CellSpacing = 3;
            clCalendar.CustomCSS = "javascript:''";
            clCalendar.Culture = CultureInfo.CurrentCulture;
            clCalendar.EnableViewState = false;
        }

        /// <summary>
        /// A renderer is needed because the toolbar and calendar builders read its script object
        /// name and resource URLs; the toolbar is built only with ViewStrip on and the calendar
        /// only when it has a position.
        /// </summary>
        internal void SetupChildControlClientData()
        {
            EnsureAssociatedRenderer(false);
        
            if( ViewStrip )
            {
                BuildViewStripToolBarClientData();
            }

            if( CalendarPosition != ScheduleCalendarPosition.None )
            {
                BuildCalendarControlClientData();
            }
        }
        /// <summary>
        /// One month per 135 units of control height, but never fewer than four: a height of 300
        /// gives 2, raised to 4, while 675 gives 5. The cast truncates the unit's numeric value
        /// whatever its unit type.
        /// </summary>
        private int GetVerticalMonthCount()
        {            
            int nMonthCount = 1;
            Unit height = Height;
            if( !height.IsEmpty )
            {
                nMonthCount = (int)Height.Value / 135;
            }
            nMonthCount = Math.Max( 4, nMonthCount );
            return nMonthCount;
        }

        private void AddItemsSeparator()
        {
            ToolBarItem item = new ToolBarItem();            
        }

        /// <summary>
        /// Only marks the appointment, resource and category caches stale; the lists are refetched
        /// lazily on their next access. Rendered days are left as they are.
        /// </summary>
        public void UpdateProviderData()
        {
            m_bNeedToUpdateAppointments = true;
            m_bNeedToUpdateResources = true;
            m_bNeedToUpdateCategories = true;
        }


        /// <summary>
        /// The default is looked up by the enum's numeric value, so c_aoDefautValues must list its
        /// defaults in the same order as the enum.
        /// </summary>
        private object GetViewStateValue( EViewStateKeys eKey )
        {
            return GetViewStateValue( eKey.ToString(), c_aoDefautValues[(int)eKey] );
        }

        private void  SetViewStateValue( EViewStateKeys eKey, object oValue )
        {
            SetViewStateValue( eKey.ToString(), oValue, c_aoDefautValues[(int)eKey] );
        }

        /// <summary>
        /// A missing entry yields the given default, which is the normal case because
        /// SetViewStateValue never stores a default.
        /// </summary>
        protected object GetViewStateValue( string sKey, object oDefaultValue )
        {
            object oValue = ViewState[sKey];
            if ( oValue == null )
                oValue = oDefaultValue;
            return oValue;
        }

        /// <summary>
        /// Null or a value equal to the default clears the entry, keeping the default out of view
        /// state; reads then fall back to the default.
        /// </summary>
        protected void SetViewStateValue( string sKey, object oValue, object oDefaultValue )
        {
            if( oValue != null && oValue.Equals(oDefaultValue) == false )
                ViewState[sKey] = oValue;
            else
                ViewState[sKey] = null;
        }

        /// <summary>
        /// Returns -1 when there are no resources. Otherwise showing all (-1), zero visible, or a
        /// count at or above the total starts at 0; otherwise the stored index is kept unless the
        /// visible window would run past the end. Example: 10 resources, 3 visible and a stored
        /// index of 9 give 7, so resources 7 to 9 show; a stored index of 4 stays 4. Only the upper
        /// end is limited here.
        /// </summary>
        internal int GetActualStartResourceIndex()
        {
            int nResourceIndex = -1;
            ScheduleWebResourceList resources = GetResources();

            if( resources.Count > 0 )
            {
                if( VisibleResources != 0 )
                {
                    nResourceIndex = Core.ResourceIndex;
                    // -1 -> Show All
                    if( VisibleResources == -1 )
                        nResourceIndex = 0;
                    else if( VisibleResources >= resources.Count )
                        nResourceIndex = 0;
                    else if( nResourceIndex + VisibleResources > resources.Count )
                        nResourceIndex = resources.Count - VisibleResources; 
                }
                else
                {
                    nResourceIndex = 0;
                }
            }
            else
            {
                nResourceIndex = -1;
            }

            return nResourceIndex;
        }

        /// <summary>
        /// Gives the resource columns per day: -1 or a count at or above the total gives the total,
        /// 0 gives 0, any other count is used as is. With no resources at all it returns 1 so one
        /// column still renders. Example: 10 resources and VisibleResources 3 give 3.
        /// </summary>
        internal int GetRenderResourcesCount()
        {
            int nResourceCount = 0;
            ScheduleWebResourceList resources = GetResources();

            if( resources.Count > 0 )
            {
                if( VisibleResources != 0 )
                {
                    nResourceCount = VisibleResources;

                    // -1 -> Show All
                    if( nResourceCount == -1 )
                        nResourceCount = resources.Count;
                    else if( nResourceCount >= resources.Count )
                        nResourceCount = resources.Count;
                }
                else
                {
                    nResourceCount = 0;
                }
            }
            else
            {
                nResourceCount = 1;
            }

            return nResourceCount;
        }
        /// <summary>
        /// Uses StartDate, whose getter may itself call GetRenderDays while normalizing the date.
        /// </summary>
        internal DateTime[] GetRenderDays()
        {
            return GetRenderDays( StartDate );
        }

        /// <summary>
        /// Returns the cached array unless it is missing or flagged stale; the date argument
        /// matters only when a rebuild happens. With VisibleDays at 0 or below nothing is rebuilt
        /// and the flag stays set, so the previous array, possibly null, is returned. Custom view
        /// builds a run of VisibleDays days; the other types build one week.
        /// </summary>
        internal DateTime[] GetRenderDays( DateTime dtStartDate )
        {
            if( m_dtRenderDays == null ||
                m_bNeedToUpdateRenderedDays )
            {
                if( VisibleDays > 0 )
                {
                    if ( ScheduleType == ScheduleViewType.Custom )
                    {
                        m_dtRenderDays = BuildRendersCustomDays(dtStartDate);
                    }
                    else
                    {
                        m_dtRenderDays = BuildRendersWeekDays(dtStartDate, (ScheduleType == ScheduleViewType.WorkWeek)  );
                    }

                    m_bNeedToUpdateRenderedDays = false;
                }                
            }

            return m_dtRenderDays;
        }


        /// <summary>
        /// Collects up to VisibleDays usable days forward from the start date within the range; if
        /// the range end cuts this short, the remaining slots are filled with days before the
        /// start. Example: 3 visible days, a start on the second-to-last allowed day and nothing
        /// hidden give that day and the last day forward, then the day before from the backward
        /// pass. Design time checks the HiddenDays flags directly instead of raising
        /// CheckVisibleDay.
        /// </summary>
        private DateTime[] BuildRendersCustomDays(DateTime dtStartDate)
        {
            DateTime[] dtRenderDays = new DateTime[VisibleDays];
            
            // calculate actual count
            int nCount = 0;                                                                                    
            
            DateTime dtCurrent = dtStartDate;

            DateTime dtMaxDate = GetRealMaxDate();
            // One day past the last usable day, so the forward loop's strict comparison still
            // includes that day.
            dtMaxDate = dtMaxDate.AddDays(1);

            // A start outside the range restarts the forward walk at MinDate.
            if( dtCurrent > dtMaxDate ||
                dtCurrent < MinDate )
            {
                dtCurrent = MinDate;
            }

            while( nCount < VisibleDays && dtCurrent < dtMaxDate )
            { 

                if( Utilities.IsDesignTime() )
                {
                    if( !IsHoliday( dtCurrent, HiddenDays ) )
                    {
                        dtRenderDays[nCount] = dtCurrent;
                        nCount ++;
                    }
                }
                else
                {
                    if( !IsHiddenDay(dtCurrent) )
                    {
                        dtRenderDays[nCount] = dtCurrent;
                        nCount ++;
                    }
                }
                dtCurrent = dtCurrent.AddDays(1);
            }

            // fill from the end.
            if( nCount != VisibleDays  )
            {
                // The backward pass starts on the day before the original start date and stops at
                // the first usable day given by GetRealMinDate.
                dtCurrent = dtStartDate.AddDays(-1);
                DateTime dtMin = GetRealMinDate();

                while( nCount < VisibleDays && dtCurrent >= dtMin )
                { 

                    if( Utilities.IsDesignTime() )
                    {
                        if( !IsHoliday( dtCurrent, HiddenDays ) )
                        {
                            dtRenderDays[nCount] = dtCurrent;
                            nCount ++;
                        }
                    }
                    else
                    {
                        if( !IsHiddenDay(dtCurrent) )
                        {
                            dtRenderDays[nCount] = dtCurrent;
                            nCount ++;
                        }
                    }

                    dtCurrent = dtCurrent.AddDays(-1);
                }
                // to start array with oldest date !!
                Array.Sort( dtRenderDays );
            }

            DateTime[] dtActualRenderDays = dtRenderDays;
            // Trims the array when fewer days than requested were found.
            if( dtActualRenderDays.Length != nCount )
            {
                dtActualRenderDays = new DateTime[nCount];
                Array.Copy( dtRenderDays, dtActualRenderDays, nCount );
            }

            return dtActualRenderDays;
        }

        /// <summary>
        /// Walks from the first day of the start date's week until the next first day of a week or
        /// past the last usable day, keeping days that are not hidden and, in work week, not
        /// reported as holidays by ScheduleUtilities. The buffer holds 5 or 7 entries and is
        /// trimmed to the number kept.
        /// </summary>
        private DateTime[] BuildRendersWeekDays( DateTime dtStartDate, bool bWorkWeek )
        {
            int nRenderDaysEnded = 0;
            DateTime[] dtRenderDescDays = new DateTime[bWorkWeek ? 5 : 7 ];
                
            DateTime dtFirstWeekDay = ScheduleUtilities.GetFirstDayOfWeek( dtStartDate );
        
            // A week that begins before MinDate starts at MinDate instead; one that begins after
            // MaxDate returns the buffer without any days filled in.
            if (dtFirstWeekDay < MinDate)
                dtFirstWeekDay = MinDate;
            if (dtFirstWeekDay > MaxDate)
                return dtRenderDescDays;

            bool bFirstRithm = true;
            DateTime dtMaxDate = GetRealMaxDate();
            dtMaxDate = dtMaxDate.AddDays(1);
            
            // && binds tighter than ||, so the first pass always runs and each later pass needs
            // both a day that is not the first of the week and a date before the end bound. A walk
            // that started mid-week after clamping to MinDate therefore ends with that week.
            while( bFirstRithm || (dtFirstWeekDay.DayOfWeek != ScheduleUtilities.GetFirstDayOfWeek()) && (dtFirstWeekDay < dtMaxDate)) 
            {
                bFirstRithm = false;

                if( !IsHiddenDay(dtFirstWeekDay) )
                {
                    if( !bWorkWeek ||
                        !ScheduleUtilities.IsHoliday( dtFirstWeekDay ) )
                    {
                        dtRenderDescDays[nRenderDaysEnded] = dtFirstWeekDay;
                        nRenderDaysEnded ++;
                    }
                }
                
                dtFirstWeekDay = dtFirstWeekDay.AddDays(1);
            }

            DateTime[] dtRanderDays = new DateTime[nRenderDaysEnded];
            Array.Copy( dtRenderDescDays, dtRanderDays, nRenderDaysEnded );

            return dtRanderDays;
        }

        /// <summary>
        /// Only Custom view advances by one day; every other view type advances by seven. The
        /// result is capped at MaxDate, and the StartDate getter later snaps it onto a rendered
        /// day.
        /// </summary>
        private DateTime GetNextRenderDate( DateTime dtStartDate) 
        {
            int nOffset = ScheduleType == ScheduleViewType.Custom ? 1 : 7;
                
            DateTime dtNewStartDate = dtStartDate.AddDays( nOffset );

            if( dtNewStartDate > MaxDate )
                dtNewStartDate = MaxDate;

            return dtNewStartDate;
        }

        /// <summary>
        /// In Custom view steps back to the nearest earlier day that IsHiddenDay accepts, raising
        /// CheckVisibleDay for each day tried; the other view types go back seven days. The result
        /// is raised to MinDate if it falls below it.
        /// </summary>
        private DateTime GetPreviousRenderDate( DateTime dtStartDate ) 
        {
            DateTime dtNewStartDate = dtStartDate;

            if ( ScheduleType == ScheduleViewType.Custom )
            {
                bool bExitLoop = false;
                DateTime dtCurrent = dtStartDate;

                while( !bExitLoop )
                {
                    dtCurrent = dtCurrent.AddDays( -1 );

                    if( !IsHiddenDay( dtCurrent ) )
                    {
                        dtNewStartDate = dtCurrent;
                        bExitLoop = true;
                    }
                }
            }
            else
            {
                dtNewStartDate = dtStartDate.AddDays(-7);
            }

            if( dtNewStartDate < MinDate )
                dtNewStartDate = MinDate;

            return dtNewStartDate;
        }

        /// <summary>
        /// First usable day at or after MinDate.
        /// </summary>
        internal DateTime GetRealMinDate()
        {
            DateTime dtMinDate = GetRealMinMaxDate( MinDate, true );
            return dtMinDate;
        }

        /// <summary>
        /// Last usable day at or before MaxDate.
        /// </summary>
        internal DateTime GetRealMaxDate()
        {
            DateTime dtMaxDate = GetRealMinMaxDate( MaxDate, false );
            return dtMaxDate;
        }

        /// <summary>
        /// Steps one day at a time, forward for the minimum and backward for the maximum, past days
        /// hidden by HiddenDays and, in WorkWeek, past weekends. Example: WorkWeek with MinDate on
        /// a Saturday moves to Sunday and then to Monday. CheckVisibleDay handlers are not
        /// consulted here.
        /// </summary>
        private DateTime GetRealMinMaxDate( DateTime dtDate, bool bAllowInc )
        {
            DateTime dtResult = dtDate;

            if( IsHoliday( dtResult, HiddenDays) ||
                (ScheduleType == ScheduleViewType.WorkWeek && IsHoliday( dtResult, Holidays.Weekend ))
                )
            {
                int nSigh = bAllowInc ? 1 : -1;
                dtResult = dtDate.AddDays(nSigh);
                dtResult = GetRealMinMaxDate( dtResult, bAllowInc );
            }
            return dtResult;
        }

        /// <summary>
        /// Dot-separated year, month, day, hour and minute without zero padding; for example 9:05
        /// gives an hour field of 9 and a minute field of 5.
        /// </summary>
        internal string ConvertDateTimeToClientString( DateTime dtTime )
        {
            string sDate = string.Format("{0}.{1}.{2}.{3}.{4}", dtTime.Year, dtTime.Month, dtTime.Day, dtTime.Hour, dtTime.Minute );
            return sDate;
        }

        /// <summary>
        /// Day-first order, unlike the other client formats: day, month and year separated by dots,
        /// without padding.
        /// </summary>
        internal string ConvertDateToClientString( DateTime dtDay )
        {
            string sTime = string.Format("{0}.{1}.{2}", dtDay.Day, dtDay.Month, dtDay.Year);
            return sTime;
        }

        /// <summary>
        /// Unpadded hour and minute, so 9:05 becomes 9:5.
        /// </summary>
        internal string ConvertTimeToClientString( DateTime dtTime )
        {
            string sTime = string.Format("{0}:{1}", dtTime.Hour, dtTime.Minute );
            return sTime;
        }

        /// <summary>
        /// Expects year.month.day.hour.minute with a zero-based month that is raised by one, so a
        /// month field of 0 means January; seconds are always 0. Fewer than five fields or a
        /// non-numeric part throws, as does a component that the DateTime constructor rejects.
        /// </summary>
        internal DateTime ConvertClientStringToDateTime(string sClientDate)
        {
            string[] arrData = sClientDate.Split('.');

            int nMinute = int.Parse(arrData[4]);
            int nHour = int.Parse(arrData[3]);
            int nDay = int.Parse(arrData[2]);
            int nMonth = int.Parse(arrData[1])+1;
            int nYear = int.Parse(arrData[0]);

            DateTime dtDate = new DateTime( nYear, nMonth, nDay, nHour, nMinute, 0 );
            return dtDate;
        }

        /// <summary>
        /// Reading DataSource first installs the default provider when none is set, so the flag is
        /// accurate even before any other access.
        /// </summary>
        internal bool GetIsUseDefaultDataSource()
        {
            IScheduleDataProvider sp = DataSource;
            return m_bUseDefault;
        }

        /// <summary>
        /// Refetches from the provider only when there is no cached list or the stale flag is set;
        /// otherwise the same list instance is returned. A null result becomes an empty list, and
        /// the list's host control is pointed at this schedule.
        /// </summary>
        internal ScheduleWebAppointmentList GetAppointments()
        {
            if ( m_arrDataProviderAppointments == null ||
                m_bNeedToUpdateAppointments )
            {
                IScheduleWebDataProvider dp = DataSource;
                if( dp != null )
                {
                    DateTime[] dtDays = GetRenderDays();
                    
                    DateTime dtStartDay = dtDays[0];
                    DateTime dtEndDay = dtDays[dtDays.Length - 1].AddDays(1);
 
                    if (CalendarPosition != ScheduleCalendarPosition.None)
                    {
                        dtStartDay = ScheduleDefaults.MinDate;
                        dtEndDay = ScheduleDefaults.MaxDate;
                    }
                    m_arrDataProviderAppointments = dp.GetSchedule();
                }
                else
                {
                    m_arrDataProviderAppointments = null;
                }

                if ( m_arrDataProviderAppointments == null )
                {
                    m_arrDataProviderAppointments = new ScheduleWebAppointmentList();
                }

                IObjectWithHostControl oHostControl = m_arrDataProviderAppointments;
                if( oHostControl != null && oHostControl.HostControl != this )
                {
                    oHostControl.HostControl = this;
                }
                m_bNeedToUpdateAppointments = false;
            }

            return m_arrDataProviderAppointments;
        }
        
        /// <summary>
        /// Same caching pattern as GetAppointments. When the provider gives no owner list, or one
        /// that is not a ScheduleWebResourceList, a new list from the provider's
        /// NewScheduleResourceList is used. The host control is assigned only at design time.
        /// </summary>
        internal ScheduleWebResourceList GetResources()
        {
            if ( m_arrDataProviderResources == null ||
                m_bNeedToUpdateResources )
            {
                IScheduleDataProvider dp = DataSource;
                m_arrDataProviderResources = ( dp != null ) ? dp.GetOwners() as ScheduleWebResourceList : null;

                if ( m_arrDataProviderResources == null )
                {
                    m_arrDataProviderResources = dp.NewScheduleResourceList() as ScheduleWebResourceList;
                }

                bool bDesignTime = Utilities.IsDesignTime();
                if( bDesignTime )
                {
                    IObjectWithHostControl oHostControl = m_arrDataProviderResources;
                    if( oHostControl != null )
                    {
                        oHostControl.HostControl = this;
                    }
                }

                m_bNeedToUpdateResources = false;
            }

            return m_arrDataProviderResources;
        }

        /// <summary>
        /// Cached like the other lists; a null result becomes an empty collection, and a host
        /// control that is already set is left as it is.
        /// </summary>
        internal ScheduleCategoryCollection GetCategories()
        {
            if ( m_arrDataProviderCategories == null ||
                m_bNeedToUpdateCategories )
            {
                IScheduleWebDataProvider dp = DataSource;
                m_arrDataProviderCategories = ( dp != null ) ? dp.GetCategories() : null;

                if ( m_arrDataProviderCategories == null )
                {
                    m_arrDataProviderCategories = new ScheduleCategoryCollection();
                }

                if( m_arrDataProviderCategories.HostControl == null )
                    m_arrDataProviderCategories.HostControl = this;

                m_bNeedToUpdateCategories = false;
            }

            return m_arrDataProviderCategories;
        }

        /// <summary>
        /// The argument is split on underscores and the first token chooses the action; the
        /// remaining tokens are positional per command, such as the appointment ID in the second
        /// token for click, drag, resize, delete and calendar drop. Unknown commands are ignored.
        /// Callbacks reach this method too, through RaiseCallbackEvent.
        /// </summary>
        void IPostBackEventHandler.RaisePostBackEvent(string sEventArg)
        {
            string[] arrEventData = sEventArg.Split('_');
            string sCommand = arrEventData[0];

            switch( sCommand )
            {
                case "PrevDay":
                {
                    // The old date is captured before the setter runs so StartDateChanged can
                    // report it; the setter marks rendered days stale only when the date actually
                    // changes.
                    DateTime dtOldStartDate = StartDate;
                    StartDateChangedEventArgs stArgs = 
                        new StartDateChangedEventArgs( 
                            dtOldStartDate );
                                
                    StartDate = GetPreviousRenderDate( StartDate );
                    OnStartDateChanged( stArgs );
                }
                break;
                    
                case "NextDay":
                {
                    DateTime dtOldStartDate = StartDate;
                    StartDateChangedEventArgs stArgs = 
                        new StartDateChangedEventArgs( 
                            dtOldStartDate );
                        
                    StartDate = GetNextRenderDate( StartDate );
                    OnStartDateChanged( stArgs );
                }
                break;
                    
                case "PrevResource":
                {
                    // Reads the clamped index, then decrements the stored value through the
                    // setter; handlers receive the index from before the change.
                    int nPrevStartResource = ResourceIndex;
                    ResourceIndex --;
                    OnResourceIndexChanged( 
                        new ResourceIndexChangedEventArgs( 
                        nPrevStartResource ) );
                }
                break;
                    
                case "NextResource":
                {
                    int nPrevStartResource = ResourceIndex;
                    // Same as PrevResource, moving the stored start of the resource window one
                    // step forward.
                    ResourceIndex ++;
                    OnResourceIndexChanged( 
                        new ResourceIndexChangedEventArgs( 
                        nPrevStartResource ) );
                }
                break;

                case "click":
                {
                    DoOnClick( arrEventData );
                }
                break;

                case "cellclick":
                {
                    DoOnCellClick( arrEventData );
                }
                break;

                case "drag":
                {
                    DoChangeAppointment( arrEventData, AppointmentChangeAction.Drag );
                }
                break;

                case "resize":
                {
                    DoChangeAppointment( arrEventData, AppointmentChangeAction.Resize );
                }
                break;
                    
                case "today":
                {
                    DoToday( arrEventData );
                }
                break;

                case "day":
                {
                    DoChangeScheduleType( arrEventData, ScheduleViewType.Day );
                }
                break;

                case "workweek":
                {
                    DoChangeScheduleType( arrEventData, ScheduleViewType.WorkWeek );
                }
                break;
                    
                case "week":
                {
                    DoChangeScheduleType( arrEventData, ScheduleViewType.Week );
                }
                break;
                    
                case "delete":
                {
                    DoChangeAppointment( arrEventData, AppointmentChangeAction.Delete );
                }
                break;
                    
                case "calendarselect":
                {
                    // Expects calendarselect, the visible day count and a client date-time string
                    // in the zero-based month format of ConvertClientStringToDateTime.
                    DateTime dtOldStartDate = StartDate;
                    StartDateChangedEventArgs stArgs = 
                        new StartDateChangedEventArgs( 
                        dtOldStartDate );

                    string sVisibleDays = arrEventData[1];
                    string sClientDate = arrEventData[2];
                    int nVisibleDays = int.Parse( sVisibleDays );
                    DateTime dtDate = ConvertClientStringToDateTime( sClientDate );

                    // A single-day selection in work week moves to the first day of the selected
                    // date's week, or keeps the current start when that week is already shown.
                    // Otherwise a selection of a full week beginning on the week's first day
                    // switches to Week view, and anything else switches to Day view.
                    if( nVisibleDays == 1 && ScheduleType == ScheduleViewType.WorkWeek )
                    {
                        DateTime dtCurrentFirstDay = ScheduleUtilities.GetFirstDayOfWeek(dtDate);
                        if( dtCurrentFirstDay == ScheduleUtilities.GetFirstDayOfWeek(StartDate) )
                            dtCurrentFirstDay = StartDate;
                        dtDate = dtCurrentFirstDay;
                    }
                    else if( dtDate.DayOfWeek == ScheduleUtilities.GetFirstDayOfWeek() && 
                        nVisibleDays == ScheduleDefaults.DaysInWeek )
                        ScheduleType = ScheduleViewType.Week;
                    else
                        ScheduleType = ScheduleViewType.Day;
                                            
                    // ScheduleType and VisibleDays are set before StartDate, so the next read of
                    // StartDate checks the date against days rebuilt for the new layout.
                    VisibleDays = nVisibleDays;
                    StartDate = dtDate;
      
                    OnStartDateChanged( stArgs );
                }
                break;

                case "calendardrop":
                {
                    DoChangeAppointment( arrEventData, AppointmentChangeAction.CalendarDrag );
                }
                break;
            }
        }
        
        /// <summary>
        /// Finds the appointment by the ID in the second token and returns quietly if it is gone.
        /// Drag and resize build a modified clone, delete uses null, and a calendar drop moves a
        /// clone to the dropped day. When no clone can be built, the method returns without events.
        /// Otherwise AppointmentChanging may cancel; if not, the provider removes or saves the item
        /// and is marked dirty, then AppointmentChanged fires.
        /// </summary>
        private void DoChangeAppointment( 
            string[] arrEventData, 
            AppointmentChangeAction eAppAction )
        {
            ScheduleWebAppointment appNewApp = null;            
            int nAppIndex = int.Parse(arrEventData[1]);
            ScheduleAppointmentList Appointments = GetAppointments();
            ScheduleWebAppointment appOriginalApp = Appointments.Find( nAppIndex ) as ScheduleWebAppointment;
            if( appOriginalApp == null )
                return;
                
            DateTime dtStartDay = DateTime.Now;

            if( eAppAction == AppointmentChangeAction.Drag )
            {
                appNewApp = GetNewDraggedAppointment( appOriginalApp, arrEventData );
            }
            else if( eAppAction == AppointmentChangeAction.Resize )
            {
                appNewApp = GetNewResizedAppointment( appOriginalApp, arrEventData );
            }
            else if( eAppAction == AppointmentChangeAction.Delete )
            {
                appNewApp = null;
            }
            else if( eAppAction == AppointmentChangeAction.CalendarDrag )
            {
                DateTime dtAppStart = appOriginalApp.StartTime;
                DateTime dtAppEnd = appOriginalApp.EndTime;
                // Example: an appointment from 9:30 to 11:00 dropped on another day becomes 9:30
                // to 11:00 on that day, keeping its 90-minute length.
                TimeSpan tsAppLength = dtAppEnd - dtAppStart;

                string sClientDate = arrEventData[2];
                DateTime dtStart = ConvertClientStringToDateTime( sClientDate );
                DateTime dtDay = ScheduleUtilities.GetDay( dtStart );

                dtStartDay = dtDay;

                appNewApp = appOriginalApp.Clone() as ScheduleWebAppointment;
                appNewApp.StartTime = dtDay.AddHours( dtAppStart.Hour ).AddMinutes( dtAppStart.Minute );
                appNewApp.EndTime = appNewApp.StartTime + tsAppLength;
            }
            else
            {
                // Only the four members of AppointmentChangeAction are handled; any other value
                // throws.
                throw new Exception("Not implemented");
            }

            if( appNewApp == null && eAppAction != AppointmentChangeAction.Delete )
                return;

            ItemAction eScheduleAction = GetItemAction( eAppAction );

            ScheduleAppointmentCancelEventArgs arrgs = new ScheduleAppointmentCancelEventArgs(appOriginalApp, appNewApp, eScheduleAction );
            OnAppointmentChanging( arrgs );
            if( !arrgs.Cancel )
            {
                if( eAppAction == AppointmentChangeAction.CalendarDrag )
                {
                    // navigate to the dropped day
                    bool bNotReallyMoved = ( arrEventData[3] == "1" );
                    // A fourth token equal to 1 makes the schedule navigate to the drop day,
                    // switching a work-week view to Day view when that day is a weekend.
                    if( bNotReallyMoved )
                    {
                        if( ScheduleType == ScheduleViewType.WorkWeek && IsHoliday( dtStartDay, Holidays.Weekend ) )
                            ScheduleType = ScheduleViewType.Day;

                        StartDate = dtStartDay;
                    }
                }

                IScheduleDataProvider dp = DataSource;
                if ( dp != null )
                {
                    // Deletion removes the original item; every other action hands the provider
                    // both the modified clone and the original.
                    if ( eScheduleAction == ItemAction.Delete )
                    {
                        dp.RemoveItem( appOriginalApp );
                    }
                    else
                    {
                        dp.SaveModifiedItem( appNewApp, appOriginalApp );
                    }
                    dp.IsDirty = true;
                }

                ScheduleAppointmentEventArgs arrgs2 = 
                    new ScheduleAppointmentEventArgs( 
                        appNewApp, eScheduleAction );
                            
                OnAppointmentChanged( arrgs2 );
            }

            // Set even when the change was cancelled, so the next read refetches from the
            // provider; categories are not refreshed here.
            m_bNeedToUpdateAppointments = true;
            m_bNeedToUpdateResources = true;

        }


        /// <summary>
        /// Converts by numeric value: Resize 0, Drag 3 and Delete 4 become the ItemAction members
        /// with the same numbers, so those values must stay aligned with ItemAction. CalendarDrag
        /// is mapped explicitly to DropModification.
        /// </summary>
        private ItemAction GetItemAction( AppointmentChangeAction eAppAction )
        {
            ItemAction eScheduleAction = ItemAction.Update;
            if( eAppAction == AppointmentChangeAction.CalendarDrag )
            {
                eScheduleAction = ItemAction.DropModification;
            }
            else
            {
                eScheduleAction = (ItemAction)eAppAction;
            }
            return eScheduleAction;
        }

        /// <summary>
        /// Jumps to today's date; the StartDate getter then clamps it into range and onto a
        /// rendered day. Tokens after the command are not used.
        /// </summary>
        private void DoToday( string[] arrEventData)
        {
            DateTime dtOldStartDate = StartDate;
            StartDateChangedEventArgs stArgs = 
                new StartDateChangedEventArgs( 
                dtOldStartDate );
                                                
            StartDate = DateTime.Today;
                                            
            OnStartDateChanged( stArgs );
        }

        /// <summary>
        /// Changing the view type marks rendered days stale; reading StartDate afterwards runs its
        /// getter, which snaps and stores the start date for the new view before StartDateChanged
        /// fires.
        /// </summary>
        private void DoChangeScheduleType( string[] arrEventData, ScheduleViewType eViewType)
        {
            DateTime dtOldStartDate = StartDate;
            StartDateChangedEventArgs stArgs = 
                new StartDateChangedEventArgs( 
                dtOldStartDate );
                    
            ScheduleType = eViewType;
            DateTime dtStartDate = StartDate;

            OnStartDateChanged( stArgs );
        }


        /// <summary>
        /// Works on a clone and moves only the dragged edge. Vertical mode posts an hour, a slot
        /// index within that hour and a flag telling whether the start edge moved; horizontal mode
        /// posts a slot index counted across the visible days and the same flag. The moved edge is
        /// kept from meeting or crossing the other edge.
        /// </summary>
        private ScheduleWebAppointment GetNewResizedAppointment( 
            ScheduleWebAppointment appOriginalApp, string[] arrEventData )
        {
            ScheduleWebAppointment appAppointment = 
                appOriginalApp.Clone() as ScheduleWebAppointment;

            bool bTimeTreatedAsBeginning = false;
            DateTime dtEventTime = DateTime.Now;

            if ( ViewMode == ScheduleViewMode.Vertical )
            {
                int nEventHour = int.Parse( arrEventData[2] );
                int nEventMinute = int.Parse( arrEventData[3] );

                bTimeTreatedAsBeginning = Utilities.IsBooleanValueTrue( arrEventData[4] );

                dtEventTime = bTimeTreatedAsBeginning ? 
                    appAppointment.StartTime : 
                    appAppointment.EndTime;

                // Example: with a 30-minute interval, an hour of 14 and slot 1 set the edge to
                // 14:30 on the edge's own date.
                dtEventTime = dtEventTime.AddHours( nEventHour - dtEventTime.Hour );
                dtEventTime = dtEventTime.AddMinutes( nEventMinute * (int)TimeInterval - dtEventTime.Minute );
            }
            else
            {
                int nPosition = int.Parse( arrEventData[2] );
                bTimeTreatedAsBeginning = Utilities.IsBooleanValueTrue( arrEventData[3] );

                DateTime dtStartDay = StartDate;
                // Example: DayStartHour 8, DayEndHour 18 and a 30-minute interval give 600 minutes
                // per day; position 25 is 750 minutes, so one day after StartDate at 10:30.
                int nPositionInMins = (int)TimeInterval * nPosition;
                
                int nMinsInDay = (DayEndHour - DayStartHour) * ScheduleDefaults.MinutesInHour;
                int nDaysOffset = nPositionInMins / nMinsInDay;
                nPositionInMins -= nDaysOffset * nMinsInDay;

                dtStartDay = dtStartDay.AddDays( nDaysOffset );
                dtStartDay = dtStartDay.AddHours( DayStartHour );
                dtStartDay = dtStartDay.AddMinutes( nPositionInMins );
                                    
                dtEventTime = dtStartDay;

                // take into account inconsistency in time/position transform #1
                if( !bTimeTreatedAsBeginning )
                    dtEventTime = dtEventTime.AddMinutes( (int)TimeInterval );
            }

                    
            // If the new start would reach the end, it is set back from the end by the end's
            // minutes past its slot boundary, or by a full interval when the end sits on a
            // boundary. Example with 30 minutes: an end of 11:10 gives a start of 11:00, and an
            // end of 11:00 gives 10:30.
            if( bTimeTreatedAsBeginning )
            {
                if( dtEventTime >= appAppointment.EndTime )
                {
                    DateTime dtEndTime = appAppointment.EndTime;
                    int nCorrectedMinuteOffset = dtEndTime.Minute - 
                        ( dtEndTime.Minute / (int)TimeInterval )*(int)TimeInterval;

                    if(nCorrectedMinuteOffset == 0 )
                        nCorrectedMinuteOffset = (int) TimeInterval;
                    dtEventTime = dtEndTime.AddMinutes(-nCorrectedMinuteOffset);
                }
                appAppointment.StartTime = dtEventTime;
            }
            else
            {
                // Mirror case for the end edge, with 30 minutes: a start of 9:00 gives an end of
                // 9:30, and a start of 9:20 gives 9:40.
                if( dtEventTime <= appAppointment.StartTime )
                {
                    DateTime dtStartTime = appAppointment.StartTime;
                    int nCorrectedMinuteOffset = dtStartTime.Minute - 
                        ( dtStartTime.Minute / (int)TimeInterval )*(int)TimeInterval;

                    if(nCorrectedMinuteOffset == 0 )
                        nCorrectedMinuteOffset = (int) TimeInterval;
                    dtEventTime = dtStartTime.AddMinutes(nCorrectedMinuteOffset);
                }
                appAppointment.EndTime = dtEventTime;
            }

            return appAppointment;
        }

        /// <summary>
        /// A click on an ID that is no longer in the appointment list is ignored without raising
        /// the event.
        /// </summary>
        private void DoOnClick( string[] arrEventData )
        {
            int nAppIndex = int.Parse(arrEventData[1]);
            ScheduleAppointmentList Appointments = GetAppointments();
            ScheduleWebAppointment appClickedApp = Appointments.Find( nAppIndex ) as ScheduleWebAppointment;
            if( appClickedApp == null )
                return;

            AppointmentEventArgs arrgs = new AppointmentEventArgs( appClickedApp );
            OnAppointmentClicked( arrgs );
        }

        /// <summary>
        /// The second token is an optional resource ID, empty meaning no resource, and the third a
        /// client date-time string; the resource stays null when the ID is not found.
        /// </summary>
        private void DoOnCellClick( string[] arrEventData )
        {
            ScheduleResource resource = null;
            string sUniqueId = arrEventData[1];
            if ( !Utilities.IsStringEmpty( sUniqueId ) )
            {
                int nResource = int.Parse( sUniqueId );
                ScheduleWebResourceList Resources = GetResources();
                resource = Resources.Find( nResource ) as ScheduleResource;
            }

            DateTime dtDateTime = ConvertClientStringToDateTime( arrEventData[2] );
            ScheduleClickEventArgs arrgs = new ScheduleClickEventArgs( dtDateTime, resource );
            OnScheduleClicked( arrgs );
        }

        /// <summary>
        /// Builds a moved clone that keeps the appointment's length; returns null when the target
        /// cannot be mapped to a resource or rendered day, which makes DoChangeAppointment drop the
        /// change without events.
        /// </summary>
        private ScheduleWebAppointment GetNewDraggedAppointment( 
            ScheduleWebAppointment appOriginalApp, string[] arrEventData )
        {
            ScheduleWebAppointment appAppointment = appOriginalApp.Clone() as ScheduleWebAppointment;

            ScheduleWebResourceList resources = GetResources();
            if ( ViewMode == ScheduleViewMode.Vertical )
            {
                int nDayIndex = int.Parse(arrEventData[2]);
                int nTimeIndex = int.Parse(arrEventData[3]);
                int nResIndex = int.Parse(arrEventData[4]);
                int nOrigResIndex = int.Parse(arrEventData[5]);

                TimeSpan tsAppLength = appAppointment.EndTime - appAppointment.StartTime;
                DateTime startTime = appAppointment.StartTime;

                // The third token is applied as the new hour and the fourth as the slot within
                // that hour, while the appointment's minutes past its own slot boundary are kept.
                // Example with 30 minutes: a start at 9:40 dropped on hour 14, slot 0 becomes
                // 14:10.
                startTime = startTime.AddHours(nDayIndex-startTime.Hour);
                int nOffsetMinutes = startTime.Minute - ( startTime.Minute / (int)TimeInterval ) * (int)TimeInterval;
                int nCorrectDayMinute = (nTimeIndex * (int)TimeInterval);
                startTime = startTime.AddMinutes( nCorrectDayMinute - startTime.Minute + nOffsetMinutes );
                
                int nRenderResources = GetRenderResourcesCount();
                if( nRenderResources <= 0 )
                    return null;
                int nActualIndex = GetActualStartResourceIndex();
                // Columns run day by day, each day holding the rendered resources, so the column
                // modulo the per-day count picks the resource within the visible window. Example:
                // 3 resources per day and a window starting at index 2 make column 7 day 2 and
                // resource 2 + 1 = 3.
                int nResourceIndex = nActualIndex + nResIndex - (nResIndex/nRenderResources)*nRenderResources;
                if( nResourceIndex < 0 || nResourceIndex >= resources.Count )
                    return null;
                // Dividing by the per-day count gives the day columns of the original and new
                // positions; when they differ, the gap between those two rendered dates is added,
                // so the date moves to the target column's actual day even when hidden days lie
                // between.
                int nRealOrgResourceIndex = nOrigResIndex / nRenderResources;
                int nRealNewResourceIndext = nResIndex / nRenderResources;

                if( nRealOrgResourceIndex != nRealNewResourceIndext )
                {
                    DateTime[] dtRenderDays = GetRenderDays( StartDate );
                    if( dtRenderDays == null ||
                        nRealOrgResourceIndex < 0 || nRealOrgResourceIndex >= dtRenderDays.Length ||
                        nRealNewResourceIndext < 0 || nRealNewResourceIndext >= dtRenderDays.Length )
                        return null;
                    TimeSpan tsDiff = dtRenderDays[nRealNewResourceIndext] - dtRenderDays[nRealOrgResourceIndex];
                    startTime = startTime + tsDiff;
                }
                                            
                appAppointment.Owner = resources[nResourceIndex].UniqueID;
                appAppointment.StartTime = startTime;
                appAppointment.EndTime = startTime + tsAppLength;
            }
            else if ( ViewMode == ScheduleViewMode.Horizontal )
            {
                // Horizontal mode posts a resource index, where -1 keeps the current owner, and a
                // slot index counted across the visible days from StartDate.
                int prevGroupId = int.Parse(arrEventData[2]);
                int prevTimeIndex = int.Parse(arrEventData[3]);

                if ( prevGroupId >= resources.Count )
                    return null;
                
                if ( prevGroupId > -1 )
                {
                    // change Appointment position
                    appAppointment.Owner = resources[prevGroupId].UniqueID;
                }

                int nOffsetMinutes = appAppointment.StartTime.Minute - appAppointment.StartTime.Minute / (int)TimeInterval * (int)TimeInterval;
                                                    
                TimeSpan tsLength = appAppointment.EndTime - appAppointment.StartTime;

                DateTime dtStartDate = StartDate;

                // Example: DayStartHour 8, DayEndHour 18 and 30-minute slots give 600-minute days;
                // slot 25 is 750 minutes, so one day later at 10:30 plus the appointment's offset
                // within its slot.
                dtStartDate = dtStartDate.AddHours(DayStartHour).AddMinutes(nOffsetMinutes);

                long nDayLength = (DayEndHour - DayStartHour) * ScheduleDefaults.MinutesInHour;
                long nOffsetInsideADay = (int)TimeInterval * prevTimeIndex;
                int  nDayUp = (int) (nOffsetInsideADay / nDayLength);
                
                dtStartDate = dtStartDate.AddDays( nDayUp ).AddMinutes( nOffsetInsideADay - nDayUp * nDayLength );

                appAppointment.StartTime = dtStartDate;
                appAppointment.EndTime = dtStartDate + tsLength;
            }

            return appAppointment;
        }

        /// <summary>
        /// Refresh callbacks mark this control as the callback initiator and raise CallbackRefresh
        /// with the text after the prefix; any other argument goes through the same dispatcher as a
        /// postback.
        /// </summary>
        protected override void RaiseCallbackEvent(string sEventArg)
        {	
            if (IsCallbackRefreshEvent(sEventArg))
            {
                m_bIsCallbackInitiator = true;

                string sEventParam = sEventArg.Substring(c_sCallbackRefreshEventArgPrefix.Length);

                CallbackEventArgs arrgs = new CallbackEventArgs( sEventParam );
                OnCallbackRefresh(arrgs);
            }
            else
            {
                Control ctlParent = this;
                if (ctlParent != null) 
                {
                    IPostBackEventHandler ctlHandler = (IPostBackEventHandler)ctlParent;
                    ctlHandler.RaisePostBackEvent( sEventArg );
                }
            }
            
        }

        /// <summary>
        /// True only when the argument begins with the refresh prefix; an empty argument gives
        /// false.
        /// </summary>
        protected bool IsCallbackRefreshEvent(string sEventArg)
        {            
            bool bIsFrameUnloadEvent = false;
            if (!Utilities.IsStringEmpty(sEventArg))
            {
                bIsFrameUnloadEvent = sEventArg.IndexOf(c_sCallbackRefreshEventArgPrefix) == 0;
            }
            return bIsFrameUnloadEvent;
        }

        /// <summary>
        /// Get/Sets the AutoFormat of the current control. You may specify any AutoFormat defined in the 
        /// application CSS and also "Default", "None". The CSS-files for the AutoFormat must be located in
        /// the "Images/AutoFormats/[AutoFormatName]" folder.
        /// </summary>
        [
        CategoryEx(CategoryExAttribute.ECategory.Appearance),
        Bindable(true),
        Browsable(true),
        DefaultValue("None"),		
        Description("Predefined set of colors, border styles, and other settings."),
        TypeConverter(typeof(AutoFormatAsStringConverter))
        ]
        public string AutoFormat
        {
            // Kept in view state; UseAutoFormat is false only for the exact value None, which is
            // also the default.
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.AutoFormat);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.AutoFormat, value);
            }
        }
        
        /// <summary>
        /// Created once per control on first use and shared by the IAutoFormat members and the
        /// calendar image setup.
        /// </summary>
        internal ScheduleAutoFormatImpl OwnAutoFormatImpl
        {
            get
            {
                if ( m_schafAutoFormatImpl == null )
                {
                    m_schafAutoFormatImpl = new ScheduleAutoFormatImpl(this);
                }
                return m_schafAutoFormatImpl;
            }
        }

        string[] IAutoFormat.AutoFormats
        {
            get
            {
                return OwnAutoFormatImpl.AutoFormats;
            }
        }
                
        string IAutoFormat.GetAutoFormatCSSLink(string sAutoFormat)
        {
            return OwnAutoFormatImpl.GetAutoFormatCSSLink(sAutoFormat);
        }
        
        bool IAutoFormat.HasItems
        {
            get
            {
                return true;
            }
        }
                
        CommonAutoFormatBase IAutoFormat.GetCurrentAutoFormat()
        {
            return OwnAutoFormatImpl.GetCurrentAutoFormat();
        }
        
        internal bool UseAutoFormat
        {
            get
            {
                return AutoFormat != "None";
            }
        }

        /// <summary>
        /// Always reports true; assigned values are discarded.
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override bool EnablePostbacks
        {
            get
            {	
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Lets the renderer register its own resources with its pre-render context before the base
        /// registration runs.
        /// </summary>
        protected override void RegisterResourceFiles()
        {
            EnsureAssociatedRenderer(false);
    
            m_rbRenderer.RegisterResources( m_rbRenderer.PreRenderContext );
            
            base.RegisterResourceFiles();
        }

        /// <summary>
        /// Repeats the pre-render preparation for a callback: verifies data, rebuilds child client
        /// data, shows or hides the view strip and calendar, and returns the renderer's
        /// construction script followed by the base script.
        /// </summary>
        protected override string GetCallbackResultScript()
        {
            VerifyScheduleData();
            
            SetupChildControlClientData();

            EnsureAssociatedRenderer(false);
            m_rbRenderer.ShowHideViewStrip(ViewStrip);

            m_rbRenderer.ShowHideCalendar( CalendarPosition != ScheduleCalendarPosition.None );
            m_rbRenderer.BuildScriptManagerConstructionCode();

            string sResult = m_rbRenderer.ScriptManager.ControlConstructionCode;
            sResult += base.GetCallbackResultScript();

            return sResult;
        }
        
        [DefaultValue(false)]
        public override bool  DeprecateFunctionalityToRunInPartialTrust
        {
            get
            {
                return base.DeprecateFunctionalityToRunInPartialTrust;
            }
            set
            {
                base.DeprecateFunctionalityToRunInPartialTrust = value;
            }
        }


        protected override string GetClientInstanceTypeName()
        {
            return "";
        }

        protected override string GetClientObjectPropertySettingScript()
        {
            return "";
        }


        /// <summary>
        /// Serializes the whole Core into one string; with EnableViewState off only an empty string
        /// is returned.
        /// </summary>
        protected string SaveControlToViewState()
        {
            string sResult = "";

            if( EnableViewState )
            {
                sResult = ScheduleCore.ConvertScheduleCoreToString( Core );
            }

            return sResult;
        }

        /// <summary>
        /// Replaces Core with one deserialized from the stored string and marks all provider data
        /// stale.
        /// </summary>
        protected void RestoreControlFromViewState( object oControlData )
        {
            if( oControlData != null )
            {                
                string sControlData = (string)oControlData;

                ScheduleCore scRestored = ScheduleCore.ConvertScheduleCoreFromString( sControlData );

                SetControlCoreInternal( scRestored );
            }
        }

        /// <summary>
        /// Swaps in another core and links it back to this control; all provider caches are then
        /// marked stale so the next access refetches them.
        /// </summary>
        internal void SetControlCoreInternal( ScheduleCore scOther )
        {           
            m_scCore = scOther;
            m_scCore.HostControl = this;

            UpdateProviderData();
        }


    
        /// <summary>
        /// Reuses the existing renderer unless forced; BeginRendering forces a new one on each
        /// pre-render, so the current ViewMode decides the renderer type.
        /// </summary>
        private void EnsureAssociatedRenderer( bool bForce )
        {
            if ( bForce || m_rbRenderer == null )
            {
                m_rbRenderer = GetAssociatedRenderer();
            }
        }

        /// <summary>
        /// Horizontal gets the horizontal renderer; every other ViewMode value gets the vertical
        /// one.
        /// </summary>
        private ScheduleRendererBase GetAssociatedRenderer()
        {
            ScheduleRendererBase rbResultRend = null;

            if (ViewMode == ScheduleViewMode.Horizontal)
            {
                rbResultRend = new ScheduleRendererHorizontal(this);
            }
            else
            {
                rbResultRend = new ScheduleRendererVertical(this);
            }

            return rbResultRend;
        }

        /// <summary>
        /// Builds a fresh renderer and runs its pre-render pass; EndRendering later renders with it
        /// and releases it.
        /// </summary>
        private void BeginRendering()
        {
            EnsureAssociatedRenderer( true );

            PreRenderingContext ctxRenderContext = m_rbRenderer.PreRenderContext;
            m_rbRenderer.PreRender( ctxRenderContext );
        }

        /// <summary>
        /// Runs before each render and each callback result, so invalid data makes the request
        /// throw instead of rendering.
        /// </summary>
        private void VerifyScheduleData()
        {
            VerifyAppointmentsData();
            VerifyResourcesUniqueIDs();
        }

        /// <summary>
        /// Throws on the first repeated UniqueID; the Hashtable only records which IDs have been
        /// seen.
        /// </summary>
        private void VerifyResourcesUniqueIDs()
        {
            Hashtable htUniqueIDs = new Hashtable();
            ScheduleWebResourceList resources = GetResources();
            for( int i = 0; i < resources.Count; i++ )
            {
                ScheduleResource resource = resources[i];
                if( htUniqueIDs[resource.UniqueID] != null )
                {
                    string sMessage = "Multiple Schedule resources with the same UniqueID '{0}' were found. Schedule resources must have unique IDs.";
                    throw new Exception( string.Format( sMessage, resource.UniqueID.ToString() ) );
                }
                htUniqueIDs[resource.UniqueID] = new object();
            }
        }

        /// <summary>
        /// Checks each appointment for a repeated UniqueID and for a StartTime before its EndTime,
        /// so zero-length appointments are rejected too. Items are read with as, so the list is
        /// expected to hold ScheduleWebAppointment objects.
        /// </summary>
        private void VerifyAppointmentsData()
        {
            Hashtable htUniqueIDs = new Hashtable();
            ScheduleAppointmentList appointments = GetAppointments();
            for( int i = 0; i < appointments.Count; i++ )
            {
                ScheduleWebAppointment appointment = appointments[i] as ScheduleWebAppointment;
                if( htUniqueIDs[appointment.UniqueID] != null )
                {
                    string sMessage = "Multiple Schedule appointments with the same UniqueID '{0}' were found. Schedule appointments must have unique IDs.";
                    throw new Exception( string.Format( sMessage, appointment.UniqueID.ToString() ) );
                }
                htUniqueIDs[appointment.UniqueID] = new object();

                if( appointment.StartTime >= appointment.EndTime )
                {
                    string sMessage = "Appointment StartTime is greater or equal EndTime.\nAppointment detail: StartTime: {0}, EndTime: {1}, UniqueID: {2}.";
                    throw new Exception( string.Format( sMessage, appointment.StartTime, appointment.EndTime, appointment.UniqueID ) );
                }
            }
        }


        /// <summary>
        /// Uses the renderer from BeginRendering if there is one, or creates one, renders into the
        /// given writer and then drops it so each render pass starts fresh.
        /// </summary>
        private void EndRendering( HtmlTextWriter htwOutput )
        {
            EnsureAssociatedRenderer(false);

            ScheduleRendererBase.ScheduleRenderingContext rcRenderContext = m_rbRenderer.RenderContext;
            rcRenderContext.Output = htwOutput;
            
            m_rbRenderer.Render( rcRenderContext );

            m_rbRenderer = null;
        }

        /// <summary>
        /// One default resource per control, created on first use and flagged as the default.
        /// </summary>
        internal ScheduleResource GetDefaultResource()
        {
            if ( m_srDefaultResource == null )
            {
                m_srDefaultResource = new ScheduleWebResource();
                ( m_srDefaultResource as IScheduleWebResource ).IsDefault = true;
            }

            return m_srDefaultResource;
        }

        /// <summary>
        /// One default category per control, named None and expanded, created on first use.
        /// </summary>
        internal ScheduleCategory GetDefaultCategory()
        {
            if ( m_srDefaultCategory == null )
            {
                m_srDefaultCategory = new ScheduleCategory( "None" );
                m_srDefaultCategory.Expanded = true;
            }

            return m_srDefaultCategory;
        }

        /// <summary>
        /// Returns the first category whose name matches exactly, with case-sensitive comparison,
        /// or null; reading Categories may refetch the list.
        /// </summary>
        internal ScheduleCategory FindCategoryByName( string sName )
        {
            ScheduleCategory scReslt = null;
            foreach( ScheduleCategory scCategory in this.Categories )
            {
                if( scCategory.Name == sName)
                {
                    scReslt = scCategory;
                    break;
                }
            }
            return scReslt;
        }

        /// <summary>
        /// Passes the HiddenDays verdict to the event args and returns whatever Hidden holds after
        /// the CheckVisibleDay handlers have run, so handlers decide the final visibility.
        /// </summary>
        private bool IsHiddenDay( DateTime dtDate )
        {
            bool bIsHoliday = IsHoliday( dtDate, HiddenDays );

            CheckVisibleDayEventArgs args = new CheckVisibleDayEventArgs(dtDate, bIsHoliday);

            OnCheckVisibleDay( args );
            bool bHidden = args.Hidden;

            return bHidden;
        }
        
        /// <summary>
        /// Static wrapper over ScheduleUtilities.IsHoliday, used where CheckVisibleDay handlers are
        /// not consulted.
        /// </summary>
        protected static bool IsHoliday( DateTime date, Holidays eHolidays )
        {     
            bool bIsHoliday = ScheduleUtilities.IsHoliday( date, eHolidays );

            return bIsHoliday;
        }

        /// <summary>
        /// Runs only on run-time postbacks. Each piece of client state comes from a hidden form
        /// field named by IDManager; empty fields leave the current values unchanged, except the
        /// calendar string, which is stored even when empty.
        /// </summary>
        private void ReadPostBackHiddenData()
        {            
            if( !Utilities.IsDesignTime() && this.Page.IsPostBack && this.Context != null )
            {
                NameValueCollection nvcHiddenData = Context.Request.Form;
                ScheduleClientIDManager idManager = IDManager;

                // scroll positions
                string sScrollDataName = idManager.GetScrollDataID(true);
                string sScrollData = nvcHiddenData[sScrollDataName];
                if ( !Utilities.IsStringEmpty( sScrollData ))
                {
                    if ( ViewMode == ScheduleViewMode.Vertical )
                    {
                        // Vertical scroll data is a single number; a value containing an
                        // underscore is ignored.
                        if ( sScrollData.IndexOf('_') == -1 )
                        {
                            m_nScrollTop = int.Parse( sScrollData ) ;
                        }
                    }
                    else
                    {
                        // Horizontal scroll data is top, content left and resources left joined by
                        // underscores, and is used only when it has exactly three parts.
                        string[] sScrollValues = sScrollData.Split('_');
                        if ( sScrollValues.Length == 3 )
                        {
                            m_nScrollTop = int.Parse( sScrollValues[0] ) ;
                            m_nContentScrollLeft = int.Parse( sScrollValues[1] );
                            m_nResourcesScrollLeft = int.Parse( sScrollValues[2] );
                        }
                    }
                }
                // category expand/collapse state
                if ( ViewMode == ScheduleViewMode.Horizontal )
                {
                    sScrollDataName = idManager.GetExpandDataID(true);
                    string sCategoryDataValue = nvcHiddenData[sScrollDataName];
                    if ( !Utilities.IsStringEmpty( sCategoryDataValue ) )
                    {
                        // Comma-separated entries of an encoded category name, a space and 1 for
                        // expanded or another number for collapsed; entries of one character or
                        // less are skipped. Names are URL-decoded to bytes and read with the
                        // system default encoding, and unknown names are ignored.
                        string[] arrCategoryValues = sCategoryDataValue.Split(',');
                        foreach( string sCategoryValue in arrCategoryValues )
                        {
                            if ( Utilities.IsStringEmpty( sCategoryValue ) || sCategoryValue.Length <= 1)
                                continue;

                            string[] arrCategoryData = sCategoryValue.Split(' ');
                            int nCategoryIsExpanded = int.Parse( arrCategoryData[1] );
                            string sEncodedCategoryName = arrCategoryData[0];
                            string sCategoryName = System.Text.Encoding.Default.GetString( HttpUtility.UrlDecodeToBytes( sEncodedCategoryName, System.Text.Encoding.Default ) );

                            ScheduleCategory scCategory = FindCategoryByName( sCategoryName );
                            if ( scCategory != null )
                            {
                                scCategory.Expanded = (nCategoryIsExpanded == 1);
                            }
                        }
                    }
                
                    // splitter data
                    sScrollDataName = idManager.GetSplitterDataID(true);
                    string sSplitterData = nvcHiddenData[sScrollDataName];
                    if ( !Utilities.IsStringEmpty( sSplitterData ))
                    {
                        m_sSplitterData = sSplitterData;
                    }
                }
                // calendar data
                else 
                    if( ViewMode == ScheduleViewMode.Vertical)
                {
                    sScrollDataName = idManager.GetCalendarDataID(true);
                    string sCalendarData = nvcHiddenData[sScrollDataName];

                    m_sCalendarData = sCalendarData;

                    if ( !Utilities.IsStringEmpty( sCalendarData ) )
                    {
                        // Dollar-separated name:value pairs in the form written by
                        // BuildCalendarControlClientData; unknown names are ignored, and the
                        // selected date uses the zero-based month format.
                        string[] arrItems = sCalendarData.Split( '$' );
                        foreach( string sItmData in arrItems )
                        {
                            if ( Utilities.IsStringEmpty(sItmData) )
                                continue;

                            string[] arrDetails = sItmData.Split( ':' );
                            string sPropName = arrDetails[0];
                            string sddsData = arrDetails[1];

                            if ( Utilities.IsStringEmpty(sPropName) )
                                continue;

                            switch( sPropName )
                            {
                                case "SelectedDate": 
                                {
                                    Calendar.SelectedDate = ConvertClientStringToDateTime( sddsData );
                                }
                                break;
                                case "VerticalMonthsCount":
                                {
                                    Calendar.VerticalMonthsCount = int.Parse( sddsData );
                                }
                                break;
                            }
                            
                        }

                    }

                }
                                
                // selected appointment
                sScrollDataName = idManager.GetSelectedAppID(true);
                string sSelectedAppData = nvcHiddenData[sScrollDataName];
                // The ID is looked up in the current appointment list; an unknown ID leaves the
                // selection null.
                if ( !Utilities.IsStringEmpty( sSelectedAppData ) )
                {
                    int nAppID = int.Parse( sSelectedAppData );
                    ScheduleAppointmentList Appointments = GetAppointments();
                    m_appSelectedAppointment = Appointments.Find( nAppID ) as ScheduleWebAppointment;
                }
            }
        }

        /// <summary>
        /// Keeps the calendar in step with the visible days: chooses its selected date, writes the
        /// calendar state string, selects the rendered days, wires client handlers to the
        /// schedule's script object, sets month images for auto formats, and marks days that have
        /// appointments.
        /// </summary>
        private void BuildCalendarControlClientData()
        {
            Syncfusion.Web.UI.WebControls.Tools.Calendar clCalendar = this.Calendar;

            // The month count from the control height is applied only on the first request; later
            // requests keep the posted VerticalMonthsCount.
            if( !Utilities.IsDesignTime() && !Page.IsPostBack )
                clCalendar.VerticalMonthsCount = GetVerticalMonthCount();

            clCalendar.SelectedDays.Clear();
            
            DateTime[] dtRenderDays = GetRenderDays(StartDate);
            if( !Page.IsPostBack )
            {    
                clCalendar.SelectedDate = StartDate;
            }
            else if( dtRenderDays[0] < clCalendar.SelectedDate )
            {
                clCalendar.SelectedDate = dtRenderDays[0];

            } 
            else if( VisibleDays > 0 )
            {
                DateTime dtDayAfterVisibleRange = dtRenderDays[dtRenderDays.Length-1];

                DateTime dtDateBound = clCalendar.SelectedDate;
                // Otherwise computes the last day of the last month the calendar shows; if the
                // last rendered day is later, the selection jumps to the first of that day's
                // month. Example: selected month 11 with 3 months shown gives month 13, wrapped to
                // month 1 of the next year, and a bound on its last day.
                int nMonth = clCalendar.SelectedDate.Month + clCalendar.VerticalMonthsCount - 1;
                int nYear = clCalendar.SelectedDate.Year;

                if( nMonth > 12 )
                {
                    nMonth -= 12;
                    nYear ++;
                }
                DateTime dtEndCalendarDate = new DateTime( nYear, nMonth, 1 );
                dtEndCalendarDate = dtEndCalendarDate.AddDays( DateTime.DaysInMonth( dtEndCalendarDate.Year, dtEndCalendarDate.Month ) - dtEndCalendarDate.Day );
                if( dtDayAfterVisibleRange > dtEndCalendarDate )
                {
                    dtDateBound = clCalendar.SelectedDate;
                    int nLastVisibleMonth = dtDayAfterVisibleRange.Month;
                    int nLastVisibleYear = dtDayAfterVisibleRange.Year;

                    clCalendar.SelectedDate = new DateTime( nLastVisibleYear, nLastVisibleMonth,1);
                }
            }

            // Posted back on the next request and parsed by ReadPostBackHiddenData with
            // ConvertClientStringToDateTime, so the month is written zero-based (0 to 11).
            DateTime dtSelected = this.Calendar.SelectedDate;
            m_sCalendarData = string.Format(
                "VerticalMonthsCount:{0}$SelectedDate:{1}.{2}.{3}.{4}.{5}", 
                this.Calendar.VerticalMonthsCount,
                dtSelected.Year, dtSelected.Month - 1, dtSelected.Day, dtSelected.Hour, dtSelected.Minute
                );

            // Every rendered day is selected in the calendar.
            DateTime[] dtDays = GetRenderDays();
            for( int i = 0; i < dtDays.Length; i ++)
            {
                clCalendar.SelectedDays.Add( dtDays[i] );
            }

            string sScriptObjectName = m_rbRenderer.ScriptManager.ScriptObjectName;
            // Each calendar client event calls the matching method on the schedule's client script
            // object, passing the calendar element.
            clCalendar.ClientSideOnItemAfterSelect = string.Format( "{0}.CalendarAfterSelect(this)", sScriptObjectName );
            clCalendar.ClientSideOnBeforeNoteDrag = string.Format( "{0}.CalendarBeforeDrag(this)", sScriptObjectName );
            clCalendar.ClientSideOnDoDragNote = string.Format( "{0}.CalendarDoDrag(this)", sScriptObjectName ); 
            clCalendar.ClientSideOnAfterNoteDrag = string.Format( "{0}.CalendarAfterDrag(this)", sScriptObjectName ); 
            clCalendar.ClientSideOnMonthTitleClick = string.Format( "{0}.CalendarMonthTitleClick(this)", sScriptObjectName ); 
            clCalendar.ClientSideOnPerviousMonthClick = string.Format( "{0}.CalendarPerviousMonthClick(this)", sScriptObjectName ); 
            clCalendar.ClientSideOnNextMonthClick = string.Format( "{0}.CalendarNextMonthClick(this)", sScriptObjectName ); 
            clCalendar.NextMonthImageURL = "";
            clCalendar.PerviousMonthImageURL = "";

            if( UseAutoFormat )
            {
                ScheduleAutoFormatSettingBase asCurrentAutoFormat = OwnAutoFormatImpl.CurrentAutoFormat;

                clCalendar.NextMonthImageURL = m_rbRenderer.WebResourceManager.GetWebResourceUrl( EResourceFileType.Image, EResourceScope.Library, asCurrentAutoFormat.NextCalenarMonthImgResourcePath );
                clCalendar.PerviousMonthImageURL = m_rbRenderer.WebResourceManager.GetWebResourceUrl( EResourceFileType.Image, EResourceScope.Library, asCurrentAutoFormat.PreviousCalenarMonthImgResourcePath );
            }
            
            clCalendar.Width = Unit.Parse("100%");

            if( !Utilities.IsDesignTime() )
            {
                ScheduleAppointmentList Appointments = GetAppointments();
                for( int i = 0; i < Appointments.Count; i++ )
                {
                    ScheduleWebAppointment swApp = Appointments[i] as ScheduleWebAppointment;
                    if( swApp.AllDay == false )
                    {
                        // Marks every day a timed appointment touches, from its start day up to
                        // the last day before EndTime. Example: 22:00 to 01:00 the next day marks
                        // both days; all-day appointments are not marked.
                        for( DateTime k = ScheduleUtilities.GetDay(swApp.StartTime); k < swApp.EndTime; k = k.AddDays(1))
                        {
                            clCalendar.NotedDays.Add( k );
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Rebuilds the toolbar from scratch each time: items and looks are cleared, a separator
        /// look is registered, then Today, Day, WorkWeek, Week and an image-only Delete item are
        /// added with separators between the groups. Day, WorkWeek and Week are push buttons, and
        /// the one matching the effective ScheduleType is pushed.
        /// </summary>
        private void BuildViewStripToolBarClientData()
        {
            ToolBar tbViewStripToolBar = ViewStripToolBar;
            tbViewStripToolBar.ControlRootCSSClass = "ScheduleViewStrip_Root";
            tbViewStripToolBar.ClientSideOnItemSelect = m_rbRenderer.ScriptManager.ScriptObjectName + ".ToolBarClick(this)";
            tbViewStripToolBar.ItemLooks.Clear();
            tbViewStripToolBar.Items.Clear();


            ToolBarItemLook look = new ToolBarItemLook();
            look.ID = "Separator";
            look.StateDataDefault.ItemCSSClass = "separator";
            look.StateDataHover.ItemCSSClass = "separator";
            look.StateDataActive.ItemCSSClass = "separator";
            look.StateDataPushed.ItemCSSClass = "separator";
            tbViewStripToolBar.ItemLooks.Add( look );

            ToolBarItem item = new ToolBarItem();
            item.Text = "Today";
            SetViewStripItemSelectEvent(item, "Today");
            item.AppearanceMode = AppearanceMode.Text;
            tbViewStripToolBar.Items.Add( item );

            AddViewStripSeparator( tbViewStripToolBar );

            item = new ToolBarItem();
            item.Text = "Day";
            item.Pushed = (ScheduleType == ScheduleViewType.Day);
            SetViewStripItemSelectEvent(item, "Day");
            item.AppearanceMode = AppearanceMode.ImageText;
            item.ButtonType = ToolBarButtonType.PushButton;
            item.ImagePath = m_rbRenderer.WebResourceManager.GetWebResourceUrl( EResourceFileType.Image, EResourceScope.Library, "icon_day.gif" );
            tbViewStripToolBar.Items.Add( item );

            item = new ToolBarItem();
            item.Text = "WorkWeek";
            item.Pushed = (ScheduleType == ScheduleViewType.WorkWeek)  ;
            SetViewStripItemSelectEvent(item, "WorkWeek");
            item.AppearanceMode = AppearanceMode.ImageText;
            item.ButtonType = ToolBarButtonType.PushButton;
            item.ImagePath = m_rbRenderer.WebResourceManager.GetWebResourceUrl( EResourceFileType.Image, EResourceScope.Library, "icon_workweek.gif" );
            tbViewStripToolBar.Items.Add( item );
                            
            item = new ToolBarItem();
            item.Text = "Week";
            item.Pushed = (ScheduleType == ScheduleViewType.Week);
            SetViewStripItemSelectEvent(item, "Week");
            item.AppearanceMode = AppearanceMode.ImageText;
            item.ButtonType = ToolBarButtonType.PushButton;
            item.ImagePath = m_rbRenderer.WebResourceManager.GetWebResourceUrl( EResourceFileType.Image, EResourceScope.Library, "icon_week.gif" );
            tbViewStripToolBar.Items.Add( item );
            
            AddViewStripSeparator( tbViewStripToolBar );

            item = new ToolBarItem();
            SetViewStripItemSelectEvent(item, "Delete");
            item.AppearanceMode = AppearanceMode.Image;
            item.ImagePath = m_rbRenderer.WebResourceManager.GetWebResourceUrl( EResourceFileType.Image, EResourceScope.Library, "icon_delete.gif" );
            tbViewStripToolBar.Items.Add( item );

            AddViewStripSeparator( tbViewStripToolBar );

        }
        
        /// <summary>
        /// The client handler is the script object's method with the given name, for example Day
        /// called with the toolbar item as argument.
        /// </summary>
        private void SetViewStripItemSelectEvent(ToolBarItem tbiItem, string sClientEvent)
        {
            string sScriptObjectName = m_rbRenderer.ScriptManager.ScriptObjectName;
            tbiItem.ClientOnItemSelect = string.Format( "{0}.{1}(this)", sScriptObjectName, sClientEvent );
        }
        
        /// <summary>
        /// Separators use the Separator look registered in BuildViewStripToolBarClientData, which
        /// is added before any separator item.
        /// </summary>
        private void AddViewStripSeparator( ToolBar tbToollBar )
        {
            ToolBarItem tbiSeparator = new ToolBarItem();
            tbiSeparator.Look = "Separator";
            tbiSeparator.Text = " ";
            tbToollBar.Items.Add( tbiSeparator );
        }


        /// <summary>
        /// Defaults indexed by EViewStateKeys, one for each key from ImageFilesPath to AutoFormat
        /// in order; adding a key means adding its default at the same position.
        /// </summary>
        private static readonly object[] c_aoDefautValues = 
            new object[]
                {
                    "/Syncfusion_5_2_0_25/Resources/ToolsWeb/Images",
                    "/Syncfusion_5_2_0_25/Resources/ToolsWeb/Scripts",
                    "",
                    "None"
                };

        /// <summary>
        /// View state keys.
        /// </summary>
        private enum EViewStateKeys
        {            
            /// <summary>
            /// Min and Max bound the range; Max is one past the last real key, so it has no default
            /// in the table.
            /// </summary>
            Min = 0,
            ImageFilesPath = Min,
            ScriptFilesPath,				
            CustomCSS,
            AutoFormat,

            Max
        }

        /// <summary>
        /// GetItemAction turns these values into ItemAction by number, except CalendarDrag, which
        /// it maps explicitly.
        /// </summary>
        private enum AppointmentChangeAction
        {
            Resize = 0,
            Drag = 3,
            Delete = 4,
            CalendarDrag = 10
        }
        
        /// <summary>
        /// Position of navigation images.
        /// </summary>
        internal enum AppointmentImagePosition
        {
            HeaderLeft = 0,
            BottomRight = 1
        }

        /// <summary>
        /// Callback arguments starting with this prefix are refresh requests rather than schedule
        /// commands.
        /// </summary>
        private const string c_sCallbackRefreshEventArgPrefix = "refresh_";


        private ScheduleClientIDManager m_scimIDManager = null;
        /// <summary>
        /// Renderer for the current pass; created in pre-render or on demand, and set to null after
        /// rendering.
        /// </summary>
        private ScheduleRendererBase m_rbRenderer = null;

        private ScheduleCore m_scCore = null;
        private ScheduleResource		m_srDefaultResource = null;
        private ScheduleCategory		m_srDefaultCategory = null;

        private string m_sSplitterData = "";
        private string m_sCalendarData = "";

        /// <summary>
        /// Cache for GetRenderDays, valid while m_bNeedToUpdateRenderedDays is false.
        /// </summary>
        private DateTime[] m_dtRenderDays = null;

        /// <summary>
        /// Set by setters that change which days render and by a view-state restore; cleared when
        /// the days are rebuilt.
        /// </summary>
        private bool m_bNeedToUpdateRenderedDays = false;

        /// <summary>
        /// control elements.
        /// </summary>
        private ToolBar m_tbViewStripToolBar;
        private Syncfusion.Web.UI.WebControls.Tools.Calendar m_clCalendar;

        /// <summary>
        /// Staleness flags for the provider caches; set by UpdateProviderData, DataSource changes
        /// and appointment edits, and cleared when each list is refetched.
        /// </summary>
        private bool m_bNeedToUpdateAppointments = false;
        private bool m_bNeedToUpdateResources = false;
        private bool m_bNeedToUpdateCategories = false;

        private int m_nScrollTop = 0;
                
        private int m_nResourcesScrollLeft = 0;
        
        private int m_nContentScrollLeft = 0;

        /// <summary>
        /// Set only when a refresh callback is handled in this request.
        /// </summary>
        internal bool m_bIsCallbackInitiator = false;

        private Style m_stResourceRowStyle;
        private Style m_stHeaderResourceRowStyle;
        private Style m_stHeaderBarStyle;
        private Style m_stTopLeftIndentCellStyle;
        private Style m_stAllDayAppointmentRowStyle;


        /// <summary>
        /// True while the schedule uses the default provider it created itself.
        /// </summary>
        private bool m_bUseDefault = false;

        private ScheduleWebAppointment	m_appSelectedAppointment = null;

        private ScheduleWebAppointmentList m_arrDataProviderAppointments = null;
        private ScheduleWebResourceList m_arrDataProviderResources = null;
        private ScheduleCategoryCollection m_arrDataProviderCategories = null;

        ScheduleAutoFormatImpl m_schafAutoFormatImpl = null;

        #region Declarartion: Event Handlers

        public delegate void CheckVisibleDayEventHandler(object sender, CheckVisibleDayEventArgs e);
        public delegate void StartDateChangedEventHandler(object sender, StartDateChangedEventArgs e);
        public delegate void ResourceIndexChangedEventHandler(object sender, ResourceIndexChangedEventArgs e);
        public delegate void AppointmentClickedEventHandler(object sender, AppointmentEventArgs e);
        public delegate void ScheduleClickedEventHandler(object sender, ScheduleClickEventArgs e);
        #endregion
    }
}
