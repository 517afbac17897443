/*
 * Shows a read-only wizard page that summarises the values gathered by earlier setup steps before
 * installation starts. The constructor keeps references to those steps, reads the port layout flag
 * from the communication port step, builds the controls and fills their localized captions. Each
 * time the page is shown, Activate does the rest. It sets which rows are visible, copies the
 * current step values into trimming labels and logs them. It then puts each full value into a
 * tooltip and relabels the next button. It relies on members inherited from BaseStep: title_,
 * resourceManager_, tracer_ and next_.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Windows.Forms.Design;

using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common;
using Caltavex.Utils;


namespace Caltavex
{
	/// <summary>
	/// Static summary step.
	/// </summary>
	public class SummaryStep : BaseStep
	{
		/// <summary>
		/// Container that owns gridBagLayout, which is created with it in InitializeComponent;
		/// Dispose releases it when disposing is true.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// References to earlier wizard steps. Activate reads them every time this page is shown,
		/// so each must be non-null before activation.
		/// </summary>
		private InstallModeStep installModeStep_;
		private RestoreStep restoreStep_;
		private DestinationStep destinationStep_;
		private DomainCredentialsStep domainCredentialsStep_;
		private AccessPrivilegesStep accessPrivilegesStep_;
		private CommunicationPortStep communicationPortStep_;
		private DatabaseTypeStep databaseTypeStep_;

		/// <summary>
		/// Places captions in column 0 and values in column 1. The description spans both columns
		/// on row 0. Rows 1 to 8 are, in order: restore keys, restore config, destination,
		/// database, credentials, group, port and console port.
		/// </summary>
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;		

		#region Controls members
		private LayoutLabel lblDescription;
		/// <summary>
		/// Sits on row 9 with a vertical weight of 1 and fills both ways, so it takes the spare
		/// height and keeps the summary rows packed at the top.
		/// </summary>
		private System.Windows.Forms.Panel pnlPlaceholder;
		private LayoutLabel lblRestoreKeysPath;
		private LayoutLabel lblRestoreConfigPath;
		private LayoutLabel lblDestinationFolder;
		private LayoutLabel lblCredentials;
		private LayoutLabel lblPort;
		private LayoutLabel lblConsolePort;
		private LayoutLabel lblWindowsGroup;
		private TrimLabel txtRestoreKeysPath;
		private TrimLabel txtRestoreConfigPath;
		private TrimLabel txtDestinationFolder;
		private TrimLabel txtCredentials;
		private TrimLabel txtWindowsGroup;
		private TrimLabel txtPort;
		private TrimLabel txtConsolePort;
		private LayoutLabel lblDatabase;
		private TrimLabel txtDatabase;
		/// <summary>
		/// One tooltip shared by all value labels; it is created in Initialize rather than in
		/// InitializeComponent.
		/// </summary>
		private System.Windows.Forms.ToolTip tooltip_;
		#endregion
		/// <summary>
		/// Passes null for every step; Activate dereferences those steps, so an instance built this
		/// way can be laid out but not activated.
		/// </summary>
		public SummaryStep() : this(null, null, null, null, null, null, null)
		{		
		}

		/// <summary>
		/// Only stores the step references; their values are read in Activate, so changes made on
		/// earlier pages appear on the next activation.
		/// </summary>
		public SummaryStep(InstallModeStep installModeStep, RestoreStep restoreStep, 
			DestinationStep destinationStep, DomainCredentialsStep domainCredentialsStep, 
			AccessPrivilegesStep accessPrivilegesStep, CommunicationPortStep communicationPortStep, 
			DatabaseTypeStep databaseTypeStep)
		{
			installModeStep_ = installModeStep;
			restoreStep_ = restoreStep;
			destinationStep_ = destinationStep;
			domainCredentialsStep_ = domainCredentialsStep;
			accessPrivilegesStep_ = accessPrivilegesStep;
			communicationPortStep_ = communicationPortStep;
			databaseTypeStep_ = databaseTypeStep;

			if (null != communicationPortStep_)
			{
				// The field initializer sets true, so the parameterless constructor (all steps
				// null) keeps the client/console port layout.
				isWin2k3_ = communicationPortStep_.IsWin2k3;
			}

			// isWin2k3_ must be set before Initialize, which picks the port label text from it.
			InitializeComponent();

			// Initialize writes captions into controls that InitializeComponent creates, so it has
			// to run after it.
			Initialize();
		}

		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// When disposing is false only the base runs; the container holding the grid layout is
			// released only on an explicit dispose.
			if ( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.lblDescription = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblRestoreKeysPath = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblRestoreConfigPath = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblDestinationFolder = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblCredentials = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblWindowsGroup = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblPort = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblConsolePort = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.pnlPlaceholder = new System.Windows.Forms.Panel();
			this.txtRestoreKeysPath = new Caltavex.UI.Common.Controls.Basic.TrimLabel();
			this.txtRestoreConfigPath = new Caltavex.UI.Common.Controls.Basic.TrimLabel();
			this.txtDestinationFolder = new Caltavex.UI.Common.Controls.Basic.TrimLabel();
			this.txtCredentials = new Caltavex.UI.Common.Controls.Basic.TrimLabel();
			this.txtWindowsGroup = new Caltavex.UI.Common.Controls.Basic.TrimLabel();
			this.txtPort = new Caltavex.UI.Common.Controls.Basic.TrimLabel();
			this.txtConsolePort = new Caltavex.UI.Common.Controls.Basic.TrimLabel();
			this.lblDatabase = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.txtDatabase = new Caltavex.UI.Common.Controls.Basic.TrimLabel();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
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
			this.gridBagLayout.SetConstraints(this.lblDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
			this.lblDescription.Location = new System.Drawing.Point(15, 15);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(72, 16);
			this.lblDescription.TabIndex = 0;
			this.lblDescription.Text = "lblDescription";
			// 
			// lblRestoreKeysPath
			// 
			this.lblRestoreKeysPath.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblRestoreKeysPath, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this.lblRestoreKeysPath.Location = new System.Drawing.Point(15, 46);
			this.lblRestoreKeysPath.Name = "lblRestoreKeysPath";
			this.lblRestoreKeysPath.Size = new System.Drawing.Size(104, 16);
			this.lblRestoreKeysPath.TabIndex = 1;
			this.lblRestoreKeysPath.Text = "lblRestoreKeysPath";
			this.lblRestoreKeysPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblRestoreConfigPath
			// 
			this.lblRestoreConfigPath.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblRestoreConfigPath, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 15), 0, 0, false));
			this.lblRestoreConfigPath.Location = new System.Drawing.Point(15, 67);
			this.lblRestoreConfigPath.Name = "lblRestoreConfigPath";
			this.lblRestoreConfigPath.Size = new System.Drawing.Size(111, 16);
			this.lblRestoreConfigPath.TabIndex = 2;
			this.lblRestoreConfigPath.Text = "lblRestoreConfigPath";
			this.lblRestoreConfigPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDestinationFolder
			// 
			this.lblDestinationFolder.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblDestinationFolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this.lblDestinationFolder.Location = new System.Drawing.Point(15, 98);
			this.lblDestinationFolder.Name = "lblDestinationFolder";
			this.lblDestinationFolder.Size = new System.Drawing.Size(105, 16);
			this.lblDestinationFolder.TabIndex = 3;
			this.lblDestinationFolder.Text = "lblDestinationFolder";
			this.lblDestinationFolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblCredentials
			// 
			this.lblCredentials.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblCredentials, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this.lblCredentials.Location = new System.Drawing.Point(15, 140);
			this.lblCredentials.Name = "lblCredentials";
			this.lblCredentials.Size = new System.Drawing.Size(73, 16);
			this.lblCredentials.TabIndex = 4;
			this.lblCredentials.Text = "lblCredentials";
			this.lblCredentials.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblWindowsGroup
			// 
			this.lblWindowsGroup.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblWindowsGroup, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this.lblWindowsGroup.Location = new System.Drawing.Point(15, 161);
			this.lblWindowsGroup.Name = "lblWindowsGroup";
			this.lblWindowsGroup.Size = new System.Drawing.Size(93, 16);
			this.lblWindowsGroup.TabIndex = 5;
			this.lblWindowsGroup.Text = "lblWindowsGroup";
			this.lblWindowsGroup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblPort
			// 
			this.lblPort.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblPort, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this.lblPort.Location = new System.Drawing.Point(15, 182);
			this.lblPort.Name = "lblPort";
			this.lblPort.Size = new System.Drawing.Size(36, 16);
			this.lblPort.TabIndex = 6;
			this.lblPort.Text = "lblPort";
			this.lblPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblConsolePort
			// 
			this.lblConsolePort.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblConsolePort, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 8, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 15), 0, 0, false));
			this.lblConsolePort.Location = new System.Drawing.Point(15, 182);
			this.lblConsolePort.Name = "lblConsolePort";
			this.lblConsolePort.Size = new System.Drawing.Size(36, 16);
			this.lblConsolePort.TabIndex = 6;
			this.lblConsolePort.Text = "lblConsolePort";
			this.lblConsolePort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlPlaceholder
			// 
			this.gridBagLayout.SetConstraints(this.pnlPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 9, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlPlaceholder.Location = new System.Drawing.Point(15, 213);
			this.gridBagLayout.SetMinimumSize(this.pnlPlaceholder, new System.Drawing.Size(16, 16));
			this.pnlPlaceholder.Name = "pnlPlaceholder";
			this.gridBagLayout.SetPreferredSize(this.pnlPlaceholder, new System.Drawing.Size(16, 16));
			this.pnlPlaceholder.Size = new System.Drawing.Size(16, 20);
			this.pnlPlaceholder.TabIndex = 8;
			// 
			// txtRestoreKeysPath
			// 
			this.gridBagLayout.SetConstraints(this.txtRestoreKeysPath, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.txtRestoreKeysPath.Location = new System.Drawing.Point(136, 46);
			this.gridBagLayout.SetMinimumSize(this.txtRestoreKeysPath, new System.Drawing.Size(104, 16));
			this.txtRestoreKeysPath.Name = "txtRestoreKeysPath";
			this.gridBagLayout.SetPreferredSize(this.txtRestoreKeysPath, new System.Drawing.Size(104, 16));
			this.txtRestoreKeysPath.Size = new System.Drawing.Size(257, 16);
			this.txtRestoreKeysPath.StringTrimming = System.Drawing.StringTrimming.EllipsisPath;
			this.txtRestoreKeysPath.TabIndex = 9;
			// 
			// txtRestoreConfigPath
			// 
			this.gridBagLayout.SetConstraints(this.txtRestoreConfigPath, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
			this.txtRestoreConfigPath.Location = new System.Drawing.Point(136, 67);
			this.gridBagLayout.SetMinimumSize(this.txtRestoreConfigPath, new System.Drawing.Size(104, 16));
			this.txtRestoreConfigPath.Name = "txtRestoreConfigPath";
			this.gridBagLayout.SetPreferredSize(this.txtRestoreConfigPath, new System.Drawing.Size(104, 16));
			this.txtRestoreConfigPath.Size = new System.Drawing.Size(257, 16);
			this.txtRestoreConfigPath.StringTrimming = System.Drawing.StringTrimming.EllipsisPath;
			this.txtRestoreConfigPath.TabIndex = 10;
			// 
			// txtDestinationFolder
			// 
			this.gridBagLayout.SetConstraints(this.txtDestinationFolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.txtDestinationFolder.Location = new System.Drawing.Point(136, 98);
			this.gridBagLayout.SetMinimumSize(this.txtDestinationFolder, new System.Drawing.Size(104, 16));
			this.txtDestinationFolder.Name = "txtDestinationFolder";
			this.gridBagLayout.SetPreferredSize(this.txtDestinationFolder, new System.Drawing.Size(104, 16));
			this.txtDestinationFolder.Size = new System.Drawing.Size(257, 16);
			this.txtDestinationFolder.StringTrimming = System.Drawing.StringTrimming.EllipsisPath;
			this.txtDestinationFolder.TabIndex = 11;
			// 
			// txtCredentials
			// 
			this.gridBagLayout.SetConstraints(this.txtCredentials, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 5, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.txtCredentials.Location = new System.Drawing.Point(136, 140);
			this.gridBagLayout.SetMinimumSize(this.txtCredentials, new System.Drawing.Size(104, 16));
			this.txtCredentials.Name = "txtCredentials";
			this.gridBagLayout.SetPreferredSize(this.txtCredentials, new System.Drawing.Size(104, 16));
			this.txtCredentials.Size = new System.Drawing.Size(257, 16);
			this.txtCredentials.StringTrimming = System.Drawing.StringTrimming.EllipsisPath;
			this.txtCredentials.TabIndex = 12;
			// 
			// txtWindowsGroup
			// 
			this.gridBagLayout.SetConstraints(this.txtWindowsGroup, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 6, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.txtWindowsGroup.Location = new System.Drawing.Point(136, 161);
			this.gridBagLayout.SetMinimumSize(this.txtWindowsGroup, new System.Drawing.Size(104, 16));
			this.txtWindowsGroup.Name = "txtWindowsGroup";
			this.gridBagLayout.SetPreferredSize(this.txtWindowsGroup, new System.Drawing.Size(104, 16));
			this.txtWindowsGroup.Size = new System.Drawing.Size(257, 16);
			this.txtWindowsGroup.StringTrimming = System.Drawing.StringTrimming.EllipsisPath;
			this.txtWindowsGroup.TabIndex = 13;
			// 
			// txtPort
			// 
			this.gridBagLayout.SetConstraints(this.txtPort, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 7, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.txtPort.Location = new System.Drawing.Point(136, 182);
			this.gridBagLayout.SetMinimumSize(this.txtPort, new System.Drawing.Size(104, 16));
			this.txtPort.Name = "txtPort";
			this.gridBagLayout.SetPreferredSize(this.txtPort, new System.Drawing.Size(104, 16));
			this.txtPort.Size = new System.Drawing.Size(257, 16);
			this.txtPort.StringTrimming = System.Drawing.StringTrimming.None;
			this.txtPort.TabIndex = 14;
			// 
			// txtConsolePort
			// 
			this.gridBagLayout.SetConstraints(this.txtConsolePort, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 8, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
			this.txtConsolePort.Location = new System.Drawing.Point(136, 182);
			this.gridBagLayout.SetMinimumSize(this.txtConsolePort, new System.Drawing.Size(104, 16));
			this.txtConsolePort.Name = "txtConsolePort";
			this.gridBagLayout.SetPreferredSize(this.txtConsolePort, new System.Drawing.Size(104, 16));
			this.txtConsolePort.Size = new System.Drawing.Size(257, 16);
			this.txtConsolePort.StringTrimming = System.Drawing.StringTrimming.None;
			this.txtConsolePort.TabIndex = 14;
			// 
			// lblDatabase
			// 
			this.lblDatabase.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblDatabase, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this.lblDatabase.Location = new System.Drawing.Point(15, 119);
			this.lblDatabase.Name = "lblDatabase";
			this.lblDatabase.Size = new System.Drawing.Size(64, 16);
			this.lblDatabase.TabIndex = 4;
			this.lblDatabase.Text = "lblDatabase";
			this.lblDatabase.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtDatabase
			// 
			this.gridBagLayout.SetConstraints(this.txtDatabase, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.txtDatabase.Location = new System.Drawing.Point(136, 119);
			this.gridBagLayout.SetMinimumSize(this.txtDatabase, new System.Drawing.Size(104, 16));
			this.txtDatabase.Name = "txtDatabase";
			this.gridBagLayout.SetPreferredSize(this.txtDatabase, new System.Drawing.Size(104, 16));
			this.txtDatabase.Size = new System.Drawing.Size(257, 16);
			this.txtDatabase.StringTrimming = System.Drawing.StringTrimming.EllipsisPath;
			this.txtDatabase.TabIndex = 12;
			// 
			// SummaryStep
			// 
			this.Controls.Add(this.txtPort);
			this.Controls.Add(this.txtConsolePort);
			this.Controls.Add(this.txtWindowsGroup);
			this.Controls.Add(this.txtCredentials);
			this.Controls.Add(this.txtDestinationFolder);
			this.Controls.Add(this.txtRestoreConfigPath);
			this.Controls.Add(this.txtRestoreKeysPath);
			this.Controls.Add(this.pnlPlaceholder);
			this.Controls.Add(this.lblPort);
			this.Controls.Add(this.lblConsolePort);
			this.Controls.Add(this.lblWindowsGroup);
			this.Controls.Add(this.lblCredentials);
			this.Controls.Add(this.lblDestinationFolder);
			this.Controls.Add(this.lblRestoreConfigPath);
			this.Controls.Add(this.lblRestoreKeysPath);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.lblDatabase);
			this.Controls.Add(this.txtDatabase);
			this.Name = "SummaryStep";
			this.Size = new System.Drawing.Size(408, 248);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Internal methods
		/// <summary>
		/// Fills the title and every caption from localized resources once per instance; the value
		/// labels stay empty until Activate.
		/// </summary>
		private void Initialize()
		{
			title_ = Utils.Resources.LocalizationUtils.GetString(resourceManager_,Strings.SummaryStep_Title);
			lblDescription.Text = Utils.Resources.LocalizationUtils.GetString(resourceManager_,Strings.SummaryStep_lblDescription);

			lblRestoreKeysPath.Text = Utils.Resources.LocalizationUtils.GetString(resourceManager_,Strings.SummaryStep_lblRestoreKeysPath);	
			lblRestoreConfigPath.Text = Utils.Resources.LocalizationUtils.GetString(resourceManager_,Strings.SummaryStep_lblRestoreConfigPath);	
			lblDestinationFolder.Text = Utils.Resources.LocalizationUtils.GetString(resourceManager_,Strings.SummaryStep_lblDestinationFolder);		
			lblCredentials.Text = Utils.Resources.LocalizationUtils.GetString(resourceManager_,Strings.SummaryStep_lblCredentials);	
			// With isWin2k3_ true, whether by default or from the port step, row 7 gets the client
			// port caption and Activate shows the console port row below it. Otherwise row 7 gets
			// the plain port caption.
			lblPort.Text = isWin2k3_ ? Utils.Resources.LocalizationUtils.GetString(resourceManager_,Strings.SummaryStep_lblClientPort) : Utils.Resources.LocalizationUtils.GetString(resourceManager_,Strings.SummaryStep_lblPort);	
			lblConsolePort.Text = Utils.Resources.LocalizationUtils.GetString(resourceManager_, Strings.SummaryStep_lblConsolePort);		
			lblWindowsGroup.Text = Utils.Resources.LocalizationUtils.GetString(resourceManager_,Strings.SummaryStep_lblWindowsGroup);	
			lblDatabase.Text = Utils.Resources.LocalizationUtils.GetString(resourceManager_,Strings.SummaryStep_lblDatabase);
			tooltip_ = new ToolTip();
			
			// The restore config row is always hidden; Activate never makes it visible again.
			lblRestoreConfigPath.Visible = false;
			txtRestoreConfigPath.Visible = false;
		}

		public override void Activate()
		{
			// Base activation runs before this page changes any visibility or text.
			base.Activate();

			// A Result of 1 shows the restore keys row; any other value hides it, and the row is
			// re-evaluated on every activation.
			if (installModeStep_.Result == 1)
			{
				lblRestoreKeysPath.Visible = true;
				txtRestoreKeysPath.Visible = true;
			}
			else
			{
				lblRestoreKeysPath.Visible = false;
				txtRestoreKeysPath.Visible = false;
			}

			// Uses the same flag that chose the row 7 caption, so the client caption never appears
			// without the console port row.
			lblConsolePort.Visible = isWin2k3_;
			txtConsolePort.Visible = isWin2k3_;

			// Tooltips are disabled and cleared before the labels change, so no tooltip from an
			// earlier activation shows a stale value while the new ones are set.
			tooltip_.Active = false;
			tooltip_.RemoveAll();

			// The keys path is copied even when its row is hidden, so it still reaches the log and
			// the tooltip.
			txtRestoreKeysPath.Text = restoreStep_.KeysFilePath;
			txtDestinationFolder.Text = destinationStep_.InstallationFolder;
			// Shown as Domain\UserName; with an empty domain the text starts with a backslash.
			txtCredentials.Text = string.Format("{0}\\{1}", domainCredentialsStep_.Domain, domainCredentialsStep_.UserName);
			txtWindowsGroup.Text = accessPrivilegesStep_.WindowsGroup;
			// Both ports are turned into text with ToString for display.
			txtPort.Text = communicationPortStep_.SSLPort.ToString();
			txtConsolePort.Text = communicationPortStep_.ConsoleSSLPort.ToString();
			txtDatabase.Text = databaseTypeStep_.ServerName;
			// The log reports the label text, not the step values, so it records what the user saw
			// on the page.
			tracer_.Debug("Summary:" + Environment.NewLine +
				"Destination: " + txtDestinationFolder.Text + Environment.NewLine +
				"Credentials: " + txtCredentials.Text + Environment.NewLine +
				"Group: " + txtWindowsGroup.Text + Environment.NewLine +
				"Port: " + txtPort.Text + Environment.NewLine +
				 "Console Port: " + txtConsolePort.Text + Environment.NewLine +
				"Restore from: " + txtRestoreKeysPath.Text + Environment.NewLine +
				"Database: " + txtDatabase.Text);

			// The full value goes into the tooltip because the trimming labels may cut long paths
			// with an ellipsis.
			tooltip_.SetToolTip(txtRestoreKeysPath,txtRestoreKeysPath.Text);
			tooltip_.SetToolTip(txtDestinationFolder,txtDestinationFolder.Text);
			tooltip_.SetToolTip(txtCredentials,txtCredentials.Text);
			tooltip_.SetToolTip(txtWindowsGroup,txtWindowsGroup.Text);
			tooltip_.SetToolTip(txtPort,txtPort.Text);
			tooltip_.SetToolTip(txtConsolePort, txtConsolePort.Text);
			tooltip_.SetToolTip(txtDatabase,txtDatabase.Text);
			// Switched back on only after every tooltip holds the current value.
			tooltip_.Active = true;
			
			// The next button is relabelled on every activation; this step does not restore its
			// caption when the user moves back.
			next_.Text = Utils.Resources.LocalizationUtils.GetString(resourceManager_, Strings.SummaryStep_install);
		}
		#endregion Internal methods
		/// <summary>
		/// Constants are resource keys passed to LocalizationUtils.GetString; renaming one breaks
		/// the lookup unless the resource entry is renamed too.
		/// </summary>
		private abstract class Strings
		{
			/// <summary>
			/// Each key string equals its constant's name, which keeps code and resource entries
			/// easy to match.
			/// </summary>
			public const string SummaryStep_Title = "SummaryStep_Title";
			public const string SummaryStep_lblDescription = "SummaryStep_lblDescription";
			public const string SummaryStep_lblRestoreKeysPath = "SummaryStep_lblRestoreKeysPath";
			public const string SummaryStep_lblRestoreConfigPath = "SummaryStep_lblRestoreConfigPath";
			public const string SummaryStep_lblDestinationFolder = "SummaryStep_lblDestinationFolder";
			public const string SummaryStep_lblCredentials = "SummaryStep_lblCredentials";
			public const string SummaryStep_lblPort = "SummaryStep_lblPort";
			public const string SummaryStep_lblClientPort = "SummaryStep_lblClientPort";
			public const string SummaryStep_lblConsolePort = "SummaryStep_lblConsolePort";
			public const string SummaryStep_lblWindowsGroup = "SummaryStep_lblWindowsGroup";
			public const string SummaryStep_lblDatabase = "SummaryStep_lblDatabase";
			public const string SummaryStep_chkAddShortcut = "SummaryStep_chkAddShortcut";
			public const string SummaryStep_install = "SummaryStep_install";
		}

		/// <summary>
		/// Defaults to true so the console port row and the client port label are used unless the
		/// communication port step says otherwise.
		/// </summary>
		private bool isWin2k3_ = true;
	}
}
