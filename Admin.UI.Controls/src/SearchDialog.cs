/*
 * A modal dialog that lets the user pick a search scope and confirm it with Run: all computers,
 * all gateways, a typed list of computers, or organization units. Each scope radio button carries
 * its DialogSelection value in Tag. One shared CheckedChanged handler copies the checked button's
 * value into selection_, enables only the inputs for that scope, and then rechecks whether Run may
 * be enabled. Callers preset Selection and the text properties, may handle
 * OnOrganizationUnitBrowse, and read the choice back after an OK result.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using System.Reflection;
using System.Resources;
using Syncfusion.Windows.Forms.Tools;
using System.Runtime.CompilerServices;

namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	public class SearchDialog : System.Windows.Forms.Form
	{
		private Syncfusion.Windows.Forms.Tools.BorderLayout formBorderLayout_;
		private System.Windows.Forms.Label infoLabel_;
		private System.Windows.Forms.Panel buttonPanel_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout buttonsGridBagLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton runBtn_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton cancelBtn_;
		private System.Windows.Forms.Panel selectionPanel_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton allCompRb_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout selectionGridBagLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton orgUnitRb_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton compRb_;
		private System.Windows.Forms.Panel orgUnitPanel_;
		private System.Windows.Forms.Panel compPanel_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout orgUnitGridBagLayout_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout compGridBagLayout_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout ipGridBagLayout_;
		private Xceed.Editors.WinTextBox orgUnitTextBox_;
		private Xceed.Editors.WinTextBox compTextBox_;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel bottomPanel_;
		private Syncfusion.Windows.Forms.Tools.BorderLayout bottomBorderLayout_;
		private IList selectedCompObjects_ = new ArrayList();
		/// <summary>
		/// Filled only by AddSelectedOrgUnitPath, so every element is a boxed uint;
		/// SelectedOrgUnitPaths relies on this when it copies into a uint[].
		/// </summary>
		private IList selectedOrgUnitPaths_ = new ArrayList();
		/// <summary>
		/// Nothing in the dialog writes to this table; SelectedOUObjects hands out this same
		/// instance, so callers fill it and read it.
		/// </summary>
		private Hashtable selectedOUObjects_ = new Hashtable();
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton browseOUBtn_;
		public event EventHandler OnOrganizationUnitBrowse;
		private DialogSelection selection_;
		private Caltavex.UI.Common.Controls.Basic.HelpButton hlpPictureBox_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblUONotes_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton gatewaysRb_;
		private ResourceManager resourceManager_;

		/// <summary>
		/// Constructor
		/// </summary>
		public SearchDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Icon = ControlUtils.CompanyIcon;

			// SelectionRb_CheckedChanged_ casts Tag to DialogSelection, so each radio button wired
			// to it needs its Tag set here. This must follow InitializeComponent, which creates
			// the buttons.
			this.allCompRb_.Tag = DialogSelection.AllComputers;
			this.orgUnitRb_.Tag = DialogSelection.OrgUnit;
			this.compRb_.Tag = DialogSelection.Computers;
			this.gatewaysRb_.Tag = DialogSelection.AllGateways;
		}

		public string HelpTopic 
		{
			get { return this.hlpPictureBox_.HelpTopic; }
			set { this.hlpPictureBox_.HelpTopic = value; }
		}

		public Hashtable SelectedOUObjects 
		{
			get { return this.selectedOUObjects_;}
		}
		
		public string InfoString 
		{
			get {return infoLabel_.Text; }
			set {infoLabel_.Text = value; }
		}

		public string UONotesString 
		{
			get {return lblUONotes_.Text; }
			set {
				// The label starts hidden, so any assignment, even an empty string, makes it
				// appear.
				lblUONotes_.Visible = true;
				lblUONotes_.Text = value; 
			}
		}

		/// <summary>
		/// Should AddSelectedOrgUnit be called first
		/// </summary>
		public uint[] SelectedOrgUnitPaths
		{
			get 
			{ 
				// Returns a fresh array each call; it is empty when no path was added.
				uint[] res = new uint[selectedOrgUnitPaths_.Count]; 
				selectedOrgUnitPaths_.CopyTo(res, 0);
				return res; 
			}
		}

		public string SelectedOrgUnitString
		{
			get {return orgUnitTextBox_.Text; }
			set {orgUnitTextBox_.Text = value; }
		}

		public string SelectedComputersString
		{
			get {return compTextBox_.Text; }
			set {compTextBox_.Text = value; }
		}

		public DialogSelection Selection
		{
			// Checking the matching button raises CheckedChanged only if that button was not
			// already checked; the handler then re-stores selection_ and recomputes Run.
			set { selection_ = value; SetRBSelection_(); }
			get { return selection_; }
		}

		public bool EnableGatewaySearch
		{
			// Write-only: it just shows or hides the gateway option.
			set { this.gatewaysRb_.Visible = value; }
		}

		#region Methods

		public void AddSelectedOrgUnitPath(uint pk)
		{
			// Appends in call order and keeps duplicates.
			selectedOrgUnitPaths_.Add(pk);
		}

		/// <summary>
		/// Localize all strings.
		/// </summary>
		public void Localize(ResourceManager resourceMgr)
		{
			resourceManager_ = resourceMgr;

			this.Font = LocalizationUtils.NormalFont;

			// This literal equals Strings.SearchDialog_runBtn, while Cancel uses a key shared
			// outside this dialog.
			runBtn_.Text = LocalizationUtils.GetString(resourceManager_, "SearchDialog_runBtn");
			cancelBtn_.Text = LocalizationUtils.GetString(resourceManager_, Strings.SearchDialog_cancelBtn);

			this.browseOUBtn_.Text = LocalizationUtils.GetString(resourceManager_, Strings.SearchDialog_browseBtn);
			this.allCompRb_.Text = LocalizationUtils.GetString(resourceManager_, Strings.SearchDialog_allCompRb);
			this.orgUnitRb_.Text = LocalizationUtils.GetString(resourceManager_, Strings.SearchDialog_orgUnitRb);
			this.compRb_.Text = LocalizationUtils.GetString(resourceManager_, Strings.SearchDialog_compRb);
			this.gatewaysRb_.Text = LocalizationUtils.GetString(resourceManager_, Strings.SearchDialog_allGatewaysRb);

			// Runs after the localized texts are set, so both buttons take the width of the longer
			// translated label.
			LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[] {runBtn_, cancelBtn_});
		}

		public void Localize()
		{
			// Resources come from "<executing assembly name>.Strings".
			Localize(LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings"));
		}

		#endregion

		#region UI event handlers

		/// <summary>
		/// Clean up any resources being used.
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Caltavex.Protector.Admin.UI.Controls.Domain.SearchDialog));
			this.formBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this.infoLabel_ = new System.Windows.Forms.Label();
			this.bottomPanel_ = new System.Windows.Forms.Panel();
			this.buttonPanel_ = new System.Windows.Forms.Panel();
			this.hlpPictureBox_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.runBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.cancelBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.selectionPanel_ = new System.Windows.Forms.Panel();
			this.gatewaysRb_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.lblUONotes_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.orgUnitPanel_ = new System.Windows.Forms.Panel();
			this.orgUnitTextBox_ = new Xceed.Editors.WinTextBox();
			this.browseOUBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.allCompRb_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.orgUnitRb_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.compRb_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.compPanel_ = new System.Windows.Forms.Panel();
			this.compTextBox_ = new Xceed.Editors.WinTextBox();
			this.buttonsGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.selectionGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.orgUnitGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.compGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.ipGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.bottomBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.formBorderLayout_)).BeginInit();
			this.bottomPanel_.SuspendLayout();
			this.buttonPanel_.SuspendLayout();
			this.selectionPanel_.SuspendLayout();
			this.orgUnitPanel_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.orgUnitTextBox_)).BeginInit();
			this.compPanel_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.compTextBox_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonsGridBagLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.selectionGridBagLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.orgUnitGridBagLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.compGridBagLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ipGridBagLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bottomBorderLayout_)).BeginInit();
			this.SuspendLayout();
			// 
			// formBorderLayout_
			// 
			this.formBorderLayout_.BottomMargin = 15;
			this.formBorderLayout_.ContainerControl = this;
			this.formBorderLayout_.HGap = 0;
			this.formBorderLayout_.HorzFarMargin = 15;
			this.formBorderLayout_.HorzNearMargin = 15;
			this.formBorderLayout_.TopMargin = 15;
			this.formBorderLayout_.VGap = 0;
			// 
			// infoLabel_
			// 
			this.infoLabel_.AutoSize = true;
			this.infoLabel_.BackColor = System.Drawing.Color.Transparent;
			this.infoLabel_.Location = new System.Drawing.Point(15, 15);
			this.formBorderLayout_.SetMinimumSize(this.infoLabel_, new System.Drawing.Size(208, 13));
			this.infoLabel_.Name = "infoLabel_";
			this.formBorderLayout_.SetPosition(this.infoLabel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
			this.formBorderLayout_.SetPreferredSize(this.infoLabel_, new System.Drawing.Size(376, 40));
			this.infoLabel_.Size = new System.Drawing.Size(148, 13);
			this.infoLabel_.TabIndex = 0;
			this.infoLabel_.Text = "Enter search information here:";
			// 
			// bottomPanel_
			// 
			this.bottomPanel_.Controls.Add(this.buttonPanel_);
			this.bottomPanel_.Location = new System.Drawing.Point(15, 181);
			this.formBorderLayout_.SetMinimumSize(this.bottomPanel_, new System.Drawing.Size(538, 37));
			this.bottomPanel_.Name = "bottomPanel_";
			this.formBorderLayout_.SetPosition(this.bottomPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this.formBorderLayout_.SetPreferredSize(this.bottomPanel_, new System.Drawing.Size(488, 34));
			this.bottomPanel_.Size = new System.Drawing.Size(538, 34);
			this.bottomPanel_.TabIndex = 0;
			// 
			// buttonPanel_
			// 
			this.buttonPanel_.Controls.Add(this.hlpPictureBox_);
			this.buttonPanel_.Controls.Add(this.panel1);
			this.buttonPanel_.Controls.Add(this.runBtn_);
			this.buttonPanel_.Controls.Add(this.cancelBtn_);
			this.buttonPanel_.Location = new System.Drawing.Point(0, 3);
			this.bottomBorderLayout_.SetMinimumSize(this.buttonPanel_, new System.Drawing.Size(538, 34));
			this.buttonPanel_.Name = "buttonPanel_";
			this.bottomBorderLayout_.SetPosition(this.buttonPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this.bottomBorderLayout_.SetPreferredSize(this.buttonPanel_, new System.Drawing.Size(497, 31));
			this.buttonPanel_.Size = new System.Drawing.Size(538, 31);
			this.buttonPanel_.TabIndex = 1;
			// 
			// hlpPictureBox_
			// 
			this.buttonsGridBagLayout_.SetConstraints(this.hlpPictureBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.hlpPictureBox_.Disable = ((System.Drawing.Image)(resources.GetObject("hlpPictureBox_.Disable")));
			this.hlpPictureBox_.HelpTopic = "HelpTopics_General_Base";
			this.hlpPictureBox_.Location = new System.Drawing.Point(0, 2);
			this.buttonsGridBagLayout_.SetMinimumSize(this.hlpPictureBox_, new System.Drawing.Size(26, 26));
			this.hlpPictureBox_.MouseOver = ((System.Drawing.Image)(resources.GetObject("hlpPictureBox_.MouseOver")));
			this.hlpPictureBox_.Name = "hlpPictureBox_";
			this.hlpPictureBox_.Normal = ((System.Drawing.Image)(resources.GetObject("hlpPictureBox_.Normal")));
			this.buttonsGridBagLayout_.SetPreferredSize(this.hlpPictureBox_, new System.Drawing.Size(26, 26));
			this.hlpPictureBox_.Pressed = false;
			this.hlpPictureBox_.Selected = ((System.Drawing.Image)(resources.GetObject("hlpPictureBox_.Selected")));
			this.hlpPictureBox_.Size = new System.Drawing.Size(26, 26);
			this.hlpPictureBox_.TabIndex = 2;
			this.hlpPictureBox_.TabStop = false;
			// 
			// panel1
			// 
			this.buttonsGridBagLayout_.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panel1.Location = new System.Drawing.Point(26, 0);
			this.buttonsGridBagLayout_.SetMinimumSize(this.panel1, new System.Drawing.Size(48, 24));
			this.panel1.Name = "panel1";
			this.buttonsGridBagLayout_.SetPreferredSize(this.panel1, new System.Drawing.Size(48, 24));
			this.panel1.Size = new System.Drawing.Size(374, 31);
			this.panel1.TabIndex = 101;
			// 
			// runBtn_
			// 
			this.runBtn_.AutoSize = true;
			this.buttonsGridBagLayout_.SetConstraints(this.runBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.runBtn_.HGap = 15;
			this.runBtn_.Location = new System.Drawing.Point(400, 7);
			this.runBtn_.Name = "runBtn_";
			this.runBtn_.Size = new System.Drawing.Size(56, 24);
			this.runBtn_.TabIndex = 0;
			this.runBtn_.Text = "Run";
			this.runBtn_.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.runBtn_.Click += new System.EventHandler(this.runBtn_Click_);
			// 
			// cancelBtn_
			// 
			this.cancelBtn_.AutoSize = true;
			this.cancelBtn_.BackColor = System.Drawing.SystemColors.Control;
			this.buttonsGridBagLayout_.SetConstraints(this.cancelBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
			this.cancelBtn_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn_.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cancelBtn_.HGap = 15;
			this.cancelBtn_.Location = new System.Drawing.Point(466, 7);
			this.cancelBtn_.Name = "cancelBtn_";
			this.cancelBtn_.Size = new System.Drawing.Size(72, 24);
			this.cancelBtn_.TabIndex = 1;
			this.cancelBtn_.Text = "Cancel";
			this.cancelBtn_.UIStyle = Xceed.UI.UIStyle.Office2003;
			// 
			// selectionPanel_
			// 
			this.selectionPanel_.Controls.Add(this.gatewaysRb_);
			this.selectionPanel_.Controls.Add(this.lblUONotes_);
			this.selectionPanel_.Controls.Add(this.orgUnitPanel_);
			this.selectionPanel_.Controls.Add(this.allCompRb_);
			this.selectionPanel_.Controls.Add(this.orgUnitRb_);
			this.selectionPanel_.Controls.Add(this.compRb_);
			this.selectionPanel_.Controls.Add(this.compPanel_);
			this.selectionPanel_.Location = new System.Drawing.Point(11, 29);
			this.formBorderLayout_.SetMinimumSize(this.selectionPanel_, new System.Drawing.Size(535, 123));
			this.selectionPanel_.Name = "selectionPanel_";
			this.formBorderLayout_.SetPreferredSize(this.selectionPanel_, new System.Drawing.Size(535, 123));
			this.selectionPanel_.Size = new System.Drawing.Size(382, 138);
			this.selectionPanel_.TabIndex = 0;
			// 
			// gatewaysRb_
			// 
			this.gatewaysRb_.AutoSize = true;
			this.selectionGridBagLayout_.SetConstraints(this.gatewaysRb_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(25, 0, 0, 0), 0, 0, false));
			this.gatewaysRb_.Location = new System.Drawing.Point(25, 39);
			this.gatewaysRb_.Name = "gatewaysRb_";
			this.gatewaysRb_.Size = new System.Drawing.Size(102, 17);
			this.gatewaysRb_.TabIndex = 6;
			this.gatewaysRb_.TabStop = true;
			this.gatewaysRb_.Text = "All Gateways";
			this.gatewaysRb_.UseVisualStyleBackColor = true;
			this.gatewaysRb_.CheckedChanged += new System.EventHandler(this.SelectionRb_CheckedChanged_);
			// 
			// lblUONotes_
			// 
			this.selectionGridBagLayout_.SetConstraints(this.lblUONotes_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lblUONotes_.Location = new System.Drawing.Point(31, 112);
			this.lblUONotes_.Name = "lblUONotes_";
			this.lblUONotes_.Size = new System.Drawing.Size(320, 14);
			this.lblUONotes_.TabIndex = 5;
			this.lblUONotes_.Text = "_lblUONotes";
			this.lblUONotes_.Visible = false;
			// 
			// orgUnitPanel_
			// 
			this.selectionGridBagLayout_.SetConstraints(this.orgUnitPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.orgUnitPanel_.Controls.Add(this.orgUnitTextBox_);
			this.orgUnitPanel_.Controls.Add(this.browseOUBtn_);
			this.orgUnitPanel_.Location = new System.Drawing.Point(157, 84);
			this.selectionGridBagLayout_.SetMinimumSize(this.orgUnitPanel_, new System.Drawing.Size(144, 28));
			this.orgUnitPanel_.Name = "orgUnitPanel_";
			this.selectionGridBagLayout_.SetPreferredSize(this.orgUnitPanel_, new System.Drawing.Size(144, 28));
			this.orgUnitPanel_.Size = new System.Drawing.Size(225, 28);
			this.orgUnitPanel_.TabIndex = 4;
			// 
			// orgUnitTextBox_
			// 
			this.orgUnitGridBagLayout_.SetConstraints(this.orgUnitTextBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.orgUnitTextBox_.DropDownButton = null;
			this.orgUnitTextBox_.Location = new System.Drawing.Point(0, 4);
			this.orgUnitGridBagLayout_.SetMinimumSize(this.orgUnitTextBox_, new System.Drawing.Size(112, 20));
			this.orgUnitTextBox_.Name = "orgUnitTextBox_";
			this.orgUnitGridBagLayout_.SetPreferredSize(this.orgUnitTextBox_, new System.Drawing.Size(112, 20));
			this.orgUnitTextBox_.Size = new System.Drawing.Size(128, 20);
			this.orgUnitTextBox_.TabIndex = 0;
			this.orgUnitTextBox_.TabStop = true;
			this.orgUnitTextBox_.TextBoxArea.Enabled = false;
			this.orgUnitTextBox_.TextBoxArea.Name = "";
			this.orgUnitTextBox_.TextBoxArea.ReadOnly = true;
			this.orgUnitTextBox_.TextBoxArea.TabIndex = 5;
			this.orgUnitTextBox_.TextBoxArea.TextChanged += new System.EventHandler(this.InputTextbox_TextChanged_);
			this.orgUnitTextBox_.UIStyle = Xceed.UI.UIStyle.Office2003;
			// 
			// browseOUBtn_
			// 
			this.browseOUBtn_.AutoSize = true;
			this.orgUnitGridBagLayout_.SetConstraints(this.browseOUBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 2, 3, 2), 0, 0, false));
			this.browseOUBtn_.Enabled = false;
			this.browseOUBtn_.HGap = 15;
			this.browseOUBtn_.Location = new System.Drawing.Point(138, 2);
			this.browseOUBtn_.Name = "browseOUBtn_";
			this.browseOUBtn_.Size = new System.Drawing.Size(84, 24);
			this.browseOUBtn_.TabIndex = 1;
			this.browseOUBtn_.Text = "Browse...";
			this.browseOUBtn_.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.browseOUBtn_.Click += new System.EventHandler(this.browseOUBtn_Click_);
			// 
			// allCompRb_
			// 
			this.allCompRb_.AutoSize = true;
			this.allCompRb_.Checked = true;
			this.selectionGridBagLayout_.SetConstraints(this.allCompRb_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(25, 0, 0, 0), 0, 0, false));
			this.allCompRb_.Location = new System.Drawing.Point(25, 11);
			this.allCompRb_.Name = "allCompRb_";
			this.allCompRb_.Size = new System.Drawing.Size(105, 28);
			this.allCompRb_.TabIndex = 0;
			this.allCompRb_.TabStop = true;
			this.allCompRb_.Text = "All computers";
			this.allCompRb_.CheckedChanged += new System.EventHandler(this.SelectionRb_CheckedChanged_);
			// 
			// orgUnitRb_
			// 
			this.orgUnitRb_.AutoSize = true;
			this.selectionGridBagLayout_.SetConstraints(this.orgUnitRb_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(25, 0, 0, 0), 0, 0, false));
			this.orgUnitRb_.Location = new System.Drawing.Point(25, 84);
			this.orgUnitRb_.Name = "orgUnitRb_";
			this.orgUnitRb_.Size = new System.Drawing.Size(132, 28);
			this.orgUnitRb_.TabIndex = 3;
			this.orgUnitRb_.TabStop = true;
			this.orgUnitRb_.Text = "Organization units:";
			this.orgUnitRb_.CheckedChanged += new System.EventHandler(this.SelectionRb_CheckedChanged_);
			// 
			// compRb_
			// 
			this.compRb_.AutoSize = true;
			this.selectionGridBagLayout_.SetConstraints(this.compRb_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(25, 0, 0, 0), 0, 0, false));
			this.compRb_.Location = new System.Drawing.Point(25, 56);
			this.compRb_.Name = "compRb_";
			this.compRb_.Size = new System.Drawing.Size(94, 28);
			this.compRb_.TabIndex = 1;
			this.compRb_.TabStop = true;
			this.compRb_.Text = "Computers:";
			this.compRb_.CheckedChanged += new System.EventHandler(this.SelectionRb_CheckedChanged_);
			// 
			// compPanel_
			// 
			this.selectionGridBagLayout_.SetConstraints(this.compPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.compPanel_.Controls.Add(this.compTextBox_);
			this.compPanel_.Location = new System.Drawing.Point(157, 58);
			this.selectionGridBagLayout_.SetMinimumSize(this.compPanel_, new System.Drawing.Size(144, 24));
			this.compPanel_.Name = "compPanel_";
			this.selectionGridBagLayout_.SetPreferredSize(this.compPanel_, new System.Drawing.Size(144, 24));
			this.compPanel_.Size = new System.Drawing.Size(225, 24);
			this.compPanel_.TabIndex = 2;
			// 
			// compTextBox_
			// 
			this.compGridBagLayout_.SetConstraints(this.compTextBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 3, 0), 0, 0, false));
			this.compTextBox_.DropDownButton = null;
			this.compTextBox_.Location = new System.Drawing.Point(0, 2);
			this.compGridBagLayout_.SetMinimumSize(this.compTextBox_, new System.Drawing.Size(184, 20));
			this.compTextBox_.Name = "compTextBox_";
			this.compGridBagLayout_.SetPreferredSize(this.compTextBox_, new System.Drawing.Size(184, 20));
			this.compTextBox_.Size = new System.Drawing.Size(222, 20);
			this.compTextBox_.TabIndex = 0;
			this.compTextBox_.TabStop = true;
			this.compTextBox_.TextBoxArea.Enabled = false;
			this.compTextBox_.TextBoxArea.Name = "";
			this.compTextBox_.TextBoxArea.TabIndex = 8;
			this.compTextBox_.TextBoxArea.TextChanged += new System.EventHandler(this.InputTextbox_TextChanged_);
			this.compTextBox_.UIStyle = Xceed.UI.UIStyle.Office2003;
			// 
			// buttonsGridBagLayout_
			// 
			this.buttonsGridBagLayout_.ContainerControl = this.buttonPanel_;
			// 
			// selectionGridBagLayout_
			// 
			this.selectionGridBagLayout_.ContainerControl = this.selectionPanel_;
			// 
			// orgUnitGridBagLayout_
			// 
			this.orgUnitGridBagLayout_.ContainerControl = this.orgUnitPanel_;
			// 
			// compGridBagLayout_
			// 
			this.compGridBagLayout_.ContainerControl = this.compPanel_;
			// 
			// bottomBorderLayout_
			// 
			this.bottomBorderLayout_.ContainerControl = this.bottomPanel_;
			this.bottomBorderLayout_.HGap = 0;
			this.bottomBorderLayout_.VGap = 0;
			// 
			// SearchDialog
			// 
			this.AcceptButton = this.runBtn_;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.cancelBtn_;
			this.ClientSize = new System.Drawing.Size(568, 230);
			this.Controls.Add(this.bottomPanel_);
			this.Controls.Add(this.selectionPanel_);
			this.Controls.Add(this.infoLabel_);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(7143, 1251);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(0, 204);
			this.Name = "SearchDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Search Dialog Caption";
			((System.ComponentModel.ISupportInitialize)(this.formBorderLayout_)).EndInit();
			this.bottomPanel_.ResumeLayout(false);
			this.buttonPanel_.ResumeLayout(false);
			this.selectionPanel_.ResumeLayout(false);
			this.orgUnitPanel_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.orgUnitTextBox_)).EndInit();
			this.compPanel_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.compTextBox_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonsGridBagLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.selectionGridBagLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.orgUnitGridBagLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.compGridBagLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ipGridBagLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bottomBorderLayout_)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void runBtn_Click_(object sender, EventArgs e)
		{
			// Cancel needs no handler: its DialogResult property and the form's CancelButton close
			// the dialog.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void browseOUBtn_Click_(object sender, EventArgs e)
		{
			FireOrgUnitBrowseEvent_();
		}

		private void SelectionRb_CheckedChanged_(object sender, System.EventArgs e)
		{
			// The browse button and org-unit box follow orgUnitRb_, and the computer box follows
			// compRb_. They are recomputed on every change, so the previously checked scope's
			// inputs are disabled again.
			browseOUBtn_.Enabled = orgUnitRb_.Checked;

			orgUnitTextBox_.TextBoxArea.Enabled = orgUnitRb_.Checked;
		
			compTextBox_.TextBoxArea.Enabled = this.compRb_.Checked;

			LayoutRadioButton selection = (LayoutRadioButton) sender;

			// Switching scopes raises CheckedChanged on both the button being cleared and the one
			// being checked; only the checked one may overwrite selection_.
			if (selection.Checked)
				selection_ = (DialogSelection) selection.Tag;

			// A scope change can make Run valid or invalid without any text change, so the text
			// rule is re-evaluated here.
			InputTextbox_TextChanged_(sender, e);
		}

		private void InputTextbox_TextChanged_(object sender, EventArgs e)
		{
			bool enable = true;

			// Only the two typed scopes need input. For example, Computers with an empty box
			// disables Run, while AllComputers or AllGateways leave enable true whatever the boxes
			// hold.
			switch (selection_)
			{
				case DialogSelection.Computers:
					enable = compTextBox_.TextBoxArea.Text != "";
					break;
				case DialogSelection.OrgUnit:
					enable = orgUnitTextBox_.TextBoxArea.Text != "";
					break;
			}				

			runBtn_.Enabled = enable;
		}

		private void SetRBSelection_()
		{
			// Values with no matching case leave every button unchanged.
			switch (selection_)
			{
				case DialogSelection.AllComputers:
					allCompRb_.Checked = true;
					break;
				case DialogSelection.OrgUnit:
					orgUnitRb_.Checked = true;
					break;
				case DialogSelection.Computers:
					compRb_.Checked = true;
					break;
				case DialogSelection.AllGateways:
					gatewaysRb_.Checked = true;
					break;
			}
		}

		private void FireOrgUnitBrowseEvent_()
		{
			// With no subscriber the Browse click does nothing; the org-unit box is read-only, so
			// a handler must fill it, for example through SelectedOrgUnitString.
			if (OnOrganizationUnitBrowse != null) 
				OnOrganizationUnitBrowse(this, new EventArgs());
		}
		
		#endregion		

		/// <summary>
		/// Resource keys used by Localize; each constant's value, not its name, is looked up.
		/// </summary>
		abstract class Strings
		{
			public const string SearchDialog_runBtn = "SearchDialog_runBtn";
			public const string SearchDialog_cancelBtn = "Common_Cancel";
			public const string SearchDialog_browseBtn = "SearchDialog_browseBtn";
			public const string SearchDialog_allCompRb = "SearchDialog_allCompRb";
			public const string SearchDialog_orgUnitRb = "SearchDialog_orgUnitRb";
			public const string SearchDialog_compRb = "SearchDialog_compRb";
			public const string SearchDialog_allGatewaysRb = "SearchDialog_allGatewaysRb";
		}
	}
}
