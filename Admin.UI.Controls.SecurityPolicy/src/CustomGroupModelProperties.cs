/*
 * Collects one device entry for a custom group and turns it into a Member. The constructor builds
 * the controls, loads localized captions and fills the port combo with USB selected. The caller
 * then sets EditOnlyNotes if needed and calls Init, which either prepares a blank entry or copies
 * an existing member's attributes into the fields. The checked radio button and the combo's
 * selected index are shared state: CheckedChanged_ enables one set of inputs from them, and the OK
 * path reads them again to check, validate and build. OK runs the two checks, replaces
 * customGroupMember_ with a newly built Member and then raises OK_Clicked, while Cancel raises
 * Cancel_Clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using Caltavex.Common.Policy;
using static Caltavex.Common.Policy.CustomGroup;

using CaltavexUtils = Caltavex.Utils;
using CaltavexUtilsResources = Caltavex.Utils.Resources;

using Xceed.Editors;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	/// <summary>
	/// Dialog that adds or edits one device model in a custom group. The model is given either as
	/// port, description, vendor and model, or as a free-text device ID, and a Member is built from
	/// it only after both input checks pass.
	/// </summary>
	public class CustomGroupModelProperties : Form, ICustomGroupProperties
	{
		/// <summary>
		/// Port tokens that ImageIndexOfPort_ compares, ignoring case, with the port that
		/// PortId.GetPortOfMember reports for an edited member; PCMCIA16 and PCMCIA32 select the
		/// two separate PCMCIA combo items.
		/// </summary>
		public abstract class Constants
        {
            public const string VID	 = "VID";
			public const string PID	 = "PID";
			public const string USB	 = "USB";
			public const string SBP2 = "SBP2";
			public const string FIREWIRE = "1394";
			public const string VFIREWIRE = "V1394";
			public const string PCMCIA16 = "PCMCIA";
			public const string PCMCIA32 = "PCI";
			public const string VEN = "VEN";
			public const string DEV = "DEV";
		}

		/// <summary>
		/// Each value is both the combo position of a port item and its image index in
		/// imageCombo_.Images, and its name is also the resource key for the item caption, so
		/// renaming a member changes which localized string SetImagesInComboBox_ looks up.
		/// </summary>
		public enum PORTS_ITEMS
		{
			USB = 0,
			FireWire = 1,
            PCMCIA_16_Bit = 2,
			PCMCIA_32_Bit = 3
		}

		/// <summary>
		/// Three values serve four combo items, so the switches reach the 32-bit PCMCIA item as
		/// PCMCIA + 1; the name of USB is also what GetSelectedItemPort_ writes as the port
		/// attribute.
		/// </summary>
		public enum PortsIndexes
		{
			USB = 0,
            FireWire = 1,
            PCMCIA = 2
		}

        private const string COLONS = ":"; 
        private const string OLH_INDEX = "116";
        private System.Windows.Forms.ImageList portsImageList_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_GroupBox;
        private System.Windows.Forms.Panel panel1;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel layoutLabel1;
        private System.Windows.Forms.Panel panel2;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel layoutLabel2;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel layoutLabel3;
        private Syncfusion.Windows.Forms.Tools.BorderLayout border_Form_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel buttonsPanel_;	
		private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_ButtonsPanel;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel centerPanel_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_CenterPanel;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelPort_;
		private System.Windows.Forms.ImageCombo imageCombo_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelDescription_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelInformation_;
		private Xceed.Editors.WinTextBox textBoxDescription_;
		private Xceed.Editors.WinTextBox textBoxInformation_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelVendor_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelModel_;
		private Xceed.Editors.WinTextBox textBoxVendor_;
		private Xceed.Editors.WinTextBox textBoxModel_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelNotes_;
		private Xceed.Editors.WinTextBox textBoxNotes_;
        private Caltavex.UI.Common.Controls.Basic.HelpButton buttonHelp_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonOK_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonCancel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel2;

		private System.ComponentModel.IContainer components;
		private bool
			editNotesOnly_;
		/// <summary>
		/// Opened once in the constructor and reused by every localized lookup, including the form
		/// size in OnLoad and the error messages on OK.
		/// </summary>
		private ResourceManager 
			resourceManager_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel 
			placeHolder1_;
		private Caltavex.Common.Policy.CustomGroup.Member
			customGroupMember_;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox gbDeviceInformation_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_DeviceInformation;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton rbStucturedInfo_;
        private WinTextBox textBoxFreeText_;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton rbFreeText_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel placeholder2_;

        #region Constructor and Destructor
		public CustomGroupModelProperties()
		{
			// Creates every control and layout manager; each call below touches those controls, so
			// this has to come first.
			InitializeComponent();

			Caltavex.UI.Common.Utils.ControlUtils.ReduceFlickering(this);

			this.Icon = Caltavex.UI.Common.Utils.ControlUtils.CompanyIcon;

			buttonHelp_.HelpTopic = HelpTopics.ProtectorPolicy.ManualyAddDevice;

			// The resource manager must be opened before the next two calls, because both look up
			// localized strings through it.
			resourceManager_ = CaltavexUtilsResources.LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings");

			SetImagesInComboBox_();
			// SetLocalizedText_ ends in SetButtonsWidth_, which reads this.Handle, so the window
			// handle is created during construction.
			SetLocalizedText_();	
		}
        #endregion
        #region Public Properties

        /// <summary>
        /// Null until Init receives a member or OK succeeds.
        /// </summary>
        public Caltavex.Common.Policy.CustomGroup.Member CustomGroupMember
		{
			get {return customGroupMember_;}
		}

		public bool EditOnlyNotes
		{
			get{return editNotesOnly_;}
			set{editNotesOnly_ = value;}
		}
        #endregion
        #region ICustomGroupProperties methods
        /// <summary>
        /// OK_Click_ neither sets DialogResult nor closes the form, and buttonOK_ has no
        /// DialogResult, so closing after OK is left to whoever handles this event.
        /// </summary>
        public event EventHandler OK_Clicked;

        public event EventHandler Cancel_Clicked;

        /// <summary>
        /// The Cancel button also carries DialogResult.Cancel, so a modal dialog closes as well as
        /// raising this event.
        /// </summary>
        private void OnCancelClick_(object sender, EventArgs e)
        {
            if (Cancel_Clicked != null)
            {
                Cancel_Clicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Opens the dialog for a new entry, with structured input selected.
        /// </summary>
        public void Init()
        {
            Init(null);
        }

        /// <summary>
        /// Set EditOnlyNotes before calling this, because FillTextBoxes_ reads it. On the new-entry
        /// path it is never applied, and every field stays editable.
        /// </summary>
        public void Init(Caltavex.Common.Policy.CustomGroup.Member member)
        {
            // Stored before the branch because FillTextBoxes_ and ImageIndexOfPort_ read the
            // field, not a parameter.
            this.customGroupMember_ = member;

            if (this.customGroupMember_ != null)
            {
                Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, "DEVICE_MODEL_PROPERTIES_FORM_TITLE_EDIT");
                FillTextBoxes_();
            }
            else
            {
                Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, "DEVICE_MODEL_PROPERTIES_FORM_TITLE_NEW");
                // Setting Checked raises CheckedChanged_, which disables the free-text box and
                // enables the structured inputs. The text boxes are not cleared here, so a form
                // reused for a new entry keeps text from earlier use.
                rbStucturedInfo_.Checked = true;
                rbFreeText_.Checked = false;
            }
        }
        #endregion
        #region ... Event Handlers
        /// <summary>
        /// Runs when the form is first shown, so the localized size and font replace what the
        /// designer set.
        /// </summary>
        protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            // The form size comes from localized resources, so each language can size the dialog.
            // int.Parse throws if the resource text is not an integer.
            int height = int.Parse(Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, "ModelPropertiesFormHeight"));
            int width = int.Parse(Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, "ModelPropertiesFormWidth"));
            // These values replace the designer's ClientSize of 436 by 323; Size counts the border
            // and title bar too, so the client area ends up smaller than the numbers in the
            // resource.
            this.Size = new System.Drawing.Size(width, height);

			this.Font = CaltavexUtilsResources.LocalizationUtils.NormalFont;
        }

        #endregion

        #region Designer generated code
        /// <summary>
        /// components owns the Syncfusion layout managers and the port image list, which were
        /// created with it, so disposing it releases them together with the form.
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



		/// <summary>
		/// A BorderLayout puts centerPanel_ in the middle and buttonsPanel_ at the bottom, and
		/// GridBagLayouts place the rest by column and row. In the device group, row 0 holds the
		/// structured radio button, rows 1 to 5 the port, description, information, vendor and
		/// model, row 6 the free-text radio and box, and row 7 a filler. The asterisk labels sit in
		/// column 0 beside description, vendor and model. Free text is capped at 150 characters and
		/// notes at 256. The group, radio, label and button captions set here are replaced by
		/// SetLocalizedText_.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomGroupModelProperties));
			this.border_Form_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this.buttonsPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.placeHolder1_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.buttonHelp_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this.buttonOK_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.buttonCancel_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.centerPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.gbDeviceInformation_ = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
			this.placeholder2_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.textBoxFreeText_ = new Xceed.Editors.WinTextBox();
			this.rbFreeText_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.rbStucturedInfo_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.labelPort_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.imageCombo_ = new System.Windows.Forms.ImageCombo();
			this.layoutLabel1 = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.labelDescription_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.textBoxDescription_ = new Xceed.Editors.WinTextBox();
			this.textBoxModel_ = new Xceed.Editors.WinTextBox();
			this.labelModel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.labelVendor_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.textBoxVendor_ = new Xceed.Editors.WinTextBox();
			this.layoutLabel3 = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.textBoxInformation_ = new Xceed.Editors.WinTextBox();
			this.labelInformation_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.layoutLabel2 = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.layoutPanel2 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.labelNotes_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.textBoxNotes_ = new Xceed.Editors.WinTextBox();
			this.GBL_ButtonsPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.GBL_CenterPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.portsImageList_ = new System.Windows.Forms.ImageList(this.components);
			this.GBL_GroupBox = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.GBL_DeviceInformation = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.border_Form_)).BeginInit();
			this.buttonsPanel_.SuspendLayout();
			this.centerPanel_.SuspendLayout();
			this.gbDeviceInformation_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.textBoxFreeText_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxDescription_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxModel_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxVendor_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxInformation_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxNotes_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_ButtonsPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_GroupBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_DeviceInformation)).BeginInit();
			this.SuspendLayout();
			// 
			// border_Form_
			// 
			this.border_Form_.BottomMargin = 5;
			this.border_Form_.ContainerControl = this;
			this.border_Form_.HGap = 0;
			this.border_Form_.HorzFarMargin = 5;
			this.border_Form_.HorzNearMargin = 5;
			this.border_Form_.TopMargin = 5;
			this.border_Form_.VGap = 0;
			// 
			// buttonsPanel_
			// 
			this.buttonsPanel_.Controls.Add(this.placeHolder1_);
			this.buttonsPanel_.Controls.Add(this.buttonHelp_);
			this.buttonsPanel_.Controls.Add(this.buttonOK_);
			this.buttonsPanel_.Controls.Add(this.buttonCancel_);
			this.buttonsPanel_.Location = new System.Drawing.Point(5, 294);
			this.buttonsPanel_.Name = "_buttonsPanel";
			this.border_Form_.SetPosition(this.buttonsPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this.buttonsPanel_.PreferredSize = new System.Drawing.Size(426, 24);
			this.buttonsPanel_.Size = new System.Drawing.Size(426, 24);
			this.buttonsPanel_.TabIndex = 1;
			// 
			// GBL_ButtonsPanel
			// 
			this.GBL_ButtonsPanel.SetConstraints(this.placeHolder1_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.placeHolder1_.Location = new System.Drawing.Point(102, 1);
			this.placeHolder1_.Name = "_placeHolder1";
			this.placeHolder1_.PreferredSize = new System.Drawing.Size(112, 20);
			this.placeHolder1_.Size = new System.Drawing.Size(112, 20);
			this.placeHolder1_.TabIndex = 3;
			// 
			// GBL_ButtonsPanel
			// 
			this.GBL_ButtonsPanel.SetConstraints(this.buttonHelp_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.buttonHelp_.Disable = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Disable")));
			this.buttonHelp_.Location = new System.Drawing.Point(10, 0);
			this.buttonHelp_.MouseOver = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.MouseOver")));
			this.buttonHelp_.Name = "_buttonHelp";
			this.buttonHelp_.Normal = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Normal")));
			this.buttonHelp_.Pressed = false;
			this.buttonHelp_.Selected = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Selected")));
			this.buttonHelp_.Size = new System.Drawing.Size(23, 23);
			this.buttonHelp_.TabIndex = 2;
			// 
			// GBL_ButtonsPanel
			// 
			this.GBL_ButtonsPanel.SetConstraints(this.buttonOK_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.buttonOK_.AutoSize = true;
			this.buttonOK_.HGap = 15;
			this.buttonOK_.Location = new System.Drawing.Point(284, 0);
			this.buttonOK_.Name = "_buttonOK";
			this.buttonOK_.Size = new System.Drawing.Size(50, 23);
			this.buttonOK_.TabIndex = 1;
			this.buttonOK_.Text = "OK";
			this.buttonOK_.UIStyle = Xceed.UI.UIStyle.Office2000;
			this.buttonOK_.Click += new System.EventHandler(this.OK_Click_);
			// 
			// GBL_ButtonsPanel
			// 
			this.GBL_ButtonsPanel.SetConstraints(this.buttonCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
			this.buttonCancel_.AutoSize = true;
			this.buttonCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel_.HGap = 15;
			this.buttonCancel_.Location = new System.Drawing.Point(344, 0);
			this.buttonCancel_.Name = "_buttonCancel";
			this.buttonCancel_.Size = new System.Drawing.Size(72, 23);
			this.buttonCancel_.TabIndex = 0;
			this.buttonCancel_.Text = "Cancel";
			this.buttonCancel_.UIStyle = Xceed.UI.UIStyle.Office2000;
			this.buttonCancel_.Click += new System.EventHandler(this.OnCancelClick_);
			// 
			// centerPanel_
			// 
			this.centerPanel_.Controls.Add(this.gbDeviceInformation_);
			this.centerPanel_.Controls.Add(this.panel2);
			this.centerPanel_.Controls.Add(this.panel1);
			this.centerPanel_.Controls.Add(this.layoutPanel2);
			this.centerPanel_.Controls.Add(this.labelNotes_);
			this.centerPanel_.Controls.Add(this.textBoxNotes_);
			this.centerPanel_.Location = new System.Drawing.Point(5, 5);
			this.centerPanel_.Name = "_centerPanel";
			this.border_Form_.SetPosition(this.centerPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this.centerPanel_.PreferredSize = new System.Drawing.Size(426, 289);
			this.centerPanel_.Size = new System.Drawing.Size(426, 289);
			this.centerPanel_.TabIndex = 0;
			// 
			// GBL_CenterPanel
			// 
			this.GBL_CenterPanel.SetConstraints(this.gbDeviceInformation_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.gbDeviceInformation_.Controls.Add(this.placeholder2_);
			this.gbDeviceInformation_.Controls.Add(this.textBoxFreeText_);
			this.gbDeviceInformation_.Controls.Add(this.rbFreeText_);
			this.gbDeviceInformation_.Controls.Add(this.rbStucturedInfo_);
			this.gbDeviceInformation_.Controls.Add(this.labelPort_);
			this.gbDeviceInformation_.Controls.Add(this.imageCombo_);
			this.gbDeviceInformation_.Controls.Add(this.layoutLabel1);
			this.gbDeviceInformation_.Controls.Add(this.labelDescription_);
			this.gbDeviceInformation_.Controls.Add(this.textBoxDescription_);
			this.gbDeviceInformation_.Controls.Add(this.textBoxModel_);
			this.gbDeviceInformation_.Controls.Add(this.labelModel_);
			this.gbDeviceInformation_.Controls.Add(this.labelVendor_);
			this.gbDeviceInformation_.Controls.Add(this.textBoxVendor_);
			this.gbDeviceInformation_.Controls.Add(this.layoutLabel3);
			this.gbDeviceInformation_.Controls.Add(this.textBoxInformation_);
			this.gbDeviceInformation_.Controls.Add(this.labelInformation_);
			this.gbDeviceInformation_.Controls.Add(this.layoutLabel2);
			this.gbDeviceInformation_.Location = new System.Drawing.Point(0, 5);
			this.GBL_CenterPanel.SetMinimumSize(this.gbDeviceInformation_, new System.Drawing.Size(426, 217));
			this.gbDeviceInformation_.Name = "_gbDeviceInformation";
			this.gbDeviceInformation_.PreferredSize = new System.Drawing.Size(426, 217);
			this.GBL_CenterPanel.SetPreferredSize(this.gbDeviceInformation_, new System.Drawing.Size(426, 217));
			this.gbDeviceInformation_.Size = new System.Drawing.Size(426, 217);
			this.gbDeviceInformation_.TabIndex = 0;
			this.gbDeviceInformation_.TabStop = false;
			this.gbDeviceInformation_.Text = "_gbDeviceInformation";
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.placeholder2_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 3, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.placeholder2_.Location = new System.Drawing.Point(5, 206);
			this.GBL_DeviceInformation.SetMinimumSize(this.placeholder2_, new System.Drawing.Size(416, 8));
			this.placeholder2_.Name = "_placeholder2";
			this.GBL_DeviceInformation.SetPreferredSize(this.placeholder2_, new System.Drawing.Size(416, 8));
			this.placeholder2_.PreferredSize = new System.Drawing.Size(416, 8);
			this.placeholder2_.Size = new System.Drawing.Size(416, 8);
			this.placeholder2_.TabIndex = 31;
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.textBoxFreeText_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 6, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.textBoxFreeText_.DropDownButton = null;
			this.textBoxFreeText_.Location = new System.Drawing.Point(136, 182);
			this.GBL_DeviceInformation.SetMinimumSize(this.textBoxFreeText_, new System.Drawing.Size(225, 21));
			this.textBoxFreeText_.Name = "_textBoxFreeText";
			this.GBL_DeviceInformation.SetPreferredSize(this.textBoxFreeText_, new System.Drawing.Size(225, 21));
			this.textBoxFreeText_.Size = new System.Drawing.Size(285, 21);
			this.textBoxFreeText_.TabIndex = 15;
			this.textBoxFreeText_.TabStop = true;
			this.textBoxFreeText_.TextBoxArea.MaxLength = 150;
			this.textBoxFreeText_.TextBoxArea.Name = "";
			this.textBoxFreeText_.TextBoxArea.TabIndex = 0;
			this.textBoxFreeText_.UIStyle = Xceed.UI.UIStyle.Office2000;
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.rbFreeText_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.rbFreeText_.AutoSize = true;
			this.rbFreeText_.Location = new System.Drawing.Point(5, 184);
			this.rbFreeText_.Name = "_rbFreeText";
			this.rbFreeText_.Size = new System.Drawing.Size(97, 17);
			this.rbFreeText_.TabIndex = 14;
			this.rbFreeText_.TabStop = true;
			this.rbFreeText_.Text = "_rbFreeText";
			this.rbFreeText_.UseVisualStyleBackColor = true;
			this.rbFreeText_.CheckedChanged += new System.EventHandler(this.CheckedChanged_);
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.rbStucturedInfo_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this.rbStucturedInfo_.AutoSize = true;
			this.rbStucturedInfo_.Location = new System.Drawing.Point(5, 20);
			this.GBL_DeviceInformation.SetMinimumSize(this.rbStucturedInfo_, new System.Drawing.Size(120, 17));
			this.rbStucturedInfo_.Name = "_rbStucturedInfo";
			this.GBL_DeviceInformation.SetPreferredSize(this.rbStucturedInfo_, new System.Drawing.Size(120, 17));
			this.rbStucturedInfo_.Size = new System.Drawing.Size(120, 17);
			this.rbStucturedInfo_.TabIndex = 0;
			this.rbStucturedInfo_.TabStop = true;
			this.rbStucturedInfo_.Text = "_rbStucturedInfo";
			this.rbStucturedInfo_.UseVisualStyleBackColor = true;
			this.rbStucturedInfo_.CheckedChanged += new System.EventHandler(this.CheckedChanged_);
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.labelPort_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
			this.labelPort_.AutoSize = true;
			this.labelPort_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.labelPort_.Location = new System.Drawing.Point(31, 50);
			this.labelPort_.Name = "_labelPort";
			this.labelPort_.Size = new System.Drawing.Size(26, 14);
			this.labelPort_.TabIndex = 1;
			this.labelPort_.Text = "Port";
			this.labelPort_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.imageCombo_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.imageCombo_.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.imageCombo_.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.imageCombo_.DropDownWidth = 100;
			this.imageCombo_.Location = new System.Drawing.Point(136, 47);
			this.imageCombo_.Name = "_imageCombo";
			this.imageCombo_.Size = new System.Drawing.Size(117, 21);
			this.imageCombo_.TabIndex = 2;
			this.imageCombo_.SelectedIndexChanged += new System.EventHandler(this.imageCombo_SelectedIndexChanged_);
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.layoutLabel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 5, 5), 0, 0, false));
			this.layoutLabel1.AutoSize = true;
			this.layoutLabel1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.layoutLabel1.Location = new System.Drawing.Point(15, 76);
			this.layoutLabel1.Name = "layoutLabel1";
			this.layoutLabel1.Size = new System.Drawing.Size(11, 14);
			this.layoutLabel1.TabIndex = 3;
			this.layoutLabel1.Text = "*";
			this.layoutLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.labelDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
			this.labelDescription_.AutoSize = true;
			this.labelDescription_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.labelDescription_.Location = new System.Drawing.Point(31, 76);
			this.labelDescription_.Name = "_labelDescription";
			this.labelDescription_.Size = new System.Drawing.Size(100, 14);
			this.labelDescription_.TabIndex = 4;
			this.labelDescription_.Text = "Device Description:";
			this.labelDescription_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.textBoxDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.textBoxDescription_.DropDownButton = null;
			this.textBoxDescription_.Location = new System.Drawing.Point(136, 73);
			this.GBL_DeviceInformation.SetMinimumSize(this.textBoxDescription_, new System.Drawing.Size(245, 21));
			this.textBoxDescription_.Name = "_textBoxDescription";
			this.GBL_DeviceInformation.SetPreferredSize(this.textBoxDescription_, new System.Drawing.Size(245, 21));
			this.textBoxDescription_.Size = new System.Drawing.Size(285, 21);
			this.textBoxDescription_.TabIndex = 5;
			this.textBoxDescription_.TabStop = true;
			this.textBoxDescription_.TextBoxArea.Name = "";
			this.textBoxDescription_.TextBoxArea.TabIndex = 0;
			this.textBoxDescription_.UIStyle = Xceed.UI.UIStyle.Office2000;
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.textBoxModel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 5, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this.textBoxModel_.DropDownButton = null;
			this.textBoxModel_.Location = new System.Drawing.Point(136, 151);
			this.GBL_DeviceInformation.SetMinimumSize(this.textBoxModel_, new System.Drawing.Size(245, 21));
			this.textBoxModel_.Name = "_textBoxModel";
			this.GBL_DeviceInformation.SetPreferredSize(this.textBoxModel_, new System.Drawing.Size(245, 21));
			this.textBoxModel_.Size = new System.Drawing.Size(285, 21);
			this.textBoxModel_.TabIndex = 13;
			this.textBoxModel_.TabStop = true;
			this.textBoxModel_.TextBoxArea.Name = "";
			this.textBoxModel_.TextBoxArea.TabIndex = 0;
			this.textBoxModel_.UIStyle = Xceed.UI.UIStyle.Office2000;
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.labelModel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 10), 0, 0, false));
			this.labelModel_.AutoSize = true;
			this.labelModel_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.labelModel_.Location = new System.Drawing.Point(31, 154);
			this.labelModel_.Name = "_labelModel";
			this.labelModel_.Size = new System.Drawing.Size(38, 14);
			this.labelModel_.TabIndex = 12;
			this.labelModel_.Text = "Model:";
			this.labelModel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.labelVendor_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
			this.labelVendor_.AutoSize = true;
			this.labelVendor_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.labelVendor_.Location = new System.Drawing.Point(31, 128);
			this.labelVendor_.Name = "_labelVendor";
			this.labelVendor_.Size = new System.Drawing.Size(46, 14);
			this.labelVendor_.TabIndex = 9;
			this.labelVendor_.Text = "Vendor:";
			this.labelVendor_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.textBoxVendor_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 4, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.textBoxVendor_.DropDownButton = null;
			this.textBoxVendor_.Location = new System.Drawing.Point(136, 125);
			this.GBL_DeviceInformation.SetMinimumSize(this.textBoxVendor_, new System.Drawing.Size(245, 21));
			this.textBoxVendor_.Name = "_textBoxVendor";
			this.GBL_DeviceInformation.SetPreferredSize(this.textBoxVendor_, new System.Drawing.Size(245, 21));
			this.textBoxVendor_.Size = new System.Drawing.Size(285, 21);
			this.textBoxVendor_.TabIndex = 10;
			this.textBoxVendor_.TabStop = true;
			this.textBoxVendor_.TextBoxArea.Name = "";
			this.textBoxVendor_.TextBoxArea.TabIndex = 0;
			this.textBoxVendor_.UIStyle = Xceed.UI.UIStyle.Office2000;
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.layoutLabel3, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 5, 10), 0, 0, false));
			this.layoutLabel3.AutoSize = true;
			this.layoutLabel3.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.layoutLabel3.Location = new System.Drawing.Point(15, 154);
			this.layoutLabel3.Name = "layoutLabel3";
			this.layoutLabel3.Size = new System.Drawing.Size(11, 14);
			this.layoutLabel3.TabIndex = 11;
			this.layoutLabel3.Text = "*";
			this.layoutLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.textBoxInformation_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.textBoxInformation_.DropDownButton = null;
			this.textBoxInformation_.Location = new System.Drawing.Point(136, 99);
			this.GBL_DeviceInformation.SetMinimumSize(this.textBoxInformation_, new System.Drawing.Size(245, 21));
			this.textBoxInformation_.Name = "_textBoxInformation";
			this.GBL_DeviceInformation.SetPreferredSize(this.textBoxInformation_, new System.Drawing.Size(245, 21));
			this.textBoxInformation_.Size = new System.Drawing.Size(285, 21);
			this.textBoxInformation_.TabIndex = 7;
			this.textBoxInformation_.TabStop = true;
			this.textBoxInformation_.TextBoxArea.Name = "";
			this.textBoxInformation_.TextBoxArea.TabIndex = 0;
			this.textBoxInformation_.UIStyle = Xceed.UI.UIStyle.Office2000;
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.labelInformation_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
			this.labelInformation_.AutoSize = true;
			this.labelInformation_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.labelInformation_.Location = new System.Drawing.Point(31, 102);
			this.labelInformation_.Name = "_labelInformation";
			this.labelInformation_.Size = new System.Drawing.Size(99, 14);
			this.labelInformation_.TabIndex = 6;
			this.labelInformation_.Text = "Device Information:";
			this.labelInformation_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.SetConstraints(this.layoutLabel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 5, 5), 0, 0, false));
			this.layoutLabel2.AutoSize = true;
			this.layoutLabel2.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.layoutLabel2.Location = new System.Drawing.Point(15, 128);
			this.layoutLabel2.Name = "layoutLabel2";
			this.layoutLabel2.Size = new System.Drawing.Size(11, 14);
			this.layoutLabel2.TabIndex = 8;
			this.layoutLabel2.Text = "*";
			this.layoutLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// GBL_CenterPanel
			// 
			this.GBL_CenterPanel.SetConstraints(this.panel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, true));
			this.panel2.Location = new System.Drawing.Point(392, 24);
			this.GBL_CenterPanel.SetMinimumSize(this.panel2, new System.Drawing.Size(10, 10));
			this.panel2.Name = "panel2";
			this.GBL_CenterPanel.SetPreferredSize(this.panel2, new System.Drawing.Size(10, 10));
			this.panel2.Size = new System.Drawing.Size(10, 10);
			this.panel2.TabIndex = 35;
			// 
			// GBL_CenterPanel
			// 
			this.GBL_CenterPanel.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0,0,0,0), 0, 0, false));
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(0, 0);
			this.panel1.TabIndex = 34;
			// 
			// GBL_CenterPanel
			// 
			this.GBL_CenterPanel.SetConstraints(this.layoutPanel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 2, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.layoutPanel2.Location = new System.Drawing.Point(0, 0);
			this.GBL_CenterPanel.SetMinimumSize(this.layoutPanel2, new System.Drawing.Size(0, 0));
			this.layoutPanel2.Name = "layoutPanel2";
			this.layoutPanel2.PreferredSize = new System.Drawing.Size(0, 0);
			this.GBL_CenterPanel.SetPreferredSize(this.layoutPanel2, new System.Drawing.Size(0, 0));
			this.layoutPanel2.Size = new System.Drawing.Size(0, 0);
			this.layoutPanel2.TabIndex = 33;
			// 
			// GBL_CenterPanel
			// 
			this.GBL_CenterPanel.SetConstraints(this.labelNotes_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 10, 0), 0, 0, false));
			this.labelNotes_.AutoSize = true;
			this.labelNotes_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.labelNotes_.Location = new System.Drawing.Point(5, 227);
			this.labelNotes_.Name = "_labelNotes";
			this.labelNotes_.Size = new System.Drawing.Size(38, 14);
			this.labelNotes_.TabIndex = 1;
			this.labelNotes_.Text = "Notes:";
			this.labelNotes_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GBL_CenterPanel
			// 
			this.GBL_CenterPanel.SetConstraints(this.textBoxNotes_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 10), 0, 0, false));
			this.textBoxNotes_.DropDownButton = null;
			this.textBoxNotes_.Location = new System.Drawing.Point(53, 227);
			this.GBL_CenterPanel.SetMinimumSize(this.textBoxNotes_, new System.Drawing.Size(225, 48));
			this.textBoxNotes_.Name = "_textBoxNotes";
			this.GBL_CenterPanel.SetPreferredSize(this.textBoxNotes_, new System.Drawing.Size(225, 48));
			this.textBoxNotes_.Size = new System.Drawing.Size(368, 48);
			this.textBoxNotes_.TabIndex = 2;
			this.textBoxNotes_.TabStop = true;
			this.textBoxNotes_.TextBoxArea.MaxLength = 256;
			this.textBoxNotes_.TextBoxArea.Multiline = true;
			this.textBoxNotes_.TextBoxArea.Name = "";
			this.textBoxNotes_.TextBoxArea.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxNotes_.TextBoxArea.TabIndex = 0;
			this.textBoxNotes_.UIStyle = Xceed.UI.UIStyle.Office2000;
			// 
			// GBL_ButtonsPanel
			// 
			this.GBL_ButtonsPanel.ContainerControl = this.buttonsPanel_;
			this.GBL_ButtonsPanel.HorzFarMargin = 10;
			this.GBL_ButtonsPanel.HorzNearMargin = 10;
			// 
			// GBL_CenterPanel
			// 
			this.GBL_CenterPanel.BottomMargin = 5;
			this.GBL_CenterPanel.ContainerControl = this.centerPanel_;
			this.GBL_CenterPanel.TopMargin = 5;
			// 
			// portsImageList_
			// 
			this.portsImageList_.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_portsImageList.ImageStream")));
			this.portsImageList_.TransparentColor = System.Drawing.Color.Transparent;
			this.portsImageList_.Images.SetKeyName(0, "");
			this.portsImageList_.Images.SetKeyName(1, "");
			this.portsImageList_.Images.SetKeyName(2, "");
			// 
			// GBL_GroupBox
			// 
			this.GBL_GroupBox.BottomMargin = 5;
			this.GBL_GroupBox.HorzFarMargin = 5;
			this.GBL_GroupBox.HorzNearMargin = 5;
			this.GBL_GroupBox.TopMargin = 5;
			// 
			// GBL_DeviceInformation
			// 
			this.GBL_DeviceInformation.ContainerControl = this.gbDeviceInformation_;
			this.GBL_DeviceInformation.HorzFarMargin = 5;
			this.GBL_DeviceInformation.HorzNearMargin = 5;
			this.GBL_DeviceInformation.TopMargin = 20;
			// 
			// CustomGroupModelProperties
			// 
			this.AcceptButton = this.buttonOK_;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(224)), ((System.Byte)(226)));
			this.CancelButton = this.buttonCancel_;
			this.ClientSize = new System.Drawing.Size(436, 323);
			this.Controls.Add(this.centerPanel_);
			this.Controls.Add(this.buttonsPanel_);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(392, 288);
			this.Name = "CustomGroupModelProperties";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Model Properties";
			((System.ComponentModel.ISupportInitialize)(this.border_Form_)).EndInit();
			this.buttonsPanel_.ResumeLayout(false);
			this.centerPanel_.ResumeLayout(false);
			this.centerPanel_.PerformLayout();
			this.gbDeviceInformation_.ResumeLayout(false);
			this.gbDeviceInformation_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.textBoxFreeText_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxDescription_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxModel_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxVendor_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxInformation_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxNotes_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_ButtonsPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_GroupBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_DeviceInformation)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

        #region Misc
        /// <summary>
        /// Callers pass imageCombo_.SelectedIndex, for example 0 gives USB and 2 gives 16-bit
        /// PCMCIA; the check, the validation, the builder and the asterisk handler all rely on this
        /// one mapping.
        /// </summary>
        private static Caltavex.Common.Device.PortId.RestrictedPort ConvertIndexToPort_(int index)
		{
			Caltavex.Common.Device.PortId.RestrictedPort port;

			switch (index)
			{
				case (int)PortsIndexes.USB:
					port = Caltavex.Common.Device.PortId.RestrictedPort.USB;
					break;
				case (int)PortsIndexes.FireWire:
					port = Caltavex.Common.Device.PortId.RestrictedPort.FireWire;
					break;
				case (int)PortsIndexes.PCMCIA:
					port = Caltavex.Common.Device.PortId.RestrictedPort.PCMCIA;
					break;
				// PortsIndexes has no value for the fourth combo item, so index 3 is matched as
				// PCMCIA + 1 and mapped to PCMCIA32. Any index outside 0..3, including -1 for no
				// selection, throws.
				case (int)PortsIndexes.PCMCIA + 1:
					port = Caltavex.Common.Device.PortId.RestrictedPort.PCMCIA32;
					break;
				default:
					throw new System.ArgumentOutOfRangeException("index");
			}

			return port;
		}

		/// <summary>
		/// The strings come from enum member names, so renaming PortsIndexes.USB or the Ports
		/// members changes what CreateNewCustomGroupMember_ writes into the port attribute.
		/// </summary>
		private string GetSelectedItemPort_
		{
			get
			{
				int portIndex = imageCombo_.SelectedIndex;
				string portString = string.Empty;

				switch(portIndex)
				{
					case (int)PortsIndexes.USB:
						portString = PortsIndexes.USB.ToString();
						break;
					case (int)PortsIndexes.FireWire:
						portString = Caltavex.Common.Policy.Ports.FireWire.ToString();
						break;
					// Both PCMCIA items give the same port string, so a 32-bit entry stores
					// "PCMCIA" in "port" just like a 16-bit one. With no selection the loop
					// matches nothing and the result is an empty string.
					case (int)PortsIndexes.PCMCIA: case (int)PortsIndexes.PCMCIA + 1:
						portString = Caltavex.Common.Policy.Ports.PCMCIA.ToString();
						break;
				}
				return portString;
			}
		}

		/// <summary>
		/// Gives the combo position for the edited member's port, so PORTS_ITEMS must stay in the
		/// order items are added in SetImagesInComboBox_. Matching ignores case, and any other port
		/// throws, which aborts FillTextBoxes_.
		/// </summary>
		private int ImageIndexOfPort_
		{	
			get
			{				
				int index;
                string port = Caltavex.Common.Device.PortId.GetPortOfMember(customGroupMember_);

				
				// A null port compares below any string, so it matches none of the tokens and
				// reaches the throw; "pci" in any case gives index 3.
				if (string.Compare(port, Constants.USB, true)==0)
				{
					index = (int)PORTS_ITEMS.USB;
				}
				else if (string.Compare(port, Constants.FIREWIRE, true)==0)
				{
					index = (int)PORTS_ITEMS.FireWire;						
				}				
				else if(string.Compare(port, Constants.PCMCIA16, true)==0)
				{
					index = (int)PORTS_ITEMS.PCMCIA_16_Bit;
				}				
				else if(string.Compare(port, Constants.PCMCIA32, true)==0)
				{
					index = (int)PORTS_ITEMS.PCMCIA_32_Bit;
				}				
				else 
				{
					throw new System.Exception("deviceID starts with illegal string");
				}

				return index;
			}
		}


		
		/// <summary>
		/// Fields are only written, never cleared: the free-text path leaves the structured boxes
		/// as they were, and the structured path leaves the free-text box as it was.
		/// </summary>
		private void FillTextBoxes_()
		{
            bool isFreeText = false;
			// The member itself decides which mode it uses. The port combo is set only on the
			// structured path, so free-text members keep the USB default.
			if (Caltavex.Common.Device.PortId.IsFreeTextMember(customGroupMember_))
           {
                isFreeText = true;
                // Reads deviceId, the same attribute CreateNewCustomGroupMember_ fills from this
                // box, so a free-text entry round-trips through the dialog.
                textBoxFreeText_.TextBoxArea.Text = customGroupMember_.GetAttribute("deviceId");
            }
            else 
            {
                // Setting the index raises SelectedIndexChanged, which updates the asterisks for
                // the loaded port.
                imageCombo_.SelectedIndex = ImageIndexOfPort_;
                // Attribute names match those written in CreateNewCustomGroupMember_; deviceId is
                // not read back on this path, and the next OK recomputes it from port, vendor and
                // model.
                textBoxDescription_.TextBoxArea.Text = customGroupMember_.GetAttribute("description");
                textBoxInformation_.TextBoxArea.Text = customGroupMember_.GetAttribute("deviceInfo");
                textBoxVendor_.TextBoxArea.Text = customGroupMember_.GetAttribute("vendor");
                textBoxModel_.TextBoxArea.Text = customGroupMember_.GetAttribute("model");
			}

			// Notes load on both paths, so they are filled even when the identification group ends
			// up disabled.
			textBoxNotes_.TextBoxArea.Text = customGroupMember_.GetAttribute("notes");
			// Both radio buttons are wired to CheckedChanged_, so these two assignments also set
			// which inputs are enabled.
			rbFreeText_.Checked = isFreeText;
			rbStucturedInfo_.Checked = !isFreeText;
			// In notes-only mode the whole identification group is disabled, and only Notes stays
			// editable.
			gbDeviceInformation_.Enabled = !editNotesOnly_;
		}

		private void SetImagesInComboBox_()
		{
			string USBLocaleStr = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_, PORTS_ITEMS.USB.ToString());
			string FireWireLocale = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_, PORTS_ITEMS.FireWire.ToString());
			string PCMCIA16BitFireWireLocale = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_, PORTS_ITEMS.PCMCIA_16_Bit.ToString());
			string PCMCIA32BitFireWireLocale = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_, PORTS_ITEMS.PCMCIA_32_Bit.ToString());


			ImageComboItem USBImage = new ImageComboItem(USBLocaleStr,(int)PORTS_ITEMS.USB);
			ImageComboItem FireWireImage = new ImageComboItem(FireWireLocale, (int)PORTS_ITEMS.FireWire);
			ImageComboItem PCMCIA16BitImage = new ImageComboItem(PCMCIA16BitFireWireLocale, (int)PORTS_ITEMS.PCMCIA_16_Bit);
			ImageComboItem PCMCIA32BitImage = new ImageComboItem(PCMCIA32BitFireWireLocale, (int)PORTS_ITEMS.PCMCIA_32_Bit);

			const int 
				usbLogoIndex = (int)PORTS_ITEMS.USB,
				fireWireLogoIndex = (int)PORTS_ITEMS.FireWire,
				pcmciaLogoIndex = (int)PORTS_ITEMS.PCMCIA_16_Bit;

			// portsImageList_ holds three images. The PCMCIA image is added twice so the combo's
			// image list has an entry at each item index 0..3, and each item's image index from
			// PORTS_ITEMS stays in range.
			imageCombo_.Images.Add(portsImageList_.Images[usbLogoIndex]);
			imageCombo_.Images.Add(portsImageList_.Images[fireWireLogoIndex]);
			imageCombo_.Images.Add(portsImageList_.Images[pcmciaLogoIndex]);
			imageCombo_.Images.Add(portsImageList_.Images[pcmciaLogoIndex]);

			// Items are added in PORTS_ITEMS order, so an item's position equals its enum value,
			// which ImageIndexOfPort_ and the index switches rely on.
			imageCombo_.Items.Add(USBImage);
			imageCombo_.Items.Add(FireWireImage);
			imageCombo_.Items.Add(PCMCIA16BitImage);
			imageCombo_.Items.Add(PCMCIA32BitImage);

			// Selecting USB here raises SelectedIndexChanged with index 0, so the vendor and model
			// asterisks start out visible.
			imageCombo_.SelectedItem = USBImage;

			imageCombo_.EndToAddItems();
		}
		#endregion

        #region Localized texts managment
        /// <summary>
        /// Resource keys. They must match the resource file entries exactly, including the
        /// mixed-case ones.
        /// </summary>
        private abstract class Strings
        {
            public const string Port = "PORT";
            /// <summary>
            /// The Description, Vendor and Model keys are also used by CheckAllParametersFilled_,
            /// so the same text appears as a label and inside the missing-fields message.
            /// </summary>
            public const string Description = "DEVICE_DESCRIPTION";
            public const string DeviceInfo = "DEVICE_INFORMATION";
            public const string Vendor = "VENDOR";
            public const string Model = "MODEL";
            public const string Notes = "Notes";
            public const string Ok = "OK";
            public const string Cancel = "CANCEL";
            public const string StructuredInfo = "StructuredInfo";
            public const string FreeText = "FreeText";
            public const string DeviceIdentification = "DeviceIdentification";
            public const string MissingEntriesTitle = "FILL_ALL_DATA_TITLE";
            public const string MissingEntriesText = "FILL_ALL_DATA_TEXT";
            public const string InvalidFreeTextTitle = "InvalidFreeTextTitle";
            public const string InvalidFreeTextText = "InvalidFreeTextText";
            /// <summary>
            /// OnLoad looks these two keys up with string literals rather than these constants, so
            /// renaming a key means changing both places.
            /// </summary>
            public const string ModelPropertiesFormHeight = "ModelPropertiesFormHeight";
            public const string ModelPropertiesFormWidth = "ModelPropertiesFormWidth";
        }

		private void SetLocalizedText_()
		{
            // Replaces designer placeholder captions such as "_gbDeviceInformation".
            this.gbDeviceInformation_.Text = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_, Strings.DeviceIdentification);
            this.rbStucturedInfo_.Text = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_, Strings.StructuredInfo);
            this.rbFreeText_.Text = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_, Strings.FreeText);
            // COLONS is appended in code, so the localized strings hold the bare field names.
            this.labelPort_.Text = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_,Strings.Port) + CustomGroupModelProperties.COLONS;
			// Example: a Description resource of "Device Description" gives the label "Device
			// Description:".
			this.labelDescription_.Text = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_,Strings.Description) + CustomGroupModelProperties.COLONS;
            this.labelInformation_.Text = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_, Strings.DeviceInfo) + CustomGroupModelProperties.COLONS;
			this.labelVendor_.Text = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_,Strings.Vendor) + CustomGroupModelProperties.COLONS;
			this.labelModel_.Text = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_,Strings.Model) + CustomGroupModelProperties.COLONS;
			this.labelNotes_.Text = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_,Strings.Notes) + CustomGroupModelProperties.COLONS;
			// The button captions are set before SetButtonsWidth_, which measures the current
			// captions.
			this.buttonCancel_.Text = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_,Strings.Cancel);
			this.buttonOK_.Text = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_,Strings.Ok);
			SetButtonsWidth_();
		}

		/// <summary>
		/// Gives OK and Cancel the same width, the larger of the two localized captions. AutoSize
		/// is turned off, otherwise the fixed width would not hold.
		/// </summary>
		private void SetButtonsWidth_()
		{
            string[] strings = new string[2] { this.buttonOK_.Text,this.buttonCancel_.Text};
            // Example: if the localized Cancel caption is wider than OK, the returned width is
            // Cancel's and both buttons take it.
            int maxWidth = Caltavex.UI.Common.Controls.Layout.LayoutXPButton.SetStringsWidthToMax(this.Handle, strings, this.buttonOK_.Font);
			this.buttonCancel_.AutoSize = false;
			this.buttonCancel_.Width = maxWidth;
			this.buttonOK_.AutoSize = false;
			this.buttonOK_.Width = maxWidth;
		}

		#endregion

        #region Checks
        /// <summary>
        /// Returns the localized names of the missing fields, comma separated, or an empty string
        /// when nothing is missing. Whitespace-only text counts as missing. For example, with
        /// Description and Model both empty, the result is "&lt;Description&gt;, &lt;Model&gt;".
        /// </summary>
        private string CheckAllParametersFilled_()
		{
			System.Text.StringBuilder 
				result = new System.Text.StringBuilder();

            // In free-text mode only the free-text box is checked, and a blank one is reported
            // under the FreeText key, the same string shown on its radio button.
            if (rbFreeText_.Checked)
            {
                if (this.textBoxFreeText_.TextBoxArea.Text.Trim() == string.Empty)
                {
                    result.Append(CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_, Strings.FreeText));
                }
            }
            else
            {
                if (this.textBoxDescription_.TextBoxArea.Text.Trim() == string.Empty)
                {
                    result.Append(CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_, Strings.Description));
                }

                // Only 16-bit PCMCIA leaves vendor and model optional, which matches the asterisks
                // hidden in imageCombo_SelectedIndexChanged_. The 32-bit entry still requires
                // both.
                bool isPCMCIA = ConvertIndexToPort_(this.imageCombo_.SelectedIndex) == Caltavex.Common.Device.PortId.RestrictedPort.PCMCIA;

                // Example: USB selected, description filled, vendor blank and model "ABC" gives
                // just the Vendor name; with index 2 selected both blanks are skipped.
                if (!isPCMCIA && this.textBoxVendor_.TextBoxArea.Text.Trim() == string.Empty)
                {
                    // The separator is added only when something precedes it, so a single missing
                    // field has no leading comma.
                    if (result.Length != 0)
                    {
                        result.Append(", ");
                    }
                    result.Append(CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_, Strings.Vendor));
                }

                if (!isPCMCIA && this.textBoxModel_.TextBoxArea.Text.Trim() == string.Empty)
                {
                    if (result.Length != 0)
                    {
                        result.Append(", ");
                    }
                    result.Append(CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_, Strings.Model));
                }
            }
			return result.ToString();
		}
        
        /// <summary>
        /// Always builds a new Member, so editing replaces the object given to Init rather than
        /// changing it. Callers should read CustomGroupMember after OK_Clicked.
        /// </summary>
        private void CreateNewCustomGroupMember_()
        {
			customGroupMember_ = new Caltavex.Common.Policy.CustomGroup.Member();

            // Stored through bool.ToString, so the value is "True" or "False".
            customGroupMember_.SetAttribute("isFreeText", rbFreeText_.Checked.ToString());

            // The free-text path clears every structured attribute. A member switched from
            // structured to free text then keeps nothing from the old entry.
            if (this.rbFreeText_.Checked)
            {
				customGroupMember_.SetAttribute("deviceInstanceId", string.Empty);
				// Stored untrimmed, the same text that IsValidFreeTextId checked in OK_Click_.
				customGroupMember_.SetAttribute("deviceId", this.textBoxFreeText_.TextBoxArea.Text);
				customGroupMember_.SetAttribute("port", string.Empty);
				customGroupMember_.SetAttribute("vendor", string.Empty);
				customGroupMember_.SetAttribute("model", string.Empty);
				customGroupMember_.SetAttribute("description", string.Empty);
				customGroupMember_.SetAttribute("deviceInfo", string.Empty);
            }
            else
            {
				// Port, vendor and model are stored first, so the member passed to
				// FormatHardwareId already carries them.
				customGroupMember_.SetAttribute("port", this.GetSelectedItemPort_);
				// Trimmed, matching the trimmed values Validate received in OK_Click_, so the
				// stored vendor and model are the ones that were validated.
				customGroupMember_.SetAttribute("vendor", this.textBoxVendor_.TextBoxArea.Text.Trim());
				customGroupMember_.SetAttribute("model", this.textBoxModel_.TextBoxArea.Text.Trim());

				Caltavex.Common.Device.PortId.RestrictedPort port = ConvertIndexToPort_(this.imageCombo_.SelectedIndex);
                string hardwareId = Caltavex.Common.Device.PortId.FormatHardwareId(port, customGroupMember_);
				// Overwrites any deviceId; FillTextBoxes_ never reads it back for structured
				// members, so it is recomputed on every OK.
				customGroupMember_.SetAttribute("deviceId", hardwareId);
				
				// Text that is only whitespace is stored as empty. Other text is stored as typed,
				// without trimming.
				string attrToContainer = textBoxDescription_.TextBoxArea.Text.Trim().Length > 0 
					? textBoxDescription_.TextBoxArea.Text 
					: string.Empty;
				customGroupMember_.SetAttribute("description", attrToContainer);			

				attrToContainer = textBoxInformation_.TextBoxArea.Text.Trim().Length > 0 
					? textBoxInformation_.TextBoxArea.Text 
					: string.Empty;
				customGroupMember_.SetAttribute("deviceInfo", attrToContainer);				
            }

            // Both paths set these two attributes to empty, so every member built here has them
            // empty.
            customGroupMember_.SetAttribute("deviceCompatibleId", string.Empty);

			customGroupMember_.SetAttribute("serialNumber",string.Empty);

			string noteValue = textBoxNotes_.TextBoxArea.Text.Trim().Length > 0 ? textBoxNotes_.TextBoxArea.Text : string.Empty;
			customGroupMember_.SetAttribute("notes", noteValue);
		}
        #endregion

        #region Event Handlers
        /// <summary>
        /// Checks run in order: missing fields first, then format validation. The member is built
        /// only when both pass, and OK_Clicked is raised only after that, so handlers always see
        /// the new member.
        /// </summary>
        private void OK_Click_(object sender, EventArgs e)
		{			
            // Make sure all parameters have been filled in.
			string checkErrors = CheckAllParametersFilled_();
            // Example: with USB selected and only the description empty, the list holds that one
            // name, the message shows, and the form stays open for correction.
            if (checkErrors.Length != 0)
			{
                string title = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_,Strings.MissingEntriesTitle);
                string message = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_,Strings.MissingEntriesText, checkErrors);
				MessageBox.Show(message, title );
				return;
            }

            if (this.rbFreeText_.Checked)
            {
                // Check if free text is a valid device id
                if (!Caltavex.Common.Device.PortId.IsValidFreeTextId(this.textBoxFreeText_.TextBoxArea.Text))
                {
                    string title = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_, Strings.InvalidFreeTextTitle);
                    string message = CaltavexUtilsResources.LocalizationUtils.GetString(resourceManager_, Strings.InvalidFreeTextText);
                    MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                // Check if hardware Id is valid
                System.Collections.IDictionary errors = Caltavex.Common.Device.PortId.Validate(
                    ConvertIndexToPort_(this.imageCombo_.SelectedIndex),
                    textBoxVendor_.TextBoxArea.Text.Trim(), 
                    textBoxModel_.TextBoxArea.Text.Trim(), 
                    null);
                // Any entry in the returned dictionary blocks OK; ShowValidationMessage presents
                // the entries using this form's resource manager.
                if (errors.Count > 0)
                {
                    CustomGroupPropertiesUtils.ShowValidationMessage(errors, resourceManager_);
                    return;
                }
            }
            
            // This runs only after validation passes, so a rejected entry leaves
            // customGroupMember_ as it was.
            CreateNewCustomGroupMember_();

            if (OK_Clicked != null)
            {
                OK_Clicked(this, EventArgs.Empty);
            }

		}

		/// <summary>
		/// Runs when the constructor selects USB, when FillTextBoxes_ loads a port, and on each
		/// user change.
		/// </summary>
		private void imageCombo_SelectedIndexChanged_(object sender, EventArgs e)
		{
			// Shows or hides only the required-field asterisks. The vendor and model boxes stay
			// visible and enabled.
			bool vendorModelVisible = Caltavex.Common.Device.PortId.RestrictedPort.PCMCIA != ConvertIndexToPort_(imageCombo_.SelectedIndex);
			// Example: index 2 maps to PCMCIA and hides both asterisks; index 3 maps to PCMCIA32
			// and shows them, matching which fields CheckAllParametersFilled_ requires.
			layoutLabel2.Visible = layoutLabel3.Visible = vendorModelVisible;
		}

        /// <summary>
        /// This runs for both radio buttons and recomputes everything from rbFreeText_, so running
        /// it twice in one switch gives the same result.
        /// </summary>
        private void CheckedChanged_(object sender, EventArgs e)
        {
            // Notes and the description asterisk are not touched here, and until a radio button is
            // first checked every input keeps its designer default of enabled.
            textBoxFreeText_.Enabled = rbFreeText_.Checked;
            imageCombo_.Enabled = !rbFreeText_.Checked;
            textBoxDescription_.Enabled = !rbFreeText_.Checked;
            textBoxInformation_.Enabled = !rbFreeText_.Checked;
            textBoxVendor_.Enabled = !rbFreeText_.Checked;
            textBoxModel_.Enabled = !rbFreeText_.Checked;
        }
        #endregion
	}
}
