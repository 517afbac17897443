/*
 * Builds the server-side control tree for the schedule web control and attaches the data
 * attributes and handler strings that its client script reads. PreRender sets the visibility of
 * the view strip and calendar, registers scripts and images, builds the client script manager's
 * construction code, and registers that code as a startup script. Render pushes a root control
 * onto the rendering context's control stack and writes the root attributes. It then fills a
 * hidden root table through the abstract RenderSchedule hook. At run time it also adds hidden
 * postback fields, a hidden floating container that RenderAppointments fills, and a terminator
 * element. A ScheduleRenderingContext carries the current day, hour, resource and appointment
 * between the hooks and helpers, and pushes and pops on its stack are paired within each method.
 * Static arrays indexed by enum values map buttons, events and pane cells to images, class names,
 * ID suffixes and attribute setters.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using Syncfusion.Schedule;
using Syncfusion.Web.UI;
using Syncfusion.Web.UI.HTML;
using Syncfusion.Web.UI.WebControls.Tools.Common;

namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl
{
	/// <summary>
	/// Subclasses supply the four abstract hooks. Render calls RenderSchedule with the root table
	/// as the current control, and calls RenderAppointments with the floating container as the
	/// current control.
	/// </summary>
	internal abstract class ScheduleRendererBase : CommonRendererBase
	{
		#region internal context class
		/// <summary>
		/// Mutable cursor state shared by the render helpers. Callers set the fields a helper reads
		/// before calling it. For example, Appointment, Day and DayRenderIndex must be set before
		/// GetAppointmentClientBuildData, and Hour and Resolution before SetupContentCell.
		/// </summary>
		internal class ScheduleRenderingContext: RenderingContext
		{
			private ScheduleResource m_srCurrentResource = null;
			private ScheduleCategory m_catCurrentCategory = null;
			private ScheduleResourceList m_arrResources = null;
			/// <summary>
			/// Defaults to the current date and time. The day comparisons made through
			/// HasEqualYearMonthDay ignore the time part.
			/// </summary>
			private DateTime m_dtDay = DateTime.Now;
			private int m_nHour = 0;
			private int m_nResolution = 0;
			private int m_nRowIndex = 0;
			private int m_nCategoryIndex = 0;
			private int m_nResourceIndex = 0;
			private int m_nResourceRenderIndex = 0;
			private int m_nDayRenderIndex = 0;
			/// <summary>
			/// None and Min share the value 0, so a fresh context reports no render type.
			/// </summary>
			private ScheduleAppointmentRenderType m_eAppointmentRenderType = ScheduleAppointmentRenderType.None;
			private ScheduleAppointment m_appApointment = null;

			public ScheduleRenderingContext(Page page, WebResourceManager wrmWebResourceMgr): base(page, wrmWebResourceMgr)
			{
			}

            public ScheduleResource CurrentResource 
			{
				get
				{
					return m_srCurrentResource;
				}
				set
				{
					m_srCurrentResource = value;
				}
			}

            public ScheduleCategory CurrentCategory
			{
				get
				{
					return m_catCurrentCategory;
				}
				set
				{
					m_catCurrentCategory = value;
				}
			}

            public ScheduleResourceList Resources
			{
				get
				{
					return m_arrResources;
				}
				set
				{
					m_arrResources = value;
				}
			}

			public int Hour
			{
				get
				{
					return m_nHour;
				}
				set
				{
					m_nHour = value;
				}
			}

			public int RowIndex
			{
				get
				{
					return m_nRowIndex;
				}
				set
				{
					m_nRowIndex = value;
				}
			}

			public int CategoryIndex
			{
				get
				{
					return m_nCategoryIndex;
				}
				set
				{
					m_nCategoryIndex = value;
				}
			}

			public int Resolution
			{
				get
				{
					return m_nResolution;
				}
				set
				{
					m_nResolution = value;
				}
			}

			public int ResourceRenderIndex
			{
				get
				{
					return m_nResourceRenderIndex;
				}
				set
				{
					m_nResourceRenderIndex = value;
				}
			}

			public int ResourceIndex
			{
				get
				{
					return m_nResourceIndex;
				}
				set
				{
					m_nResourceIndex = value;
				}
			}

			public int DayRenderIndex
			{
				get
				{
					return m_nDayRenderIndex;
				}
				set
				{
					m_nDayRenderIndex = value;
				}
			}

			public DateTime Day
			{
				get
				{
					return m_dtDay;
				}
				set
				{
					m_dtDay = value;
				}
			}

			public ScheduleAppointment Appointment
			{
				get
				{
					return m_appApointment;
				}
				set
				{
					m_appApointment = value;
				}
			}

			internal ScheduleAppointmentRenderType AppointmentRenderType
			{
				get
				{
					return m_eAppointmentRenderType;
				}
				set
				{
					m_eAppointmentRenderType = value;
				}
			}

			/// <summary>
			/// Hides the base property with a typed view. The getter casts with as, so it yields
			/// null when the base holds an auto-format of another type. The setter stores the value
			/// into the base unchanged.
			/// </summary>
			public new ScheduleAutoFormatSettingBase CurrentAutoFormat
			{
				get
				{
					return base.CurrentAutoFormat as ScheduleAutoFormatSettingBase;
				}
				set
				{
					base.CurrentAutoFormat = value;				
				}
			}
		}

		#endregion
		#region enums, delegates and structs
		/// <summary>
		/// FNProcessRenderElement is the content callback that RenderAppointmentsOvalCorner runs
		/// inside the centre cell. FNProcessSetEventAttribute matches the HtmlGenericControlEx
		/// setters stored in c_arrEventDelegates.
		/// </summary>
		public delegate void FNProcessRenderElement(ScheduleRenderingContext srcContext);
		public delegate void FNProcessSetEventAttribute(System.Web.UI.Control control, string sHandler);
		/// <summary>
		/// The integer value of this type is written as the second field of the appointment build
		/// data. Changing the numbering therefore changes the emitted string.
		/// </summary>
		internal enum ScheduleAppointmentRenderType : int
		{
			Min	= 0,
			None	= 0,
			Start	= 1,
			Full	= 2,
			End		= 3,
			ConsistOf = 4,
			Recurrence = 5
		}

		/// <summary>
		/// Indexes c_arrButtonImages, c_arrButtonIdentificators and c_arrButtonsClassNames. Max
		/// equals their length of four, so the order of values must match the order of those
		/// arrays.
		/// </summary>
		protected enum ScheduleButtonType : int
		{
			Min			 = 0,
            PrevDay      = 0,
            NextDay		 = 1,
            PrevResource = 2,
            NextResource = 3,
			Max	= 4
		}

		/// <summary>
		/// Indexes c_arrEventHandlers and c_arrEventDelegates, which both hold eight entries in
		/// this order. Max is that count.
		/// </summary>
		protected enum EEventName : int
		{
			Min				  = 0,
			OnClick			  = 0,
			OnMouseDown		  = 1,
			OnMouseUp		  = 2,
			OnDblClick		  = 3,
			OnContextMenu	  = 4,
			OnMouseOver		  = 5,
			OnMouseOut		  = 6,
			OnScroll		  = 7,
			Max				  = 8
		}

		/// <summary>
		/// Indexes c_arrNonScrollElementClassName and c_arrNonScrollElementIDSufix, which both hold
		/// five entries in this order.
		/// </summary>
		protected enum RenderNonScrollElementType : int
		{
			Min					= 0,
			Day					= Min,
			Resource			= 1,
			AllDayAppointment   = 2,
			Time				= 3,
			Resolution			= 4,
			Max					= 5
		}

		/// <summary>
		/// Names the cells of the 3x3 appointment frame in row-major order.
		/// RenderAppointmentsOvalCorner derives a value as 3 * row + cell. For example, row 1, cell
		/// 1 gives 4, which is BorderCenter.
		/// </summary>
		protected enum EAppointmentBorder : int
		{
			Min					= 0,
			BorderTopLeft		= 0,
			BorderTopCenter		= 1,
			BorderTopRight		= 2,
			BorderLeft			= 3,
			BorderCenter		= 4,
			BorderRight			= 5,
			BorderBottomLeft	= 6,
			BorderBottomCenter	= 7,
			BorderBottomRight	= 8,
			Max					= 9
		}

		/// <summary>
		/// Default button images, used when no auto-format is active and the host gives no custom
		/// navigator URL for the button.
		/// </summary>
		private static readonly string[] c_arrButtonImages	= new string[] {
			/*EButtonType.PrevDay*/			"prevday.gif",
			/*EButtonType.NextDay*/			"nextday.gif",
			/*EButtonType.PrevResource*/	"prevresource.gif",
			/*EButtonType.NextResource*/	"nextresource.gif"};

		/// <summary>
		/// The first four entries repeat the button images, and five more follow. RegisterResources
		/// registers the whole list at run time, and StoreDesignTimeImages registers it at design
		/// time. GetImageFileName returns one of these names.
		/// </summary>
		private static readonly string[] c_arrCommonBuldingImages = new string[] {
			/*EButtonType.PrevDay*/			"prevday.gif",
			/*EButtonType.NextDay*/			"nextday.gif",
			/*EButtonType.PrevResource*/	"prevresource.gif",
			/*EButtonType.NextResource*/	"nextresource.gif",
			/*Alert img*/					"reminder.gif",
			/*Recurrence img*/				"recurrence.gif",
			/*Occurence img*/				"occurrence.gif",
			/*Minus Occurence image*/		"minus.gif",
			/*Plus Occurence image*/		"plus.gif"};

		// indexed by EButtonType
		private static readonly string[] c_arrButtonIdentificators = new string[] {
			/*EButtonType.PrevDay*/			"PrevDay",
			/*EButtonType.NextDay*/			"NextDay",
			/*EButtonType.PrevResource*/	"PrevResource",
			/*EButtonType.NextResource*/	"NextResource"};

		/// <summary>
		/// Both day buttons share one class and both resource buttons share another. Empty
		/// navigator slots use the same class for their spacer.
		/// </summary>
		private static readonly string[] c_arrButtonsClassNames = new string[] {
			/*EButtonType.PrevDay*/			"NavigatorDayButton",
			/*EButtonType.NextDay*/			"NavigatorDayButton",
			/*EButtonType.PrevResource*/	"NavigatorResourceButton",
			/*EButtonType.NextResource*/	"NavigatorResourceButton"};

		/// <summary>
		/// Handler suffixes. SetEventHandler prefixes each one with the client script object name;
		/// for a name such as sch1, OnClick becomes "sch1.OnClick(this, event)".
		/// </summary>
		private static readonly string[] c_arrEventHandlers	= new string[] {
			/*EEventName.OnClick*/			c_sEventHandlerDefault_OnClick,
			/*EEventName.OnMouseDown*/		c_sEventHandlerDefault_OnMouseDown,
			/*EEventName.OnMouseUp*/		c_sEventHandlerDefault_OnMouseUp,
			/*EEventName.OnDblClick*/		c_sEventHandlerDefault_OnDblClick,
			/*EEventName.OnContextMenu*/	c_sEventHandlerDefault_OnContextMenu,
			/*EEventName.OnMouseOver*/		c_sEventHandlerDefault_OnMouseOver,
			/*EEventName.OnMouseOut*/		c_sEventHandlerDefault_OnMouseOut,
			/*EEventName.OnScroll*/			c_sEventHandlerDefault_OnScroll};

		/// <summary>
		/// Setters that write the handler string into the matching DOM event attribute. The entry
		/// chosen for an event must sit at the same index as its suffix in c_arrEventHandlers.
		/// </summary>
		private static readonly FNProcessSetEventAttribute[] c_arrEventDelegates = new FNProcessSetEventAttribute[] {
			/*EEventName.OnClick*/			new FNProcessSetEventAttribute(HtmlGenericControlEx.SetOnClick),
			/*EEventName.OnMouseDown*/		new FNProcessSetEventAttribute(HtmlGenericControlEx.SetOnMouseDown),
			/*EEventName.OnMouseUp*/		new FNProcessSetEventAttribute(HtmlGenericControlEx.SetOnMouseUp),
			/*EEventName.OnDblClick*/		new FNProcessSetEventAttribute(HtmlGenericControlEx.SetOnDblClick),
			/*EEventName.OnContextMenu*/	new FNProcessSetEventAttribute(HtmlGenericControlEx.SetOnContextMenu),
			/*EEventName.OnMouseOver*/		new FNProcessSetEventAttribute(HtmlGenericControlEx.SetOnMouseOver),
			/*EEventName.OnMouseOut*/		new FNProcessSetEventAttribute(HtmlGenericControlEx.SetOnMouseOut),
			/*EEventName.OnScroll*/			new FNProcessSetEventAttribute(HtmlGenericControlEx.SetOnScroll)};

		/// <summary>
		/// Class names for the 1px hidden pane cells added by RenderNonScrollUpElement.
		/// </summary>
		private static readonly string[] c_arrNonScrollElementClassName = new string[] {
			/*ENonScrollElementType.DateCell*/			    c_sClassName_HeaderNonDayCell,
			/*ENonScrollElementType.CategoryCell*/			c_sClassName_HeaderNonResourceCell,
			/*ENonScrollElementType.AllDayCell*/			c_sClassName_HeaderNonAllDayAppCell,
			/*ENonScrollElementType.HeaderNonTimeCell*/		c_sClassName_HeaderNonTimeCell,
			/*ENonScrollElementType.HeaderNonResolutionCell*/c_sClassName_HeaderNonResolutionCell};

		/// <summary>
		/// Appended to the host control's ID to form the pane cell ID. For example, a host with ID
		/// Schedule1 and type Time gives "Schedule1_TimeEnd".
		/// </summary>
		private static readonly string[] c_arrNonScrollElementIDSufix = new string[] {
			/*ENonScrollElementType.DateCell*/			    "_DayEnd",
			/*ENonScrollElementType.CategoryCell*/			"_ResEnd",
			/*ENonScrollElementType.AllDayCell*/			"_AllAppEnd",
			/*ENonScrollElementType.HeaderNonTimeCell*/		"_TimeEnd",
			/*ENonScrollElementType.HeaderNonResolutionCell*/"_ResolutionEnd"};
		
		#endregion
		#region server attribute name consts
		private const string c_sClientDOMAttribute_ItemIdx			 = "ItemIdx";

		private const string c_sClientDOMAttribute_IsLeftRightImg	 = "IsCloseImg";
		#endregion
		#region client attribute name consts
		/// <summary>
		/// Carries the script object name on the root container. SetupRootElementAttribute writes
		/// this attribute at run time only.
		/// </summary>
		private const string c_sClientDataAttribute_ClientObjectID			 = "ClientObjID";
		/// <summary>
		/// Written by SetupClientDataInternal. The resolution value is the number of time slots per
		/// hour from GetResolutions, not the interval length.
		/// </summary>
		private const string c_sClientDataAttribute_ClientResolution		= "m_nResolution";
		private const string c_sClientDataAttribute_ClientStartHour			= "m_nStartHour";
		private const string c_sClientDataAttribute_ClientEndHour			= "m_nEndHour";
		private const string c_sClientDataAttribute_ClientSupportGradient	= "m_bSupportGradient";
		private const string c_sClientDataAttribute_ClientCalendarPosition	= "m_nCalPos";
		/// <summary>
		/// Written only when the schedule type is not InvoiceScheduler. A missing attribute
		/// therefore stands for that type.
		/// </summary>
		private const string c_sClientDataAttribute_ClientScheduleType	    = "m_nSchType";
        
		private const string c_sClientDataAttribute_ClientAppStartHour		= "m_nAppStartHour";
		private const string c_sClientDataAttribute_ClientAppEndHour		= "m_nAppEndHour";
        private const string c_sClientDataAttribute_ClientAppResourceIdx    = "m_nAppResourceIdx";
		private const string c_sClientDataAttribute_ClientAppResolutionStartIdx = "m_nAppResolutionStartIdx";
		private const string c_sClientDataAttribute_ClientAppResolutionEndIdx		= "m_nAppResolutionEndIdx";

		private const string c_sClientDataAttribute_ClientAppResolutionPaddingTop		= "m_nAppPaddTop";
		private const string c_sClientDataAttribute_ClientAppResolutionPaddingBottom	= "m_nAppPaddBottom";

		private const string c_sClientDataAttribute_ClientAppStartMinutes	= "m_nAppStartMin";
		private const string c_sClientDataAttribute_ClientAppEndMinutes		= "m_nAppEndMin";

		/// <summary>
		/// Both postback flags are written as "true" only when enabled. When disabled, the
		/// attribute is absent rather than "false".
		/// </summary>
		private const string c_sClientDataAttribute_AutoPostBackOnClick		= "PostOnClick";
		private const string c_sClientDataAttribute_AutoPostBackOnScheduleClick		= "PostOnCellClick";

		/// <summary>
		/// These attributes carry the host's client-side handler strings and are written only when
		/// the string is non-empty.
		/// </summary>
		private const string c_sClientCEVAttribute_ClientOnSchClick			= "ClientOnSchClick";
		private const string c_sClientCEVAttribute_ClientOnAppClick			= "ClientOnAppClick";
		private const string c_sClientCEVAttribute_ClientOnAllDayAppClick	= "ClientOnAllDayAppClick";

		private const string c_sClientCEVAttribute_ClientOnDragStart		= "ClientOnDragStart";
		private const string c_sClientCEVAttribute_ClientOnDrag				= "ClientOnDrag";
		private const string c_sClientCEVAttribute_ClientOnDrop				= "ClientOnDrop";

		private const string c_sClientCEVAttribute_ClientOnResizeStart		= "ClientOnResizeStart";
		private const string c_sClientCEVAttribute_ClientOnResize			= "ClientOnResize";
		private const string c_sClientCEVAttribute_ClientOnResizeEnd		= "ClientOnResizeEnd";

		private const string c_sClientCEVAttribute_AutoPostBackOnNodeSelect	= "PostBackOnSelect";

		#endregion
		#region event handler +
		private const string c_sEventHandlerDefault_OnMouseOver			 = ".OnMouseOver(this, event)";
		private const string c_sEventHandlerDefault_OnMouseOut			 = ".OnMouseOut(this, event)";
		private const string c_sEventHandlerDefault_OnMouseMove			 = ".OnMouseMove(this, event)";
		private const string c_sEventHandlerDefault_OnMouseDown			 = ".OnMouseDown(this, event)";
		private const string c_sEventHandlerDefault_OnMouseUp			 = ".OnMouseUp(this, event)";
		private const string c_sEventHandlerDefault_OnClick				 = ".OnClick(this, event)";
		private const string c_sEventHandlerDefault_OnDblClick			 = ".OnDblClick(this, event)";
		private const string c_sEventHandlerDefault_OnContextMenu		 = ".OnContextMenu(this, event)";
		private const string c_sEventHandlerDefault_OnScroll			 = ".OnScroll(this, event)";
		#endregion
		#region class names+
		/// <summary>
		/// Root table classes chosen by view mode. An active auto-format replaces them with its own
		/// root class.
		/// </summary>
		private const string c_sClassName_RootContainer						= "schRoot_Default";
		private const string c_sClassName_RootContainer_Horizontal			= "schRootHor_Default";
		private string c_sClassName_Appointment								= "Appointment";
		private const string c_sClassName_HeaderDayCell						= "HeaderDayCell";
		/// <summary>
		/// Used for the header cell of today's date, but only when the view supports the now
		/// indicator.
		/// </summary>
		private const string c_sClassName_HeaderToDayCell					= "HeaderToDayCell";
		private const string c_sClassName_HeaderNonResourceCell					= "HeaderNonResourceCell";
		private const string c_sClassName_HeaderNonDayCell						= "HeaderNonDayCell";
		private const string c_sClassName_HeaderNonAllDayAppCell			= "HeaderNonAllDayAppointmentCell";
		private const string c_sClassName_HeaderNonTimeCell					= "HeaderNonTimeCell";
		private const string c_sClassName_HeaderNonResolutionCell			= "HeaderNonResolutionCell";
		
		private string c_sClassName_AppointmentText							= "AppointmentText";
		private string c_sClassName_AppointmentOvalContent					= "AppointmentOvalContent";
		#endregion
		#region image file names
		private const string c_sClientDataAttribute_ClientAppStartTime		= "ClientStartTime";
		private const string c_sClientDataAttribute_ClientAppEndTime		= "ClientEndTime";

		private const string c_sClientDataAttribute_ClientAppResourceName	= "ClientAppResourceName";
		private const string c_sClientDataAttribute_ClientAppResourceID		= "ClientAppResourceID";
		/// <summary>
		/// Subject and location are copied onto the appointment container as given, without HTML
		/// encoding, in SetupAppointmentClientData.
		/// </summary>
		private const string c_sClientDataAttribute_ClientAppSubject		= "ClientAppSubject";
		private const string c_sClientDataAttribute_ClientAppLocation		= "ClientAppLocation";

		protected const int c_nAppointmentBorderResizeWidth		= 3;
		#endregion

		#region private fields
		private  ScheduleClientScriptManager		m_csmScriptManager = null;
		private	ScheduleWebResourceManager			m_shWebResourceManager = null;
		private PreRenderingContext					m_prcRenderingContext = null;
		private ScheduleRenderingContext			m_rcRenderingContext = null;
		/// <summary>
		/// Appointments sorted by start date. BuildOrderedAppointments fills this once per renderer
		/// instance and returns the same list afterwards.
		/// </summary>
		private ArrayList							m_arrOrderedAppointments = null;
		#endregion

		#region abstract members
		/// <summary>
		/// Render calls only RenderSchedule and RenderAppointments here. The other two hooks are
		/// for subclasses to call from their own rendering.
		/// </summary>
		protected abstract void RenderSchedule(ScheduleRenderingContext rcContext);
		protected abstract void RenderHeader(ScheduleRenderingContext rcContext);
		protected abstract void RenderAppointments(ScheduleRenderingContext rcContext);
		protected abstract ScheduleAppointmentRenderType GetRenderedAppointmentType(ScheduleRenderingContext rcContext);
		#endregion

		#region ctor and props

		/// <summary>
		/// The web resource manager is created before both contexts, because each context is built
		/// with the WebResourceManager property. The rendering context copies the host's current
		/// auto-format; the as cast leaves it null if that format is not a schedule auto-format.
		/// The host refreshes its provider data last, before any rendering starts.
		/// </summary>
		public ScheduleRendererBase(Schedule wndHostControl) : base(wndHostControl)
		{
			m_csmScriptManager = new ScheduleClientScriptManager(wndHostControl, wndHostControl.ClientObjectId, wndHostControl.ViewMode);
			m_shWebResourceManager = new ScheduleWebResourceManager(wndHostControl);
			m_rcRenderingContext = new ScheduleRenderingContext(HostControl.Page, WebResourceManager);
			if (HostControl != null)
				m_rcRenderingContext.CurrentAutoFormat = ((IAutoFormat)HostControl).GetCurrentAutoFormat() as ScheduleAutoFormatSettingBase;
			m_prcRenderingContext = new PreRenderingContext(HostControl.Page, WebResourceManager);
			wndHostControl.UpdateProviderData();
		}
		/// <summary>
		/// Client ID source for the root table, floating container, terminator and hidden fields.
		/// It belongs to the host, so the IDs match the host's naming.
		/// </summary>
		protected ScheduleClientIDManager IDManager
		{
			get
			{
				return HostControl.IDManager;
			}
		}
		
		public ScheduleClientScriptManager ScriptManager
		{ 
			get
			{
				return m_csmScriptManager;
			}
		}
		
		public ScheduleWebResourceManager WebResourceManager
		{ 
			get
			{
				return m_shWebResourceManager;
			}
		}
		
		/// <summary>
		/// The base host cast with as. It is null if the host is not a Schedule.
		/// </summary>
		public Schedule HostControl
		{
			get
			{
				return base.HostControl as Schedule;
			}
		}

		internal PreRenderingContext PreRenderContext
		{ 
			get
			{
				return m_prcRenderingContext;
			}
		}

		internal ScheduleRenderingContext RenderContext
		{ 
			get
			{
				return m_rcRenderingContext;
			}
		}

		/// <summary>
		/// The stylesheet name passed to RenderStylesIntoControl in Render. Subclasses may override
		/// it to supply another default.
		/// </summary>
		public virtual string DefaultCCSLink
		{
			get
			{
				return "sch_default.css";
			}
		}
		#endregion
		#region public interface
		/// <summary>
		/// The order matters. Resources are registered first, then
		/// BuildScriptManagerConstructionCode fills ScriptManager.ControlConstructionCode, and only
		/// then is that code registered. The startup script key is generated from the host's
		/// ClientID.
		/// </summary>
		public override void PreRender(PreRenderingContext prcContext)
		{
			ShowHideViewStrip(HostControl.ViewStrip);
			ShowHideCalendar(HostControl.CalendarPosition != ScheduleCalendarPosition.None);

			RegisterResources(prcContext);
			BuildScriptManagerConstructionCode();
			prcContext.WebResources.RegisterStartupScript(HostControl, Syncfusion.Web.UI.WebControls.Tools.Common.WebResourceManager.GenerateKeyUniqueID(HostControl.ClientID), ScriptManager.ControlConstructionCode);			
		}

		/// <summary>
		/// Callers must pass a ScheduleRenderingContext. The as cast yields null for any other
		/// context, and every later step uses that context.
		/// </summary>
		public override void Render(RenderingContext rcContextBase)
		{
			ScheduleClientIDManager idmIDManager = IDManager;
			ScheduleRenderingContext rcContext = rcContextBase as ScheduleRenderingContext;
			Page pCurrentPage = HostControl.Page;
			// In ASP.NET, VerifyRenderingInServerForm throws if the control is not inside a
			// server-side form, so rendering stops early in that case.
			if (pCurrentPage != null)
				pCurrentPage.VerifyRenderingInServerForm(HostControl);
			if (Utilities.IsDesignTime())
			{
				// reset designtime html
				HostControl.Controls.Clear();
				// build design time data
				HostControl.SetupChildControlsServerData();
			}

			StoreDesignTimeImages(rcContext);

			// At design time the root is a new div added under the host. At run time the host
			// itself is the root. Later steps add children to whichever of these is pushed here.
			System.Web.UI.Control ctlrRootControl = SetRootControl(rcContext);
			rcContext.PushCurrentControl(ctlrRootControl);

			// With an active auto-format, the host's own CssClass is cleared before rendering.
			if (UseAutoFormat && !Utilities.IsStringEmpty(HostControl.CssClass))
				HostControl.CssClass = "";

			SetupRootElementAttribute(rcContext);

			RenderRootElement(rcContext);

			
			// At run time only, the hidden postback fields go into the root. The floating
			// container starts hidden with display none. Pushing the container makes
			// RenderAppointments add every appointment element inside it.
			if (!Utilities.IsDesignTime())
			{
                RenderPostBackData(rcContext);

                // create the div element that Floating appointment move to.
                Syncfusion.Web.UI.HTML.HtmlBlockElement divFloating = new HtmlBlockElement();
                ctlrRootControl.Controls.Add(divFloating);
                divFloating.ID = idmIDManager.GetFloatingContID();
                divFloating.SetStyle(Syncfusion.SyncfusionCssStyles.DisplayStyle, "none");
				rcContext.PushCurrentControl(divFloating);
                
                RenderAppointments(rcContext);
				rcContext.PopCurrentControl();
			}

			if (!Utilities.IsDesignTime())
			{
				// Terminator need for transparent fixed panes
				HtmlControl ctlrTerminator = new HtmlInlineElement();
				ctlrTerminator.ID = idmIDManager.GetTerminatorID(false);
				HostControl.Controls.Add(ctlrTerminator);
			}

			// Styles are rendered before the final pop. That pop removes the root control pushed
			// at the start of Render.
			RenderStylesIntoControl(rcContext, HostControl.CustomCSS, DefaultCCSLink);
			rcContext.PopCurrentControl();
		}
		#endregion
		#region Render
		/// <summary>
		/// Builds the root table and lets the subclass fill it. At run time the table is emitted
		/// with display none. The class is chosen by view mode, unless an auto-format supplies its
		/// own root class. The table is pushed so RenderSchedule adds its rows to it.
		/// </summary>
		private void RenderRootElement(ScheduleRenderingContext rcContext)
		{
			HtmlTableEx htTable = new HtmlTableEx();
			if (!Utilities.IsDesignTime())
				htTable.SetStyle(Syncfusion.SyncfusionCssStyles.DisplayStyle, "none");

			ScheduleClientIDManager idmIDManager = IDManager;
			htTable.ID = idmIDManager.GetRootTableID(false);

			string sRootTableClassName = HostControl.ViewMode == ScheduleViewMode.Vertical ? c_sClassName_RootContainer : c_sClassName_RootContainer_Horizontal;
			if (UseAutoFormat)
			{
				ScheduleAutoFormatSettingBase asRndAutoFormat = rcContext.CurrentAutoFormat as ScheduleAutoFormatSettingBase;
				sRootTableClassName	= asRndAutoFormat.ControlRootCssClass;
			}

			htTable.SetClassName(sRootTableClassName);
			if (!HostControl.BackColor.IsEmpty)
				htTable.SetStyle(Syncfusion.SyncfusionCssStyles.BackgroundColor, ColorTranslator.ToHtml(HostControl.BackColor));


			SetWidth100Percent(htTable);
			SetHeight100Percent(htTable);
			rcContext.CurrentControl.Controls.Add(htTable);
			rcContext.PushCurrentControl(htTable);
			RenderSchedule(rcContext);
			rcContext.PopCurrentControl();
		}

		/// <summary>
		/// Only the vertical view supports the now indicator. RenderHeaderBar uses this to decide
		/// whether today's header cell gets the today class.
		/// </summary>
		protected virtual bool GetIsSupportedNowIndicator()
		{
			bool bSupported = HostControl.ViewMode == ScheduleViewMode.Vertical;
			return bSupported;
		}

        /// <summary>
        /// Virtual so subclasses can change how the view strip toolbar is shown. PreRender passes
        /// the host's ViewStrip flag.
        /// </summary>
        protected internal virtual void ShowHideViewStrip(bool bShow)
        {
            HostControl.ViewStripToolBar.Visible = bShow;
		}

		/// <summary>
		/// PreRender passes true whenever CalendarPosition is anything other than None.
		/// </summary>
		protected internal virtual void ShowHideCalendar(bool bShow)
        {
			HostControl.Calendar.Visible = bShow;
		}
		/// <summary>
		/// Returns a fresh div added under the host at design time, or the host itself at run time.
		/// </summary>
		private System.Web.UI.Control SetRootControl(ScheduleRenderingContext rcContext)
		{
			System.Web.UI.Control ctlrRoot = null;
			if (Utilities.IsDesignTime())
			{
				HtmlControl ctlrTmpBlock = new HtmlBlockElement();
				HostControl.Controls.Add(ctlrTmpBlock);
				ctlrRoot = ctlrTmpBlock;
			}
			else
				ctlrRoot = HostControl;
			return ctlrRoot;
		}

		/// <summary>
		/// The schedule is client-only exactly when view state is disabled.
		/// BuildScriptManagerConstructionCode copies this flag into the script manager.
		/// </summary>
		internal bool GetIsClientOnly()
		{
			bool bClientOnly = !HostControl.EnableViewState;
			return bClientOnly;
		}

		/// <summary>
		/// True when no custom CSS is configured on the host.
		/// </summary>
		internal bool UseDefaultCSS
		{
			get
			{
				bool bUse = Utilities.IsStringEmpty(HostControl.CustomCSS);
				return bUse;
			}
		}
		/// <summary>
		/// Blocks text selection by making onselectstart return false, and adds a custom attribute
		/// to the same element.
		/// </summary>
		protected void SetUnselectableAttribute(System.Web.UI.Control ctrl)
		{
			ctrl.SetOnSelectStart("return false;");
			ctrl.SetCustomAttribute("unselecttable", "on");
		}

		/// <summary>
		/// Writes onto the current control, which Render has just set to the root container. At
		/// design time nothing is written. Optional handlers and flags are written only when set,
		/// so the client sees an absent attribute rather than an empty value.
		/// </summary>
		private void SetupRootElementAttribute(ScheduleRenderingContext rcContext)
		{
			System.Web.UI.Control ctlrRootContainer = rcContext.CurrentControl;
			if (!Utilities.IsDesignTime())
			{
				string sObjName = ScriptManager.ScriptObjectName;
				ctlrRootContainer.SetCustomAttribute(c_sClientDataAttribute_ClientObjectID, sObjName);
				ctlrRootContainer.SetCustomAttribute("onselectstart", "return false;");
				if (HostControl.AutoPostBackOnAppointmentClick)
					ctlrRootContainer.SetCustomAttribute(c_sClientDataAttribute_AutoPostBackOnClick, "true");

				if (HostControl.AutoPostBackOnScheduleClick)
					ctlrRootContainer.SetCustomAttribute(c_sClientDataAttribute_AutoPostBackOnScheduleClick, "true");

				if (!Utilities.IsStringEmpty(HostControl.ClientSideOnScheduleClick))
					ctlrRootContainer.SetCustomAttribute(c_sClientCEVAttribute_ClientOnSchClick, HostControl.ClientSideOnScheduleClick);

				if (!Utilities.IsStringEmpty(HostControl.ClientSideOnAppointmentClick))
					ctlrRootContainer.SetCustomAttribute(c_sClientCEVAttribute_ClientOnAppClick, HostControl.ClientSideOnAppointmentClick);

				if (!Utilities.IsStringEmpty(HostControl.ClientSideOnAllDayAppointmentClick))
					ctlrRootContainer.SetCustomAttribute(c_sClientCEVAttribute_ClientOnAllDayAppClick, HostControl.ClientSideOnAllDayAppointmentClick);

				if (!Utilities.IsStringEmpty(HostControl.ClientSideOnAppointmentDragStart))
					ctlrRootContainer.SetCustomAttribute(c_sClientCEVAttribute_ClientOnDragStart, HostControl.ClientSideOnAppointmentDragStart);

				if (!Utilities.IsStringEmpty(HostControl.ClientSideOnAppointmentDragging))
					ctlrRootContainer.SetCustomAttribute(c_sClientCEVAttribute_ClientOnDrag, HostControl.ClientSideOnAppointmentDragging);

				if (!Utilities.IsStringEmpty(HostControl.ClientSideOnAppointmentDrop))
					ctlrRootContainer.SetCustomAttribute(c_sClientCEVAttribute_ClientOnDrop, HostControl.ClientSideOnAppointmentDrop);

				if (!Utilities.IsStringEmpty(HostControl.ClientSideOnAppointmentResizeStart))
					ctlrRootContainer.SetCustomAttribute(c_sClientCEVAttribute_ClientOnResizeStart, HostControl.ClientSideOnAppointmentResizeStart);

				if (!Utilities.IsStringEmpty(HostControl.ClientSideOnAppointmentResizing))
					ctlrRootContainer.SetCustomAttribute(c_sClientCEVAttribute_ClientOnResize, HostControl.ClientSideOnAppointmentResizing);

				if (!Utilities.IsStringEmpty(HostControl.ClientSideOnAppointmentResizeEnd))
					ctlrRootContainer.SetCustomAttribute(c_sClientCEVAttribute_ClientOnResizeEnd, HostControl.ClientSideOnAppointmentResizeEnd);
                if (HostControl.ScheduleType != ScheduleType.InvoiceScheduler)
                    ctlrRootContainer.SetCustomAttribute(c_sClientDataAttribute_ClientScheduleType, Utilities.ToString((int) HostControl.ScheduleType));
			}
		}

		#region RenderHeader
		/// <summary>
		/// Expects the current control to be an HtmlTable and appends one header row to it. The row
		/// gets one cell per day from GetRenderDays(StartDate). Each cell spans the rendered
		/// resources when there is more than one. After the day cells, a hidden Day pane cell is
		/// appended to the row. Nothing is rendered when ShowHeaderBar is false.
		/// </summary>
		protected virtual void RenderHeaderBar(ScheduleRenderingContext rcContext)
		{
			if (!HostControl.ShowHeaderBar)
				return;

			HtmlTable ctlrRoot = rcContext.CurrentControl as HtmlTable;

			HtmlTableRow ctlrRow = new HtmlTableRow();
			ctlrRoot.Rows.Add(ctlrRow);
			rcContext.PushCurrentControl(ctlrRow);
			DateTime[] arrDays = HostControl.GetRenderDays(HostControl.StartDate);
			int nDays = arrDays.Length;

			string sAlign = "";
			// The enum name is lowercased for CSS, so Middle becomes "middle". NotSet leaves
			// sAlign empty, and the vertical-align style is then skipped.
			if (HostControl.HeaderBarVerticalAlign != System.Web.UI.WebControls.VerticalAlign.NotSet)
				sAlign = HostControl.HeaderBarVerticalAlign.ToString().ToLower();

			for (int i = 0; i < nDays; i++)
			{
				rcContext.Day = arrDays[i];
				HtmlTableCell ctlrDateCell = new HtmlTableCell();
				ctlrRow.Cells.Add(ctlrDateCell);
				// Apply renderContext styles
				ApplyHTMLControlStyle(ctlrDateCell, HostControl.HeaderBarStyle);
				// add date item

				string sHeaderText = Utilities.IsStringEmpty(HostControl.HeaderFormatString) ? rcContext.Day.ToLongDateString() : rcContext.Day.ToString(HostControl.HeaderFormatString);
				

				// construct header navigator
				if  (HostControl.ShowNavigator)
				{
					HtmlTableEx tblHeaderTable = new HtmlTableEx();
					HtmlTableRow ctlrNavigatorRow = new HtmlTableRow();
					HtmlTableCell ctlrNavigatorCell = new HtmlTableCell();
					ctlrDateCell.Controls.Add(tblHeaderTable);
					tblHeaderTable.Rows.Add(ctlrNavigatorRow);
					SetWidth100Percent(tblHeaderTable);
					SetWidth100Percent(ctlrNavigatorCell);
					ctlrNavigatorCell.SetStyleTextAlignment(HostControl.HorizontalAlign);
					if (!Utilities.IsStringEmpty(sAlign))
						ctlrNavigatorCell.SetStyle(SyncfusionCssStyles.VerticalAlignStyle, sAlign);
					ctlrNavigatorCell.InnerHtml = sHeaderText;

					// FF apply header ctlrNavigatorCell styles
					if (NeedToSetFontStyleIntoChild())
						ApplyHTMLControlFontStyle(ctlrNavigatorCell, HostControl.HeaderBarStyle);

					// With HeaderLeftRight, only the first and last day get navigator slots. The
					// button cells are placed on either side of the text cell because the text
					// cell is added between the two calls. For 3 days: on day 0, PrevDay is a real
					// button and NextDay an empty slot; on day 2 it is the reverse. With a single
					// day, both buttons are real.
					if (HostControl.DayNavigatorPosition == NavigatorPosition.HeaderLeftRight && 
					   (i == 0 || i == nDays - 1))
					{
						rcContext.PushCurrentControl(ctlrNavigatorRow);
						// PrevDay is disabled only on the first day when that day equals the
						// host's real minimum date. NextDay is disabled only on the last day when
						// it equals the real maximum date.
						bool bDisabled = i == 0 && rcContext.Day == HostControl.GetRealMinDate();
						RenderNavidateButton(rcContext, ScheduleButtonType.PrevDay, i != 0, !bDisabled);
						rcContext.PopCurrentControl();
						ctlrNavigatorRow.Cells.Add(ctlrNavigatorCell);
						rcContext.PushCurrentControl(ctlrNavigatorRow);
						bDisabled = (i == nDays - 1 && rcContext.Day == HostControl.GetRealMaxDate());
						RenderNavidateButton(rcContext, ScheduleButtonType.NextDay, i != nDays - 1, !bDisabled);
						rcContext.PopCurrentControl();
					}
					else
						ctlrNavigatorRow.Cells.Add(ctlrNavigatorCell);
				}
				else    // without navigator
				{
					ctlrDateCell.InnerHtml = sHeaderText;
					ctlrDateCell.SetStyleTextAlignment(HostControl.HorizontalAlign);
				}
				// Each day column covers all rendered resources. With 3 resources, every date cell
				// gets colspan 3. For 1 resource, no colspan is written.
				int nColSpan = HostControl.GetRenderResourcesCount();
				if (nColSpan > 1)
					ctlrDateCell.SetCustomAttribute("colspan", nColSpan);
				// calculate class name of header cell
				string sClassName = HasEqualYearMonthDay(rcContext.Day, DateTime.Today) && GetIsSupportedNowIndicator()
					? c_sClassName_HeaderToDayCell : c_sClassName_HeaderDayCell;
				if (!UseAutoFormat)
				{
					Style wsStyle = HostControl.HeaderBarStyle;
					if (!Utilities.IsStringEmpty(wsStyle.CssClass))
						sClassName = wsStyle.CssClass;
				}
				ctlrDateCell.SetClassName(sClassName);
				if (!Utilities.IsStringEmpty(sAlign))
					ctlrDateCell.SetStyle(SyncfusionCssStyles.VerticalAlignStyle, sAlign);
			}
			RenderNonScrollUpElement(rcContext, RenderNonScrollElementType.Day);
			rcContext.PopCurrentControl();
		}

		/// <summary>
		/// If the current control is a cell, that cell is used. Otherwise the current control must
		/// be a row, and a new cell is appended to it. An empty slot normally leaves the cell
		/// empty. With Center alignment, the slot instead gets a 1px-font spacer div carrying the
		/// button's class.
		/// </summary>
		protected virtual void RenderNavidateButton(ScheduleRenderingContext rcContext, ScheduleButtonType eButtonType, bool bEmpty, bool bEnabled)
		{
			HtmlTableCell ctlrCell = rcContext.CurrentControl as HtmlTableCell;
			if (ctlrCell == null)
			{
				HtmlTableRow ctlrRow = rcContext.CurrentControl as HtmlTableRow;
				ctlrCell = new HtmlTableCell();
				ctlrRow.Cells.Add(ctlrCell);
			}
			if (bEmpty)
			{
				if (HostControl.HorizontalAlign == TextAlign.Center)
				{
					System.Web.UI.HtmlControls.HtmlGenericControl ctlrBlock = new  HtmlBlockElement();
					ctlrCell.Controls.Add(ctlrBlock);
					ctlrBlock.SetClassName(c_arrButtonsClassNames[(int)eButtonType]);
					ctlrBlock.InnerHtml =  "&nbsp;";
					ctlrBlock.SetStyle(SyncfusionCssStyles.FontSizeStyle, "1px");
				}
				return;
			}

			System.Web.UI.HtmlControls.HtmlButton ctlrButton = BuildButtonWithImage(eButtonType, bEnabled);
			ctlrCell.Controls.Add(ctlrButton);
		}
		
		/// <summary>
		/// The image source is picked in this order: the auto-format's resource path for the button
		/// type; for day buttons, the host's custom navigator URL; otherwise the default image in
		/// c_arrButtonImages. Resource buttons have no host URL override. The m_ident attribute
		/// carries the button identifier from c_arrButtonIdentificators.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlButton BuildButtonWithImage(ScheduleButtonType eButtonType,
			bool bEnabled)
		{
			System.Web.UI.HtmlControls.HtmlButton ctlrButton = new HtmlButton();
			ctlrButton.SetCustomAttribute("hideFocus", "true");

			this.SetEventHandler(ctlrButton, EEventName.OnClick);

			ctlrButton.SetClassName(c_arrButtonsClassNames[(int)eButtonType]);
			ctlrButton.SetCustomAttribute("m_ident", c_arrButtonIdentificators[(int)eButtonType]);

			System.Web.UI.HtmlControls.HtmlImage ctlrImage = new HtmlImage();

			string sFileName = "";
			#region setup img src
			if (UseAutoFormat)
			{
				ScheduleAutoFormatSettingBase asRndAutoFormat = HostControl.OwnAutoFormatImpl.CurrentAutoFormat as ScheduleAutoFormatSettingBase;
				switch ((int)eButtonType)
				{
					case (int)ScheduleButtonType.NextDay:
						sFileName = asRndAutoFormat.NextDayImgResourcePath;
						break;
					case (int)ScheduleButtonType.PrevDay:
						sFileName = asRndAutoFormat.PreviousDayImgResourcePath;
						break;
					case (int)ScheduleButtonType.NextResource:
						sFileName = asRndAutoFormat.NextResourceImgResourcePath;
						break;
					case (int)ScheduleButtonType.PrevResource:
						sFileName = asRndAutoFormat.PreviousResourceImgResourcePath;
						break;
				}
				ctlrImage.Src = WebResourceManager.GetWebResourceUrl(
					EResourceFileType.Image,
					EResourceScope.AllUsers,
					sFileName);
			}
			else if (eButtonType == ScheduleButtonType.NextDay && !Utilities.IsStringEmpty(HostControl.NextDayNavigatorImgUrl))
				ctlrImage.Src = HostControl.NextDayNavigatorImgUrl;
			else if (eButtonType == ScheduleButtonType.PrevDay && !Utilities.IsStringEmpty(HostControl.PreviousDayNavigatorImgUrl))
				ctlrImage.Src = HostControl.PreviousDayNavigatorImgUrl;
			else 
			{
				sFileName = c_arrButtonImages[(int)eButtonType];
				ctlrImage.Src  = WebResourceManager.GetWebResourceUrl(
					EResourceFileType.Image,
					EResourceScope.AllUsers,
					sFileName);
			}
			#endregion
			#region opera html
			bool bOpera = false;
			// The browser is queried only at run time, since design time has no request. So the
			// Opera layout is never used in the designer.
			if (!Utilities.IsDesignTime())
			{
				BrowserCapabilities bcBrowserCaps = new BrowserCapabilities(HostControl.Page.Request);
				bOpera = bcBrowserCaps.IsBrowserOpera;
			}

			// A disabled state is marked on both the button and its image.
			if (!bEnabled)
			{
				ctlrButton.SetCustomAttribute("disabled", "true");
				ctlrImage.SetCustomAttribute("disabled", "true");
			}

			// For Opera, the image is wrapped in a fixed-layout table that fills the button, with
			// a middle-aligned cell. Other browsers get the image directly with vertical-align
			// middle.
			if (bOpera)
			{
				HtmlTableEx htTable = new HtmlTableEx();
				htTable.SetStyle(SyncfusionCssStyles.TableLayoutStyle, "fixed");
				htTable.SetStyle(SyncfusionCssStyles.HeightStyle, "100%");
				htTable.SetStyle(SyncfusionCssStyles.WidthStyle, "100%");
				HtmlTableRow htRow = new HtmlTableRow();
				HtmlTableCell htCell = new HtmlTableCell();
				htCell.SetCustomAttribute("valign", "middle");
				htTable.Controls.Add(htRow);
				htRow.Controls.Add(htCell);
				htCell.Controls.Add(ctlrImage);
				ctlrButton.Controls.Add(htTable);
			}
			else
			{
				ctlrImage.SetStyle(SyncfusionCssStyles.VerticalAlignStyle, "middle");
				ctlrButton.Controls.Add(ctlrImage);
			}
			#endregion
			return ctlrButton;
		}

		/// <summary>
		/// At run time this adds a 1px hidden cell to the current control, with the class and ID
		/// chosen by eElType. Day, Resource and AllDayAppointment take their style from the
		/// matching host style. Time and Resolution take the appointment-row colours through
		/// SetTimeCellColors. At design time nothing is added.
		/// </summary>
		protected void RenderNonScrollUpElement(ScheduleRenderingContext rcContext, RenderNonScrollElementType eElType)
		{

			HostControl.GetRenderDays();

			bool bRender = !Utilities.IsDesignTime();

			if (bRender)
			{
				System.Web.UI.Control ctlrCurrentEl = rcContext.CurrentControl;
				HtmlTableCell ctlrPaneCell = new HtmlTableCell();
				ctlrPaneCell.SetStyle(SyncfusionCssStyles.WidthStyle, "1px");
				ctlrPaneCell.SetStyle(SyncfusionCssStyles.DisplayStyle, "none");

				string sClassName = c_arrNonScrollElementClassName[(int)eElType];
				ctlrPaneCell.SetClassName(sClassName);
				ctlrPaneCell.ID = HostControl.ID + c_arrNonScrollElementIDSufix[(int)eElType];
				HtmlGenericControl ctlrBlock = new HtmlBlockElement();
				ctlrPaneCell.Controls.Add(ctlrBlock);
				ctlrBlock.InnerHtml = "&nbsp;";
				ctlrBlock.SetStyle(SyncfusionCssStyles.WidthStyle, "1px");
				ctlrBlock.SetStyle(SyncfusionCssStyles.FontSizeStyle, "1px");
				Style wsSetupStyle = null;
				switch (eElType)
				{
					case RenderNonScrollElementType.Resource:
						wsSetupStyle = HostControl.ResourceRowStyle;
						break;
					case RenderNonScrollElementType.Day:
						wsSetupStyle = HostControl.HeaderBarStyle;
						break;
					case RenderNonScrollElementType.AllDayAppointment:
						wsSetupStyle = HostControl.AllDayAppointmentRowStyle;
						break;
					case RenderNonScrollElementType.Time:
						SetTimeCellColors(ctlrPaneCell, false);
						break;
					case RenderNonScrollElementType.Resolution:
						SetTimeCellColors(ctlrPaneCell, true);
						break;
				}
				if (wsSetupStyle != null)
					ApplyHTMLControlStyle(ctlrPaneCell, wsSetupStyle);
				ctlrCurrentEl.Controls.Add(ctlrPaneCell);
			}
		}

		/// <summary>
		/// Copies every CSS pair that the WebControls Style generates, with no URL resolver, into
		/// the control's style. Keys already present are overwritten.
		/// </summary>
		protected void ApplyHTMLControlStyle(HtmlControl hcCtrl, Style stStyle)
		{
			CssStyleCollection csStyles = stStyle.GetStyleAttributes(null);
			foreach (string sKey in csStyles.Keys)
				hcCtrl.Style[sKey] = csStyles[sKey];
		}
		/// <summary>
		/// Writes only the font properties that are set; false flags do not clear existing values.
		/// Decorations are joined with trailing spaces. For example, Underline plus Strikeout gives
		/// "underline line-through ".
		/// </summary>
		protected void ApplyHTMLControlFontStyle(HtmlControl hcCtrl, Style stStyle)
		{
			FontInfo finInfo = stStyle.Font;
			if (finInfo.Bold)
				hcCtrl.Style[System.Web.UI.HtmlTextWriterStyle.FontWeight] = "bold";
			if (finInfo.Italic)
				hcCtrl.Style[System.Web.UI.HtmlTextWriterStyle.FontStyle] = "italic";
			if (!Utilities.IsStringEmpty(finInfo.Name))
				hcCtrl.Style[System.Web.UI.HtmlTextWriterStyle.FontFamily] = finInfo.Name;
			if (!finInfo.Size.IsEmpty)
				hcCtrl.Style[System.Web.UI.HtmlTextWriterStyle.FontSize] = finInfo.Size.ToString();
			string sDecoration = "";
			if (finInfo.Overline)
				sDecoration += "overline ";
			if (finInfo.Underline)
				sDecoration += "underline ";
			if (finInfo.Strikeout)
				sDecoration += "line-through ";
			if (!Utilities.IsStringEmpty(sDecoration))
				hcCtrl.Style[System.Web.UI.HtmlTextWriterStyle.TextDecoration] = sDecoration;
		}

		/// <summary>
		/// True only for Mozilla-family browsers at run time. At design time it is always false.
		/// </summary>
		protected bool NeedToSetFontStyleIntoChild()
		{
			bool bMozilla = false;
			if (!Utilities.IsDesignTime())
			{
				BrowserCapabilities bcBrowserCaps = new BrowserCapabilities(HostControl.Page.Request);
				bMozilla = bcBrowserCaps.IsBrowserMozilla;
			}
			return bMozilla;
		}
		#endregion

		#region build client scripts data
		/// <summary>
		/// Writes layout data onto the current control: slots per hour, the day's start and end
		/// hours, optional oval and gradient flags, and the calendar position unless it is None.
		/// The render days are joined with underscores, so three days give "d1_d2_d3" in the host's
		/// client date format. Indexing element 0 requires at least one render day. An onclick
		/// handler is also attached.
		/// </summary>
		protected virtual void SetupClientDataInternal(ScheduleRenderingContext rcContext)
		{
			System.Web.UI.Control ctlrRootEl = rcContext.CurrentControl;
			ctlrRootEl.SetCustomAttribute(c_sClientDataAttribute_ClientResolution, GetResolutions());
			ctlrRootEl.SetCustomAttribute(c_sClientDataAttribute_ClientStartHour, HostControl.DayStartHour);
			ctlrRootEl.SetCustomAttribute(c_sClientDataAttribute_ClientEndHour, HostControl.DayEndHour);
			if (NeedtoRenderAppointmentsOvalCorner(rcContext))
				ctlrRootEl.SetCustomAttribute("m_bOvalCorner", "true");
			if (GetIsSupportAppointmentGradient(rcContext))
				ctlrRootEl.SetCustomAttribute(c_sClientDataAttribute_ClientSupportGradient, "true");
			if (HostControl.CalendarPosition != ScheduleCalendarPosition.None)
				ctlrRootEl.SetCustomAttribute(c_sClientDataAttribute_ClientCalendarPosition, (int)(HostControl.CalendarPosition));
			DateTime[] arrRenderDays = HostControl.GetRenderDays();
			string sDate = HostControl.ConvertDateToClientString(arrRenderDays[0]);
			for (int n = 1; n < arrRenderDays.Length; n++)
				sDate += "_" + HostControl.ConvertDateToClientString(arrRenderDays[n]);
			ctlrRootEl.SetCustomAttribute("m_arrRenderDays", sDate);
			SetEventHandler(ctlrRootEl, EEventName.OnClick);
		}
		#endregion

		/// <summary>
		/// Allow to sub class to add some data or style to hour cell
		/// </summary>
		/// <param name="rcContext"></param>
		protected virtual void SetupContentCell(ScheduleRenderingContext rcContext)
		{
			// The current control must be the hour cell. Hour and Resolution come from the
			// context, set by the caller.
			int    nHour = rcContext.Hour;

			HtmlTableCell ctlrHourCell = rcContext.CurrentControl as HtmlTableCell;
			// Horizontal removes the side borders, Vertical removes the top and bottom borders and
			// padding, and None zeroes all border widths. Any other setting keeps the CSS borders
			// unchanged.
			switch (HostControl.GridLines)
			{
				case GridLines.Horizontal:
					ctlrHourCell.SetStyle(SyncfusionCssStyles.BorderLeftStyle, "0px solid");
					ctlrHourCell.SetStyle(SyncfusionCssStyles.BorderRightStyle, "0px solid");
					break;
				case GridLines.Vertical:
					ctlrHourCell.SetStyle(SyncfusionCssStyles.BorderTopStyle, "0px solid");
					ctlrHourCell.SetStyle(SyncfusionCssStyles.BorderBottomStyle, "0px solid");
					ctlrHourCell.SetStyle(SyncfusionCssStyles.PaddingStyle, "0px");
					ctlrHourCell.SetStyle(SyncfusionCssStyles.PaddingRightStyle, "1px");
					break;
				case GridLines.None:
                    ctlrHourCell.SetStyle(SyncfusionCssStyles.BorderWidthStyle, "0px");
					ctlrHourCell.SetStyle(SyncfusionCssStyles.PaddingRightStyle, "1px");
					break;
			}

			// Work hours are tested inclusively at both ends. An empty colour leaves the
			// background to the CSS.
			bool bWorkTime = GetIsWorkTime(nHour);
			Color clrBackHourCell = bWorkTime
				? HostControl.WorkCellColor : HostControl.ScheduleCellColor;
			if (!clrBackHourCell.IsEmpty)
			{
				string sCellBackColor = ColorTranslator.ToHtml(clrBackHourCell);
				ctlrHourCell.SetStyle(SyncfusionCssStyles.BackgroundColor, sCellBackColor);
			}
			
			if (HostControl.ShowScheduleCellTooltip)
			{
				// Resolution holds the slot index within the hour. For example, slot 2 with a
				// 15-minute interval at hour 9 gives 30 minutes and the tooltip "9:30" ("9:30am"
				// in twelve-hour mode).
				int nMinutes = rcContext.Resolution * (int)HostControl.TimeInterval;
				string sTime = GetTimeHTML(rcContext.Hour, nMinutes);
				ctlrHourCell.SetTitle(sTime);
			}
		}

        #region appontment rendering
        /// <summary>
        /// Setup abstract rendering structure for all appointments
        /// </summary>
		/// <param name="rcContext"></param>
		protected void RenderAppointment(ScheduleRenderingContext rcContext)
		{
			System.Web.UI.Control ctlrCurrentEl = rcContext.CurrentControl;
			ScheduleAppointment appAppointment = rcContext.Appointment;
			HtmlGenericControl ctlrAppointment = new HtmlBlockElement();
			ctlrCurrentEl.Controls.Add(ctlrAppointment);
			string sToolTip = GetAppointmentToolTip(appAppointment);
			if (!Utilities.IsStringEmpty(sToolTip))
				ctlrAppointment.SetTitle(sToolTip);

			rcContext.PushCurrentControl(ctlrAppointment);

			SetupAppointmentElementData(rcContext);
			
			if (NeedtoRenderAppointmentsOvalCorner(rcContext))
				RenderAppointmentsOvalCorner(rcContext, new FNProcessRenderElement(RenderAppointmentInternal));
			else
			{
				RenderAppointmentInternal(rcContext);
			}
			rcContext.PopCurrentControl();
			ctlrAppointment.SetClassName(c_sClassName_Appointment);
		}

		/// <summary>
		/// Adds a full-size table and pushes it, so that RenderCustomAppointmentInternal fills it.
		/// In the oval layout this table sits inside the centre cell.
		/// </summary>
		protected void RenderAppointmentInternal(ScheduleRenderingContext rcContext)
		{
			System.Web.UI.Control ctlrCurrentEl = rcContext.CurrentControl;
			HtmlTable ctlrCellsTable = new HtmlTableEx();
			ctlrCurrentEl.Controls.Add(ctlrCellsTable);
			
			SetWidth100Percent(ctlrCellsTable);
			SetHeight100Percent(ctlrCellsTable);

			rcContext.PushCurrentControl(ctlrCellsTable);
			RenderCustomAppointmentInternal(rcContext);
			
			rcContext.PopCurrentControl();
		}

		/// <summary>
		/// Empty here, so the appointment table stays empty unless a subclass overrides this.
		/// </summary>
		protected virtual void RenderCustomAppointmentInternal(ScheduleRenderingContext rcContext)
		{
		}

		/// <summary>
		/// Writes the start and end as "start_end" in the host's client date-time format, followed
		/// by the subject, the location and the build data string. The attribute for the build data
		/// is written only when that string is non-empty.
		/// </summary>
		protected void SetupAppointmentClientData(ScheduleRenderingContext rcContext)
		{
			System.Web.UI.Control ctlrAppointmentContainer = rcContext.CurrentControl;
			ScheduleAppointment appAppointment = rcContext.Appointment;
			string sTime = HostControl.ConvertDateTimeToClientString(appAppointment.StartTime) + "_" +
				HostControl.ConvertDateTimeToClientString(appAppointment.EndTime);
			ctlrAppointmentContainer.SetCustomAttribute("m_sTime", sTime);
			ctlrAppointmentContainer.SetCustomAttribute(c_sClientDataAttribute_ClientAppSubject, appAppointment.Subject);
			ctlrAppointmentContainer.SetCustomAttribute(c_sClientDataAttribute_ClientAppLocation, appAppointment.LocationValue);
			string sBuildData = GetAppointmentClientBuildData(rcContext);
			if (!Utilities.IsStringEmpty(sBuildData))
				ctlrAppointmentContainer.SetCustomAttribute("m_oBuildData", sBuildData);

		}

		/// <summary>
		/// Gives the container a fixed 100px size, absolute position and z-index 1. It then
		/// attaches mousedown and click handlers before writing the client data.
		/// </summary>
		protected virtual void SetupAppointmentElementData(ScheduleRenderingContext rcContext)
		{
			System.Web.UI.Control ctlrAppointmentContainer = rcContext.CurrentControl;
			ctlrAppointmentContainer.SetStyle(SyncfusionCssStyles.WidthStyle, "100px");
			ctlrAppointmentContainer.SetStyle(SyncfusionCssStyles.HeightStyle, "100px");
			ctlrAppointmentContainer.SetStyle(SyncfusionCssStyles.PositionStyle, "absolute");
			ctlrAppointmentContainer.SetStyle(SyncfusionCssStyles.ZIndexStyle, "1");
			SetEventHandler(ctlrAppointmentContainer, EEventName.OnMouseDown);
			SetEventHandler(ctlrAppointmentContainer, EEventName.OnClick);

			SetupAppointmentClientData(rcContext);

		}

		/// <summary>
		/// Builds a dot-separated record. For all-day appointments it holds only the unique ID and
		/// the render index. For timed ones it adds, in order: render type, start hour, end hour,
		/// start and end slot index, start and end padding percent, adjusted start and end
		/// day-minutes, drag flag, resize flag, start offset, end padding, duration in minutes.
		/// </summary>
		protected virtual string GetAppointmentClientBuildData(ScheduleRenderingContext rcContext)
		{
			ScheduleAppointment appAppointment = rcContext.Appointment;

			string sBuildData = "";
			sBuildData += appAppointment.UniqueID + ".";
			if (!appAppointment.AllDay)
			{
				sBuildData += (int)rcContext.AppointmentRenderType + ".";

				int nStartHour = appAppointment.StartTime.Hour;
				int nEndHour = appAppointment.EndTime.Hour;
				int nStartMin = appAppointment.StartTime.Minute;
				int nEndMin = appAppointment.EndTime.Minute;
				TimeSpan dSpan = appAppointment.EndTime - appAppointment.StartTime;
				int nDurationMinutes = (int)dSpan.TotalMinutes;
				sBuildData += nStartHour + ".";
				sBuildData += nEndHour + ".";
				int nTimeInterval = (int)HostControl.TimeInterval;
				// Example with a 15-minute interval and 9:10–10:20: start slot 0, offset 10 min,
				// padding 10*100/15 = 66 (integer division). End minute 20 gives ceil(1.33)-1 =
				// slot 1, end padding 15*2-20 = 10 min, also 66 percent.
				int nStartResolutionIdx = nStartMin / nTimeInterval;
				int nStartResolutionMin = nStartMin - nTimeInterval * nStartResolutionIdx;
				int nStartResolutionPadding = nStartResolutionMin * 100 / nTimeInterval;
				double dEndResolution = (double)nEndMin / (double)nTimeInterval;
				// When the end minute is 0, the end slot index becomes -1 and the padding becomes
				// 0. An end exactly on a slot boundary gives a percent of 0.
				int nEndResolutionIdx = (int)Math.Ceiling(dEndResolution) - 1;
				int nEndResolutionPadding = nTimeInterval * (nEndResolutionIdx + 1) - nEndMin;
				int nEndResolutionMin = nEndResolutionPadding * 100 / nTimeInterval;
				if ((int)HostControl.TimeInterval * (nEndResolutionIdx + 1) == nEndMin)
					nEndResolutionMin = 0;
				sBuildData += nStartResolutionIdx + ".";
				sBuildData += nEndResolutionIdx + ".";
				sBuildData += nStartResolutionPadding + ".";
				sBuildData += nEndResolutionMin + ".";
				// These are rounded out to slot boundaries. Continuing the example: 550-10 = 540
				// and 620+10 = 630. When the time is not on the context's Day, GetTimeMinutes
				// returns -1, so the field becomes -1 minus the offset, or -1 plus the padding.
				int nStartTime = GetTimeMinutes(appAppointment.StartTime, rcContext.Day)
					- nStartResolutionMin;
				int nEndTime = GetTimeMinutes(appAppointment.EndTime, rcContext.Day)
					+ nEndResolutionPadding;
				sBuildData += nStartTime + ".";
				sBuildData += nEndTime + ".";
				// Dragging and resizing need both the host switch and the appointment switch.
				// Either one off writes "0".
				sBuildData += (HostControl.AllowAppointmentDrag && appAppointment.AllowDrag) ? "1" + "." : "0" + ".";
				sBuildData += (HostControl.AllowAppointmentResize && appAppointment.AllowResize) ? "1" + "." : "0" + ".";
				sBuildData += nStartResolutionMin + ".";
				sBuildData += nEndResolutionPadding + ".";
				sBuildData += nDurationMinutes + ".";
			}
			// The column index is the resource's position plus the resource count times the day
			// index. For example, 3 resources, day 2 and resource 1 give 7. An owner not found in
			// the resources leaves 0.
			int nRenderIndex = 0;
			ScheduleResource resOwner = HostControl.Resources.Find(appAppointment.Owner) as ScheduleResource;
			if (resOwner != null)
				nRenderIndex = GetResourceRenderIndex(resOwner) + HostControl.GetRenderResourcesCount() * rcContext.DayRenderIndex;
			sBuildData += nRenderIndex;
			return sBuildData;
		}

		/// <summary>
		/// Minutes since midnight when dtTime falls on dtRelativeDay, otherwise -1.
		/// </summary>
		private int GetTimeMinutes(DateTime dtTime, DateTime dtRelativeDay)
		{
			int nMinutes = -1;
			if (HasEqualYearMonthDay(dtTime, dtRelativeDay))
				nMinutes = GetDayMinutes(dtTime);
			return nMinutes;
		}

		private int GetDayMinutes(DateTime dtTime)
		{
			int nMinuts = dtTime.Hour * 60 + dtTime.Minute;
			return nMinuts;
		}

		/// <summary>
		/// Builds the visible content of an appointment in the current control. GetImageFileName
		/// always returns a name, so the icon gets a source. The icon is placed in the tree only
		/// for HeaderLeft, or for BottomRight on timed appointments; in other positions only its
		/// position attribute is set.
		/// </summary>
		protected void RenderAppointmentText(ScheduleRenderingContext rcContext)
		{
			System.Web.UI.Control ctlrAppointmentContainer = rcContext.CurrentControl;
			ScheduleAppointment appAppointment = rcContext.Appointment;
			HtmlImage ctlrImage = new HtmlImage();
			string sIconFileName = GetImageFileName(appAppointment);
			bool bGradientEffect = GetIsSupportAppointmentGradient(rcContext);
			if (!Utilities.IsStringEmpty(sIconFileName))
				ctlrImage.Src = WebResourceManager.GetWebResourceUrl(
					EResourceFileType.Image,
					EResourceScope.AllUsers,
					sIconFileName);
			else
				ctlrImage.SetStyle(SyncfusionCssStyles.DisplayStyle, "none");
					

			Schedule.AppointmentImagePosition eImgPosition = GetAppImagePosition(rcContext);

			// render start and end table
			if (NeedShowAppointmentTimeInText(rcContext.Appointment))
			{
				HtmlTableEx ctlrAppTimeRow = new HtmlTableEx();
				HtmlTableRow ctlrAppTimeCells = new HtmlTableRow();
				HtmlTableCell ctlrAppTimeCell = new HtmlTableCell();
				HtmlTableCell ctlrAppImgCell = new HtmlTableCell();
				ctlrAppTimeCells.Cells.Add(ctlrAppImgCell);
				if (eImgPosition == Schedule.AppointmentImagePosition.HeaderLeft)
					ctlrAppImgCell.Controls.Add(ctlrImage);

				ctlrAppTimeRow.Rows.Add(ctlrAppTimeCells);

				// render time
				ctlrAppTimeCells.Cells.Add(ctlrAppTimeCell);
				ctlrAppTimeCell.InnerHtml = String.Format("{0}-{1}", GetAppointmentTimeText(rcContext.Appointment, true),
					GetAppointmentTimeText(rcContext.Appointment, false));
				ctlrAppTimeCell.SetCustomAttribute("nowrap", "true");
				ctlrAppTimeCell.SetClassName(c_sClassName_AppointmentText);

				ctlrAppTimeRow.SetStyle(SyncfusionCssStyles.DisplayStyle, "inline");
				ctlrAppTimeRow.SetStyle(SyncfusionCssStyles.VerticalAlignStyle, "top");
				ctlrAppTimeCell.SetStyle(SyncfusionCssStyles.VerticalAlignStyle, "top");
				if (bGradientEffect)
					ctlrAppTimeRow.SetStyle(SyncfusionCssStyles.ZIndexStyle, "-1");

				ctlrAppointmentContainer.Controls.Add(ctlrAppTimeRow);
				HtmlInlineElement ctlrProportion = new HtmlInlineElement();
				ctlrProportion.InnerHtml = "&nbsp; &nbsp;";
				ctlrProportion.SetStyle(SyncfusionCssStyles.OverflowStyle, "hidden");
				ctlrProportion.SetStyle(SyncfusionCssStyles.DisplayStyle, "inline-block");
				ctlrProportion.SetStyle(SyncfusionCssStyles.WidthStyle,"0px");
				ctlrProportion.SetStyle(SyncfusionCssStyles.HeightStyle,"1px");
				ctlrProportion.SetStyle(SyncfusionCssStyles.FontSizeStyle, "0px");
				ctlrAppointmentContainer.Controls.Add(ctlrProportion);
			}
			else
				if (eImgPosition == Schedule.AppointmentImagePosition.HeaderLeft)
					ctlrAppointmentContainer.Controls.Add(ctlrImage);

			// --- between time and text
			if (!rcContext.Appointment.AllDay && eImgPosition == Schedule.AppointmentImagePosition.BottomRight)
			{
				Color clrBack = GetAppointmentDataColor(appAppointment, false);
				if (!clrBack.IsEmpty)
				{
					string sColorBack = bGradientEffect
						? "Transparent" : ColorTranslator.ToHtml(clrBack);
					ctlrImage.SetStyle(SyncfusionCssStyles.BackgroundColor, sColorBack);
				}
				ctlrAppointmentContainer.SetStyle(SyncfusionCssStyles.PositionStyle, "relative");
				if (!bGradientEffect)
				{
					ctlrImage.SetStyle(SyncfusionCssStyles.PositionStyle, "absolute");
					ctlrImage.SetStyle(SyncfusionCssStyles.LeftStyle, "0px");
					ctlrImage.SetStyle(SyncfusionCssStyles.TopStyle, "0px");
				}
				
				if (!bGradientEffect)
					ctlrAppointmentContainer.Controls.Add(ctlrImage);
				else
				{
					HtmlBlockElement ctlrAbsContainer = new HtmlBlockElement();
					ctlrAbsContainer.SetStyle(SyncfusionCssStyles.PositionStyle, "absolute");
					ctlrAbsContainer.SetStyle(SyncfusionCssStyles.ZIndexStyle, "1");
					ctlrAbsContainer.SetStyle(SyncfusionCssStyles.LeftStyle, "0px");
					ctlrAbsContainer.SetStyle(SyncfusionCssStyles.TopStyle, "0px");
					ctlrAbsContainer.SetStyle(SyncfusionCssStyles.OverflowStyle, "hidden");
					HtmlBlockElement ctlrGradientEl = new HtmlBlockElement();
					SetupGradientEffect(rcContext, ctlrGradientEl);
					ctlrGradientEl.SetStyle(SyncfusionCssStyles.ZIndexStyle, "1");

					ctlrAppointmentContainer.Controls.Add(ctlrAbsContainer);
					ctlrAbsContainer.Controls.Add(ctlrGradientEl);

					ctlrGradientEl.Controls.Add(ctlrImage);
				}
			}

			
			ctlrImage.SetCustomAttribute("m_eimgposition", (int)eImgPosition);
			HtmlInlineElement ctlrAppSubject = new HtmlInlineElement();
			// GetAppointmentHTMLText already encodes the subject and location. An empty result
			// falls back to a non-breaking space. With the gradient, the text and time table use
			// z-index -1 while the gradient layers use 1.
			string sSubject = GetAppointmentHTMLText(rcContext.Appointment);
			ctlrAppSubject.InnerHtml = Utilities.IsStringEmpty(sSubject) ? "&nbsp;" : sSubject;
			if (bGradientEffect)
				ctlrAppSubject.SetStyle(SyncfusionCssStyles.ZIndexStyle, "-1");
			ctlrAppSubject.SetClassName(c_sClassName_AppointmentText);
			ctlrAppointmentContainer.Controls.Add(ctlrAppSubject);
		}

		/// <summary>
		/// Writes a legacy IE gradient filter from the appointment's colour to a darker shade.
		/// GradientType is 1 in the horizontal view and 0 otherwise. Nothing is written when the
		/// colour is empty or the gradient is not supported.
		/// </summary>
		protected void SetupGradientEffect(ScheduleRenderingContext rcContext, System.Web.UI.Control ctlrGradientEl)
		{
			Color clrAppSessionColor = GetAppointmentDataColor(rcContext.Appointment, false);
			if (!clrAppSessionColor.IsEmpty)
			{
				string sSessionColorBack = ColorTranslator.ToHtml(clrAppSessionColor);
				if (GetIsSupportAppointmentGradient(rcContext))
				{
					Color clrEndRateColor = GetEndGradientEffectColor(clrAppSessionColor);
					string sEndRateColor = ColorTranslator.ToHtml(clrEndRateColor);
					ctlrGradientEl.SetStyle(SyncfusionCssStyles.FilterStyle, String.Format("progid:DXImageTransform.Microsoft.Gradient(GradientType={0}, StartColorStr='{1}', EndColorStr='{2}')",
						HostControl.ViewMode == ScheduleViewMode.Horizontal ? 1 : 0,
						sSessionColorBack, sEndRateColor));
					return;
				}
			}
		}

		/// <summary>
		/// Darkens each RGB channel by 43, clamps at 0, and keeps alpha. For example, (200,100,30)
		/// becomes (157,57,0). An empty colour stays empty.
		/// </summary>
		protected Color GetEndGradientEffectColor(Color clrStartColor)
		{
			Color clrResult = Color.Empty;
			if (!clrStartColor.IsEmpty)
			{
				byte bStep = 43;
				byte bAlfa	= clrStartColor.A;
				byte bBlue	= clrStartColor.B;
				byte bGreen	= clrStartColor.G;
				byte bRed	= clrStartColor.R;
				int nBlure = Math.Max(bBlue	 - bStep, 0);
				int nGreen = Math.Max(bGreen - bStep, 0);
				int nRed   = Math.Max(bRed	 - bStep, 0);

				clrResult = Color.FromArgb(bAlfa, nRed, nGreen, nBlure);
			}
			return clrResult;
		}

		private string GetAppointmentTimeText(ScheduleAppointment appAppointment, bool bStart)
		{
			DateTime dtTime = bStart ? appAppointment.StartTime: appAppointment.EndTime;
			string sTimeTemplate = GetTimeHTML(dtTime.Hour, dtTime.Minute);
			return sTimeTemplate;
		}

		/// <summary>
		/// Formats hour and minute for display. A single-digit minute gets a leading zero.
		/// Twelve-hour mode adds am before noon and pm after. For example, (13,5) gives "1:05pm",
		/// and (0,0) gives "12:00am".
		/// </summary>
		private string GetTimeHTML(int nHour, int nMinute)
		{
			string sDate = GetHourHTML(nHour);
			string sMinute = nMinute.ToString();
			if (sMinute.Length == 1)
			{
				if (nMinute < 10)
					sMinute = "0" + sMinute;
				else
					sMinute += "0";
			}
			string sTimeTemplate = sDate + ":" + sMinute;

			if (HostControl.TimeMode == TimeMode.twelve)
				sTimeTemplate += nHour < 12 ? "am" : "pm";

			return sTimeTemplate;
		}

		/// <summary>
		/// HTML-encodes the subject and the location. The location follows in parentheses, on a new
		/// line for timed appointments and on the same line for all-day ones. For example, "Review"
		/// in "Room 4" gives "Review&lt;br/&gt;(Room 4)".
		/// </summary>
		private string GetAppointmentHTMLText(ScheduleAppointment appAppointment)
		{
			string sText = System.Web.HttpUtility.HtmlEncode(appAppointment.Subject); 
			if (!Utilities.IsStringEmpty(appAppointment.LocationValue))
			{
				if (!appAppointment.AllDay)
					sText += "<br/>";
				sText += String.Format("({0})", System.Web.HttpUtility.HtmlEncode(appAppointment.LocationValue));
			}
			return sText;
		}

		/// <summary>
		/// True only for timed appointments whose start or end minute is off a slot boundary. With
		/// a 30-minute interval, 9:00–10:30 gives false, while 9:10–10:30 gives true. An end minute
		/// of 0 counts as aligned, because ceil(0)-1 = -1 and 30*0 = 0.
		/// </summary>
		protected virtual bool NeedShowAppointmentTimeInText(ScheduleAppointment appAppointment)
		{
			bool bNeedShow = false;
			if (!appAppointment.AllDay)
			{ 
				int nMinInterval = (int)HostControl.TimeInterval;
				int nStartResolutionIdx = appAppointment.StartTime.Minute / nMinInterval;
				bNeedShow = appAppointment.StartTime.Minute != nStartResolutionIdx * nMinInterval;
				if (!bNeedShow)
				{
					double dEndResolution = (double)appAppointment.EndTime.Minute / (double)nMinInterval;
					int nEndResolutionIdx = (int)Math.Ceiling(dEndResolution) - 1;
					bNeedShow = (int)HostControl.TimeInterval * (nEndResolutionIdx + 1)
						!= appAppointment.EndTime.Minute;
				}
			}

			return bNeedShow;
		}

		/// <summary>
		/// HeaderLeft is the default. An active auto-format supplies its own position.
		/// </summary>
		protected virtual Schedule.AppointmentImagePosition GetAppImagePosition(ScheduleRenderingContext rcContext)
		{
			Schedule.AppointmentImagePosition eImagePos = Schedule.AppointmentImagePosition.HeaderLeft;
			if (UseAutoFormat)
			{
				ScheduleAutoFormatSettingBase asRndAutoFormat = rcContext.CurrentAutoFormat as ScheduleAutoFormatSettingBase;
				eImagePos	= asRndAutoFormat.AppointmentImagePosition;
			}
			return eImagePos;
		}

		#endregion

		#region utilities
		/// <summary>
		/// The first call copies the host's appointments and sorts them by start date. Later calls
		/// return the same list even if the appointments change. ArrayList.Sort does not keep the
		/// order of equal start dates.
		/// </summary>
		protected ArrayList BuildOrderedAppointments()
		{
			if (m_arrOrderedAppointments == null)
			{
				m_arrOrderedAppointments = new ArrayList(HostControl.GetAppointments());
				m_arrOrderedAppointments.Sort(new ScheduleAppointmentList.StartDateComparer());
			}
			return m_arrOrderedAppointments;
		}
		/// <summary>
		/// Allow to compare between two DateTime for equaility or Year, Month, and Day.
		/// This is a kinda Inclusive Equals
		/// </summary>
		/// <param name="dt1"></param>
		/// <param name="dt2"></param>
		/// <returns></returns>
		protected bool HasEqualYearMonthDay(DateTime dt1, DateTime dt2)
		{
			// Time of day and DateTime.Kind are ignored.
			bool bEquals = dt1.Year == dt2.Year && dt1.Month == dt2.Month && dt1.Day == dt2.Day;
			return bEquals;
		}

		/// <summary>
		/// Returns the resource's column within the rendered window, or -1 for null or a resource
		/// outside the window. The default resource maps to 0 when the host reports no actual start
		/// index. For example, with start 2 and count 3, the resource at list index 3 gives 1.
		/// </summary>
		protected int GetResourceRenderIndex(ScheduleResource srResource)
		{
			int nIndex = -1;
			if (srResource != null)
			{
				int nActualStartIdx = HostControl.GetActualStartResourceIndex();
				if (IsUsedDefaultResource(srResource) && nActualStartIdx == -1)
					nIndex = 0;
				else
				{
					int nRenderCount = HostControl.GetRenderResourcesCount();
					ScheduleWebResourceList arrResources = HostControl.GetResources();
					for (int nResource = nActualStartIdx; nResource < nActualStartIdx + nRenderCount; nResource++)
						if (srResource == arrResources[nResource])
						{
							nIndex = nResource - nActualStartIdx;
							break;
						}
				}
			}
			return nIndex;
		}

		/// <summary>
		/// Position of dtTime's date among the rendered days, or -1 when that day is not rendered.
		/// </summary>
		protected int GetDayRenderedIndex(DateTime dtTime)
		{
			int nIndex = -1;
			DateTime[] arrRenderDays = HostControl.GetRenderDays();
			for (int nRendDay = 0; nRendDay < arrRenderDays.Length; nRendDay++)
			{
				if (HasEqualYearMonthDay(arrRenderDays[nRendDay], dtTime))
				{
					nIndex = nRendDay;
					break;
				}
			}
			return nIndex;
		}

		/// <summary>
		/// Slots per hour, using integer division: 15 gives 4 and 30 gives 2.
		/// </summary>
		protected int GetResolutions()
		{
			int nTimeInterval = (int)HostControl.TimeInterval;
			int nResult = 60 / nTimeInterval;
			return nResult;
		}

		/// <summary>
		/// Applies the host's appointment-row colour, text colour, border style and border colour.
		/// Each is applied only when set. The border style enum name is lowercased for CSS.
		/// </summary>
		protected virtual void SetTimeCellColors(HtmlControl hcCtrl, bool bMinuteCell)
		{
			Color clrAppointment = HostControl.AppointmentRowColor;
			if (!clrAppointment.IsEmpty)
			{
				string sAppColor = ColorTranslator.ToHtml(clrAppointment);
				hcCtrl.SetStyle(SyncfusionCssStyles.BackgroundColor, sAppColor);
			}
			Color clrText = HostControl.AppointmentRowTextColor;
			if (!clrText.IsEmpty)
			{
				string sTextColor = ColorTranslator.ToHtml(clrText);
				hcCtrl.SetStyle(SyncfusionCssStyles.ColorStyle, sTextColor);
			}

			if (HostControl.AppointmentRowBorderStyle != eBorderStyle.NotSet)
			{
				string sBorderStyle = HostControl.AppointmentRowBorderStyle.ToString().ToLower();
				hcCtrl.SetStyle(SyncfusionCssStyles.BorderStyleStyle, sBorderStyle);
			}
			Color clrBorder = HostControl.AppointmentRowBorderColor;
			if (!clrBorder.IsEmpty)
				hcCtrl.SetStyle(SyncfusionCssStyles.BorderColorStyle, ColorTranslator.ToHtml(clrBorder));
		}

		/// <summary>
		/// Both ends are inclusive. With work hours 9 to 17, hour 17 still counts as work time.
		/// </summary>
		protected bool GetIsWorkTime(int nHour)
		{
			bool bIsWorkTime = HostControl.StartWorkHour <= nHour &&
				HostControl.EndWorkHour >= nHour;
			return bIsWorkTime;
		}

		/// <summary>
		/// Create minute cell
		/// </summary>
		protected string GetMinuteHTML(int nHour)
		{
			// 00 for 24 hours format
			string sMinutes = "00";
			// In twelve-hour mode, only hours 0 and 12 get am or pm. Every other hour keeps "00".
			if (HostControl.TimeMode == TimeMode.twelve)
			{
				if (nHour == 0)
					sMinutes = "am";
				else if (nHour == 12)
					sMinutes = "pm";
			}
			return sMinutes;
		}

		/// <summary>
		/// Twelve-hour mode maps 0 to 12 and 13–23 to 1–11, and leaves 1–12 unchanged. The 24-hour
		/// mode returns the number as is.
		/// </summary>
		protected string GetHourHTML(int nHour)
		{
			string sHour = nHour.ToString();
			if (HostControl.TimeMode == TimeMode.twelve)
			{
				if (nHour == 0)
					sHour = "12";
				else if (nHour > 12)
					sHour = (nHour - 12).ToString();
			}

			return sHour;
		}

		protected void SetWidth100Percent(System.Web.UI.Control ctrl)
		{
			ctrl.SetStyle(SyncfusionCssStyles.WidthStyle, "100%");
		}

		protected void SetHeight100Percent(System.Web.UI.Control ctrl)
		{
			ctrl.SetStyle(SyncfusionCssStyles.HeightStyle, "100%");
		}

		/// <summary>
		/// Does nothing at design time. At run time it combines the script object name with the
		/// suffix for the event and writes it with the matching setter.
		/// </summary>
		protected void SetEventHandler(System.Web.UI.Control cCtrl, EEventName eEvent)
		{
			if (!Utilities.IsDesignTime())
			{
				string sScriptObjName = ScriptManager.ScriptObjectName;
				string sCustomEventHandler = sScriptObjName + c_arrEventHandlers[(int)eEvent];
				c_arrEventDelegates[(int)eEvent].Invoke(cCtrl, sCustomEventHandler);
			}
		}
		
		/// <summary>
		/// Adds three hidden inputs to the current control: scroll position, selected appointment
		/// ID and calendar data. The selected value stays empty when no appointment is selected.
		/// </summary>
		protected virtual void RenderPostBackData(ScheduleRenderingContext rcContext)
		{
			ScheduleClientIDManager idmIDManager = IDManager;
			System.Web.UI.HtmlControls.HtmlInputHidden ctlrRealScrollPos = new HtmlInputHidden();
			ctlrRealScrollPos.ID = idmIDManager.GetScrollDataID(false);
			ctlrRealScrollPos.Value = HostControl.ScrollTop.ToString();
			rcContext.CurrentControl.Controls.Add(ctlrRealScrollPos);

			System.Web.UI.HtmlControls.HtmlInputHidden ctlrSelectedApp = new HtmlInputHidden();
			ctlrSelectedApp.ID = idmIDManager.GetSelectedAppID(false);
			ScheduleAppointment appSelectedApp = HostControl.SelectedAppointment;
			if (appSelectedApp != null)
				ctlrSelectedApp.Value = appSelectedApp.UniqueID.ToString();
			rcContext.CurrentControl.Controls.Add(ctlrSelectedApp);

			System.Web.UI.HtmlControls.HtmlInputHidden ctlrCalendarData = new HtmlInputHidden();
			ctlrCalendarData.ID = idmIDManager.GetCalendarDataID(false);
			ctlrCalendarData.Value = HostControl.CalendarData;
			rcContext.CurrentControl.Controls.Add(ctlrCalendarData);
		}

		#region only IE 6
		/// <summary>
		/// Only an active auto-format can request the oval frame. Without one, appointments are
		/// rendered directly.
		/// </summary>
		protected virtual bool NeedtoRenderAppointmentsOvalCorner(ScheduleRenderingContext rcContext)
		{
			bool bRender = false;
			if (UseAutoFormat)
			{
				ScheduleAutoFormatSettingBase asRndAutoFormat = rcContext.CurrentAutoFormat as ScheduleAutoFormatSettingBase;
				bRender = asRndAutoFormat.NeedtoRenderAppointmentsOvalCorner;
			}
			return bRender;
		}

		/// <summary>
		/// Adds a fixed-layout 3x3 table that fills the appointment. Each cell is pushed while it
		/// is set up. Only the centre cell gets the content class and runs the callback, which
		/// therefore sees that cell as its current control.
		/// </summary>
		protected virtual void RenderAppointmentsOvalCorner(ScheduleRenderingContext rcContext, FNProcessRenderElement fnAppContentRender)
		{
			System.Web.UI.Control ctlrCurrentEl = rcContext.CurrentControl;
			HtmlTable ctlrCellsTable = new HtmlTableEx();
			ctlrCurrentEl.Controls.Add(ctlrCellsTable);
			ctlrCellsTable.SetStyle(SyncfusionCssStyles.TableLayoutStyle, "fixed");
			SetWidth100Percent(ctlrCellsTable);
			SetHeight100Percent(ctlrCellsTable);

			for (int nRow = 0; nRow < 3; nRow++)
			{
				HtmlTableRow ctlrRow = new HtmlTableRow();
				ctlrCellsTable.Rows.Add(ctlrRow);

				for (int nCell = 0; nCell < 3; nCell++)
				{
					HtmlTableCell ctlrCell = new HtmlTableCell();
					ctlrRow.Cells.Add(ctlrCell);
					EAppointmentBorder eBorder = (EAppointmentBorder)(3 * nRow + nCell);
					rcContext.PushCurrentControl(ctlrCell);
					SetupBorderCellAttribute(rcContext, eBorder);
					if (eBorder == EAppointmentBorder.BorderCenter)
					{
						ctlrCell.SetClassName(c_sClassName_AppointmentOvalContent);
						fnAppContentRender(rcContext);
					}
					rcContext.PopCurrentControl();
				}
			}
		}

		/// <summary>
		/// Requires the auto-format's gradient flag. At run time the browser must also be IE; at
		/// design time the flag alone decides.
		/// </summary>
		protected virtual bool GetIsSupportAppointmentGradient(ScheduleRenderingContext rcContext)
		{
			bool bSupport = false;
			if (UseAutoFormat)
				bSupport = rcContext.CurrentAutoFormat.SupportGradientEffect;
			 if (bSupport && !Utilities.IsDesignTime())
			{
				BrowserCapabilities bcBrowserCaps = new BrowserCapabilities(HostControl.Page.Request);
				bSupport = bcBrowserCaps.IsBrowserIE || bcBrowserCaps.IsBrowserIE7;
			}
			
			return bSupport;
		}

		/// <summary>
		/// Corners are 1px by 1px, left and right edges are 1px wide, top and bottom edges are 1px
		/// high, and the centre fills the rest. Every cell except the centre gets a 1px font so it
		/// can shrink to 1px.
		/// </summary>
		private void SetupBorderCellAttribute(ScheduleRenderingContext rcContext, EAppointmentBorder eBorder)
		{
			HtmlTableCell ctlrCell = rcContext.CurrentControl as HtmlTableCell;

			bool bCorner = eBorder == EAppointmentBorder.BorderTopLeft || eBorder == EAppointmentBorder.BorderTopRight ||
				 eBorder == EAppointmentBorder.BorderBottomLeft || eBorder == EAppointmentBorder.BorderBottomRight;
			string sWidth = bCorner || eBorder == EAppointmentBorder.BorderLeft || eBorder == EAppointmentBorder.BorderRight
				? "1px"	: "100%";
			string sHeight = bCorner || eBorder == EAppointmentBorder.BorderTopCenter || eBorder == EAppointmentBorder.BorderBottomCenter
				? "1px"	: "100%";

			if (eBorder != EAppointmentBorder.BorderCenter)
			{
                ctlrCell.SetStyle(SyncfusionCssStyles.FontSizeStyle, "1px");
			}
			ctlrCell.SetStyle(SyncfusionCssStyles.OverflowStyle, "hidden");
			ctlrCell.SetStyle(SyncfusionCssStyles.WidthStyle, sWidth);
			ctlrCell.SetStyle(SyncfusionCssStyles.HeightStyle, sHeight);
			// Each corner holds a 1px grey dot, absolutely placed inside a relative div. It is
			// offset by the values from the switch, for example (1,1) for top-left and (-1,-1) for
			// bottom-right.
			if (bCorner)
			{
				HtmlGenericControl ctlrCorner = new HtmlBlockElement();
				ctlrCorner.SetStyle(SyncfusionCssStyles.PositionStyle, "relative");
				HtmlGenericControl ctlrCornerHolder = new HtmlBlockElement();
				ctlrCornerHolder.SetStyle(SyncfusionCssStyles.FontSizeStyle, "1px");
				ctlrCornerHolder.SetStyle(SyncfusionCssStyles.WidthStyle, "1px");
				ctlrCornerHolder.SetStyle(SyncfusionCssStyles.HeightStyle, "1px");
				ctlrCornerHolder.SetStyle(SyncfusionCssStyles.BackgroundColor, "#666666");
				ctlrCornerHolder.SetStyle(SyncfusionCssStyles.OverflowStyle, "hidden");
				ctlrCornerHolder.InnerHtml = "&nbsp;";

				int nLeft = 0;
				int nTop = 0;
				switch (eBorder)
				{
					case EAppointmentBorder.BorderTopLeft:
						nLeft = 1;
						nTop = 1;
						break;
					case EAppointmentBorder.BorderTopRight:
						nLeft = 1;
						nTop = -1;
						break;
					case EAppointmentBorder.BorderBottomLeft:
						nLeft = -1;
						nTop = 1;
						break;
					case EAppointmentBorder.BorderBottomRight:
						nLeft = -1;
						nTop = -1;
						break;
				}
				ctlrCornerHolder.SetStyle(SyncfusionCssStyles.LeftStyle, nLeft + "px");
				ctlrCornerHolder.SetStyle(SyncfusionCssStyles.TopStyle, nTop + "px");

				ctlrCornerHolder.SetStyle(SyncfusionCssStyles.PositionStyle, "absolute");

				ctlrCell.Controls.Add(ctlrCorner);
				ctlrCorner.Controls.Add(ctlrCornerHolder);
			}
			else if (eBorder != EAppointmentBorder.BorderCenter)
			{
				HtmlGenericControl ctlrBorder = new HtmlBlockElement();
				ctlrCell.Controls.Add(ctlrBorder);

				// All-day appointments pad the edge cell by 1px and let the grey div fill it at
				// 100%. Timed appointments instead set 1px border widths on a 1px grey div.
				if (eBorder == EAppointmentBorder.BorderLeft || eBorder == EAppointmentBorder.BorderRight)
				{
					if (rcContext.Appointment.AllDay)
					{
						ctlrCell.SetStyle(SyncfusionCssStyles.PaddingLeftStyle, "1px");
						ctlrCell.SetStyle(SyncfusionCssStyles.PaddingRightStyle, "1px");
					}
					else
					{
						ctlrBorder.SetStyle(SyncfusionCssStyles.BorderLeftWidthStyle, "1px");
						ctlrBorder.SetStyle(SyncfusionCssStyles.BorderRightWidthStyle, "1px");
					}
				}
				else
					if (rcContext.Appointment.AllDay)
				{
					ctlrCell.SetStyle(SyncfusionCssStyles.PaddingTopStyle, "1px");
					ctlrCell.SetStyle(SyncfusionCssStyles.PaddingBottomStyle, "1px");
				}
				else
				{
					ctlrBorder.SetStyle(SyncfusionCssStyles.BorderTopWidthStyle, "1px");
					ctlrBorder.SetStyle(SyncfusionCssStyles.BorderBottomWidthStyle, "1px");
				}

				ctlrBorder.InnerHtml = "&nbsp;";
				string sAppBorderSize = rcContext.Appointment.AllDay ? "100%" : "1px";
				ctlrBorder.SetStyle(SyncfusionCssStyles.FontSizeStyle, "1px");
				ctlrBorder.SetStyle(SyncfusionCssStyles.OverflowStyle, "hidden");
				ctlrBorder.SetStyle(SyncfusionCssStyles.HeightStyle, sAppBorderSize);
				ctlrBorder.SetStyle(SyncfusionCssStyles.WidthStyle, sAppBorderSize);
				ctlrBorder.SetStyle(SyncfusionCssStyles.BackgroundColor, "#666666");
			}
		}
		#endregion
		#region color utilities
		/// <summary>
		/// The appointment's own colour wins. If that is empty, the colour is looked up by the
		/// appointment's marker value (time span) or label value in the data source's markers or
		/// labels. The result stays empty when that list or entry is null.
		/// </summary>
		protected Color GetAppointmentDataColor(ScheduleAppointment appAppointment, bool bTimeSpan)
		{
			Color clrApp = bTimeSpan ? appAppointment.TimeSpanColor : appAppointment.BackColor;
			if (clrApp.IsEmpty)
			{
				ILookUpObjectList arrLookUps = bTimeSpan ? 
					HostControl.DataSource.GetMarkers() : 
					HostControl.DataSource.GetLabels();
				if (arrLookUps != null)
				{
					int nLookUp = bTimeSpan ? appAppointment.MarkerValue : appAppointment.LabelValue;
					ILookUpObject luLookUp = arrLookUps[nLookUp];
					if (luLookUp != null)
						clrApp = luLookUp.ColorMember;
				}
			}

			return clrApp;

		}
		#endregion

		#region appointment content 
		internal string GetAppointmentToolTip(ScheduleAppointment appAppointment)
		{
			string sToolTip = "";
			// For All: "start-end", then the subject after a space, then the location in
			// parentheses on a new line. The parts are short dates for all-day appointments and
			// short times otherwise, in the current culture. Any mode not listed yields an empty
			// string.
			switch (appAppointment.ToolTip)
			{
				case ScheduleAppointmentToolTip.All:
					sToolTip =  String.Format("{0}-{1}", GetAppointmentToolTipPart(appAppointment.StartTime, appAppointment.AllDay),
						GetAppointmentToolTipPart(appAppointment.EndTime, appAppointment.AllDay));
					if (!Utilities.IsStringEmpty(appAppointment.Subject))
						sToolTip += " " + appAppointment.Subject;
					if (!Utilities.IsStringEmpty(appAppointment.LocationValue))
						sToolTip = String.Format("{0}\n({1})", sToolTip, appAppointment.LocationValue); break;
				case ScheduleAppointmentToolTip.CustomToolTip:
					sToolTip = appAppointment.CustomToolTip;
					break;
				case ScheduleAppointmentToolTip.End:
					sToolTip = GetAppointmentToolTipPart(appAppointment.EndTime, appAppointment.AllDay);
					break;
				case ScheduleAppointmentToolTip.Location:
					sToolTip = appAppointment.LocationValue; break;
				case ScheduleAppointmentToolTip.StartEnd:
					sToolTip =  String.Format("{0}-{1}", GetAppointmentToolTipPart(appAppointment.StartTime, appAppointment.AllDay),
						GetAppointmentToolTipPart(appAppointment.EndTime, appAppointment.AllDay));
					break;
				case ScheduleAppointmentToolTip.Start:
					sToolTip = GetAppointmentToolTipPart(appAppointment.StartTime, appAppointment.AllDay);
					break;
				case ScheduleAppointmentToolTip.Subject:
					sToolTip = appAppointment.Subject; break;
				// Shows the owning resource's name. It stays empty when the owner is not found in
				// the host's resources.
				case ScheduleAppointmentToolTip.Owner:
					ScheduleWebResourceList arrResources = HostControl.GetResources();
					ScheduleResource resOwner = arrResources.Find(appAppointment.Owner) as ScheduleResource;
					if (resOwner != null)
						sToolTip = resOwner.Name;
					break;
			}
			return sToolTip;
		}

		private string GetAppointmentToolTipPart(DateTime dtTime, bool bAllDay)
		{
			string sToolTip = bAllDay ? dtTime.ToShortDateString() : dtTime.ToShortTimeString();
			return sToolTip;
		}

		/// <summary>
		/// Returns the same icon for every appointment.
		/// </summary>
		internal string GetImageFileName(ScheduleAppointment appAppointment)
		{
			string sIconFileName = "reminder.gif";
			return sIconFileName;
		}

		/// <summary>
		/// True only for resources that implement IScheduleWebResource and report themselves as the
		/// default.
		/// </summary>
		protected bool IsUsedDefaultResource(ScheduleResource resResource)
		{
			bool bDefResource = resResource is IScheduleWebResource 
				&& ((IScheduleWebResource)resResource).IsDefault;
			return bDefResource;
		}
		#endregion
		#endregion
		#endregion
		#region rendering resources
        /// <summary>
        /// At design time only, registers the common image set on the context's resource manager
        /// and flushes it.
        /// </summary>
        private void StoreDesignTimeImages(ScheduleRenderingContext rcContext)
        {
            if (Utilities.IsDesignTime())
            {
                ScheduleWebResourceManager scrmResourceMgr = rcContext.WebResources as ScheduleWebResourceManager;
                // Register common images for buttons
                scrmResourceMgr.SetResourceImageData(c_arrCommonBuldingImages);
                scrmResourceMgr.FlushRegistrationData();
            }
        }

		/// <summary>
		/// Virtual so subclasses can add scripts. The base registers the script set and
		/// schedule_base.js for all users.
		/// </summary>
		protected internal virtual void BuildScriptElements(ScheduleWebResourceManager shwrmResourceManager)
        {
			shwrmResourceManager.RegisterScriptSet();
			shwrmResourceManager.RegisterClientScriptResource("schedule_base.js", EResourceScope.AllUsers);
		}
		/// <summary>
		/// Copies the client-only flag and the host's rendering data into the script manager, then
		/// registers the resolved image URLs. PreRender calls this before reading the construction
		/// code.
		/// </summary>
		internal void BuildScriptManagerConstructionCode()
		{
			Schedule shHost = HostControl;
			ScriptManager.IsClientOnly = GetIsClientOnly();
			ScriptManager.SetupRenderingData(shHost);	

			RegisterClientImages();
		}

		/// <summary>
		/// Passes each non-empty resolved image URL to the script manager. Hashtable enumeration
		/// order is not defined, so the registration order can vary.
		/// </summary>
		private void RegisterClientImages()
		{
			WebResourceManager wrmResourceManager = WebResourceManager;
			Hashtable arrResolvedImages = wrmResourceManager.ResolvedImageURLs;
			foreach (DictionaryEntry deEntry in arrResolvedImages)
			{
				string sImageKey = deEntry.Value.ToString();
				if (!Utilities.IsStringEmpty(sImageKey))
					ScriptManager.SetupImageRegistration(sImageKey);
			}
		}

        /// <summary>
        /// Registers the scripts and the common images on the pre-render context's resource
        /// manager, then flushes the registrations. That context's WebResources is expected to be a
        /// ScheduleWebResourceManager.
        /// </summary>
        internal void RegisterResources(PreRenderingContext prcContext)
		{
			ScheduleWebResourceManager shwrmResourceManager = prcContext.WebResources as ScheduleWebResourceManager;

			BuildScriptElements(shwrmResourceManager);

			string[] arrApplicationDesigntimeImages = c_arrCommonBuldingImages;
			shwrmResourceManager.SetResourceImageData(arrApplicationDesigntimeImages);

			shwrmResourceManager.FlushRegistrationData();

		}
		#endregion
	}
}
