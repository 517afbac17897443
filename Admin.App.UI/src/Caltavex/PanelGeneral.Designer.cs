namespace Caltavex.Protector.Admin.App.UI
{
    partial class PanelGeneral
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.layoutMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gbGeneral_ = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.gridServers_ = new Xceed.Grid.GridControl();
            this.dataRowTemplate1 = new Xceed.Grid.DataRow();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this.lblServers = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblOrganizationIdText = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblOrganizationId = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.gbCredentials = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblExplainCredentials_ = new Caltavex.UI.Common.Controls.Basic.HelpLink();
            this.lblCredentialsText_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.btnChangeCredentials_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.lblCredentials = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.pnlBottomPlaceholder = new System.Windows.Forms.Panel();
            this.gbDomain = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.lblDomainNameText_ = new System.Windows.Forms.Label();
            this.lblDomainName_ = new System.Windows.Forms.Label();
            this.lblDomainTypeText_ = new System.Windows.Forms.Label();
            this.lblDomainType_ = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.btnChangeProvider_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.gbAlertDestination = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.panelAlertDestinationButtons = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.panelAlertDestinationButtonsPlaceHolder = new System.Windows.Forms.Panel();
            this.btnNewAlertDestination = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnEditAlertDestination = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnDeleteAlertDestination = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.alertDestinationsControl = new Caltavex.Protector.Admin.App.UI.Administration.AlertDestinationsControl();
            this.gbERAS_ = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.tbERASAddress_ = new System.Windows.Forms.TextBox();
            this.cbERASEnabled_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.btnValidateERAS_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.layoutGeneral_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.layoutCredentials_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.layoutDomain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.layoutERAS_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.layoutAlertButtons_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.layoutMain_)).BeginInit();
            this.gbGeneral_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridServers_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            this.gbCredentials.SuspendLayout();
            this.gbDomain.SuspendLayout();
            this.gbAlertDestination.SuspendLayout();
            this.panelAlertDestinationButtons.SuspendLayout();
            this.gbERAS_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutGeneral_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutCredentials_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutDomain_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutERAS_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutAlertButtons_)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutMain_
            // 
            this.layoutMain_.BottomMargin = 10;
            this.layoutMain_.ContainerControl = this;
            this.layoutMain_.HorzFarMargin = 10;
            this.layoutMain_.HorzNearMargin = 10;
            this.layoutMain_.TopMargin = 5;
            // 
            // gbGeneral_
            // 
            this.layoutMain_.SetConstraints(this.gbGeneral_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
            this.gbGeneral_.Controls.Add(this.gridServers_);
            this.gbGeneral_.Controls.Add(this.lblServers);
            this.gbGeneral_.Controls.Add(this.lblOrganizationIdText);
            this.gbGeneral_.Controls.Add(this.lblOrganizationId);
            this.gbGeneral_.Location = new System.Drawing.Point(10, 5);
            this.layoutMain_.SetMinimumSize(this.gbGeneral_, new System.Drawing.Size(644, 150));
            this.gbGeneral_.Name = "gbGeneral_";
            this.gbGeneral_.PreferredSize = new System.Drawing.Size(644, 150);
            this.layoutMain_.SetPreferredSize(this.gbGeneral_, new System.Drawing.Size(644, 150));
            this.gbGeneral_.Size = new System.Drawing.Size(644, 150);
            this.gbGeneral_.TabIndex = 0;
            this.gbGeneral_.TabStop = false;
            this.gbGeneral_.Text = "gbGeneral_";
            // 
            // gridServers_
            // 
            this.layoutGeneral_.SetConstraints(this.gridServers_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.gridServers_.DataRowTemplate = this.dataRowTemplate1;
            this.gridServers_.FixedHeaderRows.Add(this.columnManagerRow1);
            this.gridServers_.Location = new System.Drawing.Point(10, 38);
            this.layoutGeneral_.SetMinimumSize(this.gridServers_, new System.Drawing.Size(296, 72));
            this.gridServers_.Name = "gridServers_";
            this.layoutGeneral_.SetPreferredSize(this.gridServers_, new System.Drawing.Size(296, 72));
            this.gridServers_.Size = new System.Drawing.Size(624, 97);
            this.gridServers_.TabIndex = 0;
            // 
            // lblServers
            // 
            this.lblServers.AutoSize = true;
            this.layoutGeneral_.SetConstraints(this.lblServers, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblServers.Location = new System.Drawing.Point(10, 20);
            this.lblServers.Name = "lblServers";
            this.lblServers.Size = new System.Drawing.Size(53, 13);
            this.lblServers.TabIndex = 0;
            this.lblServers.Text = "lblServers";
            // 
            // lblOrganizationIdText
            // 
            this.lblOrganizationIdText.AutoSize = true;
            this.layoutGeneral_.SetConstraints(this.lblOrganizationIdText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblOrganizationIdText.Location = new System.Drawing.Point(528, 20);
            this.lblOrganizationIdText.Name = "lblOrganizationIdText";
            this.lblOrganizationIdText.Size = new System.Drawing.Size(106, 13);
            this.lblOrganizationIdText.TabIndex = 0;
            this.lblOrganizationIdText.Text = "lblOrganizationIdText";
            // 
            // lblOrganizationId
            // 
            this.lblOrganizationId.AutoSize = true;
            this.layoutGeneral_.SetConstraints(this.lblOrganizationId, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.lblOrganizationId.Location = new System.Drawing.Point(438, 20);
            this.lblOrganizationId.Name = "lblOrganizationId";
            this.lblOrganizationId.Size = new System.Drawing.Size(85, 13);
            this.lblOrganizationId.TabIndex = 0;
            this.lblOrganizationId.Text = "lblOrganizationId";
            // 
            // gbCredentials
            // 
            this.layoutMain_.SetConstraints(this.gbCredentials, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
            this.gbCredentials.Controls.Add(this.panel2);
            this.gbCredentials.Controls.Add(this.lblExplainCredentials_);
            this.gbCredentials.Controls.Add(this.lblCredentialsText_);
            this.gbCredentials.Controls.Add(this.btnChangeCredentials_);
            this.gbCredentials.Controls.Add(this.lblCredentials);
            this.gbCredentials.Location = new System.Drawing.Point(10, 223);
            this.layoutMain_.SetMinimumSize(this.gbCredentials, new System.Drawing.Size(644, 70));
            this.gbCredentials.Name = "gbCredentials";
            this.gbCredentials.PreferredSize = new System.Drawing.Size(644, 70);
            this.layoutMain_.SetPreferredSize(this.gbCredentials, new System.Drawing.Size(644, 70));
            this.gbCredentials.Size = new System.Drawing.Size(644, 70);
            this.gbCredentials.TabIndex = 2;
            this.gbCredentials.TabStop = false;
            this.gbCredentials.Text = "gbCredentials";
            // 
            // panel2
            // 
            this.layoutCredentials_.SetConstraints(this.panel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.panel2.Location = new System.Drawing.Point(199, 23);
            this.layoutCredentials_.SetMinimumSize(this.panel2, new System.Drawing.Size(32, 16));
            this.panel2.Name = "panel2";
            this.layoutCredentials_.SetPreferredSize(this.panel2, new System.Drawing.Size(32, 16));
            this.panel2.Size = new System.Drawing.Size(277, 16);
            this.panel2.TabIndex = 6;
            // 
            // lblExplainCredentials_
            // 
            this.lblExplainCredentials_.AutoSize = true;
            this.layoutCredentials_.SetConstraints(this.lblExplainCredentials_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblExplainCredentials_.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblExplainCredentials_.ForeColor = System.Drawing.Color.Blue;
            this.lblExplainCredentials_.HelpTopic = "HelpTopics_General_Base";
            this.lblExplainCredentials_.Location = new System.Drawing.Point(10, 44);
            this.lblExplainCredentials_.Name = "lblExplainCredentials_";
            this.lblExplainCredentials_.Size = new System.Drawing.Size(103, 13);
            this.lblExplainCredentials_.TabIndex = 1;
            this.lblExplainCredentials_.TabStop = true;
            this.lblExplainCredentials_.Text = "lblExplainCredentials";
            // 
            // lblCredentialsText_
            // 
            this.lblCredentialsText_.AutoSize = true;
            this.layoutCredentials_.SetConstraints(this.lblCredentialsText_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 20, 5), 0, 0, false));
            this.lblCredentialsText_.Location = new System.Drawing.Point(89, 24);
            this.lblCredentialsText_.Name = "lblCredentialsText_";
            this.lblCredentialsText_.Size = new System.Drawing.Size(90, 13);
            this.lblCredentialsText_.TabIndex = 0;
            this.lblCredentialsText_.Text = "lblCredentialsText";
            // 
            // btnChangeCredentials_
            // 
            this.btnChangeCredentials_.AutoSize = true;
            this.layoutCredentials_.SetConstraints(this.btnChangeCredentials_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 2, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnChangeCredentials_.HGap = 15;
            this.btnChangeCredentials_.Location = new System.Drawing.Point(476, 28);
            this.btnChangeCredentials_.Name = "btnChangeCredentials_";
            this.btnChangeCredentials_.Size = new System.Drawing.Size(158, 23);
            this.btnChangeCredentials_.TabIndex = 0;
            this.btnChangeCredentials_.Text = "btnChangeCredentials_";
            this.btnChangeCredentials_.UIStyle = Xceed.UI.UIStyle.System;
            this.btnChangeCredentials_.Click += new System.EventHandler(this.OnChangeCredentialsClick_);
            // 
            // lblCredentials
            // 
            this.lblCredentials.AutoSize = true;
            this.layoutCredentials_.SetConstraints(this.lblCredentials, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
            this.lblCredentials.Location = new System.Drawing.Point(10, 24);
            this.lblCredentials.Name = "lblCredentials";
            this.lblCredentials.Size = new System.Drawing.Size(69, 13);
            this.lblCredentials.TabIndex = 0;
            this.lblCredentials.Text = "lblCredentials";
            // 
            // pnlBottomPlaceholder
            // 
            this.layoutMain_.SetConstraints(this.pnlBottomPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlBottomPlaceholder.Location = new System.Drawing.Point(10, 522);
            this.layoutMain_.SetMinimumSize(this.pnlBottomPlaceholder, new System.Drawing.Size(200, 10));
            this.pnlBottomPlaceholder.Name = "pnlBottomPlaceholder";
            this.layoutMain_.SetPreferredSize(this.pnlBottomPlaceholder, new System.Drawing.Size(200, 10));
            this.pnlBottomPlaceholder.Size = new System.Drawing.Size(200, 92);
            this.pnlBottomPlaceholder.TabIndex = 3;
            // 
            // gbDomain
            // 
            this.layoutMain_.SetConstraints(this.gbDomain, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
            this.gbDomain.Controls.Add(this.lblDomainNameText_);
            this.gbDomain.Controls.Add(this.lblDomainName_);
            this.gbDomain.Controls.Add(this.lblDomainTypeText_);
            this.gbDomain.Controls.Add(this.lblDomainType_);
            this.gbDomain.Controls.Add(this.panel5);
            this.gbDomain.Controls.Add(this.btnChangeProvider_);
            this.gbDomain.Location = new System.Drawing.Point(10, 157);
            this.layoutMain_.SetMinimumSize(this.gbDomain, new System.Drawing.Size(644, 64));
            this.gbDomain.Name = "gbDomain";
            this.gbDomain.PreferredSize = new System.Drawing.Size(644, 64);
            this.layoutMain_.SetPreferredSize(this.gbDomain, new System.Drawing.Size(644, 64));
            this.gbDomain.Size = new System.Drawing.Size(644, 64);
            this.gbDomain.TabIndex = 1;
            this.gbDomain.TabStop = false;
            this.gbDomain.Text = "gbDomain";
            // 
            // lblDomainNameText_
            // 
            this.lblDomainNameText_.AutoSize = true;
            this.layoutDomain_.SetConstraints(this.lblDomainNameText_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblDomainNameText_.Location = new System.Drawing.Point(107, 24);
            this.lblDomainNameText_.Name = "lblDomainNameText_";
            this.lblDomainNameText_.Size = new System.Drawing.Size(108, 13);
            this.lblDomainNameText_.TabIndex = 5;
            this.lblDomainNameText_.Text = "lblDomainNameText_";
            // 
            // lblDomainName_
            // 
            this.lblDomainName_.AutoSize = true;
            this.layoutDomain_.SetConstraints(this.lblDomainName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
            this.lblDomainName_.Location = new System.Drawing.Point(10, 24);
            this.lblDomainName_.Name = "lblDomainName_";
            this.lblDomainName_.Size = new System.Drawing.Size(87, 13);
            this.lblDomainName_.TabIndex = 4;
            this.lblDomainName_.Text = "lblDomainName_";
            // 
            // lblDomainTypeText_
            // 
            this.lblDomainTypeText_.AutoSize = true;
            this.layoutDomain_.SetConstraints(this.lblDomainTypeText_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblDomainTypeText_.Location = new System.Drawing.Point(107, 37);
            this.lblDomainTypeText_.Name = "lblDomainTypeText_";
            this.lblDomainTypeText_.Size = new System.Drawing.Size(104, 13);
            this.lblDomainTypeText_.TabIndex = 3;
            this.lblDomainTypeText_.Text = "lblDomainTypeText_";
            // 
            // lblDomainType_
            // 
            this.lblDomainType_.AutoSize = true;
            this.layoutDomain_.SetConstraints(this.lblDomainType_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
            this.lblDomainType_.Location = new System.Drawing.Point(10, 37);
            this.lblDomainType_.Name = "lblDomainType_";
            this.lblDomainType_.Size = new System.Drawing.Size(83, 13);
            this.lblDomainType_.TabIndex = 2;
            this.lblDomainType_.Text = "lblDomainType_";
            // 
            // panel5
            // 
            this.layoutDomain_.SetConstraints(this.panel5, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 2, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel5.Location = new System.Drawing.Point(215, 41);
            this.layoutDomain_.SetMinimumSize(this.panel5, new System.Drawing.Size(200, 5));
            this.panel5.Name = "panel5";
            this.layoutDomain_.SetPreferredSize(this.panel5, new System.Drawing.Size(200, 5));
            this.panel5.Size = new System.Drawing.Size(283, 5);
            this.panel5.TabIndex = 1;
            // 
            // btnChangeProvider_
            // 
            this.btnChangeProvider_.AutoSize = true;
            this.layoutDomain_.SetConstraints(this.btnChangeProvider_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 2, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnChangeProvider_.HGap = 15;
            this.btnChangeProvider_.Location = new System.Drawing.Point(498, 25);
            this.btnChangeProvider_.Name = "btnChangeProvider_";
            this.btnChangeProvider_.Size = new System.Drawing.Size(136, 23);
            this.btnChangeProvider_.TabIndex = 0;
            this.btnChangeProvider_.Text = "btnChangeProvider";
            this.btnChangeProvider_.UIStyle = Xceed.UI.UIStyle.System;
            this.btnChangeProvider_.Click += new System.EventHandler(this.OnChangeProviderClick_);
            // 
            // gbAlertDestination
            // 
            this.layoutMain_.SetConstraints(this.gbAlertDestination, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
            this.gbAlertDestination.Controls.Add(this.panelAlertDestinationButtons);
            this.gbAlertDestination.Controls.Add(this.alertDestinationsControl);
            this.gbAlertDestination.Location = new System.Drawing.Point(10, 349);
            this.layoutMain_.SetMinimumSize(this.gbAlertDestination, new System.Drawing.Size(644, 171));
            this.gbAlertDestination.Name = "gbAlertDestination";
            this.gbAlertDestination.PreferredSize = new System.Drawing.Size(644, 171);
            this.layoutMain_.SetPreferredSize(this.gbAlertDestination, new System.Drawing.Size(644, 171));
            this.gbAlertDestination.Size = new System.Drawing.Size(644, 171);
            this.gbAlertDestination.TabIndex = 4;
            this.gbAlertDestination.TabStop = false;
            this.gbAlertDestination.Text = "Alert Destination Repository";
            // 
            // panelAlertDestinationButtons
            // 
            this.panelAlertDestinationButtons.Controls.Add(this.panelAlertDestinationButtonsPlaceHolder);
            this.panelAlertDestinationButtons.Controls.Add(this.btnNewAlertDestination);
            this.panelAlertDestinationButtons.Controls.Add(this.btnEditAlertDestination);
            this.panelAlertDestinationButtons.Controls.Add(this.btnDeleteAlertDestination);
            this.panelAlertDestinationButtons.Location = new System.Drawing.Point(10, 130);
            this.panelAlertDestinationButtons.Name = "panelAlertDestinationButtons";
            this.panelAlertDestinationButtons.PreferredSize = new System.Drawing.Size(356, 25);
            this.panelAlertDestinationButtons.Size = new System.Drawing.Size(356, 25);
            this.panelAlertDestinationButtons.TabIndex = 1;
            // 
            // panelAlertDestinationButtonsPlaceHolder
            // 
            this.layoutAlertButtons_.SetConstraints(this.panelAlertDestinationButtonsPlaceHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panelAlertDestinationButtonsPlaceHolder.Location = new System.Drawing.Point(219, 10);
            this.layoutAlertButtons_.SetMinimumSize(this.panelAlertDestinationButtonsPlaceHolder, new System.Drawing.Size(384, 5));
            this.panelAlertDestinationButtonsPlaceHolder.Name = "panelAlertDestinationButtonsPlaceHolder";
            this.layoutAlertButtons_.SetPreferredSize(this.panelAlertDestinationButtonsPlaceHolder, new System.Drawing.Size(384, 5));
            this.panelAlertDestinationButtonsPlaceHolder.Size = new System.Drawing.Size(137, 5);
            this.panelAlertDestinationButtonsPlaceHolder.TabIndex = 3;
            // 
            // btnNewAlertDestination
            // 
            this.btnNewAlertDestination.AutoSize = true;
            this.layoutAlertButtons_.SetConstraints(this.btnNewAlertDestination, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.btnNewAlertDestination.HGap = 15;
            this.btnNewAlertDestination.Location = new System.Drawing.Point(0, 1);
            this.btnNewAlertDestination.Name = "btnNewAlertDestination";
            this.btnNewAlertDestination.Size = new System.Drawing.Size(69, 23);
            this.btnNewAlertDestination.TabIndex = 0;
            this.btnNewAlertDestination.Text = "New...";
            this.btnNewAlertDestination.UIStyle = Xceed.UI.UIStyle.System;
            this.btnNewAlertDestination.Click += new System.EventHandler(this.OnNewAlertDestinationClick_);
            // 
            // btnEditAlertDestination
            // 
            this.btnEditAlertDestination.AutoSize = true;
            this.layoutAlertButtons_.SetConstraints(this.btnEditAlertDestination, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.btnEditAlertDestination.HGap = 15;
            this.btnEditAlertDestination.Location = new System.Drawing.Point(74, 1);
            this.btnEditAlertDestination.Name = "btnEditAlertDestination";
            this.btnEditAlertDestination.Size = new System.Drawing.Size(66, 23);
            this.btnEditAlertDestination.TabIndex = 1;
            this.btnEditAlertDestination.Text = "Edit...";
            this.btnEditAlertDestination.UIStyle = Xceed.UI.UIStyle.System;
            this.btnEditAlertDestination.Click += new System.EventHandler(this.OnEditAlertDestinationClick_);
            // 
            // btnDeleteAlertDestination
            // 
            this.btnDeleteAlertDestination.AutoSize = true;
            this.layoutAlertButtons_.SetConstraints(this.btnDeleteAlertDestination, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.btnDeleteAlertDestination.HGap = 15;
            this.btnDeleteAlertDestination.Location = new System.Drawing.Point(145, 1);
            this.btnDeleteAlertDestination.Name = "btnDeleteAlertDestination";
            this.btnDeleteAlertDestination.Size = new System.Drawing.Size(69, 23);
            this.btnDeleteAlertDestination.TabIndex = 2;
            this.btnDeleteAlertDestination.Text = "Delete";
            this.btnDeleteAlertDestination.UIStyle = Xceed.UI.UIStyle.System;
            this.btnDeleteAlertDestination.Click += new System.EventHandler(this.OnDeleteAlertDestinationClick_);
            // 
            // alertDestinationsControl
            // 
            this.alertDestinationsControl.AlertDestinationCategory = Caltavex.Protector.Admin.App.UI.Administration.AlertDestinationsControl.AlertDestinationCategories.Server;
            this.alertDestinationsControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.alertDestinationsControl.Location = new System.Drawing.Point(15, 20);
            this.alertDestinationsControl.Name = "alertDestinationsControl";
            this.alertDestinationsControl.PolicyId = null;
            this.alertDestinationsControl.ShowEnableDestinationColumn = false;
            this.alertDestinationsControl.Size = new System.Drawing.Size(598, 100);
            this.alertDestinationsControl.TabIndex = 0;
            this.alertDestinationsControl.OnSelectionChanged += new Caltavex.Protector.Admin.App.UI.Administration.AlertDestinationsControl.SelectionChangedEventHandler(this.OnAlertDestinationsSelectionChanged_);
            this.alertDestinationsControl.OnAlertDestinationsChanged += new Caltavex.Protector.Admin.App.UI.Administration.AlertDestinationsControl.AlertDestinationsChangedEventHandler(this.OnAlertDestinationsChanged_);
            // 
            // gbERAS_
            // 
            this.layoutMain_.SetConstraints(this.gbERAS_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
            this.gbERAS_.Controls.Add(this.tbERASAddress_);
            this.gbERAS_.Controls.Add(this.cbERASEnabled_);
            this.gbERAS_.Controls.Add(this.btnValidateERAS_);
            this.gbERAS_.Location = new System.Drawing.Point(10, 295);
            this.layoutMain_.SetMinimumSize(this.gbERAS_, new System.Drawing.Size(644, 52));
            this.gbERAS_.Name = "gbERAS_";
            this.gbERAS_.PreferredSize = new System.Drawing.Size(644, 52);
            this.layoutMain_.SetPreferredSize(this.gbERAS_, new System.Drawing.Size(644, 52));
            this.gbERAS_.Size = new System.Drawing.Size(644, 52);
            this.gbERAS_.TabIndex = 5;
            this.gbERAS_.TabStop = false;
            this.gbERAS_.Text = "gbERAS_";
            // 
            // tbERASAddress_
            // 
            this.tbERASAddress_.Enabled = false;
            this.layoutERAS_.SetConstraints(this.tbERASAddress_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
            this.tbERASAddress_.Location = new System.Drawing.Point(138, 21);
            this.layoutERAS_.SetMinimumSize(this.tbERASAddress_, new System.Drawing.Size(337, 20));
            this.tbERASAddress_.Name = "tbERASAddress_";
            this.layoutERAS_.SetPreferredSize(this.tbERASAddress_, new System.Drawing.Size(337, 20));
            this.tbERASAddress_.Size = new System.Drawing.Size(355, 20);
            this.tbERASAddress_.TabIndex = 2;
            this.tbERASAddress_.TextChanged += new System.EventHandler(this.OnERASAddressTextChanged_);
            // 
            // cbERASEnabled_
            // 
            this.cbERASEnabled_.AutoSize = true;
            this.cbERASEnabled_.CalculateSizeUsingBoldFont = false;
            this.cbERASEnabled_.Checked = false;
            this.cbERASEnabled_.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.layoutERAS_.SetConstraints(this.cbERASEnabled_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.cbERASEnabled_.HGap = 6;
            this.cbERASEnabled_.Location = new System.Drawing.Point(10, 22);
            this.cbERASEnabled_.Name = "cbERASEnabled_";
            this.cbERASEnabled_.PreferredSize = new System.Drawing.Size(120, 19);
            this.cbERASEnabled_.Size = new System.Drawing.Size(120, 19);
            this.cbERASEnabled_.TabIndex = 1;
            this.cbERASEnabled_.Text = "cbERASEnabled_";
            this.cbERASEnabled_.CheckedChanged += new System.EventHandler(this.OnERASEnabledCheckedChanged_);
            // 
            // btnValidateERAS_
            // 
            this.btnValidateERAS_.AutoSize = true;
            this.layoutERAS_.SetConstraints(this.btnValidateERAS_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnValidateERAS_.Enabled = false;
            this.btnValidateERAS_.HGap = 15;
            this.btnValidateERAS_.Location = new System.Drawing.Point(503, 20);
            this.btnValidateERAS_.Name = "btnValidateERAS_";
            this.btnValidateERAS_.Size = new System.Drawing.Size(131, 23);
            this.btnValidateERAS_.TabIndex = 0;
            this.btnValidateERAS_.Text = "btnValidateERAS_";
            this.btnValidateERAS_.UIStyle = Xceed.UI.UIStyle.System;
            this.btnValidateERAS_.Click += new System.EventHandler(this.OnValidateERASButtonClick_);
            // 
            // layoutGeneral_
            // 
            this.layoutGeneral_.BottomMargin = 10;
            this.layoutGeneral_.ContainerControl = this.gbGeneral_;
            this.layoutGeneral_.HorzFarMargin = 10;
            this.layoutGeneral_.HorzNearMargin = 10;
            this.layoutGeneral_.TopMargin = 20;
            // 
            // layoutCredentials_
            // 
            this.layoutCredentials_.BottomMargin = 10;
            this.layoutCredentials_.ContainerControl = this.gbCredentials;
            this.layoutCredentials_.HorzFarMargin = 10;
            this.layoutCredentials_.HorzNearMargin = 10;
            this.layoutCredentials_.TopMargin = 20;
            // 
            // layoutDomain_
            // 
            this.layoutDomain_.BottomMargin = 10;
            this.layoutDomain_.ContainerControl = this.gbDomain;
            this.layoutDomain_.HorzFarMargin = 10;
            this.layoutDomain_.HorzNearMargin = 10;
            this.layoutDomain_.TopMargin = 20;
            // 
            // layoutERAS_
            // 
            this.layoutERAS_.BottomMargin = 10;
            this.layoutERAS_.ContainerControl = this.gbERAS_;
            this.layoutERAS_.HorzFarMargin = 10;
            this.layoutERAS_.HorzNearMargin = 10;
            this.layoutERAS_.TopMargin = 20;
            // 
            // layoutAlertButtons_
            // 
            this.layoutAlertButtons_.ContainerControl = this.panelAlertDestinationButtons;
            // 
            // PanelGeneral
            // 
            this.Controls.Add(this.gbERAS_);
            this.Controls.Add(this.gbAlertDestination);
            this.Controls.Add(this.gbDomain);
            this.Controls.Add(this.pnlBottomPlaceholder);
            this.Controls.Add(this.gbCredentials);
            this.Controls.Add(this.gbGeneral_);
            this.Name = "PanelGeneral";
            this.Size = new System.Drawing.Size(664, 624);
            ((System.ComponentModel.ISupportInitialize)(this.layoutMain_)).EndInit();
            this.gbGeneral_.ResumeLayout(false);
            this.gbGeneral_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridServers_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            this.gbCredentials.ResumeLayout(false);
            this.gbCredentials.PerformLayout();
            this.gbDomain.ResumeLayout(false);
            this.gbDomain.PerformLayout();
            this.gbAlertDestination.ResumeLayout(false);
            this.panelAlertDestinationButtons.ResumeLayout(false);
            this.gbERAS_.ResumeLayout(false);
            this.gbERAS_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutGeneral_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutCredentials_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutDomain_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutERAS_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutAlertButtons_)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox gbAlertDestination;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel panelAlertDestinationButtons;
        private System.Windows.Forms.Panel panelAlertDestinationButtonsPlaceHolder;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnNewAlertDestination;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnEditAlertDestination;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnDeleteAlertDestination;
        private Caltavex.Protector.Admin.App.UI.Administration.AlertDestinationsControl alertDestinationsControl;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblServers;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblOrganizationIdText;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblOrganizationId;
        private Xceed.Grid.GridControl gridServers_;
        private Xceed.Grid.ColumnManagerRow columnManagerRow1;
        private Xceed.Grid.DataRow dataRowTemplate1;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox gbDomain;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout layoutDomain_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnChangeProvider_;
        private System.Windows.Forms.Label lblDomainType_;
        private System.Windows.Forms.Label lblDomainTypeText_;
        private System.Windows.Forms.Label lblDomainName_;
        private System.Windows.Forms.Label lblDomainNameText_;
        private System.Windows.Forms.Panel panel2;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout layoutMain_;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox gbGeneral_;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox gbCredentials;
        private System.Windows.Forms.Panel pnlBottomPlaceholder;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout layoutGeneral_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout layoutCredentials_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnChangeCredentials_;
        private Caltavex.UI.Common.Controls.Basic.HelpLink lblExplainCredentials_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblCredentialsText_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblCredentials;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox gbERAS_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnValidateERAS_;
        private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox cbERASEnabled_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout layoutERAS_;
        private System.Windows.Forms.TextBox tbERASAddress_;
        private System.Windows.Forms.Panel panel5;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout layoutAlertButtons_;
    }
}
