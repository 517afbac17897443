/*
 * Shows the file-control settings of a policy as two grids, one for reads and one for writes, with
 * a row for each built-in file type group except NotClassified. Each row holds the group's
 * security action, its monitoring action and the end-user message for that action. The host must
 * set Context before calling Initialize, because Initialize and the grid builders read the
 * resource manager, the policy formatter and the messages handler stored there. Cell edits are
 * written straight into the policy formatter by CellValueChanged_. The shadow option is offered
 * only when licensing enables file shadowing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.UI.Common;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls;
using System.Resources;
using Xceed.Grid;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Services;
using Caltavex.Utils.Licensing;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl
{
    public partial class FileControlPolicyPropertiesTab : UserControl, IPolicyPropertyTab
    {
        #region Constants

        /// <summary>
        /// The {0} is filled with the enum name of a file type group in GetResourceImage_, so each
        /// group needs an embedded gif named after it under File_Control.
        /// </summary>
        private const string IMAGES_PATH_FORMAT = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Device_Control.File_Control.{0}.gif";

        /// <summary>
        /// These three images are loaded by GetSecurityImageForFileControl_ and must pair with the
        /// allow, shadow and block entries of the security action lists.
        /// </summary>
        private const string BlockImage = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Device_Control.Blocked.gif";
        private const string AllowAndShadowImage = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Device_Control.Shadow.gif";
        private const string AllowImage = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Device_Control.Allowed.gif";

        #endregion

        #region Members

        private string                          tabName_;
        private EventLocalizer                  eventLocalizer_;
        private ResourceManager                 resourceMgr_;
        private SecurityPolicyFormatter         policyFormatter_;
        private MessagesHandler                 messagesHandler_;
        /// <summary>
        /// Set in Initialize before InitializeGrids_, because the security action, display and
        /// image lists all read it to decide whether the shadow entry is included.
        /// </summary>
        private bool                            fileShadowingEnabled_;

        #endregion

        #region Properties & events

        public event EventHandler SettingsChanged;
        private void _OnSettingsChanged()
        {
            if (SettingsChanged != null)
                SettingsChanged(this, EventArgs.Empty);
        }

        #region IPolicyPropertyTab Members

        /// <summary>
        /// Write-only; it turns both grids on or off together.
        /// </summary>
        public bool Editable
        {
            set
            {
                gridRead_.Enabled = value;
                gridWrite_.Enabled = value;
            }
        }

        public Control TabObject
        {
            get { return this; }
        }

        public string TabName
        {
            get { return tabName_; }
        }

        /// <summary>
        /// Only the read grid is initialized here; the write grid is initialized by
        /// tabWrite__Activated when its tab page is activated.
        /// </summary>
        public void Activated()
        {
           gridRead_.Initialize();
        }

        /// <summary>
        /// Uses the dictionary indexer, so a missing key throws KeyNotFoundException; a value of
        /// the wrong type becomes null through the as cast.
        /// </summary>
        public Dictionary<PolicyPropertiesContextItems, Object> Context
        {
            set
            {
                resourceMgr_        = value[PolicyPropertiesContextItems.ResourceManager ] as ResourceManager;
                policyFormatter_    = value[PolicyPropertiesContextItems.UIPolicyFormatter] as SecurityPolicyFormatter;
                messagesHandler_    = value[PolicyPropertiesContextItems.MessagingHandler ] as MessagesHandler;
            }
        }

        public bool IsForceAllowed
        {
            get { return false; }
        }

        public string HelpTopic
        {
            get { return HelpTopics.PolicyWorld.ProtectorPolicy.FileControlTab; }
        }

        #endregion

        #endregion

        #region Constructor

        public FileControlPolicyPropertiesTab()
        {
            InitializeComponent();
        }

        #endregion

        #region Functions

        #region IPolicyPropertyTab Members

        /// <summary>
        /// No validation is done, so saving is never blocked by this tab.
        /// </summary>
        public bool BeforeSave()
        {
            return true;
        }

        /// <summary>
        /// Order matters: eventLocalizer_ and fileShadowingEnabled_ must exist before
        /// InitializeGrids_ builds the columns, and the columns must exist before FillGrids_ adds
        /// rows.
        /// </summary>
        public void Initialize()
        {
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            UpdateStyles();

            eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);

            tabName_ = LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.TabName);

            tabRead_.Text = LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.ReadTabTitle);
            tabWrite_.Text = LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.WriteTabTitle);

            lblRead_.Caption = LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.ReadTabLabel);
            lblWrite_.Caption = LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.WriteTabLabel);
            lblDescription_.Text = LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.Description);
        
            fileShadowingEnabled_ = IsFileShadowingEnabled_();    

            InitializeGrids_();

            FillGrids_();
        }

        /// <summary>
        /// Left empty; each edit has already been pushed into policyFormatter_ by
        /// CellValueChanged_.
        /// </summary>
        public void Save()
        {
        }

        public void SaveCompleted()
        {
        }

        #endregion

        private void InitializeGrids_()
        {
            InitializeGrid_(gridRead_);
            InitializeGrid_(gridWrite_);
        }

        private void InitializeGrid_(ExtendedGrdControl grid)
        {
            // The order in which columns are added must match GridColumns and the cell indexes 1,
            // 2 and 3 used in CellValueChanged_ and File_MessageOnClick_. The file type column
            // gets empty lists because each row supplies its own single value through
            // GetFileInfo_.
            grid.Columns.Add(new ExtendedGrdControl.Column(LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.FileTypeColumn),    typeof(RawBuiltinFileTypeGroups),   new List<object>(),     new List<string>(),     new List<Image>()));
            grid.Columns.Add(new ExtendedGrdControl.Column(LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.SecurityActionColumn), typeof(SecurityActions),              GetSecurityActionsForFileControl_(),       GetSecurityDisplayForFileControl_(),     GetSecurityImageForFileControl_()));
            // Offers three monitoring choices: Log, SilentLog and NotifyAndLog, shown with their
            // localized names.
            grid.Columns.Add(new ExtendedGrdControl.Column(LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.MonitoringActionColumn), typeof(EventActions),            new object[]  {EventActions.Log, EventActions.SilentLog, EventActions.NotifyAndLog},  new string[] {eventLocalizer_.ToString(EventActions.Log),eventLocalizer_.ToString(EventActions.SilentLog),eventLocalizer_.ToString(EventActions.NotifyAndLog)}    , null ));
            // The message column uses the same strings as both its values and its display text.
            grid.Columns.Add(new ExtendedGrdControl.Column(LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.MessageColumn),        typeof(string),                     messagesHandler_.GetAllStrings(),   messagesHandler_.GetAllStrings(),null ));
        }

        /// <summary>
        /// Members are numbered 0 to 3 in the order InitializeGrid_ adds the columns, so casting
        /// one to Int32 gives a column index.
        /// </summary>
        private enum GridColumns
        {
            FileType,
            SecurityAction,
            MonitoringAction,
            Message
        }

        private void FillGrids_()
        {
            FillGrid_(gridRead_, false);
            FillGrid_(gridWrite_, true);
        }

        /// <summary>
        /// Rebuilds one grid from the policy formatter; isWrite chooses whether the group's read or
        /// write settings are shown. The row id is the group itself, which CellValueChanged_ casts
        /// back to update the policy.
        /// </summary>
        private void FillGrid_(ExtendedGrdControl grid, Boolean isWrite)
        {
            grid.ClearData();
            foreach (RawBuiltinFileTypeGroups group in Enum.GetValues(typeof(RawBuiltinFileTypeGroups)))
            {
                if (group == RawBuiltinFileTypeGroups.NotClassified)
                {
                    // NotClassified does not appear in the GUI.
                    continue;
                }
                // Fetched once so that the same action drives both the security cell and the
                // message shown beside it.
                SecurityActions securityOfGroup = policyFormatter_.GetSecurityOfBuiltInFileTypeGroup(group, isWrite);
                grid.AddRow(group,
                            new object[] {
										  GetFileInfo_(group), 
										  securityOfGroup,
                                          policyFormatter_.GetLoggingOfBuiltInFileTypeGroup(group, isWrite),
                                          GetMessageInfo_(securityOfGroup)
                            });
            }
            grid.CellValueChanged += CellValueChanged_;
        }

        /// <summary>
        /// Identifies the grid that raised the event to choose read or write settings. Only the
        /// security and monitoring columns are written to the formatter.
        /// </summary>
        private void CellValueChanged_(object sender, ExtendedGrdControl.GridEventArgs e)
        {
            Boolean isWrite = (sender == gridWrite_);
            if (e.ColumnIndex == (Int32) GridColumns.SecurityAction)
            {
                SecurityActions securityAction = (SecurityActions)e.Values[e.ColumnIndex];
                policyFormatter_.SetSecurityOfBuiltInFileTypeGroup((RawBuiltinFileTypeGroups)e.RowId, isWrite, securityAction);
                // The message cell of the selected row is refreshed to match the new security
                // action.
                CellRow row = (CellRow)((ExtendedGrdControl)sender).SelectedRow;

                // --> Update Messages
                row.Cells[3].Value = GetMessage_(securityAction);

                // Example: setting a row to FilesTotalBlock or FilesShadow while monitoring is Log
                // changes monitoring to SilentLog; NotifyAndLog and SilentLog are left as they
                // are.
                if (((securityAction == SecurityActions.FilesTotalBlock || securityAction == SecurityActions.FilesShadow)) && (EventActions)e.Values[2] == EventActions.Log)
                {
                    row.Cells[2].Value = EventActions.SilentLog;
                }
            }
            else if (e.ColumnIndex == (Int32) GridColumns.MonitoringAction)
            {
                policyFormatter_.SetLoggingOfBuiltInFileTypeGroup((RawBuiltinFileTypeGroups)e.RowId, isWrite, (EventActions)e.Values[e.ColumnIndex]);
            }
        }

        /// <summary>
        /// Returns the allowed security actions in the order allow, shadow (only if licensed),
        /// block. Without the license this gives two entries: FilesAllowAll and FilesTotalBlock.
        /// </summary>
        private IList<object> GetSecurityActionsForFileControl_()
        {
            List<object> res = new List<object>();

            res.Add(SecurityActions.FilesAllowAll);
            if (fileShadowingEnabled_)
            {
                res.Add(SecurityActions.FilesShadow);
            }
            res.Add(SecurityActions.FilesTotalBlock);

            return res;
        }

        /// <summary>
        /// Must keep the same order and the same shadow condition as
        /// GetSecurityActionsForFileControl_, because entries are paired by index.
        /// </summary>
        private IList<string> GetSecurityDisplayForFileControl_()
        {
            List<string> res = new List<string>();

            res.Add(eventLocalizer_.ToString(SecurityActions.FilesAllowAll));
            if (fileShadowingEnabled_)
            {
                res.Add(eventLocalizer_.ToString(SecurityActions.FilesShadow));
            }
            res.Add(eventLocalizer_.ToString(SecurityActions.FilesTotalBlock));
            return res;
        }

        /// <summary>
        /// All three images are loaded on every call, but the shadow image is added only when
        /// licensed, so the list stays aligned with the action list.
        /// </summary>
        private IList<Image> GetSecurityImageForFileControl_()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            Image allowImage = Image.FromStream(assembly.GetManifestResourceStream(AllowImage));
            Image blockImage = Image.FromStream(assembly.GetManifestResourceStream(BlockImage));
            Image allowAndShadowImage = Image.FromStream(assembly.GetManifestResourceStream(AllowAndShadowImage));
            
            List<Image> res = new List<Image>();

            res.Add(allowImage);
            if (fileShadowingEnabled_)
            {
                res.Add(allowAndShadowImage);
            }
            res.Add(blockImage);
            return res;
        }

        /// <summary>
        /// Attached to message cells through GetMessageInfo_. A cell with empty text does nothing.
        /// Otherwise the row's security action is parsed back from the text of cell 1, its
        /// FileProtect message is edited, and both grids are refilled so the new text appears.
        /// </summary>
        private void File_MessageOnClick_(object sender, EventArgs e)
        {
            DataCell cell = (DataCell)sender;
            if (cell.Value.ToString() != String.Empty)
            {
                messagesHandler_.EditEndUserMessage(TrayIconSources.FileProtect, (SecurityActions)Enum.Parse(typeof(SecurityActions), cell.ParentRow.Cells[1].Value.ToString()));
                FillGrids_();
            }

        }

        /// <summary>
        /// The message string is used both as the cell value and as its only display value, and
        /// clicking the cell opens the message editor.
        /// </summary>
        private ExtendedGrdControl.CellInfo GetMessageInfo_(SecurityActions action)
        {
            string messageString = GetMessage_(action);
            return new ExtendedGrdControl.CellInfo()
            {
                OnClick = File_MessageOnClick_,
                DisplayValues = new string[] { messageString },
                CellValue = messageString
            };
        }

        /// <summary>
        /// A single available value means the file type cell cannot change to another group; it
        /// shows the group's localized name and its embedded image.
        /// </summary>
        private ExtendedGrdControl.CellInfo GetFileInfo_(RawBuiltinFileTypeGroups group)
        {
            return new ExtendedGrdControl.CellInfo()
            {
                IsEmpty = false,
                AvailableValues = new object[] { group },
                DisplayValues = new string[] { eventLocalizer_.ToString(group) },
                Images = new Image[] { GetResourceImage_(group.ToString()) },
                CellValue = group
            };
        }

        private string GetMessage_(SecurityActions action)
        {
            return messagesHandler_.GetMessageShownString(TrayIconSources.FileProtect, action);
        }

        /// <summary>
        /// A missing resource gives a null stream, which makes Image.FromStream throw an
        /// ArgumentException; this is rethrown as FileNotFoundException naming the group.
        /// </summary>
        private Image GetResourceImage_(string imageName)
        {
            string resourceName;
            try
            {
                resourceName = String.Format(IMAGES_PATH_FORMAT, imageName);
                return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName));
            }
            catch (ArgumentException ex)
            {
                throw new FileNotFoundException(String.Format("Resource image for file type group {0} not found", imageName), ex);
            }
        }

        /// <summary>
        /// Looks up the licensing service from the registry registered as "commonServiceRegistry"
        /// and checks the feature by the enum name of FileShadowing.
        /// </summary>
        private bool IsFileShadowingEnabled_()
        {
            IServiceRegistry registry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");

            ILicensingInfo licensingInfo = registry.GetService<ILicensingInfo>();

            return licensingInfo.IsFeatureEnabled(ApplicationFeatures.FileShadowing.ToString());
        }

        /// <summary>
        /// Runs each time the write tab page is activated, as wired in InitializeComponent.
        /// </summary>
        private void tabWrite__Activated(object sender, EventArgs e)
        {
            gridWrite_.Initialize();
        }

        #endregion
        /// <summary>
        /// Keys looked up through LocalizationUtils.GetString with resourceMgr_ to give the tab,
        /// column and label texts.
        /// </summary>
        public enum Strings
        {
            TabName,
            ReadTabTitle,
            WriteTabTitle,
            ReadTabLabel,
            WriteTabLabel,
            Description,
            FileTypeColumn,
            SecurityActionColumn,
            MonitoringActionColumn,
            MessageColumn

        }
    }
}
