/*
 * A modal settings form lets the user edit how many days each log kind and the file shadows are
 * kept, and whether the database size quota is automatic or manual with a maximum size. The
 * constructor stores a string-keyed configuration and a shadowing configuration, builds the
 * designer controls, sets the font and calls Init, which localizes every text, loads the values,
 * fills the "actual" labels and clears the dirty flag. The Load handler lays out each group and
 * grows it and the form to fit. The Closing handler runs only for OK: it may warn and cancel, and
 * otherwise writes every value back. The public Dirty flag is raised by the change handlers of the
 * editable controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using Caltavex.Common.Events;
using Caltavex.Protector.Admin.App.UI.Controls;
using Caltavex.Utils;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Config;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.Basic;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
	/// <summary>
	/// Summary description for DBMaintenanceSettingsDialog.
	/// </summary>
	public class DbMaintenanceSettingsDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Places the depth group on row 0, the disk-space group on row 1, and the help, OK and
		/// Cancel buttons on row 3, all spanning the form's three columns.
		/// </summary>
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutMain;
		private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox gbDbDepth;
		private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox gbDiskSpace;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnOk;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCancel;
		/// <summary>
		/// Lays out the depth group in three columns: caption label, actual days label and required
		/// days box.
		/// </summary>
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutDbDepth;
		/// <summary>
		/// Lays out the disk-space group: description, the two radio buttons, the current and
		/// maximum size rows, then the shadow warning.
		/// </summary>
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutDiskSpace;
		/// <summary>
		/// The three actual-days labels, like the HDE, admin and shadow ones, are filled only in
		/// Init and are not refreshed when the boxes change.
		/// </summary>
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblServerLogsActual;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblDeviceLogsActual;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblDataLogsActual;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblServerLogs;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblDeviceLogs;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblDataLogs;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblRequired;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblActual;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Designer sets each box to a range of 1 to 99999 with the unlimited option turned off.
		/// </summary>
		private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox udDataLogs;
		private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox udDeviceLogs;
		private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox udServerLogs;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblDiskSpaceDescription;
		private System.Windows.Forms.Panel panel2;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton radioAutomatic;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton radioManual;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblCurrentSize;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblMaximumSize;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblCurrentSizeValue;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblMaximumSizeUnits;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblDbDepthDescription;
		private System.ComponentModel.IContainer components;
		private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox udMaximumSize;
		private Caltavex.UI.Common.Controls.Basic.HelpButton hlpPictureBox_;
		/// <summary>
		/// Opened in the constructor before InitializeComponent, and used by Init for texts and by
		/// the Closing handler for the warning message.
		/// </summary>
		private System.Resources.ResourceManager resourceManager_;
		/// <summary>
		/// Read through string keys whose boxed values are cast to int or bool, so a key holding
		/// another type throws InvalidCastException in Init or in Closing.
		/// </summary>
		private Caltavex.Utils.Config.IConfiguration dbAdminConfig_;
		/// <summary>
		/// Its Depth is read in Init and written in the Closing handler after the OK path succeeds.
		/// </summary>
		private Caltavex.Common.Events.FileShadowingConfiguration fileShadowingConfiguration_;
		private Caltavex.Utils.Licensing.ILicensingInfo licensingInfo_;
		/// <summary>
		/// Starts false, is set by every change handler, and is reset at the end of Init so that
		/// loading values does not count as a change.
		/// </summary>
		private bool dirty_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblShadow;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblShadowActual;
		private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox udShadow;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblShadowWarning;
		private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox udHDELogs;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblHDELogsActual;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblHDELogs;
		private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox udAdminLogs;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblAdminLogsActual;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblAdminLogs;
	
		public DbMaintenanceSettingsDialog(
			Caltavex.Utils.Config.IConfiguration dbAdminConfig,
			Caltavex.Common.Events.FileShadowingConfiguration fileShadowingConfig,
			bool showDiskSpace,
			Caltavex.Utils.Licensing.ILicensingInfo licensingInfo)
		{
			// Only dbAdminConfig is checked. fileShadowingConfig must not be null either, since
			// Init reads its Depth.
			if (dbAdminConfig == null)
			{
				throw new ArgumentNullException("dbAdminConfig");
			}

			// Must run before Init, which reads every localized text through this manager.
			resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
			dbAdminConfig_ = dbAdminConfig;
			fileShadowingConfiguration_ = fileShadowingConfig;
			licensingInfo_ = licensingInfo;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            
			// Assigning Font raises OnFontChanged, which sets the fonts of lblActual and
			// lblRequired, so this has to come after InitializeComponent has created them.
			Font = LocalizationUtils.NormalFont;

			//
			// Some theme settings may change Control behavior
			// that in WinForms should not be auto scaled.
			//
			this.AutoScaleMode = AutoScaleMode.None;

			// Runs after InitializeComponent and the font change because it reads control sizes
			// that depend on both.
			Init(showDiskSpace);
		}

		/// <summary>
		/// Set by the change handlers of the data, device, server, HDE and admin log boxes, the
		/// shadow box, the maximum size box and both radio buttons.
		/// </summary>
		public bool Dirty
		{
			get {return dirty_;}
		}

		/// <summary>
		/// The getter reads only radioAutomatic, so the mode is manual whenever that button is
		/// unchecked.
		/// </summary>
		private bool AutomaticQuotaManagement
		{
			get {return radioAutomatic.Checked;}
			set
			{
				radioAutomatic.Checked = value;
				// Both buttons are set so that exactly one stays checked. Setting Checked to false
				// on one radio button does not check the other.
				radioManual.Checked = !value;
				// Called directly because CheckedChanged does not fire when the value is
				// unchanged, so the enabled state would otherwise not be refreshed.
				UpdateControls();
			}
		}

        private void UpdateControls()
        {
            // The size controls are usable only in manual mode; in automatic mode they stay
            // visible but disabled.
            lblCurrentSize.Enabled = !AutomaticQuotaManagement;
            lblCurrentSizeValue.Enabled = !AutomaticQuotaManagement;
            lblMaximumSize.Enabled = !AutomaticQuotaManagement;
            udMaximumSize.Enabled = !AutomaticQuotaManagement;
            lblMaximumSizeUnits.Enabled = !AutomaticQuotaManagement;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// The container holds the three grid-bag layouts, which were created with it as owner,
			// so disposing it frees them along with the form.
			if( disposing )
			{
				if (components != null) 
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DbMaintenanceSettingsDialog));
            this.gridBagLayoutMain = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gbDbDepth = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.udAdminLogs = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.lblAdminLogsActual = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblAdminLogs = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.udHDELogs = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.lblHDELogsActual = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblHDELogs = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.udShadow = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.lblShadowActual = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblShadow = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.udServerLogs = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.udDeviceLogs = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.udDataLogs = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblServerLogsActual = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblDeviceLogsActual = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblDataLogsActual = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblServerLogs = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblDeviceLogs = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblDataLogs = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblRequired = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblActual = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblDbDepthDescription = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.gbDiskSpace = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.lblShadowWarning = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.udMaximumSize = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.lblMaximumSizeUnits = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblCurrentSizeValue = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblMaximumSize = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblCurrentSize = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.radioManual = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.radioAutomatic = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.lblDiskSpaceDescription = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.btnOk = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.hlpPictureBox_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.gridBagLayoutDbDepth = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridBagLayoutDiskSpace = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain)).BeginInit();
            this.gbDbDepth.SuspendLayout();
            this.gbDiskSpace.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutDbDepth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutDiskSpace)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayoutMain
            // 
            this.gridBagLayoutMain.BottomMargin = 10;
            this.gridBagLayoutMain.ContainerControl = ((System.Windows.Forms.Control)(this));
            this.gridBagLayoutMain.HorzFarMargin = 10;
            this.gridBagLayoutMain.HorzNearMargin = 10;
            this.gridBagLayoutMain.TopMargin = 10;
            // 
            // gbDbDepth
            // 
            this.gbDbDepth.AutoSize = true;
            this.gridBagLayoutMain.SetConstraints(this.gbDbDepth, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.gbDbDepth.Controls.Add(this.udAdminLogs);
            this.gbDbDepth.Controls.Add(this.lblAdminLogsActual);
            this.gbDbDepth.Controls.Add(this.lblAdminLogs);
            this.gbDbDepth.Controls.Add(this.udHDELogs);
            this.gbDbDepth.Controls.Add(this.lblHDELogsActual);
            this.gbDbDepth.Controls.Add(this.lblHDELogs);
            this.gbDbDepth.Controls.Add(this.udShadow);
            this.gbDbDepth.Controls.Add(this.lblShadowActual);
            this.gbDbDepth.Controls.Add(this.lblShadow);
            this.gbDbDepth.Controls.Add(this.udServerLogs);
            this.gbDbDepth.Controls.Add(this.udDeviceLogs);
            this.gbDbDepth.Controls.Add(this.udDataLogs);
            this.gbDbDepth.Controls.Add(this.panel1);
            this.gbDbDepth.Controls.Add(this.lblServerLogsActual);
            this.gbDbDepth.Controls.Add(this.lblDeviceLogsActual);
            this.gbDbDepth.Controls.Add(this.lblDataLogsActual);
            this.gbDbDepth.Controls.Add(this.lblServerLogs);
            this.gbDbDepth.Controls.Add(this.lblDeviceLogs);
            this.gbDbDepth.Controls.Add(this.lblDataLogs);
            this.gbDbDepth.Controls.Add(this.lblRequired);
            this.gbDbDepth.Controls.Add(this.lblActual);
            this.gbDbDepth.Controls.Add(this.lblDbDepthDescription);
            this.gbDbDepth.Location = new System.Drawing.Point(10, 10);
            this.gridBagLayoutMain.SetMinimumSize(this.gbDbDepth, new System.Drawing.Size(350, 300));
            this.gbDbDepth.Name = "gbDbDepth";
            this.gbDbDepth.PreferredSize = new System.Drawing.Size(350, 300);
            this.gridBagLayoutMain.SetPreferredSize(this.gbDbDepth, new System.Drawing.Size(350, 300));
            this.gbDbDepth.Size = new System.Drawing.Size(350, 300);
            this.gbDbDepth.TabIndex = 0;
            this.gbDbDepth.TabStop = false;
            this.gbDbDepth.Text = "gbDbDepth";
            // 
            // udAdminLogs
            // 
            this.udAdminLogs.AutoSize = true;
            this.udAdminLogs.BackColor = System.Drawing.Color.White;
            this.gridBagLayoutDbDepth.SetConstraints(this.udAdminLogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 6, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(3, 0, 30, 10), 0, 0, false));
            this.udAdminLogs.EnableUnlimited = false;
            this.udAdminLogs.Location = new System.Drawing.Point(236, 183);
            this.udAdminLogs.Max = ((long)(99999));
            this.udAdminLogs.Min = ((long)(1));
            this.gridBagLayoutDbDepth.SetMinimumSize(this.udAdminLogs, new System.Drawing.Size(73, 19));
            this.udAdminLogs.Name = "udAdminLogs";
            this.gridBagLayoutDbDepth.SetPreferredSize(this.udAdminLogs, new System.Drawing.Size(73, 19));
            this.udAdminLogs.Size = new System.Drawing.Size(73, 19);
            this.udAdminLogs.TabIndex = 32;
            this.udAdminLogs.UnlimitedText = "unlimited";
            this.udAdminLogs.Value = ((long)(1));
            this.udAdminLogs.OnValueChange += new System.EventHandler(this.udServerLogs_OnValueChange);
            // 
            // lblAdminLogsActual
            // 
            this.lblAdminLogsActual.AutoSize = true;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblAdminLogsActual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 6, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 10), 0, 0, false));
            this.lblAdminLogsActual.Location = new System.Drawing.Point(121, 186);
            this.lblAdminLogsActual.Name = "lblAdminLogsActual";
            this.lblAdminLogsActual.Size = new System.Drawing.Size(99, 13);
            this.lblAdminLogsActual.TabIndex = 31;
            this.lblAdminLogsActual.Text = "lblAdminLogsActual";
            // 
            // lblAdminLogs
            // 
            this.lblAdminLogs.AutoSize = true;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblAdminLogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 30, 10), 0, 0, false));
            this.lblAdminLogs.Location = new System.Drawing.Point(15, 186);
            this.lblAdminLogs.Name = "lblAdminLogs";
            this.lblAdminLogs.Size = new System.Drawing.Size(69, 13);
            this.lblAdminLogs.TabIndex = 30;
            this.lblAdminLogs.Text = "lblAdminLogs";
            // 
            // udHDELogs
            // 
            this.udHDELogs.AutoSize = true;
            this.udHDELogs.BackColor = System.Drawing.Color.White;
            this.gridBagLayoutDbDepth.SetConstraints(this.udHDELogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 4, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(3, 0, 30, 10), 0, 0, false));
            this.udHDELogs.EnableUnlimited = false;
            this.udHDELogs.Location = new System.Drawing.Point(236, 125);
            this.udHDELogs.Max = ((long)(99999));
            this.udHDELogs.Min = ((long)(1));
            this.gridBagLayoutDbDepth.SetMinimumSize(this.udHDELogs, new System.Drawing.Size(73, 19));
            this.udHDELogs.Name = "udHDELogs";
            this.gridBagLayoutDbDepth.SetPreferredSize(this.udHDELogs, new System.Drawing.Size(73, 19));
            this.udHDELogs.Size = new System.Drawing.Size(73, 19);
            this.udHDELogs.TabIndex = 29;
            this.udHDELogs.UnlimitedText = "unlimited";
            this.udHDELogs.Value = ((long)(1));
            this.udHDELogs.OnValueChange += new System.EventHandler(this.udServerLogs_OnValueChange);
            // 
            // lblHDELogsActual
            // 
            this.lblHDELogsActual.AutoSize = true;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblHDELogsActual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 10), 0, 0, false));
            this.lblHDELogsActual.Location = new System.Drawing.Point(124, 128);
            this.lblHDELogsActual.Name = "lblHDELogsActual";
            this.lblHDELogsActual.Size = new System.Drawing.Size(93, 13);
            this.lblHDELogsActual.TabIndex = 28;
            this.lblHDELogsActual.Text = "lblHDELogsActual";
            // 
            // lblHDELogs
            // 
            this.lblHDELogs.AutoSize = true;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblHDELogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 30, 10), 0, 0, false));
            this.lblHDELogs.Location = new System.Drawing.Point(15, 128);
            this.lblHDELogs.Name = "lblHDELogs";
            this.lblHDELogs.Size = new System.Drawing.Size(63, 13);
            this.lblHDELogs.TabIndex = 27;
            this.lblHDELogs.Text = "lblHDELogs";
            // 
            // udShadow
            // 
            this.udShadow.AutoSize = true;
            this.udShadow.BackColor = System.Drawing.Color.White;
            this.gridBagLayoutDbDepth.SetConstraints(this.udShadow, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 8, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(3, 0, 30, 5), 0, 0, false));
            this.udShadow.EnableUnlimited = false;
            this.udShadow.Location = new System.Drawing.Point(236, 241);
            this.udShadow.Max = ((long)(99999));
            this.udShadow.Min = ((long)(1));
            this.udShadow.Name = "udShadow";
            this.udShadow.Size = new System.Drawing.Size(73, 19);
            this.udShadow.TabIndex = 3;
            this.udShadow.UnlimitedText = "unlimited";
            this.udShadow.Value = ((long)(1));
            this.udShadow.OnValueChange += new System.EventHandler(this.udServerLogs_OnValueChange);
            // 
            // lblShadowActual
            // 
            this.lblShadowActual.AutoSize = true;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblShadowActual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 8, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
            this.lblShadowActual.Location = new System.Drawing.Point(128, 244);
            this.lblShadowActual.Name = "lblShadowActual";
            this.lblShadowActual.Size = new System.Drawing.Size(86, 13);
            this.lblShadowActual.TabIndex = 26;
            this.lblShadowActual.Text = "lblShadowActual";
            // 
            // lblShadow
            // 
            this.lblShadow.AutoSize = true;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblShadow, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 8, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 30, 5), 0, 0, false));
            this.lblShadow.Location = new System.Drawing.Point(15, 244);
            this.lblShadow.Name = "lblShadow";
            this.lblShadow.Size = new System.Drawing.Size(56, 13);
            this.lblShadow.TabIndex = 25;
            this.lblShadow.Text = "lblShadow";
            // 
            // udServerLogs
            // 
            this.udServerLogs.AutoSize = true;
            this.udServerLogs.BackColor = System.Drawing.Color.White;
            this.gridBagLayoutDbDepth.SetConstraints(this.udServerLogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 7, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(3, 0, 30, 10), 0, 0, false));
            this.udServerLogs.EnableUnlimited = false;
            this.udServerLogs.Location = new System.Drawing.Point(236, 212);
            this.udServerLogs.Max = ((long)(99999));
            this.udServerLogs.Min = ((long)(1));
            this.udServerLogs.Name = "udServerLogs";
            this.udServerLogs.Size = new System.Drawing.Size(73, 19);
            this.udServerLogs.TabIndex = 2;
            this.udServerLogs.UnlimitedText = "unlimited";
            this.udServerLogs.Value = ((long)(1));
            this.udServerLogs.OnValueChange += new System.EventHandler(this.udServerLogs_OnValueChange);
            // 
            // udDeviceLogs
            // 
            this.udDeviceLogs.AutoSize = true;
            this.udDeviceLogs.BackColor = System.Drawing.Color.White;
            this.gridBagLayoutDbDepth.SetConstraints(this.udDeviceLogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(3, 0, 30, 10), 0, 0, false));
            this.udDeviceLogs.EnableUnlimited = false;
            this.udDeviceLogs.Location = new System.Drawing.Point(236, 96);
            this.udDeviceLogs.Max = ((long)(99999));
            this.udDeviceLogs.Min = ((long)(1));
            this.udDeviceLogs.Name = "udDeviceLogs";
            this.udDeviceLogs.Size = new System.Drawing.Size(73, 19);
            this.udDeviceLogs.TabIndex = 1;
            this.udDeviceLogs.UnlimitedText = "unlimited";
            this.udDeviceLogs.Value = ((long)(1));
            this.udDeviceLogs.OnValueChange += new System.EventHandler(this.udFileLogs_OnValueChange);
            // 
            // udDataLogs
            // 
            this.udDataLogs.AutoSize = true;
            this.udDataLogs.BackColor = System.Drawing.Color.White;
            this.gridBagLayoutDbDepth.SetConstraints(this.udDataLogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(3, 0, 30, 10), 0, 0, false));
            this.udDataLogs.EnableUnlimited = false;
            this.udDataLogs.Location = new System.Drawing.Point(236, 67);
            this.udDataLogs.Max = ((long)(99999));
            this.udDataLogs.Min = ((long)(1));
            this.udDataLogs.Name = "udDataLogs";
            this.udDataLogs.Size = new System.Drawing.Size(73, 19);
            this.udDataLogs.TabIndex = 0;
            this.udDataLogs.UnlimitedText = "unlimited";
            this.udDataLogs.Value = ((long)(1));
            this.udDataLogs.OnValueChange += new System.EventHandler(this.udClientLogs_OnValueChange);
            // 
            // panel1
            // 
            this.gridBagLayoutDbDepth.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 9, 3, 1, 0, 1, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.gridBagLayoutDbDepth.SetMinimumSize(this.panel1, new System.Drawing.Size(0, 0));
            this.panel1.Name = "panel1";
            this.gridBagLayoutDbDepth.SetPreferredSize(this.panel1, new System.Drawing.Size(0, 0));
            this.panel1.Size = new System.Drawing.Size(0, 0);
            this.panel1.TabIndex = 21;
            // 
            // lblServerLogsActual
            // 
            this.lblServerLogsActual.AutoSize = true;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblServerLogsActual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 7, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 10), 0, 0, false));
            this.lblServerLogsActual.Location = new System.Drawing.Point(120, 215);
            this.lblServerLogsActual.Name = "lblServerLogsActual";
            this.lblServerLogsActual.Size = new System.Drawing.Size(101, 13);
            this.lblServerLogsActual.TabIndex = 20;
            this.lblServerLogsActual.Text = "lblServerLogsActual";
            // 
            // lblDeviceLogsActual
            // 
            this.lblDeviceLogsActual.AutoSize = true;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblDeviceLogsActual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 10), 0, 0, false));
            this.lblDeviceLogsActual.Location = new System.Drawing.Point(119, 99);
            this.lblDeviceLogsActual.Name = "lblDeviceLogsActual";
            this.lblDeviceLogsActual.Size = new System.Drawing.Size(104, 13);
            this.lblDeviceLogsActual.TabIndex = 19;
            this.lblDeviceLogsActual.Text = "lblDeviceLogsActual";
            // 
            // lblDataLogsActual
            // 
            this.lblDataLogsActual.AutoSize = true;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblDataLogsActual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 10), 0, 0, false));
            this.lblDataLogsActual.Location = new System.Drawing.Point(124, 70);
            this.lblDataLogsActual.Name = "lblDataLogsActual";
            this.lblDataLogsActual.Size = new System.Drawing.Size(93, 13);
            this.lblDataLogsActual.TabIndex = 18;
            this.lblDataLogsActual.Text = "lblDataLogsActual";
            // 
            // lblServerLogs
            // 
            this.lblServerLogs.AutoSize = true;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblServerLogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 30, 10), 0, 0, false));
            this.lblServerLogs.Location = new System.Drawing.Point(15, 215);
            this.lblServerLogs.Name = "lblServerLogs";
            this.lblServerLogs.Size = new System.Drawing.Size(71, 13);
            this.lblServerLogs.TabIndex = 17;
            this.lblServerLogs.Text = "lblServerLogs";
            // 
            // lblDeviceLogs
            // 
            this.lblDeviceLogs.AutoSize = true;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblDeviceLogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 30, 10), 0, 0, false));
            this.lblDeviceLogs.Location = new System.Drawing.Point(15, 99);
            this.lblDeviceLogs.Name = "lblDeviceLogs";
            this.lblDeviceLogs.Size = new System.Drawing.Size(74, 13);
            this.lblDeviceLogs.TabIndex = 16;
            this.lblDeviceLogs.Text = "lblDeviceLogs";
            // 
            // lblDataLogs
            // 
            this.lblDataLogs.AutoSize = true;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblDataLogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 30, 10), 0, 0, false));
            this.lblDataLogs.Location = new System.Drawing.Point(15, 70);
            this.lblDataLogs.Name = "lblDataLogs";
            this.lblDataLogs.Size = new System.Drawing.Size(63, 13);
            this.lblDataLogs.TabIndex = 15;
            this.lblDataLogs.Text = "lblDataLogs";
            // 
            // lblRequired
            // 
            this.lblRequired.AutoSize = true;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblRequired, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(3, 0, 30, 10), 0, 0, false));
            this.lblRequired.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblRequired.Location = new System.Drawing.Point(236, 44);
            this.lblRequired.Name = "lblRequired";
            this.lblRequired.Size = new System.Drawing.Size(60, 13);
            this.lblRequired.TabIndex = 14;
            this.lblRequired.Text = "lblRequired";
            // 
            // lblActual
            // 
            this.lblActual.AutoSize = true;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblActual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 10), 0, 0, false));
            this.lblActual.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblActual.Location = new System.Drawing.Point(147, 44);
            this.lblActual.Name = "lblActual";
            this.lblActual.Size = new System.Drawing.Size(47, 13);
            this.lblActual.TabIndex = 13;
            this.lblActual.Text = "lblActual";
            // 
            // lblDbDepthDescription
            // 
            this.lblDbDepthDescription.BackColor = System.Drawing.SystemColors.Control;
            this.gridBagLayoutDbDepth.SetConstraints(this.lblDbDepthDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 1, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.lblDbDepthDescription.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblDbDepthDescription.Location = new System.Drawing.Point(15, 25);
            this.gridBagLayoutDbDepth.SetMinimumSize(this.lblDbDepthDescription, new System.Drawing.Size(320, 14));
            this.lblDbDepthDescription.Name = "lblDbDepthDescription";
            this.gridBagLayoutDbDepth.SetPreferredSize(this.lblDbDepthDescription, new System.Drawing.Size(320, 14));
            this.lblDbDepthDescription.Size = new System.Drawing.Size(320, 14);
            this.lblDbDepthDescription.TabIndex = 0;
            this.lblDbDepthDescription.Text = "lblDbDepthDescription";
            // 
            // gbDiskSpace
            // 
            this.gridBagLayoutMain.SetConstraints(this.gbDiskSpace, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 0, 1, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.gbDiskSpace.Controls.Add(this.lblShadowWarning);
            this.gbDiskSpace.Controls.Add(this.panel2);
            this.gbDiskSpace.Controls.Add(this.udMaximumSize);
            this.gbDiskSpace.Controls.Add(this.lblMaximumSizeUnits);
            this.gbDiskSpace.Controls.Add(this.lblCurrentSizeValue);
            this.gbDiskSpace.Controls.Add(this.lblMaximumSize);
            this.gbDiskSpace.Controls.Add(this.lblCurrentSize);
            this.gbDiskSpace.Controls.Add(this.radioManual);
            this.gbDiskSpace.Controls.Add(this.radioAutomatic);
            this.gbDiskSpace.Controls.Add(this.lblDiskSpaceDescription);
            this.gbDiskSpace.Location = new System.Drawing.Point(10, 320);
            this.gridBagLayoutMain.SetMinimumSize(this.gbDiskSpace, new System.Drawing.Size(350, 239));
            this.gbDiskSpace.Name = "gbDiskSpace";
            this.gbDiskSpace.PreferredSize = new System.Drawing.Size(350, 239);
            this.gridBagLayoutMain.SetPreferredSize(this.gbDiskSpace, new System.Drawing.Size(350, 239));
            this.gbDiskSpace.Size = new System.Drawing.Size(350, 239);
            this.gbDiskSpace.TabIndex = 1;
            this.gbDiskSpace.TabStop = false;
            this.gbDiskSpace.Text = "gbDiskSpace";
            // 
            // lblShadowWarning
            // 
            this.lblShadowWarning.BackColor = System.Drawing.SystemColors.Control;
            this.gridBagLayoutDiskSpace.SetConstraints(this.lblShadowWarning, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 3, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 5), 0, 0, false));
            this.lblShadowWarning.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblShadowWarning.Location = new System.Drawing.Point(15, 177);
            this.gridBagLayoutDiskSpace.SetMinimumSize(this.lblShadowWarning, new System.Drawing.Size(320, 14));
            this.lblShadowWarning.Name = "lblShadowWarning";
            this.gridBagLayoutDiskSpace.SetPreferredSize(this.lblShadowWarning, new System.Drawing.Size(320, 14));
            this.lblShadowWarning.Size = new System.Drawing.Size(320, 14);
            this.lblShadowWarning.TabIndex = 27;
            this.lblShadowWarning.Text = "lblShadowWarning";
            // 
            // panel2
            // 
            this.gridBagLayoutDiskSpace.SetConstraints(this.panel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0, 1, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.gridBagLayoutDiskSpace.SetMinimumSize(this.panel2, new System.Drawing.Size(0, 0));
            this.panel2.Name = "panel2";
            this.gridBagLayoutDiskSpace.SetPreferredSize(this.panel2, new System.Drawing.Size(0, 0));
            this.panel2.Size = new System.Drawing.Size(0, 0);
            this.panel2.TabIndex = 26;
            // 
            // udMaximumSize
            // 
            this.udMaximumSize.AutoSize = true;
            this.udMaximumSize.BackColor = System.Drawing.Color.White;
            this.gridBagLayoutDiskSpace.SetConstraints(this.udMaximumSize, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.udMaximumSize.EnableUnlimited = false;
            this.udMaximumSize.Location = new System.Drawing.Point(146, 148);
            this.udMaximumSize.Max = ((long)(99999));
            this.udMaximumSize.Min = ((long)(1));
            this.udMaximumSize.Name = "udMaximumSize";
            this.udMaximumSize.Size = new System.Drawing.Size(73, 19);
            this.udMaximumSize.TabIndex = 2;
            this.udMaximumSize.UnlimitedText = "unlimited";
            this.udMaximumSize.Value = ((long)(1));
            this.udMaximumSize.OnValueChange += new System.EventHandler(this.udMaximumSize_OnValueChange);
            // 
            // lblMaximumSizeUnits
            // 
            this.lblMaximumSizeUnits.AutoSize = true;
            this.gridBagLayoutDiskSpace.SetConstraints(this.lblMaximumSizeUnits, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 4, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblMaximumSizeUnits.Location = new System.Drawing.Point(224, 151);
            this.lblMaximumSizeUnits.Name = "lblMaximumSizeUnits";
            this.lblMaximumSizeUnits.Size = new System.Drawing.Size(105, 13);
            this.lblMaximumSizeUnits.TabIndex = 17;
            this.lblMaximumSizeUnits.Text = "lblMaximumSizeUnits";
            // 
            // lblCurrentSizeValue
            // 
            this.lblCurrentSizeValue.AutoSize = true;
            this.gridBagLayoutDiskSpace.SetConstraints(this.lblCurrentSizeValue, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 2, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.lblCurrentSizeValue.Location = new System.Drawing.Point(146, 130);
            this.lblCurrentSizeValue.Name = "lblCurrentSizeValue";
            this.lblCurrentSizeValue.Size = new System.Drawing.Size(98, 13);
            this.lblCurrentSizeValue.TabIndex = 16;
            this.lblCurrentSizeValue.Text = "lblCurrentSizeValue";
            // 
            // lblMaximumSize
            // 
            this.lblMaximumSize.AutoSize = true;
            this.gridBagLayoutDiskSpace.SetConstraints(this.lblMaximumSize, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(30, 0, 20, 0), 0, 0, false));
            this.lblMaximumSize.Location = new System.Drawing.Point(45, 151);
            this.lblMaximumSize.Name = "lblMaximumSize";
            this.lblMaximumSize.Size = new System.Drawing.Size(81, 13);
            this.lblMaximumSize.TabIndex = 15;
            this.lblMaximumSize.Text = "lblMaximumSize";
            // 
            // lblCurrentSize
            // 
            this.lblCurrentSize.AutoSize = true;
            this.gridBagLayoutDiskSpace.SetConstraints(this.lblCurrentSize, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(30, 0, 20, 5), 0, 0, false));
            this.lblCurrentSize.Location = new System.Drawing.Point(45, 130);
            this.lblCurrentSize.Name = "lblCurrentSize";
            this.lblCurrentSize.Size = new System.Drawing.Size(71, 13);
            this.lblCurrentSize.TabIndex = 14;
            this.lblCurrentSize.Text = "lblCurrentSize";
            // 
            // radioManual
            // 
            this.radioManual.AutoSize = true;
            this.gridBagLayoutDiskSpace.SetConstraints(this.radioManual, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 3, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.radioManual.Location = new System.Drawing.Point(15, 96);
            this.radioManual.Name = "radioManual";
            this.radioManual.Size = new System.Drawing.Size(98, 24);
            this.radioManual.TabIndex = 1;
            this.radioManual.Text = "radioManual";
            this.radioManual.CheckedChanged += new System.EventHandler(this.radioManual_CheckedChanged);
            // 
            // radioAutomatic
            // 
            this.radioAutomatic.AutoSize = true;
            this.gridBagLayoutDiskSpace.SetConstraints(this.radioAutomatic, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.radioAutomatic.Location = new System.Drawing.Point(15, 67);
            this.radioAutomatic.Name = "radioAutomatic";
            this.radioAutomatic.Size = new System.Drawing.Size(112, 24);
            this.radioAutomatic.TabIndex = 0;
            this.radioAutomatic.Text = "radioAutomatic";
            this.radioAutomatic.CheckedChanged += new System.EventHandler(this.radioAutomatic_CheckedChanged);
            // 
            // lblDiskSpaceDescription
            // 
            this.lblDiskSpaceDescription.BackColor = System.Drawing.SystemColors.Control;
            this.gridBagLayoutDiskSpace.SetConstraints(this.lblDiskSpaceDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 1, 1, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.lblDiskSpaceDescription.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblDiskSpaceDescription.Location = new System.Drawing.Point(15, 31);
            this.gridBagLayoutDiskSpace.SetMinimumSize(this.lblDiskSpaceDescription, new System.Drawing.Size(320, 14));
            this.lblDiskSpaceDescription.Name = "lblDiskSpaceDescription";
            this.gridBagLayoutDiskSpace.SetPreferredSize(this.lblDiskSpaceDescription, new System.Drawing.Size(320, 14));
            this.lblDiskSpaceDescription.Size = new System.Drawing.Size(320, 14);
            this.lblDiskSpaceDescription.TabIndex = 1;
            this.lblDiskSpaceDescription.Text = "lblDiskSpaceDescription";
            // 
            // btnOk
            // 
            this.btnOk.AutoSize = true;
            this.gridBagLayoutMain.SetConstraints(this.btnOk, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(3)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.HGap = 15;
            this.btnOk.Location = new System.Drawing.Point(200, 569);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(67, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "btnOK";
            this.btnOk.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.gridBagLayoutMain.SetConstraints(this.btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(3)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.HGap = 15;
            this.btnCancel.Location = new System.Drawing.Point(272, 569);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "btnCancel";
            this.btnCancel.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // hlpPictureBox_
            // 
            this.gridBagLayoutMain.SetConstraints(this.hlpPictureBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.hlpPictureBox_.Disable = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Disable")));
            this.hlpPictureBox_.HelpTopic = "HelpTopics_General_Base";
            this.hlpPictureBox_.Location = new System.Drawing.Point(10, 569);
            this.hlpPictureBox_.MouseOver = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.MouseOver")));
            this.hlpPictureBox_.Name = "_hlpPictureBox";
            this.hlpPictureBox_.Normal = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Normal")));
            this.hlpPictureBox_.Pressed = false;
            this.hlpPictureBox_.Selected = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Selected")));
            this.hlpPictureBox_.Size = new System.Drawing.Size(23, 23);
            this.hlpPictureBox_.TabIndex = 4;
            this.hlpPictureBox_.TabStop = false;
            // 
            // gridBagLayoutDbDepth
            // 
            this.gridBagLayoutDbDepth.BottomMargin = 15;
            this.gridBagLayoutDbDepth.ContainerControl = ((System.Windows.Forms.Control)(this.gbDbDepth));
            this.gridBagLayoutDbDepth.HorzFarMargin = 15;
            this.gridBagLayoutDbDepth.HorzNearMargin = 15;
            this.gridBagLayoutDbDepth.TopMargin = 20;
            // 
            // gridBagLayoutDiskSpace
            // 
            this.gridBagLayoutDiskSpace.BottomMargin = 10;
            this.gridBagLayoutDiskSpace.ContainerControl = ((System.Windows.Forms.Control)(this.gbDiskSpace));
            this.gridBagLayoutDiskSpace.HorzFarMargin = 15;
            this.gridBagLayoutDiskSpace.HorzNearMargin = 15;
            this.gridBagLayoutDiskSpace.TopMargin = 10;
            // 
            // DbMaintenanceSettingsDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(370, 602);
            this.Controls.Add(this.hlpPictureBox_);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.gbDiskSpace);
            this.Controls.Add(this.gbDbDepth);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DbMaintenanceSettingsDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DbMaintenanceSettingsDialog";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DbMaintenanceSettingsDialog_Closing);
            this.Load += new System.EventHandler(this.DbMaintenanceSettingsDialog_Load);
            this.BackColorChanged += new System.EventHandler(this.DbMaintenanceSettingsDialog_BackColorChanged);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain)).EndInit();
            this.gbDbDepth.ResumeLayout(false);
            this.gbDbDepth.PerformLayout();
            this.gbDiskSpace.ResumeLayout(false);
            this.gbDiskSpace.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutDbDepth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutDiskSpace)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			// The header font is rebuilt on every font change so the two column headers keep the
			// form's font with underline added.
			_SetUnderlinedLables();
		}

		private void _SetUnderlinedLables()
		{
			// The new font keeps the form's family and size, but its style is set to underline
			// alone, replacing any bold or italic. Both header labels share this single instance.
			Font underlinedLablesFont = new Font(Font, FontStyle.Underline);
			lblActual.Font = underlinedLablesFont;
			lblRequired.Font = underlinedLablesFont;
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			// These labels have BackColor set explicitly, so they no longer inherit it from the
			// form and must be updated by hand.
			lblDbDepthDescription.BackColor = BackColor;
			lblDiskSpaceDescription.BackColor = BackColor;
		}

		private void Init(bool showDiskSpace)
		{
			// Double-buffered user painting reduces flicker while the dialog draws.
			var flags = ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer;
			this.SetStyle(flags, true);
			this.UpdateStyles();

			// Layout is suspended while texts and values change, and ResumeLayout(true) below
			// applies the pending layout once.
			SuspendLayout();

			// Each text is looked up by a key from the nested Strings class. The designer texts
			// above are only placeholders until this runs.
			Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog);
			gbDbDepth.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_gbDbDepth);
			gbDiskSpace.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_gbDiskSpace);
			btnOk.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_btnOk);
			btnCancel.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_btnCancel);
			lblServerLogs.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_lblServerLogs);
			lblShadow.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_lblShadow);
			lblShadowWarning.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_lblShadowWarning);
			lblDeviceLogs.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_lblDeviceLogs);
			lblDataLogs.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_lblDataLogs);
			lblHDELogs.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_lblHDELogs);
			lblAdminLogs.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_lblAdminLogs);
			lblRequired.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_lblRequired);
			lblActual.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_lblActual);
			lblDiskSpaceDescription.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_lblDiskSpaceDescription);
			radioAutomatic.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_radioAutomatic);
			radioManual.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_radioManual);
			lblCurrentSize.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_lblCurrentSize);
			lblMaximumSize.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_lblMaximumSize);
			lblMaximumSizeUnits.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_SizeUnits);
			lblDbDepthDescription.Text = LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_lblDbDepthDescription);

			// Data logs
			udDataLogs.Value = (int)dbAdminConfig_["dataLogsMaxDays"];
			// Like the other depth reads, this casts the stored value to int. Assigning it raises
			// the box's change handler, which sets dirty_ until the reset below.
			udDeviceLogs.Value = (int)dbAdminConfig_["deviceLogsMaxDays"];
			udServerLogs.Value = (int)dbAdminConfig_["serverLogsMaxDays"];
			udHDELogs.Value = (int)dbAdminConfig_["hDELogsMaxDays"];
			udAdminLogs.Value = (int)dbAdminConfig_["adminLogsMaxDays"];
			// Depth is held in minutes and shown in days, e.g. 43200 minutes shows as 30.
			udShadow.Value = (long)(int)TimingUtils.ConvertTimeUnits(fileShadowingConfiguration_.Depth, TimeUnits.Minutes, TimeUnits.Days);

			//actual is min (max, actual) reported from server 
			lblDataLogsActual.Text = (udDataLogs.Value < (int)dbAdminConfig_["dataLogsActualDaysInt32"]) ? udDataLogs.Value.ToString() : ((int)dbAdminConfig_["dataLogsActualDaysInt32"]).ToString();

			// Equal values show the server figure; either way the smaller one is shown. For
			// example, 30 required with 45 on the server shows 30, and 30 required with 12 on the
			// server shows 12.
			lblDeviceLogsActual.Text = (udDeviceLogs.Value < (int)dbAdminConfig_["deviceLogsActualDaysInt32"]) ? udDeviceLogs.Value.ToString() : ((int)dbAdminConfig_["deviceLogsActualDaysInt32"]).ToString();
			// The configuration key is read twice, once for the comparison and once for the text,
			// so both reads give the same number only while the configuration is not changed
			// meanwhile.
			lblHDELogsActual.Text = (udHDELogs.Value < (int)dbAdminConfig_["hDELogsActualDaysInt32"]) ? udHDELogs.Value.ToString() : ((int)dbAdminConfig_["hDELogsActualDaysInt32"]).ToString();
			lblAdminLogsActual.Text = (udAdminLogs.Value < (int)dbAdminConfig_["adminLogsActualDaysInt32"]) ? udAdminLogs.Value.ToString() : ((int)dbAdminConfig_["adminLogsActualDaysInt32"]).ToString();
			lblServerLogsActual.Text = (udServerLogs.Value < (int)dbAdminConfig_["serverLogsActualDaysInt32"]) ? udServerLogs.Value.ToString() : ((int)dbAdminConfig_["serverLogsActualDaysInt32"]).ToString();
			// The shadow box holds days after the minute conversion above, and it is compared
			// against the server's day count the same way as the log rows.
			lblShadowActual.Text = (udShadow.Value < (int)dbAdminConfig_["shadowsActualDaysInt32"]) ? udShadow.Value.ToString() : ((int)dbAdminConfig_["shadowsActualDaysInt32"]).ToString();

			// Convert DB size from KB to MB
			double currentDbSizeMB = (int) dbAdminConfig_["currentDbSize"] / 1024.0;
			// The "f" format uses the culture's default number of decimals, e.g. 1536 KB shows as
			// 1.50 when that default is two.
			lblCurrentSizeValue.Text = String.Format("{0} {1}",currentDbSizeMB.ToString("f"), LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_SizeUnits));
			
			// The setter checks one button and unchecks the other, refreshes the size controls
			// and, when the state changes, raises CheckedChanged, which sets dirty_.
			AutomaticQuotaManagement = (bool)dbAdminConfig_["automaticQuotaManagement"];
			// Set after the quota mode so the enabled state is already right. The change this
			// causes is cleared by the dirty_ reset below.
			udMaximumSize.Value = (int)dbAdminConfig_["databaseQuotaLimit"]; // assume consistency
		

			// The texts are localized above, so the final widths are known only now. Both buttons
			// take the wider of the two.
			int width = Math.Max(btnOk.Width, btnCancel.Width);
			//Turn off auto resize so that the size actually takes effect
			btnOk.AutoSize = false;
			// With AutoSize still on, the width assignments below would be overridden by the
			// control's own sizing.
			btnCancel.AutoSize = false;
			btnOk.Width = width;
			btnCancel.Width = width;
			
			// Replaces the form icon once the texts and values are in place.
			Icon = ControlUtils.CompanyIcon;

			// Reset only after every value is loaded. Setting the up-down values and
			// AutomaticQuotaManagement above raises the change handlers, which set dirty_.
			dirty_ = false;

			// Overrides the general topic that the designer assigned to the help button.
			hlpPictureBox_.HelpTopic = HelpTopics.CommonAppControls.Administration.DBMaintenance;

			// The form shrinks by the group's height so no empty band is left where the hidden
			// group was.
			if (!showDiskSpace)
			{
				// Done before ResumeLayout so that the shrink and the hiding are applied in one
				// layout pass.
				Height -= gbDiskSpace.Height;
				gbDiskSpace.Visible = false;
			}

			// Passing true forces the layout that was held back since SuspendLayout to run now.
			ResumeLayout(true);
		}

		/// <summary>
		/// Switching modes changes both buttons, so this handler and radioManual_CheckedChanged
		/// each run. Each one refreshes the controls and marks the form dirty.
		/// </summary>
		private void radioAutomatic_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControls();
			dirty_ = true;
		}

		/// <summary>
		/// Runs alongside radioAutomatic_CheckedChanged, since unchecking one button and checking
		/// the other both raise CheckedChanged.
		/// </summary>
		private void radioManual_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControls();
			dirty_ = true;
		}

		/// <summary>
		/// Wired only to udDataLogs.
		/// </summary>
		private void udClientLogs_OnValueChange(object sender, EventArgs e)
		{
			dirty_ = true;
		}

		/// <summary>
		/// Wired only to udDeviceLogs.
		/// </summary>
		private void udFileLogs_OnValueChange(object sender, EventArgs e)
		{
			dirty_ = true;
		}

		/// <summary>
		/// Shared by the server, HDE, admin and shadow boxes.
		/// </summary>
		private void udServerLogs_OnValueChange(object sender, EventArgs e)
		{
			dirty_ = true;
		}

		/// <summary>
		/// Wired only to udMaximumSize. It fires even while the box is disabled in automatic mode
		/// if its value is set in code.
		/// </summary>
		private void udMaximumSize_OnValueChange(object sender, EventArgs e)
		{
			dirty_ = true;
		}

		private void DbMaintenanceSettingsDialog_Closing(object sender, CancelEventArgs e)
		{
			// Settings are checked and written only when closing with OK. Any other close leaves
			// both configurations untouched.
			if (DialogResult == DialogResult.OK)
			{
				//alert the user that his shadowing depth is longer than the logs depth
				if ((udDeviceLogs.Value < udShadow.Value)
					&& (MessageBoxUtils.ShowWarning(this,
						LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_ShadowDepthMessage),
						LocalizationUtils.GetString(resourceManager_, Strings.DbMaintenanceSettingsDialog_ShadowDepthCaption),
						MessageBoxButtons.YesNo)
					== DialogResult.No)
					)
				{	// Don't close
					// Cancelling keeps the dialog open with the edited values, so the user can
					// raise the device depth or lower the shadow depth. Equal values pass without
					// a warning.
					e.Cancel = true;
				}
				else
				{
					//apply changes before closing
					try
					{
						// All database settings are written under one modification lock. The
						// finally block releases it even if a write throws.
						dbAdminConfig_.AcquireModificationLock();

						// Each box holds a long but is limited to 1 to 99999, so the int cast
						// keeps its value.
						dbAdminConfig_["dataLogsMaxDays"] = (int)udDataLogs.Value;
						dbAdminConfig_["deviceLogsMaxDays"] = (int)udDeviceLogs.Value;
						dbAdminConfig_["serverLogsMaxDays"] = (int)udServerLogs.Value;
						dbAdminConfig_["hDELogsMaxDays"] = (int)udHDELogs.Value;
						dbAdminConfig_["adminLogsMaxDays"] = (int)udAdminLogs.Value;
						// True when the server holds fewer days of shadows than the new depth asks
						// for, e.g. 20 actual days against 30 requested. The actual value is the
						// one loaded with the configuration, not recomputed here.
						dbAdminConfig_["shadowTruncated"] = ((int)dbAdminConfig_["shadowsActualDaysInt32"] < (int)udShadow.Value);

						// Written even when the disk-space group was hidden. The controls then
						// still hold the values loaded in Init, so the stored values are rewritten
						// unchanged.
						dbAdminConfig_["automaticQuotaManagement"] = AutomaticQuotaManagement;
						dbAdminConfig_["databaseQuotaLimit"] = (int)udMaximumSize.Value;
					}
					finally
					{
						// Runs whether or not a write threw. If one did, the exception leaves this
						// handler before the shadow depth below is written.
						dbAdminConfig_.ReleaseModificationLock();
					}
					
					
					// Depth is kept in minutes, so days are converted back, e.g. 30 days becomes
					// 43200. This write happens after the lock is released and is not covered by
					// it.
					fileShadowingConfiguration_.Depth = (int)TimingUtils.ConvertTimeUnits(udShadow.Value, TimeUnits.Days, TimeUnits.Minutes);
				}
			}
		}

		private void DbMaintenanceSettingsDialog_Load(object sender, EventArgs e)
		{
			// Each group is laid out and grown first. The main layout runs last so it places the
			// enlarged groups.
			gridBagLayoutDbDepth.LayoutContainer();
			// Measured after the group's own layout pass, so the preferred size reflects the
			// localized texts.
			_ResizeGroupAndForm(gbDbDepth, gridBagLayoutDbDepth);
		
			gridBagLayoutDiskSpace.LayoutContainer();
			// This group is measured and may grow the form even when Init has hidden it.
			_ResizeGroupAndForm(gbDiskSpace, gridBagLayoutDiskSpace);
		
			// Run last so the buttons are placed below the groups at their final sizes.
			gridBagLayoutMain.LayoutContainer();
		}

		/// <summary>
		/// Only grows the group and the form, never shrinks them. For example, a preferred height
		/// of 320 for a 300-high group adds 20 to both.
		/// </summary>
		private void _ResizeGroupAndForm(GroupBox gbToResize, Syncfusion.Windows.Forms.Tools.GridBagLayout layoutManager)
		{
			// Computed by the layout manager from its controls' constraints, preferred sizes and
			// margins.
			Size prefSize = layoutManager.PreferredLayoutSize();
			
			// A negative delta means the group is already big enough and is left alone.
			int heightDelta = prefSize.Height - gbToResize.Height;
			int widthDelta = prefSize.Width - gbToResize.Width;

			if (heightDelta > 0)
			{
				gbToResize.Height += heightDelta;
				// The form grows by the same amount because the groups are stacked vertically and
				// the buttons sit below them.
				Height += heightDelta;
			}

			if (widthDelta > 0)
			{
				gbToResize.Width += widthDelta;
				// The form widens with the group, because each group spans the full width of the
				// main layout.
				Width += widthDelta;
			}
		}

		/// <summary>
		/// Fires from base.OnBackColorChanged, so it runs before the override sets the two
		/// description labels.
		/// </summary>
		private void DbMaintenanceSettingsDialog_BackColorChanged(object sender, System.EventArgs e)
		{
			// The warning label also has an explicit BackColor, so it is updated here as well.
			lblShadowWarning.BackColor = BackColor;
		}

		/// <summary>
		/// Resource keys for LocalizationUtils.GetString; each constant's value equals its name.
		/// The class is abstract with a protected constructor, so it is never instantiated.
		/// </summary>
		private abstract class Strings
		{
			/// <summary>
			/// Its value must match a key in the resource file that the constructor opens. A
			/// renamed constant whose value is not updated finds no text.
			/// </summary>
			public const string DbMaintenanceSettingsDialog = "DbMaintenanceSettingsDialog";
			public const string DbMaintenanceSettingsDialog_gbDbDepth = "DbMaintenanceSettingsDialog_gbDbDepth";
			public const string DbMaintenanceSettingsDialog_gbDiskSpace = "DbMaintenanceSettingsDialog_gbDiskSpace";
			public const string DbMaintenanceSettingsDialog_btnOk = "DbMaintenanceSettingsDialog_btnOk";
			public const string DbMaintenanceSettingsDialog_btnCancel = "DbMaintenanceSettingsDialog_btnCancel";
			public const string DbMaintenanceSettingsDialog_lblServerLogs = "DbMaintenanceSettingsDialog_lblServerLogs";
			public const string DbMaintenanceSettingsDialog_lblShadow = "DbMaintenanceSettingsDialog_lblShadow";
			public const string DbMaintenanceSettingsDialog_lblShadowWarning = "DbMaintenanceSettingsDialog_lblShadowWarning";
			public const string DbMaintenanceSettingsDialog_ShadowDepthMessage = "DbMaintenanceSettingsDialog_ShadowDepthMessage";
			public const string DbMaintenanceSettingsDialog_ShadowDepthCaption = "DbMaintenanceSettingsDialog_ShadowDepthCaption";
			public const string DbMaintenanceSettingsDialog_lblDeviceLogs = "DbMaintenanceSettingsDialog_lblDeviceLogs";
			public const string DbMaintenanceSettingsDialog_lblDataLogs = "DbMaintenanceSettingsDialog_lblDataLogs";
			public const string DbMaintenanceSettingsDialog_lblHDELogs = "DbMaintenanceSettingsDialog_lblHDELogs";
			public const string DbMaintenanceSettingsDialog_lblAdminLogs = "DbMaintenanceSettingsDialog_lblAdminLogs";
			public const string DbMaintenanceSettingsDialog_lblRequired = "DbMaintenanceSettingsDialog_lblRequired";
			public const string DbMaintenanceSettingsDialog_lblActual = "DbMaintenanceSettingsDialog_lblActual";
			public const string DbMaintenanceSettingsDialog_lblDiskSpaceDescription = "DbMaintenanceSettingsDialog_lblDiskSpaceDescription";
			public const string DbMaintenanceSettingsDialog_radioAutomatic = "DbMaintenanceSettingsDialog_radioAutomatic";
			public const string DbMaintenanceSettingsDialog_radioManual = "DbMaintenanceSettingsDialog_radioManual";
			public const string DbMaintenanceSettingsDialog_lblCurrentSize = "DbMaintenanceSettingsDialog_lblCurrentSize";
			public const string DbMaintenanceSettingsDialog_lblMaximumSize = "DbMaintenanceSettingsDialog_lblMaximumSize";
			public const string DbMaintenanceSettingsDialog_SizeUnits = "DbMaintenanceSettingsDialog_SizeUnits";
			public const string DbMaintenanceSettingsDialog_lblDbDepthDescription = "DbMaintenanceSettingsDialog_lblDbDepthDescription";

			/// <summary>
			/// Protected so that no code outside the class or its subclasses can create an
			/// instance, which, with abstract, leaves the class as a holder of constants.
			/// </summary>
			protected Strings()
			{
			}
		}
	}
}
