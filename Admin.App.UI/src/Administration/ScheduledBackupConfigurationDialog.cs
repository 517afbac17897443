/*
 * Provides a modal dialog that edits one scheduled-backup setting: either the system configuration
 * backup or the logs backup, chosen by the dialog type passed to the constructor. Init reads the
 * XML string stored under the matching key of the supplied configuration and parses it into a
 * ScheduledBackupConfiguration. It then fills the schedule, weekday, day-of-month, time and path
 * controls from that object and clears the dirty flag. Every later edit to those controls sets the
 * flag again. When the dialog closes with OK, the Closing handler checks the password, a non-blank
 * path, path translation and server write access, in that order, and cancels the close on the
 * first failure. Only when all checks pass does it copy the control values back and store the
 * serialized XML under the same key, between acquiring and releasing the configuration's
 * modification lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Caltavex.UI.Common.Utils;
using System.Resources;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Layout;
using Xceed.Editors;
using Caltavex.Utils;
using Caltavex.Utils.Config;


namespace Caltavex.Protector.Admin.App.UI.Administration
{
    /// <summary>
    /// Dialog for backup configuration
    /// </summary>
    public class ScheduledBackupConfigurationDialog : Form
    {
        #region EnumConsts

        /// <summary>
        /// Dialog Types
        /// </summary>
        public enum DialogTypes
        {
            /// <summary>
            /// The value chosen here selects the key that is both read in Init and written in
            /// Closing: ConfigBackup uses "systemBackupConfig", and any other value uses
            /// "logsBackupConfig".
            /// </summary>
            ConfigBackup = 0,
            LogsBackup
        }

        #endregion

        #region Consts

        /// <summary>
        /// Applied in Init as both minimum and preferred size of the path box, replacing the 216 by
        /// 20 set in InitializeComponent, so the layout gives the path at least 250 pixels.
        /// </summary>
        private readonly Size PathFieldSize = new Size( 250, 20 );
        private const string CONFIG_HELP_LINK_ID = "416";
        private const string LOGS_HELP_LINK_ID = "417";
        #endregion

        #region Data Members

        private IContainer components;
        private ResourceManager _resourceManager;

        /// <summary>
        /// Fixed by the constructor; decides the window title, description text and configuration
        /// key at load and at save.
        /// </summary>
        private DialogTypes _dialogType;

        /// <summary>
        /// Parsed in Init from the stored XML; Closing overwrites its schedule, path and password
        /// fields and serializes it back.
        /// </summary>
        private ScheduledBackupConfiguration _backupConfig;

        /// <summary>
        /// Keyed store read and written with string keys; Closing writes back under the same key
        /// Init read from.
        /// </summary>
        private IConfiguration _dbAdminConfig;
        private ISettingsManager _settingsManager;

        /// <summary>
        /// Schedule and weekday items are kept as fields because the BackupType and DayOfWeek
        /// setters select by item reference; each item holds display text in its "Value" cell and
        /// the enum cast to int in its "Tag" cell.
        /// </summary>
        private ComboBoxItem _cbItemDaily;
        private ComboBoxItem _cbItemWeekly;
        private ComboBoxItem _cbItemMonthly;
        private ComboBoxItem _cbItemSunday;
        private ComboBoxItem _cbItemMonday;
        private ComboBoxItem _cbItemTuesday;
        private ComboBoxItem _cbItemWednesday;
        private ComboBoxItem _cbItemThursday;
        private ComboBoxItem _cbItemFriday;
        private ComboBoxItem _cbItemSaturday;
        /// <summary>
        /// Set by every change handler and cleared at the end of Init, so only edits made after
        /// loading count; read through Dirty.
        /// </summary>
        private bool _dirty;

        private Caltavex.UI.Common.Controls.Basic.PasswordConfirmationControl _passwordConfirmationControl;

        #endregion

        #region GUI Data Members

        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
        private LayoutLabel lblDescription;
        private LayoutLabel lblPerformBackups;
        private LayoutLabel lblNextBackup;
        private LayoutLabel lblBackupPath;
        private LayoutComboBox cbBackupType;
        private WinButton dropDownButton1;
        private LayoutComboBox cbDayOfWeek;
        private WinButton winButton1;
        private LayoutComboBox cbDayOfMonth;
        private WinButton winButton2;
        private LayoutLabel lblOn;
        private LayoutLabel lblAt;
        private LayoutTimeControl timeAt;
        private LayoutLabel lblNextBackupValue;
        private WinTextBox txtPackupPath;
        private LayoutXPButton btnOK;
        private Panel pnlPlaceholderBottom;
        private LayoutXPButton btnCancel;
        private LayoutXPButton btnBrowse;
        private Caltavex.UI.Common.Controls.Basic.HelpButton _hlpPictureBox;

        #endregion

        #region C'Tor

        /// <summary>
        /// General constructor
        /// </summary>
        public ScheduledBackupConfigurationDialog(IConfiguration dbAdminConfig, ISettingsManager settingsManager, DialogTypes dialogType)
		{
            // Both dependencies are checked before any work, since Init reads dbAdminConfig and
            // the constructor then asks settingsManager for a password checker.
            if (dbAdminConfig == null) {
                throw new ArgumentNullException("dbAdminConfig");
            }
            if (settingsManager == null) {
                throw new ArgumentNullException("settingsManager");
            }
            this._resourceManager = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            this._dbAdminConfig = dbAdminConfig;
            this._settingsManager = settingsManager;
            this._dialogType = dialogType;

			//
			// Required for Windows Form Designer support
			//
            this.InitializeComponent();

            //
            // Initializing
            //

            this.Init();
            this.Icon = ControlUtils.CompanyIcon;
            this._passwordConfirmationControl.PasswordCheckerObject = _settingsManager.GetServerPasswordChecker();

		}

        #endregion

        #region Data Members

        /// <summary>
        /// Returns the dirty state of the configuration
        /// </summary>
        public bool Dirty
        {
            // True once a schedule, day, time or path control has changed after Init finished;
            // Closing does not reset it.
            get { return this._dirty; }
        }

        /// <summary>
        /// Helping topic to open
        /// </summary>
        public string HelpTopic
        {
            // Write-only; forwards to the help button and replaces the "HelpTopics_General_Base"
            // topic set in InitializeComponent.
            set { this._hlpPictureBox.HelpTopic = value; }
        }

        #endregion

        #region Utility Functions

        /// <summary>
        /// The components container also owns gridBagLayout, which was created with it, so
        /// disposing the container releases the layout manager too.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduledBackupConfigurationDialog));
            this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.lblDescription = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblPerformBackups = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblNextBackup = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblBackupPath = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.cbBackupType = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton1 = new Xceed.Editors.WinButton();
            this.cbDayOfWeek = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.winButton1 = new Xceed.Editors.WinButton();
            this.cbDayOfMonth = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.winButton2 = new Xceed.Editors.WinButton();
            this.lblOn = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblAt = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.timeAt = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
            this.lblNextBackupValue = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.txtPackupPath = new Xceed.Editors.WinTextBox();
            this.pnlPlaceholderBottom = new System.Windows.Forms.Panel();
            this.btnOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnBrowse = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._hlpPictureBox = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this._passwordConfirmationControl = new Caltavex.UI.Common.Controls.Basic.PasswordConfirmationControl();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbBackupType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbBackupType.DropDownControl)).BeginInit();
            this.cbBackupType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbDayOfWeek)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDayOfWeek.DropDownControl)).BeginInit();
            this.cbDayOfWeek.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbDayOfMonth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDayOfMonth.DropDownControl)).BeginInit();
            this.cbDayOfMonth.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtPackupPath)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout
            // 
            this.gridBagLayout.BottomMargin = 15;
            this.gridBagLayout.ContainerControl = this;
            this.gridBagLayout.HorzFarMargin = 15;
            this.gridBagLayout.HorzNearMargin = 15;
            this.gridBagLayout.TopMargin = 15;
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.lblDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 8, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.lblDescription.Location = new System.Drawing.Point(15, 9);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(70, 13);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "lblDescription";
            // 
            // lblPerformBackups
            // 
            this.lblPerformBackups.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.lblPerformBackups, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.lblPerformBackups.Location = new System.Drawing.Point(15, 35);
            this.lblPerformBackups.Name = "lblPerformBackups";
            this.lblPerformBackups.Size = new System.Drawing.Size(95, 13);
            this.lblPerformBackups.TabIndex = 1;
            this.lblPerformBackups.Text = "lblPerformBackups";
            // 
            // lblNextBackup
            // 
            this.lblNextBackup.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.lblNextBackup, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 5, 10), 0, 0, false));
            this.lblNextBackup.Location = new System.Drawing.Point(15, 62);
            this.lblNextBackup.Name = "lblNextBackup";
            this.lblNextBackup.Size = new System.Drawing.Size(76, 13);
            this.lblNextBackup.TabIndex = 2;
            this.lblNextBackup.Text = "lblNextBackup";
            // 
            // lblBackupPath
            // 
            this.lblBackupPath.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.lblBackupPath, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.lblBackupPath.Location = new System.Drawing.Point(15, 90);
            this.lblBackupPath.Name = "lblBackupPath";
            this.lblBackupPath.Size = new System.Drawing.Size(76, 13);
            this.lblBackupPath.TabIndex = 3;
            this.lblBackupPath.Text = "lblBackupPath";
            // 
            // cbBackupType
            // 
            this.cbBackupType.AllowFreeText = false;
            this.cbBackupType.AutoSize = true;
            this.cbBackupType.AutosizeColumn = 0;
            this.cbBackupType.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Value", typeof(string), 80, -1, Xceed.Editors.ColumnSortDirection.None, true),
            new Xceed.Editors.ColumnInfo("Tag", typeof(int), 0, -1, Xceed.Editors.ColumnSortDirection.None, true)});
            this.gridBagLayout.SetConstraints(this.cbBackupType, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.cbBackupType.Controls.Add(this.dropDownButton1);
            this.cbBackupType.DisplayFormat = "%Value%";
            this.cbBackupType.DropDownButton = this.dropDownButton1;
            // 
            // cbBackupType.DropDownControl
            // 
            this.cbBackupType.DropDownControl.TabIndex = 0;
            this.cbBackupType.DropDownResizable = false;
            this.cbBackupType.Location = new System.Drawing.Point(115, 32);
            this.cbBackupType.Name = "cbBackupType";
            this.cbBackupType.Size = new System.Drawing.Size(80, 20);
            this.cbBackupType.TabIndex = 0;
            // 
            // cbBackupType.TextBoxArea
            // 
            this.cbBackupType.TextBoxArea.BackColor = System.Drawing.SystemColors.Window;
            this.cbBackupType.TextBoxArea.HideCaret = true;
            this.cbBackupType.TextBoxArea.Name = "";
            this.cbBackupType.TextBoxArea.ReadOnly = true;
            this.cbBackupType.TextBoxArea.TabIndex = 0;
            this.cbBackupType.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.cbBackupType.SelectedItemChanged += new System.EventHandler(this.cbBackupType_SelectedItemChanged);
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.DropDown, Xceed.Editors.ButtonImageType.DropDown);
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(61, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(17, 18);
            this.dropDownButton1.TabIndex = 1;
            // 
            // cbDayOfWeek
            // 
            this.cbDayOfWeek.AllowFreeText = false;
            this.cbDayOfWeek.AutoSize = true;
            this.cbDayOfWeek.AutosizeColumn = 0;
            this.cbDayOfWeek.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Value", typeof(string), 80, -1, Xceed.Editors.ColumnSortDirection.None, true),
            new Xceed.Editors.ColumnInfo("Tag", typeof(int), 0, -1, Xceed.Editors.ColumnSortDirection.None, true)});
            this.gridBagLayout.SetConstraints(this.cbDayOfWeek, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.cbDayOfWeek.Controls.Add(this.winButton1);
            this.cbDayOfWeek.DisplayFormat = "%Value%";
            this.cbDayOfWeek.DropDownButton = this.winButton1;
            // 
            // cbDayOfWeek.DropDownControl
            // 
            this.cbDayOfWeek.DropDownControl.TabIndex = 0;
            this.cbDayOfWeek.DropDownResizable = false;
            this.cbDayOfWeek.Location = new System.Drawing.Point(236, 32);
            this.cbDayOfWeek.Name = "cbDayOfWeek";
            this.cbDayOfWeek.Size = new System.Drawing.Size(80, 20);
            this.cbDayOfWeek.TabIndex = 1;
            // 
            // cbDayOfWeek.TextBoxArea
            // 
            this.cbDayOfWeek.TextBoxArea.BackColor = System.Drawing.SystemColors.Window;
            this.cbDayOfWeek.TextBoxArea.HideCaret = true;
            this.cbDayOfWeek.TextBoxArea.Name = "";
            this.cbDayOfWeek.TextBoxArea.ReadOnly = true;
            this.cbDayOfWeek.TextBoxArea.TabIndex = 0;
            this.cbDayOfWeek.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.cbDayOfWeek.SelectedItemChanged += new System.EventHandler(this.cbDayOfWeek_SelectedItemChanged);
            // 
            // winButton1
            // 
            this.winButton1.BackColor = System.Drawing.SystemColors.Control;
            this.winButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.DropDown, Xceed.Editors.ButtonImageType.DropDown);
            this.winButton1.CanSelect = false;
            this.winButton1.CausesValidation = false;
            this.winButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.winButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.winButton1.Location = new System.Drawing.Point(61, 0);
            this.winButton1.Name = "winButton1";
            this.winButton1.Size = new System.Drawing.Size(17, 18);
            this.winButton1.TabIndex = 1;
            // 
            // cbDayOfMonth
            // 
            this.cbDayOfMonth.AllowFreeText = false;
            this.cbDayOfMonth.AutoSize = true;
            this.cbDayOfMonth.AutosizeColumn = 0;
            this.cbDayOfMonth.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Value", typeof(int), 80, -1, Xceed.Editors.ColumnSortDirection.None, true)});
            this.gridBagLayout.SetConstraints(this.cbDayOfMonth, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.cbDayOfMonth.Controls.Add(this.winButton2);
            this.cbDayOfMonth.DisplayFormat = "%Value%";
            this.cbDayOfMonth.DropDownButton = this.winButton2;
            // 
            // cbDayOfMonth.DropDownControl
            // 
            this.cbDayOfMonth.DropDownControl.TabIndex = 0;
            this.cbDayOfMonth.DropDownResizable = false;
            this.cbDayOfMonth.Location = new System.Drawing.Point(321, 32);
            this.cbDayOfMonth.MaxDropDownItems = 10;
            this.cbDayOfMonth.Name = "cbDayOfMonth";
            this.cbDayOfMonth.Size = new System.Drawing.Size(80, 20);
            this.cbDayOfMonth.TabIndex = 2;
            // 
            // cbDayOfMonth.TextBoxArea
            // 
            this.cbDayOfMonth.TextBoxArea.BackColor = System.Drawing.SystemColors.Window;
            this.cbDayOfMonth.TextBoxArea.HideCaret = true;
            this.cbDayOfMonth.TextBoxArea.Name = "";
            this.cbDayOfMonth.TextBoxArea.ReadOnly = true;
            this.cbDayOfMonth.TextBoxArea.TabIndex = 0;
            this.cbDayOfMonth.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.cbDayOfMonth.ValueMember = "Value";
            this.cbDayOfMonth.SelectedItemChanged += new System.EventHandler(this.cbDayOfMonth_SelectedItemChanged);
            // 
            // winButton2
            // 
            this.winButton2.BackColor = System.Drawing.SystemColors.Control;
            this.winButton2.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.DropDown, Xceed.Editors.ButtonImageType.DropDown);
            this.winButton2.CanSelect = false;
            this.winButton2.CausesValidation = false;
            this.winButton2.Dock = System.Windows.Forms.DockStyle.Right;
            this.winButton2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.winButton2.Location = new System.Drawing.Point(61, 0);
            this.winButton2.Name = "winButton2";
            this.winButton2.Size = new System.Drawing.Size(17, 18);
            this.winButton2.TabIndex = 1;
            // 
            // lblOn
            // 
            this.lblOn.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.lblOn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.lblOn.Location = new System.Drawing.Point(200, 35);
            this.lblOn.Name = "lblOn";
            this.lblOn.Size = new System.Drawing.Size(31, 13);
            this.lblOn.TabIndex = 7;
            this.lblOn.Text = "lblOn";
            // 
            // lblAt
            // 
            this.lblAt.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.lblAt, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.lblAt.Location = new System.Drawing.Point(406, 35);
            this.lblAt.Name = "lblAt";
            this.lblAt.Size = new System.Drawing.Size(27, 13);
            this.lblAt.TabIndex = 8;
            this.lblAt.Text = "lblAt";
            // 
            // timeAt
            // 
            this.timeAt.AutoSize = true;
            this.timeAt.BackColor = System.Drawing.Color.White;
            this.gridBagLayout.SetConstraints(this.timeAt, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(6, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.timeAt.Location = new System.Drawing.Point(438, 32);
            this.gridBagLayout.SetMinimumSize(this.timeAt, new System.Drawing.Size(65, 19));
            this.timeAt.Name = "timeAt";
            this.gridBagLayout.SetPreferredSize(this.timeAt, new System.Drawing.Size(65, 19));
            this.timeAt.ShowSeconds = false;
            this.timeAt.Size = new System.Drawing.Size(65, 19);
            this.timeAt.TabIndex = 3;
            this.timeAt.Value = new System.DateTime(2006, 8, 21, 0, 0, 0, 0);
            this.timeAt.OnValueChanged += new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl.ValueChangedEventHandler(this.timeAt_OnValueChanged);
            // 
            // lblNextBackupValue
            // 
            this.lblNextBackupValue.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.lblNextBackupValue, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 6, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 10), 0, 0, false));
            this.lblNextBackupValue.Location = new System.Drawing.Point(115, 62);
            this.lblNextBackupValue.Name = "lblNextBackupValue";
            this.lblNextBackupValue.Size = new System.Drawing.Size(103, 13);
            this.lblNextBackupValue.TabIndex = 10;
            this.lblNextBackupValue.Text = "lblNextBackupValue";
            // 
            // txtPackupPath
            // 
            this.gridBagLayout.SetConstraints(this.txtPackupPath, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 6, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.txtPackupPath.DropDownButton = null;
            this.txtPackupPath.Location = new System.Drawing.Point(115, 86);
            this.gridBagLayout.SetMinimumSize(this.txtPackupPath, new System.Drawing.Size(216, 20));
            this.txtPackupPath.Name = "txtPackupPath";
            this.gridBagLayout.SetPreferredSize(this.txtPackupPath, new System.Drawing.Size(216, 20));
            this.txtPackupPath.Size = new System.Drawing.Size(328, 20);
            this.txtPackupPath.TabIndex = 4;
            // 
            // txtPackupPath.TextBoxArea
            // 
            this.txtPackupPath.TextBoxArea.Name = "";
            this.txtPackupPath.TextBoxArea.TabIndex = 0;
            this.txtPackupPath.TextBoxArea.TextChanged += new System.EventHandler(this.txtPackupPath_TextBoxArea_TextChanged);
            this.txtPackupPath.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // pnlPlaceholderBottom
            // 
            this.gridBagLayout.SetConstraints(this.pnlPlaceholderBottom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlPlaceholderBottom.Location = new System.Drawing.Point(0, 0);
            this.gridBagLayout.SetMinimumSize(this.pnlPlaceholderBottom, new System.Drawing.Size(48, 16));
            this.pnlPlaceholderBottom.Name = "pnlPlaceholderBottom";
            this.gridBagLayout.SetPreferredSize(this.pnlPlaceholderBottom, new System.Drawing.Size(48, 16));
            this.pnlPlaceholderBottom.Size = new System.Drawing.Size(0, 0);
            this.pnlPlaceholderBottom.TabIndex = 12;
            // 
            // btnOK
            // 
            this.btnOK.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.btnOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 6, 6, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 5, 0), 0, 0, false));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.HGap = 15;
            this.btnOK.Location = new System.Drawing.Point(376, 250);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(67, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "btnOK";
            this.btnOK.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(7, 6, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.HGap = 15;
            this.btnCancel.Location = new System.Drawing.Point(451, 250);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "btnCancel";
            this.btnCancel.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // btnBrowse
            // 
            this.btnBrowse.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.btnBrowse, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(7, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnBrowse.HGap = 15;
            this.btnBrowse.Location = new System.Drawing.Point(448, 85);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(91, 23);
            this.btnBrowse.TabIndex = 5;
            this.btnBrowse.Text = "btnBrowse";
            this.btnBrowse.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // _hlpPictureBox
            // 
            this.gridBagLayout.SetConstraints(this._hlpPictureBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._hlpPictureBox.Disable = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Disable")));
            this._hlpPictureBox.HelpTopic = "HelpTopics_General_Base";
            this._hlpPictureBox.Location = new System.Drawing.Point(15, 245);
            this._hlpPictureBox.MouseOver = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.MouseOver")));
            this._hlpPictureBox.Name = "_hlpPictureBox";
            this._hlpPictureBox.Normal = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Normal")));
            this._hlpPictureBox.Pressed = false;
            this._hlpPictureBox.Selected = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Selected")));
            this._hlpPictureBox.Size = new System.Drawing.Size(23, 23);
            this._hlpPictureBox.TabIndex = 8;
            this._hlpPictureBox.TabStop = false;
            // 
            // _passwordConfirmationControl
            // 
            this._passwordConfirmationControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.gridBagLayout.SetConstraints(this._passwordConfirmationControl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 8, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._passwordConfirmationControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this._passwordConfirmationControl.Location = new System.Drawing.Point(15, 108);
            this.gridBagLayout.SetMinimumSize(this._passwordConfirmationControl, new System.Drawing.Size(524, 132));
            this._passwordConfirmationControl.Name = "_passwordConfirmationControl";
            this.gridBagLayout.SetPreferredSize(this._passwordConfirmationControl, new System.Drawing.Size(524, 132));
            this._passwordConfirmationControl.ShowButtons = true;
            this._passwordConfirmationControl.ShowPolicyDescription = false;
            this._passwordConfirmationControl.Size = new System.Drawing.Size(524, 132);
            this._passwordConfirmationControl.TabIndex = 13;
            // 
            // ScheduledBackupConfigurationDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(554, 282);
            this.Controls.Add(this._passwordConfirmationControl);
            this.Controls.Add(this.txtPackupPath);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblNextBackupValue);
            this.Controls.Add(this.lblAt);
            this.Controls.Add(this.lblOn);
            this.Controls.Add(this._hlpPictureBox);
            this.Controls.Add(this.pnlPlaceholderBottom);
            this.Controls.Add(this.timeAt);
            this.Controls.Add(this.cbDayOfMonth);
            this.Controls.Add(this.cbBackupType);
            this.Controls.Add(this.lblBackupPath);
            this.Controls.Add(this.lblNextBackup);
            this.Controls.Add(this.lblPerformBackups);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.cbDayOfWeek);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScheduledBackupConfigurationDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ScheduledBackupConfigurationDialog";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ScheduledBackupConfigurationDialog_Closing);
            this.Load += new System.EventHandler(this.ScheduledBackupConfigurationDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbBackupType.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbBackupType)).EndInit();
            this.cbBackupType.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbDayOfWeek.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDayOfWeek)).EndInit();
            this.cbDayOfWeek.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbDayOfMonth.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDayOfMonth)).EndInit();
            this.cbDayOfMonth.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtPackupPath)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Initializes the components
        /// </summary>
        private void Init()
        {
            // Turns on user painting with double buffering for the whole form; UpdateStyles
            // applies the new styles at once.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.UpdateStyles();

            // The placeholder panel in row 5 has vertical weight 1 and soaks up spare height;
            // zeroing its sizes drops the designer's 48 by 16 minimum, so it adds nothing to the
            // minimum layout that Load uses.
            this.gridBagLayout.SetMinimumSize( this.pnlPlaceholderBottom, new Size( 0, 0 ) );
            this.gridBagLayout.SetPreferredSize( this.pnlPlaceholderBottom, new Size( 0, 0 ) );

            this.gridBagLayout.SetMinimumSize( this.txtPackupPath, PathFieldSize );
            this.gridBagLayout.SetPreferredSize( this.txtPackupPath, PathFieldSize );

            // Layout stays suspended while texts change and items are filled, and
            // ResumeLayout(true) at the end runs a single pass.
            this.SuspendLayout();

            // The dialog type picks the title, the description and which stored XML string is
            // parsed; the value is cast to string, so the stored entry must be a string or null.
            if (this._dialogType == DialogTypes.ConfigBackup)
            {
                this.Text = LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_Config");
                this.lblDescription.Text = LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_lblDescription_Config");
                this._backupConfig = new ScheduledBackupConfiguration((string)this._dbAdminConfig["systemBackupConfig"]);
            }
            else
            {
                this.Text = LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_Logs");
                this.lblDescription.Text = LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_lblDescription_Logs");
                this._backupConfig = new ScheduledBackupConfiguration((string)this._dbAdminConfig["logsBackupConfig"]);
            }

            this._passwordConfirmationControl.TopLabel = LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_PasswordIsRequired");
            this.lblPerformBackups.Text = LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_lblPerformBackups");
            this.lblOn.Text = LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_lblOn");
            this.lblAt.Text = LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_lblAt");
            this.lblNextBackup.Text = LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_lblNextBackup");
            this.lblBackupPath.Text = LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_lblBackupPath");
            this.btnBrowse.Text = LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_btnBrowse");
            this.btnOK.Text = LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_btnOK");
            this.btnCancel.Text = LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_btnCancel");

            // Each item has two cells matching the "Value" (string) and "Tag" (int) columns
            // declared in InitializeComponent; BackupType casts Tag back, for example the Weekly
            // item's Tag is (int)ScheduleType.Weekly.
            this._cbItemDaily = new ComboBoxItem(new Object[] { ScheduledBackupConfigurationUtils.ToString(ScheduleType.Daily), (int)ScheduleType.Daily });
            this._cbItemWeekly = new ComboBoxItem(new Object[] { ScheduledBackupConfigurationUtils.ToString(ScheduleType.Weekly), (int)ScheduleType.Weekly });
            this._cbItemMonthly = new ComboBoxItem(new Object[] { ScheduledBackupConfigurationUtils.ToString(ScheduleType.Monthly), (int)ScheduleType.Monthly });

            this.cbBackupType.Items.Add(_cbItemDaily);
            this.cbBackupType.Items.Add(_cbItemWeekly);
            this.cbBackupType.Items.Add(_cbItemMonthly);

            // Tags use System.DayOfWeek numbering, Sunday 0 through Saturday 6, and the list is
            // added in that order with Sunday first.
            this._cbItemSunday = new ComboBoxItem(new Object[] { ScheduledBackupConfigurationUtils.ToString(DayOfWeek.Sunday), (int)DayOfWeek.Sunday });
            this._cbItemMonday = new ComboBoxItem(new Object[] { ScheduledBackupConfigurationUtils.ToString(DayOfWeek.Monday), (int)DayOfWeek.Monday });
            this._cbItemTuesday = new ComboBoxItem(new Object[] { ScheduledBackupConfigurationUtils.ToString(DayOfWeek.Tuesday), (int)DayOfWeek.Tuesday });
            this._cbItemWednesday = new ComboBoxItem(new Object[] { ScheduledBackupConfigurationUtils.ToString(DayOfWeek.Wednesday), (int)DayOfWeek.Wednesday });
            this._cbItemThursday = new ComboBoxItem(new Object[] { ScheduledBackupConfigurationUtils.ToString(DayOfWeek.Thursday), (int)DayOfWeek.Thursday });
            this._cbItemFriday = new ComboBoxItem(new Object[] { ScheduledBackupConfigurationUtils.ToString(DayOfWeek.Friday), (int)DayOfWeek.Friday });
            this._cbItemSaturday = new ComboBoxItem(new Object[] { ScheduledBackupConfigurationUtils.ToString(DayOfWeek.Saturday), (int)DayOfWeek.Saturday });

            this.cbDayOfWeek.Items.Add(_cbItemSunday);
            this.cbDayOfWeek.Items.Add(_cbItemMonday);
            this.cbDayOfWeek.Items.Add(_cbItemTuesday);
            this.cbDayOfWeek.Items.Add(_cbItemWednesday);
            this.cbDayOfWeek.Items.Add(_cbItemThursday);
            this.cbDayOfWeek.Items.Add(_cbItemFriday);
            this.cbDayOfWeek.Items.Add(_cbItemSaturday);

            // Days 1 through 31 are offered regardless of month; each item has one int cell
            // matching the single "Value" column, which is also the ValueMember that the
            // DayOfMonth setter matches against.
            for (int i = 1; i <= 31; i++)
            {
                this.cbDayOfMonth.Items.Add(new Object[] { i });
            }

            // The widest of the three auto-sized buttons is measured first, then AutoSize is
            // turned off so the widths can be forced equal; for example, widths 67, 88 and 91 all
            // become 91.
            int width = Math.Max(this.btnOK.Width, this.btnCancel.Width);
            width = Math.Max(width, this.btnBrowse.Width);
            this.btnOK.AutoSize = false;
            this.btnCancel.AutoSize = false;
            this.btnBrowse.AutoSize = false;
            this.btnOK.Width = width;
            this.btnCancel.Width = width;
            this.btnBrowse.Width = width;

            // Selecting the loaded schedule type goes through the same selection as a user pick,
            // and the type handler shows or hides lblOn and the day pickers; the reset of _dirty
            // below keeps these loaded values from counting as edits.
            this.BackupType = this._backupConfig.BackupType;
            this.DayOfWeek = this._backupConfig.DayOfWeek;
            this.DayOfMonth = this._backupConfig.DayOfMonth;
            this.timeAt.Value = this._backupConfig.TimeOfDay;
            // Shown using the default ToString of the stored value; nothing in this dialog
            // recomputes it when the schedule changes.
            this.lblNextBackupValue.Text = this._backupConfig.NextBackup.ToString();
            this.txtPackupPath.TextBoxArea.Text = this._backupConfig.BackupPath;
            // Overrides the designer's true, so the dialog's own OK and Cancel buttons drive
            // password validation through Closing instead.
            this._passwordConfirmationControl.ShowButtons = false;
            this._dirty = false;

            this.ResumeLayout(true);

        }

        #region Event Handlers

        private void cbBackupType_SelectedItemChanged(object sender, EventArgs e)
        {
            // Tag holds the schedule as int. Daily hides lblOn and both day pickers, Weekly shows
            // only the weekday picker, and Monthly shows only the day-of-month picker. A hidden
            // picker keeps its selection, and Closing still saves it.
            ScheduleType stype = (ScheduleType)cbBackupType.SelectedItem["Tag"];
            switch (stype)
            {
                case ScheduleType.Daily:
                    this.lblOn.Visible = false;
                    this.cbDayOfWeek.Visible = false;
                    this.cbDayOfMonth.Visible = false;
                    break;
                case ScheduleType.Weekly:
                    this.lblOn.Visible = true;
                    this.cbDayOfWeek.Visible = true;
                    this.cbDayOfMonth.Visible = false;
                    break;
                case ScheduleType.Monthly:
                    this.lblOn.Visible = true;
                    this.cbDayOfWeek.Visible = false;
                    this.cbDayOfMonth.Visible = true;
                    break;
            }
            this._dirty = true;
        }

        /// <summary>
        /// Weekday, day-of-month, time and path handlers only mark the dialog as edited; they do
        /// not validate.
        /// </summary>
        private void cbDayOfWeek_SelectedItemChanged(object sender, EventArgs e)
        {
            this._dirty = true;
        }

        private void cbDayOfMonth_SelectedItemChanged(object sender, EventArgs e)
        {
            this._dirty = true;
        }

        private void timeAt_OnValueChanged(object sender, EventArgs e)
        {
            this._dirty = true;
        }

        private void txtPackupPath_TextBoxArea_TextChanged(object sender, EventArgs e)
        {
            this._dirty = true;
        }

        private void ScheduledBackupConfigurationDialog_Closing(object sender, CancelEventArgs e)
        {

            // Only an OK result validates and saves; Cancel or closing the window any other way
            // writes nothing. Each failing check sets e.Cancel so the dialog stays open with the
            // user's input.
            if (this.DialogResult == DialogResult.OK)
            {
                // The password is checked first, because it is saved below as the backup file
                // password.
                if (!this._passwordConfirmationControl.ValidatePassword())
                {
                    e.Cancel = true;
                    return;
                }
                
                // A path of only whitespace counts as empty: an error box with the save-failure
                // caption is shown, and the close is cancelled.
                if(this.txtPackupPath.TextBoxArea.Text.Trim().Length == 0)
                {
                    MessageBoxUtils.ShowError(LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_EmptyFolder"),
                        LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_FailedSavingConfig_Caption"));
                    e.Cancel = true;
                    return;
                }

                string remotePath;
                    // The translated path, not the typed text, is used for every later step; when
                    // translation returns false, this method cancels the close without showing a
                    // message of its own.
                    if(!AdministrationUtils.TranslateUNCOfMappedDrivePath(this.txtPackupPath.TextBoxArea.Text, out remotePath))
                    {
                        e.Cancel = true; return;
                    }

                // Write access is checked against the translated path through the settings
                // manager.
                if (!AdministrationUtils.ValidateServerWriteAccess(_settingsManager, remotePath))
                {
                    e.Cancel = true; return;
                }

                    // Shows the translated path in the box; this raises the text-changed handler,
                    // which marks the dialog dirty.
                    this.txtPackupPath.TextBoxArea.Text = remotePath;
                /* Validation passed, everything is ok. Save configuration. */

                this._dbAdminConfig.AcquireModificationLock();

                // Values are read through the helper properties, so weekday and day-of-month are
                // stored even when the chosen schedule type hides their pickers.
                this._backupConfig.BackupType = this.BackupType;
                this._backupConfig.DayOfWeek = this.DayOfWeek;
                this._backupConfig.DayOfMonth = this.DayOfMonth;
                this._backupConfig.TimeOfDay = this.timeAt.Value;
                this._backupConfig.BackupPath = remotePath;
                this._backupConfig.FilePassword = this._passwordConfirmationControl.Password;

                // The whole object is re-serialized and its outer XML replaces the string under
                // the key that Init read for this dialog type.
                if (this._dialogType == DialogTypes.ConfigBackup)
                {
                    this._dbAdminConfig["systemBackupConfig"] = this._backupConfig.ToXml().OuterXml;
                }
                else
                {
                    this._dbAdminConfig["logsBackupConfig"] = this._backupConfig.ToXml().OuterXml;
                }

                this._dbAdminConfig.ReleaseModificationLock();
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The browser opens at the current path text, and the chosen folder goes through
            // GetUncOfMappedDrivePath before it is shown; Closing translates the path again on OK.
            FolderBrowserDialog browser = new FolderBrowserDialog();
            browser.Description = LocalizationUtils.GetString(this._resourceManager, "ScheduledBackupConfigurationDialog_SelectFolderDescription");
            browser.SelectedPath = this.txtPackupPath.TextBoxArea.Text;
            if (browser.ShowDialog((IWin32Window)this) == DialogResult.OK)
            {
                this.txtPackupPath.TextBoxArea.Text = Caltavex.Utils.WinOS.WinEnvUtils.GetUncOfMappedDrivePath(browser.SelectedPath);
            }
		}

		private void ScheduledBackupConfigurationDialog_Load(object sender, EventArgs e)
		{
			// Sizes the client area to the layout's minimum plus margins; with the 15-pixel
			// margins, a 524 by 240 minimum gives 554 by 270.
			Size size = this.gridBagLayout.MinimumLayoutSize();
			this.ClientSize = new Size(size.Width + this.gridBagLayout.HorzFarMargin + this.gridBagLayout.HorzNearMargin
				, size.Height + this.gridBagLayout.TopMargin + this.gridBagLayout.BottomMargin);

		}
        #endregion Event Handlers

        #region "*Helpers"
        /// <summary>
        /// The getter casts the selected item's Tag back to ScheduleType and needs an item
        /// selected; the setter selects one of the three stored items by reference and leaves the
        /// selection unchanged for any other value.
        /// </summary>
        private ScheduleType BackupType
        {
            get { return (ScheduleType)this.cbBackupType.SelectedItem["Tag"]; }
            set
            {
                switch (value)
                {
                    case ScheduleType.Daily:
                        this.cbBackupType.SelectedItem = this._cbItemDaily;
                        break;

                    case ScheduleType.Weekly:
                        this.cbBackupType.SelectedItem = this._cbItemWeekly;
                        break;

                    case ScheduleType.Monthly:
                        this.cbBackupType.SelectedItem = this._cbItemMonthly;
                        break;
                }
            }
        }
        /// <summary>
        /// Same pattern as BackupType over the seven stored weekday items, which cover every
        /// System.DayOfWeek value.
        /// </summary>
        private DayOfWeek DayOfWeek
        {
            get { return (DayOfWeek)this.cbDayOfWeek.SelectedItem["Tag"]; }
            set
            {
                switch (value)
                {
                    case DayOfWeek.Sunday:
                        this.cbDayOfWeek.SelectedItem = this._cbItemSunday;
                        break;

                    case DayOfWeek.Monday:
                        this.cbDayOfWeek.SelectedItem = this._cbItemMonday;
                        break;

                    case DayOfWeek.Tuesday:
                        this.cbDayOfWeek.SelectedItem = this._cbItemTuesday;
                        break;

                    case DayOfWeek.Wednesday:
                        this.cbDayOfWeek.SelectedItem = this._cbItemWednesday;
                        break;

                    case DayOfWeek.Thursday:
                        this.cbDayOfWeek.SelectedItem = this._cbItemThursday;
                        break;

                    case DayOfWeek.Friday:
                        this.cbDayOfWeek.SelectedItem = this._cbItemFriday;
                        break;

                    case DayOfWeek.Saturday:
                        this.cbDayOfWeek.SelectedItem = this._cbItemSaturday;
                        break;
                }
            }
        }
        /// <summary>
        /// The getter reads the int in the selected item's "Value" cell; the setter selects through
        /// SelectedValue against ValueMember "Value", so a number outside 1 to 31 has no item to
        /// match.
        /// </summary>
        private int DayOfMonth
        {
            get { return (int)this.cbDayOfMonth.SelectedItem["Value"]; }
            set { this.cbDayOfMonth.SelectedValue = value; }
        }
        #endregion

        #endregion

        #region Strings

        /// <summary>
        /// Each constant's value is identical to its own name.
        /// </summary>
        private abstract class Strings
        {
            public const string ScheduledBackupConfigurationDialog_PasswordIsRequired = "ScheduledBackupConfigurationDialog_PasswordIsRequired";

            public const string ScheduledBackupConfigurationDialog_Config = "ScheduledBackupConfigurationDialog_Config";
            public const string ScheduledBackupConfigurationDialog_Logs = "ScheduledBackupConfigurationDialog_Logs";
            public const string ScheduledBackupConfigurationDialog_lblDescription_Config = "ScheduledBackupConfigurationDialog_lblDescription_Config";
            public const string ScheduledBackupConfigurationDialog_lblDescription_Logs = "ScheduledBackupConfigurationDialog_lblDescription_Logs";
            public const string ScheduledBackupConfigurationDialog_lblPerformBackups = "ScheduledBackupConfigurationDialog_lblPerformBackups";
            public const string ScheduledBackupConfigurationDialog_lblOn = "ScheduledBackupConfigurationDialog_lblOn";
            public const string ScheduledBackupConfigurationDialog_lblAt = "ScheduledBackupConfigurationDialog_lblAt";
            public const string ScheduledBackupConfigurationDialog_lblNextBackup = "ScheduledBackupConfigurationDialog_lblNextBackup";
            public const string ScheduledBackupConfigurationDialog_lblBackupPath = "ScheduledBackupConfigurationDialog_lblBackupPath";
            public const string ScheduledBackupConfigurationDialog_btnOK = "ScheduledBackupConfigurationDialog_btnOK";
            public const string ScheduledBackupConfigurationDialog_btnCancel = "ScheduledBackupConfigurationDialog_btnCancel";
            public const string ScheduledBackupConfigurationDialog_btnBrowse = "ScheduledBackupConfigurationDialog_btnBrowse";
            public const string ScheduledBackupConfigurationDialog_FailedSavingConfig_Caption = "ScheduledBackupConfigurationDialog_FailedSavingConfig_Caption";
            public const string ScheduledBackupConfigurationDialog_SelectFolderDescription = "ScheduledBackupConfigurationDialog_SelectFolderDescription";
            public const string ScheduledBackupConfigurationDialog_EmptyFolder = "ScheduledBackupConfigurationDialog_EmptyFolder";
            public const string ScheduledBackupConfigurationDialog_FolderDoesNotExist = "ScheduledBackupConfigurationDialog_FolderDoesNotExist";


        }
        #endregion
    }
}
