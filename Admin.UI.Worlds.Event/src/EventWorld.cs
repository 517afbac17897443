/*
 * A Windows Forms multi-page world for the event log. It holds one EventViewWindow page for each
 * event data source that is visible and licensed, and it routes query management between those
 * pages and the shared event reader. Initialize decides which pages exist. OpenNewWindow
 * subscribes every page to handler delegates that Init_ builds once, so the constructor runs Init_
 * before any page is opened. The query manager and query properties dialogs raise events that are
 * handled here; those handlers call CreateNewQuery_, SaveExistingQuery_ or DeleteQuery_ and then
 * update each page showing the same query type. Activate and Deactivate keep a nested world, page
 * and row context stack in UIContextManager, and three flags record which levels this class
 * pushed.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Collections;

using Qios.DevSuite.Components;

using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Queries;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy.Inspector;

using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Platform.Features;
using Caltavex.Utils.Platform.Contexts;
using Caltavex.Utils.DependencyInjection;

using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Utils.Platform.Worlds;
using Caltavex.UI.Common.Controls.Basic;

using Caltavex.Protector.Admin.UI.Worlds.Interfaces;
using Caltavex.Protector.Admin.UI.Worlds.Controls;
using Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using IWorld = Caltavex.UI.Common.Utils.Platform.Worlds.IWorld;


namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
	/// <summary>
	/// Implements event log world.
	/// </summary>
	public class EventWorld : MultiWindowWorld, IWorld
	{
		/// <summary>
		/// Base name passed to LocalizationUtils.OpenResource in the constructor. Every key in the
		/// Strings class is looked up in this resource through resourceManager_.
		/// </summary>
		public const string RESOURCE_NAME = "Admin.UI.Worlds.Event.Strings";

		/// <summary>
		/// Supplies the shared EventReader used to list, create, save and delete queries. It also
		/// creates a new reader client for each page and for each export.
		/// </summary>
		private readonly IEventReaderClientFactory eventReaderClientFactory_;
		private readonly ResourceManager resourceManager_;
		/// <summary>
		/// Holds a value only while OpenQueryManager's modal dialog is shown, and is reset to null
		/// afterwards. Other handlers test it for null to decide whether to refresh the manager's
		/// list or to use it as the owner window.
		/// </summary>
		private QueryManagerDialog queryManagerDialog_;
		/// <summary>
		/// Follows the same lifetime as queryManagerDialog_ and is set by
		/// OpenQueryPropertiesDialog_. The Run, Save and SaveAs handlers use it without a null
		/// check, because they are attached only while that dialog is shown.
		/// </summary>
		private QueryPropertiesDialog queryPropertiesDialog_;
		private readonly DomainTreeLogic treeLogic_;
		private readonly string loggedInUserName_;
		private readonly Tracer tracer_;
		private bool showPolicyLinks_ = true;
		public bool ShowPolicyLinks
		{
			get { return showPolicyLinks_; }
			set { showPolicyLinks_ = value; }
		}

		/// <summary>
		/// Cached so that pages created later by OpenNewWindow get the same setting as the pages
		/// already open.
		/// </summary>
		private bool contentInspectionEnabled_ = false;

		/// <summary>
		/// Created once in Init_ and added to every page in OpenNewWindow, so all pages share these
		/// handler instances.
		/// </summary>
		private EventViewWindow.EventRightClickEventHandler eventRightClickEventHandler_;
		private EventViewWindow.DomainTreeShowContextMenuEventHandler domainTreeShowContextMenuEventHandler_;
		private EventViewWindow.IncidentRowChangedHandler incidentRowChangedHandler_;
		/// <summary>
		/// Fraction of a page's width given to the domain tree. The DomainTreeInitialWidthRatio
		/// setter limits it to 0..1, and OpenNewWindow applies it to each new page.
		/// </summary>
		private float domainTreeInitialWidthRatio_;
		private readonly Image imageNormal_;
		private readonly Image imageHover_;
		private readonly Image imagePressed_;

		/// <summary>
		/// Loaded once in Init_ together with the title and size below, and reused by
		/// CreateFullIncidentViewForm_ for each full incident view.
		/// </summary>
		private Icon fullViewIcon_;
		private string fullViewLocalizedTitle_;
		private Size fullViewWindowSize_;

		/// <summary>
		/// Built for the current culture. ConstructWindowTitle_ uses it to turn a data source type
		/// into a page caption.
		/// </summary>
		private readonly EventLocalizer eventLocalizer_;

		/// <summary>
		/// Parsed from the initialization XML in Initialize. Each page opened later, including
		/// pages opened from RunQuery_, is given this same instance.
		/// </summary>
		private WindowConfig windowConfig_;

		/// <summary>
		/// The page that raised the most recent right-click. The grid menu handlers and
		/// SaveEventShadows_ act on this page, which is not always the active one.
		/// </summary>
		private EventViewWindow eventViewWindowSender_;
		/// <summary>
		/// A single context menu built in Init_ and shared by all pages. The Show All Logs item is
		/// the parent of the device, policy, user and host sub-items.
		/// </summary>
		private QContextMenu eventGridMenu_;
		private QMenuItem eventGridMenuItemSaveShadows_;
		private QMenuItem eventGridMenuItemShowAllLogs_;
		private QMenuItem eventGridMenuItemShowAllDeviceLogs_;
		private QMenuItem eventGridMenuItemShowAllPolicyLogs_;
		private QMenuItem eventGridMenuItemShowAllUserLogs_;
		private QMenuItem eventGridMenuItemShowAllHostLogs_;
		private QMenuItem eventGridMenuItemCopyDeviceInfo_;
		/// <summary>
		/// Computed once in the constructor. It sets whether the user and host log items are
		/// visible in the grid menu.
		/// </summary>
		private readonly bool hasViewUserInformationRights_;

		/// <summary>
		/// Raised through DataFetchingStarded and DataFetchingStopped, with the page as the sender.
		/// </summary>
		public event EventViewWindowDataFetchingStartedEventHandler OnEventViewWindowDataFetchingStarted;
		public event EventViewWindowDataFetchingStoppedEventHandler OnEventViewWindowDataFetchingStopped;
		public event EventViewWindowDomainTreeShowContextMenuEventHandler OnEventViewWindowDomainTreeShowContextMenu;

		#region Constructors and initialization
		/// <summary>
		/// Name of the context that Activate pushes onto UIContextManager. WorldName also returns
		/// it.
		/// </summary>
		private const string WORLD_NAME = "EventsWorld";

		/// <summary>
		/// Expected UIContextManager depth once this world's context is entered. ActivatePage_
		/// pushes a page context only at exactly this depth, and ActivateRow_ pushes a row context
		/// only at PAGE_CONTEXT_LEVEL.
		/// </summary>
		private const int WORLD_CONTEXT_LEVEL = 2;
		private const int PAGE_CONTEXT_LEVEL = 3;

		/// <summary>
		/// Both arguments must be non-null, and the initializer's event sink URL and user name must
		/// be non-empty. Otherwise the constructor throws before it touches any state. It then
		/// resolves services, checks the user's access right, registers features, lays out the
		/// control and builds the grid menu.
		/// </summary>
		public EventWorld(IEventReaderClientFactory eventReaderClientFactory, Initializer initializer)
		{
			if ( eventReaderClientFactory == null ) throw new ArgumentNullException("eventReaderClientFactory");
			if ( initializer == null ) throw new ArgumentNullException("initializer");
			if ( string.IsNullOrEmpty(initializer.EventSinkURL) ) throw new ArgumentException("initializer.EventSinkURL");
			if ( string.IsNullOrEmpty(initializer.LoggedInUserName) ) throw new ArgumentException("initializer.LoggedInUserName");

			this.eventReaderClientFactory_ = eventReaderClientFactory;
			this.resourceManager_ = LocalizationUtils.OpenResource(RESOURCE_NAME);

			imageNormal_ = EventUiUtils.GetResourceImage("General.LogsIconNormal.gif");
			imageHover_ = EventUiUtils.GetResourceImage("General.LogsIconNormal.gif");
			imagePressed_ = EventUiUtils.GetResourceImage("General.LogsIconSelected.gif");

			// DomainTreeLogic is resolved from the common service registry by name. It is handed
			// to every page and to the domain tree controls built for the user and host filters.
			var registry = DIUtils.GetComponent<Caltavex.Utils.Services.IServiceRegistry>("commonServiceRegistry");
			treeLogic_ = registry.GetService<DomainTreeLogic>("DomainTreeLogic");
			var accessRightsValidator = DIUtils.GetComponent<Caltavex.Common.Login.AccessRightsValidator>("AccessRightsValidator");
			// Evaluated once here, so a rights change has no effect on this instance afterwards.
			this.hasViewUserInformationRights_ = accessRightsValidator.Validate("logs", Caltavex.Common.Login.AccessRights.Rights.VIEW_USER_INFORMATION, false);

			this.loggedInUserName_ = initializer.LoggedInUserName;
			this.tracer_ = TracerFactory.GetTracer(typeof (EventViewWindow));
			this.eventSinkURL_ = initializer.EventSinkURL;
			// All three context flags start false. Activate and the page and row helpers set them
			// as contexts are entered.
			this.currentContext_ = false;
			this.currentContextPage_ = false;
			this.currentContextRow_ = false;
			this.eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);

			// Runs before any page exists, because pages are created only later, in Initialize and
			// RunQuery_.
			QueryFilterControlFactory.Initialize(eventLocalizer_, resourceManager_);
			FeatureManager.AddFeatureRange(Feature.CreateFeatures(this));
			InitializeComponent();
			Init_();
		}
		#region Strings
		/// <summary>
		/// Holds resource keys, not display text. Each key is passed to LocalizationUtils.GetString
		/// with resourceManager_. Keys ending in _CAPTION are message box titles that pair with the
		/// key of the same stem.
		/// </summary>
		public abstract class Strings
		{
			public const string QUERY_ALREADY_EXISTS = "EventWorld_QueryAlreadyExists";
			public const string QUERY_ALREADY_EXISTS_CAPTION = "EventWorld_QueryAlreadyExists_Caption";
			public const string FAILED_SAVING_QUERY = "EventWorld_FailedSavingQuery";
			public const string FAILED_SAVING_QUERY_CAPTION = "EventWorld_FailedSavingQuery_Caption";
			public const string CONFIRM_DELETE_QUERY = "EventWorld_ConfirmDeleteQuery";
			public const string CONFIRM_DELETE_QUERY_CAPTION = "EventWorld_ConfirmDeleteQuery_Caption";
			public const string FAILED_DELETING_QUERY = "EventWorld_FailedDeletingQuery";
			public const string FAILED_DELETING_QUERY_CAPTION = "EventWorld_FailedDeletingQuery_Caption";
			public const string DELETING_ACTIVE_QUERY = "EventWorld_DeletingActiveQuery";
			public const string DELETING_ACTIVE_QUERY_CAPTION = "EventWorld_DeletingActiveQuery_Caption";
			public const string EDITING_ACTIVE_QUERY = "EventWorld_EditingActiveQuery";
			public const string EDITING_ACTIVE_QUERY_CAPTION = "EventWorld_EditingActiveQuery_Caption";
			public const string ACCESS_DENIED = "EventWorld_AccessDenied";
			public const string ACCESS_DENIED_CAPTION = "EventWorld_AccessDenied_Caption";
			public const string EMPTY_DOMAIN_TREE = "EventWorld_EmptyDomainTree";
			public const string EMPTY_DOMAIN_TREE_CAPTION = "EventWorld_EmptyDomainTree_Caption";
			public const string SAVE_SHADOWS_DESC = "EventWorld_SaveShadows_Desc";
			public const string SAVE_SHADOWS_FAILED = "EventWorld_SaveShadowsFailed_Text";
			public const string SAVE_SHADOWS_FAILED_CAPTION = "EventWorld_SaveShadowsFailed_Caption";
			public const string SAVE_SHADOWS_SUCCESS = "EventWorld_SaveShadowsSuccess_Text";
			public const string SAVE_SHADOWS_SUCCESS_CAPTION = "EventWorld_SaveShadowsSuccess_Caption";
			public const string SAVE_SHADOWS_NOT_ALL_SUCCESS = "EventWorld_SaveShadowsNotAllSuccess_Text";
			public const string SAVE_SHADOWS_NONE_SAVED = "EventWorld_SaveShadowsNoneSaved_Text";
			public const string COULDNT_COPY_DEVICE_INFO = "IncidentInfoControl_btnCopy_CouldntCopyDeviceInfo";
			public const string COULDNT_COPY_DEVICE_INFO_CAPTION = "IncidentInfoControl_btnCopy_TitleCouldntCopyDeviceInfo";
			public const string TITLE = "EventWorld_Title";
			public const string ALL_LOGS = "EventWorld_AllLogs";
			public const string QUERY_FILES = "EventWorld_QueryFiles";
			public const string QUERIES = "EventWorld_Queries";
			public const string INCIDENT_INFO_TITLE = "EventWorld_IncidentInformationWindow_Title";
			public const string INCIDENT_INFO_WIDTH = "EventWorld_IncidentInformationWindow_Width";
			public const string INCIDENT_INFO_HEIGHT = "EventWorld_IncidentInformationWindow_Height";
			public const string GRID_MENU_ITEM_SAVE_SHADOWS = "EventWorld_eventGridMenuItemSaveShadows";
			public const string GRID_MENU_ITEM_SHOW_ALL_LOGS = "EventWorld_eventGridMenuItemShowAllLogs";
			public const string GRID_MENU_ITEM_SHOW_ALL_DEVICE_LOGS = "EventWorld_eventGridMenuItemShowAllDeviceLogs";
			public const string GRID_MENU_ITEM_SHOW_ALL_POLICY_LOGS = "EventWorld_eventGridMenuItemShowAllPolicyLogs";
			public const string GRID_MENU_ITEM_SHOW_ALL_USER_LOGS = "EventWorld_eventGridMenuItemShowAllUserLogs";
			public const string GRID_MENU_ITEM_SHOW_ALL_HOST_LOGS = "EventWorld_eventGridMenuItemShowAllHostLogs";
			public const string GRID_MENU_ITEM_COPY_DEVICE_INFO = "EventWorld_eventGridMenuItemCopyDeviceInfo";
			public const string SHOW_LOGS_FROM_DEVICE_QUERY_NAME = "EventWorld_ShowLogsFromDevice_QueryName";
			public const string SHOW_LOGS_FROM_POLICY_QUERY_NAME = "EventWorld_ShowLogsFromPolicy_QueryName";
			public const string SHOW_LOGS_FROM_UNAVILABLE = "EventWorld_ShowLogsFrom_Unavilable";
		}
		#endregion

		#region IWorld properties

		/// <summary>
		/// Returns null when no page has the ActivePageID, for example before Initialize has opened
		/// any page. The as cast also returns null for a page that is not an EventViewWindow.
		/// </summary>
		private EventViewWindow ActiveWindow
		{
			get
			{
				if (this.PagesControl.ContainsKey(ActivePageID))
					return PagesControl[ActivePageID] as EventViewWindow;
				return null;
			}
		}

		/// <summary>
		/// Applied to each new page and to the dialogs opened from this world.
		/// </summary>
		public Color PopupsBackColor
		{
			get;
			set;
		}

		/// <summary>
		/// The setter pushes the new value to every open page and remembers it for pages opened
		/// later.
		/// </summary>
		public bool ContentInspectionEnabled
		{
			get { return contentInspectionEnabled_; }
			set
			{
				contentInspectionEnabled_ = value;
				foreach (EventViewWindow eventWindow in PagesControl.Values)
				{
					eventWindow.ContentInspectionEnabled = contentInspectionEnabled_;
				}
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Rebuilds all pages. It closes the existing pages, works out which data source types to
		/// show, opens one page per type in Index order and makes the first one active. Any
		/// exception is traced and rethrown to the caller.
		/// </summary>
		public void Initialize(XmlElement initElement)
		{
			this.CloseAllPages();

			try
			{
				var componentRegistry = DIUtils.GetComponent<Caltavex.Utils.Services.IServiceRegistry>("commonServiceRegistry");
				var licenceInfo = componentRegistry.GetService<Caltavex.Utils.Licensing.ILicensingInfo>();
				var enabledFeatures = licenceInfo.GetEnabledFeatures();
				// The licensed features, converted to ApplicationFeatures values. A data source is
				// shown only if its RequiredFeature shares at least one bit with one of these
				// values.
				var enabledAppFeatures = ListUtils.GetEnumList<ApplicationFeatures>(enabledFeatures);
			
				EventViewWindow activeWindow = null;

				// Keyed by DataSource.Index, so pages open in index order rather than enum order.
				// Two visible types with the same Index would make Add throw.
				SortedDictionary<int, DataSource.Types> visibleTypes = new SortedDictionary<int, DataSource.Types>();
				foreach (DataSource.Types type in Enum.GetValues(typeof(DataSource.Types)))
				{
					DataSource tmpDataSource = Query.DatasourceConfig[type];
					// Skips types that have no config or are not visible. ContainsValue keeps each
					// type at most once.
					if (tmpDataSource != null && tmpDataSource.Visible && !visibleTypes.ContainsValue(type))
					{
                        bool enabled = false;
                        foreach (ApplicationFeatures appFeature in enabledAppFeatures)
                        {
                            // Bitwise test. For example, a RequiredFeature of 0b0110 and a
                            // licensed feature of 0b0010 give a nonzero result, so the source is
                            // enabled. A RequiredFeature of zero never matches.
                            if ((tmpDataSource.RequiredFeature & appFeature) != 0)
                            {
                                enabled = true;
                                break;
                            }
                        }

                        if (enabled)
                        {
                            visibleTypes.Add(tmpDataSource.Index, type);
                        }
					}
				}

				// Must be assigned before the loop, because OpenNewWindow reads the windowConfig_
				// field when it sets each page's Config.
				windowConfig_ = new WindowConfig(initElement);
				foreach(var item in visibleTypes)
				{
                    EventViewWindow eVW = OpenNewWindow(item.Value, windowConfig_);
					// The first page opened has the lowest Index, and it becomes the active page.
					if (activeWindow == null)
						activeWindow = eVW;
				}

				// When no type is both visible and licensed, no page is opened and ActivePageID
				// stays unchanged.
				if (activeWindow != null)
				{
					ActivePageID = activeWindow.ID;
				}

			}
			catch(Exception ex)
			{
				tracer_.Error(ex, "Got error during Logs World initialization");
				throw;
			}
		}

		public void RefreshWorldTree()
		{
			foreach (EventViewWindow window in PagesControl.Values)
				window.RefreshTree();
		}

		/// <summary>
		/// Affects only the pages open now. Pages opened later are given treeLogic_ from the
		/// constructor.
		/// </summary>
		public void InitTreeLogic(DomainTreeLogic treeLogic)
		{
			foreach(EventViewWindow window in PagesControl.Values)
				window.InitTreeLogic(treeLogic);
		}

		#region events
		/// <summary>
		/// Opens a page on the unsaved default All Logs query for the type.
		/// </summary>
		public EventViewWindow OpenNewWindow(DataSource.Types type, WindowConfig windowConfig)
		{
			return OpenNewWindow(this.CreateDefaultQuery(type), windowConfig);
		}

		public EventViewWindow OpenNewWindow(Caltavex.Common.Queries.Query query, WindowConfig windowConfig)
		{
		    return OpenNewWindow(query, null, windowConfig);
		}

        /// <summary>
        /// Creates a page with its own new event reader client and subscribes it to the shared
        /// handlers. It then adds the page as a tab whose caption comes from the page's applied
        /// query type and whose icon comes from query.Type. The page's Config comes from the
        /// windowConfig_ field set in Initialize.
        /// </summary>
        public EventViewWindow OpenNewWindow(Caltavex.Common.Queries.Query query, ExtendedDomainTreeControl.ExtendedDomainTreeState exDomainTreeState, WindowConfig windowConfig)
        {
            EventViewWindow eventView = new EventViewWindow(this.eventReaderClientFactory_.CreateEventReaderClient(),
                this.treeLogic_, this, query, exDomainTreeState);

            eventView.Config = this.windowConfig_;

            string pageCaption = ConstructWindowTitle_(eventView.AppliedQueryType);

            eventView.BackColor = this.PopupsBackColor;
            eventView.OnEventRightClick += this.eventRightClickEventHandler_;
            eventView.OnDomainTreeShowContextMenu += this.domainTreeShowContextMenuEventHandler_;

            eventView.ContentInspectionEnabled = contentInspectionEnabled_;

            eventView.IncidentFullViewClicked += this.eventViewWindow_IncidentFullViewClicked;
            eventView.OnIncidentRowChanged += this.incidentRowChangedHandler_;

            AddPage(pageCaption, eventView, EventUiUtils.ToIcon(query.Type));

            eventView.DomainTreeWidthRatio = this.domainTreeInitialWidthRatio_; // Should be after AddPage

		    return eventView;
        }

		/// <summary>
		/// Toggles the full view. If the control is already in full view inside a form, the form is
		/// closed; its FormClosing handler docks the controls back into the pages. Otherwise the
		/// control is moved into a new form, fills it, and is shown modally until that form closes.
		/// </summary>
		private void eventViewWindow_IncidentFullViewClicked(object sender, IncidentInfoControl incidentInfoControl)
		{
			if (incidentInfoControl.IsFullView && incidentInfoControl.ParentForm != null)
			{
				// Close raises FormClosing, which runs CloseIncidentViewForm_ before IsFullView is
				// cleared here.
				incidentInfoControl.ParentForm.Close();
				incidentInfoControl.IsFullView = false;
				return;
			}

			Form fullViewForm = CreateFullIncidentViewForm_();
			fullViewForm.Controls.Add(incidentInfoControl);
			incidentInfoControl.Dock = DockStyle.Fill;
			incidentInfoControl.IsFullView = true;
			fullViewForm.ShowDialog();
		}

		/// <summary>
		/// Shows the query manager modally for a type and attaches the delete, edit, export, new,
		/// run and rename handlers. queryManagerDialog_ refers to the dialog only while it is open.
		/// After the using block disposes it, the field is reset so that later null checks treat
		/// the manager as closed.
		/// </summary>
		public void OpenQueryManager(DataSource.Types type, IWin32Window owner)
		{
			using (queryManagerDialog_ = new QueryManagerDialog(type, eventReaderClientFactory_.EventReader, this.resourceManager_, tracer_))
			{
				queryManagerDialog_.Font = this.Font;
				queryManagerDialog_.BackColor = this.PopupsBackColor;
				queryManagerDialog_.OnDelete += new QueryManagerDialog.QueryManagerDialogDeleteEventHandler(queryManagerDialog_OnDelete_);
				queryManagerDialog_.OnEdit += new QueryManagerDialog.QueryManagerDialogEditEventHandler(queryManagerDialog_OnEdit_);
				queryManagerDialog_.OnExport += new QueryManagerDialog.QueryManagerDialogExportEventHandler(queryManagerDialog_OnExport_);
				queryManagerDialog_.OnNew += new QueryManagerDialog.QueryManagerDialogNewEventHandler(queryManagerDialog_OnNew_);
				queryManagerDialog_.OnRun += new QueryManagerDialog.QueryManagerDialogRunEventHandler(queryManagerDialog_OnRun_);
				queryManagerDialog_.OnRename += new QueryManagerDialog.QueryManagerDialogRenameEventHandler(queryManagerDialog_OnRename_);

				ControlUtils.ShowDialog(queryManagerDialog_, owner);
			}
			queryManagerDialog_ = null;
		}

		public void OpenQueryManager()
		{
            // With no active page, the manager opens on the ALL type.
            DataSource.Types queryType = ActiveWindow == null ? DataSource.Types.ALL : ActiveWindow.AppliedQueryType;
			OpenQueryManager(queryType, this);
		}

		[Feature("RefreshLogWorld")]
		public void RefreshActiveWindow()
		{
			// Does nothing when no page is open.
			if( PagesControl.Count == 0 )
				return;

			ActiveWindow.RefreshEventList();
		}

		public void EditQuery(Query query)
		{
			OpenQueryPropertiesDialog_(query);
		}

		/// <summary>
		/// Builds a new unsaved (offline) query owned by the logged-in user, with an untitled name,
		/// and opens it in the properties dialog. Saving it from there goes through
		/// CreateNewQuery_.
		/// </summary>
		public void CreateQuery(DataSource.Types type)
		{
			Query query = Query.CreateOffline(type);
			query.CreatedBy = loggedInUserName_;
			query.Name = EventUiUtils.GetUntitledQueryName(this.resourceManager_);
			OpenQueryPropertiesDialog_(query);
		}

		/// <summary>
		/// Finds the tab that holds caller, matched by reference, and resets its caption from the
		/// page's current applied query type. The cast assumes every page is an EventViewWindow.
		/// </summary>
		public void SetWindowTitle(EventViewWindow caller)
		{
			foreach(KeyValuePair<int, IWindow> pair in this.PagesControl)
			{
				EventViewWindow window = (EventViewWindow)pair.Value;
				if (window == caller)
				{
					SetPageCaption(pair.Key, ConstructWindowTitle_(caller.AppliedQueryType));
				}
			}
		}

		/// <summary>
		/// Passes getBody straight to the shared event reader. GetRecentlyViewedQueries calls it
		/// with false.
		/// </summary>
		public Query[] GetAllQueries(bool getBody)
		{
			IEventReader eventLogReader = eventReaderClientFactory_.EventReader;
			return eventLogReader.GetAllQueries(getBody);
		}

		public void DataFetchingStarded(EventViewWindow window)
		{
			this.FireOnEventViewWindowDataFetchingStarted_(window);
		}

		public void DataFetchingStopped(EventViewWindow window)
		{
			this.FireOnEventViewWindowDataFetchingStopped_(window);
		}

		/// <summary>
		/// Exports through a separate client set up with the active page's running query and domain
		/// filter. If LoadDomainFilterSettings returns false, an empty domain tree error is shown
		/// and no dialog opens. The client is disposed after the export dialog closes.
		/// </summary>
		[Feature("ExportLogs")]
		public void ExportQueryResults()
		{
			using(IEventReaderClient client = eventReaderClientFactory_.CreateEventReaderClient())
			{
				client.Filter = this.ActiveWindow.GetRunningQuery();
				if ( this.ActiveWindow.LoadDomainFilterSettings(client) == false )
				{
					MessageBoxUtils.ShowError(this, LocalizationUtils.GetString(resourceManager_, Strings.EMPTY_DOMAIN_TREE), LocalizationUtils.GetString(resourceManager_, Strings.EMPTY_DOMAIN_TREE_CAPTION));
					return;
				}

				using (ExportQueryResultsDialog dialog = new ExportQueryResultsDialog(client, tracer_))
				{
					dialog.BackColor = this.PopupsBackColor;
					dialog.ShowDialog();
				}
			}
		}

		/// <summary>
		/// The query is unsaved (offline) and carries the localized All Logs name.
		/// CreateDefaultQuery gives the startup pages their query and also serves as the fallback
		/// when OpenEventQuery gets a null query.
		/// </summary>
		public Query CreateDefaultQuery(DataSource.Types type)
		{
			Query query = Query.CreateOffline(type);
			query.CreatedBy = loggedInUserName_;
			query.Name = LocalizationUtils.GetString(resourceManager_, Strings.ALL_LOGS);
			return query;
		}

		#region Properties
		/// <summary>
		/// Write-only. Values below 0 or above 1 throw, and 0 and 1 are both accepted. For example,
		/// 0.25 gives a quarter of the page width to the tree. It only affects pages opened after
		/// it is set.
		/// </summary>
		public float DomainTreeInitialWidthRatio
		{
			set
			{
				if (value < 0 || value > 1)
				{
					throw new ArgumentOutOfRangeException("DomainTreeInitialWidthRatio must be between 0 and 1");
				}
				this.domainTreeInitialWidthRatio_ = value;
			}
		}

		public int MaxShadowFileDownloadSize
		{
			set
			{
		 	}
		}

		#endregion

		/// <summary>
		/// Shows the import dialog modally, passing it the event sink URL from the initializer.
		/// </summary>
		[Feature("ImportOfflineLogs")]
		public void ImportOfflineLogs()
		{
			using (EventsImportDialog importDialog = new EventsImportDialog(tracer_, resourceManager_, eventSinkURL_))
			{
				importDialog.ShowDialog(this);
			}
		}

		public delegate void EventViewWindowDataFetchingStartedEventHandler(object sender, EventArgs e);
		public delegate void EventViewWindowDataFetchingStoppedEventHandler(object sender, EventArgs e);
		public delegate void EventViewWindowDomainTreeShowContextMenuEventHandler(object sender, ContextMenuArgs e);
		/// <summary>
		/// Lets OpenEventQuery(QueryData) marshal a call to itself onto the UI thread.
		/// </summary>
		private delegate void OpenEventQueryCallback(QueryData queryData);

		/// <summary>
		/// Constructor settings. Both properties start null, and the EventWorld constructor rejects
		/// a null or empty value in either one.
		/// </summary>
		public class Initializer
		{
			public Initializer()
			{
				LoggedInUserName = null;
				EventSinkURL = null;
			}

			public string LoggedInUserName
			{
				get;
				set;
			}

			public string EventSinkURL
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Event sink URL from the initializer, passed only to the import dialog.
		/// </summary>
		private readonly string eventSinkURL_;
		#endregion

		/// <summary>
		/// Raised by Activate with WorldName, so that the host can bring this world forward.
		/// </summary>
		public event ShowWorldHandler ShowWorld;

		#region IWorld methods
		/// <summary>
		/// Each flag records that this class pushed the world, page or row context, so that each
		/// context is exited only if it was entered.
		/// </summary>
		private bool currentContext_;
		private bool currentContextPage_;
		private bool currentContextRow_;

		/// <summary>
		/// Enters the contexts from the outside in: world, then page, then row. ActivatePage_
		/// already calls ActivateRow_, so the second call does nothing once the row flag is set.
		/// </summary>
		public void Activate()
		{
			if( ShowWorld != null )
				ShowWorld(WorldName);

			if( !currentContext_ )
			{
				UIContextManager.EnterContext(WORLD_NAME);
				currentContext_ = true;
			}

			ActivatePage_();
			ActivateRow_();
		}

		/// <summary>
		/// Exits the contexts from the inside out: row, then page, then world, so the innermost
		/// context is popped first. DeactivatePage_ also pops the row, and the repeated call is
		/// harmless because the flag is already cleared.
		/// </summary>
		public void Deactivate()
		{
			DeactivateRow_();
			DeactivatePage_();
			
			if( currentContext_ )
			{
				UIContextManager.ExitContext();		// WORLD
				currentContext_ = false;
			}
		}

		public string WorldName
		{
			get { return EventWorld.WORLD_NAME; }
		}

		public string Title
		{
			get { return LocalizationUtils.GetString(resourceManager_, Strings.TITLE); }
		}

		public Image Image
		{
			get { return imageNormal_; }
		}

		public Image ImageHover
		{
			get { return imageHover_; }
		}

		public Image ImagePressed
		{
			get { return imagePressed_; }
		}

		public Control Control
		{
            get { return this; }
		}

		/// <summary>
		/// Always true for this world.
		/// </summary>
		public bool CanClose
		{
			get 
			{ 
				return true; 
			}
		}
		#endregion

		#region Feature-able methods
		[Feature("ActivateLogsWorld")]
		public void ActivateLogsWorld()
		{
			Activate();
		}

		/// <summary>
		/// Each NewXxx feature passes a null query, so OpenEventQuery runs the default All Logs
		/// query for that type.
		/// </summary>
		[Feature("NewAllClientEventsQuery")]
		public void NewAllClientEventsQuery()
		{
			OpenEventQuery(DataSource.Types.ALL, null);
		}

		[Feature("NewDataEventsQuery")]
		public void NewDataEventsQuery()
		{
			OpenEventQuery(DataSource.Types.DATA, null);
		}

		[Feature("NewHdeEventsQuery")]
		public void NewHdeEventsQuery()
		{
			OpenEventQuery(DataSource.Types.HDE, null);
		}

		[Feature("NewDeviceEventsQuery")]
		public void NewDeviceEventsQuery()
		{
			OpenEventQuery(DataSource.Types.DEVICE, null);
		}

		[Feature("NewAdminEventsQuery")]
		public void NewAdminEventsQuery()
		{
			OpenEventQuery(DataSource.Types.ADMIN, null);
		}

		[Feature("NewServerEventsQuery")]
		public void NewServerEventsQuery()
		{
			OpenEventQuery(DataSource.Types.SERVER, null);
		}

		[Feature("OpenEventQuery")]
		public void OpenEventQuery(DataSource.Types type, Query query)
		{
			OpenEventQuery(type, query, null);
		}

		/// <summary>
		/// A null exTreeObject passes through the cast. Any object that is not an
		/// ExtendedDomainTreeState throws InvalidCastException. The method switches to a page of
		/// the given type, suspends its refresh, optionally loads the tree state, runs the query,
		/// resumes refresh on the active page and activates the world.
		/// </summary>
		[Feature("OpenEventQueryWithTree")]
		public void OpenEventQuery(DataSource.Types type, Query query, object exTreeObject)
		{
			ExtendedDomainTreeControl.ExtendedDomainTreeState domainTreeState =
				(ExtendedDomainTreeControl.ExtendedDomainTreeState)exTreeObject;

			// Every page of the type is suspended. If several pages share the type, the last one
			// visited becomes the active page.
			foreach( EventViewWindow eventWindow in PagesControl.Values )
			{
				if( eventWindow.AppliedQueryType == type )
				{
					eventWindow.SuspendRefreshEventList();
					ActivePageID = eventWindow.ID;
				}
			}

			if (domainTreeState != null)
			{
				ActiveWindow.LoadExtendedDomainTreeControl(domainTreeState);
			}

			// A null query falls back to the default All Logs query for the type.
			RunQuery_(query ?? CreateDefaultQuery(type));

			ActiveWindow.ResumeRefreshEventList();

			Activate();
		}

		/// <summary>
		/// Builds a query from QueryData field values. It marshals to the UI thread, builds a
		/// domain tree state that filters by user or computer, maps scope and id to a data source
		/// type, sets a time window and type-specific filters, and opens the query through the
		/// three-argument overload.
		/// </summary>
		[Feature("OpenEventQueryWithQueryData")]
		public void OpenEventQuery(QueryData queryData)
		{
			// Invoke blocks until the UI-thread call finishes. This call then returns without
			// repeating the work.
			if( this.InvokeRequired )
			{
				OpenEventQueryCallback callback = new OpenEventQueryCallback(OpenEventQuery);
				this.Invoke(callback, new object[]{queryData});
				return;
			}

			// The control is built only to produce a state object through GetState, and it is
			// disposed after that.
			using( ExtendedDomainTreeControl domainTreeControl = new ExtendedDomainTreeControl() )
			{
				var registry = DIUtils.GetComponent<Caltavex.Utils.Services.IServiceRegistry>("commonServiceRegistry");
				var domainTreeLogic = registry.GetService<DomainTreeLogic>("DomainTreeLogic");
				domainTreeControl.Initialize(domainTreeLogic, true);
				domainTreeControl.BackColor = ControlUtils.CommonBackgroundColor;
				domainTreeControl.ActiveSearchType = ExtendedDomainTreeControl.SearchType.CONTAINS_TEXT_SEARCH;
				domainTreeControl.ExactMatch = true;
				domainTreeControl.AvailableFilters = DirectoryObject.ObjectType.USER | DirectoryObject.ObjectType.COMPUTER | DirectoryObject.ObjectType.LDAP_USER;
				
				// The user name takes priority. The computer name is used only when the user field
				// is null or empty.
				if (!string.IsNullOrEmpty(queryData[QueryData.Fields.USER]))
				{
					domainTreeControl.SelectedFilter = DirectoryObject.ObjectType.USER;
					domainTreeControl.FilterByNameText = queryData[QueryData.Fields.USER];
				}
				else
				{
					domainTreeControl.SelectedFilter = DirectoryObject.ObjectType.COMPUTER;
					domainTreeControl.FilterByNameText = queryData[QueryData.Fields.COMPUTER];
				}

				ExtendedDomainTreeControl.ExtendedDomainTreeState domainTreeState = domainTreeControl.GetState();

				// Enum.Parse throws when the scope or id text is null or does not name a member,
				// and that exception propagates to the caller.
				DataSource.Types type = EventUtils.GetClientEventSourceType(
					(Event.Scopes)Enum.Parse(typeof(Event.Scopes), queryData[QueryData.Fields.SCOPE]),
					(Event.Ids)Enum.Parse(typeof(Event.Ids), queryData[QueryData.Fields.ID]));
				// An UNKNOWN type opens nothing.
				if( type == DataSource.Types.UNKNOWN )
				{
					return;
				}

				Query query = Query.CreateOffline(type);
				query.Name = "Command Line Query";

				// DateTime.Parse uses the current culture. The window runs from 11 hours before to
				// 1 hour after the timestamp. For example, 14:00 gives 03:00 to 15:00 on the same
				// day.
				DateTime dateTime = DateTime.Parse(queryData[QueryData.Fields.TIMESTAMP]);
				TimeFilter timeFilter = (TimeFilter)query.Body[ClientEventsProperties.EventTimeGMT.ToString()];
				timeFilter.Enabled = true;
				timeFilter.Modifier = TimeFilter.Modifiers.ON;
				//The times displayed and asked for the user are in local time zone
				timeFilter.RangeFromTime = dateTime - new TimeSpan(11, 0, 0);
				timeFilter.RangeToTime = dateTime + new TimeSpan(1, 0, 0);
				timeFilter.UseRangeToSection = true;

				// For device queries, the model, class and router filters are each enabled only
				// when their field is non-empty.
				if (type == DataSource.Types.DEVICE)
				{
					if( !string.IsNullOrEmpty(queryData[QueryData.Fields.MODEL]) )
					{
						TextFilter modelFilter = (TextFilter)query.Body[ClientEventsProperties.DEVICE_MODEL.ToString()];
						modelFilter.Enabled = true;
						modelFilter.Text = queryData[QueryData.Fields.MODEL];
					}

					if( !string.IsNullOrEmpty(queryData[QueryData.Fields.CLASS]) )
					{
						TextFilter classFilter = (TextFilter)query.Body[ClientEventsProperties.DEVICE_CLASS.ToString()];
						classFilter.Enabled = true;
						classFilter.Text = queryData[QueryData.Fields.CLASS];
					}

					if( !string.IsNullOrEmpty(queryData[QueryData.Fields.ROUTER]) )
					{
						// The router text goes to the NETWORK_ROUTER filter.
						TextFilter classFilter = (TextFilter)query.Body[ClientEventsProperties.NETWORK_ROUTER.ToString()];
						classFilter.Enabled = true;
						classFilter.Text = queryData[QueryData.Fields.ROUTER];
					}
				}
				else if (type == DataSource.Types.DATA)
				{
					if( !string.IsNullOrEmpty(queryData[QueryData.Fields.FILE]) )
					{
						TextFilter fileNameFilter =
							(TextFilter)query.Body[InspectorEventsProperties.FILE_NAME1.ToString()];
						fileNameFilter.Enabled = true;
						fileNameFilter.Text = queryData[QueryData.Fields.FILE];
					}

					if( !string.IsNullOrEmpty(queryData[QueryData.Fields.DESTINATION]) )
					{
						TextFilter fileDestFilter = (TextFilter)query.Body[FileEventsProperties.DEST_FILE.ToString()];
						fileDestFilter.Enabled = true;
						fileDestFilter.Text = queryData[QueryData.Fields.DESTINATION];
					}

					// Applied only when the value parses as a long. For example, "3" sets both
					// Include and Values to {3}, while non-numeric text is ignored.
					long imProtocol;
					if( !string.IsNullOrEmpty(queryData[QueryData.Fields.IM_PROTOCOL])
						&& long.TryParse(queryData[QueryData.Fields.IM_PROTOCOL], out imProtocol) )
					{
						EnumerationFilter protocolFilter = (EnumerationFilter)query.Body[FileEventsProperties.DEST_IM_PROTOCOL.ToString()];
						protocolFilter.Enabled = true;
						protocolFilter.Include = new long[] {imProtocol};
						protocolFilter.Values = new long[] {imProtocol};
					}
				}

				long osType;
				// Applied to every type except SERVER. long.TryParse returns false for null or
				// empty text, so no separate emptiness check is needed.
				if( type != DataSource.Types.SERVER &&
					 long.TryParse(queryData[QueryData.Fields.OS], out osType) )
				{
					EnumerationFilter osTypeFilter = (EnumerationFilter)query.Body[ClientEventsProperties.OS_TYPE.ToString()];
					osTypeFilter.Enabled = true;
					osTypeFilter.Include = new long[] {osType};
					osTypeFilter.Values = new long[] {osType};
				}

				// The state travels as exTreeObject, and the three-argument overload casts it
				// back.
				OpenEventQuery(type, query, domainTreeState);
			}
		}

		/// <summary>
		/// Returns the queries that have been viewed, keyed and ordered by LastViewedDate through
		/// DateTimeComparer. Queries whose date equals TimingUtils.DateTimeNullValue are left out.
		/// Each value combines the type, name, modification date and the query itself.
		/// </summary>
		[Feature("GetRecentlyViewedQueries")]
		public SortedList GetRecentlyViewedQueries()
		{
			// This default list is returned unchanged when the server returns null or no queries.
			SortedList recentlyViewedQueries = new SortedList();

			Query[] queries = GetAllQueries(false);
			if( (queries != null) && (queries.Length > 0) )
			{
				DateTimeComparer comparer = new DateTimeComparer();
				recentlyViewedQueries = new SortedList(comparer, queries.Length);

				foreach( Query query in queries )
				{
					if( !query.LastViewedDate.Equals(TimingUtils.DateTimeNullValue) )
					{
                        RecentlyViewedInformation reVeIn = new RecentlyViewedInformation((ulong)query.Type, query.Name, query.LastModifiedDate, query);
                        recentlyViewedQueries.Add(query.LastViewedDate, reVeIn);
					}
				}
			}

			return recentlyViewedQueries;
		}

		#endregion

		/// <summary>
		/// Enters the page context only when the stack is exactly at world depth, so it nests
		/// directly under this world's context. For example, at depth 2 it pushes the query type
		/// name, which makes depth 3, and ActivateRow_ can then push the row.
		/// </summary>
		private void ActivatePage_()
		{
			if( UIContextManager.Count == EventWorld.WORLD_CONTEXT_LEVEL && !currentContextPage_ && null != this.ActiveWindow)
			{
				UIContextManager.EnterContext(ActiveWindow.AppliedQueryType.ToString());					// PAGE (Query Type)
				currentContextPage_ = true;
			}

			ActivateRow_();		// EventRow
		}
		
		private void DeactivatePage_()
		{
			DeactivateRow_();

			if( currentContextPage_ )
			{
				UIContextManager.ExitContext();		// PAGE (Query Type)
				currentContextPage_ = false;
			}
		}
		
		/// <summary>
		/// Uses the active page's current incident channel. Nothing is pushed when no page is
		/// active.
		/// </summary>
		private void ActivateRow_()
		{
			if(null != this.ActiveWindow)
			{
				ActivateRow_(ActiveWindow.IncidentChannel);
			}
		}

		/// <summary>
		/// Pushes only at page depth 3. If some other context sits on the stack, or the row is
		/// already pushed, nothing happens.
		/// </summary>
		private void ActivateRow_(Channels channel)
		{
			if( UIContextManager.Count == EventWorld.PAGE_CONTEXT_LEVEL && !currentContextRow_ )
			{
				UIContextManager.EnterContext(channel.ToString());
				currentContextRow_ = true;
			}
		}

		/// <summary>
		/// Pops only the row context that this class pushed, then clears the flag.
		/// </summary>
		private void DeactivateRow_()
		{
			if( currentContextRow_ )
			{
				UIContextManager.ExitContext();
				currentContextRow_ = false;
			}
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// EventWorld
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Name = "EventWorld";
			this.Size = new System.Drawing.Size(336, 224);
			this.ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// Cleans each page's events data before base disposal. A failure on one page is traced and
		/// does not stop the rest. The pages collection is then cleared.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			foreach ( EventViewWindow window in this.PagesControl.Values )
			{
				try
				{
					window.CleanEventsData();
				}
				catch( Exception ex )
				{
					tracer_.Error("Failed to delete events data: " + ex.ToString());
				}
			}

			this.PagesControl.Clear();

			base.Dispose(disposing);                                                     
		}

		#region Event Handlers
		/// <summary>
		/// Asks one confirmation for the whole selection, then a second one for each query that a
		/// page has applied. Answering No to the second skips only that query. Each successful
		/// delete refreshes the manager list, closes the page that used the query, and removes the
		/// query from the lists of pages of the same type.
		/// </summary>
		private void queryManagerDialog_OnDelete_(object sender, QueryManagerDialogEventArgs e)
		{
			DialogResult dialogResult = MessageBoxUtils.ShowYesNoWarning(LocalizationUtils.GetString(resourceManager_, Strings.CONFIRM_DELETE_QUERY), LocalizationUtils.GetString(resourceManager_, Strings.CONFIRM_DELETE_QUERY_CAPTION));
			if (dialogResult == DialogResult.No)
				return;

			foreach(Query query in e.Queries)
			{
				bool queryIsInUse = false;
				// Stays -1 until a page that uses the query is found. It is read only when
				// queryIsInUse is true.
				int pageID = -1;
				foreach(KeyValuePair<int, IWindow> pair in this.PagesControl)
				{
					EventViewWindow window = (EventViewWindow)pair.Value;
					if (window.AppliedQueryId == query.Id)
					{
						queryIsInUse = true;
						pageID = pair.Key;
						break;
					}
				}

                if (queryIsInUse)
                {
                    dialogResult = MessageBoxUtils.ShowYesNoWarning(
                        LocalizationUtils.GetString(resourceManager_, Strings.DELETING_ACTIVE_QUERY, query.Name),
                        LocalizationUtils.GetString(resourceManager_, Strings.DELETING_ACTIVE_QUERY_CAPTION));
                    if (dialogResult == DialogResult.No)
                    {
                        continue;
                    }
                }

                if (DeleteQuery_(query))
                {
                    // queryManagerDialog_ is set here, because this handler is attached only
                    // inside OpenQueryManager.
                    queryManagerDialog_.RefreshQueryList();
                    if (queryIsInUse)
                    {
                        // Closed before the loop below walks the remaining pages.
                        Close(pageID);
                    }

                    foreach(EventViewWindow window in this.PagesControl.Values)
                    {
                        if (window.AppliedQueryType == query.Type)
                        {
                            window.RemoveQueryFromList(query);
                        }
                    }
                }

			}
		}

		/// <summary>
		/// Edits only the first selected query. If a page has it applied and the user answers No,
		/// nothing is opened.
		/// </summary>
		private void queryManagerDialog_OnEdit_(object sender, QueryManagerDialogEventArgs e)
		{
            bool queryIsInUse = false;
            Query query = e.Queries[0];
            foreach (EventViewWindow window in this.PagesControl.Values)
            {
                if (window.AppliedQueryId == query.Id)
                {
                    queryIsInUse = true;
                    break;
                }
            }
            if (queryIsInUse)
            {
                DialogResult dialogResult2 = MessageBoxUtils.ShowYesNoWarning(LocalizationUtils.GetString(resourceManager_, Strings.EDITING_ACTIVE_QUERY, query.Name),
                    LocalizationUtils.GetString(resourceManager_, Strings.EDITING_ACTIVE_QUERY_CAPTION));

                if (dialogResult2 == DialogResult.No)
                {
                    return;
                }
            }

            EditQuery(query);
		}

		/// <summary>
		/// The suggested file name is the query name for a single query, or the localized plural
		/// label otherwise. The filter label combines the branded product name with the localized
		/// file kind. The file is written only when the user answers OK.
		/// </summary>
		private void queryManagerDialog_OnExport_(object sender, QueryManagerDialogEventArgs e)
		{
			using (SaveFileDialog saveFile = new SaveFileDialog())
			{
				saveFile.Filter = string.Format("{0} {1} (*.spq)|*.spq",
                    BrandingUtils.GetText("PRODUCT_NAME"),
					LocalizationUtils.GetString(resourceManager_, Strings.QUERY_FILES));
				saveFile.DefaultExt = "spq";
				saveFile.FileName = (e.Queries.GetLength(0) == 1) ?
					(e.Queries[0].Name)
					: LocalizationUtils.GetString(resourceManager_, Strings.QUERIES);

				if (saveFile.ShowDialog(queryManagerDialog_) == DialogResult.OK)
				{
					QueryUtils.ExportQueries(e.Queries, saveFile.FileName);
				}
			}
		}

		private void queryManagerDialog_OnNew_(object sender, QueryManagerDialogEventArgs e)
		{
			CreateQuery(e.Type);
		}

		/// <summary>
		/// Runs the first selected query and closes the manager. The using block in
		/// OpenQueryManager then disposes the dialog.
		/// </summary>
		private void queryManagerDialog_OnRun_(object sender, QueryManagerDialogEventArgs e)
		{
			RunQuery_(e.Queries[0]);
			queryManagerDialog_.Close();
		}

		/// <summary>
		/// Refreshes the renamed entry in every page of the same query type.
		/// </summary>
		private void queryManagerDialog_OnRename_(object sender, QueryManagerDialogEventArgs e)
		{
			Query query = e.Queries[0];
			foreach(EventViewWindow window in this.PagesControl.Values)
			{
				if (window.AppliedQueryType == query.Type)
				{
					window.RefreshQueryInList(query);
				}
			}
		}



		/// <summary>
		/// Runs the edited query in a page, then closes the properties dialog.
		/// </summary>
		private void queryPropertiesDialog_Run_(object sender, EventArgs e)
		{
			RunQuery_(((QueryPropertiesDialogEventArgs)e).NewQuery);
			queryPropertiesDialog_.Close(false);
		}

		/// <summary>
		/// Reuses the active page when it shows the same data source type, and otherwise opens a
		/// new page. For example, if the active page is DEVICE and the query is DATA, a new DATA
		/// page opens even if one exists elsewhere. Offline queries are added to the page's list
		/// first, so SelectQuery can find them.
		/// </summary>
		private void RunQuery_(Query query)
		{
			if ((this.PagesControl.Count == 0) || (this.ActiveWindow.AppliedQueryType != query.Type))
			{
				this.OpenNewWindow(query, this.windowConfig_);
			}
			else
			{
				if (query.IsOffline)
				{
					ActiveWindow.AddQueryToList(query);
				}
				ActiveWindow.SelectQuery(query);
			}
		}

		/// <summary>
		/// An offline query is created on the server, and any other query is saved over its server
		/// copy. After success, the dirty flag is cleared and the pages of the same type are
		/// updated.
		/// </summary>
		private void queryPropertiesDialog_Save_(object sender, EventArgs e)
		{
			Query query = ((QueryPropertiesDialogEventArgs)e).NewQuery;

			// Captured before CreateNewQuery_, which replaces query.Id with the server id.
			bool isNewQuery = (query.Id == -2);

			if (query.IsOffline)
			{
				if (CreateNewQuery_(query))
				{
					this.queryPropertiesDialog_.ResetDirtyFlag();

					foreach(EventViewWindow window in this.PagesControl.Values)
					{
						if (window.AppliedQueryType == query.Type)
						{
							// A query that had Id -2 before creation is refreshed in place in the
							// page lists, while any other offline query is appended.
							if (isNewQuery)
							{
								window.RefreshDynamicQueryInList(query);
							}
							else
							{
								window.AddQueryToList(query);
							}
						}
					}


					// The manager list is refreshed only when the properties dialog was opened
					// from the manager.
					if (queryManagerDialog_ != null)
						queryManagerDialog_.RefreshQueryList();
				}
			}
			else
			{
				if (SaveExistingQuery_(query))
				{
					this.queryPropertiesDialog_.ResetDirtyFlag();
					foreach(EventViewWindow window in this.PagesControl.Values)
					{
						if (window.AppliedQueryType == query.Type)
						{
							window.RefreshQueryInList(query);
						}
					}
				}
			}
		}

		/// <summary>
		/// Asks for a new name, creates a new server query under that name, adds it to pages of the
		/// same type, refreshes the manager, and points the properties dialog at the new query.
		/// Cancelling the name dialog leaves the query untouched.
		/// </summary>
		private void queryPropertiesDialog_SaveAs_(object sender, EventArgs e)
		{
			Query query = ((QueryPropertiesDialogEventArgs)e).NewQuery;
			using (SaveQueryDialog saveQueryDialog = new SaveQueryDialog(resourceManager_))
			{
				saveQueryDialog.BackColor = PopupsBackColor;
				if (saveQueryDialog.ShowDialog(queryPropertiesDialog_) == DialogResult.OK)
				{
					query.Name = saveQueryDialog.QueryName;
					if (CreateNewQuery_(query))
					{
						foreach(EventViewWindow window in this.PagesControl.Values)
						{
							if (window.AppliedQueryType == query.Type)
							{
								window.AddQueryToList(query);
							}
						}

						if (queryManagerDialog_ != null)
						{
							queryManagerDialog_.RefreshQueryList();
						}
						queryPropertiesDialog_.SetQuery(query);
					}
				}
			}
		}

		private void eventViewWindow_OnDomainTreeShowContextMenu(object sender, ContextMenuArgs e)
		{
			this.FireOnEventViewWindowDomainTreeShowContextMenu_(
				(EventViewWindow)sender,
				e);
		}

		/// <summary>
		/// Re-enters the row context for the new channel by popping the old row and pushing the new
		/// one. The push happens only at page depth.
		/// </summary>
		private void eventViewWindow_OnIncidentRowChanged(object sender, Caltavex.Common.Policy.Inspector.Channels channel)
		{
			DeactivateRow_();
			ActivateRow_(channel);
		}
		#endregion
		#region Incident info window functions
		/// <summary>
		/// Creates the shared page handlers and the grid context menu. Any exception, such as a
		/// non-numeric width or height resource, is traced and swallowed, which leaves the fields
		/// after that point unset.
		/// </summary>
		private void Init_()
		{
			try
			{
				this.eventRightClickEventHandler_ = new EventViewWindow.EventRightClickEventHandler(eventViewWindow_OnEventRightClick);
				this.domainTreeShowContextMenuEventHandler_ = new EventViewWindow.DomainTreeShowContextMenuEventHandler(eventViewWindow_OnDomainTreeShowContextMenu);
				this.incidentRowChangedHandler_ = new EventViewWindow.IncidentRowChangedHandler(eventViewWindow_OnIncidentRowChanged);

				// make the tab not closable
				this.TabControl.TabStripTop.NavigationArea.CloseButtonVisible = false;

				// Builds the icon from the branding image bytes.
				this.fullViewIcon_ = new System.Drawing.Icon(new System.IO.MemoryStream(BrandingUtils.GetImage("MANAGEMENT_CONSOLE_ICON")));
				this.fullViewLocalizedTitle_ = LocalizationUtils.GetString(resourceManager_, Strings.INCIDENT_INFO_TITLE);
				// The width and height are stored as resource strings and parsed with int.Parse.
				int width = int.Parse(LocalizationUtils.GetString(resourceManager_, Strings.INCIDENT_INFO_WIDTH));
				int height = int.Parse(LocalizationUtils.GetString(resourceManager_, Strings.INCIDENT_INFO_HEIGHT));
				this.fullViewWindowSize_ = new System.Drawing.Size(width, height);

				this.eventGridMenu_ = new QContextMenuWrapper();
				this.eventGridMenuItemSaveShadows_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, Strings.GRID_MENU_ITEM_SAVE_SHADOWS));
				this.eventGridMenuItemShowAllLogs_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, Strings.GRID_MENU_ITEM_SHOW_ALL_LOGS));
				this.eventGridMenuItemShowAllDeviceLogs_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, Strings.GRID_MENU_ITEM_SHOW_ALL_DEVICE_LOGS));
				this.eventGridMenuItemShowAllPolicyLogs_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, Strings.GRID_MENU_ITEM_SHOW_ALL_POLICY_LOGS));
				this.eventGridMenuItemShowAllUserLogs_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, Strings.GRID_MENU_ITEM_SHOW_ALL_USER_LOGS));
				this.eventGridMenuItemShowAllHostLogs_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, Strings.GRID_MENU_ITEM_SHOW_ALL_HOST_LOGS));
				this.eventGridMenuItemCopyDeviceInfo_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, Strings.GRID_MENU_ITEM_COPY_DEVICE_INFO));

				this.eventGridMenuItemShowAllLogs_.MenuItems.Add(eventGridMenuItemShowAllDeviceLogs_);
				this.eventGridMenuItemShowAllLogs_.MenuItems.Add(eventGridMenuItemShowAllPolicyLogs_);
				this.eventGridMenuItemShowAllLogs_.MenuItems.Add(eventGridMenuItemShowAllUserLogs_);
				this.eventGridMenuItemShowAllLogs_.MenuItems.Add(eventGridMenuItemShowAllHostLogs_);

				this.eventGridMenu_.MenuItems.Add(eventGridMenuItemSaveShadows_);
				this.eventGridMenu_.MenuItems.Add(eventGridMenuItemShowAllLogs_);
				this.eventGridMenu_.MenuItems.Add(eventGridMenuItemCopyDeviceInfo_);

				// One handler serves the whole menu and picks the action by which item was
				// activated.
				this.eventGridMenu_.MenuItemActivated += new QMenuEventHandler(eventGridMenu_MenuItemActivated_);
			}
			catch ( Exception ex )
			{
				tracer_.Error(ex);
			}
		}

		/// <summary>
		/// The form is returned unshown. Its FormClosing handler re-docks the incident info
		/// controls.
		/// </summary>
		private Form CreateFullIncidentViewForm_()
		{
			Form fullViewForm = new Form();
			fullViewForm.Icon = this.fullViewIcon_;
			fullViewForm.FormBorderStyle = FormBorderStyle.Sizable;
			fullViewForm.ShowInTaskbar = false;
			fullViewForm.Text = fullViewLocalizedTitle_;
			fullViewForm.FormClosing += new FormClosingEventHandler(fullIncidentViewForm_FormClosing_);
			fullViewForm.StartPosition = FormStartPosition.CenterParent;
			fullViewForm.Size = this.fullViewWindowSize_;
			return fullViewForm;
		}

		private void fullIncidentViewForm_FormClosing_(object sender, FormClosingEventArgs e)
		{
			CloseIncidentViewForm_();
		}

		/// <summary>
		/// Docks back the incident info control of every page, not only the one that was shown in
		/// full view.
		/// </summary>
		private void CloseIncidentViewForm_()
		{
			foreach( EventViewWindow window in this.PagesControl.Values )
			{
				window.DockIncidentInfoControl();
			}
		}

		/// <summary>
		/// Opens the query properties dialog to configure the query that will run in this window.
		/// </summary>
		private void OpenQueryPropertiesDialog_(Query query)
		{
			// The field lives only while the dialog is shown. When the manager is open it becomes
			// the owner, so the properties dialog stacks above it.
			using (queryPropertiesDialog_ = new QueryPropertiesDialog(this.resourceManager_, query))
			{
				queryPropertiesDialog_.BackColor = PopupsBackColor;
				queryPropertiesDialog_.Run += new EventHandler(queryPropertiesDialog_Run_);
				queryPropertiesDialog_.Save += new EventHandler(queryPropertiesDialog_Save_);
				queryPropertiesDialog_.SaveAs += new EventHandler(queryPropertiesDialog_SaveAs_);

				IWin32Window owner = (queryManagerDialog_ != null) ? (IWin32Window)queryManagerDialog_ : this;

				ControlUtils.ShowDialog(queryPropertiesDialog_, owner);
			}
			queryPropertiesDialog_ = null;
		}

		/// <summary>
		/// Creates the query on the server and copies back the server Id and LastModifiedDate. If
		/// the query already exists, the user is asked whether to overwrite, and a Yes retries the
		/// call with true. ServerHostDataMissing is rethrown, permission denied shows the
		/// access-denied message, and other errors show a generic save failure. It returns true
		/// only when a create call succeeded.
		/// </summary>
		private bool CreateNewQuery_(Query query)
		{
			Query serverQuery;
			bool success = false;
			bool showError = false;

			// Snapshots that are restored onto the query below if creation fails.
			string name = query.Name;
			string createdBy = query.CreatedBy;
			string description = query.Description;

			try
			{
				serverQuery = this.eventReaderClientFactory_.EventReader.CreateQuery(query, false);
				query.Id = serverQuery.Id;
				query.LastModifiedDate = serverQuery.LastModifiedDate;
				success = true;
			}
			catch(SOperationAbortedException ex)
			{
				if (ex.Error == (Errors.ServerQueryAlreadyExists))
				{
					// Answering No leaves success false and shows no generic error.
					DialogResult dialogResult = MessageBoxUtils.ShowYesNoWarning(LocalizationUtils.GetString(resourceManager_, Strings.QUERY_ALREADY_EXISTS, query.Name),
                        LocalizationUtils.GetString(resourceManager_, Strings.QUERY_ALREADY_EXISTS_CAPTION));
					if (dialogResult == DialogResult.Yes)
					{
						try
						{
							serverQuery = this.eventReaderClientFactory_.EventReader.CreateQuery(query, true);
							query.Id = serverQuery.Id;
							query.LastModifiedDate = serverQuery.LastModifiedDate;
							success = true;
						}
						catch(Exception createEx)
						{
							tracer_.Error(createEx);
							showError = true;
						}
					}
				}
				else if (ex.Error == (Errors.ServerHostDataMissing))
				{
					tracer_.Info(ex);
					// The only failure that escapes this method; the exception goes to the caller.
					throw;
				}
				else if (ex.Error == (Errors.ServerPermissionDenied))
				{
					tracer_.Info(ex);
					MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, Strings.ACCESS_DENIED),
                        LocalizationUtils.GetString(resourceManager_, Strings.ACCESS_DENIED_CAPTION));
				}
				else
				{
					tracer_.Error(ex);
					showError = true;
				}
			}
			catch(Exception ex)
			{
				tracer_.Error(ex);
				showError = true;
			}

			if (!success)
			{
				query.Name = name;
				query.CreatedBy = createdBy;
				query.Description = description;

				if (showError)
				{
					MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, Strings.FAILED_SAVING_QUERY, query.Name),
						LocalizationUtils.GetString(resourceManager_, Strings.FAILED_SAVING_QUERY_CAPTION));
				}
			}

			return success;
		}

		/// <summary>
		/// Saves an existing query and copies back LastModifiedDate. It handles permission denied,
		/// overwrite confirmation and ServerHostDataMissing like CreateNewQuery_. The overwrite
		/// path also refreshes the pages of the same type. Unlike creation, it restores no fields
		/// on failure.
		/// </summary>
		private bool SaveExistingQuery_(Query query)
		{
			bool savedNewVersion = false;
			bool showError = false;

			try
			{
				Query serverQuery = this.eventReaderClientFactory_.EventReader.SaveQuery(query, false);
				query.LastModifiedDate = serverQuery.LastModifiedDate;
				savedNewVersion = true;
			}
			catch(SOperationAbortedException ex)
			{
				if (ex.Error == (Errors.ServerPermissionDenied))
				{
					tracer_.Info(ex);
					MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, Strings.ACCESS_DENIED),
						LocalizationUtils.GetString(resourceManager_, Strings.ACCESS_DENIED_CAPTION));
				}
				else if (ex.Error == (Errors.ServerQueryAlreadyExists))
				{
					DialogResult dialogResult = MessageBoxUtils.ShowYesNoWarning(LocalizationUtils.GetString(resourceManager_, Strings.QUERY_ALREADY_EXISTS, query.Name),
                        LocalizationUtils.GetString(resourceManager_, Strings.QUERY_ALREADY_EXISTS_CAPTION));
					if (dialogResult == DialogResult.Yes)
					{
						try
						{
							Query serverQuery = this.eventReaderClientFactory_.EventReader.SaveQuery(query, true);
							query.LastModifiedDate = serverQuery.LastModifiedDate;
							savedNewVersion = true;

							foreach(EventViewWindow window in this.PagesControl.Values)
							{
								if (window.AppliedQueryType == query.Type)
								{
									window.RefreshQueryInList(query);
								}
							}
						}
						catch(SOperationAbortedException saveEx)
						{
							if (saveEx.Error == (Errors.ServerHostDataMissing))
							{
								// ServerHostDataMissing from the retry also reaches the caller,
								// and other retry errors become the generic message.
								throw;
							}
							tracer_.Error(saveEx);
							showError = true;
						}
						catch(Exception saveEx)
						{
							tracer_.Error(saveEx);
							showError = true;
						}
					}
				}
				else
				{
					if (ex.Error == (Errors.ServerHostDataMissing))
					{
						tracer_.Info(ex);
						throw;
					}
					else
					{
						tracer_.Error(ex);
						showError = true;
					}
				}
			}
			catch(Exception ex)
			{
				tracer_.Error(ex);
				showError = true;
			}

			if (showError)
				MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, Strings.FAILED_SAVING_QUERY, query.Name),
					LocalizationUtils.GetString(resourceManager_, Strings.FAILED_SAVING_QUERY_CAPTION));

			return savedNewVersion;
		}

		/// <summary>
		/// Deletes by Id. Permission denied shows the access-denied message, ServerHostDataMissing
		/// is rethrown, and other errors show a failure message naming the query. It returns true
		/// only if the call completed.
		/// </summary>
		private bool DeleteQuery_(Query query)
		{
			bool success = false;
			bool showGeneralError = false;
			try
			{
				eventReaderClientFactory_.EventReader.DeleteQuery(query.Id);
				success = true;
			}
			catch(SOperationAbortedException ex)
			{
				if (ex.Error == (Errors.ServerPermissionDenied))
				{
					tracer_.Info(ex);
					MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, Strings.ACCESS_DENIED),
						LocalizationUtils.GetString(resourceManager_, Strings.ACCESS_DENIED_CAPTION));
				}
				else if (ex.Error == (Errors.ServerHostDataMissing))
				{
					tracer_.Info(ex);
					throw;
				}
				else
				{
					tracer_.Error(ex);
					showGeneralError = true;
				}
			}
			catch(Exception ex)
			{
				tracer_.Error(ex);
				showGeneralError = true;
			}

			if (showGeneralError)
			{
				MessageBoxUtils.ShowError(
					LocalizationUtils.GetString(resourceManager_, Strings.FAILED_DELETING_QUERY, query.Name),
					LocalizationUtils.GetString(resourceManager_, Strings.FAILED_DELETING_QUERY_CAPTION));
			}

			return success;
		}

		/// <summary>
		/// The caption depends only on the type, so pages of the same type share a caption.
		/// </summary>
		private string ConstructWindowTitle_(DataSource.Types queryType)
		{
			return this.eventLocalizer_.ToString(queryType);
		}

		/// <summary>
		/// Saves the shadows of the selected events of the right-clicked page into a folder chosen
		/// by the user. The page is disabled with a wait cursor while it saves, and the finally
		/// block restores it. If every selected event is saved the user gets a success message, if
		/// only some are saved a warning, and if none are saved an error. For example, 3 saved out
		/// of 5 selected gives the warning.
		/// </summary>
		private void SaveEventShadows_()
		{
			using(BrowseForFolderLauncher folderLauncher = new BrowseForFolderLauncher())
			{
				folderLauncher.Description = LocalizationUtils.GetString(resourceManager_, Strings.SAVE_SHADOWS_DESC);
				folderLauncher.HelpButtonVisibility = true;
				folderLauncher.HelpTopic = HelpTopics.EventsWorld.SaveShadowedFiles;

				if( folderLauncher.ShowDialog() != DialogResult.OK )
				{
					return;
				}

				try
				{
					eventViewWindowSender_.Enabled = false;
					eventViewWindowSender_.Cursor = Cursors.WaitCursor;
					
					int savedShadows = this.eventViewWindowSender_.SaveShadowsOfSelectedEvents(folderLauncher.SelectedPath);

					if (savedShadows == this.eventViewWindowSender_.SelectedCount)
					{
						MessageBoxUtils.ShowInformation(LocalizationUtils.GetString(resourceManager_, Strings.SAVE_SHADOWS_SUCCESS),
							LocalizationUtils.GetString(resourceManager_, Strings.SAVE_SHADOWS_SUCCESS_CAPTION));
					}
					else if (savedShadows > 0)
					{
						MessageBoxUtils.ShowWarning(LocalizationUtils.GetString(resourceManager_, Strings.SAVE_SHADOWS_NOT_ALL_SUCCESS),
							LocalizationUtils.GetString(resourceManager_, Strings.SAVE_SHADOWS_SUCCESS_CAPTION));
					}
					else
					{
						MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, Strings.SAVE_SHADOWS_NONE_SAVED),
							LocalizationUtils.GetString(resourceManager_, Strings.SAVE_SHADOWS_FAILED_CAPTION));
					}
				}
				catch(Exception ex)
				{
					tracer_.Error(ex, "Error saving shadows of events");
					MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, Strings.SAVE_SHADOWS_FAILED, ex.Message),
					LocalizationUtils.GetString(resourceManager_, Strings.SAVE_SHADOWS_FAILED_CAPTION));
				}
				finally
				{
					eventViewWindowSender_.Cursor = Cursors.Default;
					eventViewWindowSender_.Enabled = true;
				}
			}
		}

		#endregion
		#region Event fire methods
		/// <summary>
		/// Does nothing when there are no subscribers. Each fire method passes the page as the
		/// sender.
		/// </summary>
		private void FireOnEventViewWindowDataFetchingStarted_(EventViewWindow window)
		{
			if (this.OnEventViewWindowDataFetchingStarted != null)
				this.OnEventViewWindowDataFetchingStarted(window, new EventArgs());			
		}

		private void FireOnEventViewWindowDataFetchingStopped_(EventViewWindow window)
		{
			if (this.OnEventViewWindowDataFetchingStopped != null)
				this.OnEventViewWindowDataFetchingStopped(window, new EventArgs());			
		}

		private void FireOnEventViewWindowDomainTreeShowContextMenu_(EventViewWindow window, ContextMenuArgs e)
		{
			if (this.OnEventViewWindowDomainTreeShowContextMenu != null)
				this.OnEventViewWindowDomainTreeShowContextMenu(window, e);
		}
		#endregion
		#region Overrides
		/// <summary>
		/// When the active page changes, the old page's row and page contexts are popped and the
		/// new page's contexts are pushed.
		/// </summary>
		protected override void OnActivePageChanged_()
		{
			DeactivatePage_();
			ActivatePage_();
		}
		#endregion

		/// <summary>
		/// Records the sender for the menu handlers and returns without a menu when no event is
		/// selected. It then enables each item from the selected event and the applied query type,
		/// and shows the menu at the mouse position.
		/// </summary>
		private void eventViewWindow_OnEventRightClick(object sender, EventArgs e)
		{
			EventViewWindow window = this.eventViewWindowSender_ = (EventViewWindow)sender;
			Event eve = window.SelectedEvent;

			if (eve == null)
			{
				return;
			}

			this.eventGridMenuItemSaveShadows_.Enabled = window.IsShadowInSelection();
			this.eventGridMenuItemCopyDeviceInfo_.Enabled = EventUtils.CanCopyDevice(eve);

			object vendor = null;
			object model = null;
			object user = null;
			object host = null;
			object policy = null;

			// Types not listed here, such as HDE, leave every attribute null, so the four show-all
			// sub-items end up disabled.
			switch (window.AppliedQueryType)
			{
				case DataSource.Types.ALL:
					user = eve[Event.Attributes.User];
					host = eve[Event.Attributes.ProcessingClientHost];
					policy = eve[Event.Attributes.PolicyName];

					// For ALL queries, vendor and model are read only when the event contains
					// them.
					if (eve.Contains(Event.Attributes.ProcessingDeviceVendor))
					{
						vendor = eve[Event.Attributes.ProcessingDeviceVendor];
					}
					if (eve.Contains(Event.Attributes.ProcessingDeviceModel))
					{
						model = eve[Event.Attributes.ProcessingDeviceModel];
					}
					break;

				case DataSource.Types.DEVICE:
				case DataSource.Types.DATA:
					user = eve[Event.Attributes.User];
					host = eve[Event.Attributes.ProcessingClientHost];
					policy = eve[Event.Attributes.PolicyName];
					vendor = eve[Event.Attributes.ProcessingDeviceVendor];
					model = eve[Event.Attributes.ProcessingDeviceModel];
					break;

				case DataSource.Types.ADMIN:
					user = eve[Event.Attributes.User];
					host = eve[Event.Attributes.ProcessingClientHost];
					policy = eve[Event.Attributes.PolicyName];
					break;

				case DataSource.Types.SERVER:
					host = eve[Event.Attributes.ProcessingClientHost];
					policy = eve[Event.Attributes.PolicyName];
					break;
			}

			this.eventGridMenuItemShowAllDeviceLogs_.Enabled = vendor != null && vendor.ToString().Length != 0 &&
																	 model != null && model.ToString().Length != 0;
			// The policy item also needs a POLICY_NAME filter in the applied query body, because
			// its handler sets that filter.
			this.eventGridMenuItemShowAllPolicyLogs_.Enabled = policy != null && policy.ToString().Length != 0
                                        && window.AppliedQuery.Body.HasFilter(ClientEventsProperties.POLICY_NAME.ToString());
			// Visible only with the view-user-information right. Enabled is still computed, but a
			// hidden item cannot be chosen.
			this.eventGridMenuItemShowAllUserLogs_.Visible = this.hasViewUserInformationRights_;
			this.eventGridMenuItemShowAllUserLogs_.Enabled = user != null && user.ToString().Length != 0;
			this.eventGridMenuItemShowAllHostLogs_.Visible = this.hasViewUserInformationRights_;
			this.eventGridMenuItemShowAllHostLogs_.Enabled = host != null && host.ToString().Length != 0;

            this.DisableSingleMenuEvents_(window.SelectedCount);

			this.eventGridMenu_.ShowMenu(Control.MousePosition);
		}

		/// <summary>
		/// The show-all items work on a single event, so any selection count other than 1 disables
		/// the parent and its sub-items. Save Shadows and Copy Device Info keep their state.
		/// </summary>
		private void DisableSingleMenuEvents_(int selectedCount)
		{
			if ( selectedCount == 1 )
				return;

			this.eventGridMenuItemShowAllLogs_.Enabled = false;
			this.eventGridMenuItemShowAllDeviceLogs_.Enabled = false;
            this.eventGridMenuItemShowAllPolicyLogs_.Enabled = false;
            this.eventGridMenuItemShowAllUserLogs_.Enabled = false;
            this.eventGridMenuItemShowAllHostLogs_.Enabled = false;
		}

		/// <summary>
		/// Acts on eventViewWindowSender_, the page that was right-clicked. Save Shadows is handled
		/// first and does not read the selected event.
		/// </summary>
		private void eventGridMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
		{
			EventViewWindow window = this.eventViewWindowSender_;
            if (e.MenuItem == eventGridMenuItemSaveShadows_)
			{
				SaveEventShadows_();
				return;
			}

			Event eve = window.SelectedEvent;
			if (e.MenuItem == eventGridMenuItemShowAllDeviceLogs_)
			{
                // Works on a copy, so the page's applied query stays unchanged.
                // CreateDeviceInfoQuery_ then sets the copy's name and device filters.
                Query query = window.AppliedQuery.Copy();
                query.Id = -1;
                CreateDeviceInfoQuery_(eve, query);
				RunQuery_(query);
			}
			else if (e.MenuItem == eventGridMenuItemShowAllPolicyLogs_)
			{
                Query query = window.AppliedQuery.Copy();
				query.Id = -1;
                string policy = eve[Event.Attributes.PolicyName];
                // Only the query name falls back to the localized unavailable text. The filter
                // text below uses the raw attribute.
                if (policy == null)
                {
                    policy = LocalizationUtils.GetString(resourceManager_, Strings.SHOW_LOGS_FROM_UNAVILABLE);
                }
                query.Name = string.Format(LocalizationUtils.GetString(resourceManager_, Strings.SHOW_LOGS_FROM_POLICY_QUERY_NAME), policy);
                TextFilter filter = (TextFilter)query.Body[ClientEventsProperties.POLICY_NAME.ToString()];
				filter.Enabled = true;
				filter.Text = eve[Event.Attributes.PolicyName];
				RunQuery_(query);
			}
			else if (e.MenuItem == eventGridMenuItemShowAllUserLogs_)
			{
				// The user and host items build no query. They filter by a domain tree state with
				// an exact contains-text match on the event's name.
				using (ExtendedDomainTreeControl domainTreeControl = new ExtendedDomainTreeControl())
				{
					domainTreeControl.Initialize(treeLogic_, true);
					domainTreeControl.BackColor = PopupsBackColor;
					domainTreeControl.ActiveSearchType = ExtendedDomainTreeControl.SearchType.CONTAINS_TEXT_SEARCH;
					domainTreeControl.ExactMatch = true;
					domainTreeControl.FilterByNameText = eve[Event.Attributes.User];
					domainTreeControl.AvailableFilters =
						DirectoryObject.ObjectType.USER |
						DirectoryObject.ObjectType.COMPUTER |
						DirectoryObject.ObjectType.LDAP_USER;
					domainTreeControl.SelectedFilter = DirectoryObject.ObjectType.USER;
					ExtendedDomainTreeControl.ExtendedDomainTreeState domainTreeState = domainTreeControl.GetState();
					// Applied to the active page rather than to eventViewWindowSender_.
					ActiveWindow.ShowEventsByDomainTreeState(domainTreeState);
				}
			}
			else if (e.MenuItem == eventGridMenuItemShowAllHostLogs_)
			{
				using (ExtendedDomainTreeControl domainTreeControl = new ExtendedDomainTreeControl())
				{
					domainTreeControl.Initialize(treeLogic_, true);
					domainTreeControl.BackColor = PopupsBackColor;
					domainTreeControl.ActiveSearchType = ExtendedDomainTreeControl.SearchType.CONTAINS_TEXT_SEARCH;
					domainTreeControl.ExactMatch = true;
					domainTreeControl.FilterByNameText = eve[Event.Attributes.ProcessingClientHost];
					domainTreeControl.AvailableFilters =
						DirectoryObject.ObjectType.USER |
						DirectoryObject.ObjectType.COMPUTER |
						DirectoryObject.ObjectType.LDAP_USER;
					domainTreeControl.SelectedFilter = DirectoryObject.ObjectType.COMPUTER;
					ExtendedDomainTreeControl.ExtendedDomainTreeState domainTreeState = domainTreeControl.GetState();
					ActiveWindow.ShowEventsByDomainTreeState(domainTreeState);
				}
			}
			else if (e.MenuItem == eventGridMenuItemCopyDeviceInfo_)
			{
				try
				{
					EventUiUtils.CopyDeviceInformation(eve);
				}
				catch(Exception ex)
				{
					// this is not hugely important - but the end user should know...
					string errorMessage = LocalizationUtils.GetString(resourceManager_, Strings.COULDNT_COPY_DEVICE_INFO);
					string errorTitle = LocalizationUtils.GetString(resourceManager_, Strings.COULDNT_COPY_DEVICE_INFO_CAPTION);
					MessageBox.Show(errorMessage, errorTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					tracer_.Error(ex, "Couldn't copy device info");
				}
			}
		}

		/// <summary>
		/// Fills device filters into a copied query. DEVICE queries use the class, type, router and
		/// description properties, and DATA queries use the destination device vendor, model,
		/// serial and description properties. Other types leave those names null. The dimension and
		/// network filters are added only when the body has them.
		/// </summary>
		private void CreateDeviceInfoQuery_(Event eve, Query query)
		{
			String dimensionPropertyName = ClientEventsProperties.DIMENSION.ToString();
			String networkAuthPropertyName = ClientEventsProperties.NETWORK_AUTH.ToString();
			String networkEncryptPropertyName = ClientEventsProperties.NETWORK_ENCRYPT.ToString();

			String vendorPropertyName;
			String modelPropertyName;
			String serialPropertyName;
			String descriptionPropertyName;

			switch(query.Type)
			{
				case DataSource.Types.DEVICE :
					vendorPropertyName = ClientEventsProperties.DEVICE_CLASS.ToString();
					modelPropertyName = ClientEventsProperties.DEVICE_TYPE.ToString();
					serialPropertyName = ClientEventsProperties.NETWORK_ROUTER.ToString();
					descriptionPropertyName = ClientEventsProperties.DEVICE_DESCRIPTION.ToString();
					break;
				case DataSource.Types.DATA :
					vendorPropertyName = FileEventsProperties.DEST_DEVICE_VENDOR.ToString();
					modelPropertyName = FileEventsProperties.DEST_DEVICE_MODEL.ToString();
					serialPropertyName = FileEventsProperties.DEST_DEVICE_SERIAL_NUMBER.ToString();
					descriptionPropertyName = FileEventsProperties.DEST_DEVICE_DESCRIPTION.ToString();
					break;
				default :
					vendorPropertyName = null;
					modelPropertyName = null;
					serialPropertyName = null;
					descriptionPropertyName = null;
					break;
			}

			// Falls back to the localized unavailable text when the event has no device info.
			string deviceInfo = eve[Event.Attributes.DeviceInfo] ??
				LocalizationUtils.GetString(resourceManager_, Strings.SHOW_LOGS_FROM_UNAVILABLE);
			query.Name = string.Format(LocalizationUtils.GetString(resourceManager_, Strings.SHOW_LOGS_FROM_DEVICE_QUERY_NAME), deviceInfo);

			// The scope attribute is converted with Convert.ToInt32 and cast to Event.Scopes.
			Event.Scopes scope = (Event.Scopes)Convert.ToInt32(eve[Event.Attributes.Scope]);
			// For device scope, the dimension is limited to L_USB. Network auth and encryption are
			// added when both the event and the body have them, and description and distinct id go
			// to the description and serial filters.
			if (scope == Event.Scopes.DEVICE)
			{
				// if this is a network device, we can be more exact...
				if( query.Body.HasFilter(dimensionPropertyName) )
				{
					EnumerationFilter dimensionFilter = (EnumerationFilter)query.Body[dimensionPropertyName];
					dimensionFilter.Enabled = true;
					dimensionFilter.Include = new long[]{Convert.ToInt64(Event.Dimensions.L_USB)};

					if( eve.Contains(Event.Attributes.NetworkAuth) && query.Body.HasFilter(networkAuthPropertyName) )
					{
						EnumerationFilter networkAuthFilter = (EnumerationFilter)query.Body[networkAuthPropertyName];
						networkAuthFilter.Enabled = true;
						networkAuthFilter.Include = new long[]{Convert.ToInt64(eve[Event.Attributes.NetworkAuth])};
					}

					if( eve.Contains(Event.Attributes.NetworkEncrypt) && query.Body.HasFilter(networkEncryptPropertyName) )
					{
						EnumerationFilter networkEncryptFilter = (EnumerationFilter)query.Body[networkEncryptPropertyName];
						networkEncryptFilter.Enabled = true;
						networkEncryptFilter.Include = new long[]{Convert.ToInt64(eve[Event.Attributes.NetworkEncrypt])};
					}
				}

				string deviceDescription = eve.Contains(Event.Attributes.DeviceDescription) ? eve[Event.Attributes.DeviceDescription] : null;
				if( !string.IsNullOrEmpty(deviceDescription) && query.Body.HasFilter(descriptionPropertyName) )
				{
					TextFilter textFilter = (TextFilter)query.Body[descriptionPropertyName];
					textFilter.Enabled = true;
					textFilter.Text = deviceDescription;
				}
				
				string distinctId = eve.Contains(Event.Attributes.ProcessingDeviceDistinctId) ? eve[Event.Attributes.ProcessingDeviceDistinctId] : null;
				if( !string.IsNullOrEmpty(distinctId) && query.Body.HasFilter(serialPropertyName) )
				{
					TextFilter textFilter = (TextFilter)query.Body[serialPropertyName];
					textFilter.Enabled = true;
					textFilter.Text = distinctId;
				}
			}
			else
			{
				// For other scopes, the dimension includes three device kinds and the vendor
				// filter is set. The model is used only when there is no distinct id; otherwise
				// the serial filter gets the distinct id. For example, vendor V and model M
				// without an id give vendor and model filters, while with an id the model is
				// ignored.
				if( query.Body.HasFilter(dimensionPropertyName) )
				{
					EnumerationFilter dimensionFilter = (EnumerationFilter)query.Body[dimensionPropertyName];
					dimensionFilter.Enabled = true;

					// this had to be explicit or the UI wouldn't properly show the dimension selections...
					dimensionFilter.Include = new long[]{Convert.ToInt64(Event.Dimensions.DATA_DEVICE),
															Convert.ToInt64(Event.Dimensions.HDE_DEVICE),
															Convert.ToInt64(Event.Dimensions.DEVICE)};
				}

				string vendor = eve.Contains(Event.Attributes.ProcessingDeviceVendor) ? eve[Event.Attributes.ProcessingDeviceVendor] : null;
				if( !string.IsNullOrEmpty(vendor) && query.Body.HasFilter(vendorPropertyName) )
				{
					TextFilter vendorFilter = (TextFilter)query.Body[vendorPropertyName];
					vendorFilter.Enabled = true;
					vendorFilter.Text = vendor;
				}

				string distinctId = eve.Contains(Event.Attributes.ProcessingDeviceDistinctId) ? eve[Event.Attributes.ProcessingDeviceDistinctId] : null;
				if( string.IsNullOrEmpty(distinctId) && query.Body.HasFilter(modelPropertyName) )
				{
					string model = eve.Contains(Event.Attributes.ProcessingDeviceModel) ? eve[Event.Attributes.ProcessingDeviceModel] : null;
					if( !string.IsNullOrEmpty(model) )
					{
						TextFilter modelFilter = (TextFilter)query.Body[modelPropertyName];
						modelFilter.Enabled = true;
						modelFilter.Text = model;
					}
				}
				else if( query.Body.HasFilter(serialPropertyName) )
				{
					TextFilter serialFilter = (TextFilter)query.Body[serialPropertyName];
					serialFilter.Enabled = true;
					serialFilter.Text = distinctId;
				}
			}
		}
	}
}
