/*
 * Shows the database maintenance settings on one administration page and lets the user change
 * them. The page lists the database server, each log type's actual and required days, a depth
 * warning, and the system and logs backup schedules. The constructor builds and localizes the
 * controls, but no values appear until Init receives the settings manager and the two
 * configurations and fills every label through UpdateConfigValues. The configure and change
 * buttons open dialogs that get the same configuration objects, and after OK the labels are
 * re-read and the dirty flag may be raised. CommitChanges then writes the two check boxes and the
 * shadowing XML back, each under its configuration's modification lock.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using System.Security.Cryptography;

using Xceed.UI;
using Xceed.Grid;
using Xceed.Editors;

using Caltavex.Common.Events;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.DB;
using Caltavex.Utils.Xml;
using Caltavex.Utils.DependencyInjection;
using Caltavex.UI.Common;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Services;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.Protector.Admin.App.UI.Controls;




namespace Caltavex.Protector.Admin.App.UI.Administration
{
	/// <summary>
	/// Administration panel for database maintenance and backups.
	/// </summary>
	public class PanelMaintenance : UserControl, IAdministrationPanel
	{
		#region  Fields

		#region SYNCFUSION

		/// <summary>
		/// Lays out the panel itself in rows: 0 holds the general group, 1 the maintenance group, 3
		/// the system backup group, 4 the logs backup group and 5 the placeholder panel. Row 2 is
		/// left empty.
		/// </summary>
		Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutMain;
		
		Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutKeysBackup;
		/// <summary>
		/// Lays out gbMaintenance in columns: 0 holds the row names, 1 the actual values, 2 the
		/// required values, 3 the warning icon and 4 the warning text. The icon and text span rows
		/// 2 to 7, and row 9 holds the configuration panel across all five columns.
		/// </summary>
		Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutMaintenance;
		Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutSystemBackup;
		Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutLogsBackup;

		GroupBox                gbSystemBackup;
		GroupBox                gbLogsBackup;
		GroupBox                gbMaintenance;
		LayoutXPButton               btnSystemBackupChange;
		LayoutXPButton               btnSystemBackupNow;
		LayoutXPButton               btnLogsBackupNow;
		LayoutXPButton               btnLogsBackupChange;
		LayoutXPButton               btnMaintenanceConfigure;
		LayoutCheckBox              chkLogsBackupSchedule;
		LayoutCheckBox              chkSystemBackupSchedule;
		AutoSizeLabel              lblMaintenanceDescription;
		/// <summary>
		/// Shown or hidden, and given its text, only by UpdateWarning_, together with picWarning.
		/// </summary>
		AutoSizeLabel              lblWarning;
		AutoSizeLabel              lblSystemBackupInfo;
		AutoSizeLabel              lblLogsBackupInfo;
		LayoutLabel                 lblActual;
		LayoutLabel                 lblRequired;
		LayoutLabel                 lblDataLogs;
		LayoutLabel                 lblServerLogs;
		LayoutLabel                 lblConfigureMaintenanceDescription;
		/// <summary>
		/// Shows the system backup schedule formatted from the "systemBackupConfig" setting, and is
		/// enabled only while its check box is checked.
		/// </summary>
		LayoutLabel                 lblSystemBackupValue;
		LayoutLabel                 lblLogsBackupValue;
		LayoutLabel                 lblDataLogsActual;
		LayoutLabel                 lblServerLogsActual;
		LayoutLabel                 lblDataLogsRequired;
		LayoutLabel                 lblServerLogsRequired;
		PictureBox              picWarning;
		/// <summary>
		/// Empty panel in the last row of the main layout with vertical weight 1, so any extra
		/// height goes to it and the groups above stay packed at the top.
		/// </summary>
		Panel                   pnlPlaceholder;
		#endregion

		#endregion

		/// <summary>
		/// Fetched from the service registry in the constructor, and passed only to the maintenance
		/// settings dialog.
		/// </summary>
		ILicensingInfo licensingInfo_;
		IContainer components;
		ResourceManager resourceManager_;
		/// <summary>
		/// This field and the two configuration fields below stay null until Init assigns them.
		/// Every method that reads them therefore needs Init to have run.
		/// </summary>
		ISettingsManager settingsManager_ = null;
		/// <summary>
		/// Holds the backup enable flags, the per-log actual and maximum day counts, the shadow
		/// actual days and the two backup schedule strings.
		/// </summary>
		IConfiguration dbAdminConfig_ = null;
		/// <summary>
		/// Holds the shadowing XML and the repository sizes, the unreachable repositories and the
		/// time the sizes were last updated, all read by the repositories dialog.
		/// </summary>
		IConfiguration configuration_ = null;
		/// <summary>
		/// Working copy of the shadowing settings. The repositories dialog replaces it on OK, the
		/// maintenance dialog receives it, and CommitChanges serializes it back to configuration_.
		/// </summary>
		FileShadowingConfiguration fileShadowingConfiguration_ = null;

		private GroupBox gbGeneral;

		Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagGeneral;
		private LayoutLabel lblDBServer;
		private LayoutLabel lblProvider;
		/// <summary>
		/// Sits in column 2 of the general group with horizontal weight 1, so it takes the spare
		/// width and keeps the server labels at the left.
		/// </summary>
		private Panel phH;
		/// <summary>
		/// Sits in row 1 of the general group with vertical weight 1, so it takes the spare height
		/// below the server labels.
		/// </summary>
		private Panel phV;
		private LayoutLabel lblShadow;
		private LayoutLabel lblShadowActual;
		private LayoutLabel lblShadowRequired;
		private LayoutXPButton btnRepositoriesConfigure;
		private AutoHeightLabel lblConfigureRepositoriesDescription;
		private LayoutPanel pnlMaintenanceConfiguration;
		Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
		/// <summary>
		/// Lays out pnlMaintenanceConfiguration in two rows, each a description label at column 0
		/// and its configure button at column 2.
		/// </summary>
		Syncfusion.Windows.Forms.Tools.GridBagLayout configGridBagLayout;
		private Panel pnlConfigPH;
		private Panel panel1;
		private LayoutLabel lblDeviceLogs;
		private LayoutLabel lblAdminLogsRequired;
		private LayoutLabel lblAdminLogsActual;
		private LayoutLabel lblAdminLogs;
		private LayoutLabel lblDeviceLogsRequired;
		private LayoutLabel lblDeviceLogsActual;
		private LayoutLabel lblHDELogsActual;
		private LayoutLabel lblHDELogs;
		private LayoutLabel lblHDELogsRequired;

		/// <summary>
		/// Set by Init from the database info. It picks the internal or external text, hides the
		/// logs backup group when true, and is passed inverted to the maintenance dialog.
		/// </summary>
		bool				externalDB_;
		#region  Construction and Initialization

		/// <summary>
		/// Builds the controls but shows no data. Init must be called before the labels hold values
		/// or any button is used.
		/// </summary>
		public PanelMaintenance()
		{
			// NOTE: Necessary to redraw the control when control width decreases
			SetStyle(ControlStyles.UserPaint|ControlStyles.AllPaintingInWmPaint|ControlStyles.DoubleBuffer, true);
			UpdateStyles();
			InitializeComponent();

			// If this changes the font, OnFontChanged runs and rebuilds the underlined font of the
			// two column headers.
			this.Font = LocalizationUtils.NormalFont;

			chkLogsBackupSchedule.AutoSize = true;
			// Copies the panel's back color to the four labels that the designer gives an explicit
			// color.
			SetBackColor();

			// Opened before Localize_, which reads every string through it.
			resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");

			// The registry is looked up by its component name. The licensing service it returns
			// must be available before the maintenance dialog opens.
			IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
			licensingInfo_ = serviceRegistry.GetService<ILicensingInfo>();

			// Runs last, so the button texts are in place before Localize_ measures the auto-sized
			// button widths.
			Localize_();
		}

		#endregion
		/// <summary>
		/// Set to true by the check box handlers, by the repositories dialog and by the other
		/// dialogs when they report changes. It is cleared only at the end of Init, and
		/// CommitChanges leaves it as it is.
		/// </summary>
		bool dirty_ = false;

		public bool Dirty { get { return dirty_; } private set { dirty_ = value; } }

		/// <summary>
		/// Copied from the repositories dialog on each OK. A later OK that reports false therefore
		/// replaces an earlier true.
		/// </summary>
		public bool PublishAllNeeded { get; set; }

		/// <summary>
		/// Writes each setting while holding its config's modification lock. Init must have run
		/// first. The shadowing configuration is stored back in its XML string form.
		/// </summary>
		public void CommitChanges()
		{
			// Commit tab changes
			dbAdminConfig_.AcquireModificationLock();
			// Stored as boxed bools, the same form Init unboxes when it reads these settings back.
			dbAdminConfig_["enableSystemBackup"] = chkSystemBackupSchedule.Checked;
			dbAdminConfig_["enableLogsBackup"]      = chkLogsBackupSchedule.Checked;
			dbAdminConfig_.ReleaseModificationLock();

			configuration_.AcquireModificationLock();
			// Written under the same key Init reads, so a later Init rebuilds the same shadowing
			// configuration from this text.
			configuration_["fileShadowingConfigXml"] = fileShadowingConfiguration_.ToString();
			configuration_.ReleaseModificationLock();
		}

		/// <summary>
		/// This panel never asks for a restart.
		/// </summary>
		public void PostCommitChanges(out bool restartNeeded)
		{
			restartNeeded = false;
		}

		public AdministrationSettingsPages PageId
		{
			get
			{
				// Identifies this panel as the maintenance page among the administration settings
				// pages.
				return AdministrationSettingsPages.Maintenance;
			}
		}

		/// <summary>
		/// Accepts every state and produces no errors.
		/// </summary>
		public bool Validate(out bool showErrors, out System.Collections.Generic.ICollection<string> validationErrorStrings)
		{
			showErrors = true;
			validationErrorStrings = new System.Collections.Generic.List<string>();
			return true;
		}

		#region  Localization

		private void Localize_()
		{
			gbSystemBackup.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_gbSystemBackup);
			gbLogsBackup.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_gbLogsBackup);
			gbMaintenance.Text          = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_gbMaintenance);
			gbGeneral.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_gbGeneral);
			btnSystemBackupChange.Text  = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_btnSystemBackupChange);
			btnSystemBackupNow.Text     = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_btnSystemBackupNow);
			// Both "now" buttons read the system backup key, so they show the same text.
			btnLogsBackupNow.Text     = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_btnSystemBackupNow);
			btnLogsBackupChange.Text  = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_btnLogsBackupChange);
			btnMaintenanceConfigure.Text= LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_btnMaintenanceConfigure);
			btnRepositoriesConfigure.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_btnRepositoriesConfigure);
			
			chkLogsBackupSchedule.Text  = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_chkLogsBackupSchedule);
			chkSystemBackupSchedule.Text= LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_chkSystemBackupSchedule);

			lblMaintenanceDescription.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_lblMaintenanceDescription);
			lblSystemBackupInfo.Text    = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_lblSystemBackupInfo);
			lblLogsBackupInfo.Text    = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_lblLogsBackupInfo);

			// Maintenance table header
			lblActual.Text      = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_lblActual);
			lblRequired.Text    = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_lblRequired);
			lblDBServer.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_lblDBServer);

			// Maintenance table labels
			lblDataLogs.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_lblDataLogs);
			lblDeviceLogs.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_lblDeviceLogs);
			lblHDELogs.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_lblHDELogs);
			lblAdminLogs.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_lblAdminLogs);
			lblServerLogs.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_lblServerLogs);
			lblShadow.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_lblShadow);

			//Maintnance remote configuration

			lblConfigureMaintenanceDescription.Text= LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_lblConfigureMaintenanceDescription);
			lblConfigureRepositoriesDescription.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_lblConfigureRepositoriesDescription);


			// Worked example with the designer widths 153, 171, 139 and 157: maxWidth ends at 171
			// and all four backup buttons get 171. The localized text can give other widths, but
			// the largest always wins.
			int maxWidth = 0;

			// Widths are read while the buttons are still auto-sized to their localized text.
			// AutoSize is then turned off so the shared width assigned below is kept rather than
			// recomputed from the text.
			maxWidth = Math.Max(maxWidth, btnSystemBackupNow.Width);
			maxWidth = Math.Max(maxWidth, btnSystemBackupChange.Width);
			maxWidth = Math.Max(maxWidth, btnLogsBackupNow.Width);
			maxWidth = Math.Max(maxWidth, btnLogsBackupChange.Width);

			btnMaintenanceConfigure.AutoSize = false;
			btnRepositoriesConfigure.AutoSize = false;
			btnSystemBackupNow.AutoSize = false;
			btnSystemBackupChange.AutoSize = false;
			btnLogsBackupNow.AutoSize = false;
			btnLogsBackupChange.AutoSize = false;

			btnSystemBackupNow.Width = maxWidth;
			btnSystemBackupChange.Width = maxWidth;
			btnLogsBackupNow.Width = maxWidth;
			btnLogsBackupChange.Width = maxWidth;

			// The two configure buttons form a second group, sized to the wider of the two,
			// independently of the backup buttons.
			maxWidth = 0;
			// With the designer widths 170 and 168, both configure buttons become 170.
			maxWidth = Math.Max(maxWidth, btnMaintenanceConfigure.Width);
			maxWidth = Math.Max(maxWidth, btnRepositoriesConfigure.Width);

			btnMaintenanceConfigure.Width = maxWidth;
			btnRepositoriesConfigure.Width = maxWidth;
		}
		#endregion

		/// <summary>
		/// Throws ArgumentNullException for any null argument. Must run before CommitChanges, the
		/// refresh and the dialogs, because all of them use the fields set here.
		/// </summary>
		public void Init(ISettingsManager settingMgr, IConfiguration dbAdminConfig, IConfiguration configuration)
		{
			if (settingMgr == null)
			{
				throw new ArgumentNullException("settingMgr");
			}
			if (dbAdminConfig == null)
			{
				throw new ArgumentNullException("dbAdminConfig");
			}
			if (configuration == null)
			{
				throw new ArgumentNullException("configuration");
			}

			settingsManager_ = settingMgr;
			dbAdminConfig_ = dbAdminConfig;
			configuration_ = configuration;

			// Built from the XML string under "fileShadowingConfigXml". The "as string" cast
			// passes null when the value is not a string.
			fileShadowingConfiguration_ = new FileShadowingConfiguration(configuration_["fileShadowingConfigXml"] as string);

			// The settings manager's database info XML is parsed, and its root element goes to
			// DBInfo. The External flag read from it drives the provider text, the logs group
			// visibility and the maintenance dialog.
			DBInfo dbInfo = new DBInfo(XmlUtils.LoadXml(settingsManager_.DBInfo, false).DocumentElement);
			externalDB_ = dbInfo.External;

			// Layout is suspended while labels and visibility change, and it is performed once at
			// the end.
			this.SuspendLayout();
			string strInternalDB = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_InternalDB);
			string strExternalDB = LocalizationUtils.GetString(resourceManager_, Strings.PanelMaintenance_ExternalDB);
			// Reads as the internal or external label, a dash, the host, then the provider in
			// parentheses.
			lblProvider.Text = string.Format("{0} - {1} ({2})", ((externalDB_)?strExternalDB:strInternalDB), dbInfo.DBHost, dbInfo.DBProvider.ToString());

			// Fills the labels before the check boxes are set. It reads through the config fields,
			// so they must already be assigned above.
			UpdateConfigValues();
			// Both settings must hold boxed bools, because the casts throw on anything else.
			chkSystemBackupSchedule.Checked = ((bool)dbAdminConfig_["enableSystemBackup"]);
			chkLogsBackupSchedule.Checked   = ((bool)dbAdminConfig_["enableLogsBackup"]);

			// Called directly rather than through CheckedChanged, so the enabled state is set
			// whether or not the assignments above raised the event.
			UpdateSystemBackupScheduleControls();
			UpdateLogsBackupScheduleControls();

			// The logs backup group is shown only for the internal database.
			gbLogsBackup.Visible = !externalDB_;

			// Passing true lays out the panel once, with all the label and visibility changes made
			// above.
			this.ResumeLayout(true);
			// Setting the check boxes above raises CheckedChanged, which marks the panel dirty.
			// This resets the flag so a freshly loaded panel has no pending changes.
			Dirty = false;
		}

		#region IAdministrationPanel Members

		public string HelpTopic
		{
			get
			{
				// Help topic for the maintenance page, as opposed to the two scheduled backup
				// topics the change dialogs use.
				return HelpTopics.CommonAppControls.Administration.MaintenancePanel;
			}
		}

		#endregion

		#region  Auxiliary Functions

		/// <summary>
		/// Re-reads every displayed value from the configurations and ends by re-evaluating the
		/// warning. Init calls it, and so does each dialog after OK, so that edits made through the
		/// shared configuration objects appear at once.
		/// </summary>
		void UpdateConfigValues()
		{
			Int32 age;
			Int32 max;

			// Each of these settings must hold a boxed Int32. The unboxing casts throw on null or
			// any other type.
			age = (Int32)dbAdminConfig_["dataLogsActualDaysInt32"];
			max = (Int32)dbAdminConfig_["dataLogsMaxDays"];
			// Shows the smaller of the actual age and the configured maximum, so the actual column
			// never exceeds the required one. Age 45 with max 30 shows 30; age 10 with max 30
			// shows 10. The same rule repeats for each log type below.
			lblDataLogsActual.Text = (max < age ? max.ToString() : age.ToString());

			age = (Int32)dbAdminConfig_["deviceLogsActualDaysInt32"];
			max = (Int32)dbAdminConfig_["deviceLogsMaxDays"];
			lblDeviceLogsActual.Text = (max < age ? max.ToString() : age.ToString());

			age = (Int32)dbAdminConfig_["hDELogsActualDaysInt32"];
			max = (Int32)dbAdminConfig_["hDELogsMaxDays"];
			lblHDELogsActual.Text = (max < age ? max.ToString() : age.ToString());

			age = (Int32)dbAdminConfig_["adminLogsActualDaysInt32"];
			max = (Int32)dbAdminConfig_["adminLogsMaxDays"];
			lblAdminLogsActual.Text = (max < age ? max.ToString() : age.ToString());

			age = (Int32)dbAdminConfig_["serverLogsActualDaysInt32"];
			max = (Int32)dbAdminConfig_["serverLogsMaxDays"];
			lblServerLogsActual.Text = (max < age ? max.ToString() : age.ToString());

			// The required column prints each stored maximum directly. With age 45 and maximum 30
			// the row shows 30 and 30.
			lblDataLogsRequired.Text = dbAdminConfig_["dataLogsMaxDays"].ToString();
			lblDeviceLogsRequired.Text = dbAdminConfig_["deviceLogsMaxDays"].ToString();
			lblHDELogsRequired.Text = dbAdminConfig_["hDELogsMaxDays"].ToString();
			lblAdminLogsRequired.Text = dbAdminConfig_["adminLogsMaxDays"].ToString();
			lblServerLogsRequired.Text = dbAdminConfig_["serverLogsMaxDays"].ToString();
			// Unlike the log rows, the shadow actual value is shown as stored, not capped by the
			// required value.
			lblShadowActual.Text = dbAdminConfig_["shadowsActualDaysInt32"].ToString();
			// Depth is held in minutes and shown in whole days. The int cast drops the fraction,
			// so 43200 minutes shows 30 and 2000 minutes shows 1.
			lblShadowRequired.Text = Convert.ToString((int)TimingUtils.ConvertTimeUnits((double)fileShadowingConfiguration_.Depth, TimeUnits.Minute, TimeUnits.Day));

			// Each schedule is stored as a string, parsed into a ScheduledBackupConfiguration and
			// formatted back for display. Both settings must be non-null, because ToString is
			// called on them.
			ScheduledBackupConfiguration configBackupSchedule = new ScheduledBackupConfiguration(dbAdminConfig_["systemBackupConfig"].ToString());
			lblSystemBackupValue.Text = ScheduledBackupConfigurationUtils.ToString(configBackupSchedule);
			configBackupSchedule = new ScheduledBackupConfiguration(dbAdminConfig_["logsBackupConfig"].ToString());
			lblLogsBackupValue.Text = ScheduledBackupConfigurationUtils.ToString(configBackupSchedule);
			
			UpdateWarning_();
		}

		/// <summary>
		/// Asks the depth validator whether the configured depths are truncated, and shows the icon
		/// and text only when they are.
		/// </summary>
		void UpdateWarning_()
		{
			// Built fresh on every refresh so the check uses the current configs and the current
			// repository count.
			DatabaseDepthValidator databaseDepthValidator = new DatabaseDepthValidator(dbAdminConfig_, configuration_, settingsManager_.DBInfo);
			string warning;
			// The warning text comes back through the out parameter. When nothing is truncated the
			// earlier text stays in the label but hidden.
			bool truncated = databaseDepthValidator.IsTruncated(out warning, fileShadowingConfiguration_.GetRepositoryCount());
			picWarning.Visible = truncated;
			lblWarning.Visible = truncated;
			if (truncated)
				lblWarning.Text = warning;

			// Showing or hiding the warning and changing its text alter the rows it spans, so the
			// group is laid out again.
			gridBagLayoutMaintenance.LayoutContainer();
		}
		#endregion

		/// <summary>
		/// The container disposes the layout components that the designer created with
		/// this.components.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PanelMaintenance));
			this.gridBagLayoutMain = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gbMaintenance = new System.Windows.Forms.GroupBox();
			this.lblHDELogsRequired = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblHDELogsActual = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblHDELogs = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblAdminLogsRequired = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblAdminLogsActual = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblAdminLogs = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblDeviceLogsRequired = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblDeviceLogsActual = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblDeviceLogs = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.pnlMaintenanceConfiguration = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pnlConfigPH = new System.Windows.Forms.Panel();
			this.lblConfigureMaintenanceDescription = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.btnMaintenanceConfigure = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.lblConfigureRepositoriesDescription = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
			this.btnRepositoriesConfigure = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.lblShadowRequired = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblShadowActual = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblShadow = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblServerLogsRequired = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblDataLogsRequired = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblServerLogsActual = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblDataLogsActual = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblWarning = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.picWarning = new System.Windows.Forms.PictureBox();
			this.lblServerLogs = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblDataLogs = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblRequired = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblActual = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblMaintenanceDescription = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.gbSystemBackup = new System.Windows.Forms.GroupBox();
			this.btnSystemBackupNow = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnSystemBackupChange = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.lblSystemBackupValue = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.chkSystemBackupSchedule = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
			this.lblSystemBackupInfo = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.gbLogsBackup = new System.Windows.Forms.GroupBox();
			this.btnLogsBackupNow = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnLogsBackupChange = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.lblLogsBackupValue = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.chkLogsBackupSchedule = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
			this.lblLogsBackupInfo = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.pnlPlaceholder = new System.Windows.Forms.Panel();
			this.gbGeneral = new System.Windows.Forms.GroupBox();
			this.phV = new System.Windows.Forms.Panel();
			this.phH = new System.Windows.Forms.Panel();
			this.lblDBServer = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblProvider = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.gridBagLayoutKeysBackup = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gridBagLayoutMaintenance = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gridBagLayoutSystemBackup = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gridBagLayoutLogsBackup = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gridBagGeneral = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.configGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain)).BeginInit();
			this.gbMaintenance.SuspendLayout();
			this.pnlMaintenanceConfiguration.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picWarning)).BeginInit();
			this.gbSystemBackup.SuspendLayout();
			this.gbLogsBackup.SuspendLayout();
			this.gbGeneral.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutKeysBackup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMaintenance)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutSystemBackup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutLogsBackup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagGeneral)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.configGridBagLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// gridBagLayoutMain
			// 
			this.gridBagLayoutMain.BottomMargin = 10;
			this.gridBagLayoutMain.ContainerControl = this;
			this.gridBagLayoutMain.HorzFarMargin = 10;
			this.gridBagLayoutMain.HorzNearMargin = 10;
			this.gridBagLayoutMain.TopMargin = 5;
			// 
			// gbMaintenance
			// 
			this.gridBagLayoutMain.SetConstraints(this.gbMaintenance, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
			this.gbMaintenance.Controls.Add(this.lblHDELogsRequired);
			this.gbMaintenance.Controls.Add(this.lblHDELogsActual);
			this.gbMaintenance.Controls.Add(this.lblHDELogs);
			this.gbMaintenance.Controls.Add(this.lblAdminLogsRequired);
			this.gbMaintenance.Controls.Add(this.lblAdminLogsActual);
			this.gbMaintenance.Controls.Add(this.lblAdminLogs);
			this.gbMaintenance.Controls.Add(this.lblDeviceLogsRequired);
			this.gbMaintenance.Controls.Add(this.lblDeviceLogsActual);
			this.gbMaintenance.Controls.Add(this.lblDeviceLogs);
			this.gbMaintenance.Controls.Add(this.pnlMaintenanceConfiguration);
			this.gbMaintenance.Controls.Add(this.lblShadowRequired);
			this.gbMaintenance.Controls.Add(this.lblShadowActual);
			this.gbMaintenance.Controls.Add(this.lblShadow);
			this.gbMaintenance.Controls.Add(this.lblServerLogsRequired);
			this.gbMaintenance.Controls.Add(this.lblDataLogsRequired);
			this.gbMaintenance.Controls.Add(this.lblServerLogsActual);
			this.gbMaintenance.Controls.Add(this.lblDataLogsActual);
			this.gbMaintenance.Controls.Add(this.lblWarning);
			this.gbMaintenance.Controls.Add(this.picWarning);
			this.gbMaintenance.Controls.Add(this.lblServerLogs);
			this.gbMaintenance.Controls.Add(this.lblDataLogs);
			this.gbMaintenance.Controls.Add(this.lblRequired);
			this.gbMaintenance.Controls.Add(this.lblActual);
			this.gbMaintenance.Controls.Add(this.lblMaintenanceDescription);
			this.gbMaintenance.Location = new System.Drawing.Point(10, 57);
			this.gridBagLayoutMain.SetMinimumSize(this.gbMaintenance, new System.Drawing.Size(690, 250));
			this.gbMaintenance.Name = "gbMaintenance";
			this.gridBagLayoutMain.SetPreferredSize(this.gbMaintenance, new System.Drawing.Size(690, 320));
			this.gbMaintenance.Size = new System.Drawing.Size(676, 320);
			this.gbMaintenance.TabIndex = 1;
			this.gbMaintenance.TabStop = false;
			this.gbMaintenance.Text = "gbMaintenance";
			// 
			// lblHDELogsRequired
			// 
			this.lblHDELogsRequired.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblHDELogsRequired, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.lblHDELogsRequired.Location = new System.Drawing.Point(289, 94);
			this.lblHDELogsRequired.Name = "lblHDELogsRequired";
			this.lblHDELogsRequired.Size = new System.Drawing.Size(106, 13);
			this.lblHDELogsRequired.TabIndex = 30;
			this.lblHDELogsRequired.Text = "lblHDELogsRequired";
			// 
			// lblHDELogsActual
			// 
			this.lblHDELogsActual.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblHDELogsActual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this.lblHDELogsActual.Location = new System.Drawing.Point(168, 94);
			this.lblHDELogsActual.Name = "lblHDELogsActual";
			this.lblHDELogsActual.Size = new System.Drawing.Size(93, 13);
			this.lblHDELogsActual.TabIndex = 29;
			this.lblHDELogsActual.Text = "lblHDELogsActual";
			// 
			// lblHDELogs
			// 
			this.lblHDELogs.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblHDELogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 40, 5), 0, 0, false));
			this.lblHDELogs.Location = new System.Drawing.Point(15, 94);
			this.lblHDELogs.Name = "lblHDELogs";
			this.lblHDELogs.Size = new System.Drawing.Size(63, 13);
			this.lblHDELogs.TabIndex = 28;
			this.lblHDELogs.Text = "lblHDELogs";
			// 
			// lblAdminLogsRequired
			// 
			this.lblAdminLogsRequired.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblAdminLogsRequired, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 6, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.lblAdminLogsRequired.Location = new System.Drawing.Point(286, 130);
			this.lblAdminLogsRequired.Name = "lblAdminLogsRequired";
			this.lblAdminLogsRequired.Size = new System.Drawing.Size(112, 13);
			this.lblAdminLogsRequired.TabIndex = 27;
			this.lblAdminLogsRequired.Text = "lblAdminLogsRequired";
			// 
			// lblAdminLogsActual
			// 
			this.lblAdminLogsActual.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblAdminLogsActual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 6, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this.lblAdminLogsActual.Location = new System.Drawing.Point(165, 130);
			this.lblAdminLogsActual.Name = "lblAdminLogsActual";
			this.lblAdminLogsActual.Size = new System.Drawing.Size(99, 13);
			this.lblAdminLogsActual.TabIndex = 26;
			this.lblAdminLogsActual.Text = "lblAdminLogsActual";
			// 
			// lblAdminLogs
			// 
			this.lblAdminLogs.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblAdminLogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 40, 5), 0, 0, false));
			this.lblAdminLogs.Location = new System.Drawing.Point(15, 130);
			this.lblAdminLogs.Name = "lblAdminLogs";
			this.lblAdminLogs.Size = new System.Drawing.Size(69, 13);
			this.lblAdminLogs.TabIndex = 25;
			this.lblAdminLogs.Text = "lblAdminLogs";
			// 
			// lblDeviceLogsRequired
			// 
			this.lblDeviceLogsRequired.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblDeviceLogsRequired, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.lblDeviceLogsRequired.Location = new System.Drawing.Point(283, 76);
			this.lblDeviceLogsRequired.Name = "lblDeviceLogsRequired";
			this.lblDeviceLogsRequired.Size = new System.Drawing.Size(117, 13);
			this.lblDeviceLogsRequired.TabIndex = 24;
			this.lblDeviceLogsRequired.Text = "lblDeviceLogsRequired";
			// 
			// lblDeviceLogsActual
			// 
			this.lblDeviceLogsActual.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblDeviceLogsActual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this.lblDeviceLogsActual.Location = new System.Drawing.Point(162, 76);
			this.lblDeviceLogsActual.Name = "lblDeviceLogsActual";
			this.lblDeviceLogsActual.Size = new System.Drawing.Size(104, 13);
			this.lblDeviceLogsActual.TabIndex = 23;
			this.lblDeviceLogsActual.Text = "lblDeviceLogsActual";
			// 
			// lblDeviceLogs
			// 
			this.lblDeviceLogs.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblDeviceLogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 40, 5), 0, 0, false));
			this.lblDeviceLogs.Location = new System.Drawing.Point(15, 76);
			this.lblDeviceLogs.Name = "lblDeviceLogs";
			this.lblDeviceLogs.Size = new System.Drawing.Size(74, 13);
			this.lblDeviceLogs.TabIndex = 22;
			this.lblDeviceLogs.Text = "lblDeviceLogs";
			// 
			// pnlMaintenanceConfiguration
			// 
			this.gridBagLayoutMaintenance.SetConstraints(this.pnlMaintenanceConfiguration, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 9, 5, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlMaintenanceConfiguration.Controls.Add(this.panel1);
			this.pnlMaintenanceConfiguration.Controls.Add(this.pnlConfigPH);
			this.pnlMaintenanceConfiguration.Controls.Add(this.lblConfigureMaintenanceDescription);
			this.pnlMaintenanceConfiguration.Controls.Add(this.btnMaintenanceConfigure);
			this.pnlMaintenanceConfiguration.Controls.Add(this.lblConfigureRepositoriesDescription);
			this.pnlMaintenanceConfiguration.Controls.Add(this.btnRepositoriesConfigure);
			this.pnlMaintenanceConfiguration.Location = new System.Drawing.Point(15, 216);
			this.gridBagLayoutMaintenance.SetMinimumSize(this.pnlMaintenanceConfiguration, new System.Drawing.Size(646, 61));
			this.pnlMaintenanceConfiguration.Name = "pnlMaintenanceConfiguration";
			this.pnlMaintenanceConfiguration.PreferredSize = new System.Drawing.Size(646, 61);
			this.gridBagLayoutMaintenance.SetPreferredSize(this.pnlMaintenanceConfiguration, new System.Drawing.Size(646, 61));
			this.pnlMaintenanceConfiguration.Size = new System.Drawing.Size(646, 61);
			this.pnlMaintenanceConfiguration.TabIndex = 0;
			// 
			// panel1
			// 
			this.configGridBagLayout.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panel1.Location = new System.Drawing.Point(0, 57);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(10, 4);
			this.panel1.TabIndex = 21;
			// 
			// pnlConfigPH
			// 
			this.configGridBagLayout.SetConstraints(this.pnlConfigPH, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlConfigPH.Location = new System.Drawing.Point(0, 0);
			this.pnlConfigPH.Name = "pnlConfigPH";
			this.pnlConfigPH.Size = new System.Drawing.Size(0, 0);
			this.pnlConfigPH.TabIndex = 20;
			// 
			// lblConfigureMaintenanceDescription
			// 
			this.lblConfigureMaintenanceDescription.AutoSize = true;
			this.configGridBagLayout.SetConstraints(this.lblConfigureMaintenanceDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lblConfigureMaintenanceDescription.Location = new System.Drawing.Point(0, 9);
			this.configGridBagLayout.SetMinimumSize(this.lblConfigureMaintenanceDescription, new System.Drawing.Size(177, 13));
			this.lblConfigureMaintenanceDescription.Name = "lblConfigureMaintenanceDescription";
			this.configGridBagLayout.SetPreferredSize(this.lblConfigureMaintenanceDescription, new System.Drawing.Size(177, 13));
			this.lblConfigureMaintenanceDescription.Size = new System.Drawing.Size(177, 13);
			this.lblConfigureMaintenanceDescription.TabIndex = 6;
			this.lblConfigureMaintenanceDescription.Text = "lblConfigureMaintenanceDescription";
			// 
			// btnMaintenanceConfigure
			// 
			this.btnMaintenanceConfigure.AutoSize = true;
			this.configGridBagLayout.SetConstraints(this.btnMaintenanceConfigure, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 3, 3, 5), 0, 0, false));
			this.btnMaintenanceConfigure.HGap = 15;
			this.btnMaintenanceConfigure.Location = new System.Drawing.Point(473, 3);
			this.btnMaintenanceConfigure.Name = "btnMaintenanceConfigure";
			this.btnMaintenanceConfigure.Size = new System.Drawing.Size(170, 23);
			this.btnMaintenanceConfigure.TabIndex = 0;
			this.btnMaintenanceConfigure.Text = "btnMaintenanceConfigure";
			this.btnMaintenanceConfigure.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.btnMaintenanceConfigure.Click += new System.EventHandler(this.btnMaintenanceConfigure_Click);
			// 
			// lblConfigureRepositoriesDescription
			// 
			this.lblConfigureRepositoriesDescription.AutoSize = true;
			this.configGridBagLayout.SetConstraints(this.lblConfigureRepositoriesDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.lblConfigureRepositoriesDescription.Location = new System.Drawing.Point(0, 37);
			this.configGridBagLayout.SetMinimumSize(this.lblConfigureRepositoriesDescription, new System.Drawing.Size(256, 14));
			this.lblConfigureRepositoriesDescription.Name = "lblConfigureRepositoriesDescription";
			this.configGridBagLayout.SetPreferredSize(this.lblConfigureRepositoriesDescription, new System.Drawing.Size(256, 14));
			this.lblConfigureRepositoriesDescription.Size = new System.Drawing.Size(468, 14);
			this.lblConfigureRepositoriesDescription.TabIndex = 19;
			// 
			// btnRepositoriesConfigure
			// 
			this.btnRepositoriesConfigure.AutoSize = true;
			this.configGridBagLayout.SetConstraints(this.btnRepositoriesConfigure, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 3, 3), 0, 0, false));
			this.btnRepositoriesConfigure.HGap = 15;
			this.btnRepositoriesConfigure.Location = new System.Drawing.Point(475, 31);
			this.btnRepositoriesConfigure.Name = "btnRepositoriesConfigure";
			this.btnRepositoriesConfigure.Size = new System.Drawing.Size(168, 23);
			this.btnRepositoriesConfigure.TabIndex = 1;
			this.btnRepositoriesConfigure.Text = "btnRepositoriesConfigure";
			this.btnRepositoriesConfigure.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.btnRepositoriesConfigure.Click += new System.EventHandler(this.btnRepositoriesConfigure_Click);
			// 
			// lblShadowRequired
			// 
			this.lblShadowRequired.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblShadowRequired, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 8, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this.lblShadowRequired.Location = new System.Drawing.Point(292, 166);
			this.lblShadowRequired.Name = "lblShadowRequired";
			this.lblShadowRequired.Size = new System.Drawing.Size(99, 13);
			this.lblShadowRequired.TabIndex = 18;
			this.lblShadowRequired.Text = "lblShadowRequired";
			// 
			// lblShadowActual
			// 
			this.lblShadowActual.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblShadowActual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 8, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 10), 0, 0, false));
			this.lblShadowActual.Location = new System.Drawing.Point(171, 166);
			this.lblShadowActual.Name = "lblShadowActual";
			this.lblShadowActual.Size = new System.Drawing.Size(86, 13);
			this.lblShadowActual.TabIndex = 17;
			this.lblShadowActual.Text = "lblShadowActual";
			// 
			// lblShadow
			// 
			this.lblShadow.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblShadow, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 8, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 40, 10), 0, 0, false));
			this.lblShadow.Location = new System.Drawing.Point(15, 166);
			this.lblShadow.Name = "lblShadow";
			this.lblShadow.Size = new System.Drawing.Size(56, 13);
			this.lblShadow.TabIndex = 16;
			this.lblShadow.Text = "lblShadow";
			// 
			// lblServerLogsRequired
			// 
			this.lblServerLogsRequired.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblServerLogsRequired, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 7, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.lblServerLogsRequired.Location = new System.Drawing.Point(285, 148);
			this.lblServerLogsRequired.Name = "lblServerLogsRequired";
			this.lblServerLogsRequired.Size = new System.Drawing.Size(114, 13);
			this.lblServerLogsRequired.TabIndex = 15;
			this.lblServerLogsRequired.Text = "lblServerLogsRequired";
			// 
			// lblDataLogsRequired
			// 
			this.lblDataLogsRequired.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblDataLogsRequired, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.lblDataLogsRequired.Location = new System.Drawing.Point(289, 58);
			this.lblDataLogsRequired.Name = "lblDataLogsRequired";
			this.lblDataLogsRequired.Size = new System.Drawing.Size(106, 13);
			this.lblDataLogsRequired.TabIndex = 14;
			this.lblDataLogsRequired.Text = "lblDataLogsRequired";
			// 
			// lblServerLogsActual
			// 
			this.lblServerLogsActual.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblServerLogsActual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 7, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this.lblServerLogsActual.Location = new System.Drawing.Point(164, 148);
			this.lblServerLogsActual.Name = "lblServerLogsActual";
			this.lblServerLogsActual.Size = new System.Drawing.Size(101, 13);
			this.lblServerLogsActual.TabIndex = 12;
			this.lblServerLogsActual.Text = "lblServerLogsActual";
			// 
			// lblDataLogsActual
			// 
			this.lblDataLogsActual.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblDataLogsActual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this.lblDataLogsActual.Location = new System.Drawing.Point(168, 58);
			this.lblDataLogsActual.Name = "lblDataLogsActual";
			this.lblDataLogsActual.Size = new System.Drawing.Size(93, 13);
			this.lblDataLogsActual.TabIndex = 11;
			this.lblDataLogsActual.Text = "lblDataLogsActual";
			// 
			// lblWarning
			// 
			this.lblWarning.BackColor = System.Drawing.SystemColors.Control;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblWarning, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 2, 1, 6, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthEast, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lblWarning.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblWarning.Location = new System.Drawing.Point(0, 0);
			this.gridBagLayoutMaintenance.SetMinimumSize(this.lblWarning, new System.Drawing.Size(0, 0));
			this.lblWarning.Name = "lblWarning";
			this.gridBagLayoutMaintenance.SetPreferredSize(this.lblWarning, new System.Drawing.Size(0, 0));
			this.lblWarning.Size = new System.Drawing.Size(0, 0);
			this.lblWarning.TabIndex = 9;
			// 
			// picWarning
			// 
			this.gridBagLayoutMaintenance.SetConstraints(this.picWarning, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 6, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 10), 0, 0, false));
			this.picWarning.Image = ((System.Drawing.Image)(resources.GetObject("picWarning.Image")));
			this.picWarning.Location = new System.Drawing.Point(414, 91);
			this.picWarning.Name = "picWarning";
			this.picWarning.Size = new System.Drawing.Size(32, 32);
			this.picWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picWarning.TabIndex = 8;
			this.picWarning.TabStop = false;
			// 
			// lblServerLogs
			// 
			this.lblServerLogs.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblServerLogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 40, 5), 0, 0, false));
			this.lblServerLogs.Location = new System.Drawing.Point(15, 148);
			this.lblServerLogs.Name = "lblServerLogs";
			this.lblServerLogs.Size = new System.Drawing.Size(71, 13);
			this.lblServerLogs.TabIndex = 5;
			this.lblServerLogs.Text = "lblServerLogs";
			// 
			// lblDataLogs
			// 
			this.lblDataLogs.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblDataLogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 40, 5), 0, 0, false));
			this.lblDataLogs.Location = new System.Drawing.Point(15, 58);
			this.lblDataLogs.Name = "lblDataLogs";
			this.lblDataLogs.Size = new System.Drawing.Size(63, 13);
			this.lblDataLogs.TabIndex = 4;
			this.lblDataLogs.Text = "lblDataLogs";
			// 
			// lblRequired
			// 
			this.lblRequired.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblRequired, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this.lblRequired.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblRequired.Location = new System.Drawing.Point(312, 35);
			this.lblRequired.Name = "lblRequired";
			this.lblRequired.Size = new System.Drawing.Size(60, 13);
			this.lblRequired.TabIndex = 2;
			this.lblRequired.Text = "lblRequired";
			// 
			// lblActual
			// 
			this.lblActual.AutoSize = true;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblActual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 10), 0, 0, false));
			this.lblActual.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblActual.Location = new System.Drawing.Point(191, 35);
			this.lblActual.Name = "lblActual";
			this.lblActual.Size = new System.Drawing.Size(47, 13);
			this.lblActual.TabIndex = 1;
			this.lblActual.Text = "lblActual";
			// 
			// lblMaintenanceDescription
			// 
			this.lblMaintenanceDescription.BackColor = System.Drawing.SystemColors.Control;
			this.gridBagLayoutMaintenance.SetConstraints(this.lblMaintenanceDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 5, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 10), 0, 0, false));
			this.lblMaintenanceDescription.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblMaintenanceDescription.Location = new System.Drawing.Point(0, 0);
			this.gridBagLayoutMaintenance.SetMinimumSize(this.lblMaintenanceDescription, new System.Drawing.Size(0, 0));
			this.lblMaintenanceDescription.Name = "lblMaintenanceDescription";
			this.gridBagLayoutMaintenance.SetPreferredSize(this.lblMaintenanceDescription, new System.Drawing.Size(0, 0));
			this.lblMaintenanceDescription.Size = new System.Drawing.Size(0, 0);
			this.lblMaintenanceDescription.TabIndex = 0;
			// 
			// gbSystemBackup
			// 
			this.gridBagLayoutMain.SetConstraints(this.gbSystemBackup, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
			this.gbSystemBackup.Controls.Add(this.btnSystemBackupNow);
			this.gbSystemBackup.Controls.Add(this.btnSystemBackupChange);
			this.gbSystemBackup.Controls.Add(this.lblSystemBackupValue);
			this.gbSystemBackup.Controls.Add(this.chkSystemBackupSchedule);
			this.gbSystemBackup.Controls.Add(this.lblSystemBackupInfo);
			this.gbSystemBackup.Location = new System.Drawing.Point(10, 379);
			this.gridBagLayoutMain.SetMinimumSize(this.gbSystemBackup, new System.Drawing.Size(690, 75));
			this.gbSystemBackup.Name = "gbSystemBackup";
			this.gridBagLayoutMain.SetPreferredSize(this.gbSystemBackup, new System.Drawing.Size(690, 75));
			this.gbSystemBackup.Size = new System.Drawing.Size(676, 75);
			this.gbSystemBackup.TabIndex = 3;
			this.gbSystemBackup.TabStop = false;
			this.gbSystemBackup.Text = "gbSystemBackup";
			// 
			// btnSystemBackupNow
			// 
			this.btnSystemBackupNow.AutoSize = true;
			this.gridBagLayoutSystemBackup.SetConstraints(this.btnSystemBackupNow, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.btnSystemBackupNow.HGap = 15;
			this.btnSystemBackupNow.Location = new System.Drawing.Point(508, 15);
			this.btnSystemBackupNow.Name = "btnSystemBackupNow";
			this.btnSystemBackupNow.Size = new System.Drawing.Size(153, 23);
			this.btnSystemBackupNow.TabIndex = 0;
			this.btnSystemBackupNow.Text = "btnSystemBackupNow";
			this.btnSystemBackupNow.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.btnSystemBackupNow.Click += new System.EventHandler(this.btnSystemBackupNow_Click);
			// 
			// btnSystemBackupChange
			// 
			this.btnSystemBackupChange.AutoSize = true;
			this.gridBagLayoutSystemBackup.SetConstraints(this.btnSystemBackupChange, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.btnSystemBackupChange.HGap = 15;
			this.btnSystemBackupChange.Location = new System.Drawing.Point(490, 43);
			this.btnSystemBackupChange.Name = "btnSystemBackupChange";
			this.btnSystemBackupChange.Size = new System.Drawing.Size(171, 23);
			this.btnSystemBackupChange.TabIndex = 2;
			this.btnSystemBackupChange.Text = "btnSystemBackupChange";
			this.btnSystemBackupChange.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.btnSystemBackupChange.Click += new System.EventHandler(this.btnSystemBackupChange_Click);
			// 
			// lblSystemBackupValue
			// 
			this.lblSystemBackupValue.AutoSize = true;
			this.gridBagLayoutSystemBackup.SetConstraints(this.lblSystemBackupValue, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
			this.lblSystemBackupValue.Location = new System.Drawing.Point(206, 48);
			this.lblSystemBackupValue.Name = "lblSystemBackupValue";
			this.lblSystemBackupValue.Size = new System.Drawing.Size(115, 13);
			this.lblSystemBackupValue.TabIndex = 2;
			this.lblSystemBackupValue.Text = "lblSystemBackupValue";
			this.lblSystemBackupValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkSystemBackupSchedule
			// 
			this.chkSystemBackupSchedule.AutoSize = true;
			this.chkSystemBackupSchedule.Checked = false;
			this.chkSystemBackupSchedule.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.gridBagLayoutSystemBackup.SetConstraints(this.chkSystemBackupSchedule, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
			this.chkSystemBackupSchedule.HGap = 6;
			this.chkSystemBackupSchedule.Location = new System.Drawing.Point(15, 45);
			this.chkSystemBackupSchedule.Name = "chkSystemBackupSchedule";
			this.chkSystemBackupSchedule.PreferredSize = new System.Drawing.Size(181, 19);
			this.chkSystemBackupSchedule.Size = new System.Drawing.Size(181, 19);
			this.chkSystemBackupSchedule.TabIndex = 1;
			this.chkSystemBackupSchedule.Text = "chkSystemBackupSchedule";
			this.chkSystemBackupSchedule.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.chkSystemBackupSchedule.CheckedChanged += new System.EventHandler(this.chkSystemBackupSchedule_CheckedChanged);
			// 
			// lblSystemBackupInfo
			// 
			this.lblSystemBackupInfo.BackColor = System.Drawing.SystemColors.Control;
			this.gridBagLayoutSystemBackup.SetConstraints(this.lblSystemBackupInfo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this.lblSystemBackupInfo.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblSystemBackupInfo.Location = new System.Drawing.Point(15, 19);
			this.gridBagLayoutSystemBackup.SetMinimumSize(this.lblSystemBackupInfo, new System.Drawing.Size(465, 14));
			this.lblSystemBackupInfo.Name = "lblSystemBackupInfo";
			this.gridBagLayoutSystemBackup.SetPreferredSize(this.lblSystemBackupInfo, new System.Drawing.Size(465, 14));
			this.lblSystemBackupInfo.Size = new System.Drawing.Size(465, 14);
			this.lblSystemBackupInfo.TabIndex = 0;
			this.lblSystemBackupInfo.Text = "lblSystemBackupInfo";
			// 
			// gbLogsBackup
			// 
			this.gridBagLayoutMain.SetConstraints(this.gbLogsBackup, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
			this.gbLogsBackup.Controls.Add(this.btnLogsBackupNow);
			this.gbLogsBackup.Controls.Add(this.btnLogsBackupChange);
			this.gbLogsBackup.Controls.Add(this.lblLogsBackupValue);
			this.gbLogsBackup.Controls.Add(this.chkLogsBackupSchedule);
			this.gbLogsBackup.Controls.Add(this.lblLogsBackupInfo);
			this.gbLogsBackup.Location = new System.Drawing.Point(10, 456);
			this.gridBagLayoutMain.SetMinimumSize(this.gbLogsBackup, new System.Drawing.Size(690, 75));
			this.gbLogsBackup.Name = "gbLogsBackup";
			this.gridBagLayoutMain.SetPreferredSize(this.gbLogsBackup, new System.Drawing.Size(690, 75));
			this.gbLogsBackup.Size = new System.Drawing.Size(676, 75);
			this.gbLogsBackup.TabIndex = 4;
			this.gbLogsBackup.TabStop = false;
			this.gbLogsBackup.Text = "gbLogsBackup";
			// 
			// btnLogsBackupNow
			// 
			this.btnLogsBackupNow.AutoSize = true;
			this.gridBagLayoutLogsBackup.SetConstraints(this.btnLogsBackupNow, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.btnLogsBackupNow.HGap = 15;
			this.btnLogsBackupNow.Location = new System.Drawing.Point(522, 15);
			this.btnLogsBackupNow.Name = "btnLogsBackupNow";
			this.btnLogsBackupNow.Size = new System.Drawing.Size(139, 23);
			this.btnLogsBackupNow.TabIndex = 0;
			this.btnLogsBackupNow.Text = "btnLogsBackupNow";
			this.btnLogsBackupNow.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.btnLogsBackupNow.Click += new System.EventHandler(this.btnLogsBackupNow_Click);
			// 
			// btnLogsBackupChange
			// 
			this.btnLogsBackupChange.AutoSize = true;
			this.gridBagLayoutLogsBackup.SetConstraints(this.btnLogsBackupChange, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.btnLogsBackupChange.HGap = 15;
			this.btnLogsBackupChange.Location = new System.Drawing.Point(504, 43);
			this.btnLogsBackupChange.Name = "btnLogsBackupChange";
			this.btnLogsBackupChange.Size = new System.Drawing.Size(157, 23);
			this.btnLogsBackupChange.TabIndex = 2;
			this.btnLogsBackupChange.Text = "btnLogsBackupChange";
			this.btnLogsBackupChange.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.btnLogsBackupChange.Click += new System.EventHandler(this.btnLogsBackupChange_Click);
			// 
			// lblLogsBackupValue
			// 
			this.lblLogsBackupValue.AutoSize = true;
			this.gridBagLayoutLogsBackup.SetConstraints(this.lblLogsBackupValue, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
			this.lblLogsBackupValue.Location = new System.Drawing.Point(188, 48);
			this.lblLogsBackupValue.Name = "lblLogsBackupValue";
			this.lblLogsBackupValue.Size = new System.Drawing.Size(104, 13);
			this.lblLogsBackupValue.TabIndex = 7;
			this.lblLogsBackupValue.Text = "lblLogsBackupValue";
			this.lblLogsBackupValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkLogsBackupSchedule
			// 
			this.chkLogsBackupSchedule.AutoSize = true;
			this.chkLogsBackupSchedule.Checked = false;
			this.chkLogsBackupSchedule.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.gridBagLayoutLogsBackup.SetConstraints(this.chkLogsBackupSchedule, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
			this.chkLogsBackupSchedule.HGap = 6;
			this.chkLogsBackupSchedule.Location = new System.Drawing.Point(15, 45);
			this.chkLogsBackupSchedule.Name = "chkLogsBackupSchedule";
			this.chkLogsBackupSchedule.PreferredSize = new System.Drawing.Size(167, 19);
			this.chkLogsBackupSchedule.Size = new System.Drawing.Size(167, 19);
			this.chkLogsBackupSchedule.TabIndex = 1;
			this.chkLogsBackupSchedule.Text = "chkLogsBackupSchedule";
			this.chkLogsBackupSchedule.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.chkLogsBackupSchedule.CheckedChanged += new System.EventHandler(this.chkLogsBackupSchedule_CheckedChanged);
			// 
			// lblLogsBackupInfo
			// 
			this.lblLogsBackupInfo.BackColor = System.Drawing.SystemColors.Control;
			this.gridBagLayoutLogsBackup.SetConstraints(this.lblLogsBackupInfo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this.lblLogsBackupInfo.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblLogsBackupInfo.Location = new System.Drawing.Point(0, 0);
			this.gridBagLayoutLogsBackup.SetMinimumSize(this.lblLogsBackupInfo, new System.Drawing.Size(0, 0));
			this.lblLogsBackupInfo.Name = "lblLogsBackupInfo";
			this.gridBagLayoutLogsBackup.SetPreferredSize(this.lblLogsBackupInfo, new System.Drawing.Size(0, 0));
			this.lblLogsBackupInfo.Size = new System.Drawing.Size(0, 0);
			this.lblLogsBackupInfo.TabIndex = 5;
			// 
			// pnlPlaceholder
			// 
			this.gridBagLayoutMain.SetConstraints(this.pnlPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlPlaceholder.Location = new System.Drawing.Point(0, 0);
			this.gridBagLayoutMain.SetMinimumSize(this.pnlPlaceholder, new System.Drawing.Size(0, 0));
			this.pnlPlaceholder.Name = "pnlPlaceholder";
			this.gridBagLayoutMain.SetPreferredSize(this.pnlPlaceholder, new System.Drawing.Size(0, 0));
			this.pnlPlaceholder.Size = new System.Drawing.Size(0, 0);
			this.pnlPlaceholder.TabIndex = 5;
			// 
			// gbGeneral
			// 
			this.gridBagLayoutMain.SetConstraints(this.gbGeneral, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
			this.gbGeneral.Controls.Add(this.phV);
			this.gbGeneral.Controls.Add(this.phH);
			this.gbGeneral.Controls.Add(this.lblDBServer);
			this.gbGeneral.Controls.Add(this.lblProvider);
			this.gbGeneral.Location = new System.Drawing.Point(10, 5);
			this.gridBagLayoutMain.SetMinimumSize(this.gbGeneral, new System.Drawing.Size(200, 50));
			this.gbGeneral.Name = "gbGeneral";
			this.gridBagLayoutMain.SetPreferredSize(this.gbGeneral, new System.Drawing.Size(200, 50));
			this.gbGeneral.Size = new System.Drawing.Size(676, 50);
			this.gbGeneral.TabIndex = 0;
			this.gbGeneral.TabStop = false;
			this.gbGeneral.Text = "gbGeneral";
			// 
			// phV
			// 
			this.gridBagGeneral.SetConstraints(this.phV, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.phV.Location = new System.Drawing.Point(0, 0);
			this.phV.Name = "phV";
			this.phV.Size = new System.Drawing.Size(0, 0);
			this.phV.TabIndex = 5;
			// 
			// phH
			// 
			this.gridBagGeneral.SetConstraints(this.phH, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.phH.Location = new System.Drawing.Point(653, 24);
			this.phH.Name = "phH";
			this.phH.Size = new System.Drawing.Size(8, 8);
			this.phH.TabIndex = 4;
			// 
			// lblDBServer
			// 
			this.lblDBServer.AutoSize = true;
			this.gridBagGeneral.SetConstraints(this.lblDBServer, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 20, 0), 0, 0, false));
			this.lblDBServer.Location = new System.Drawing.Point(15, 24);
			this.lblDBServer.Name = "lblDBServer";
			this.lblDBServer.Size = new System.Drawing.Size(66, 13);
			this.lblDBServer.TabIndex = 3;
			this.lblDBServer.Text = "lblDBServer:";
			// 
			// lblProvider
			// 
			this.lblProvider.AutoSize = true;
			this.gridBagGeneral.SetConstraints(this.lblProvider, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
			this.lblProvider.Location = new System.Drawing.Point(101, 24);
			this.lblProvider.Name = "lblProvider";
			this.lblProvider.Size = new System.Drawing.Size(56, 13);
			this.lblProvider.TabIndex = 3;
			this.lblProvider.Text = "lblProvider";
			// 
			// gridBagLayoutKeysBackup
			// 
			this.gridBagLayoutKeysBackup.BottomMargin = 15;
			this.gridBagLayoutKeysBackup.HorzFarMargin = 15;
			this.gridBagLayoutKeysBackup.HorzNearMargin = 15;
			this.gridBagLayoutKeysBackup.TopMargin = 20;
			// 
			// gridBagLayoutMaintenance
			// 
			this.gridBagLayoutMaintenance.BottomMargin = 15;
			this.gridBagLayoutMaintenance.ContainerControl = this.gbMaintenance;
			this.gridBagLayoutMaintenance.HorzFarMargin = 15;
			this.gridBagLayoutMaintenance.HorzNearMargin = 15;
			this.gridBagLayoutMaintenance.TopMargin = 20;
			// 
			// gridBagLayoutSystemBackup
			// 
			this.gridBagLayoutSystemBackup.BottomMargin = 15;
			this.gridBagLayoutSystemBackup.ContainerControl = this.gbSystemBackup;
			this.gridBagLayoutSystemBackup.HorzFarMargin = 15;
			this.gridBagLayoutSystemBackup.HorzNearMargin = 15;
			this.gridBagLayoutSystemBackup.TopMargin = 20;
			// 
			// gridBagLayoutLogsBackup
			// 
			this.gridBagLayoutLogsBackup.BottomMargin = 15;
			this.gridBagLayoutLogsBackup.ContainerControl = this.gbLogsBackup;
			this.gridBagLayoutLogsBackup.HorzFarMargin = 15;
			this.gridBagLayoutLogsBackup.HorzNearMargin = 15;
			this.gridBagLayoutLogsBackup.TopMargin = 20;
			// 
			// gridBagGeneral
			// 
			this.gridBagGeneral.BottomMargin = 15;
			this.gridBagGeneral.ContainerControl = this.gbGeneral;
			this.gridBagGeneral.HorzFarMargin = 15;
			this.gridBagGeneral.HorzNearMargin = 15;
			this.gridBagGeneral.TopMargin = 20;
			// 
			// configGridBagLayout
			// 
			this.configGridBagLayout.ContainerControl = this.pnlMaintenanceConfiguration;
			// 
			// PanelMaintenance
			// 
			this.Controls.Add(this.gbGeneral);
			this.Controls.Add(this.pnlPlaceholder);
			this.Controls.Add(this.gbLogsBackup);
			this.Controls.Add(this.gbSystemBackup);
			this.Controls.Add(this.gbMaintenance);
			this.Name = "PanelMaintenance";
			this.Size = new System.Drawing.Size(696, 680);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain)).EndInit();
			this.gbMaintenance.ResumeLayout(false);
			this.gbMaintenance.PerformLayout();
			this.pnlMaintenanceConfiguration.ResumeLayout(false);
			this.pnlMaintenanceConfiguration.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picWarning)).EndInit();
			this.gbSystemBackup.ResumeLayout(false);
			this.gbSystemBackup.PerformLayout();
			this.gbLogsBackup.ResumeLayout(false);
			this.gbLogsBackup.PerformLayout();
			this.gbGeneral.ResumeLayout(false);
			this.gbGeneral.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutKeysBackup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMaintenance)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutSystemBackup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutLogsBackup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagGeneral)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.configGridBagLayout)).EndInit();
			this.ResumeLayout(false);

		}


		#endregion

		#region OnFontChanged
		/// <summary>
		/// The base handler runs first so Font already holds the new value when the underlined copy
		/// is derived from it.
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			SetUnderlinedLables_();
		}

		private void SetUnderlinedLables_()
		{
			// A new font is built from the current one each time. The header labels hold their own
			// font, so they no longer follow the panel's.
			Font underlinedFont = new System.Drawing.Font(Font, FontStyle.Underline);
			lblActual.Font = underlinedFont;
			lblRequired.Font = underlinedFont;
		}
		#endregion


		/// <summary>
		/// The designer gives these labels an explicit back color, so they do not inherit the
		/// panel's. It is copied here at construction and on every change.
		/// </summary>
		private void SetBackColor()
		{
			lblMaintenanceDescription.BackColor				= BackColor;
			lblWarning.BackColor							= BackColor;
			lblSystemBackupInfo.BackColor					= BackColor;
			lblLogsBackupInfo.BackColor						= BackColor;
		}

		/// <summary>
		/// Keeps the four explicitly colored labels matching the panel whenever its back color
		/// changes.
		/// </summary>
		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged (e);
			SetBackColor();
		}

		/// <summary>
		/// The dialog gets the maintenance config, the shadowing config, whether the database is
		/// internal, and the licensing info. Only OK refreshes the labels and merges the dialog's
		/// dirty state.
		/// </summary>
		private void btnMaintenanceConfigure_Click(object sender, EventArgs e)
		{
			using (DbMaintenanceSettingsDialog dbMaintenanceSettings = new DbMaintenanceSettingsDialog(dbAdminConfig_, fileShadowingConfiguration_, !externalDB_, licensingInfo_))
			{
				dbMaintenanceSettings.BackColor = this.BackColor;
				dbMaintenanceSettings.Font = this.Font;

				// Cancel leaves the labels and the dirty state untouched.
				if (dbMaintenanceSettings.ShowDialog(this) == DialogResult.OK)
				{
					UpdateConfigValues();
					// Dirty is combined with OR, so a panel already dirty stays dirty. For
					// example, panel true and dialog false gives true.
					Dirty = Dirty || dbMaintenanceSettings.Dirty;
				}
			}
		}

		private void btnRepositoriesConfigure_Click(object sender, EventArgs e)
		{
			using (RepositoriesDialog repositoriesDialog = new RepositoriesDialog())
			{
				repositoriesDialog.BackColor = this.BackColor;
				repositoriesDialog.Font = this.Font;
				// Localize is called after BackColor and Font are set, and before the data and the
				// validation callback are handed over.
				repositoriesDialog.Localize();
				repositoriesDialog.FileRepositoryValidation = ValidateRepository_;
				// The "as" cast gives null when the stored value is not an IDictionary, and that
				// null goes to the dialog.
				repositoriesDialog.RepositorySizes = configuration_["fileRepositorySizes"] as System.Collections.IDictionary;
				repositoriesDialog.UnreachableRepositories = configuration_["fileRepositoryUnreachable"] as System.Collections.IDictionary;
				repositoriesDialog.FileShadowingConfiguration = fileShadowingConfiguration_;
				// The setting must hold a boxed DateTime, because the cast throws on null or any
				// other type.
				repositoriesDialog.RepositorySizeLastUpdated = (DateTime) configuration_["fileRepositorySizesLastUpdate"];
				if (DialogResult.OK == repositoriesDialog.ShowDialog(this))
				{
					// The dialog's configuration replaces the panel's. OK always marks the panel
					// dirty, and the labels and warning are refreshed for the new depth and
					// repository count.
					fileShadowingConfiguration_ = repositoriesDialog.FileShadowingConfiguration;
					Dirty = true;
					PublishAllNeeded = repositoriesDialog.PublishAllNeeded;
					UpdateConfigValues();
				}
			}
		}

		/// <summary>
		/// Shared by both change buttons. The dialog type chooses which schedule the dialog edits
		/// and which help topic it gets.
		/// </summary>
		private void ShowScheduledBackupConfigurationDialog_(ScheduledBackupConfigurationDialog.DialogTypes dialogType)
		{
			using (ScheduledBackupConfigurationDialog scheduledBackupConfigurationDialog = new ScheduledBackupConfigurationDialog(dbAdminConfig_, settingsManager_, dialogType))
			{
				scheduledBackupConfigurationDialog.BackColor = this.BackColor;
				scheduledBackupConfigurationDialog.Font = this.Font;

				// ConfigBackup gets the system backup help topic, and every other type gets the
				// logs backup topic.
				if (dialogType == ScheduledBackupConfigurationDialog.DialogTypes.ConfigBackup)
				{
					scheduledBackupConfigurationDialog.HelpTopic = HelpTopics.CommonAppControls.Administration.ScheduledSystemBackup;
				}
				else
				{
					scheduledBackupConfigurationDialog.HelpTopic = HelpTopics.CommonAppControls.Administration.ScheduledLogsBackup;
				}
				if(scheduledBackupConfigurationDialog.ShowDialog(this) == DialogResult.OK)
				{
					UpdateConfigValues();
					// As with the maintenance dialog, an earlier dirty state is kept even when
					// this dialog reports no change.
					Dirty = Dirty || scheduledBackupConfigurationDialog.Dirty;
				}
			}
		}
	
		private void btnSystemBackupChange_Click(object sender, EventArgs e)
		{
			ShowScheduledBackupConfigurationDialog_(ScheduledBackupConfigurationDialog.DialogTypes.ConfigBackup);
		}

		private void btnLogsBackupChange_Click(object sender, EventArgs e)
		{
			ShowScheduledBackupConfigurationDialog_(ScheduledBackupConfigurationDialog.DialogTypes.LogsBackup);
		}

		/// <summary>
		/// Marks the panel dirty on every change, including changes made in code during Init.
		/// </summary>
		private void chkSystemBackupSchedule_CheckedChanged(object sender, EventArgs e)
		{
			UpdateSystemBackupScheduleControls();
			Dirty = true;
		}

		/// <summary>
		/// Mirrors the system backup handler for the logs schedule, and marks the panel dirty on
		/// every change.
		/// </summary>
		private void chkLogsBackupSchedule_CheckedChanged(object sender, EventArgs e)
		{
			UpdateLogsBackupScheduleControls();
			Dirty = true;
		}

		/// <summary>
		/// Only the schedule text and the change button follow the check box. The backup "now"
		/// button stays enabled.
		/// </summary>
		private void UpdateSystemBackupScheduleControls()
		{
			lblSystemBackupValue.Enabled = chkSystemBackupSchedule.Checked;
			btnSystemBackupChange.Enabled= chkSystemBackupSchedule.Checked;
		}

		/// <summary>
		/// Enables the logs schedule text and change button only while scheduling is checked, and
		/// leaves the logs "now" button enabled.
		/// </summary>
		private void UpdateLogsBackupScheduleControls()
		{
			lblLogsBackupValue.Enabled = chkLogsBackupSchedule.Checked;
			btnLogsBackupChange.Enabled= chkLogsBackupSchedule.Checked;
		}

		/// <summary>
		/// The &amp;&amp; short-circuits. When the path fails, the password is neither checked nor
		/// reported.
		/// </summary>
		private bool ValidatePathAndPassword_(string path, string password)
		{
			return ValidatePath_(path) && ValidatePassword_(password);
		}

		/// <summary>
		/// Checks the password with TextUtils.ValidateCommandLineParam. On failure it shows a
		/// localized error and returns false, and otherwise it returns true.
		/// </summary>
		private bool ValidatePassword_(string password)
		{
			bool ret = true;
			if(!TextUtils.ValidateCommandLineParam(password))
			{
				ret = false;
				// Keys are given as literals that match the Strings constants.
				MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, "PanelMaintenance_InvalidePassword"), LocalizationUtils.GetString(resourceManager_, "PanelMaintenance_InvalidePassword_Title"));
			}
			return ret;
		}

		/// <summary>
		/// Returns the server write-access check for the path, using the settings manager,
		/// unchanged.
		/// </summary>
		private bool ValidatePath_(string path)
		{
			return AdministrationUtils.ValidateServerWriteAccess(settingsManager_, path);			
		}

		/// <summary>
		/// SystemBackupForm does the whole backup. This panel supplies only the settings manager
		/// and ValidatePathAndPassword_ as the path and password check.
		/// </summary>
		private void btnSystemBackupNow_Click(object sender, EventArgs e)
		{
			SystemBackupForm.PerformBackup(settingsManager_, new SystemBackupForm.ValidatePathHandler(ValidatePathAndPassword_));			
		}

		private void btnLogsBackupNow_Click(object sender, EventArgs e)
		{
			// Any answer other than Yes cancels before the file dialog opens.
			if(DialogResult.Yes != MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, "PanelMaintenance_LogsBackup_Confirmation_Text"), LocalizationUtils.GetString(resourceManager_, "PanelMaintenance_LogsBackup_Confirmation_Caption"), MessageBoxButtons.YesNo))
				return;

			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				saveFileDialog.Title = LocalizationUtils.GetString(resourceManager_, "PanelMaintenance_SaveLogsBackup_Title");
				// Builds a single filter entry from the branded product name and the localized
				// file type word, matching only .slb files.
				saveFileDialog.Filter = string.Format("{0} {1} (*.slb)|*.slb", BrandingUtils.GetText("PRODUCT_NAME"), LocalizationUtils.GetString(resourceManager_, "PanelMaintenance_LogsBackupFiles"));
				saveFileDialog.DefaultExt = "slb";
				// The suggested file name comes from SystemBackupForm with the "slb" extension, so
				// both kinds of backup follow one naming rule.
				saveFileDialog.FileName = SystemBackupForm.GetBackupFileName(settingsManager_, saveFileDialog.DefaultExt);

				if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
				{
					// A mapped drive letter is turned into its UNC form before the directory is
					// validated and before the path goes to the progress form.
					string path = WinEnvUtils.GetUncOfMappedDrivePath(saveFileDialog.FileName);
					// Only the containing directory is checked. A failure ends the handler here
					// without starting the backup.
					if(!ValidatePath_(Path.GetDirectoryName(path)))
						return;
					try
					{
						// Exceptions from creating or running the progress form are reported
						// through ShowErrorMessage_ and do not escape the click handler.
						using (LogBackupProgressForm logBackupProgress = new LogBackupProgressForm(settingsManager_, path))
						{
							logBackupProgress.BackColor = this.BackColor;
							logBackupProgress.ShowDialog(this);
						}
					}
					catch (Exception ex)
					{
						ShowErrorMessage_(ex);
					}
				}
			}
		}

		/// <summary>
		/// Aborted operations get their own localized title and text. Every other exception gets
		/// one generic failure message.
		/// </summary>
		private void ShowErrorMessage_(Exception ex)
		{
			// Aborted operations take their title and text from the exception through the
			// localization helpers, and every other exception falls to the generic message below.
			if(ex is SOperationAbortedException)
			{
				string caption = LocalizationUtils.GetErrorTitle(resourceManager_, (SOperationAbortedException)ex);
				string message = LocalizationUtils.GetErrorText(resourceManager_, (SOperationAbortedException)ex);

				MessageBoxUtils.ShowError(message, caption);
			}
			else
			{
				MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, "PanelMaintenance_FailedSavingBackup_InternalError"), LocalizationUtils.GetString(resourceManager_, "PanelMaintenance_FailedSavingBackup_Caption"));
			}		
		}

		/// <summary>
		/// Returns Guid.Empty without calling the settings manager when the local path check fails.
		/// Otherwise it returns whatever ValidateFileRepository gives for the configuration's XML.
		/// </summary>
		private Guid ValidateRepository_(FileShadowingRepositoryConfiguration config, bool showErrorOnly)
		{
			// The showErrorOnly flag from the dialog is passed through unchanged to the local path
			// check.
			bool res = AdministrationUtils.IsLocalPathAllow(settingsManager_, config.Location, showErrorOnly);
			Guid validationResult = Guid.Empty;

			if (res)
			{
				// The repository configuration is turned into an XML string, and the settings
				// manager validates that string.
				validationResult = settingsManager_.ValidateFileRepository(XmlUtils.ToString(config.ToXml(), true));
			}
			return validationResult;
		}

		#region Nested type: Strings
		/// <summary>
		/// Resource keys equal their constant names, except where noted.
		/// </summary>
		private static class Strings
		{
			/// <summary>
			/// Group box titles. Localize_ reads all the constants from here down to the repository
			/// description, and the remaining keys are also given as literals elsewhere in the
			/// class.
			/// </summary>
			public const string PanelMaintenance_gbSystemBackup = "PanelMaintenance_gbSystemBackup";
			public const string PanelMaintenance_gbLogsBackup = "PanelMaintenance_gbLogsBackup";
			public const string PanelMaintenance_gbMaintenance = "PanelMaintenance_gbMaintenance";
			public const string PanelMaintenance_gbGeneral = "PanelMaintenance_gbGeneral";
			public const string PanelMaintenance_btnSystemBackupChange = "PanelMaintenance_btnSystemBackupChange";
			public const string PanelMaintenance_btnSystemBackupNow = "PanelMaintenance_btnSystemBackupNow";
			/// <summary>
			/// Maps to the same key as the system backup "now" button.
			/// </summary>
			public const string PanelMaintenance_btnLogsBackupNow = "PanelMaintenance_btnSystemBackupNow";
			public const string PanelMaintenance_btnLogsBackupChange = "PanelMaintenance_btnLogsBackupChange";
			public const string PanelMaintenance_btnMaintenanceConfigure = "PanelMaintenance_btnMaintenanceConfigure";
			public const string PanelMaintenance_btnRepositoriesConfigure = "PanelMaintenance_btnRepositoriesConfigure";
			public const string PanelMaintenance_chkLogsBackupSchedule = "PanelMaintenance_chkLogsBackupSchedule";
			public const string PanelMaintenance_chkSystemBackupSchedule = "PanelMaintenance_chkSystemBackupSchedule";
			public const string PanelMaintenance_lblMaintenanceDescription = "PanelMaintenance_lblMaintenanceDescription";
			public const string PanelMaintenance_lblSystemBackupInfo = "PanelMaintenance_lblSystemBackupInfo";
			public const string PanelMaintenance_lblLogsBackupInfo = "PanelMaintenance_lblLogsBackupInfo";
			public const string PanelMaintenance_lblActual = "PanelMaintenance_lblActual";
			public const string PanelMaintenance_lblRequired = "PanelMaintenance_lblRequired";
			public const string PanelMaintenance_lblDataLogs = "PanelMaintenance_lblDataLogs";
			public const string PanelMaintenance_lblDeviceLogs = "PanelMaintenance_lblDeviceLogs";
			public const string PanelMaintenance_lblHDELogs = "PanelMaintenance_lblHDELogs";
			public const string PanelMaintenance_lblAdminLogs = "PanelMaintenance_lblAdminLogs";
			public const string PanelMaintenance_lblServerLogs = "PanelMaintenance_lblServerLogs";
			public const string PanelMaintenance_lblShadow = "PanelMaintenance_lblShadow";
			public const string PanelMaintenance_lblConfigureMaintenanceDescription = "PanelMaintenance_lblConfigureMaintenanceDescription";
			public const string PanelMaintenance_lblConfigureRepositoriesDescription = "PanelMaintenance_lblConfigureRepositoriesDescription";
			public const string PanelMaintenance_FailedSavingBackup_Caption = "PanelMaintenance_FailedSavingBackup_Caption";
			public const string PanelMaintenance_FailedSavingBackup_InternalError = "PanelMaintenance_FailedSavingBackup_InternalError";
			public const string PanelMaintenance_SaveLogsBackup_Title = "PanelMaintenance_SaveLogsBackup_Title";
			public const string PanelMaintenance_LogsBackupFiles = "PanelMaintenance_LogsBackupFiles";
			public const string PanelMaintenance_LogsBackup_Confirmation_Caption = "PanelMaintenance_LogsBackup_Confirmation_Caption";
			public const string PanelMaintenance_LogsBackup_Confirmation_Text = "PanelMaintenance_LogsBackup_Confirmation_Text";
			public const string PanelMaintenance_lblDBServer = "PanelMaintenance_lblDBServer";
			public const string PanelMaintenance_InternalDB = "PanelMaintenance_InternalDB";
			public const string PanelMaintenance_ExternalDB = "PanelMaintenance_ExternalDB";
			public const string PanelMaintenance_InvalidePassword_Title = "PanelMaintenance_InvalidePassword_Title";
			public const string PanelMaintenance_InvalidePassword = "PanelMaintenance_InvalidePassword";
		}
		#endregion
	}
}
