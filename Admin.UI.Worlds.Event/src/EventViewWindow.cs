/*
 * Shows events of one data source type in a grid, lets the user pick a saved query, refresh by
 * hand or on a timer, and narrow results through a domain tree by organizational path or name
 * text. Controls are built on the first activation, not in the constructor; the query list is then
 * loaded, and selecting a query runs RefreshEventList, ApplySelectedQuery_,
 * LoadDomainFilterSettings_ and the navigator's Fetch, whose before, after and error events freeze
 * the window, bind the data and unfreeze it. A change of row selection restarts a short timer, and
 * when it fires the chosen event is loaded into the detail control below the grid. Shared state
 * ties these steps together: refreshingEventList_ blocks overlapping refreshes, selectedRowId_
 * carries the selected row across a refresh or sort, and constrolsPropertyBag_ keeps cursors and
 * enabled states from freeze to unfreeze.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Serialization;
using Caltavex.Backend.Console.Common;
using Qios.DevSuite.Components;
using Caltavex.Common.Events;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Login;
using Caltavex.Common.Queries;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Protector.Admin.UI.Worlds.Controls;
using Caltavex.Protector.Admin.UI.Worlds.Interfaces;
using Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.UI.Common.Help;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Files;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors;
using Xceed.Grid;
using Caltavex.UI.Common.Controls.Layout;
using Xceed.Grid.Viewers;
using Xceed.SmartUI;
using Xceed.SmartUI.Controls.ToolBar;
using Xceed.UI;
using Caltavex.Utils.Services;
using DataRow = Xceed.Grid.DataRow;
using ComboBoxItem = Xceed.SmartUI.Controls.ToolBar.ComboBoxItem;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
    public class EventViewWindow : BaseWindow
    {
        /// <summary>
        /// Resource keys read through resourceManager_ with LocalizationUtils.GetString, plus grid
        /// column names that decide vendor-name filling and the choice of cell viewer.
        /// </summary>
        private static class Strings
        {
            public const string TOOLBAR_NEW_QUERY = "EventViewWindow_toolbarMain_NewQuery";
            public const string TOOLBAR_CONFIGURE_VIEW = "EventViewWindow_toolbarMain_ConfigureView";
            public const string TOOLBAR_QUERY = "EventViewWindow_toolbarMain_Query";
            public const string TOOLBAR_EDIT_QUERY = "EventViewWindow_toolbarMain_EditQuery";
            public const string TOOLBAR_MANAGE_QUERIES = "EventViewWindow_toolbarMain_ManageQueries";
            public const string TOOLBAR_MANAGE_QUERIES_TEXT = "EventViewWindow_toolbarMain_ManageQueriesText";
            public const string TOOLBAR_REFRESH = "EventViewWindow_toolbarMain_Refresh";
            public const string TOOLBAR_REFRESH_EVERY = "EventViewWindow_toolbarMain_RefreshEvery";
            public const string TOOLBAR_HELP = "EventViewWindow_toolbarMain_Help";
            public const string TOOLBAR_EXPORT = "EventViewWindow_toolbarMain_Export";
            public const string AUTO_REFRESH_DISABLED = "EventViewWindow_AutoRefreshDisabled";
            public const string AUTO_REFRESH_TEN_MINUTES = "EventViewWindow_AutoRefreshTenMinutes";
            public const string AUTO_REFRESH_FIVE_MINUTES = "EventViewWindow_AutoRefreshFiveMinutes";
            public const string AUTO_REFRESH_ONE_MINUTE = "EventViewWindow_AutoRefreshOneMinute";
            public const string AUTO_REFRESH_TWENTY_SECONDS = "EventViewWindow_AutoRefreshTwentySeconds";
            public const string STOPPING_AUTO_REFRESH_CAPTION = "EventViewWindow_StoppingAutoRefresh_Caption";
            public const string STOPPING_AUTO_REFRESH = "EventViewWindow_StoppingAutoRefresh";
            public const string DOMAIN_TREE_REFRESH_CONFIRM = "EventViewWindow_DomainTreeRefreshConfirm";
            public const string DOMAIN_TREE_REFRESH_CONFIRM_CAPTION = "EventViewWindow_DomainTreeRefreshConfirm_Caption";
            public const string INTERNAL_ERROR_CAPTION = "EventViewWindow_InternalError_Caption";
            public const string INTERNAL_ERROR = "EventViewWindow_InternalError";
            public const string LABEL_ROW = "EventViewWindow_labelRow";
            public const string TREE_SEARCH_BY_NAME_TEXT = "EventViewWindow_TreeSearchByNameText";
            public const string QUERY_COMBO_WIDTH = "EventViewWindow_QueryComboWidth";
            public const string CONFIGURE_VIEW_DESCRIPTION = "EventViewWindow_ConfigureView_Description";
            public const string CONFIGURE_VIEW_TITLE = "EventViewWindow_ConfigureView_Title";
            public const string FETCH_EVENT_FAILED_TEXT = "EventViewWindow_FetchEventFailedText";
            public const string FETCH_EVENT_FAILED_CAPTION = "EventViewWindow_FetchEventFailedCaption";

            // General
            public static readonly String DATA_FIELD_DEVICE_VENDOR = Enum.GetName(typeof(ClientEventsProperties), ClientEventsProperties.DeviceVendorCode);
            /// <summary>
            /// Matched by column name, not by type, in InitializeControls_ to give the
            /// application-name column its own viewer and comparer.
            /// </summary>
            public const String DATA_FIELD_APPLICATION_NAME = "ApplicationName";
            /// <summary>
            /// When the table has both this column and the device vendor column, AdjustGridValues_
            /// overwrites this column with the name vendorMapper_ returns for the vendor code.
            /// </summary>
            public const String DATA_FIELD_VENDOR_NAME = "DeviceVendorName";
        }

        /// <summary>
        /// Values are seconds. cbRefresh_SelectedItemChanged multiplies them by 1000 for the timer
        /// interval, so OneMinute gives 60 * 1000 = 60000 ms; Disabled (0) stops the timer instead
        /// of setting an interval.
        /// </summary>
        public enum AutoRefreshTiming
        {
            Disabled = 0,
            TwentySeconds = 20,
            OneMinute = 60,
            FiveMinutes = 300,
            TenMinutes = 600
        }

        /// <summary>
        /// Name given to the background thread that gridEventList_Sorted starts to restore the
        /// selection.
        /// </summary>
        private const string LOAD_GRID_SELECTION_THREAD_NAME = "LoadGridSelection";
        /// <summary>
        /// Milliseconds. Every SelectedRowsChanged stops and restarts timerSelection_, so the
        /// detail control loads only once the selection has stayed the same for 1500 ms (1.5 s).
        /// </summary>
        private const int SELECTION_TIMER_INTERVAL = 1500;
        /// <summary>
        /// Folder name under the per-user application data path in which Init places the shadow
        /// repository.
        /// </summary>
        private const string SHADOW_REPOSITORY_NAME = "ShadowRepository";
        /// <summary>
        /// Formatted with dialogType_, so a LogView window uses the folder "shadows_LogView"; each
        /// data source type gets its own repository folder.
        /// </summary>
        private const string SHADOW_REPOSITORY_HEADER = "shadows_{0}";

        /// <summary>
        /// Delegates for sending work to the UI thread through Invoke or BeginInvoke when a method
        /// is called from another thread.
        /// </summary>
        delegate void CommonBoolDelegate(bool param);
        delegate void CommonDelegate();
        delegate void ShowErrorMessageDelegate(Exception ex);
        delegate void SetEventDelegate(Event e, DataSource.Types dsType);

        public delegate void IncidentFullViewClickedEventHandler(object sender, IncidentInfoControl incidentInfoControl);
        /// <summary>
        /// Raised on a left double-click of a grid cell and when the detail control reports a
        /// full-view click; the detail control itself is passed along.
        /// </summary>
        public event IncidentFullViewClickedEventHandler IncidentFullViewClicked;

        public delegate void EventRightClickEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised after a right-click has set the grid selection, so handlers can read
        /// SelectedCount or SelectedEvent; the EventArgs are always null.
        /// </summary>
        public event EventRightClickEventHandler OnEventRightClick;

        public delegate void DomainTreeShowContextMenuEventHandler(object sender, ContextMenuArgs e);
        /// <summary>
        /// Forwarded without change from the domain tree's ShowContextMenu event.
        /// </summary>
        public event DomainTreeShowContextMenuEventHandler OnDomainTreeShowContextMenu;

        public delegate void IncidentRowChangedHandler(object sender, Channels channel);
        /// <summary>
        /// Raised by timerSelection_Tick_ once a single selected row has been loaded into the
        /// detail control, with that control's channel.
        /// </summary>
        public event IncidentRowChangedHandler OnIncidentRowChanged;

        /// <summary>
        /// Field name of the column header the mouse last went down on.
        /// GridColumn_SortDirectionChanged saves the selection only when the sort change is on this
        /// column.
        /// </summary>
        private string selectedColumnName_;
        /// <summary>
        /// Fixed from the initial query's Type. It picks the column configuration, the data source
        /// columns, the queries shown in cbQuery and the shadow folder.
        /// </summary>
        private readonly DataSource.Types dialogType_;

        /// <summary>
        /// Cell viewers created in Init and assigned to columns by data source column type in
        /// InitializeControls_; a viewer can serve several columns of the same type.
        /// </summary>
        private LocalizedEnumCellViewer eventTypeViewer_;
        private LocalizedEnumCellViewer eventIdViewer_;
        private LocalizedEnumCellViewer fileOperationViewer_;
        private LocalizedEnumCellViewer policyTypeViewer_;
        private LocalizedEnumCellViewer eventScopeViewer_;
        private LocalizedEnumCellViewer portViewer_;
        private LocalizedEnumCellViewer builtinGroupViewer_;
        private LocalizedTimeCellViewer localizedTimeViewer_;
        private FileSizeCellViewer fileSizeViewer_;
        private LocalizedEnumCellViewer builtinFileTypeViewer_;
        private LocalizedEnumCellViewer channelCellViewer_;
        private LocalizedEnumCellViewer monitoringLevelViewer_;
        private LocalizedEnumCellViewer userDismisallViewer_;
        private LocalizedEnumCellViewer osNamesCellViewer_;
        private ApplicationNameCellViewer applicationNameViewer_;
        private LocalizedEnumCellViewer hardwareTypeViewer_;

        /// <summary>
        /// Comparers paired with the enum viewers above so that sorting follows the localized
        /// values; they are set as each column's DataComparer in InitializeControls_.
        /// </summary>
        private LocalizedEnumComparer eventTypeComparer_;
        private LocalizedEnumComparer eventIdComparer_;
        private LocalizedEnumComparer fileOperationComparer_;
        private LocalizedEnumComparer policyTypeComparer_;
        private LocalizedEnumComparer eventScopeComparer_;
        private LocalizedEnumComparer portComparer_;
        private LocalizedEnumComparer builtinGroupComparer_;
        private LocalizedEnumComparer builtinFileTypeComparer_;
        private LocalizedEnumComparer channelCellComparer_;
        private LocalizedEnumComparer monitoringLevelComparer_;
        private LocalizedEnumComparer userDismisallComparer_;
        private OSNamesComparer osNamesComparer_;
        private ApplicaitionNameComparer applicationNameComparer_;

        private readonly EventWorld eventWorld_;
        private DomainTreeLogic treeLogic_;
        /// <summary>
        /// Works as a one-shot: its Tick stops it before refreshing, and UpdateEventList_ starts it
        /// again, so each period is counted from the end of the previous fetch.
        /// </summary>
        private System.Windows.Forms.Timer timerRefresh_;
        /// <summary>
        /// Debounce timer for row selection; interval SELECTION_TIMER_INTERVAL, restarted on every
        /// selection change.
        /// </summary>
        private System.Windows.Forms.Timer timerSelection_;
        private readonly ResourceManager resourceManager_;
        private readonly IEventReaderClient eventReaderClient_;
        private readonly Tracer tracer_;
        /// <summary>
        /// Set while ApplySelectedQuery_ puts cbQuery back to lastQuery_, so the
        /// SelectedItemChanged raised by that change returns at once instead of applying a query
        /// again.
        /// </summary>
        private bool internalQueryChange_;
        /// <summary>
        /// Id of the row to select again after a refresh or sort. ApplySelectedQuery_ and
        /// SaveGridSelection_ write it, and LoadGridSelection_ reads it.
        /// </summary>
        private ulong selectedRowId_;
        /// <summary>
        /// True when no saved tree state was given to the constructor; the tree is then initialized
        /// with all nodes checked.
        /// </summary>
        private readonly bool checkAllDomainTreeNodes_;
        private readonly ExtendedDomainTreeControl.ExtendedDomainTreeState exDomainTreeState_;
        private readonly EventLocalizer eventLocalizer_;
        private readonly EventMappings eventMapper_;
        /// <summary>
        /// The cell and sort handlers are kept as single delegate instances so the exact instance
        /// added to the grid in Init is the one removed from it in WindowClosing_.
        /// </summary>
        private EventHandler cellClickHandler_;
        private EventHandler cellDoubleClickHandler_;
        private EventHandler rowsSortedHandler_;
        /// <summary>
        /// Fixed header row with a localized message, made visible when the grid has no data rows
        /// or when the tree filter selects nothing.
        /// </summary>
        private TextRow labelRow_;
        private Hashtable constrolsPropertyBag_;
        /// <summary>
        /// True from RefreshEventList until the fetch finishes, fails or is abandoned; while it is
        /// set, further RefreshEventList calls return without doing anything.
        /// </summary>
        private bool refreshingEventList_;
        private readonly IVendorMapper vendorMapper_;
        /// <summary>
        /// Share of the window width given to the domain tree. 0, the value Init sets, leaves the
        /// tree width alone.
        /// </summary>
        private float domainTreeWidthRatio_;
        private readonly ColumnsConfig columnsConfig_;
        private readonly string columnsConfigName_;
        /// <summary>
        /// While suspended, RefreshEventList only records that it was called, and
        /// ResumeRefreshEventList runs one refresh if any call came in.
        /// </summary>
        private bool suspendRefreshEventList_;
        private bool refreshCalledDuringSyspend_;
        /// <summary>
        /// Result of the view check on "logs"; it enables the domain tree and controls whether the
        /// computer and user columns and user data are shown.
        /// </summary>
        private readonly bool hasViewUserInformationRights_;
        /// <summary>
        /// Must be set through Config before a row is selected or shadows are saved, because both
        /// call FetchFullEventOnClick on it.
        /// </summary>
        private WindowConfig windowConfig_;

        /// <summary>
        /// Runs once, before the first instance is created, so the grid and toolbar licence keys
        /// are registered before InitializeComponent builds those controls.
        /// </summary>
        static EventViewWindow()
        {
            ControlUtils.SetXceedLicenseKeys();
        }

        /// <summary>
        /// Builds the starting query from eventWorld for the given data source type and passes it
        /// on to the main constructor.
        /// </summary>
        public EventViewWindow(IEventReaderClient eventReaderClient,
            DomainTreeLogic treeLogic,
            EventWorld eventWorld,
            DataSource.Types dialogType,
            ExtendedDomainTreeControl.ExtendedDomainTreeState exDomainTreeState)
            : this(eventReaderClient, treeLogic, eventWorld, eventWorld.CreateDefaultQuery(dialogType), exDomainTreeState) { }

        /// <summary>
        /// Text colour of rows whose EventType is Alert; UpdateEventList_ applies it.
        /// </summary>
        private readonly Color alertsForeColor_ = Color.Red;

        /// <summary>
        /// Controls are built in Activated_ on the first activation only; this flag then becomes
        /// false.
        /// </summary>
        private bool isFirstTime_ = true;

        /// <summary>
        /// Checks the arguments, resolves services and sets the reader's filter to the query. No
        /// controls exist yet: cbQuery and the grid are null until the first Activated_.
        /// </summary>
        public EventViewWindow(IEventReaderClient eventReaderClient,
            DomainTreeLogic treeLogic,
            EventWorld eventWorld,
            Query query,
            ExtendedDomainTreeControl.ExtendedDomainTreeState exDomainTreeState)
        {
            if (eventReaderClient == null)
            {
                throw new ArgumentNullException("eventReaderClient");
            }

            if (eventWorld == null)
            {
                throw new ArgumentNullException("eventWorld");
            }

            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            if (treeLogic == null)
            {
                throw new ArgumentNullException("treeLogic");
            }

            eventReaderClient_ = eventReaderClient;
            // String table for every text this window shows, including toolbar tips, error
            // messages and the query combo width.
            resourceManager_ = LocalizationUtils.OpenResource("Admin.UI.Worlds.Event.Strings");
            eventWorld_ = eventWorld;
            treeLogic_ = treeLogic;
            tracer_ = TracerFactory.GetTracer(typeof(EventViewWindow));

            // The localizer uses the current UI culture for column titles, channel names and data
            // source type names.
            eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);
            // Maps data source column names to event attribute names for both ToEvent_ overloads.
            eventMapper_ = new EventMappings(Query.DatasourceConfig);

            // The vendor mapper comes from the shared service registry; AdjustGridValues_ uses it
            // to turn vendor codes into names.
            IServiceRegistry services = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            vendorMapper_ = services.GetService<IVendorMapper>("VendorMapper");

            AccessRightsValidator validator = DIUtils.GetComponent<AccessRightsValidator>("AccessRightsValidator");
            // The rights check runs once, here; later changes to the user's rights do not affect
            // this window.
            hasViewUserInformationRights_ = validator.Validate("logs", AccessRights.Rights.View, false);

            dialogType_ = query.Type;
            // The reader's filter is set before any fetch, so AppliedQuery and the other Applied
            // properties are valid right after construction.
            eventReaderClient_.Filter = query;
            internalQueryChange_ = false;
            checkAllDomainTreeNodes_ = (exDomainTreeState == null);
            exDomainTreeState_ = exDomainTreeState;
            refreshingEventList_ = false;

            // Per-type storage key, for example "eventsWorld_LogView" for a LogView window, so
            // each data source type keeps its own column layout.
            columnsConfigName_ = String.Format("eventsWorld_{0}", dialogType_);
            columnsConfig_ = new ColumnsConfig("ColumnsConfigStorage", columnsConfigName_, Query.DatasourceConfig[dialogType_]);
        }

        /// <summary>
        /// Window settings supplied by the owner; the setter rejects null through ArgumentGuard.
        /// </summary>
        public WindowConfig Config
        {
            get { return windowConfig_; }
            set
            {
                ArgumentGuard.NotNull(value, "value");
                windowConfig_ = value;
            }
        }

        /// <summary>
        /// Does nothing if the detail control has not been created yet.
        /// </summary>
        public void CleanEventsData()
        {
            if (incidentInfoControl_ != null)
            {
                incidentInfoControl_.CleanEventsData();
            }
        }

        /// <summary>
        /// Lays out the grid and navigator pane again; Activated_ calls the same code on every
        /// activation after the first.
        /// </summary>
        public void RefreshWindow()
        {
            Layout_();
        }

        /// <summary>
        /// Replaces the tree logic and reinitializes the tree, using the check-all choice fixed in
        /// the constructor.
        /// </summary>
        public void InitTreeLogic(DomainTreeLogic treeLogic)
        {
            treeLogic_ = treeLogic;
            extendedDomainTreeControl.Initialize(treeLogic, checkAllDomainTreeNodes_);
        }

        /// <summary>
        /// The logic is refreshed before the control, so the control redraws from updated data.
        /// </summary>
        public void RefreshTree()
        {
            treeLogic_.Refresh();
            extendedDomainTreeControl.RefreshTree();
        }

        /// <summary>
        /// The Applied properties read the reader's current filter, which ApplySelectedQuery_
        /// replaces whenever a query is applied.
        /// </summary>
        public string AppliedQueryName
        {
            get { return eventReaderClient_.Filter.Name; }
        }

        public long AppliedQueryId
        {
            get { return eventReaderClient_.Filter.Id; }
        }

        public Caltavex.Common.Queries.DataSource.Types AppliedQueryType
        {
            get { return eventReaderClient_.Filter.Type; }
        }

        /// <summary>
        /// Returns a copy, so changes made by the caller do not reach the running filter.
        /// </summary>
        public Query AppliedQuery
        {
            get { return eventReaderClient_.Filter.Copy(); }
        }

        /// <summary>
        /// Accepts 0 to 1. A nonzero value resizes the tree at once unless the window is an
        /// IncidentView, where the tree is hidden; for example Width 841 and 0.3 give (int)252.3 =
        /// 252 pixels. EventViewWindow_Resize applies the same ratio again on every resize.
        /// </summary>
        public float DomainTreeWidthRatio
        {
            get { return domainTreeWidthRatio_; }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentException("DomainTreeWidthRatio must be between 0 and 1");
                }

                if (value > 0 && AppliedQueryType != Caltavex.Common.Queries.DataSource.Types.IncidentView)
                {
                    extendedDomainTreeControl.Width = (int)(Width * value);
                }

                domainTreeWidthRatio_ = value;
            }
        }

        /// <summary>
        /// Channel of the event shown in the detail control.
        /// </summary>
        public Channels IncidentChannel
        {
            get { return incidentInfoControl_.Channel; }
        }

        /// <summary>
        /// Looks entries up by Id. If the removed entry is the selected one, the first entry is
        /// selected first, which raises cbQuery_SelectedItemChanged and a refresh before the
        /// removal. Does nothing before the controls exist.
        /// </summary>
        public void RemoveQueryFromList(Query query)
        {
            if (query == null)
            {
                throw new ArgumentNullException();
            }

            if (cbQuery == null)
            {
                return;
            }

            foreach (SmartItem item in cbQuery.Items)
            {
                Query q = (Query)item.Tag;
                if (query.Id == q.Id)
                {
                    if (cbQuery.SelectedItem == item)
                        cbQuery.SelectedItem = cbQuery.Items[0];

                    cbQuery.Items.Remove(item);
                    break;
                }
            }
        }

        /// <summary>
        /// An entry counts as the same query when its Name or its Id matches. The matching entry
        /// takes the new name and query and is reloaded only if it is selected; with no match, a
        /// new entry is appended without selecting it.
        /// </summary>
        public void AddQueryToList(Query query)
        {
            bool alreadyInList = false;

            if (query == null)
            {
                throw new ArgumentNullException();
            }

            if (cbQuery == null)
            {
                return;
            }

            foreach (SmartItem item in cbQuery.Items)
            {
                Query q = (Query)item.Tag;

                // Skips only entries where both name and Id differ; for example an entry with the
                // same name but another Id is overwritten.
                if (query.Name != q.Name && query.Id != q.Id)
                {
                    continue;
                }

                alreadyInList = true;
                item.Text = query.Name;
                item.Tag = query;

                if (cbQuery.SelectedItem != item)
                {
                    break;
                }

                RefreshEventList();
                break;
            }

            if (!alreadyInList)
            {
                int index = cbQuery.Items.Add(query.Name);
                cbQuery.Items[index].Tag = query;
            }
        }

        /// <summary>
        /// Like AddQueryToList but matches by Id only and never adds an entry when no Id matches.
        /// </summary>
        public void RefreshQueryInList(Query query)
        {
            if (query == null)
            {
                throw new ArgumentNullException();
            }

            if (cbQuery == null)
            {
                return;
            }

            foreach (SmartItem item in cbQuery.Items)
            {
                Query q = (Query)item.Tag;
                if (query.Id == q.Id)
                {
                    item.Text = query.Name;
                    item.Tag = query;

                    if (cbQuery.SelectedItem != item)
                        break;

                    RefreshEventList();

                    break;
                }
            }
        }

        /// <summary>
        /// Replaces the entry whose current query has Id -2, whatever Id the new query has, and
        /// reloads the list if that entry is selected.
        /// </summary>
        public void RefreshDynamicQueryInList(Query query)
        {
            if (query == null)
            {
                throw new ArgumentNullException();
            }

            if (cbQuery == null)
            {
                return;
            }

            foreach (SmartItem item in cbQuery.Items)
            {
                Query q = (Query)item.Tag;
                if (q.Id == -2)
                {
                    item.Text = query.Name;
                    item.Tag = query;

                    if (cbQuery.SelectedItem != item)
                        break;

                    RefreshEventList();

                    break;
                }
            }
        }

        /// <summary>
        /// Selecting an entry raises cbQuery_SelectedItemChanged and so refreshes the list; a query
        /// whose Id is not in the list is ignored.
        /// </summary>
        public void SelectQuery(Query query)
        {
            if (query == null)
            {
                throw new ArgumentNullException();
            }

            if (cbQuery == null)
            {
                return;
            }

            foreach (SmartItem item in cbQuery.Items)
            {
                Query q = (Query)item.Tag;
                if (query.Id == q.Id)
                {
                    cbQuery.SelectedItem = item;
                    break;
                }
            }
        }

        /// <summary>
        /// Clears any earlier pending flag, so only calls made after this point cause a refresh on
        /// resume.
        /// </summary>
        public void SuspendRefreshEventList()
        {
            suspendRefreshEventList_ = true;
            refreshCalledDuringSyspend_ = false;
        }

        /// <summary>
        /// Runs at most one refresh, however many calls came in while suspended.
        /// </summary>
        public void ResumeRefreshEventList()
        {
            suspendRefreshEventList_ = false;
            if(refreshCalledDuringSyspend_)
                RefreshEventList();
            refreshCalledDuringSyspend_ = false;
        }

        /// <summary>
        /// Entry point for every reload, from the toolbar, timers, tree, query combo and owner.
        /// While a refresh is running further calls are dropped, not queued.
        /// </summary>
        public void RefreshEventList()
        {
            if (suspendRefreshEventList_)
            {
                refreshCalledDuringSyspend_ = true;
                return;
            }

            if (refreshingEventList_)
            {
                return;
            }

            refreshingEventList_ = true;
            ApplySelectedQuery_();
        }

        /// <summary>
        /// The getter reads the selected entry's Tag, so it needs Init to have filled cbRefresh.
        /// The setter selects one of the stored entries, and cbRefresh_SelectedItemChanged then
        /// starts or stops timerRefresh_.
        /// </summary>
        public AutoRefreshTiming AutoRefresh
        {
            get
            {
                return ((AutoRefreshTiming)cbRefresh.SelectedItem.Tag);
            }

            set
            {
                switch (value)
                {
                    case AutoRefreshTiming.Disabled:
                        cbRefresh.SelectedItem = autoRefteshDisabled_;
                        break;
                    case AutoRefreshTiming.TenMinutes:
                        cbRefresh.SelectedItem = autoRefteshTenMinutes_;
                        break;
                    case AutoRefreshTiming.FiveMinutes:
                        cbRefresh.SelectedItem = autoRefteshFiveMinutes_;
                        break;
                    case AutoRefreshTiming.OneMinute:
                        cbRefresh.SelectedItem = autoRefteshOneMinute_;
                        break;
                    case AutoRefreshTiming.TwentySeconds:
                        cbRefresh.SelectedItem = autoRefteshTwentySeconds_;
                        break;
                }
            }
        }

        public Query GetRunningQuery()
        {
            // Same as AppliedQuery: a copy of the reader's current filter.
            return eventReaderClient_.Filter.Copy();
        }

        public ExtendedDomainTreeControl.ExtendedDomainTreeState GetExDomainTreeState()
        {
            return extendedDomainTreeControl.GetState();
        }

        /// <summary>
        /// With no saved state the tree starts with all nodes checked. With a state, all checks are
        /// cleared first so that only the nodes in the state end up checked, and the list is then
        /// refreshed.
        /// </summary>
        public void LoadExtendedDomainTreeControl(ExtendedDomainTreeControl.ExtendedDomainTreeState exTreeState)
        {
            extendedDomainTreeControl.Initialize(treeLogic_, exTreeState == null);

            if (exTreeState != null)
            {
                extendedDomainTreeControl.CheckAllNodes(false);
                extendedDomainTreeControl.ApplyState(exTreeState);
            }

            RefreshEventList();
        }

        public Color PopupsBackColor { get; set; }

        public bool ContentInspectionEnabled { get; set; }

        /// <summary>
        /// Copies the tree's current filter onto another reader client; false means the tree
        /// selects nothing and a fetch would return no rows.
        /// </summary>
        public bool LoadDomainFilterSettings(IEventReaderClient eventReaderClient)
        {
            if (eventReaderClient == null)
            {
                throw new ArgumentNullException("eventReaderClient");
            }

            return LoadDomainFilterSettings_(eventReaderClient);
        }

        public Event SelectedEvent { get; private set; }

        /// <summary>
        /// Counts every selected grid row, including rows that are not data events.
        /// </summary>
        public int SelectedCount
        {
            get { return gridEventList.SelectedRows.Count; }
        }

        /// <summary>
        /// True as soon as one selected row converts to an event that is not a Monitoring event and
        /// that the data viewer supports.
        /// </summary>
        public bool IsShadowInSelection()
        {
            Event e;
            foreach (DataRow row in gridEventList.SelectedRows)
            {
                if(IsDataEvent_(row, out e))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gives each selected data event its own numbered subfolder of parentDir and asks the
        /// detail control to save its shadows there. Returns the number of events for which at
        /// least one shadow was saved. The detail control is left showing the last event handled.
        /// </summary>
        public int SaveShadowsOfSelectedEvents(string parentDir)
        {
            if(!Directory.Exists(parentDir))
                throw new DirectoryNotFoundException("Shadow files target directory does not exist");

            int completedRows = 0;
            int savedShadowsCount = 0;

            foreach (DataRow row in gridEventList.SelectedRows)
            {
                Event ev;
                if (!IsDataEvent_(row, out ev))
                    continue;

                // The grid row may hold only some columns. When the config asks for the full
                // event, it is read from the server without any message box, and a failed read
                // falls back to the grid row.
                DataSource.Types type = dialogType_;

                if (windowConfig_.FetchFullEventOnClick(dialogType_))
                {
                    ev = FetchEvent_(row, out type, false);
                }

                // The folder time defaults to now. When the local-time attribute is present and
                // not empty and the GMT attribute parses, the parsed value converted to local time
                // is used instead.
                DateTime eventTime = DateTime.Now;
                if (ev.Contains(Event.Attributes.EventTimeLocal) && 
                    !String.IsNullOrEmpty(ev[Event.Attributes.EventTimeLocal]) &&
                    DateTime.TryParse(ev[Event.Attributes.EventTimeGMT], out eventTime))
                {
                    eventTime = eventTime.ToLocalTime();
                }

                // USB events are named in the folder as TransparentEncryption; other channels keep
                // their own localized name.
                Channels channel = incidentInfoControl_.Channel == Channels.USB ? Channels.TransparentEncryption : incidentInfoControl_.Channel;
                string chaStr = eventLocalizer_.ToString(channel);

                string saveDir;
                // completedRows is increased on every try, so a name that already exists moves on
                // to the next number; if "1_<channel>_<time>" exists, "2_<channel>_<time>" is
                // tried. Numbers therefore keep rising across rows and never repeat.
                do
                {
                    saveDir = Path.Combine(parentDir,
                        String.Format("{0}_{1}_{2}", ++completedRows, chaStr,
                            eventTime.ToString("yyyy-MM-dd HH-mm-ss")));

                } while (Directory.Exists(saveDir));

                DirectoryInfo info = Directory.CreateDirectory(saveDir);

                incidentInfoControl_.SetEvent(ev, type);
                int shadowsCount = incidentInfoControl_.SaveEventShadows(info.FullName);

                // A folder that received no shadows is deleted again, and a failure to delete is
                // ignored; such rows are not counted.
                if (shadowsCount == 0)
                {
                    try
                    {
                        Directory.Delete(saveDir);
                    }
                    catch
                    {
                    }
                    continue;
                }

                savedShadowsCount++;
            }

            return savedShadowsCount;
        }

        /// <summary>
        /// Applies the given tree state and reloads the list with the new filter.
        /// </summary>
        public void ShowEventsByDomainTreeState(ExtendedDomainTreeControl.ExtendedDomainTreeState state)
        {
            extendedDomainTreeControl.ApplyState(state);
            RefreshEventList();
        }

        /// <summary>
        /// The data source type is masked with the FileView flag, so the viewer check gets FileView
        /// when dialogType_ has that flag and 0 when it does not.
        /// </summary>
        private bool IsDataEvent_(DataRow row, out Event ev)
        {
            ev = ToEvent_((CellRow)row);
            return ev.Scope != Event.Scopes.Monitoring && DataViewCtl.IsEventSupported(ev, dialogType_ & DataSource.Types.FileView);
        }

        /// <summary>
        /// Puts the detail control back into the viewer pane, docked at the bottom, with full view
        /// turned off.
        /// </summary>
        public void DockIncidentInfoControl()
        {
            if (incidentInfoControl_ != null)
            {
                pnlViewerPane.Controls.Add(incidentInfoControl_);
                incidentInfoControl_.Dock = DockStyle.Bottom;
                incidentInfoControl_.IsFullView = false;
            }
        }

        /// <summary>
        /// Each Fire method raises its event only when a handler is attached.
        /// </summary>
        private void FireOnEventRightClick_()
        {
            if (OnEventRightClick != null)
            {
                OnEventRightClick(this, null);
            }
        }

        private void FireOnDomainTreeShowContextMenu_(ContextMenuArgs e)
        {
            if (OnDomainTreeShowContextMenu != null)
            {
                OnDomainTreeShowContextMenu(this, e);
            }
        }

        private void FireIncidentFullViewClicked_()
        {
            if (IncidentFullViewClicked != null)
            {
                IncidentFullViewClicked(this, incidentInfoControl_);
            }
        }

        /// <summary>
        /// The sort handler is removed before the grid is cleared, so clearing cannot start a
        /// selection-restore thread against an emptied grid.
        /// </summary>
        protected override void WindowClosing_()
        {
            gridEventList.Sorted -= rowsSortedHandler_;
            gridEventList.Clear();
        }

        /// <summary>
        /// On the first activation the designer controls are created and Init then sets them up,
        /// which needs them to exist. The load step applies the tree state, and RefreshQueryList_
        /// selects a query, whose SelectedItemChanged starts the first fetch. Layout is suspended
        /// around all of this. Later activations only lay the pane out again.
        /// </summary>
        protected override void Activated_()
        {
            if (isFirstTime_)
            {
                InitializeComponent();
                SuspendLayout();
                Init();

	            EventViewWindow_Load(null, null);

	            RefreshQueryList_();
                ResumeLayout();
                isFirstTime_ = false;
            }
	        else
	        {
		        Layout_();
	        }
        }

        /// <summary>
        /// Called directly from Activated_ after Init. Selecting the Disabled entry makes
        /// cbRefresh_SelectedItemChanged stop timerRefresh_, so auto-refresh is always off after
        /// this.
        /// </summary>
        private void EventViewWindow_Load(object sender, EventArgs e)
        {
			extendedDomainTreeControl.Initialize(treeLogic_, checkAllDomainTreeNodes_);
			extendedDomainTreeControl.Enabled = hasViewUserInformationRights_;
            
			if (exDomainTreeState_ != null)
            {
                extendedDomainTreeControl.ApplyState(exDomainTreeState_);
            }

            cbRefresh.SelectedItem = autoRefteshDisabled_;
            columnManagerRow1.AllowColumnReorder = false;
        }

        /// <summary>
        /// Keeps the tree at the set share of the window width; a ratio of 0 or an IncidentView
        /// window leaves it alone.
        /// </summary>
        private void EventViewWindow_Resize(object sender, EventArgs e)
        {
            if (domainTreeWidthRatio_ > 0 && AppliedQueryType != Caltavex.Common.Queries.DataSource.Types.IncidentView)
            {
                extendedDomainTreeControl.Width = (int)(Width * domainTreeWidthRatio_);
            }
        }

        /// <summary>
        /// The toolbar handlers close both combo drop-downs first, so no open list stays on top of
        /// the dialog or action that follows.
        /// </summary>
        private void toolItemManage_Click(object sender, SmartItemClickEventArgs e)
        {
            cbQuery.CloseDropDown();
            cbRefresh.CloseDropDown();
            eventWorld_.OpenQueryManager(dialogType_, this);
        }

        private void toolItemNew_Click(object sender, SmartItemClickEventArgs e)
        {
            cbQuery.CloseDropDown();
            cbRefresh.CloseDropDown();
            eventWorld_.CreateQuery(dialogType_);
        }

        private void toolItemExport_Click(object sender, SmartItemClickEventArgs e)
        {
            eventWorld_.ExportQueryResults();
        }

        /// <summary>
        /// Edits the query held in the selected entry's Tag; there must be a selected entry.
        /// </summary>
        private void toolItemEdit_Click(object sender, SmartItemClickEventArgs e)
        {
            cbQuery.CloseDropDown();
            cbRefresh.CloseDropDown();
            Query query = (Query)cbQuery.SelectedItem.Tag;
            eventWorld_.EditQuery(query);
        }

        private void toolItemRefresh_Click(object sender, SmartItemClickEventArgs e)
        {
            cbQuery.CloseDropDown();
            cbRefresh.CloseDropDown();
            RefreshEventList();
        }

        private void toolItemHelp_Click(object sender, SmartItemClickEventArgs e)
        {
            cbQuery.CloseDropDown();
            cbRefresh.CloseDropDown();
            HelpInvoker help = new HelpInvoker();
            help.ShowHelp(HelpTopics.EventsWorld.WorldHelp);
        }

        /// <summary>
        /// Each change of query, whether by the user, SelectQuery or RefreshQueryList_, reloads the
        /// list unless a refresh is already running.
        /// </summary>
        private void cbQuery_SelectedItemChanged(object sender, EventArgs e)
        {
            RefreshEventList();
        }

        private void extendedDomainTreeControl_OnApplyButtonClicked(object sender, EventArgs e)
        {
            RefreshEventList();
        }

        /// <summary>
        /// Stops first so that no second tick can arrive during a slow fetch; UpdateEventList_
        /// restarts the timer once the data is shown.
        /// </summary>
        private void timerRefresh_Tick_(object sender, EventArgs e)
        {
            timerRefresh_.Stop();
            RefreshEventList();
        }

        /// <summary>
        /// Disabled stops the timer. Any other entry sets the interval from its Tag in seconds, for
        /// example FiveMinutes 300 * 1000 = 300000 ms, and starts the timer.
        /// </summary>
        private void cbRefresh_SelectedItemChanged(object sender, EventArgs e)
        {
            AutoRefreshTiming timing = ((AutoRefreshTiming)cbRefresh.SelectedItem.Tag);

            if (timing == AutoRefreshTiming.Disabled)
            {
                timerRefresh_.Stop();
                return;
            }

            timerRefresh_.Interval = System.Convert.ToInt32(timing) * 1000;
            timerRefresh_.Start();
        }

        /// <summary>
        /// Grid cells send mouse arguments here; only a left double-click opens the full view.
        /// </summary>
        private void cell_DoubleClick(Object sender, EventArgs e)
        {
            MouseEventArgs mei = (MouseEventArgs)e;
            if (mei.Button == MouseButtons.Left)
            {
                FireIncidentFullViewClicked_();
            }
        }


        /// <summary>
        /// Right-click only. With several rows selected, a click on one of them keeps the whole
        /// selection, and a click elsewhere selects just the clicked row. With exactly one row (or
        /// none) selected, the clicked row always becomes the only selection.
        /// </summary>
        private void cell_Click(Object sender, EventArgs e)
        {
            MouseEventArgs mei = (MouseEventArgs)e;
            if (mei.Button != MouseButtons.Right)
            {
                return;
            }

            Cell cell = (Cell)sender;
            if (gridEventList.SelectedRows.Count != 1)
            {
                if (!gridEventList.SelectedRows.Contains(cell.ParentRow))
                {
                    gridEventList.SelectedRows.Clear();
                    gridEventList.SelectedRows.Add(cell.ParentRow);
                }
            }
            else
            {
                gridEventList.SelectedRows.Clear();
                gridEventList.SelectedRows.Add(cell.ParentRow);
            }

            FireOnEventRightClick_();
        }

        private void extendedDomainTreeControl_OnShowContextMenu(object sender, ContextMenuArgs e)
        {
            FireOnDomainTreeShowContextMenu_(e);
        }

        /// <summary>
        /// NotAllowed errors are thrown on; all other errors are shown localized, and a wait cursor
        /// left by the aborted operation is reset.
        /// </summary>
        private void extendedDomainTreeControl_OperationAborted(object sender, OperationAbortedEventArgs e)
        {
            tracer_.Error(e.Exception);

            if (e.Exception.Error == Errors.NotAllowed)
            {
                throw e.Exception;
            }

            MessageBoxUtils.ShowError(this, LocalizationUtils.GetErrorText(resourceManager_,
                e.Exception, e.Exception.Message),
                LocalizationUtils.GetErrorTitle(resourceManager_, e.Exception, e.Exception.Message));
            if (Cursors.WaitCursor == Cursor)
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Fires for every column whose sort changes. The selection is saved only for the column
        /// the user pressed, so that gridEventList_Sorted can select the same row again afterwards.
        /// </summary>
        private void GridColumn_SortDirectionChanged(object sender, EventArgs e)
        {
            Column col = (Column)sender;

            if (col.FieldName != selectedColumnName_)
            {
                return;
            }

            SaveGridSelection_();
        }

        /// <summary>
        /// Records which header was pressed so GridColumn_SortDirectionChanged can tell it apart
        /// from other sort changes.
        /// </summary>
        private void GridColumnCell_MouseDown(object sender, MouseEventArgs e)
        {
            ColumnManagerCell cell = (ColumnManagerCell)sender;
            selectedColumnName_ = cell.ParentColumn.FieldName;
        }

        /// <summary>
        /// Selection is restored on a background thread that at once posts LoadGridSelection_ back
        /// to the UI thread with BeginInvoke, so the restore runs after the current sort handling
        /// has finished.
        /// </summary>
        private void gridEventList_Sorted(object sender, EventArgs e)
        {
            System.Threading.Thread thread = new System.Threading.Thread(LoadGridSelection_);
            thread.IsBackground = true;
            thread.Name = LOAD_GRID_SELECTION_THREAD_NAME;
            thread.Start();
        }

        /// <summary>
        /// Unfreezes before binding so that controls and cursors are restored. Columns are set up
        /// again and the saved row reselected only for a first-page fetch.
        /// </summary>
        private void eventReaderClientNavigatorControl_OnAfterFetch(object sender, EventArgs e)
        {
            EventReaderClientNavigatorEventArgs args = (EventReaderClientNavigatorEventArgs)e;

            UnfreezeWindow_();
            UpdateEventList_(args.FirstPage);
        }

        /// <summary>
        /// Moving past the first page while auto-refresh is on asks the user first: Cancel stops
        /// the fetch, and OK turns auto-refresh off before going on. Every fetch that goes ahead
        /// freezes the window.
        /// </summary>
        private void eventReaderClientNavigatorControl_OnBeforeFetch(object sender, CancelEventArgs e)
        {
            EventReaderClientNavigatorCancelEventArgs args = (EventReaderClientNavigatorCancelEventArgs)e;
            if (!args.FirstPage && cbRefresh.SelectedItem != autoRefteshDisabled_)
            {
                DialogResult res = MessageBoxUtils.ShowOkCancelWarning(
                    LocalizationUtils.GetString(resourceManager_, Strings.STOPPING_AUTO_REFRESH),
                    LocalizationUtils.GetString(resourceManager_, Strings.STOPPING_AUTO_REFRESH_CAPTION));

                if (res == DialogResult.Cancel)
                {
                    args.Cancel = true;
                    return;
				}
				cbRefresh.SelectedItem = autoRefteshDisabled_;
            }
            FreezeWindow_();
        }

        /// <summary>
        /// Undoes the freeze, turns auto-refresh off and clears the refreshing flag so later
        /// refreshes can run; the error is shown only if the window is active.
        /// </summary>
        private void eventReaderClientNavigatorControl_OnFetchError(object sender, EventArgs e)
        {
            EventReaderClientNavigatorEventArgs args = (EventReaderClientNavigatorEventArgs)e;
            UnfreezeWindow_();
            cbRefresh.SelectedItem = autoRefteshDisabled_;
            refreshingEventList_ = false;

            if (Active)
            {
                ShowErrorMessage_(args.Error);
            }
        }

        /// <summary>
        /// The chooser gets the available and displayed column lists. On OK the displayed fields
        /// are stored in the order returned, with Order 0, 1, 2 and so on, and the grid columns are
        /// set up again from the new configuration.
        /// </summary>
        private void toolItemConfigureView_Click(object sender, SmartItemClickEventArgs e)
        {
            IDictionary<string,string> availableColumns;
            IDictionary<string,string> displayedColumns;

            prepareFieldChooserFormLists_(columnsConfig_, out availableColumns, out displayedColumns);

            FieldChooserForm fieldChooserForm =
                new FieldChooserForm(restoreDefaultHandler_,
                    LocalizationUtils.GetString(resourceManager_, Strings.CONFIGURE_VIEW_DESCRIPTION),
                    LocalizationUtils.GetString(resourceManager_, Strings.CONFIGURE_VIEW_TITLE));

            fieldChooserForm.AvailableFields = availableColumns;
            fieldChooserForm.DisplayedFields = displayedColumns;

            if (fieldChooserForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            ColumnConfig[] columns = new ColumnConfig[fieldChooserForm.DisplayedFields.Count];
            int columnOrder = 0;
            foreach (KeyValuePair<string, string> pair in fieldChooserForm.DisplayedFields)
            {
                ColumnConfig column = new ColumnConfig(pair.Key, columnOrder);
                columns[columnOrder] = column;
                columnOrder++;
            }
            
            columnsConfig_.SetColumns(columnsConfigName_, columns);

            InitializeControls_();
        }

        /// <summary>
        /// Columns missing from the configuration are hidden. Computer and user columns are hidden
        /// without view rights even when configured. The others are shown at the stored Order.
        /// BeginInit and EndInit apply all changes as one update.
        /// </summary>
        private void RefreshGridColumns_()
        {
            gridEventList.BeginInit();
            foreach (Column col in gridEventList.Columns)
            {
                ColumnConfig columnConfig = columnsConfig_.GetColumn(col.FieldName);

                if (columnConfig == null)
                {
                    col.Visible = false;
                }
                else
                {
                    // Non-privileged user do not have rights to view user information
                    if (!hasViewUserInformationRights_)
                    {
                        if (columnConfig.ColumnName.Equals(ClientEventsProperties.ComputerName.ToString()) ||
                            columnConfig.ColumnName.Equals(ClientEventsProperties.User.ToString()))
                        {
                            col.Visible = false;
                            continue;
                        }
                    }
                    col.VisibleIndex = columnConfig.Order;
                    col.Visible = true;
                }

            }
            gridEventList.EndInit();
        }

        /// <summary>
        /// Available columns are the visible data source columns minus those already configured;
        /// displayed columns are the configured ones in stored order. For example, visible A, B, C
        /// with B configured gives available A and C and displayed B. A column name configured
        /// twice makes the displayed Add throw.
        /// </summary>
        private void prepareFieldChooserFormLists_(ColumnsConfig columnsConfig, out IDictionary<string,string> availableColumns, out IDictionary<string,string> displayedColumns)
        {
            ColumnConfig[] configs = columnsConfig.GetColumns();

            availableColumns = new Dictionary<string, string>();
            displayedColumns = new Dictionary<string, string>();

            foreach (DataSourceColumn dsc in Query.DatasourceConfig[dialogType_])
            {
                if (dsc.Visible)
                {
                    availableColumns.Add(new KeyValuePair<string, string>(dsc.Name, eventLocalizer_.GetLocalizedColumnName(dialogType_, dsc.Name)));               
                }
            }

            foreach (ColumnConfig config in configs)
            {
                if (availableColumns.Keys.Contains(config.ColumnName))
                {
                    availableColumns.Remove(config.ColumnName);
                }

                displayedColumns.Add(config.ColumnName, eventLocalizer_.GetLocalizedColumnName(dialogType_, config.ColumnName));
            }
        }

        /// <summary>
        /// Builds both lists from a new ColumnsConfig over the storage name "TmpFileName", with the
        /// same config name and data source, instead of from columnsConfig_, and hands them back
        /// through the ref parameters.
        /// </summary>
        private void restoreDefaultHandler_(ref IDictionary<string, string> displayedFields, ref IDictionary<string, string> availableFields)
        {
            ColumnsConfig columnsConfig = new ColumnsConfig("TmpFileName", columnsConfigName_, Query.DatasourceConfig[dialogType_]);

            prepareFieldChooserFormLists_(columnsConfig, out availableFields, out displayedFields);
        }

        private void Layout_()
        {
			gbIncidentViewer.LayoutContainer();
        }

        /// <summary>
        /// Runs on the UI thread; calls from other threads wait in Invoke until it finishes. It
        /// binds the reader's data, wires click handlers onto every cell of the new rows, colours
        /// alert rows, optionally sets up columns and restores the selection, clears the refreshing
        /// flag and restarts auto-refresh.
        /// </summary>
        private void UpdateEventList_(bool initializeControls)
        {
            if (InvokeRequired)
            {
                CommonBoolDelegate dlgt = UpdateEventList_;
                Invoke(dlgt, initializeControls);
                return;
            }

            gridEventList.SuspendLayout();

            // The reader's table is changed in place to fill vendor names before it is bound.
            gridEventList.DataSource = AdjustGridValues_(eventReaderClient_.Data);

            // With no rows the label row tells the user that nothing was found.
            if (gridEventList.DataRows.Count == 0)
            {
                labelRow_.Visible = true;
            }
            else
            {
                labelRow_.Visible = false;

                foreach (DataRow row in gridEventList.DataRows)
                {
                    
                    // Rows are created again on each bind, so every cell of the new rows is given
                    // the handlers here.
                    foreach (Cell cell in row.Cells)
                    {
                        cell.Click += cellClickHandler_;
                        cell.DoubleClick += cellDoubleClickHandler_;
                    }

                    // The EventType cell is converted through a long, then an int, then the enum;
                    // a cell that cannot be converted throws here.
                    Event.Types evtype = (Event.Types) (int) Convert.ToInt64(row.Cells["EventType"].Value);
                    if (evtype == Event.Types.Alert)
                    {
                        row.ForeColor = alertsForeColor_;
                    }
                    
                }
            }

            // Only for a first page. InitializeControls_ must run before LoadGridSelection_ so
            // columns and sorting are in place before the row is searched for.
            if (initializeControls)
            {
                InitializeControls_();
                LoadGridSelection_();
            }

            gridEventList.ResumeLayout();

            // The refresh ends here. Clearing the flag before the timer restarts lets the next
            // tick's RefreshEventList go through.
            refreshingEventList_ = false;

            // Auto-refresh restarts from the moment the data is shown, not from when the fetch
            // began.
            if (((AutoRefreshTiming)cbRefresh.SelectedItem.Tag) != AutoRefreshTiming.Disabled)
            {
                timerRefresh_.Start();
            }
        }

        /// <summary>
        /// Fills vendor names only when both vendor columns exist; otherwise the table is returned
        /// unchanged.
        /// </summary>
        private DataTable AdjustGridValues_(DataTable data)
        {
            if (data.Columns.Contains(Strings.DATA_FIELD_VENDOR_NAME) &&
                data.Columns.Contains(Strings.DATA_FIELD_DEVICE_VENDOR))
            {
                foreach (System.Data.DataRow row in data.Rows)
                {
                    row[Strings.DATA_FIELD_VENDOR_NAME] = vendorMapper_.GetVendorName(
                        Convert.ToString(row[Strings.DATA_FIELD_DEVICE_VENDOR]));
                }
            }
            return data;
        }

        /// <summary>
        /// Runs once, after InitializeComponent, on the first activation. It wires timers, toolbar
        /// texts and images, the detail control, the navigator, the refresh choices, the grid
        /// events and the cell viewers, and hides the tree for IncidentView windows.
        /// </summary>
        private void Init()
        {
            // Painting is double-buffered to reduce flicker when the grid and panels redraw.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            UpdateStyles();

            domainTreeWidthRatio_ = 0;
            constrolsPropertyBag_ = new Hashtable();


            // Both timers are added to components, so Dispose disposes them with the other
            // designer parts.
            timerRefresh_ = new System.Windows.Forms.Timer(components);
            timerRefresh_.Tick += new EventHandler(timerRefresh_Tick_);

            timerSelection_ = new System.Windows.Forms.Timer(components);
            // Only the selection timer has a fixed interval; timerRefresh_'s interval is set each
            // time an auto-refresh choice is made.
            timerSelection_.Interval = SELECTION_TIMER_INTERVAL;
            timerSelection_.Tick += new EventHandler(timerSelection_Tick_);

            // Handlers created once; UpdateEventList_ adds the cell handlers to each new row, and
            // WindowClosing_ removes the sort handler.
            cellClickHandler_ = new EventHandler(cell_Click);
            cellDoubleClickHandler_ = new EventHandler(cell_DoubleClick);
            rowsSortedHandler_ = new EventHandler(gridEventList_Sorted);

            toolItemNew.ToolTipText = LocalizationUtils.GetString(resourceManager_, Strings.TOOLBAR_NEW_QUERY);
            toolItemConfigureView.ToolTipText = LocalizationUtils.GetString(resourceManager_, Strings.TOOLBAR_CONFIGURE_VIEW);
            cbQuery.Text =  LocalizationUtils.GetString(resourceManager_, Strings.TOOLBAR_QUERY);
            toolItemEdit.ToolTipText = LocalizationUtils.GetString(resourceManager_, Strings.TOOLBAR_EDIT_QUERY);
            toolItemManage.ToolTipText = LocalizationUtils.GetString(resourceManager_, Strings.TOOLBAR_MANAGE_QUERIES);
            toolItemManage.Text = LocalizationUtils.GetString(resourceManager_, Strings.TOOLBAR_MANAGE_QUERIES_TEXT);

            toolItemExport.ToolTipText = LocalizationUtils.GetString(resourceManager_, Strings.TOOLBAR_EXPORT);

            toolItemRefresh.ToolTipText = LocalizationUtils.GetString(resourceManager_, Strings.TOOLBAR_REFRESH);
            toolItemRefresh.Text = LocalizationUtils.GetString(resourceManager_, Strings.TOOLBAR_REFRESH);
            cbRefresh.Text = LocalizationUtils.GetString(resourceManager_, Strings.TOOLBAR_REFRESH_EVERY);
            toolItemHelp.ToolTipText = LocalizationUtils.GetString(resourceManager_, Strings.TOOLBAR_HELP);

            // Repository path: the user's application data folder, then the branding company-name
            // folder, then ShadowRepository, then shadows_<type>.
            string repository = Path.Combine(Path.Combine(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    BrandingUtils.GetText("COMPANY_NAME")), SHADOW_REPOSITORY_NAME), 
                    String.Format(SHADOW_REPOSITORY_HEADER, dialogType_));
      
            // Settings for the detail control are written under the modification lock and the lock
            // is released before the config is handed over.
            IConfiguration config = new ReadWriteMemoryConfiguration();
            config.AcquireModificationLock();
            config["IFilePuller"] = new ShadowsRepositoryFilePuller(repository, eventReaderClient_, tracer_.Clone("FilePuller"));
            config["formatsConfig"] = FileFormatsExtraction.GetExtractionConfiguration();
            config["tempDirPath"] = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "temp");
            config["EventLocalizer"] = eventLocalizer_;

            config.ReleaseModificationLock();

            // Data extraction is offered except in LogView and IncidentView windows.
            bool showExtractData = dialogType_ != DataSource.Types.LogView && dialogType_ != DataSource.Types.IncidentView;
            incidentInfoControl_.Init(config, Query.DatasourceConfig, showExtractData, hasViewUserInformationRights_, tracer_);
            incidentInfoControl_.FullViewClicked += incidentInfoControl_FullViewClicked_;

            // Export and its separator are always hidden here, so toolItemExport_Click cannot be
            // reached from the toolbar.
            toolItemExport.Visible = false;
            separatorTool2.Visible = false;

            // The navigator fetches through the same reader client, and its three events drive
            // freezing, binding and error handling.
            eventReaderClientNavigatorControl.ReaderClient = eventReaderClient_;
            eventReaderClientNavigatorControl.OnAfterFetch += eventReaderClientNavigatorControl_OnAfterFetch;
            eventReaderClientNavigatorControl.OnBeforeFetch += eventReaderClientNavigatorControl_OnBeforeFetch;
            eventReaderClientNavigatorControl.OnFetchError += eventReaderClientNavigatorControl_OnFetchError;
            eventReaderClientNavigatorControl.Tracer = tracer_.Clone(typeof(EventReaderClientNavigatorControl).Name);

            extendedDomainTreeControl.SearchByNameText = LocalizationUtils.GetString(
                resourceManager_, Strings.TREE_SEARCH_BY_NAME_TEXT);

            toolItemNew.Image = EventUiUtils.GetResourceImage("EventViewWindow_Toolbar.NewQuery.gif");
            toolItemEdit.Image = EventUiUtils.GetResourceImage("EventViewWindow_Toolbar.ModifyQuery.gif");
            toolItemManage.Image = EventUiUtils.GetResourceImage("EventViewWindow_Toolbar.ManageQuery.gif");
            toolItemRefresh.Image = EventUiUtils.GetResourceImage("EventViewWindow_Toolbar.Refresh.gif");
            toolItemHelp.Image = EventUiUtils.GetResourceImage("EventViewWindow_Toolbar.Help.gif");
            toolItemExport.Image = EventUiUtils.GetResourceImage("EventViewWindow_Toolbar.Export.gif");
            toolItemConfigureView.Image = EventUiUtils.GetResourceImage("EventViewWindow_Toolbar.ConfigureView.gif");

            // The items are kept in fields because the code checks the selection against them by
            // reference, for example cbRefresh.SelectedItem != autoRefteshDisabled_. They are
            // added in the order Disabled, ten, five, one minute, twenty seconds.
            autoRefteshDisabled_ = new ComboBoxItem();
            autoRefteshDisabled_.Text = LocalizationUtils.GetString(resourceManager_, Strings.AUTO_REFRESH_DISABLED);
            autoRefteshDisabled_.Tag = AutoRefreshTiming.Disabled;
            cbRefresh.Items.Add(autoRefteshDisabled_);

            autoRefteshTenMinutes_ = new ComboBoxItem();
            autoRefteshTenMinutes_.Text = LocalizationUtils.GetString(resourceManager_, Strings.AUTO_REFRESH_TEN_MINUTES);
            autoRefteshTenMinutes_.Tag = AutoRefreshTiming.TenMinutes;
            cbRefresh.Items.Add(autoRefteshTenMinutes_);

            autoRefteshFiveMinutes_ = new ComboBoxItem();
            autoRefteshFiveMinutes_.Text = LocalizationUtils.GetString(resourceManager_, Strings.AUTO_REFRESH_FIVE_MINUTES);
            autoRefteshFiveMinutes_.Tag = AutoRefreshTiming.FiveMinutes;
            cbRefresh.Items.Add(autoRefteshFiveMinutes_);

            autoRefteshOneMinute_ = new ComboBoxItem();
            autoRefteshOneMinute_.Text = LocalizationUtils.GetString(resourceManager_, Strings.AUTO_REFRESH_ONE_MINUTE);
            autoRefteshOneMinute_.Tag = AutoRefreshTiming.OneMinute;
            cbRefresh.Items.Add(autoRefteshOneMinute_);

            autoRefteshTwentySeconds_ = new ComboBoxItem();
            autoRefteshTwentySeconds_.Text = LocalizationUtils.GetString(resourceManager_, Strings.AUTO_REFRESH_TWENTY_SECONDS);
            autoRefteshTwentySeconds_.Tag = AutoRefreshTiming.TwentySeconds;
            cbRefresh.Items.Add(autoRefteshTwentySeconds_);

            gridEventList.Font = LocalizationUtils.NormalFont;
            ControlUtils.SetGridStyle(gridEventList);
            gridEventList.Sorted += rowsSortedHandler_;
            gridEventList.SelectedRowsChanged += gridEventList_SelectedRowsChanged;

            // The "no rows" label sits among the fixed header rows, so it stays visible above an
            // empty grid.
            labelRow_ = new TextRow(LocalizationUtils.GetString(resourceManager_, Strings.LABEL_ROW));
            gridEventList.FixedHeaderRows.Add(labelRow_);
            labelRow_.Font = LocalizationUtils.NormalFont;
            labelRow_.Height = labelRow_.GetFittedHeight(AutoHeightMode.Once);

            eventTypeViewer_ = new LocalizedEnumCellViewer(typeof(Event.Types));
            eventIdViewer_ = new LocalizedEnumCellViewer(typeof(Event.Ids));
            fileOperationViewer_ = new LocalizedEnumCellViewer(typeof(Event.FileOperations));
            policyTypeViewer_ = new LocalizedEnumCellViewer(typeof(PolicyTypes));
            eventScopeViewer_ = new LocalizedEnumCellViewer(typeof(Event.Scopes), true);
            portViewer_ = new LocalizedEnumCellViewer(typeof(RawPorts), true);
            builtinGroupViewer_ = new LocalizedEnumCellViewer(typeof(RawBuiltinDeviceGroups), true);
            localizedTimeViewer_ = new LocalizedTimeCellViewer();
            fileSizeViewer_ = new FileSizeCellViewer();
            builtinFileTypeViewer_ = new LocalizedEnumCellViewer(typeof(RawBuiltinFileTypeGroups));
            channelCellViewer_ = new LocalizedEnumCellViewer(typeof(Channels));
            monitoringLevelViewer_ = new LocalizedEnumCellViewer(typeof(MonitoringLevels), true);
            userDismisallViewer_ = new LocalizedEnumCellViewer(typeof(UserDismisallActions), true);
            osNamesCellViewer_ = new LocalizedEnumCellViewer(typeof(OSNames));
            applicationNameViewer_ = new ApplicationNameCellViewer();
            // The second constructor argument, true, is passed for some enum viewers and not for
            // others.
            hardwareTypeViewer_ = new LocalizedEnumCellViewer(typeof(HardwareTypes), true);

            eventTypeComparer_= new LocalizedEnumComparer(typeof(Event.Types));
            eventIdComparer_ = new LocalizedEnumComparer(typeof(Event.Ids));
            fileOperationComparer_ = new LocalizedEnumComparer(typeof(Event.FileOperations));
            policyTypeComparer_ = new LocalizedEnumComparer(typeof(PolicyTypes));
            eventScopeComparer_ = new LocalizedEnumComparer(typeof(Event.Scopes));
            portComparer_ = new LocalizedEnumComparer(typeof(RawPorts));
            builtinGroupComparer_ = new LocalizedEnumComparer(typeof(RawBuiltinDeviceGroups));
            builtinFileTypeComparer_ = new LocalizedEnumComparer(typeof(RawBuiltinFileTypeGroups));
            channelCellComparer_ = new LocalizedEnumComparer(typeof(Channels));
            monitoringLevelComparer_ = new LocalizedEnumComparer(typeof(MonitoringLevels));
            userDismisallComparer_ = new LocalizedEnumComparer(typeof(UserDismisallActions));
            osNamesComparer_ = new OSNamesComparer();
            applicationNameComparer_ = new ApplicaitionNameComparer();

            // The combo width is read from the resource strings as a number; a value that is not a
            // whole number makes Convert.ToInt32 throw.
            cbQuery.Width = Convert.ToInt32(LocalizationUtils.GetString(resourceManager_, Strings.QUERY_COMBO_WIDTH));

            extendedDomainTreeControl.AvailableFilters = DirectoryObject.ObjectType.Member |
                                                         DirectoryObject.ObjectType.Device |
                                                         DirectoryObject.ObjectType.Group;

            extendedDomainTreeControl.ApplyButtonClicked += new EventHandler(extendedDomainTreeControl_OnApplyButtonClicked);
            extendedDomainTreeControl.ShowContextMenu += new ContextMenuHandler(extendedDomainTreeControl_OnShowContextMenu);
            extendedDomainTreeControl.OperationAborted += extendedDomainTreeControl_OperationAborted;

            // IncidentView windows hide the tree and its splitter and add a left margin of 5 to
            // the grid pane.
            if (dialogType_ == DataSource.Types.IncidentView)
            {
                vSplitter.Visible = false;
                extendedDomainTreeControl.Visible = false;
                gbIncidentViewer.HorzNearMargin = 5;
            }

            eventReaderClientNavigatorControl.Localize(resourceManager_);
            eventReaderClientNavigatorControl.BackColor = BackColor;

            incidentInfoControl_.UpClicked += incidentInfoControl_UpClicked_;
            incidentInfoControl_.DownClicked += incidentInfoControl_DownClicked_;
        }

        private void incidentInfoControl_FullViewClicked_(object sender, EventArgs e)
        {
            FireIncidentFullViewClicked_();
        }

        /// <summary>
        /// Moves to the next row in sorted order from the first selected row; for example from
        /// sorted index 4 to index 5. On the last row nothing changes. The new row is selected,
        /// scrolled into view and made current, which starts the selection timer.
        /// </summary>
        private void incidentInfoControl_DownClicked_(object sender, EventArgs e)
        {
            if (gridEventList.SelectedRows.Count == 0)
            {
                return;
            }

            DataRow dr = (DataRow)gridEventList.SelectedRows[0];
            ReadOnlyDataRowList rows = gridEventList.GetSortedDataRows(true);
            int indx = rows.IndexOf(dr) + 1;
            // Sorted rows are checked against the DataRows count, so with 10 rows an index of 10
            // is refused.
            if (indx > gridEventList.DataRows.Count - 1)
            {
                return;
            }

            gridEventList.SelectedRows.Clear();
            dr = rows[indx];
            gridEventList.SelectedRows.Add(dr);
            dr.BringIntoView();
            gridEventList.CurrentRow = dr;
        }

        /// <summary>
        /// Same as the down handler in the other direction; the first sorted row (index 0) has no
        /// previous row.
        /// </summary>
        private void incidentInfoControl_UpClicked_(object sender, EventArgs e)
        {
            if (gridEventList.SelectedRows.Count == 0)
            {
                return;
            }

            DataRow dr = (DataRow)gridEventList.SelectedRows[0];
            ReadOnlyDataRowList rows = gridEventList.GetSortedDataRows(true);
            int indx = rows.IndexOf(dr) - 1;
            if (indx < 0)
            {
                return;
            }

            gridEventList.SelectedRows.Clear();
            dr = rows[indx];
            gridEventList.SelectedRows.Add(dr);
            dr.BringIntoView();
            gridEventList.CurrentRow = dr;
        }

        /// <summary>
        /// Runs once per quiet period. Only a single selected row loads details, taken from
        /// CurrentRow. With full fetch set, the event is read from the server and a failure shows a
        /// message; otherwise it is built from the grid row.
        /// </summary>
        private void timerSelection_Tick_(object sender, EventArgs e)
        {
            timerSelection_.Stop();

            if (gridEventList.SelectedRows.Count != 1)
            {
                return;
            }

            DataRow row = (DataRow)gridEventList.CurrentRow;

            DataSource.Types dsType;
            Event ev;
            if (windowConfig_.FetchFullEventOnClick(dialogType_))
            {
                ev = FetchEvent_(row, out dsType, true);
            }
            else
            {
                ev = ToEvent_((CellRow)row);
                dsType = dialogType_;
            }

            SelectedEvent = ev;
            SetEvent_(ev, dsType);

            if (OnIncidentRowChanged != null)
            {
                OnIncidentRowChanged.Invoke(this, IncidentChannel);
            }
        }

        /// <summary>
        /// Reads the row's Id and dataSourceType cells, parses the type by enum name and reads the
        /// event from the reader, keeping the first row of the result. On any failure it logs,
        /// shows a message if interactive, and falls back to the grid row with dialogType_, so type
        /// is always assigned.
        /// </summary>
        private Event FetchEvent_(DataRow row, out DataSource.Types type, bool interactive)
        {
            try
            {
                object id = ((CellRow) row).Cells["Id"].Value;
                string dsType = (((CellRow) row).Cells["dataSourceType"].Value).ToString();

                type = (DataSource.Types)Enum.Parse(typeof(DataSource.Types), dsType);
                DataTable table = eventReaderClient_.ReadEvent(id, type);

                return ToEvent_(table.Rows[0], type);
            }
            catch (Exception e)
            {
                tracer_.Error(e, "An error happened while trying to read an event.");

                if (interactive)
                {
                    ShowFetchEventError_();
                }

                type = dialogType_;
                return ToEvent_((CellRow) row);
            }
        }

        /// <summary>
        /// The caption is formatted with the localized name of the applied query's data source
        /// type.
        /// </summary>
        private void ShowFetchEventError_()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(ShowFetchEventError_));
            }

            string text = LocalizationUtils.GetString(resourceManager_, Strings.FETCH_EVENT_FAILED_TEXT);

            string caption = LocalizationUtils.GetString(resourceManager_, Strings.FETCH_EVENT_FAILED_CAPTION,
                                                         eventLocalizer_.ToString(AppliedQueryType));

            MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Passes the event and its data source type to the detail control.
        /// </summary>
        private void SetEvent_(Event ev, DataSource.Types type)
        {
            if (InvokeRequired)
            {
                SetEventDelegate dlgt = new SetEventDelegate(SetEvent_);
                BeginInvoke(dlgt, ev, type);
            }

            incidentInfoControl_.SetEvent(ev, type);
        }

        /// <summary>
        /// Restarting on every change makes quick selection moves load only the last selected row.
        /// </summary>
        private void gridEventList_SelectedRowsChanged(object sender, EventArgs e)
        {
            timerSelection_.Stop();
            timerSelection_.Start();
        }
        
        /// <summary>
        /// Marshalled with BeginInvoke, so a call from another thread returns at once. NotAllowed
        /// aborts are thrown on; other aborts get their localized text and title; any other
        /// exception shows the generic internal-error message.
        /// </summary>
        private void ShowErrorMessage_(Exception ex)
        {
            if (InvokeRequired)
            {
                ShowErrorMessageDelegate dlgt = new ShowErrorMessageDelegate(ShowErrorMessage_);
                BeginInvoke(dlgt, ex);
                return;
            }

            tracer_.Error(ex);

            if (ex is SOperationAbortedException)
            {
                if ((ex as SOperationAbortedException).Error == Errors.NotAllowed)
                {
                    throw ex;
                }

                string caption = LocalizationUtils.GetErrorTitle(resourceManager_, (SOperationAbortedException)ex);
                string text = LocalizationUtils.GetErrorText(resourceManager_, (SOperationAbortedException)ex);

                MessageBoxUtils.ShowError(text, caption);
                return;
            }

            MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, Strings.INTERNAL_ERROR),
                LocalizationUtils.GetString(resourceManager_, Strings.INTERNAL_ERROR_CAPTION));
        }

        /// <summary>
        /// Rebuilds the list from the server. An entry for the reader's filter with Id -2 is added
        /// and selected first. Then only queries of this window's type are added, and each one
        /// marked Default is selected in turn, so the last default wins. Each selection raises a
        /// refresh. If loading fails, the error is shown and the list stays empty.
        /// </summary>
        private void RefreshQueryList_()
        {
            if (cbQuery == null)
            {
                return;
            }
            cbQuery.Items.Clear();

            Int32 queryIndex;

            Query[] queries;
            try
            {
                queries = eventReaderClient_.Reader.GetAllQueries(true);
            }
            catch (Exception e)
            {
                ShowErrorMessage_(e);
                return;
            }

            if (eventReaderClient_.Filter.Id == -2)
            {
                queryIndex = cbQuery.Items.Add(eventReaderClient_.Filter.Name);
                cbQuery.Items[queryIndex].Tag = eventReaderClient_.Filter;
                cbQuery.Items[queryIndex].ToolTipText = eventReaderClient_.Filter.Name;
                cbQuery.SelectedItem = cbQuery.Items[queryIndex];
            }

            if (queries == null)
            {
                return;
            }

            foreach (Query q in queries)
            {
                if (q.Type == dialogType_)
                {
                    queryIndex = cbQuery.Items.Add(q.Name);
                    cbQuery.Items[queryIndex].Tag = q;
                    cbQuery.Items[queryIndex].ToolTipText = q.Name;
                    if (q.Default)
                    {
                        cbQuery.SelectedItem = cbQuery.Items[queryIndex];
                    }
                }
            }
        }

        /// <summary>
        /// Applies the query selected in cbQuery and starts a fetch. RefreshEventList sets
        /// refreshingEventList_ before calling this, so every path that does not end in a fetch
        /// clears the flag itself; a path that returned early without clearing it would block all
        /// later refreshes. The early return on internalQueryChange_ does not clear it.
        /// </summary>
        private void ApplySelectedQuery_()
        {
            if (internalQueryChange_)
            {
                return;
            }

            if (cbQuery.SelectedItem == null)
            {
                refreshingEventList_ = false;
                return;
            }

            // When the tree reports it needs a refresh: Yes refreshes the tree and then applies
            // the query, No applies it with the current tree, and Cancel puts the combo back to
            // lastQuery_ and stops.
            if (extendedDomainTreeControl.RefreshNeeded && AppliedQueryType != Caltavex.Common.Queries.DataSource.Types.IncidentView)
            {
                DialogResult res = MessageBoxUtils.ShowQuestion(
                    LocalizationUtils.GetString(resourceManager_, Strings.DOMAIN_TREE_REFRESH_CONFIRM),
                    LocalizationUtils.GetString(resourceManager_, Strings.DOMAIN_TREE_REFRESH_CONFIRM_CAPTION),
                    MessageBoxButtons.YesNoCancel);

                if (res == DialogResult.Cancel)
                {
                    // The flag makes the SelectedItemChanged raised by putting lastQuery_ back
                    // return at once instead of applying that query again.
                    internalQueryChange_ = true;
                    cbQuery.SelectedItem = lastQuery_;
                    internalQueryChange_ = false;
                    refreshingEventList_ = false;
                    return;
                }
                if (res == DialogResult.Yes)
                {
                    extendedDomainTreeControl.RefreshTree();
                }
            }

            Query query = (Query)cbQuery.SelectedItem.Tag;
            cbQuery.ToolTipText = query.Name;

            // The filter is replaced before the title is set, so SetWindowTitle sees the new
            // query.
            eventReaderClient_.Filter = query;
            eventWorld_.SetWindowTitle(this);

            // The current row's Id is saved before the fetch so that UpdateEventList_ can select
            // it again in the new results.
            if (gridEventList.SelectedRows.Count > 0)
            {
                object selectedRowId = ((CellRow)(DataRow)gridEventList.SelectedRows[0]).Cells["Id"].Value;
                selectedRowId_ = Convert.ToUInt64(selectedRowId);
            }

            // False means the tree selects nothing, so the grid is emptied and the label shown
            // without asking the server.
            if (LoadDomainFilterSettings_(eventReaderClient_))
            {
                eventReaderClientNavigatorControl.Fetch();
            }
            else
            {
                eventReaderClientNavigatorControl.Clear();
                gridEventList.DataRows.Clear();
                labelRow_.Visible = true;
                refreshingEventList_ = false;
            }

            // Remembered as the entry to return to when the user next cancels the tree-refresh
            // question.
            lastQuery_ = cbQuery.SelectedItem;
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. It enables editing for mutable queries and, once
        /// the grid has columns, applies the column configuration, cell viewers, comparers, hidden
        /// columns, titles and a default sort, and hooks the header events.
        /// </summary>
        private void InitializeControls_()
        {
            if (InvokeRequired)
            {
                CommonDelegate dlgt = InitializeControls_;
                Invoke(dlgt);
                return;
            }

            Query query = eventReaderClient_.Filter;

            toolItemEdit.Enabled = query.Mutable;

            // Before the first bind the grid has no columns, so only the Edit button is updated.
            if (gridEventList.Columns.Count == 0)
            {
                return;
            }

            gridEventList.SuspendLayout();
                      
            RefreshGridColumns_();

            // Set columns types and captions

            DataSource ds = Query.DatasourceConfig[dialogType_];
            // Columns with the "IncidentView_Hidden" label that are hidden after the configuration
            // pass are recorded here, and the loop below keeps them hidden.
            IEnumerable<DataSourceColumn> hiddenColumns = ds.GetColumnsByLabel("IncidentView_Hidden");
            List<string> columnsToHide = new List<string>();
            foreach (DataSourceColumn dsc in hiddenColumns)
            {
                if (!(gridEventList.Columns[dsc.Name].Visible))
                {
                    columnsToHide.Add(dsc.Name);
                }
            }

            // The first matching rule wins: the Size column is checked by name before any type
            // rule, so it always gets the size viewer. GMT times and hardware types get a viewer
            // but no comparer.
            foreach (Column col in gridEventList.Columns)
            {
                DataSourceColumn dsc = ds[col.FieldName];
                if (dsc == null)
                {
                    continue;
                }

                if (dsc.Name.Equals(FileEventsProperties.Size.ToString()))
                {
                    col.CellViewerManager = fileSizeViewer_;
                }
                // Events Window
                else if (dsc.Type == typeof(Event.Ids))
                {
                    col.CellViewerManager = eventIdViewer_;
                    col.DataComparer = eventIdComparer_;
                }
                else if (dsc.Type == typeof(Event.Types))
                {
                    col.CellViewerManager = eventTypeViewer_;
                    col.DataComparer = eventTypeComparer_;
                }
                else if (dsc.Type == typeof(PolicyTypes))
                {
                    col.CellViewerManager = policyTypeViewer_;
                    col.DataComparer = policyTypeComparer_;
                }
                else if (dsc.Type == typeof(Event.Scopes))
                {
                    col.CellViewerManager = eventScopeViewer_;
                    col.DataComparer = eventScopeComparer_;
                }
                else if (dsc.Type == typeof(RawPorts))
                {
                    col.CellViewerManager = portViewer_;
                    col.DataComparer = portComparer_;
                }
                else if (dsc.Type == typeof(RawBuiltinDeviceGroups))
                {
                    col.CellViewerManager = builtinGroupViewer_;
                    col.DataComparer = builtinGroupComparer_;
                }
                else if (dsc.Type == typeof(Event.FileOperations))
                {
                    col.CellViewerManager = fileOperationViewer_;
                    col.DataComparer = fileOperationComparer_;
                }
                    // Incidents Window
                else if (dsc.Type == typeof(RawBuiltinFileTypeGroups))
                {
                    col.CellViewerManager = builtinFileTypeViewer_;
                    col.DataComparer = builtinFileTypeComparer_;
                }
                else if (dsc.Type == typeof(Channels))
                {
                    col.CellViewerManager = channelCellViewer_;
                    col.DataComparer = channelCellComparer_;
                }
                else if (dsc.Type == typeof(MonitoringLevels))
                {
                    col.CellViewerManager = monitoringLevelViewer_;
                    col.DataComparer = monitoringLevelComparer_;
                }
                else if (dsc.Type == typeof(UserDismisallActions))
                {
                    col.CellViewerManager = userDismisallViewer_;
                    col.DataComparer = userDismisallComparer_;
                }
                else if (dsc.Type == typeof(OSNames))
                {
                    col.CellViewerManager = osNamesCellViewer_;
                    col.DataComparer = osNamesComparer_;
                }
                else if (dsc.Name == Strings.DATA_FIELD_APPLICATION_NAME)
                {
                    col.CellViewerManager = applicationNameViewer_;
                    col.DataComparer = applicationNameComparer_;
                }
                // general
                else if (dsc.Type == typeof(DateTime) && dsc.Name.EndsWith("GMT"))
                {
                    col.CellViewerManager = localizedTimeViewer_;
                }
                else if (dsc.Type == typeof(HardwareTypes))
                    {
                    col.CellViewerManager = hardwareTypeViewer_;
                }

                if (columnsToHide.Contains(col.FieldName))
                {
                    col.Visible = false;
                }
            }
            // Handle columns title
            foreach (Column col in gridEventList.Columns)
            {
                // Only visible columns are given localized titles.
                if (col.Visible)
                {
                    col.Title = eventLocalizer_.GetLocalizedColumnName(dialogType_, col.FieldName);
                }
            }

            // When nothing is sorted yet and the grid has the EventTimeGMT column, the newest
            // events are shown first.
            if (gridEventList.SortedColumns.Count == 0 &&
                gridEventList.Columns[ClientEventsProperties.EventTimeGMT.ToString()] != null)
            {
                gridEventList.Columns[ClientEventsProperties.EventTimeGMT.ToString()].SortDirection = 
                    SortDirection.Descending;
            }

            // Header cells report which column was pressed, and each column reports its sort
            // changes, for saving the selection around a sort.
            foreach (ColumnManagerCell mcell in columnManagerRow.Cells)
            {
                mcell.MouseDown += GridColumnCell_MouseDown;
                mcell.ParentColumn.SortDirectionChanged += GridColumn_SortDirectionChanged;
            }

            gridEventList.ResumeLayout();
        }

        /// <summary>
        /// Resets the text and unit filters first so values from an earlier search do not carry
        /// over. Tree search with all nodes checked leaves the units null; otherwise it passes the
        /// checked paths, and none checked returns false. Text search with empty text returns
        /// false. Any other search type returns true with only the object types set.
        /// </summary>
        private bool LoadDomainFilterSettings_(IEventReaderClient eventReaderClient)
        {
            eventReaderClient.OrganizationalUnits = null;
            eventReaderClient.Text = string.Empty;
            eventReaderClient.ObjectTypes = extendedDomainTreeControl.SelectedFilter;

            switch (extendedDomainTreeControl.ActiveSearchType)
            {
                    // filter by tree path
                case ExtendedDomainTreeControl.SearchType.Tree:
                    eventReaderClient.SearchByText = false;
                    if (!extendedDomainTreeControl.AllNodesChecked)
                    {
                        List<uint> treePaths = new List<uint>(extendedDomainTreeControl.CheckedPaths);
                        if (treePaths.Count == 0)
                        {
                            return false;
                        }
                        eventReaderClient.OrganizationalUnits = treePaths;
                    }
                    break;
                    // filter by text
                case ExtendedDomainTreeControl.SearchType.Text:
                    eventReaderClient.SearchByText = true;

                    if (extendedDomainTreeControl.FilterByNameText.Length == 0)
                    {
                        return false;
                    }

                    eventReaderClient.TextFilterExactMatch = extendedDomainTreeControl.ExactMatch;
                    eventReaderClient.TextFilterEnableMultipleValues = extendedDomainTreeControl.SplitNames;
                    eventReaderClient.Text = extendedDomainTreeControl.FilterByNameText;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Marshalled with BeginInvoke, so it can be started from the sort thread. It selects,
        /// scrolls to and makes current the first row whose Id equals selectedRowId_. A conversion
        /// failure is traced at info level and leaves the selection as it was.
        /// </summary>
        private void LoadGridSelection_()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new CommonDelegate(LoadGridSelection_));
                return;
            }

            try
            {
                foreach (DataRow row in gridEventList.DataRows)
                {
                    object id = ((CellRow)row).Cells["Id"].Value;
                    if (Convert.ToUInt64(id) == selectedRowId_)
                    {
                        gridEventList.SelectedRows.Clear();
                        gridEventList.SelectedRows.Add(row);
                        row.BringIntoView();
                        gridEventList.CurrentRow = row;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                tracer_.Info(e);
            }
        }

        /// <summary>
        /// Takes the Id from the current row, not from the first selected row, and only when
        /// something is selected.
        /// </summary>
        private void SaveGridSelection_()
        {
            if (gridEventList.SelectedRows.Count > 0)
            {
                object selectedRowId = ((CellRow)gridEventList.CurrentRow).Cells["Id"].Value;
                selectedRowId_ = Convert.ToUInt64(selectedRowId);
            }
        }

        /// <summary>
        /// Visits children before the parent and saves each control's cursor under a key built from
        /// its hash code, then sets the new cursor.
        /// </summary>
        private void SetControlsCursor_(Control ctl, Cursor cursor)
        {
            if (ctl == null)
            {
                return;
            }

            foreach (Control ctlChild in ctl.Controls)
            {
                SetControlsCursor_(ctlChild, cursor);
            }

            string cusrorKey = String.Format("{0}@Cursor", ctl.GetHashCode().ToString());
            constrolsPropertyBag_[cusrorKey] = ctl.Cursor;
            ctl.Cursor = cursor;
        }

        /// <summary>
        /// Restores the parent before its children and stops going down at any control with no
        /// saved cursor.
        /// </summary>
        private void RestoreControlsCursor_(Control ctl)
        {
            if (ctl == null)
            {
                return;
            }

            string cursorKey = String.Format("{0}@Cursor", ctl.GetHashCode().ToString());
            if (!constrolsPropertyBag_.ContainsKey(cursorKey))
            {
                return;
            }

            ctl.Cursor = (Cursor)constrolsPropertyBag_[cursorKey];

            foreach (Control ctlChild in ctl.Controls)
            {
                RestoreControlsCursor_(ctlChild);
            }
        }

        /// <summary>
        /// Runs on the UI thread. The bag is cleared, then every cursor in the window is saved and
        /// set to wait, and the enabled state of the toolbar items, combos, tree Go button and
        /// navigator is saved before they are disabled.
        /// </summary>
        private void FreezeWindow_()
        {
            if (InvokeRequired)
            {
                CommonDelegate dlgt = FreezeWindow_;
                Invoke(dlgt);
                return;
            }

            constrolsPropertyBag_.Clear();

            SetControlsCursor_(this, Cursors.WaitCursor);

            constrolsPropertyBag_[toolItemEdit] = toolItemEdit.Enabled;
            constrolsPropertyBag_[toolItemExport] = toolItemExport.Enabled;
            constrolsPropertyBag_[toolItemManage] = toolItemManage.Enabled;
            constrolsPropertyBag_[toolItemNew] = toolItemNew.Enabled;
            constrolsPropertyBag_[toolItemRefresh] = toolItemRefresh.Enabled;
            constrolsPropertyBag_[cbQuery] = cbQuery.Enabled;
            constrolsPropertyBag_[cbRefresh] = cbRefresh.Enabled;
            constrolsPropertyBag_[extendedDomainTreeControl] = extendedDomainTreeControl.GoButtonEnabled;
            constrolsPropertyBag_[eventReaderClientNavigatorControl] = eventReaderClientNavigatorControl.Enabled;

            toolItemEdit.Enabled = false;
            toolItemManage.Enabled = false;
            toolItemNew.Enabled = false;
            toolItemRefresh.Enabled = false;
            toolItemExport.Enabled = false;
            cbQuery.Enabled = false;
            cbRefresh.Enabled = false;
            extendedDomainTreeControl.GoButtonEnabled = false;
            eventReaderClientNavigatorControl.Enabled = false;
        }

        /// <summary>
        /// Must follow a FreezeWindow_, because the (bool) casts need the entries that
        /// FreezeWindow_ saved; the cursors and enabled states go back to their earlier values.
        /// </summary>
        private void UnfreezeWindow_()
        {
            if (InvokeRequired)
            {
                CommonDelegate dlgt = UnfreezeWindow_;
                Invoke(dlgt);
                return;
            }

            RestoreControlsCursor_(this);
            toolItemEdit.Enabled = (bool)constrolsPropertyBag_[toolItemEdit];
            toolItemManage.Enabled = (bool)constrolsPropertyBag_[toolItemManage];
            toolItemNew.Enabled = (bool)constrolsPropertyBag_[toolItemNew];
            toolItemRefresh.Enabled = (bool)constrolsPropertyBag_[toolItemRefresh];
            toolItemExport.Enabled = (bool)constrolsPropertyBag_[toolItemExport];
            cbQuery.Enabled = (bool)constrolsPropertyBag_[cbQuery];
            cbRefresh.Enabled = (bool)constrolsPropertyBag_[cbRefresh];
            extendedDomainTreeControl.GoButtonEnabled = (bool)constrolsPropertyBag_[extendedDomainTreeControl];
            eventReaderClientNavigatorControl.Enabled = (bool)constrolsPropertyBag_[eventReaderClientNavigatorControl];
        }

        /// <summary>
        /// Builds an Event from a server row for the given data source type. Columns the mapper has
        /// no attribute for are skipped, and null or DBNull values become empty strings.
        /// </summary>
        private Event ToEvent_(System.Data.DataRow row, DataSource.Types type)
        {
            if (row == null)
            {
              throw new ArgumentNullException("row");
            }

            Event ev = new Event();
            string attribute;
            foreach (System.Data.DataColumn col in row.Table.Columns)
            {
                attribute = eventMapper_.GetAttribute(type, col.ColumnName);
                if(attribute != null)
                {
                    if (row[col.ColumnName] == null || row[col.ColumnName] is DBNull)
                    {
                        ev[attribute] = string.Empty;
                    }
                    else
                    {
                       ev[attribute] = row[col.ColumnName].ToString();
                    }
                }
            }
            return ev;
        }

        /// <summary>
        /// Builds an Event from a grid row using the window's own data source type. As in the
        /// DataRow overload, null cell values become empty strings.
        /// </summary>
        private Event ToEvent_(CellRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            Event ev = new Event();
            string attribute;
            foreach (DataCell cell in row.Cells)
            {
                // Always maps with dialogType_, even when the row's dataSourceType cell names
                // another type; FetchEvent_ uses the parsed type instead.
                attribute = eventMapper_.GetAttribute(dialogType_, cell.ParentColumn.FieldName);
                if(attribute != null)
                {
                    ev[attribute] = Convert.ToString(cell.Value);
                }
            }
            return ev;
        }

        /// <summary>
        /// Disposes the reader client given to the constructor; a failure there is traced and does
        /// not stop the timers and layouts in components from being disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (eventReaderClient_ != null)
                {
                    try
                    {
                        eventReaderClient_.Dispose();
                    }
                    catch (Exception e)
                    {
                        tracer_.Error(e);
                    }
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventViewWindow));
			toolbarMain = new Xceed.SmartUI.Controls.ToolBar.SmartToolBar(components);
			toolItemNew = new Xceed.SmartUI.Controls.ToolBar.Tool();
			cbQuery = new Xceed.SmartUI.Controls.ToolBar.ComboBoxTool("cbQuery");
			toolItemEdit = new Xceed.SmartUI.Controls.ToolBar.Tool();
			toolItemManage = new Xceed.SmartUI.Controls.ToolBar.Tool();
			separatorTool1 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
			cbRefresh = new Xceed.SmartUI.Controls.ToolBar.ComboBoxTool("cbRefresh");
			toolItemRefresh = new Xceed.SmartUI.Controls.ToolBar.Tool();
			separatorTool2 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
			toolItemExport = new Xceed.SmartUI.Controls.ToolBar.Tool();
			separatorTool3 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
			toolItemHelp = new Xceed.SmartUI.Controls.ToolBar.Tool();
			extendedDomainTreeControl = new Caltavex.Protector.Admin.UI.Controls.Domain.ExtendedDomainTreeControl();
			vSplitter = new Caltavex.UI.Common.Controls.Basic.CustomizeSplitter();
			pnlViewerPane = new System.Windows.Forms.Panel();
			pnlIncidentViewer = new System.Windows.Forms.Panel();
			gridEventList = new Xceed.Grid.GridControl();
			dataRowStyle1 = new Xceed.Grid.VisualGridElementStyle();
			columnManagerRow = new Xceed.Grid.ColumnManagerRow();
			eventReaderClientNavigatorControl = new Caltavex.Protector.Admin.UI.Worlds.Events.EventReaderClientNavigatorControl();
			hSplitter = new Caltavex.UI.Common.Controls.Basic.CustomizeSplitter();
			incidentInfoControl_ = new Caltavex.Protector.Admin.UI.Worlds.Events.IncidentInfoControl();
			pnlView = new Xceed.Editors.WinPanel();
			gbIncidentViewer = new Syncfusion.Windows.Forms.Tools.GridBagLayout(components);
			contextMenu1 = new System.Windows.Forms.ContextMenu();
			menuItem1 = new System.Windows.Forms.MenuItem();
			imageList1 = new System.Windows.Forms.ImageList(components);
			eventViewLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(components);
			northPanel_ = new System.Windows.Forms.Panel();
			toolBarPanel_ = new Caltavex.UI.Common.Controls.Layout.Layout3DPanel();
			northPanelLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(components);
			eastPanelLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(components);
			columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
			toolItemConfigureView = new Xceed.SmartUI.Controls.ToolBar.Tool();
			((System.ComponentModel.ISupportInitialize)(toolbarMain)).BeginInit();
			pnlViewerPane.SuspendLayout();
			pnlIncidentViewer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(gridEventList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(columnManagerRow)).BeginInit();
			pnlView.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(gbIncidentViewer)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(eventViewLayout_)).BeginInit();
			northPanel_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(northPanelLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(eastPanelLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(columnManagerRow1)).BeginInit();
			SuspendLayout();
			// 
			// toolbarMain
			// 
			this.toolbarMain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.toolbarMain.Items.AddRange(new Xceed.SmartUI.SmartItem[] {
            this.toolItemNew,
            this.cbQuery,
            this.toolItemEdit,
            this.toolItemManage,
            this.separatorTool1,
            this.cbRefresh,
            this.toolItemConfigureView,
            this.toolItemRefresh,
            this.separatorTool2,
            this.toolItemExport,
            this.separatorTool3,
            this.toolItemHelp});
			this.toolbarMain.Location = new System.Drawing.Point(0, 0);
			this.toolbarMain.Name = "toolbarMain";
			this.toolbarMain.Size = new System.Drawing.Size(841, 26);
			this.toolbarMain.TabIndex = 0;
			this.toolbarMain.Text = "toolbarMain";
			// 
			// toolItemNew
			// 
			this.toolItemNew.Name = "toolItemNew";
			this.toolItemNew.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.toolItemNew_Click);
			// 
			// cbQuery
			// 
			this.cbQuery.Name = "cbQuery";
			this.cbQuery.Text = "cbQuery";
			this.cbQuery.UseMnemonic = false;
			this.cbQuery.SelectedItemChanged += new System.EventHandler(this.cbQuery_SelectedItemChanged);
			// 
			// toolItemEdit
			// 
			this.toolItemEdit.Name = "toolItemEdit";
			this.toolItemEdit.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.toolItemEdit_Click);
			// 
			// toolItemManage
			// 
			this.toolItemManage.Name = "toolItemManage";
			this.toolItemManage.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.toolItemManage_Click);
			// 
			// separatorTool1
			// 
			this.separatorTool1.Name = "separatorTool1";
			// 
			// cbRefresh
			// 
			this.cbRefresh.Name = "cbRefresh";
			this.cbRefresh.Text = "cbRefresh";
			this.cbRefresh.SelectedItemChanged += new System.EventHandler(this.cbRefresh_SelectedItemChanged);
			// 
			// toolItemRefresh
			// 
			this.toolItemRefresh.Name = "toolItemRefresh";
			this.toolItemRefresh.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.toolItemRefresh_Click);
			// 
			// separatorTool2
			// 
			this.separatorTool2.Name = "separatorTool2";
			// 
			// toolItemExport
			// 
			this.toolItemExport.Name = "toolItemExport";
			this.toolItemExport.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.toolItemExport_Click);
			// 
			// separatorTool3
			// 
			this.separatorTool3.Name = "separatorTool3";
			// 
			// toolItemHelp
			// 
			this.toolItemHelp.Name = "toolItemHelp";
			this.toolItemHelp.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.toolItemHelp_Click);
			// 
			// extendedDomainTreeControl
			// 
			this.extendedDomainTreeControl.ActiveSearchType = Caltavex.Protector.Admin.UI.Controls.Domain.ExtendedDomainTreeControl.SearchType.Tree;
			this.extendedDomainTreeControl.AvailableFilters = Caltavex.Common.Domain.DirectoryObject.ObjectType.Organization;
			this.extendedDomainTreeControl.AvailableTabs = Caltavex.Common.Domain.SearchByType.Tree;
			this.extendedDomainTreeControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.extendedDomainTreeControl.CheckedPaths = new uint[0];
			this.extendedDomainTreeControl.Dock = System.Windows.Forms.DockStyle.Left;
			this.extendedDomainTreeControl.ExactMatch = false;
			this.extendedDomainTreeControl.FilterByNameText = "";
			this.extendedDomainTreeControl.GoButtonEnabled = true;
			this.extendedDomainTreeControl.Location = new System.Drawing.Point(0, 0);
			this.extendedDomainTreeControl.Name = "extendedDomainTreeControl";
			this.extendedDomainTreeControl.OverideFilter = Caltavex.Common.Domain.DirectoryObject.ObjectType.All;
			this.extendedDomainTreeControl.SelectedFilter = Caltavex.Common.Domain.DirectoryObject.ObjectType.Organization;
			this.extendedDomainTreeControl.Size = new System.Drawing.Size(264, 622);
			this.extendedDomainTreeControl.SplitNames = true;
			this.extendedDomainTreeControl.TabIndex = 1;
			// 
			// vSplitter
			// 
			this.vSplitter.AllowDoubleClick = true;
			this.vSplitter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(206)))), ((int)(((byte)(208)))));
			this.vSplitter.HorizontalImage = null;
			this.vSplitter.Location = new System.Drawing.Point(264, 0);
			this.vSplitter.MinSize = 0;
			this.vSplitter.Name = "vSplitter";
			this.vSplitter.Size = new System.Drawing.Size(6, 622);
			this.vSplitter.TabIndex = 2;
			this.vSplitter.TabStop = false;
			this.vSplitter.VerticalImage = ((System.Drawing.Image)(resources.GetObject("vSplitter.VerticalImage")));
			// 
			// pnlViewerPane
			// 
			this.pnlViewerPane.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.pnlViewerPane.Controls.Add(this.pnlIncidentViewer);
			this.pnlViewerPane.Controls.Add(this.hSplitter);
			this.pnlViewerPane.Controls.Add(this.incidentInfoControl_);
			this.pnlViewerPane.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlViewerPane.Location = new System.Drawing.Point(270, 0);
			this.pnlViewerPane.Name = "pnlViewerPane";
			this.pnlViewerPane.Size = new System.Drawing.Size(571, 622);
			this.pnlViewerPane.TabIndex = 3;
			// 
			// pnlIncidentViewer
			// 
			this.pnlIncidentViewer.Controls.Add(this.gridEventList);
			this.pnlIncidentViewer.Controls.Add(this.eventReaderClientNavigatorControl);
			this.pnlIncidentViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlIncidentViewer.Location = new System.Drawing.Point(0, 0);
			this.pnlIncidentViewer.Name = "pnlIncidentViewer";
			this.pnlIncidentViewer.Size = new System.Drawing.Size(571, 384);
			this.pnlIncidentViewer.TabIndex = 5;
			// 
			// gridEventList
			// 
			this.gridEventList.AllowCellNavigation = false;
			this.gbIncidentViewer.SetConstraints(this.gridEventList, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.gridEventList.DataRowTemplateStyles.Add(this.dataRowStyle1);
			this.gridEventList.ErrorBackColor = System.Drawing.Color.Transparent;
			this.gridEventList.ErrorBehaviors = ((Xceed.Grid.ErrorBehaviors)((Xceed.Grid.ErrorBehaviors.DisableReporting | Xceed.Grid.ErrorBehaviors.DisableEditAndValidationRequest)));
			this.gridEventList.ErrorBlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.gridEventList.FixedHeaderRows.Add(this.columnManagerRow);
			this.gridEventList.Location = new System.Drawing.Point(0, 0);
			this.gbIncidentViewer.SetMinimumSize(this.gridEventList, new System.Drawing.Size(296, 250));
			this.gridEventList.Name = "gridEventList";
			this.gbIncidentViewer.SetPreferredSize(this.gridEventList, new System.Drawing.Size(296, 250));
			this.gridEventList.RowSelectorPane.Visible = false;
			this.gridEventList.SelectionForeColor = System.Drawing.SystemColors.WindowText;
			this.gridEventList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.gridEventList.ShowFocusRectangle = true;
			this.gridEventList.Size = new System.Drawing.Size(566, 374);
			this.gridEventList.TabIndex = 9;
			this.gridEventList.UIStyle = Xceed.UI.UIStyle.Office2003;
			// 
			// eventReaderClientNavigatorControl
			// 
			this.eventReaderClientNavigatorControl.BackColor = System.Drawing.SystemColors.Control;
			this.gbIncidentViewer.SetConstraints(this.eventReaderClientNavigatorControl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.eventReaderClientNavigatorControl.Location = new System.Drawing.Point(184, 357);
			this.eventReaderClientNavigatorControl.Name = "eventReaderClientNavigatorControl";
			this.eventReaderClientNavigatorControl.ReaderClient = null;
			this.eventReaderClientNavigatorControl.Size = new System.Drawing.Size(197, 22);
			this.eventReaderClientNavigatorControl.TabIndex = 8;
			// 
			// hSplitter
			// 
			this.hSplitter.AllowDoubleClick = true;
			this.hSplitter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(206)))), ((int)(((byte)(208)))));
			this.hSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.hSplitter.HorizontalImage = ((System.Drawing.Image)(resources.GetObject("hSplitter.HorizontalImage")));
			this.hSplitter.Location = new System.Drawing.Point(0, 384);
			this.hSplitter.MinSize = 2;
			this.hSplitter.Name = "hSplitter";
			this.hSplitter.Size = new System.Drawing.Size(571, 6);
			this.hSplitter.TabIndex = 4;
			this.hSplitter.TabStop = false;
			this.hSplitter.VerticalImage = ((System.Drawing.Image)(resources.GetObject("hSplitter.VerticalImage")));
			// 
			// incidentInfoControl_
			// 
			this.incidentInfoControl_.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.incidentInfoControl_.DownEnabled = true;
			this.incidentInfoControl_.Location = new System.Drawing.Point(0, 390);
			this.incidentInfoControl_.MinimumSize = new System.Drawing.Size(400, 0);
			this.incidentInfoControl_.Name = "_incidentInfoControl";
			this.incidentInfoControl_.ShowFullView = true;
			this.incidentInfoControl_.Size = new System.Drawing.Size(571, 250);
			this.incidentInfoControl_.TabIndex = 3;
			this.incidentInfoControl_.UpEnabled = true;
			this.incidentInfoControl_.IsFullView = false;
			// 
			// pnlView
			// 
			this.pnlView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.eventViewLayout_.SetConstraints(this.pnlView, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlView.Controls.Add(this.pnlViewerPane);
			this.pnlView.Controls.Add(this.vSplitter);
			this.pnlView.Controls.Add(this.extendedDomainTreeControl);
			this.pnlView.Location = new System.Drawing.Point(0, 28);
			this.eventViewLayout_.SetMinimumSize(this.pnlView, new System.Drawing.Size(840, 614));
			this.pnlView.Name = "pnlView";
			this.eventViewLayout_.SetPreferredSize(this.pnlView, new System.Drawing.Size(840, 614));
			this.pnlView.Size = new System.Drawing.Size(841, 622);
			this.pnlView.TabIndex = 30;
			// 
			// gbIncidentViewer
			// 
			this.gbIncidentViewer.BottomMargin = 5;
			this.gbIncidentViewer.ContainerControl = this.pnlIncidentViewer;
			this.gbIncidentViewer.HorzFarMargin = 5;
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "Test";
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			// 
			// eventViewLayout_
			// 
			this.eventViewLayout_.ContainerControl = this;
			this.eventViewLayout_.SetConstraints(this.northPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.northPanel_.Controls.Add(this.toolBarPanel_);
			this.northPanel_.Location = new System.Drawing.Point(0, 0);
			this.eventViewLayout_.SetMinimumSize(this.northPanel_, new System.Drawing.Size(100, 28));
			this.northPanel_.Name = "_northPanel";
			this.eventViewLayout_.SetPreferredSize(this.northPanel_, new System.Drawing.Size(100, 28));
			this.northPanel_.Size = new System.Drawing.Size(841, 28);
			this.northPanel_.TabIndex = 32;
			// 
			// toolBarPanel_
			// 
			this.toolBarPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.toolBarPanel_.BottomLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
			this.toolBarPanel_.Location = new System.Drawing.Point(0, 0);
			this.toolBarPanel_.MainControl = this.toolbarMain;
			this.toolBarPanel_.Name = "_toolBarPanel";
			this.northPanelLayout_.SetPosition(this.toolBarPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this.toolBarPanel_.Size = new System.Drawing.Size(841, 28);
			this.toolBarPanel_.TabIndex = 0;
			this.toolBarPanel_.TopLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			// 
			// northPanelLayout_
			// 
			this.northPanelLayout_.ContainerControl = this.northPanel_;
			this.northPanelLayout_.HGap = 0;
			this.northPanelLayout_.VGap = 0;
			// 
			// eastPanelLayout_
			// 
			this.eastPanelLayout_.HGap = 0;
			this.eastPanelLayout_.VGap = 0;
			// 
			// toolItemConfigureView
			// 
			this.toolItemConfigureView.Name = "toolItemConfigureView";
			this.toolItemConfigureView.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.toolItemConfigureView_Click);
			// 
			// EventViewWindow
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.Controls.Add(this.northPanel_);
			this.Controls.Add(this.pnlView);
			this.Name = "EventViewWindow";
			this.Size = new System.Drawing.Size(841, 650);
			this.Load += new System.EventHandler(this.EventViewWindow_Load);
			this.Resize += new System.EventHandler(this.EventViewWindow_Resize);
			((System.ComponentModel.ISupportInitialize)(this.toolbarMain)).EndInit();
			this.pnlViewerPane.ResumeLayout(false);
			this.pnlIncidentViewer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridEventList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow)).EndInit();
			this.pnlView.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gbIncidentViewer)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.eventViewLayout_)).EndInit();
			this.northPanel_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.northPanelLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.eastPanelLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
			this.ResumeLayout(false);

        }
        #endregion
        
        /// <summary>
        /// Designer-created controls. They are null until InitializeComponent runs on the first
        /// activation, which is why the query list methods check cbQuery for null.
        /// </summary>
        private Xceed.SmartUI.Controls.ToolBar.SmartToolBar toolbarMain;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolItemNew;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolItemEdit;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolItemManage;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolItemRefresh;
        
		private Xceed.SmartUI.Controls.ToolBar.Tool toolItemHelp;

		private Xceed.SmartUI.Controls.ToolBar.ComboBoxTool cbQuery;
		private Xceed.SmartUI.Controls.ToolBar.ComboBoxTool cbRefresh;

		/// <summary>
		/// Created in Init and compared by reference with cbRefresh.SelectedItem; each Tag holds
		/// its AutoRefreshTiming value.
		/// </summary>
		private Xceed.SmartUI.SmartItem autoRefteshDisabled_;
		private Xceed.SmartUI.SmartItem autoRefteshTenMinutes_;
		private Xceed.SmartUI.SmartItem autoRefteshFiveMinutes_;
		private Xceed.SmartUI.SmartItem autoRefteshOneMinute_;
		private Xceed.SmartUI.SmartItem autoRefteshTwentySeconds_;
        
		/// <summary>
		/// Last entry whose query was applied; null until the first apply.
		/// </summary>
		private Xceed.SmartUI.SmartItem lastQuery_;
		private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool1;
		private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool2;

        private ExtendedDomainTreeControl extendedDomainTreeControl;
        private Caltavex.UI.Common.Controls.Basic.CustomizeSplitter vSplitter;


        /// <summary>
        /// Owns the timers and layout components so that Dispose releases them together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlViewerPane;
        private Xceed.Editors.WinPanel pnlView;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gbIncidentViewer;
        private ImageList imageList1;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout eventViewLayout_;
        private Syncfusion.Windows.Forms.Tools.BorderLayout northPanelLayout_;
        private Panel northPanel_;
        private Layout3DPanel toolBarPanel_;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolItemExport;
		private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool3;
        private Syncfusion.Windows.Forms.Tools.BorderLayout eastPanelLayout_;
		private Xceed.Grid.ColumnManagerRow columnManagerRow1;
        /// <summary>
        /// Detail pane for the selected event. It is also used to save shadows and to report the
        /// channel, and it can be docked back by DockIncidentInfoControl.
        /// </summary>
        private IncidentInfoControl incidentInfoControl_;
        private Caltavex.UI.Common.Controls.Basic.CustomizeSplitter hSplitter;
        private Panel pnlIncidentViewer;
		/// <summary>
		/// Allows extended multi-row selection, so SelectedRows can hold several rows; the
		/// selection timer and shadow saving depend on this.
		/// </summary>
		private Xceed.Grid.GridControl gridEventList;
		private Xceed.Grid.VisualGridElementStyle dataRowStyle1;
		private Xceed.Grid.ColumnManagerRow columnManagerRow;
        /// <summary>
        /// Pages through the reader client's results; its before, after and error events drive
        /// freezing, binding and error handling.
        /// </summary>
        private EventReaderClientNavigatorControl eventReaderClientNavigatorControl;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolItemConfigureView;
    }
}
