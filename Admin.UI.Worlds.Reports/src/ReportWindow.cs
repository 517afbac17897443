/*
 * Shows a report in an embedded browser beside optional filter controls and a toolbar, and turns
 * user actions into events for the hosting window. Init must run first: it shows only the controls
 * named by the report's Controls flags and loads the please-wait page, with controls disabled
 * until the report page loads. Running a report copies control state into the report's filter XML,
 * shows please-wait and raises OnRefreshReport; the host supplies the result page through URL.
 * Special links clicked inside the report are cancelled during navigation and become drill-down,
 * refresh, log-query or cancel actions. Dirty checks compare checked container paths and
 * specific-control values with snapshots taken after the last save and after the last refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using mshtml;
using Caltavex.Backend.Console.Reporting;
using Caltavex.Common.Domain;
using Caltavex.Common.Login;
using Caltavex.Common.Policy;
using Caltavex.Common.Queries;
using Caltavex.Common.Reporting;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Protector.Admin.UI.Worlds.Reports.Controls;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Help;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Utils;
using Xceed.SmartUI;
using Xceed.SmartUI.Controls.ToolBar;

namespace Caltavex.Protector.Admin.UI.Worlds.Reports
{
    /// <summary>
    /// Keeps one report and the browser that shows it; the handlers below share the private fields
    /// at the end, so a change to one of them affects dirty checks, navigation and event payloads
    /// together.
    /// </summary>
    public class ReportWindow : Form
    {
        public delegate void ReportWindowEventHandler(ReportWindow sender);
        /// <summary>
        /// Used by the save, save-as and close events; only FormClosing reads the returned value,
        /// where false keeps the window open.
        /// </summary>
        public delegate bool ReportWindowSaveEventHandler(ReportWindow sender);
        /// <summary>
        /// Receives the generator ID, the merged filter element and the controls flags that
        /// _GetUrlDrillDownXml decodes from a drill-down link, after _FireDrillDown has adjusted
        /// the containers text.
        /// </summary>
        public delegate void ReportDrillDownEventHandler(string generatorID, XmlElement filter, ReportCommonControls controls);
        /// <summary>
        /// Receives a ReportLogLinkEventArgs holding the tree state and the query built from a
        /// clicked log link.
        /// </summary>
        public delegate void ReportLogLinkEventHandler(object sender, ReportLogLinkEventArgs e);

        #region Constructor
        /// <summary>
        /// Starts the browser on an empty page; the real content comes from Init, which loads the
        /// please-wait page, and later from the URL setter.
        /// </summary>
        public ReportWindow()
        {
            InitializeComponent();
            webBrowser.Navigate("about:blank");
            ControlUtils.ReduceFlickering(this);
            _dockPanel.BackColor = PopupsBackColor;
        }

        /// <summary>
        /// Relays the associations grid's request to the handler passed to Init; when Init received
        /// null, nothing happens.
        /// </summary>
        private void _openSelectObjectForm(OpenSelectObjectFormArgs args)
        {
            if (this._openSelectObjectFormHandler != null)
            {
                this._openSelectObjectFormHandler(args);
            }
        }

        /// <summary>
        /// report, tracer, resourceManager and pleaseWaitPath are always checked, while treeLogic
        /// and domainManager are checked only when the containers tree is used. The fields are
        /// assigned before any control is set up because the callbacks wired below read them. Init
        /// ends by showing please-wait with controls disabled; they are enabled again when the
        /// report page finishes loading.
        /// </summary>
        public void Init(string instanceID, ProtectorReport report, DomainTreeLogic treeLogic, Tracer tracer, System.Resources.ResourceManager resourceManager, IDomainManager domainManager, string pleaseWaitPath, OpenSelectObjectFormDelegate openSelectObjectFormHandler, ILogin loggedInUserName)
        {
            if (report == null)
            {
                throw new SOperationAbortedException(Errors.E_INVALID_PARAMETER, "report cannot be null");
            }

            if (tracer == null)
            {
                throw new SOperationAbortedException(Errors.E_INVALID_PARAMETER, "tracer cannot be null");
            }

            if (resourceManager == null)
            {
                throw new SOperationAbortedException(Errors.E_INVALID_PARAMETER, "resourceManager cannot be null");
            }

            if (pleaseWaitPath == null)
            {
                throw new SOperationAbortedException(Errors.E_INVALID_PARAMETER, "pleaseWaitPath cannot be null");
            }

            _openSelectObjectFormHandler = openSelectObjectFormHandler;

            _domainManager = domainManager;
            _resourceManager = resourceManager;
            _tracer = tracer;
            _instanceID = instanceID;
            _report = report;
            _pleaseWaitPath = pleaseWaitPath;
            _treeLogic = treeLogic;
            _loggedInUserName = loggedInUserName;

            // A report with no ID has never been saved, so both dirty flags start set; IsDirty
            // also returns true for such a report on every call, whatever the flags hold.
            if (report.ID == null)
            {
                _isDirty = true;
                _isDirtySinceRefresh = true;
            }

            // With no common controls the left panel is hidden, and adding the Run button to the
            // bottom-right panel moves it there from the hidden bottom-left panel, because a
            // WinForms control has only one parent.
            if (report.Controls == ReportCommonControls.None)
            {
                pnlLeft.Visible = false;
                pnlBottomRight.Controls.Add(btnRunReport);

            }
			
			// Only reports that show the containers tree need treeLogic and domainManager; the
			// checks sit inside this branch, so other reports may pass null for both.
			if ((report.Controls & ReportCommonControls.Containers) != 0)
            {
                if (treeLogic == null)
                {
                    throw new SOperationAbortedException(Errors.E_INVALID_PARAMETER, "treeLogic cannot be null");
                }

                if (domainManager == null)
                {
                    throw new SOperationAbortedException(Errors.E_INVALID_PARAMETER, "domainManager cannot be null");
                }

                reportsTreeControl1.Visible = true;

                reportsTreeControl1.Init(treeLogic, resourceManager, report.FilterXml, domainManager);
                // Takes the freshly loaded tree as the save baseline and clears both dirty flags,
                // including the ones just set for an unsaved report; IsDirty still reports an
                // unsaved report through its ID check.
                _AfterSave();
            }
            else
            {
                reportsTreeControl1.Visible = false;
            }

            if ((report.Controls & ReportCommonControls.ObjectAssociations) != 0)
            {
                objectAssociationsGrid.Visible = true;
                objectAssociationsGrid.InstructionRowText = LocalizationUtils.GetString(resourceManager, ReportWindow_InstructionRowText);
                this.objectAssociationsGrid.SetDirty += new EventHandler(this.objectAssociationsGrid_SetDirty);
                objectAssociationsGrid.OpenSelectObjectFormHandler = new OpenSelectObjectFormDelegate(this._openSelectObjectForm);
                objectAssociationsGrid.GetDirectoryObjectsImpl = new ObjectAssociationsGrid.GetDirectoryObjectsHandler(_GetDirectoryObjects);
                EntityDescriptor[] associations = _GetReportAssociations(report.FilterXml);
                // Replaces the designer's filter set; Group is not offered here, yet group IDs
                // already in the filter are still loaded by _GetReportAssociations and written
                // back by _FillFilter.
                this.objectAssociationsGrid.AvailableFilters = (DirectoryObject.ObjectType)(DirectoryObject.ObjectType.Organization | DirectoryObject.ObjectType.Domain | DirectoryObject.ObjectType.User | DirectoryObject.ObjectType.Computer | DirectoryObject.ObjectType.OU);
                objectAssociationsGrid.Init(associations);
            }
            else
            {
                objectAssociationsGrid.Visible = false;
            }

            if ((report.Controls & ReportCommonControls.TimeFrame) != 0)
            {
                reportTimeFrame.Init(report.FilterXml, _resourceManager);
                // Every time frame change marks the report dirty for both the save check and the
                // refresh check.
                reportTimeFrame.OnStateChanged += new ReportTimeFrameControl.StateChangedEventHandler(reportTimeFrame_OnStateChanged);
            }
            else
            {
                pnlTimeFrame.Visible = false;
                reportTimeFrame.Visible = false;
            }

            Localize();

            webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);
            webBrowser.Navigating += new WebBrowserNavigatingEventHandler(webBrowser_Navigating);
            webBrowser.PreviewKeyDown += new PreviewKeyDownEventHandler(webBrowser_PreviewKeyDown);

            // Image 0 is shown while the time frame panel is expanded; pnlTimeFrameHeader_Click
            // swaps to image 1 when the panel collapses.
            picExpandCollapse.Image = lstExpandCollapse.Images[0];

            // The please-wait navigation sets _isNavigating, so PrintReport and ExportReport wait
            // until the first report page has completed.
            _ShowPleaseWaitFrame();
            _SetRunReportWidth();
            _tracer.Debug("Report window initialized with instanceID " + instanceID);
        }

        /// <summary>
        /// Grid edits set only the save flag; WasChangedSinceRefresh does not see them through
        /// _isDirtySinceRefresh.
        /// </summary>
        private void objectAssociationsGrid_SetDirty(object sender, EventArgs e)
        {
            _isDirty = true;
        }
        #endregion

        #region Methods

        #region Public Methods for menu Events from MainMDI
        public void SaveReport()
        {
            _FireSaveEvent();
        }

        public void SaveAsReport()
        {
            _FireSaveAsEvent();
        }

        /// <summary>
        /// Polls every 200 ms and pumps messages with Application.DoEvents so the browser can
        /// finish loading and DocumentCompleted can clear _isNavigating. Only completion of the
        /// report page clears it, so the loop runs until then, and other UI events, including
        /// further commands on this window, are processed during the wait.
        /// </summary>
        public void PrintReport()
        {
            while (_isNavigating)
            {
                System.Threading.Thread.Sleep(200);
                Application.DoEvents();
            }

            _PrintReportsFrame();
        }

        /// <summary>
        /// Waits for the report page exactly as PrintReport does before raising OnExportReport.
        /// </summary>
        public void ExportReport()
        {
            while (_isNavigating)
            {
                System.Threading.Thread.Sleep(200);
                Application.DoEvents();
            }

            _FireExportEvent();
        }

        public void ShowSchedule()
        {
            _FireScheduleEvent();
        }

        public void RefreshReport()
        {
            _RefreshReport();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// True once the URL setter has stored a non-empty address; the setter ignores empty
        /// strings, so the value cannot return to false through it.
        /// </summary>
        public bool HasReport
        {
            get
            {
                return _url != string.Empty;
            }
        }

        public string InstanceId
        {
            get
            {
                return _instanceID;
            }
        }

        /// <summary>
        /// Checks, in order, the fully checked container paths against the snapshot from
        /// _AfterRefresh, the specific-control values against the refresh baseline, then the flag
        /// set by time frame changes. Before the first snapshot the stored list is null, so
        /// _CompareVectors fails and this reports a change whenever the tree returns a non-null
        /// array. _ShouldSave uses the result to warn before saving.
        /// </summary>
        public bool WasChangedSinceRefresh
        {
            get
            {
                uint[] currentContainersPaths = reportsTreeControl1.domainTree.FullyCheckedPaths;
                if (!_CompareVectors(_containersAfterRefresh, currentContainersPaths))
                {
                    return true;
                }

                if (_WereSpecificsChangedSinceRefresh())
                {
                    return true;
                }

                return _isDirtySinceRefresh;
            }
        }

        /// <summary>
        /// Runs the same three checks as WasChangedSinceRefresh, but against the baselines from
        /// _AfterSave and _StoreCurrentSpecifics, with _isDirty as the final fallback, which grid
        /// edits also set.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (_report.ID == null) // If report hasn't been saved yet - we can save it
                {
                    return true;
                }

                uint[] currentContainersPaths = reportsTreeControl1.domainTree.FullyCheckedPaths;
                if (!_CompareVectors(_containersAfterSave, currentContainersPaths))
                {
                    return true;
                }

                if (_WereSpecificsChanged())
                {
                    return true;
                }

                return _isDirty;
            }
        }

        public void Localize()
        {
            // AutoSize is turned off so that the width set by _SetRunReportWidth is not replaced
            // by one sized to the localized text.
            btnRunReport.AutoSize = false;
            _SetToolbarTooltips();
            btnRunReport.Text = LocalizationUtils.GetString(_resourceManager, ReportWindow_btnRunReport);
            lblTimeFrameHeader.Text = LocalizationUtils.GetString(_resourceManager, ReportTimeFrameControl_Header);
            this.Font = LocalizationUtils.NormalFont;
            // The header copies NormalFont but is one point larger and bold.
            lblTimeFrameHeader.Font = new System.Drawing.Font(LocalizationUtils.NormalFont.FontFamily, LocalizationUtils.NormalFont.Size + 1, FontStyle.Bold, LocalizationUtils.NormalFont.Unit, LocalizationUtils.NormalFont.GdiCharSet, LocalizationUtils.NormalFont.GdiVerticalFont);
            objectAssociationsGrid.HeaderCaption = string.Empty;
        }

        
        #endregion

        #region Public Properties

        /// <summary>
        /// Empty strings are ignored; any other value, even the current address, restarts
        /// navigation.
        /// </summary>
        public string URL
        {
            get
            {
                return _url;
            }
            set
            {
                if (value != string.Empty)
                {
                    _url = value;
                    _NavigateTo(_url);
                }
            }
        }

        public int PageId
        {
            get
            {
                return _pageID;
            }
            set
            {
                _pageID = value;
            }
        }

        public ProtectorReport Report
        {
            get
            {
                return _report;                
            }
            set
            {
                _report = value;
            }
        }

        /// <summary>
        /// Fills the report returned by ProtectorReport.CreateReport for the current report and its
        /// ID with the controls' state, using the same _FillFilter as a refresh. Returns null when
        /// _FillFilter refuses an empty tree or an empty associations list, after it has shown its
        /// message; a filter without a common element throws.
        /// </summary>
        public ProtectorReport CurrentReport
        {
            get
            {
                ProtectorReport ret = ProtectorReport.CreateReport(_report, _report.ID);

                XmlNode filterXml = ret.FilterXml.SelectSingleNode("common");
                if (filterXml == null)
                {
                    throw new SOperationAbortedException(Errors.E_INVALID_PARAMETER, "Filter");
                }

                bool isValid = _FillFilter(ref filterXml, ref ret);

                if (!isValid)
                {
                    return null;
                }

                return ret;
            }
        }

        public Color PopupsBackColor
        {
            get
            {
                return _popupsBackColor;
            }
            // The setter also repaints the dock panel with the new color.
            set
            {
                _popupsBackColor = value;
                _dockPanel.BackColor = value;
            }
        }

        /// <summary>
        /// True from construction and after every _NavigateTo; cleared only when a URL containing
        /// report.html finishes loading.
        /// </summary>
        public bool IsNavigating
        {
            get
            {
                return _isNavigating;
            }
        }
        public string ContainersSubTrees
        {
            get
            {
                return reportsTreeControl1.ContainersSubTrees;
            }
        }

        public string HelpTopic
        {
            get
            {
                return _helpTopic;
            }
            set
            {
                _helpTopic = value;
            }
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Raised by the _Fire methods and handlers below; each raise first checks for a
        /// subscriber, so an event with no subscriber is skipped without effect.
        /// </summary>
        public event ReportLogLinkEventHandler OnLogLinkClicked;
        public event ReportWindowEventHandler OnExportReport;
        public event ReportWindowSaveEventHandler OnSaveReport;
        public event ReportWindowSaveEventHandler OnSaveReportAs;
        public event ReportWindowEventHandler OnRefreshReport;
        public event ReportWindowEventHandler OnCancelGeneration;
        public event ReportWindowEventHandler OnScheduleReport;
        public event ReportWindowEventHandler OnNewReport;
        public event ReportWindowSaveEventHandler OnCloseReport;
        public event ReportDrillDownEventHandler OnDrillDown;

        #endregion


        /// <summary>
        /// Stops any pending load before starting the new one, and clears _backSpacePressed so that
        /// a Backspace pressed earlier cannot make the Navigating handler cancel this programmatic
        /// navigation.
        /// </summary>
        private void _NavigateTo(string url)
        {
            webBrowser.Stop();
            _isNavigating = true;
            _backSpacePressed = false;
            _tracer.Debug("Navigating to " + url);
            webBrowser.Navigate(url);
            _tracer.Info("Navigated to " + url);
        }

        /// <summary>
        /// Only records the key; the next Navigating event treats its navigation as a Backspace one
        /// and cancels it.
        /// </summary>
        private void webBrowser_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Back)
            {
                _backSpacePressed = true;
            }
        }

        /// <summary>
        /// Special links are recognised by marker substrings in the decoded URL, tested in a fixed
        /// order where the first match wins; those navigations are cancelled and handled here. The
        /// cancel marker is tested next, then anchor links into the reports frame, which pass
        /// through, and finally navigations that follow a Backspace, which are cancelled. Anything
        /// else loads normally.
        /// </summary>
        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Decoding first lets the markers, and the element IDs written after them, be matched
            // as plain text.
            string clickedLink = HttpUtility.UrlDecode(e.Url.ToString());
            string linkType = string.Empty;

            // Check for drill down and do the code for drill down
            if (clickedLink.IndexOf(ProtectorReport.DrillDownDataSeperator) != -1)
            {
                linkType = ProtectorReport.DrillDownDataSeperator;
            }
            else if (clickedLink.IndexOf(ProtectorReport.RefreshLinkDataSeperator) != -1)
            {
                linkType = ProtectorReport.RefreshLinkDataSeperator;
            }
            else if (clickedLink.IndexOf(ProtectorReport.ClientLogsLinkDataSeperator) != -1)
            {
                linkType = ProtectorReport.ClientLogsLinkDataSeperator;
            }
            else if (clickedLink.IndexOf(ProtectorReport.FileLogsLinkDataSeperator) != -1)
            {
                linkType = ProtectorReport.FileLogsLinkDataSeperator;
            }
            else if (clickedLink.IndexOf(ProtectorReport.ServerLogsLinkDataSeperator) != -1)
            {
                linkType = ProtectorReport.ServerLogsLinkDataSeperator;
            }
            else if (clickedLink.IndexOf(ProtectorReport.InspectorLogsLinkDataSeperator) != -1)
            {
                linkType = ProtectorReport.InspectorLogsLinkDataSeperator;
            }

            if (linkType != string.Empty)
            {
                e.Cancel = true;
                // The link carries only element IDs; the payloads and the embedded filter are read
                // from the reports frame's DOM, so that frame must be loaded or _GetReportsFrame
                // throws.
                HTMLDocument mainFrame = _GetReportsFrame();

                string embeddedFilterXml = _GetEmbeddedFilterFromHtml(mainFrame);


                if ((linkType == ProtectorReport.DrillDownDataSeperator) ||
                    (linkType == ProtectorReport.RefreshLinkDataSeperator))
                {
                    // The text after the first marker is taken as one element ID, and that
                    // element's value attribute holds the payload. For a decoded link ending in
                    // the marker followed by row7, dataID is row7.
                    int startIndex = clickedLink.IndexOf(linkType);
                    int startData = startIndex + linkType.Length;
                    string dataID = clickedLink.Substring(startData, clickedLink.Length - startData);
                    string drillDownData = ((IHTMLElement)((DispHTMLDocument)mainFrame).getElementById(dataID)).getAttribute(ProtectorReport.HtmlValueAttribute, 0).ToString();

                    if (linkType == ProtectorReport.DrillDownDataSeperator)
                    {
                        string generatorID;
                        XmlElement filter;
                        ReportCommonControls controls;

                        _GetUrlDrillDownXml(drillDownData, embeddedFilterXml, out generatorID, out filter, out controls);

                        _FireDrillDown(generatorID, filter, controls);
                    }
                    else // linkType == ProtectorReport.RefreshLinkDataSeperator
                    {
                        // The refresh payload rewrites _report.Filter, then the normal run path
                        // applies, including the tree-update prompt and the empty-selection
                        // checks.
                        _UpdateSettingsSectionFromLink(drillDownData);
                        _RefreshReport();
                    }
                }
                else
                {
                    // Log links become a query: the body items collect the time frame from the
                    // embedded filter and then any per-link settings, and the result is paired
                    // with a tree state for the event.
                    IConfiguration queryBodyItems = new ReadWriteMemoryConfiguration();

                    // Take care of the time first
                    XmlElement timeFrameNode = null;
                    // The embedded filter's first child is taken as its root, and the first common
                    // element under that root is searched for timeFrame.
                    XmlDocument filterXml = XmlUtils.LoadXml(embeddedFilterXml, true);

                    XmlElement doc = (XmlElement)filterXml.FirstChild;

                    XmlElement commonElement = (XmlElement) doc.GetElementsByTagName("common")[0];

                    // XmlNodeList's indexer gives null for a missing timeFrame, so the catch
                    // mainly covers a filter without a common element, where the lookup on null
                    // throws; both cases skip the time filter.
                    try
                    {
                        timeFrameNode = (XmlElement)commonElement.GetElementsByTagName("timeFrame")[0];
                    }
                    catch (Exception)
                    {
                        timeFrameNode = null;
                    }

                    if (timeFrameNode != null)
                    {
                        _TimeFrameToQueryBodyConfig(timeFrameNode, queryBodyItems);
                    }
                    
                    // Take care of specify controls
                    ExtendedDomainTreeControl.ExtendedDomainTreeState state = _treeState.Clone();

                    int startIndex = clickedLink.IndexOf(linkType);
                    int startData = startIndex + linkType.Length;
                    string dataRest = clickedLink.Substring(startData);
                    // Everything after the first marker is split on the same marker with empty
                    // pieces dropped; a tail of a, the marker, then b gives the IDs a and b.
                    string[] allDataIDS = dataRest.Split(new string[] { linkType }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string dataID in allDataIDS)
                    {
                        // IDs carrying the by-name marker replace the tree state with a name
                        // search on the live tree; when several appear, the last one wins.
                        if (dataID.Contains(ProtectorReport.ReportLinkByNameId))
                        {
                            string name = ((IHTMLElement)((DispHTMLDocument)mainFrame).getElementById(dataID)).getAttribute(ProtectorReport.HtmlValueAttribute, 0).ToString();                           
                            state = ExtendedDomainTreeControl.ExtendedDomainTreeState.FromDomainTree(this.reportsTreeControl1.domainTree, DirectoryObject.ObjectType.User | DirectoryObject.ObjectType.Computer, DirectoryObject.ObjectType.All, ExtendedDomainTreeControl.SearchType.Name ,name);
                        }
                        else
                        {
                            string specifiedData = ((IHTMLElement)((DispHTMLDocument)mainFrame).getElementById(dataID)).getAttribute(ProtectorReport.HtmlValueAttribute, 0).ToString();
                            // Each remaining ID points to an XML fragment whose child elements
                            // become configuration items through
                            // ConfigurationUtils.FillItemsFromXml.
                            XmlElement currentNode = XmlUtils.LoadXml(specifiedData, true).DocumentElement;

                            IDictionary items = new Hashtable();
                            ConfigurationUtils.FillItemsFromXml(items, currentNode);

                            // Items are copied under the configuration's modification lock; a key
                            // met again, including EventTimeGMT written from the time frame, is
                            // overwritten by the later value.
                            queryBodyItems.AcquireModificationLock();
                            // We need to modify the query object first and then send it forward
                            foreach (string key in items.Keys)
                            {
                                queryBodyItems[key] = items[key];
                            }
                            queryBodyItems.ReleaseModificationLock();
                        }
                    } // foreach


                    // Client-log links keep the Server type; file and inspector links map to File,
                    // and server-log links map to Client.
                    DataSource.Types type = (DataSource.Types)DataSource.Types.Server;

                    if (linkType == ProtectorReport.FileLogsLinkDataSeperator)
                    {
                        type = (DataSource.Types)DataSource.Types.File;
                    }
                    else if (linkType == ProtectorReport.ServerLogsLinkDataSeperator)
                    {
                        type = (DataSource.Types)DataSource.Types.Client;
                    }
                    else if (linkType == ProtectorReport.InspectorLogsLinkDataSeperator)
                    {
                        type = (DataSource.Types)DataSource.Types.File;
                    }

                    _FireLogLinkClicked(queryBodyItems, type, state.Clone());

                    e.Cancel = true;
                    return;
                }

                return;
            }


            // Check for cancel and handle it
            if (clickedLink.Contains(ProtectorReport.CancelReportGeneration))
            {
                e.Cancel = true;
                _FireCancelGeneration();
                return;
            }

            // Ignore hyperlinks in the same frame (anchor links)
            if (clickedLink.ToLower().Contains(REPORT_FRAME_NAME + "#"))
            {
                return;
            }

            // Cancels the first navigation of any kind after a Backspace, not only history moves;
            // while please-wait is showing, that page is reloaded instead.
            if (_backSpacePressed)
            {
                _backSpacePressed = false; // We don't want to cancel user the first time he really wants to go back with it

                e.Cancel = true;

                // If user clicked refresh
                if (webBrowser.Url.ToString().ToLower().Contains(PLEASE_WAIT_PAGE_NAME))
                {
                    webBrowser.Refresh(); 
                }
            }
        }

        /// <summary>
        /// Only the report page ends navigation; please-wait and other pages leave the controls
        /// disabled. On it the tree state for log links is captured, controls are enabled, the
        /// pre-refresh specifics are dropped and the refresh baseline is retaken. The first time,
        /// _previousSpecificControls is null, so the loaded values also become the save baseline;
        /// later loads store the refresh baseline again.
        /// </summary>
        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (e.Url.ToString().ToLower().Contains(REPORT_PAGE_NAME))
            {
                _treeState = ExtendedDomainTreeControl.ExtendedDomainTreeState.FromDomainTree(this.reportsTreeControl1.domainTree, DirectoryObject.ObjectType.User | DirectoryObject.ObjectType.Computer, DirectoryObject.ObjectType.All);
                _EnableControls();
               _isNavigating = false;
                _specificsOnRefresh = string.Empty;
                _AfterRefresh();

                if (_previousSpecificControls == null)
                {
                    _StoreCurrentSpecifics();
                }
                else
                {
                    _StoreCurrentSpecificsForRefreshCheck();
                }
            }
        }

        /// <summary>
        /// Reads the filter the page embedded in its metadata element, which the drill-down and
        /// log-link paths build on; a page without that element raises NullReferenceException here.
        /// </summary>
        private string _GetEmbeddedFilterFromHtml(HTMLDocument reportsFrame)
        {
            IHTMLElement metaSpan = ((DispHTMLDocument)reportsFrame).getElementById(ProtectorReport.ReportFilterMetadataControlId);
            return ((IHTMLElement)metaSpan).getAttribute(ProtectorReport.HtmlValueAttribute, 0).ToString();
        }

        /// <summary>
        /// Used when a path is missing from the base: the encoded name is turned back into a slash
        /// path and walked from filterBaseElement, creating each missing element with no namespace,
        /// and the leaf gets the text. A name encoding common, then x, finds or creates common and
        /// then x under it.
        /// </summary>
        private void _CreateNodeForFilterReplace(XmlElement filterBaseElement, XmlNode currentNode)
        {
            string nodeName = currentNode.Name.Replace("MySepOfLetters", "/");
            string[] sep = nodeName.Split('/');

            XmlNode currentBaseNode = filterBaseElement;
            XmlNode tempNode = null;
            foreach (string name in sep)
            {
                tempNode = currentBaseNode.SelectSingleNode(name);
                if (tempNode == null)
                {
                    tempNode = currentBaseNode.OwnerDocument.CreateNode(XmlNodeType.Element, name, string.Empty);
                    currentBaseNode.AppendChild(tempNode);
                }
                currentBaseNode = tempNode;
            }
            
            currentBaseNode.InnerText = currentNode.InnerText;
        }

        /// <summary>
        /// Merges a payload of sibling elements into the filter base. Wrapping it in filterXML
        /// makes several siblings one parseable document, and the node separator is swapped for the
        /// token MySepOfLetters, which this loop and _CreateNodeForFilterReplace turn back into a
        /// slash. A child named a, the separator, then b becomes aMySepOfLettersb and then the path
        /// a/b: an existing node has its text replaced, a missing one is created. Returns the base
        /// root's markup.
        /// </summary>
        private string _ManipulateFilterBaseWithFilterData(string filterBase, string filterString)
        {
            filterString = string.Format("<{0}>", "filterXML") + filterString.Replace(ProtectorReport.DrillDownNodesSeperator, "MySepOfLetters") + string.Format("</{0}>", "filterXML");

            XmlDocument fBaseXml = XmlUtils.LoadXml(filterBase, true);
            XmlElement filterBaseElement = (XmlElement)fBaseXml.FirstChild;

            XmlDocument fDataXml = XmlUtils.LoadXml(filterString, true);
            XmlElement filterDataElement = (XmlElement)fDataXml.FirstChild;

            foreach (XmlNode tempNode in filterDataElement.ChildNodes)
            {
                XmlNode resultNode = filterBaseElement.SelectSingleNode(tempNode.Name.Replace("MySepOfLetters", "/"));

                if (resultNode != null)
                {
                    resultNode.InnerText = tempNode.InnerText;
                }
                else
                {
                    _CreateNodeForFilterReplace(filterBaseElement, tempNode);
                }
            }

            return filterBaseElement.OuterXml;
        }

        /// <summary>
        /// The payload starts with the refresh marker, whose length is stripped; when nothing
        /// follows it, the filter is left untouched.
        /// </summary>
        private void _UpdateSettingsSectionFromLink(string drillDownData)
        {
            string drillDownDataNoPrefix = drillDownData.Substring(ProtectorReport.RefreshLinkDataSeperator.Length);
            if (drillDownDataNoPrefix.Length > 0)
            {
                string newFilterBase = _ManipulateFilterBaseWithFilterData(_report.Filter, drillDownDataNoPrefix);
                _report.Filter = newFilterBase;
            }

            return;
        }

        /// <summary>
        /// The payload is laid out as marker, filter data, marker, generator ID, marker, controls,
        /// and must start with the marker because the second search begins at the marker's length.
        /// With a two-character marker and the text marker, f, marker, g7, marker, Containers, the
        /// indexes are 2, 3, 5, 7 and 9: filter data f, generator g7, controls Containers.
        /// </summary>
        private void _GetUrlDrillDownXml(string url, string filterBase, out string generatorID, out XmlElement filter, out ReportCommonControls controls)
        {
            string drillDownData = url;

            int endOfDrillDownStartIndex = drillDownData.IndexOf(ProtectorReport.DrillDownDataSeperator, 0) + ProtectorReport.DrillDownDataSeperator.Length;
            int startOfCloseDrillDownIndex = drillDownData.IndexOf(ProtectorReport.DrillDownDataSeperator, ProtectorReport.DrillDownDataSeperator.Length);
            int startOfGeneratorIDIndex = startOfCloseDrillDownIndex + ProtectorReport.DrillDownDataSeperator.Length;
            int endOfCloseDrillDownIndex = drillDownData.IndexOf(ProtectorReport.DrillDownDataSeperator, startOfGeneratorIDIndex);
            int startControlsIndex = endOfCloseDrillDownIndex + ProtectorReport.DrillDownDataSeperator.Length;

            generatorID = drillDownData.Substring(startOfGeneratorIDIndex, endOfCloseDrillDownIndex - startOfGeneratorIDIndex);

            string drillDownFilterBase = drillDownData.Substring(endOfDrillDownStartIndex, startOfCloseDrillDownIndex - endOfDrillDownStartIndex);

            // Empty filter data means the drill-down uses the embedded filter exactly as the page
            // supplied it.
            if (drillDownFilterBase != string.Empty)
            {
                drillDownFilterBase = _ManipulateFilterBaseWithFilterData(filterBase, drillDownFilterBase);
            }
            else
            {
                drillDownFilterBase = filterBase;
            }

            XmlDocument filterXml = XmlUtils.LoadXml(drillDownFilterBase, true);
            filter = (XmlElement)filterXml.FirstChild;

            string controlsString = drillDownData.Substring(startControlsIndex, drillDownData.Length - startControlsIndex);
            // Enum.Parse accepts a member name, a comma-separated list of names or a number, so
            // combined flags decode too.
            controls = (ReportCommonControls)Enum.Parse(typeof(ReportCommonControls), controlsString);
        }

        /// <summary>
        /// Walks the top document's frames by index and returns the one whose window name matches
        /// ReportsFrameName; otherwise throws E_NOT_FOUND, including when no top document is
        /// available.
        /// </summary>
        private HTMLDocument _GetReportsFrame()
        {
            HTMLDocument mainDocument = _GetMainFrame();

            if (mainDocument != null)
            {
                FramesCollection mainFramesCollection = mainDocument.frames;
                for (int i = 0; i < mainFramesCollection.length; i++)
                {
                    object item = i;
                    IHTMLWindow2 frameWindow = mainFramesCollection.item(ref item) as IHTMLWindow2;

                    if (frameWindow != null)
                    {
                        if (frameWindow.name == ProtectorReport.ReportsFrameName)
                        {
                            return frameWindow.document as HTMLDocument;                          
                        }
                    }
                }
            }

            throw new SOperationAbortedException(Errors.E_NOT_FOUND, "Could not find the report frame (" + ProtectorReport.ReportsFrameName + ")");
        }

        /// <summary>
        /// Serialises the specific-controls frame as a run of elements named by control id with the
        /// value as text, for inputs, images and options whose id starts with
        /// SpecificControlPrefix, in that order. Returns an empty string when the frame is absent,
        /// which callers treat as no specific values.
        /// </summary>
        private string _GetSpecificControlsFilter()
        {
            StringBuilder SpecificControlsBuilder = new StringBuilder();
            HTMLDocument controlsFrame = _GetFilterFrame();

            if (controlsFrame == null)
            {
                return string.Empty;
            }

            IHTMLElementCollection inputControls = ((DispHTMLDocument)controlsFrame).getElementsByTagName("input");
            foreach (IHTMLElement currentControl in inputControls)
            {
                string controlId = currentControl.getAttribute("id", 0) as string;
                if (controlId.StartsWith(ProtectorReport.SpecificControlPrefix))
                {
                    string controlValue = string.Empty;

                    if (currentControl.tagName.ToLower() == "input")
                    {
                        if (currentControl.outerHTML.ToLower().Contains("checkbox") == true ||
                            currentControl.outerHTML.ToLower().Contains("radio") == true)
                        {
                            // The checked state comes from the lowercased markup containing the
                            // word checked, not from a DOM property; the result is the text True
                            // or False.
                            controlValue = currentControl.outerHTML.ToLower().Contains("checked")
                                               ? true.ToString()
                                               : false.ToString();
                            SpecificControlsBuilder.Append(string.Format("<{0}>{1}</{0}>", controlId, controlValue));
                        }
                        else
                        {
                            // A missing value attribute makes ToString throw; the control is then
                            // left out of the result, as is one with an empty value.
                            try
                            {
                                controlValue = currentControl.getAttribute("value", 0).ToString();

                                if (controlValue != null && controlValue.Length > 0)
                                {
                                    SpecificControlsBuilder.Append(string.Format("<{0}>{1}</{0}>", controlId, controlValue));
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }
            }

            IHTMLElementCollection imgControls = ((DispHTMLDocument)controlsFrame).getElementsByTagName("img");
            foreach (IHTMLElement currentControl in imgControls)
            {
                string controlId = currentControl.getAttribute("id", 0) as string;
                if (controlId.StartsWith(ProtectorReport.SpecificControlPrefix) &&
                    currentControl.tagName.ToLower() == "img")
                {
                    string controlValue = currentControl.getAttribute("checkState", 0).ToString();
                    // checkState values 1 and 2 both become True; any other value becomes False.
                    if (controlValue == "1" || controlValue == "2")
                    {
                        controlValue = true.ToString();
                    }
                    else
                    {
                        controlValue = false.ToString();
                    }
                    
                    SpecificControlsBuilder.Append(string.Format("<{0}>{1}</{0}>", controlId, controlValue));
                }
            }

            IHTMLElementCollection optionControls = ((DispHTMLDocument)controlsFrame).getElementsByTagName("option");
            foreach (IHTMLElement currentControl in optionControls)
            {
                string controlId = currentControl.getAttribute("id", 0) as string;
                if (controlId.StartsWith(ProtectorReport.SpecificControlPrefix) &&
                    currentControl.tagName.ToLower() == "option")
                {
                    try
                    {
                        // The cast fails for elements that are not option elements, and the catch
                        // then leaves them out.
                        HTMLOptionElement currentOption = (HTMLOptionElement)currentControl;
                        string controlValue = currentOption.selected.ToString();

                        if (controlValue != null && controlValue.Length > 0)
                        {
                            SpecificControlsBuilder.Append(string.Format("<{0}>{1}</{0}>", controlId, controlValue));
                        }
                    }
                    catch (Exception) { }
                }
            }

            return SpecificControlsBuilder.ToString();
        }

        /// <summary>
        /// Null where the browser offers no mshtml document: Mono's WebBrowser has no document
        /// while a page loads, and its HtmlDocument throws NotSupportedException for DomDocument,
        /// so no frame of the page can be read there.
        /// </summary>
        private HTMLDocument _GetMainFrame()
        {
            try
            {
                HtmlDocument document = webBrowser.Document;
                HTMLDocument mainFrame = (document == null ? null : document.DomDocument as HTMLDocument);
                return mainFrame;
            }
            catch (NotSupportedException)
            {
                return null;
            }
        }

        /// <summary>
        /// Same frame scan as _GetReportsFrame but for SpecificControlsFrameName, returning null
        /// instead of throwing, so callers treat a missing frame as having no specific controls.
        /// </summary>
        private HTMLDocument _GetFilterFrame()
        {
            HTMLDocument mainDocument = _GetMainFrame();

            if (mainDocument != null)
            {
                FramesCollection mainFramesCollection = mainDocument.frames;
                for (int i = 0; i < mainFramesCollection.length; i++)
                {
                    object item = i;
                    IHTMLWindow2 frameWindow = mainFramesCollection.item(ref item) as IHTMLWindow2;

                    if (frameWindow != null)
                    {
                        if (frameWindow.name == ProtectorReport.SpecificControlsFrameName)
                        {
                            return frameWindow.document as HTMLDocument;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the text after the first drill-down marker, or an empty string when the URL has
        /// none.
        /// </summary>
        private string _GetUrlDrillDownData(string url)
        {
            if (url.IndexOf(ProtectorReport.DrillDownDataSeperator) != -1)
            {
                string drillDownData = url.Substring(url.IndexOf(ProtectorReport.DrillDownDataSeperator) + ProtectorReport.DrillDownDataSeperator.Length, url.Length - url.IndexOf(ProtectorReport.DrillDownDataSeperator) - ProtectorReport.DrillDownDataSeperator.Length);
                return drillDownData;
            }

            return string.Empty;
        }

        /// <summary>
        /// Turns a timeFrame element into a serialised TimeFilter stored under the EventTimeGMT
        /// key. Range frames parse from and to as absolute times; relative frames read last as a
        /// value and a unit, so 3,Day gives RecentValue 3 in days. Dates go through DateTime.Parse
        /// with the current culture, and any other frame type or unit throws.
        /// </summary>
        private void _TimeFrameToQueryBodyConfig(XmlElement timeFrameNode, IConfiguration queryBodyConfig)
        {
            if (timeFrameNode == null)
            {
                throw new ArgumentNullException("timeFrameNode");
            }

            if (queryBodyConfig == null)
            {
                throw new ArgumentNullException("queryBodyConfig");
            }
           
            // A new File query created with -2 serves only as a source of a TimeFilter with its
            // default settings.
            Query queryForDefaultValues = Query.Create(DataSource.Types.File, -2);

            TimeFilter timeFilter = queryForDefaultValues.Body["EventTimeGMT"] as TimeFilter;
            timeFilter.Enabled = true;

            string currentType = timeFrameNode.Attributes["type"].Value;
            ProtectorReport.TimeFrameTypes timeFrameType = (ProtectorReport.TimeFrameTypes)Enum.Parse(typeof(ProtectorReport.TimeFrameTypes), currentType);
            switch (timeFrameType)
            {
                case ProtectorReport.TimeFrameTypes.RangeTimeFrameType:
                {
                    timeFilter.RangeFromTime = DateTime.Parse(timeFrameNode.GetElementsByTagName("from")[0].InnerText);
                    timeFilter.RangeToTime = DateTime.Parse(timeFrameNode.GetElementsByTagName("to")[0].InnerText);
                                       
                    timeFilter.Modifier = TimeFilter.Modifiers.Absolute;
                    timeFilter.UseRangeToSection = true;
                    break;
                }

                case ProtectorReport.TimeFrameTypes.RelativeTimeFrameType:
                {
                    timeFilter.Modifier = TimeFilter.Modifiers.Recent;

                    string[] valueAndUnit = (timeFrameNode.GetElementsByTagName("last")[0]).InnerXml.Split(',');
                    timeFilter.RecentValue = (long) Convert.ToInt32(valueAndUnit[0]);

                    ProtectorReport.TimeUnits unitype = (ProtectorReport.TimeUnits)Enum.Parse(typeof (ProtectorReport.TimeUnits), valueAndUnit[1]);
                    
                    switch (unitype)
                    {
                        case ProtectorReport.TimeUnits.Day:
                            timeFilter.RecentValueUnits = TimeFilter.Units.Day;
                            break;
                        case ProtectorReport.TimeUnits.Hour:
                            timeFilter.RecentValueUnits = TimeFilter.Units.Hour;
                            break;
                        case ProtectorReport.TimeUnits.Minute:
                            timeFilter.RecentValueUnits = TimeFilter.Units.Minute;
                            break;
                        case ProtectorReport.TimeUnits.Week:
                            timeFilter.RecentValueUnits = TimeFilter.Units.Week;
                            break;
                        default:
                            throw new SOperationAbortedException(Errors.E_INVALID_PARAMETER, "ProtectorReport.TimeUnits in timeFrameNode");
                    }
                    break; // TimeFrameTypes.RelativeTimeFrameType
                }

                default:
                {
                    throw new SOperationAbortedException(Errors.E_INVALID_ARG, "Invalid ProtectorReport.TimeFrameTypes value");
                }

            } // switch

            // The between attribute must be present for both frame types; when true, betweenStart
            // and betweenEnd are parsed as well.
            bool isBetween = Convert.ToBoolean(timeFrameNode.Attributes["between"].Value);
            timeFilter.UseBetweenSection = isBetween;
            if (isBetween == true)
            {
                timeFilter.BetweenFromTime = DateTime.Parse(timeFrameNode.GetElementsByTagName("betweenStart")[0].InnerXml);
                timeFilter.BetweenToTime = DateTime.Parse(timeFrameNode.GetElementsByTagName("betweenEnd")[0].InnerXml);
            }

            queryBodyConfig.AcquireModificationLock();
            // The serialised filter is stored under the same EventTimeGMT key that
            // _FireLogLinkClicked later uses to initialise the query body.
            queryBodyConfig["EventTimeGMT"] = timeFilter.ToString();
            queryBodyConfig.ReleaseModificationLock();
        }

        /// <summary>
        /// Captures the specific values while the report page is still showing; once please-wait
        /// has loaded that frame is gone, and the _WereSpecifics checks read this copy instead.
        /// </summary>
        private void _StoreSpecificBeforeRefresh()
        {
            _specificsOnRefresh = _GetSpecificControlsFilter();
        }

        /// <summary>
        /// Returns true when no tree refresh is pending or the user agrees to refresh the tree now;
        /// a No answer returns false and the caller stops.
        /// </summary>
        private bool _CheckTreeUpdate()
        {
            bool res = true;
            if (reportsTreeControl1.RefreshNeeded == true)
            {
                string message = LocalizationUtils.GetString(_resourceManager, ReportsWindow_TreeRefreshNeeded);
                string title = LocalizationUtils.GetString(_resourceManager, ReportsWindow_TreeRefreshNeededTitle);
                DialogResult result = MessageBoxUtils.ShowQuestion(message, title, MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    reportsTreeControl1.RefreshTree();
                }
                else
                {
                    res = false;
                }
            }

            return res;
        }

        /// <summary>
        /// Nothing happens without a subscriber. The specifics are captured before leaving the
        /// report page, please-wait is shown, the host runs its refresh, and the refresh baseline
        /// is taken as soon as the handler returns; DocumentCompleted retakes it when the report
        /// page arrives.
        /// </summary>
        private void _FireRefreshReport()
        {
            if (OnRefreshReport != null)
            {
                _StoreSpecificBeforeRefresh();
                _NavigateTo(_pleaseWaitPath);

                OnRefreshReport(this);

                _AfterRefresh();
            }
        }

        private void _FireNewEvent()
        {
            if (OnNewReport != null)
            {
                OnNewReport(this);
            }
        }

        /// <summary>
        /// Adjusts the filter's containers text to the form the target report expects before
        /// raising the event. Text starting with ';' is the subtree form: a target that wants
        /// subtrees but receives plain paths has them rebuilt by a temporary ReportsTreeControl
        /// initialised from this filter, and a target without that flag has ';' text converted by
        /// ConvertContainersCascade. The filter element is changed in place.
        /// </summary>
        private void _FireDrillDown(string generatorID, XmlElement filter, ReportCommonControls controls)
        {
            if (OnDrillDown != null)
            {
                XmlNodeList commonInFilter = filter.GetElementsByTagName("common");
                if (commonInFilter.Count == 0)
                {
                    throw new SOperationAbortedException(Errors.E_INVALID_PARAMETER, "Filter");
                }

                XmlNode commonNode = commonInFilter[0];

                XmlNode containersNode = commonNode.SelectSingleNode("containers");
                // A filter whose common element has no containers child throws here.
                string containersValue = containersNode.InnerXml;

                if ((controls & ReportCommonControls.ContainersSubTrees) != 0)
                {
                    if (!containersValue.StartsWith(Convert.ToString(';')))
                    {
                        ReportsTreeControl tempTree = new ReportsTreeControl();
                        tempTree.Init(_treeLogic, _resourceManager, filter, _domainManager);

                        containersNode.InnerXml = tempTree.ContainersSubTrees;
                    }
                }
                else
                {
                    if (containersValue.StartsWith(Convert.ToString(';')))
                    {
                        containersNode.InnerXml = ReportingContainerUtils.ConvertContainersCascade(containersValue);
                    }
                }

                OnDrillDown(generatorID, filter, controls);
            }
        }

        

        /// <summary>
        /// The host's handler runs before the reload, which goes back to the last report URL when
        /// one has been set.
        /// </summary>
        private void _FireCancelGeneration()
        {
            if (OnCancelGeneration != null)
            {
                OnCancelGeneration(this);
            }

            if (_url != string.Empty)
            {
                _NavigateTo(_url);
            }
        }

        private void _FireExportEvent()
        {
            if (OnExportReport != null)
            {
                OnExportReport(this);
            }
        }

        /// <summary>
        /// Nothing is built without a subscriber. Each body item holds XML text; it is parsed, and
        /// the last child of that document initialises the query body entry with the same key. The
        /// query is named from resources and stamped with the login's string form.
        /// </summary>
        private void _FireLogLinkClicked(IConfiguration queryBodyItems, DataSource.Types queryType, ExtendedDomainTreeControl.ExtendedDomainTreeState treeState)
        {
            if (OnLogLinkClicked != null)
            {
                // Build the query after all the items ready on it.
                Query obj = Query.Create(queryType, -2);

                // Now send the correct message to the QueryWindow

                // Get a new object name
                obj.Name = LocalizationUtils.GetString(_resourceManager, ReportsWindow_UntitledQueryName);
                obj.CreatedBy = _loggedInUserName.ToString();

                XmlDocument temp;
                queryBodyItems.AcquireReadLock();
                foreach (string key in queryBodyItems.ItemNames)
                {
                    temp = new XmlDocument();
                    // A null resolver keeps the parser from fetching any external resource
                    // referenced in the item text.
                    temp.XmlResolver = null;
                    temp.LoadXml(queryBodyItems[key].ToString());

                    obj.Body[key].Initialize(temp.LastChild);
                }
                queryBodyItems.ReleaseReadLock();

                ReportLogLinkEventArgs eventArgs = new ReportLogLinkEventArgs(treeState, obj);

                OnLogLinkClicked(this, eventArgs);
            }
        }

        /// <summary>
        /// Refuses to save a visible, empty containers tree. Otherwise, once _ShouldSave agrees,
        /// controls are disabled during the host's save and new save baselines are taken
        /// afterwards; the handler's bool result is not read, so the baselines are retaken either
        /// way.
        /// </summary>
        private void _FireSaveEvent()
        {
            if ((_report.Controls & ReportCommonControls.Containers) != 0)
            {
                uint[] currentContainersPaths = reportsTreeControl1.domainTree.FullyCheckedPaths;
                if (reportsTreeControl1.Visible && currentContainersPaths.Length==0)
                {
                    string message = LocalizationUtils.GetString(_resourceManager, ReportsWindow_CannotSaveWithEmptyTree);
                    string title = LocalizationUtils.GetString(_resourceManager, ReportsWindow_CannotSaveWithEmptyTree_Title);

                    MessageBoxUtils.ShowInformation(message, title);
                    return;
                }
            }
            
            if (_ShouldSave() && OnSaveReport != null)
            {
                _DisableControls();
                OnSaveReport(this);
                _AfterSave();
                _StoreCurrentSpecifics();
                _EnableControls();
            }
        }

        /// <summary>
        /// Checks run in order: built-in reports and reports after a reset get only a message, a
        /// pending tree refresh may be declined, and unsaved changes must be saved first. IsDirty
        /// is read again after the save because the save can stop early, for example on an empty
        /// tree or a declined prompt, and an unsaved report stays dirty until it has an ID.
        /// </summary>
        private void _FireScheduleEvent()
        {
            if (_report.IsMutable == false)
            {
                string message = LocalizationUtils.GetString(_resourceManager, ReportWindow_CantScheduleBuiltinText);
                string title = LocalizationUtils.GetString(_resourceManager, ReportWindow_CantScheduleBuiltinTitle);
                MessageBoxUtils.ShowInformation(message, title);
                return;
            }

            if (_report.IsAfterReset == true)
            {
                string message = LocalizationUtils.GetString(_resourceManager, ReportWindow_ScheduleResetReportErrorText);
                string title = LocalizationUtils.GetString(_resourceManager, ReportWindow_ScheduleResetReportErrorTitle);
                MessageBoxUtils.ShowInformation(message, title);
                return;
            }

            if ((_report.Controls & ReportCommonControls.Containers) != 0)
            {
                if (_CheckTreeUpdate() == false)
                {
                    return;
                }
            }

            if (IsDirty == true)
            {
                string message = LocalizationUtils.GetString(_resourceManager, ReportWindow_CantScheduleDirtyText);
                string title = LocalizationUtils.GetString(_resourceManager, ReportWindow_CantScheduleDirtyTitle);
                DialogResult res = MessageBoxUtils.ShowYesNoQuestion(message, title);
                if (res == DialogResult.No)
                {
                    return;
                }

                _FireSaveEvent(); 

                // If save was not done for any reason - don't enable schedule
                if (IsDirty == true)
                {
                    return;
                }
            }

            if (OnScheduleReport != null)
            {
                OnScheduleReport(this);
            }
        }

        /// <summary>
        /// Same checks as _FireSaveEvent, but the controls stay enabled while the host's handler
        /// runs.
        /// </summary>
        private void _FireSaveAsEvent()
        {
            if ((_report.Controls & ReportCommonControls.Containers) != 0)
            {
                uint[] currentContainersPaths = reportsTreeControl1.domainTree.FullyCheckedPaths;
                if (reportsTreeControl1.Visible && currentContainersPaths.Length == 0)
                {
                    string message = LocalizationUtils.GetString(_resourceManager, ReportsWindow_CannotSaveWithEmptyTree);
                    string title = LocalizationUtils.GetString(_resourceManager, ReportsWindow_CannotSaveWithEmptyTree_Title);

                    MessageBoxUtils.ShowInformation(message, title);
                    return;
                }
            }

            if (_ShouldSave() && OnSaveReportAs != null)
            {
                OnSaveReportAs(this);
                _AfterSave();
                _StoreCurrentSpecifics();
            }
        }

        private void _ti_Save_Click(object sender, SmartItemClickEventArgs e)
        {
            _FireSaveEvent();
        }

        private void _ti_Schedule_Click(object sender, SmartItemClickEventArgs e)
        {
            _FireScheduleEvent();
        }

        /// <summary>
        /// Asks only when the controls differ from what the last refresh used; No cancels the save,
        /// while Yes or an unchanged state lets it go on.
        /// </summary>
        private bool _ShouldSave()
        {
            if ( WasChangedSinceRefresh )
            {
                string message = LocalizationUtils.GetString(_resourceManager, ReportWindow_ChangesWereMadeForSaveText);
                string title   = LocalizationUtils.GetString(_resourceManager, ReportWindow_ChangesWereMadeForSaveTitle);
                DialogResult res = MessageBoxUtils.ShowYesNoQuestion(message, title);
                if ( res == DialogResult.No)
                {
                    return false;
                }
            }
            return true;
        }

        private void _ti_Export_Click(object sender, SmartItemClickEventArgs e)
        {
            _FireExportEvent();
        }

        private void _ti_Print_Click(object sender, SmartItemClickEventArgs e)
        {
            _PrintReportsFrame();
        }

        private void _ti_SaveAs_Click(object sender, SmartItemClickEventArgs e)
        {
            _FireSaveAsEvent();
        }        

        private void _ti_Help_Click(object sender, SmartItemClickEventArgs e)
        {
            new HelpInvoker().ShowHelp(this.HelpTopic);
        }

        /// <summary>
        /// A subscriber returning false keeps the window open; with no subscriber the window
        /// closes.
        /// </summary>
        private void ReportWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            bool shouldContinue = true;

            if (OnCloseReport != null)
            {
                shouldContinue = OnCloseReport(this);
            }

            e.Cancel = !shouldContinue;
        }

        /// <summary>
        /// The resource keys are the ToolbarItems member names, such as TI_Save; each tool's text
        /// mirrors its tooltip, except Help, which gets only the tooltip.
        /// </summary>
        private void _SetToolbarTooltips()
        {
            // Schedule
            _ti_Schedule.ToolTipText = LocalizationUtils.GetString(_resourceManager, ToolbarItems.TI_Schedule.ToString());
            _ti_Schedule.Text = _ti_Schedule.ToolTipText;
            
            // Export
            _ti_Export.ToolTipText = LocalizationUtils.GetString(_resourceManager, ToolbarItems.TI_Export.ToString());
            _ti_Export.Text = _ti_Export.ToolTipText;
            
            // Print
            _ti_Print.ToolTipText = LocalizationUtils.GetString(_resourceManager, ToolbarItems.TI_Print.ToString());
            _ti_Print.Text = _ti_Print.ToolTipText;

            // Save
            _ti_Save.ToolTipText = LocalizationUtils.GetString(_resourceManager, ToolbarItems.TI_Save.ToString());
            _ti_Save.Text = _ti_Save.ToolTipText;

            // Save As
            _ti_SaveAs.ToolTipText = LocalizationUtils.GetString(_resourceManager, ToolbarItems.TI_SaveAs.ToString());
            _ti_SaveAs.Text = _ti_SaveAs.ToolTipText;

            // Help
            _ti_Help.ToolTipText = LocalizationUtils.GetString(_resourceManager, ToolbarItems.TI_Help.ToString());
        }

        /// <summary>
        /// Called from Init; the controls stay disabled until the report page finishes loading.
        /// </summary>
        private void _ShowPleaseWaitFrame()
        {
            _NavigateTo(_pleaseWaitPath);
            _DisableControls();
        }

        /// <summary>
        /// Order does not matter: the lengths must be equal and each element of second must be
        /// found in first. [3, 5] and [5, 3] match; a null on only one side does not.
        /// </summary>
        private bool _CompareVectors(List<uint> first, uint[] second)
        {
            if ((first == null && second != null) || (first != null && second == null))
            {
                return false;
            }

            if (first.Count != second.Length)
            {
                return false;
            }

            for (int i = 0; i < first.Count; i++)
            {
                if (!first.Contains(second[i]))
                {
                    return false;
                }
            }

            return true;
        }

       

        /// <summary>
        /// Copies the checked paths into a new list so later tree changes do not move the baseline,
        /// stores the refresh specifics baseline and clears only the since-refresh flag.
        /// </summary>
        private void _AfterRefresh()
        {
            _containersAfterRefresh = new List<uint>();
            _containersAfterRefresh.AddRange(reportsTreeControl1.domainTree.FullyCheckedPaths);

            _StoreCurrentSpecificsForRefreshCheck();
             _isDirtySinceRefresh = false;
        }

        /// <summary>
        /// Sets the save baseline for container paths and clears both flags; the refresh container
        /// snapshot is left as it was.
        /// </summary>
        private void _AfterSave()
        {
            _containersAfterSave = new List<uint>();
            _containersAfterSave.AddRange(reportsTreeControl1.domainTree.FullyCheckedPaths);
            _isDirty = false;
            _isDirtySinceRefresh = false;
        }

        /// <summary>
        /// Marks both baselines stale; unlike grid edits, a time frame change also triggers the
        /// refresh warning in _ShouldSave.
        /// </summary>
        private void reportTimeFrame_OnStateChanged(object sender, EventArgs e)
        {
            _isDirty = true;
            _isDirtySinceRefresh = true;
        }

        /// <summary>
        /// Builds an offline report from the current report's string form and writes the live
        /// specific values into its specific element, which becomes the refresh baseline; a report
        /// without a specific element keeps the old baseline.
        /// </summary>
        private void _StoreCurrentSpecificsForRefreshCheck()
        {
            ProtectorReport filter = ProtectorReport.CreateOfflineReport(_report.ToString());
            XmlNodeList specific = filter.FilterXml.GetElementsByTagName("specific");

            string specificControlsFilter = _GetSpecificControlsFilter();

            if (specific.Count > 0)
            {
                specific[0].InnerXml = specificControlsFilter;
                _previousSpecificControlsAfterRefresh = (XmlElement)specific[0];
            }
        }

        /// <summary>
        /// Same as _StoreCurrentSpecificsForRefreshCheck but sets the save baseline used by
        /// IsDirty.
        /// </summary>
        private void _StoreCurrentSpecifics()
        {
            ProtectorReport filter = ProtectorReport.CreateOfflineReport(_report.ToString());
            XmlNodeList specific = filter.FilterXml.GetElementsByTagName("specific");

            string specificControlsFilter = _GetSpecificControlsFilter();

            if (specific.Count > 0)
            {
                specific[0].InnerXml = specificControlsFilter;
                _previousSpecificControls = (XmlElement)specific[0];
            }
        }

        /// <summary>
        /// A null baseline means nothing has been stored yet, so no change is reported. The live
        /// values, or the copy taken before refresh while please-wait is showing, are written into
        /// a fresh copy of the specific element and compared with the refresh baseline.
        /// </summary>
        private bool _WereSpecificsChangedSinceRefresh()
        {
            if (_previousSpecificControlsAfterRefresh == null) // first time
            {
                return false;
            }

            ProtectorReport filter = ProtectorReport.CreateOfflineReport(_report.ToString());
            XmlNodeList specific = filter.FilterXml.GetElementsByTagName("specific");

            string currentFilter = string.Empty;
            // The URL is lowercased before the test, so PLEASE_WAIT_PAGE_NAME must stay lowercase.
            if (webBrowser.Url.ToString().ToLower().Contains(PLEASE_WAIT_PAGE_NAME) == true)
            {
                currentFilter = _specificsOnRefresh;
            }
            else
            {
                currentFilter = _GetSpecificControlsFilter();
            }

            if (specific.Count > 0)
            {
                specific[0].InnerXml = currentFilter;
            }
            else
            {
                return false;
            }

            XmlNode specificNode = _previousSpecificControlsAfterRefresh;
            return !(_CompareSpecificFilters((XmlElement)specificNode, (XmlElement)specific[0]));
        }

        /// <summary>
        /// Same as _WereSpecificsChangedSinceRefresh but compared against the save baseline.
        /// </summary>
        private bool _WereSpecificsChanged()
        {
            if (_previousSpecificControls == null) // first time
            {
                return false;
            }

            ProtectorReport filter = ProtectorReport.CreateOfflineReport(_report.ToString());
            XmlNodeList specific = filter.FilterXml.GetElementsByTagName("specific");

            string currentFilter = string.Empty;
            if (webBrowser.Url.ToString().ToLower().Contains(PLEASE_WAIT_PAGE_NAME) == true)
            {
                currentFilter = _specificsOnRefresh;
            }
            else
            {
                currentFilter = _GetSpecificControlsFilter();
            }
            
            if (specific.Count > 0)
            {
                specific[0].InnerXml = currentFilter;
            }
            else
            {
                return false;
            }

            XmlNode specificNode = _previousSpecificControls;
            return !(_CompareSpecificFilters((XmlElement)specificNode, (XmlElement)specific[0]));
        }

        /// <summary>
        /// One-directional: each child of source must exist in current with the same text. Source
        /// a=True, b=x against current a=True fails because b is missing, which throws and is
        /// caught as a difference; extra children in current are not checked.
        /// </summary>
        private bool _CompareSpecificFilters(XmlElement source, XmlElement current)
        {
            try
            {
                foreach (XmlNode element in source.ChildNodes)
                {
                    if (current.SelectSingleNode(element.Name).InnerText != element.InnerText)
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The print command with prompting asks the browser for its print dialog; any failure,
        /// including a missing reports frame, is logged and shown as an error message.
        /// </summary>
        private void _PrintReportsFrame()
        {
            try
            {
                HTMLDocument reportsFrame = _GetReportsFrame();
                reportsFrame.execCommand("print", true, 0);
            }
            catch (Exception e)
            {
                _tracer.Error(e, "Could not print the reports frame");
                string message = LocalizationUtils.GetString(_resourceManager, ReportWindow_CantFindFrameText);
                string title   = LocalizationUtils.GetString(_resourceManager, ReportWindow_CantFindFrameTitle);
                MessageBoxUtils.ShowError(message, title);
            }
        }

        /// <summary>
        /// Shared by the Run button, refresh links and RefreshReport. Controls are disabled before
        /// the filter is filled; _FillFilter re-enables them when it refuses, and DocumentCompleted
        /// does so after a successful run. The report's own filter XML is updated in place.
        /// </summary>
        private void _RefreshReport()
        {
            if ((_report.Controls & ReportCommonControls.Containers) != 0)
            {
                if (_CheckTreeUpdate() == false)
                {
                    return;
                }
            }

            _DisableControls();
            XmlNode filterXml = _report.FilterXml.SelectSingleNode("common");
            if (filterXml == null)
            {
                throw new SOperationAbortedException(Errors.E_INVALID_PARAMETER, "Filter");
            }

            if (!_FillFilter(ref filterXml, ref _report))
            {
                return;
            }

            _FireRefreshReport();
        }

        /// <summary>
        /// Writes the controls' state into commonNode and the report's filter XML, returning false
        /// after a message, with controls re-enabled, when a visible tree or associations grid is
        /// empty; otherwise returns true.
        /// </summary>
        private bool _FillFilter(ref XmlNode commonNode, ref ProtectorReport report)
        {
            if ((report.Controls & ReportCommonControls.Containers) != 0)
            {
                uint[] currentContainersPaths = reportsTreeControl1.domainTree.FullyCheckedPaths;
                if (reportsTreeControl1.Visible && currentContainersPaths.Length == 0)
                {
                    string message = LocalizationUtils.GetString(_resourceManager, ReportsWindow_CannotRefreshWithEmptyTree);
                    string title = LocalizationUtils.GetString(_resourceManager, ReportsWindow_CannotRefreshWithEmptyTree_Title);

                    MessageBoxUtils.ShowInformation(message, title);
                    _EnableControls();
                    return false;
                }

                string containersXmlString = string.Empty;

                // If the flag is on it doesn't mean that the containers tree will be visible - 
                // It also means that its control is placed somewhere else, so get string for it
                if ((report.Controls & ReportCommonControls.ContainersSubTrees) != 0)
                {
                    containersXmlString = reportsTreeControl1.ContainersSubTrees;
                }
                else if (reportsTreeControl1.Count -1 != currentContainersPaths.Length)
                {
                    containersXmlString = CompartmentalizationUtils.GetStringFromArray(currentContainersPaths, ',');
                }

                XmlNode containersNode = commonNode.SelectSingleNode("containers");
                // A filter whose common element has no containers child throws here.
                containersNode.InnerXml = containersXmlString;
            }

            if ((report.Controls & ReportCommonControls.ObjectAssociations) != 0)
            {
                if (this.objectAssociationsGrid.Visible == true && objectAssociationsGrid.Associations.Length == 0) // All scopes must have at least one association
                {
                    string message = LocalizationUtils.GetString(_resourceManager, ReportsWindow_CannotRefreshWithEmptyTree);
                    string title = LocalizationUtils.GetString(_resourceManager, ReportsWindow_CannotRefreshWithEmptyTree_Title);

                    MessageBoxUtils.ShowInformation(message, title);
                    _EnableControls();
                    return false;
                }

                List<uint> users = new List<uint>();
                List<uint> computers = new List<uint>();                    
                List<uint> groups = new List<uint>();
                List<uint> ous = new List<uint>();
                List<uint> domains = new List<uint>();
                List<uint> organizations = new List<uint>();
                
                // Merge the associations into the filter xml
                foreach (EntityDescriptor currentAssoc in objectAssociationsGrid.Associations)
                {
                    // Each association goes to the list for its entity type; types outside these
                    // six are dropped.
                    if ((uint)DirectoryObject.ObjectType.Computer == currentAssoc.EntityType)
                    {
                        computers.Add(currentAssoc.EntityId);
                    }
                    else if ((uint)DirectoryObject.ObjectType.User == currentAssoc.EntityType)
                    {
                        users.Add(currentAssoc.EntityId);
                    }
                    else if ((uint)DirectoryObject.ObjectType.Group == currentAssoc.EntityType)
                    {
                        groups.Add(currentAssoc.EntityId);
                    }
                    else if ((uint)DirectoryObject.ObjectType.OU == currentAssoc.EntityType)
                    {
                        ous.Add(currentAssoc.EntityId);
                    }
                    else if ((uint)DirectoryObject.ObjectType.Domain == currentAssoc.EntityType)
                    {
                        domains.Add(currentAssoc.EntityId);
                    }
                    else if ((uint)DirectoryObject.ObjectType.Organization == currentAssoc.EntityType)
                    {
                        organizations.Add(currentAssoc.EntityId);
                    }
                }

                string usersXmlString = string.Empty;
                if (users.Count > 0)
                {
                     usersXmlString = CompartmentalizationUtils.GetStringFromArray(users.ToArray(), ',');
                }

                string computersXmlString = string.Empty;
                if (computers.Count > 0)
                {
                    computersXmlString = CompartmentalizationUtils.GetStringFromArray(computers.ToArray(), ',');
                }

                string groupsXmlString = string.Empty;
                if (groups.Count > 0)
                {
                    groupsXmlString = CompartmentalizationUtils.GetStringFromArray(groups.ToArray(), ',');
                }

                string ousXmlString = string.Empty;
                if (ous.Count > 0)
                {
                    ousXmlString = CompartmentalizationUtils.GetStringFromArray(ous.ToArray(), ',');
                }

                string domainsXmlString = string.Empty;
                if (domains.Count > 0)
                {
                    domainsXmlString = CompartmentalizationUtils.GetStringFromArray(domains.ToArray(), ',');
                }

                string organizationsXmlString = string.Empty;
                if (organizations.Count > 0)
                {
                    organizationsXmlString = CompartmentalizationUtils.GetStringFromArray(organizations.ToArray(), ',');
                }
                XmlElement currentElement;
                XmlElement root = (XmlElement)commonNode;
                // All six elements are rewritten on each call, so a type with no associations gets
                // empty text instead of keeping an older list.
                currentElement = XmlUtils.GetChildElement(root, "users", true);
                currentElement.InnerText = usersXmlString;
                currentElement = XmlUtils.GetChildElement(root, "computers", true);
                currentElement.InnerText = computersXmlString;
                currentElement = XmlUtils.GetChildElement(root, "groups", true);
                currentElement.InnerText = groupsXmlString;
                currentElement = XmlUtils.GetChildElement(root, "ous", true);
                currentElement.InnerText = ousXmlString;
                currentElement = XmlUtils.GetChildElement(root, "domains", true);
                currentElement.InnerText = domainsXmlString;
                currentElement = XmlUtils.GetChildElement(root, "organizations", true);
                currentElement.InnerText = organizationsXmlString;
            }


            if ((report.Controls & ReportCommonControls.TimeFrame) != 0)
            {
                // The time frame control writes into the whole filter XML, not into commonNode.
                reportTimeFrame.FillFilter(report.FilterXml);
            }

            XmlNodeList specificFilter = report.FilterXml.GetElementsByTagName("specific");
            if (specificFilter.Count > 0)
            {
                // Replaced with the live frame values; with no specific-controls frame loaded,
                // this writes empty content.
                specificFilter[0].InnerXml = _GetSpecificControlsFilter();
            }

            return true;
        }

        /// <summary>
        /// The associations grid is not part of this set, so it stays editable while a refresh or
        /// save runs.
        /// </summary>
        private void _DisableControls()
        {
            reportsTreeControl1.Enabled = false;
            reportTimeFrame.Enabled = false;
            btnRunReport.Enabled = false;
            smartToolBar1.Enabled = false;
        }

        private void _EnableControls()
        {
            reportsTreeControl1.Enabled = true;
            reportTimeFrame.Enabled = true;
            btnRunReport.Enabled = true;
            smartToolBar1.Enabled = true;
        }

        private void btnRunReport_Click(object sender, EventArgs e)
        {
            _RefreshReport();
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The browser is disposed on its own, outside components.
            if (webBrowser != null && !webBrowser.IsDisposed)
            {
                webBrowser.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Forms Designer generated code

        /// <summary>
        /// Layout and event wiring: the toolbar tools, Run button, expand image, splitter and
        /// FormClosing handlers are attached here, while the browser's handlers are attached in
        /// Init.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportWindow));
            this._dockToolSeparator = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
            this._dock = new Xceed.SmartUI.Controls.ToolBar.Tool(0);
            this._dockPanel = new Caltavex.UI.Common.Controls.Layout.Layout3DPanel();
            this._dockToolBar = new Xceed.SmartUI.Controls.ToolBar.SmartToolBar(this.components);
            this.smartToolBar1 = new Xceed.SmartUI.Controls.ToolBar.SmartToolBar(this.components);
            this._ti_Save = new Xceed.SmartUI.Controls.ToolBar.Tool();
            this._ti_SaveAs = new Xceed.SmartUI.Controls.ToolBar.Tool();
            this.separatorTool3 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
            this._ti_Schedule = new Xceed.SmartUI.Controls.ToolBar.Tool();
            this.separatorTool14 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
            this._ti_Export = new Xceed.SmartUI.Controls.ToolBar.Tool();
            this._ti_Print = new Xceed.SmartUI.Controls.ToolBar.Tool();
            this.separatorTool4 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
            this._ti_Help = new Xceed.SmartUI.Controls.ToolBar.Tool();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.objectAssociationsGrid = new Caltavex.UI.Common.Controls.Basic.ObjectAssociationsGrid();
            this.pnlWhiteBuffer = new System.Windows.Forms.Panel();
            this.reportsTreeControl1 = new Caltavex.Protector.Admin.UI.Worlds.Reports.Controls.ReportsTreeControl();
            this.pnlTimeFrame = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.pnlTimeFrameHeader = new System.Windows.Forms.Panel();
            this.picExpandCollapse = new System.Windows.Forms.PictureBox();
            this.lblTimeFrameHeader = new System.Windows.Forms.Label();
            this.grpSep = new System.Windows.Forms.GroupBox();
            this.reportTimeFrame = new Caltavex.Protector.Admin.UI.Worlds.Reports.Controls.ReportTimeFrameControl();
            this.pnlBottomLeft = new System.Windows.Forms.Panel();
            this.btnRunReport = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.splitter1 = new Caltavex.UI.Common.Controls.Basic.CustomizeSplitter();
            this.pnlBottomRight = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lstExpandCollapse = new System.Windows.Forms.ImageList(this.components);
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this._dockToolBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.smartToolBar1)).BeginInit();
            this.pnlLeft.SuspendLayout();
            this.pnlTimeFrame.SuspendLayout();
            this.pnlTimeFrameHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picExpandCollapse)).BeginInit();
            this.pnlBottomLeft.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _dockToolSeparator
            // 
            this._dockToolSeparator.Name = "_dockToolSeparator";
            // 
            // _dock
            // 
            this._dock.ImageIndex = 0;
            this._dock.Name = "_dock";
            // 
            // _dockPanel
            // 
            this._dockPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this._dockPanel.BottomLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this._dockPanel.Location = new System.Drawing.Point(0, 0);
            this._dockPanel.MainControl = this._dockToolBar;
            this._dockPanel.Name = "_dockPanel";
            this._dockPanel.Size = new System.Drawing.Size(40, 28);
            this._dockPanel.TabIndex = 0;
            this._dockPanel.TopLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            // 
            // _dockToolBar
            // 
            this._dockToolBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this._dockToolBar.Items.AddRange(new Xceed.SmartUI.SmartItem[] {
            this._dockToolSeparator,
            this._dock});
            this._dockToolBar.Location = new System.Drawing.Point(0, 0);
            this._dockToolBar.Name = "_dockToolBar";
            this._dockToolBar.Size = new System.Drawing.Size(40, 26);
            this._dockToolBar.TabIndex = 1;
            this._dockToolBar.Text = "_dockToolBar";
            // 
            // smartToolBar1
            // 
            this.smartToolBar1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.smartToolBar1.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.smartToolBar1.Dock = System.Windows.Forms.DockStyle.Left;
            this.smartToolBar1.Items.AddRange(new Xceed.SmartUI.SmartItem[] {
            this._ti_Save,
            this._ti_SaveAs,
            this.separatorTool3,
            this._ti_Schedule,
            this.separatorTool14,
            this._ti_Export,
            this._ti_Print,
            this.separatorTool4,
            this._ti_Help});
            this.smartToolBar1.Location = new System.Drawing.Point(0, 0);
            this.smartToolBar1.Name = "smartToolBar1";
            this.smartToolBar1.Size = new System.Drawing.Size(500, 28);
            this.smartToolBar1.TabIndex = 1;
            this.smartToolBar1.Text = "smartToolBar1";
            // 
            // _ti_Save
            // 
            this._ti_Save.Image = ((System.Drawing.Image)(resources.GetObject("_ti_Save.Image")));
            this._ti_Save.Name = "_ti_Save";
            this._ti_Save.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this._ti_Save_Click);
            // 
            // _ti_SaveAs
            // 
            this._ti_SaveAs.Image = ((System.Drawing.Image)(resources.GetObject("_ti_SaveAs.Image")));
            this._ti_SaveAs.Name = "_ti_SaveAs";
            this._ti_SaveAs.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this._ti_SaveAs_Click);
            // 
            // separatorTool3
            // 
            this.separatorTool3.Name = "separatorTool3";
            // 
            // _ti_Schedule
            // 
            this._ti_Schedule.Image = ((System.Drawing.Image)(resources.GetObject("_ti_Schedule.Image")));
            this._ti_Schedule.Name = "_ti_Save";
            this._ti_Schedule.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this._ti_Schedule_Click);
            // 
            // separatorTool14
            // 
            this.separatorTool14.Name = "separatorTool14";
            // 
            // _ti_Export
            // 
            this._ti_Export.Image = ((System.Drawing.Image)(resources.GetObject("_ti_Export.Image")));
            this._ti_Export.Name = "_ti_Export";
            this._ti_Export.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this._ti_Export_Click);
            // 
            // _ti_Print
            // 
            this._ti_Print.Image = ((System.Drawing.Image)(resources.GetObject("_ti_Print.Image")));
            this._ti_Print.Name = "_ti_Print";
            this._ti_Print.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this._ti_Print_Click);
            // 
            // separatorTool4
            // 
            this.separatorTool4.Name = "separatorTool4";
            // 
            // _ti_Help
            // 
            this._ti_Help.Image = ((System.Drawing.Image)(resources.GetObject("_ti_Help.Image")));
            this._ti_Help.Name = "_ti_Help";
            this._ti_Help.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this._ti_Help_Click);
            // 
            // pnlLeft
            // 
            this.pnlLeft.Controls.Add(this.objectAssociationsGrid);
            this.pnlLeft.Controls.Add(this.pnlWhiteBuffer);
            this.pnlLeft.Controls.Add(this.reportsTreeControl1);
            this.pnlLeft.Controls.Add(this.pnlTimeFrame);
            this.pnlLeft.Controls.Add(this.pnlBottomLeft);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Location = new System.Drawing.Point(0, 24);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(228, 578);
            this.pnlLeft.TabIndex = 2;
            // 
            // objectAssociationsGrid
            // 
            this.objectAssociationsGrid.AvailableFilters = ((Caltavex.Common.Domain.DirectoryObject.ObjectType)((((((Caltavex.Common.Domain.DirectoryObject.ObjectType.Computer | Caltavex.Common.Domain.DirectoryObject.ObjectType.User) 
            | Caltavex.Common.Domain.DirectoryObject.ObjectType.Group) 
            | Caltavex.Common.Domain.DirectoryObject.ObjectType.OU) 
            | Caltavex.Common.Domain.DirectoryObject.ObjectType.Domain) 
            | Caltavex.Common.Domain.DirectoryObject.ObjectType.Organization)));
            this.objectAssociationsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.objectAssociationsGrid.Filtered = false;
            this.objectAssociationsGrid.GetDirectoryObjectsImpl = null;
            this.objectAssociationsGrid.Location = new System.Drawing.Point(0, 236);
            this.objectAssociationsGrid.Name = "objectAssociationsGrid";
            this.objectAssociationsGrid.OpenSelectObjectFormHandler = null;
            this.objectAssociationsGrid.Size = new System.Drawing.Size(228, 312);
            this.objectAssociationsGrid.TabIndex = 8;
            // 
            // pnlWhiteBuffer
            // 
            this.pnlWhiteBuffer.BackColor = System.Drawing.Color.White;
            this.pnlWhiteBuffer.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlWhiteBuffer.Location = new System.Drawing.Point(0, 234);
            this.pnlWhiteBuffer.Name = "pnlWhiteBuffer";
            this.pnlWhiteBuffer.Size = new System.Drawing.Size(228, 2);
            this.pnlWhiteBuffer.TabIndex = 7;
            this.pnlWhiteBuffer.Visible = false;
            // 
            // reportsTreeControl1
            // 
            this.reportsTreeControl1.BackColor = System.Drawing.Color.White;
            this.reportsTreeControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportsTreeControl1.Location = new System.Drawing.Point(0, 234);
            this.reportsTreeControl1.Name = "reportsTreeControl1";
            this.reportsTreeControl1.Size = new System.Drawing.Size(228, 314);
            this.reportsTreeControl1.TabIndex = 1;
            this.reportsTreeControl1.Visible = false;
            // 
            // pnlTimeFrame
            // 
            this.pnlTimeFrame.AutoScroll = true;
            this.pnlTimeFrame.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.pnlTimeFrame.Controls.Add(this.pnlTimeFrameHeader);
            this.pnlTimeFrame.Controls.Add(this.grpSep);
            this.pnlTimeFrame.Controls.Add(this.reportTimeFrame);
            this.pnlTimeFrame.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTimeFrame.Location = new System.Drawing.Point(0, 0);
            this.pnlTimeFrame.Name = "pnlTimeFrame";
            this.pnlTimeFrame.PreferredSize = new System.Drawing.Size(228, 234);
            this.pnlTimeFrame.Size = new System.Drawing.Size(228, 234);
            this.pnlTimeFrame.TabIndex = 6;
            // 
            // pnlTimeFrameHeader
            // 
            this.pnlTimeFrameHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
            this.pnlTimeFrameHeader.Controls.Add(this.picExpandCollapse);
            this.pnlTimeFrameHeader.Controls.Add(this.lblTimeFrameHeader);
            this.pnlTimeFrameHeader.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.pnlTimeFrameHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTimeFrameHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlTimeFrameHeader.Name = "pnlTimeFrameHeader";
            this.pnlTimeFrameHeader.Size = new System.Drawing.Size(228, 22);
            this.pnlTimeFrameHeader.TabIndex = 1;
            // 
            // picExpandCollapse
            // 
            this.picExpandCollapse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picExpandCollapse.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
            this.picExpandCollapse.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picExpandCollapse.Location = new System.Drawing.Point(210, 6);
            this.picExpandCollapse.Margin = new System.Windows.Forms.Padding(0);
            this.picExpandCollapse.Name = "picExpandCollapse";
            this.picExpandCollapse.Size = new System.Drawing.Size(7, 9);
            this.picExpandCollapse.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picExpandCollapse.TabIndex = 2;
            this.picExpandCollapse.TabStop = false;
            this.picExpandCollapse.Click += new System.EventHandler(this.pnlTimeFrameHeader_Click);
            // 
            // lblTimeFrameHeader
            // 
            this.lblTimeFrameHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblTimeFrameHeader.ForeColor = System.Drawing.Color.White;
            this.lblTimeFrameHeader.Location = new System.Drawing.Point(0, 0);
            this.lblTimeFrameHeader.Name = "lblTimeFrameHeader";
            this.lblTimeFrameHeader.Size = new System.Drawing.Size(194, 22);
            this.lblTimeFrameHeader.TabIndex = 1;
            this.lblTimeFrameHeader.Text = "lblTimeFrameHeader";
            this.lblTimeFrameHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grpSep
            // 
            this.grpSep.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpSep.Location = new System.Drawing.Point(-1, 156);
            this.grpSep.Name = "grpSep";
            this.grpSep.Size = new System.Drawing.Size(229, 8);
            this.grpSep.TabIndex = 46;
            this.grpSep.TabStop = false;
            // 
            // reportTimeFrame
            // 
            this.reportTimeFrame.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.reportTimeFrame.IsDirty = false;
            this.reportTimeFrame.Location = new System.Drawing.Point(0, 0);
            this.reportTimeFrame.Name = "reportTimeFrame";
            this.reportTimeFrame.Size = new System.Drawing.Size(228, 218);
            this.reportTimeFrame.TabIndex = 0;
            // 
            // pnlBottomLeft
            // 
            this.pnlBottomLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.pnlBottomLeft.Controls.Add(this.btnRunReport);
            this.pnlBottomLeft.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottomLeft.Location = new System.Drawing.Point(0, 548);
            this.pnlBottomLeft.Name = "pnlBottomLeft";
            this.pnlBottomLeft.Size = new System.Drawing.Size(228, 30);
            this.pnlBottomLeft.TabIndex = 5;
            // 
            // btnRunReport
            // 
            this.btnRunReport.AutoSize = true;
            this.btnRunReport.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.btnRunReport.HGap = 15;
            this.btnRunReport.Location = new System.Drawing.Point(0, 3);
            this.btnRunReport.Name = "btnRunReport";
            this.btnRunReport.Size = new System.Drawing.Size(108, 24);
            this.btnRunReport.TabIndex = 61;
            this.btnRunReport.Text = "btnRunReport";
            this.btnRunReport.UIStyle = Xceed.UI.UIStyle.SubActive;
            this.btnRunReport.Click += new System.EventHandler(this.btnRunReport_Click);
            // 
            // splitter1
            // 
            this.splitter1.AllowDoubleClick = true;
            this.splitter1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(206)))), ((int)(((byte)(208)))));
            this.splitter1.HorizontalImage = null;
            this.splitter1.Location = new System.Drawing.Point(228, 24);
            this.splitter1.MinSize = 2;
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(6, 578);
            this.splitter1.TabIndex = 3;
            this.splitter1.TabStop = false;
            this.splitter1.VerticalImage = null;
            this.splitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
            // 
            // pnlBottomRight
            // 
            this.pnlBottomRight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.pnlBottomRight.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottomRight.Location = new System.Drawing.Point(234, 572);
            this.pnlBottomRight.Name = "pnlBottomRight";
            this.pnlBottomRight.Size = new System.Drawing.Size(758, 30);
            this.pnlBottomRight.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.panel1.Controls.Add(this.smartToolBar1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(992, 24);
            this.panel1.TabIndex = 5;
            // 
            // lstExpandCollapse
            // 
            this.lstExpandCollapse.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("lstExpandCollapse.ImageStream")));
            this.lstExpandCollapse.TransparentColor = System.Drawing.Color.Transparent;
            this.lstExpandCollapse.Images.SetKeyName(0, "collaps-image.bmp");
            this.lstExpandCollapse.Images.SetKeyName(1, "expand-image.bmp");
            // 
            // webBrowser
            // 
            this.webBrowser.AllowWebBrowserDrop = false;
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new System.Drawing.Point(234, 24);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(758, 548);
            this.webBrowser.TabIndex = 6;
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // ReportWindow
            // 
            this.ClientSize = new System.Drawing.Size(992, 602);
            this.Controls.Add(this.webBrowser);
            this.Controls.Add(this.pnlBottomRight);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.panel1);
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.MinimumSize = new System.Drawing.Size(410, 470);
            this.Name = "ReportWindow";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ReportWindow_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this._dockToolBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.smartToolBar1)).EndInit();
            this.pnlLeft.ResumeLayout(false);
            this.pnlTimeFrame.ResumeLayout(false);
            this.pnlTimeFrameHeader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picExpandCollapse)).EndInit();
            this.pnlBottomLeft.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void splitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Keeps the Run button as wide as the left bottom panel whenever the splitter resizes
            // it.
            _SetRunReportWidth();
        }

        private void _SetRunReportWidth()
        {
            btnRunReport.Width = pnlBottomLeft.Width;
        }
        #endregion

        /// <summary>
        /// Collapsed means the panel is only as tall as its header. Expanding restores a fixed
        /// 232-pixel height and the collapse image; collapsing shows the white buffer strip and the
        /// expand image.
        /// </summary>
        private void pnlTimeFrameHeader_Click(object sender, EventArgs e)
        {
            if (pnlTimeFrame.Height == pnlTimeFrameHeader.Height)
            {
                reportTimeFrame.Visible = true;
                grpSep.Visible = true;
                pnlTimeFrame.Height = 232;
                pnlWhiteBuffer.Visible = false;
                picExpandCollapse.Image = lstExpandCollapse.Images[0];
            }
            else
            {
                reportTimeFrame.Visible = false;
                grpSep.Visible = false;
                pnlTimeFrame.Height = pnlTimeFrameHeader.Height;
                pnlWhiteBuffer.Visible = true;
                picExpandCollapse.Image = lstExpandCollapse.Images[1];
            }
        }

        /// <summary>
        /// Rebuilds grid entries from the comma lists in common, in the order users, computers,
        /// groups, ous, domains, organizations; a filter without common throws.
        /// </summary>
        private EntityDescriptor[] _GetReportAssociations(XmlElement filter)
        {
            XmlNode commonNode = filter.SelectSingleNode("common");

            XmlNode usersNode = commonNode.SelectSingleNode("users");
            XmlNode computersNode = commonNode.SelectSingleNode("computers");
            XmlNode groupsNode = commonNode.SelectSingleNode("groups");
            XmlNode ousNode = commonNode.SelectSingleNode("ous");
            XmlNode domainsNode = commonNode.SelectSingleNode("domains");
            XmlNode organizationsNode = commonNode.SelectSingleNode("organizations");

            IList<EntityDescriptor> list = new List<EntityDescriptor>();
            _FillEntitiesList(DirectoryObject.ObjectType.User, usersNode, ref list);
            _FillEntitiesList(DirectoryObject.ObjectType.Computer, computersNode, ref list);
            _FillEntitiesList(DirectoryObject.ObjectType.Group, groupsNode, ref list);
            _FillEntitiesList(DirectoryObject.ObjectType.OU, ousNode, ref list);
            _FillEntitiesList(DirectoryObject.ObjectType.Domain, domainsNode, ref list);
            _FillEntitiesList(DirectoryObject.ObjectType.Organization, organizationsNode, ref list);

            EntityDescriptor[] associations = new EntityDescriptor[list.Count];
            list.CopyTo(associations, 0);
            return associations;
        }

        /// <summary>
        /// Each comma-separated piece must parse as an unsigned integer; 4,9 gives two entries
        /// whose name is the ID text. A missing or empty element adds nothing.
        /// </summary>
        private void _FillEntitiesList(DirectoryObject.ObjectType currentType, XmlNode currentNode, ref IList<EntityDescriptor> entitiesList)
        {
            if (currentNode == null|| currentNode.InnerText == string.Empty)
            {
                return;
            }
            string ids = currentNode.InnerText; 
            string[] idsArray = ids.Split(',');
            EntityDescriptor temp;
            foreach(string id in idsArray)
            {
                temp = new EntityDescriptor(Convert.ToUInt32(id), Convert.ToUInt32(currentType), id, false);
                entitiesList.Add(temp);
            }
        }

        /// <summary>
        /// Null gives null and an empty array gives an empty result; otherwise the three arrays
        /// share indexes, and the lookup goes through the DomainManager service from the registry,
        /// not the manager passed to Init.
        /// </summary>
        private DirectoryObject[] _GetDirectoryObjects(EntityDescriptor[] associations)
        {
            if (associations == null)
            {
                return null;
            }
            else if (associations.Length ==0)
            {
                return new DirectoryObject[0];
            }

            uint[] ids = new uint[associations.Length];
            string[] names = new string[associations.Length];
            DirectoryObject.ObjectType[] objTypes = new DirectoryObject.ObjectType[associations.Length];

            for (int i = 0; i < associations.Length; i++)
            {
                objTypes[i] = (DirectoryObject.ObjectType)associations[i].EntityType;
                ids[i] = associations[i].EntityId;
                names[i] = associations[i].EntityName;
            }

            IServiceRegistry reg = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            IDomainManager domainManager = reg.GetService<IDomainManager>("DomainManager");
            return domainManager.GetDirectoryObjects(objTypes, ids, names);
        }

        #region Public Event Argument Classes
        /// <summary>
        /// Carries the tree state and the query built for a clicked log link to OnLogLinkClicked;
        /// both are fixed at construction.
        /// </summary>
        public class ReportLogLinkEventArgs : EventArgs
        {
            public ReportLogLinkEventArgs(ExtendedDomainTreeControl.ExtendedDomainTreeState state, Query query)
            {
                _state = state;
                _query = query;
            }

            #region Public Properties
            public ExtendedDomainTreeControl.ExtendedDomainTreeState State
            {
                get
                {
                    return _state;
                }
            }

            public Query Query
            {
                get
                {
                    return _query;
                }
            }

            #endregion

            #region Private Fields
            private ExtendedDomainTreeControl.ExtendedDomainTreeState _state;
            private Query _query;
            #endregion
        }
        #endregion

        #region Private Class Consts
        const string REPORT_WINDOW_OLH_INDEX = "541";

        /// <summary>
        /// Compared with lowercased URLs, so these names must stay lowercase.
        /// </summary>
        public const string PLEASE_WAIT_PAGE_NAME = "pleasewait";
        public const string REPORT_PAGE_NAME = "report.html"; // Don't use ProtectorReport.ReportsPageHtmlName since it has the following format: report.html#
        public const string REPORT_FRAME_NAME = "reportsframe.html";

        /// <summary>
        /// Each resource key's text equals its constant name.
        /// </summary>
        private const string ReportWindow_ChangesWereMadeForSaveText = "ReportWindow_ChangesWereMadeForSaveText";
        private const string ReportWindow_ChangesWereMadeForSaveTitle = "ReportWindow_ChangesWereMadeForSaveTitle";
        private const string ReportWindow_btnRunReport = "ReportWindow_btnRunReport";
        private const string ReportWindow_InstructionRowText = "ReportWindow_InstructionRowText";
        private const string ReportWindow_GridCaption = "ReportWindow_GridCaption";
        private const string ReportTimeFrameControl_Header = "ReportTimeFrameControl_Header";
        private const string ReportWindow_CantFindFrameText = "ReportWindow_CantFindFrameText";
        private const string ReportWindow_CantFindFrameTitle = "ReportWindow_CantFindFrameTitle";
        private const string ReportWindow_CantScheduleDirtyText = "ReportWindow_CantScheduleDirtyText";
        private const string ReportWindow_CantScheduleDirtyTitle = "ReportWindow_CantScheduleDirtyTitle";
        private const string ReportWindow_CantScheduleBuiltinText = "ReportWindow_CantScheduleBuiltinText";
        private const string ReportWindow_CantScheduleBuiltinTitle = "ReportWindow_CantScheduleBuiltinTitle";
        private const string ReportWindow_ScheduleResetReportErrorText = "ReportWindow_ScheduleResetReportErrorText";
        private const string ReportWindow_ScheduleResetReportErrorTitle = "ReportWindow_ScheduleResetReportErrorTitle";
        private const string ReportsWindow_CannotRefreshWithEmptyTree_Title = "ReportsWindow_CannotRefreshWithEmptyTree_Title";
        private const string ReportsWindow_CannotRefreshWithEmptyTree = "ReportsWindow_CannotRefreshWithEmptyTree";
        private const string ReportsWindow_CannotSaveWithEmptyTree_Title = "ReportsWindow_CannotSaveWithEmptyTree_Title";
        private const string ReportsWindow_CannotSaveWithEmptyTree = "ReportsWindow_CannotSaveWithEmptyTree";
        private const string ReportsWindow_TreeRefreshNeeded = "ReportsWindow_TreeRefreshNeeded";
        private const string ReportsWindow_TreeRefreshNeededTitle = "ReportsWindow_TreeRefreshNeededTitle";
        private const string ReportsWindow_UntitledQueryName = "ReportsWindow_UntitledQueryName";
        #endregion

        /// <summary>
        /// Member names serve as resource keys through ToString; the numbers are not used here.
        /// </summary>
        private enum ToolbarItems
        {
            TI_Save = 1,
            TI_SaveAs = 2,
            TI_Print = 3,
            TI_Schedule = 4,
            TI_Export = 5,
            TI_Help = 6
        };

        #region Private Fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlLeft;
        private CustomizeSplitter splitter1;
        private Layout3DPanel      _dockPanel = null;
        private ReportTimeFrameControl reportTimeFrame;
        private ReportsTreeControl reportsTreeControl1;
        /// <summary>
        /// Set by a Backspace key press; cleared by the navigation it cancels or by _NavigateTo.
        /// </summary>
        private bool _backSpacePressed = false;       
        private OpenSelectObjectFormDelegate _openSelectObjectFormHandler;        
        private Xceed.SmartUI.Controls.ToolBar.SeparatorTool _dockToolSeparator = null;
        private Xceed.SmartUI.Controls.ToolBar.Tool _dock                       = null;
        private System.Windows.Forms.Panel pnlBottomRight;
        private System.Windows.Forms.Panel pnlBottomLeft;
        private LayoutXPButton btnRunReport;
        private Panel panel1;
        private Xceed.SmartUI.Controls.ToolBar.SmartToolBar _dockToolBar;
        private Xceed.SmartUI.Controls.ToolBar.SmartToolBar smartToolBar1;
        private Xceed.SmartUI.Controls.ToolBar.Tool _ti_Schedule;
        private Xceed.SmartUI.Controls.ToolBar.Tool _ti_Export;
        private Xceed.SmartUI.Controls.ToolBar.Tool _ti_Print;
        private Xceed.SmartUI.Controls.ToolBar.Tool _ti_Save;
        private Xceed.SmartUI.Controls.ToolBar.Tool _ti_SaveAs;
        private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool3;
        private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool4;
        private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool14;
        private Xceed.SmartUI.Controls.ToolBar.Tool _ti_Help;
        private LayoutPanel pnlTimeFrame;
        private Panel pnlTimeFrameHeader;
        private GroupBox grpSep;
        private Label lblTimeFrameHeader;
        private System.Resources.ResourceManager _resourceManager;
        private Color _popupsBackColor;
        private Panel pnlWhiteBuffer;
        private PictureBox picExpandCollapse;
        private ImageList lstExpandCollapse;
        private WebBrowser webBrowser;
        /// <summary>
        /// Checked container paths at the last save; compared by IsDirty.
        /// </summary>
        private List<uint> _containersAfterSave;
        /// <summary>
        /// Checked container paths at the last refresh; null until the first one.
        /// </summary>
        private List<uint> _containersAfterRefresh;
        /// <summary>
        /// Starts true because the window is loading from the outset; only DocumentCompleted for
        /// the report page clears it.
        /// </summary>
        private bool _isNavigating = true;
        /// <summary>
        /// _isDirty covers grid, time frame and unsaved-report changes for saving;
        /// _isDirtySinceRefresh covers only time frame and unsaved-report changes.
        /// </summary>
        private bool _isDirty;
        private bool _isDirtySinceRefresh;

        private ObjectAssociationsGrid objectAssociationsGrid;
        private string _instanceID;
        private Tracer _tracer;
        private ProtectorReport _report;
        private string _pleaseWaitPath;

        /// <summary>
        /// Specific-element snapshots for the save and refresh checks; null until first stored,
        /// which the checks read as unchanged.
        /// </summary>
        private XmlElement _previousSpecificControls;
        private XmlElement _previousSpecificControlsAfterRefresh;
        private int _pageID = 0;
        private DomainTreeLogic _treeLogic;
        private IDomainManager _domainManager;
        private string _url = string.Empty;
        /// <summary>
        /// Tree state captured on each report page load; log links start from a clone of it.
        /// </summary>
        private ExtendedDomainTreeControl.ExtendedDomainTreeState _treeState;
        private string _helpTopic = string.Empty;

        #endregion
        private ILogin _loggedInUserName;
        /// <summary>
        /// Specific values captured just before a refresh; cleared when the report page loads.
        /// </summary>
        private string _specificsOnRefresh = string.Empty;
    }
}
