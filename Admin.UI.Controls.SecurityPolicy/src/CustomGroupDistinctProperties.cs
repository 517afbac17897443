/*
 * Shows a dialog that creates or edits one distinct-device member of a custom group. The
 * constructor builds the controls, opens the string resources, fills the port combo and localizes
 * every label. The caller then calls Init with an existing member to edit it, or with none to
 * start a new one. Two radio buttons switch between structured fields (port, description,
 * information, vendor, model, distinct ID) and a single free-text instance ID, and enable only the
 * chosen set. OK validates the input, builds a fresh member from the controls and raises
 * OK_Clicked, after which the caller reads CustomGroupMember; Cancel raises Cancel_Clicked.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows.Forms;

using Caltavex.Common.Device;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;

using Syncfusion.Windows.Forms.Tools;

using Xceed.UI;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    /// <summary>
    /// Modal property dialog for one device member; results leave only through the
    /// CustomGroupMember property and the two events.
    /// </summary>
    public class CustomGroupDistinctProperties : Form, ICustomGroupProperties
    {
        #region Consts

        /// <summary>
        /// Appended to each localized label text, so resources hold bare words such as the vendor
        /// caption without a trailing colon.
        /// </summary>
        private const string COLONS = ":";

        #region Strings

        /// <summary>
        /// Resource keys resolved through _resourceManager; Ok and Cancel are read twice, once to
        /// measure button width and once to set the captions.
        /// </summary>
        private abstract class Strings
        {
            #region ResourcesStrings

            public const string Port = "PORT";
            public const string Description = "DEVICE_DESCRIPTION";
            public const string DeviceInfo = "DEVICE_INFORMATION";
            public const string Vendor = "VENDOR";
            public const string Model = "MODEL";
            public const string SerialNumber = "DISTINCT_ID";
            public const string Notes = "Notes";

            public const string Ok = "OK";
            public const string Cancel = "CANCEL";

            public const string StructuredInfo = "StructuredInfo";
            public const string FreeText = "FreeText";
            public const string DeviceIdentification = "DeviceIdentification";

            public const string InvalidFreeTextTitle = "InvalidFreeTextTitle";
            public const string InvalidFreeTextText = "InvalidFreeTextText";
            
            #endregion // ResourcesStrings
        }

        public const string OLH_INDEX = "117";
        private const string _IID_FORMAT = "{0}\\{1}";

        #endregion // Strings

        #endregion Consts

        #region Controls

        private LayoutLabel _labelPort;
        private LayoutLabel _labelDescription;
        private LayoutLabel _labelInformation;
        private LayoutLabel _labelVendor;
        private LayoutLabel _labelModel;
        private LayoutLabel _labelNotes;

        private Xceed.Editors.WinTextBox _textBoxDescription;
        private Xceed.Editors.WinTextBox _textBoxInformation;
        private Xceed.Editors.WinTextBox _textBoxVendor;
        private Xceed.Editors.WinTextBox _textBoxModel;
        private Xceed.Editors.WinTextBox _textBoxNotes;

        private System.Windows.Forms.ImageCombo _imageCombo;

        private System.ComponentModel.IContainer components = null;

        private LayoutXPButton _buttonCancel;
        private LayoutXPButton _buttonOK;
        private HelpButton _buttonHelp;
        private Panel _buttonsPanel;
        private Panel _centerPanel;
        private GridBagLayout GBL_CenterPanel;
        private GridBagLayout GBL_ButtonPanel;
        private BorderLayout border_Form;
        private LayoutLabel _labelDistinctID;
        private Xceed.Editors.WinTextBox _textBoxDistinctID;
        private LayoutPanel _placeHolderPanel;
        private LayoutPanel layoutPanel2;
        private ImageList _portsImageList;
        private Panel panel1;
        private LayoutLabel layoutLabel1;
        private LayoutLabel layoutLabel2;
        private LayoutLabel layoutLabel3;
        private LayoutLabel layoutLabel4;
        private LayoutPanel _placeHolder1;
        /// <summary>
        /// When true, _FillTextBoxes disables the whole device-identification group so only notes
        /// can change; it is read only there, so it must be set before Init(member) and has no
        /// effect in new-member mode.
        /// </summary>
        private bool _editNotesOnly;

        private ResourceManager _resourceManager;
        private LayoutGroupBox _gbDeviceInfo;
        private GridBagLayout GBL_deviceInfo;
        private LayoutRadioButton _rbStructuredInfo;
        private LayoutRadioButton _rbFreeText;
        private Xceed.Editors.WinTextBox _textBoxFreeText;
        private LayoutPanel _placeholder2;

        #endregion // Controls

        #region Members

        /// <summary>
        /// Member being edited. Init replaces it, even with null, and a successful OK replaces it
        /// with a newly built object rather than changing it in place.
        /// </summary>
        private CustomGroup.Member _customGroupMember = new CustomGroup.Member();
        
        #endregion // Members

        #region Events

        /// <summary>
        /// Raised only after every validation in _OK_Click passes and _customGroupMember has been
        /// rebuilt. The OK button sets no DialogResult, so a modal showing stays open unless a
        /// subscriber closes it.
        /// </summary>
        public event EventHandler OK_Clicked;
        public event EventHandler Cancel_Clicked;

        #endregion // Events

        #region Public

        /// <summary>
        /// InitializeComponent must run first because every later step touches its controls, and
        /// the resource manager must be open before _SetImagesInComboBox and _SetLocalizedText,
        /// which both read strings from it.
        /// </summary>
        public CustomGroupDistinctProperties()
        {
            InitializeComponent();

            ControlUtils.ReduceFlickering(this);
            Icon = ControlUtils.CompanyIcon;

            _resourceManager = LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings");

            _SetImagesInComboBox();
            _SetLocalizedText();

            _buttonHelp.HelpTopic = HelpTopics.ProtectorPolicy.AddDistinctDevice;
        }

        public bool EditOnlyNotes
        {
            get { return _editNotesOnly; }
            set { _editNotesOnly = value; }
        }

        /// <summary>
        /// After Init() with no member this returns null until OK succeeds; after an edit it
        /// returns the passed member until OK replaces it.
        /// </summary>
        public CustomGroup.Member CustomGroupMember
        {
            get { return _customGroupMember; }
        }

        public void Init()
        {
            Init(null);
        }

        /// <summary>
        /// A non-null member puts the form in edit mode and copies its attributes into the
        /// controls; null puts it in new mode.
        /// </summary>
        public void Init(CustomGroup.Member distinctDevice)
        {
            _customGroupMember = distinctDevice;
            if (_customGroupMember != null)
            {
                this.Text = LocalizationUtils.GetString(_resourceManager, "DISTINCT_DEVICE_PROPERTIES_FORM_TITLE_EDIT");
                _FillTextBoxes();
            }
            else
            {
                this.Text = LocalizationUtils.GetString(_resourceManager, "DISTINCT_DEVICE_PROPERTIES_FORM_TITLE_NEW");
                // The designer leaves both radio buttons unchecked, which would leave every editor
                // enabled; checking structured info here fires _CheckedChanged and disables the
                // free-text box.
                _rbStructuredInfo.Checked = true;
                _rbFreeText.Checked = false;
            }

        }

        #endregion // Public

        #region ControlMethods

        /// <summary>
        /// Disposes the designer container, which owns the layout managers and the image list
        /// created with it.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Device-info grid columns are: 0 required-field asterisks, 1 captions, 2 editors. Rows 0
        /// to 7 hold the structured radio, port, description, information, vendor, model, distinct
        /// ID and the free-text radio with its box; row 8 absorbs extra height. Asterisks sit on
        /// description, vendor, model and distinct ID, the fields _CheckAllParametersFilled
        /// requires. Free text is capped at 150 characters and notes at 256.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomGroupDistinctProperties));
            this._centerPanel = new System.Windows.Forms.Panel();
            this._gbDeviceInfo = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this._placeholder2 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._textBoxFreeText = new Xceed.Editors.WinTextBox();
            this._rbFreeText = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this._rbStructuredInfo = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.layoutLabel1 = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._labelPort = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._imageCombo = new System.Windows.Forms.ImageCombo();
            this.layoutLabel4 = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._textBoxDistinctID = new Xceed.Editors.WinTextBox();
            this._labelDistinctID = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._textBoxModel = new Xceed.Editors.WinTextBox();
            this._labelModel = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.layoutLabel3 = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._textBoxVendor = new Xceed.Editors.WinTextBox();
            this._labelVendor = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._labelInformation = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._textBoxInformation = new Xceed.Editors.WinTextBox();
            this.layoutLabel2 = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._labelDescription = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._textBoxDescription = new Xceed.Editors.WinTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._placeHolderPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._labelNotes = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._textBoxNotes = new Xceed.Editors.WinTextBox();
            this._buttonsPanel = new System.Windows.Forms.Panel();
            this._placeHolder1 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.layoutPanel2 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._buttonHelp = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this._buttonOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._buttonCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.GBL_ButtonPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GBL_CenterPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.border_Form = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this._portsImageList = new System.Windows.Forms.ImageList(this.components);
            this.GBL_deviceInfo = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._centerPanel.SuspendLayout();
            this._gbDeviceInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxFreeText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxDistinctID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxModel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxVendor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxInformation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxDescription)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxNotes)).BeginInit();
            this._buttonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_ButtonPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.border_Form)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_deviceInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // _centerPanel
            // 
            this._centerPanel.Controls.Add(this._gbDeviceInfo);
            this._centerPanel.Controls.Add(this.panel1);
            this._centerPanel.Controls.Add(this._placeHolderPanel);
            this._centerPanel.Controls.Add(this._labelNotes);
            this._centerPanel.Controls.Add(this._textBoxNotes);
            this._centerPanel.Location = new System.Drawing.Point(5, 5);
            this._centerPanel.Name = "_centerPanel";
            this.border_Form.SetPosition(this._centerPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this.border_Form.SetPreferredSize(this._centerPanel, new System.Drawing.Size(200, 469));
            this._centerPanel.Size = new System.Drawing.Size(428, 310);
            this._centerPanel.TabIndex = 0;
            // 
            // _gbDeviceInfo
            // 
            this.GBL_CenterPanel.SetConstraints(this._gbDeviceInfo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._gbDeviceInfo.Controls.Add(this._placeholder2);
            this._gbDeviceInfo.Controls.Add(this._textBoxFreeText);
            this._gbDeviceInfo.Controls.Add(this._rbFreeText);
            this._gbDeviceInfo.Controls.Add(this._rbStructuredInfo);
            this._gbDeviceInfo.Controls.Add(this.layoutLabel1);
            this._gbDeviceInfo.Controls.Add(this._labelPort);
            this._gbDeviceInfo.Controls.Add(this._imageCombo);
            this._gbDeviceInfo.Controls.Add(this.layoutLabel4);
            this._gbDeviceInfo.Controls.Add(this._textBoxDistinctID);
            this._gbDeviceInfo.Controls.Add(this._labelDistinctID);
            this._gbDeviceInfo.Controls.Add(this._textBoxModel);
            this._gbDeviceInfo.Controls.Add(this._labelModel);
            this._gbDeviceInfo.Controls.Add(this.layoutLabel3);
            this._gbDeviceInfo.Controls.Add(this._textBoxVendor);
            this._gbDeviceInfo.Controls.Add(this._labelVendor);
            this._gbDeviceInfo.Controls.Add(this._labelInformation);
            this._gbDeviceInfo.Controls.Add(this._textBoxInformation);
            this._gbDeviceInfo.Controls.Add(this.layoutLabel2);
            this._gbDeviceInfo.Controls.Add(this._labelDescription);
            this._gbDeviceInfo.Controls.Add(this._textBoxDescription);
            this._gbDeviceInfo.Location = new System.Drawing.Point(0, 5);
            this.GBL_CenterPanel.SetMinimumSize(this._gbDeviceInfo, new System.Drawing.Size(426, 245));
            this._gbDeviceInfo.Name = "_gbDeviceInfo";
            this._gbDeviceInfo.PreferredSize = new System.Drawing.Size(426, 245);
            this.GBL_CenterPanel.SetPreferredSize(this._gbDeviceInfo, new System.Drawing.Size(426, 245));
            this._gbDeviceInfo.Size = new System.Drawing.Size(426, 245);
            this._gbDeviceInfo.TabIndex = 0;
            this._gbDeviceInfo.TabStop = false;
            this._gbDeviceInfo.Text = "_gbDeviceInfo";
            // 
            // _placeholder2
            // 
            this.GBL_deviceInfo.SetConstraints(this._placeholder2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 8, 3, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._placeholder2.Location = new System.Drawing.Point(0, 0);
            this.GBL_deviceInfo.SetMinimumSize(this._placeholder2, new System.Drawing.Size(0, 0));
            this._placeholder2.Name = "_placeholder2";
            this.GBL_deviceInfo.SetPreferredSize(this._placeholder2, new System.Drawing.Size(0, 0));
            this._placeholder2.PreferredSize = new System.Drawing.Size(0, 0);
            this._placeholder2.Size = new System.Drawing.Size(0, 0);
            this._placeholder2.TabIndex = 29;
            // 
            // _textBoxFreeText
            // 
            this.GBL_deviceInfo.SetConstraints(this._textBoxFreeText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 7, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._textBoxFreeText.DropDownButton = null;
            this._textBoxFreeText.Location = new System.Drawing.Point(136, 208);
            this.GBL_deviceInfo.SetMinimumSize(this._textBoxFreeText, new System.Drawing.Size(324, 21));
            this._textBoxFreeText.Name = "_textBoxFreeText";
            this.GBL_deviceInfo.SetPreferredSize(this._textBoxFreeText, new System.Drawing.Size(324, 21));
            this._textBoxFreeText.Size = new System.Drawing.Size(285, 21);
            this._textBoxFreeText.TabIndex = 18;
            this._textBoxFreeText.TextBoxArea.MaxLength = 150;
            this._textBoxFreeText.TextBoxArea.Name = "";
            this._textBoxFreeText.TextBoxArea.TabIndex = 0;
            this._textBoxFreeText.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            // 
            // _rbFreeText
            // 
            this._rbFreeText.AutoSize = true;
            this.GBL_deviceInfo.SetConstraints(this._rbFreeText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._rbFreeText.Location = new System.Drawing.Point(5, 210);
            this._rbFreeText.Name = "_rbFreeText";
            this._rbFreeText.Size = new System.Drawing.Size(97, 17);
            this._rbFreeText.TabIndex = 17;
            this._rbFreeText.TabStop = true;
            this._rbFreeText.Text = "_rbFreeText";
            this._rbFreeText.UseVisualStyleBackColor = true;
            this._rbFreeText.CheckedChanged += new System.EventHandler(this._CheckedChanged);
            // 
            // _rbStructuredInfo
            // 
            this._rbStructuredInfo.AutoSize = true;
            this.GBL_deviceInfo.SetConstraints(this._rbStructuredInfo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._rbStructuredInfo.Location = new System.Drawing.Point(5, 20);
            this.GBL_deviceInfo.SetMinimumSize(this._rbStructuredInfo, new System.Drawing.Size(124, 17));
            this._rbStructuredInfo.Name = "_rbStructuredInfo";
            this.GBL_deviceInfo.SetPreferredSize(this._rbStructuredInfo, new System.Drawing.Size(124, 17));
            this._rbStructuredInfo.Size = new System.Drawing.Size(124, 17);
            this._rbStructuredInfo.TabIndex = 0;
            this._rbStructuredInfo.TabStop = true;
            this._rbStructuredInfo.Text = "_rbStructuredInfo";
            this._rbStructuredInfo.UseVisualStyleBackColor = true;
            this._rbStructuredInfo.CheckedChanged += new System.EventHandler(this._CheckedChanged);
            // 
            // layoutLabel1
            // 
            this.layoutLabel1.AutoSize = true;
            this.GBL_deviceInfo.SetConstraints(this.layoutLabel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 5, 5), 0, 0, false));
            this.layoutLabel1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.layoutLabel1.Location = new System.Drawing.Point(15, 128);
            this.layoutLabel1.Name = "layoutLabel1";
            this.layoutLabel1.Size = new System.Drawing.Size(11, 14);
            this.layoutLabel1.TabIndex = 8;
            this.layoutLabel1.Text = "*";
            this.layoutLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _labelPort
            // 
            this._labelPort.AutoSize = true;
            this.GBL_deviceInfo.SetConstraints(this._labelPort, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._labelPort.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._labelPort.Location = new System.Drawing.Point(31, 50);
            this._labelPort.Name = "_labelPort";
            this._labelPort.Size = new System.Drawing.Size(26, 14);
            this._labelPort.TabIndex = 1;
            this._labelPort.Text = "Port";
            this._labelPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _imageCombo
            // 
            this.GBL_deviceInfo.SetConstraints(this._imageCombo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._imageCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._imageCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._imageCombo.DropDownWidth = 100;
            this._imageCombo.Location = new System.Drawing.Point(136, 47);
            this._imageCombo.MaxDropDownItems = 6;
            this._imageCombo.Name = "_imageCombo";
            this._imageCombo.Size = new System.Drawing.Size(108, 21);
            this._imageCombo.TabIndex = 2;
            // 
            // layoutLabel4
            // 
            this.layoutLabel4.AutoSize = true;
            this.GBL_deviceInfo.SetConstraints(this.layoutLabel4, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 5, 5), 0, 0, false));
            this.layoutLabel4.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.layoutLabel4.Location = new System.Drawing.Point(15, 76);
            this.layoutLabel4.Name = "layoutLabel4";
            this.layoutLabel4.Size = new System.Drawing.Size(11, 14);
            this.layoutLabel4.TabIndex = 3;
            this.layoutLabel4.Text = "*";
            this.layoutLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _textBoxDistinctID
            // 
            this.GBL_deviceInfo.SetConstraints(this._textBoxDistinctID, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 6, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._textBoxDistinctID.DropDownButton = null;
            this._textBoxDistinctID.Location = new System.Drawing.Point(136, 177);
            this.GBL_deviceInfo.SetMinimumSize(this._textBoxDistinctID, new System.Drawing.Size(324, 21));
            this._textBoxDistinctID.Name = "_textBoxDistinctID";
            this.GBL_deviceInfo.SetPreferredSize(this._textBoxDistinctID, new System.Drawing.Size(324, 21));
            this._textBoxDistinctID.Size = new System.Drawing.Size(285, 21);
            this._textBoxDistinctID.TabIndex = 16;
            this._textBoxDistinctID.TextBoxArea.Name = "";
            this._textBoxDistinctID.TextBoxArea.TabIndex = 0;
            this._textBoxDistinctID.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            // 
            // _labelDistinctID
            // 
            this._labelDistinctID.AutoSize = true;
            this.GBL_deviceInfo.SetConstraints(this._labelDistinctID, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 6, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 10), 0, 0, false));
            this._labelDistinctID.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._labelDistinctID.Location = new System.Drawing.Point(31, 180);
            this._labelDistinctID.Name = "_labelDistinctID";
            this._labelDistinctID.Size = new System.Drawing.Size(57, 14);
            this._labelDistinctID.TabIndex = 15;
            this._labelDistinctID.Text = "Distinct ID:";
            this._labelDistinctID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _textBoxModel
            // 
            this.GBL_deviceInfo.SetConstraints(this._textBoxModel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 5, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._textBoxModel.DropDownButton = null;
            this._textBoxModel.Location = new System.Drawing.Point(136, 151);
            this.GBL_deviceInfo.SetMinimumSize(this._textBoxModel, new System.Drawing.Size(304, 21));
            this._textBoxModel.Name = "_textBoxModel";
            this.GBL_deviceInfo.SetPreferredSize(this._textBoxModel, new System.Drawing.Size(304, 21));
            this._textBoxModel.Size = new System.Drawing.Size(285, 21);
            this._textBoxModel.TabIndex = 13;
            this._textBoxModel.TextBoxArea.Name = "";
            this._textBoxModel.TextBoxArea.TabIndex = 0;
            this._textBoxModel.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            // 
            // _labelModel
            // 
            this._labelModel.AutoSize = true;
            this.GBL_deviceInfo.SetConstraints(this._labelModel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 5, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._labelModel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._labelModel.Location = new System.Drawing.Point(31, 154);
            this._labelModel.Name = "_labelModel";
            this._labelModel.Size = new System.Drawing.Size(38, 14);
            this._labelModel.TabIndex = 12;
            this._labelModel.Text = "Model:";
            this._labelModel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // layoutLabel3
            // 
            this.layoutLabel3.AutoSize = true;
            this.GBL_deviceInfo.SetConstraints(this.layoutLabel3, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 5, 10), 0, 0, false));
            this.layoutLabel3.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.layoutLabel3.Location = new System.Drawing.Point(15, 180);
            this.layoutLabel3.Name = "layoutLabel3";
            this.layoutLabel3.Size = new System.Drawing.Size(11, 14);
            this.layoutLabel3.TabIndex = 14;
            this.layoutLabel3.Text = "*";
            this.layoutLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _textBoxVendor
            // 
            this.GBL_deviceInfo.SetConstraints(this._textBoxVendor, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 4, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._textBoxVendor.DropDownButton = null;
            this._textBoxVendor.Location = new System.Drawing.Point(136, 125);
            this.GBL_deviceInfo.SetMinimumSize(this._textBoxVendor, new System.Drawing.Size(304, 21));
            this._textBoxVendor.Name = "_textBoxVendor";
            this.GBL_deviceInfo.SetPreferredSize(this._textBoxVendor, new System.Drawing.Size(304, 21));
            this._textBoxVendor.Size = new System.Drawing.Size(285, 21);
            this._textBoxVendor.TabIndex = 10;
            this._textBoxVendor.TextBoxArea.Name = "";
            this._textBoxVendor.TextBoxArea.TabIndex = 0;
            this._textBoxVendor.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            // 
            // _labelVendor
            // 
            this._labelVendor.AutoSize = true;
            this.GBL_deviceInfo.SetConstraints(this._labelVendor, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._labelVendor.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._labelVendor.Location = new System.Drawing.Point(31, 128);
            this._labelVendor.Name = "_labelVendor";
            this._labelVendor.Size = new System.Drawing.Size(46, 14);
            this._labelVendor.TabIndex = 9;
            this._labelVendor.Text = "Vendor:";
            this._labelVendor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _labelInformation
            // 
            this._labelInformation.AutoSize = true;
            this.GBL_deviceInfo.SetConstraints(this._labelInformation, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._labelInformation.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._labelInformation.Location = new System.Drawing.Point(31, 102);
            this._labelInformation.Name = "_labelInformation";
            this._labelInformation.Size = new System.Drawing.Size(99, 14);
            this._labelInformation.TabIndex = 6;
            this._labelInformation.Text = "Device Information:";
            this._labelInformation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _textBoxInformation
            // 
            this.GBL_deviceInfo.SetConstraints(this._textBoxInformation, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._textBoxInformation.DropDownButton = null;
            this._textBoxInformation.Location = new System.Drawing.Point(136, 99);
            this.GBL_deviceInfo.SetMinimumSize(this._textBoxInformation, new System.Drawing.Size(304, 21));
            this._textBoxInformation.Name = "_textBoxInformation";
            this.GBL_deviceInfo.SetPreferredSize(this._textBoxInformation, new System.Drawing.Size(304, 21));
            this._textBoxInformation.Size = new System.Drawing.Size(285, 21);
            this._textBoxInformation.TabIndex = 7;
            this._textBoxInformation.TextBoxArea.Name = "";
            this._textBoxInformation.TextBoxArea.TabIndex = 0;
            this._textBoxInformation.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            // 
            // layoutLabel2
            // 
            this.layoutLabel2.AutoSize = true;
            this.GBL_deviceInfo.SetConstraints(this.layoutLabel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 5, 5), 0, 0, false));
            this.layoutLabel2.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.layoutLabel2.Location = new System.Drawing.Point(15, 154);
            this.layoutLabel2.Name = "layoutLabel2";
            this.layoutLabel2.Size = new System.Drawing.Size(11, 14);
            this.layoutLabel2.TabIndex = 11;
            this.layoutLabel2.Text = "*";
            this.layoutLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _labelDescription
            // 
            this._labelDescription.AutoSize = true;
            this.GBL_deviceInfo.SetConstraints(this._labelDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._labelDescription.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._labelDescription.Location = new System.Drawing.Point(31, 76);
            this._labelDescription.Name = "_labelDescription";
            this._labelDescription.Size = new System.Drawing.Size(100, 14);
            this._labelDescription.TabIndex = 4;
            this._labelDescription.Text = "Device Description:";
            this._labelDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _textBoxDescription
            // 
            this.GBL_deviceInfo.SetConstraints(this._textBoxDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._textBoxDescription.DropDownButton = null;
            this._textBoxDescription.Location = new System.Drawing.Point(136, 73);
            this.GBL_deviceInfo.SetMinimumSize(this._textBoxDescription, new System.Drawing.Size(304, 21));
            this._textBoxDescription.Name = "_textBoxDescription";
            this.GBL_deviceInfo.SetPreferredSize(this._textBoxDescription, new System.Drawing.Size(304, 21));
            this._textBoxDescription.Size = new System.Drawing.Size(285, 21);
            this._textBoxDescription.TabIndex = 5;
            this._textBoxDescription.TextBoxArea.Name = "";
            this._textBoxDescription.TextBoxArea.TabIndex = 0;
            this._textBoxDescription.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            // 
            // panel1
            // 
            this.GBL_CenterPanel.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(0, 0);
            this.panel1.TabIndex = 25;
            // 
            // _placeHolderPanel
            // 
            this.GBL_CenterPanel.SetConstraints(this._placeHolderPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._placeHolderPanel.Location = new System.Drawing.Point(0, 0);
            this.GBL_CenterPanel.SetMinimumSize(this._placeHolderPanel, new System.Drawing.Size(0, 0));
            this._placeHolderPanel.Name = "_placeHolderPanel";
            this._placeHolderPanel.PreferredSize = new System.Drawing.Size(0, 0);
            this.GBL_CenterPanel.SetPreferredSize(this._placeHolderPanel, new System.Drawing.Size(0, 0));
            this._placeHolderPanel.Size = new System.Drawing.Size(0, 0);
            this._placeHolderPanel.TabIndex = 24;
            // 
            // _labelNotes
            // 
            this._labelNotes.AutoSize = true;
            this.GBL_CenterPanel.SetConstraints(this._labelNotes, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 10, 0), 0, 0, false));
            this._labelNotes.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._labelNotes.Location = new System.Drawing.Point(5, 255);
            this.GBL_CenterPanel.SetMinimumSize(this._labelNotes, new System.Drawing.Size(38, 14));
            this._labelNotes.Name = "_labelNotes";
            this.GBL_CenterPanel.SetPreferredSize(this._labelNotes, new System.Drawing.Size(38, 14));
            this._labelNotes.Size = new System.Drawing.Size(38, 14);
            this._labelNotes.TabIndex = 1;
            this._labelNotes.Text = "Notes:";
            this._labelNotes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _textBoxNotes
            // 
            this.GBL_CenterPanel.SetConstraints(this._textBoxNotes, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this._textBoxNotes.DropDownButton = null;
            this._textBoxNotes.Location = new System.Drawing.Point(53, 255);
            this.GBL_CenterPanel.SetMinimumSize(this._textBoxNotes, new System.Drawing.Size(150, 48));
            this._textBoxNotes.Name = "_textBoxNotes";
            this.GBL_CenterPanel.SetPreferredSize(this._textBoxNotes, new System.Drawing.Size(225, 48));
            this._textBoxNotes.Size = new System.Drawing.Size(368, 48);
            this._textBoxNotes.TabIndex = 2;
            this._textBoxNotes.TextBoxArea.MaxLength = 256;
            this._textBoxNotes.TextBoxArea.Multiline = true;
            this._textBoxNotes.TextBoxArea.Name = "";
            this._textBoxNotes.TextBoxArea.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._textBoxNotes.TextBoxArea.TabIndex = 0;
            this._textBoxNotes.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            // 
            // _buttonsPanel
            // 
            this._buttonsPanel.Controls.Add(this._placeHolder1);
            this._buttonsPanel.Controls.Add(this.layoutPanel2);
            this._buttonsPanel.Controls.Add(this._buttonHelp);
            this._buttonsPanel.Controls.Add(this._buttonOK);
            this._buttonsPanel.Controls.Add(this._buttonCancel);
            this._buttonsPanel.Location = new System.Drawing.Point(5, 315);
            this._buttonsPanel.Name = "_buttonsPanel";
            this.border_Form.SetPosition(this._buttonsPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.South);
            this.border_Form.SetPreferredSize(this._buttonsPanel, new System.Drawing.Size(200, 24));
            this._buttonsPanel.Size = new System.Drawing.Size(428, 24);
            this._buttonsPanel.TabIndex = 1;
            // 
            // _placeHolder1
            // 
            this.GBL_ButtonPanel.SetConstraints(this._placeHolder1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._placeHolder1.Location = new System.Drawing.Point(106, 1);
            this._placeHolder1.Name = "_placeHolder1";
            this._placeHolder1.PreferredSize = new System.Drawing.Size(107, 20);
            this._placeHolder1.Size = new System.Drawing.Size(107, 20);
            this._placeHolder1.TabIndex = 3;
            // 
            // layoutPanel2
            // 
            this.GBL_ButtonPanel.SetConstraints(this.layoutPanel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.layoutPanel2.Name = "layoutPanel2";
            this.layoutPanel2.PreferredSize = new System.Drawing.Size(0, 0);
            this.layoutPanel2.Size = new System.Drawing.Size(0, 0);
            this.layoutPanel2.TabIndex = 10;
            // 
            // _buttonHelp
            // 
            this.GBL_ButtonPanel.SetConstraints(this._buttonHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonHelp.Disable = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Disable")));
            this._buttonHelp.Location = new System.Drawing.Point(10, 0);
            this._buttonHelp.MouseOver = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.MouseOver")));
            this._buttonHelp.Name = "_buttonHelp";
            this._buttonHelp.Normal = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Normal")));
            this._buttonHelp.Pressed = false;
            this._buttonHelp.Selected = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Selected")));
            this._buttonHelp.Size = new System.Drawing.Size(23, 23);
            this._buttonHelp.TabIndex = 2;
            // 
            // _buttonOK
            // 
            this._buttonOK.AutoSize = true;
            this.GBL_ButtonPanel.SetConstraints(this._buttonOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonOK.HGap = 15;
            this._buttonOK.Location = new System.Drawing.Point(286, 0);
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Size = new System.Drawing.Size(50, 23);
            this._buttonOK.TabIndex = 1;
            this._buttonOK.Text = "OK";
            this._buttonOK.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            this._buttonOK.Click += new System.EventHandler(this._OK_Click);
            // 
            // _buttonCancel
            // 
            this._buttonCancel.AutoSize = true;
            this.GBL_ButtonPanel.SetConstraints(this._buttonCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.HGap = 15;
            this._buttonCancel.Location = new System.Drawing.Point(346, 0);
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.Size = new System.Drawing.Size(72, 23);
            this._buttonCancel.TabIndex = 0;
            this._buttonCancel.Text = "Cancel";
            this._buttonCancel.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            this._buttonCancel.Click += new System.EventHandler(this._Cancel_Click);
            // 
            // GBL_ButtonPanel
            // 
            this.GBL_ButtonPanel.ContainerControl = this._buttonsPanel;
            this.GBL_ButtonPanel.HorzFarMargin = 10;
            this.GBL_ButtonPanel.HorzNearMargin = 10;
            // 
            // GBL_CenterPanel
            // 
            this.GBL_CenterPanel.BottomMargin = 5;
            this.GBL_CenterPanel.ContainerControl = this._centerPanel;
            this.GBL_CenterPanel.TopMargin = 5;
            // 
            // border_Form
            // 
            this.border_Form.BottomMargin = 5;
            this.border_Form.ContainerControl = this;
            this.border_Form.HGap = 0;
            this.border_Form.HorzFarMargin = 5;
            this.border_Form.HorzNearMargin = 5;
            this.border_Form.TopMargin = 5;
            this.border_Form.VGap = 0;
            // 
            // _portsImageList
            // 
            this._portsImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_portsImageList.ImageStream")));
            this._portsImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._portsImageList.Images.SetKeyName(0, "");
            this._portsImageList.Images.SetKeyName(1, "");
            this._portsImageList.Images.SetKeyName(2, "");
            // 
            // GBL_deviceInfo
            // 
            this.GBL_deviceInfo.BottomMargin = 5;
            this.GBL_deviceInfo.ContainerControl = this._gbDeviceInfo;
            this.GBL_deviceInfo.HorzFarMargin = 5;
            this.GBL_deviceInfo.HorzNearMargin = 5;
            this.GBL_deviceInfo.TopMargin = 20;
            // 
            // CustomGroupDistinctProperties
            // 
            this.AcceptButton = this._buttonOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.CancelButton = this._buttonCancel;
            this.ClientSize = new System.Drawing.Size(438, 344);
            this.Controls.Add(this._buttonsPanel);
            this.Controls.Add(this._centerPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(390, 320);
            this.Name = "CustomGroupDistinctProperties";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Distinct Device Properties";
            this._centerPanel.ResumeLayout(false);
            this._centerPanel.PerformLayout();
            this._gbDeviceInfo.ResumeLayout(false);
            this._gbDeviceInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxFreeText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxDistinctID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxModel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxVendor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxInformation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxDescription)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxNotes)).EndInit();
            this._buttonsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GBL_ButtonPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.border_Form)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_deviceInfo)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The normal localized font is applied here, after the constructor has already measured
        /// the button widths with the font in effect at construction.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.Font = LocalizationUtils.NormalFont;
        }

        #endregion // ControlMethods

        #region Helpers

        #region Port index

        /// <summary>
        /// Maps the member's port string to a combo index, compared case-insensitively: "usb" gives
        /// 0, "1394" gives 1. Any other value throws, and that exception leaves Init(member)
        /// through _FillTextBoxes.
        /// </summary>
        private int _ImageIndexOfPort
        {
            get
            {
                int imageIndex;
                string port = PortId.GetPortOfMember(_customGroupMember);
                if (string.Compare(port, "USB", true) == 0)
                {
                    imageIndex = 0;
                }
                else if (string.Compare(port, "1394", true) == 0)
                {
                    imageIndex = 1;
                }
                else
                {
                    throw new Exception("deviceID starts with illegal string");
                }

                return imageIndex;
            }
        }

        #endregion // Port index

        #region FillTextBoxes

        /// <summary>
        /// A free-text member fills only the free-text box from deviceInstanceId; a structured one
        /// selects the port and fills the five structured fields. Notes are filled in both cases,
        /// and the radios are set last so _CheckedChanged enables the controls that match the data.
        /// </summary>
        private void _FillTextBoxes()
        // fill controls with data
        {
            bool isFreeText = false;

            if (PortId.IsFreeTextMember(_customGroupMember))
            {
                isFreeText = true;
                _textBoxFreeText.TextBoxArea.Text = _customGroupMember.GetAttribute("deviceInstanceId");
            }
            else
            {
                _imageCombo.SelectedIndex = _ImageIndexOfPort;
                _textBoxDescription.TextBoxArea.Text = _customGroupMember.GetAttribute("description");
                _textBoxInformation.TextBoxArea.Text = _customGroupMember.GetAttribute("deviceInfo");
                _textBoxVendor.TextBoxArea.Text = _customGroupMember.GetAttribute("vendor");
                _textBoxModel.TextBoxArea.Text = _customGroupMember.GetAttribute("model");
                _textBoxDistinctID.TextBoxArea.Text = _customGroupMember.GetAttribute("serialNumber");

            }

            _textBoxNotes.TextBoxArea.Text = _customGroupMember.GetAttribute("notes");
            _rbFreeText.Checked = isFreeText;
            _rbStructuredInfo.Checked = !isFreeText;

            // Applied on every edit, so notes-only mode locks the radios as well as the device
            // fields.
            _gbDeviceInfo.Enabled = !_editNotesOnly;
        }
        #endregion // FillTextBoxes

        #region Buttons
        /// <summary>
        /// Adds USB and then FireWire, which makes combo index 0 USB and index 1 FireWire;
        /// _ConvertIndexToPort, _GetSelectedItemPort and _ImageIndexOfPort all rely on this order.
        /// The item image numbers refer to the combo's own Images list, filled in the same order
        /// from the PortsIndexes positions in _portsImageList.
        /// </summary>
        private void _SetImagesInComboBox()
        {
            string usb = LocalizationUtils.GetString(_resourceManager, CustomGroupModelProperties.PORTS_ITEMS.USB.ToString());
            string fwi = LocalizationUtils.GetString(_resourceManager, CustomGroupModelProperties.PORTS_ITEMS.FireWire.ToString());

            ImageComboItem _USB = new ImageComboItem(usb, 0);
            ImageComboItem _FiweWire = new ImageComboItem(fwi, 1);


            int ImageIndexUSB = (int)CustomGroupModelProperties.PortsIndexes.USB;
            int ImageIndexFireWire = (int)CustomGroupModelProperties.PortsIndexes.FireWire;

            _imageCombo.Images.Add(_portsImageList.Images[ImageIndexUSB]);
            _imageCombo.Images.Add(_portsImageList.Images[ImageIndexFireWire]);

            _imageCombo.Items.Add(_USB);
            _imageCombo.Items.Add(_FiweWire);

            // USB is preselected so a new member always has a port index for validation and ID
            // formatting.
            _imageCombo.SelectedItem = _USB;

            _imageCombo.EndToAddItems();
        }

        /// <summary>
        /// Replaces the designer's placeholder captions with localized text.
        /// </summary>
        private void _SetLocalizedText()
        {
            _gbDeviceInfo.Text = LocalizationUtils.GetString(_resourceManager, Strings.DeviceIdentification);
            _rbStructuredInfo.Text = LocalizationUtils.GetString(_resourceManager, Strings.StructuredInfo);
            _rbFreeText.Text = LocalizationUtils.GetString(_resourceManager, Strings.FreeText);

            _labelPort.Text = LocalizationUtils.GetString(_resourceManager, Strings.Port) + COLONS;
            _labelDescription.Text = LocalizationUtils.GetString(_resourceManager, Strings.Description) + COLONS;
            _labelInformation.Text = LocalizationUtils.GetString(_resourceManager, Strings.DeviceInfo) + COLONS;
            _labelVendor.Text = LocalizationUtils.GetString(_resourceManager, Strings.Vendor) + COLONS;
            _labelModel.Text = LocalizationUtils.GetString(_resourceManager, Strings.Model) + COLONS;
            _labelDistinctID.Text = LocalizationUtils.GetString(_resourceManager, Strings.SerialNumber) + COLONS;
            _labelNotes.Text = LocalizationUtils.GetString(_resourceManager, Strings.Notes) + COLONS;

            // Widths are computed from the same localized strings before they are assigned, so
            // both buttons are sized for the longer caption.
            _SetButtonsWidth();
            _buttonCancel.Text = LocalizationUtils.GetString(_resourceManager, Strings.Cancel);
            _buttonOK.Text = LocalizationUtils.GetString(_resourceManager, Strings.Ok);
        }

        /// <summary>
        /// Gives OK and Cancel one shared width, the maximum returned for both strings. AutoSize is
        /// turned off so the width is not recalculated when the text is set. Reading this.Handle
        /// creates the window handle if it does not exist yet.
        /// </summary>
        private void _SetButtonsWidth()
        {
            string[] buttonStrings = new string[2] { 
				LocalizationUtils.GetString(_resourceManager, Strings.Cancel),
				LocalizationUtils.GetString(_resourceManager, Strings.Ok) };
            int width = LayoutXPButton.SetStringsWidthToMax(this.Handle, buttonStrings, this.Font);
            _buttonCancel.AutoSize = false;
            _buttonCancel.Width = width;
            _buttonOK.AutoSize = false;
            _buttonOK.Width = width;
        }
        #endregion // Buttons

        #region Validation
        /// <summary>
        /// Returns the localized names of required fields that are empty or whitespace-only, joined
        /// by ", ", and an empty string when nothing is missing. In free-text mode only the
        /// free-text box counts. For example, with description and model blank in structured mode
        /// the result is the Description and Model captions joined as "X, Y". Device information is
        /// never required.
        /// </summary>
        private string _CheckAllParametersFilled()
        {
            StringBuilder missingParamsList = new StringBuilder();

            if (_rbFreeText.Checked)
            {
                if (_textBoxFreeText.TextBoxArea.Text.Trim() == string.Empty)
                {
                    missingParamsList.Append(LocalizationUtils.GetString(_resourceManager, Strings.FreeText));
                }
            }
            else
            {          
                // The first name found needs no separator; each later check adds ", " only when
                // the builder already holds text.
                if (_textBoxDescription.TextBoxArea.Text.Trim().Equals(string.Empty))
                {
                    missingParamsList.Append(LocalizationUtils.GetString(_resourceManager, Strings.Description));
                }
                if (_textBoxVendor.TextBoxArea.Text.Trim().Equals(string.Empty))
                {
                    if (missingParamsList.Length != 0)
                    {
                        missingParamsList.Append(", ");
                    }
                    missingParamsList.Append(LocalizationUtils.GetString(_resourceManager, Strings.Vendor));
                }
                if (_textBoxModel.TextBoxArea.Text.Trim().Equals(string.Empty))
                {
                    if (missingParamsList.Length != 0)
                    {
                        missingParamsList.Append(", ");
                    }
                    missingParamsList.Append(LocalizationUtils.GetString(_resourceManager, Strings.Model));
                }
                if (_textBoxDistinctID.TextBoxArea.Text.Trim().Equals(string.Empty))
                {
                    if (missingParamsList.Length != 0)
                    {
                        missingParamsList.Append(", ");
                    }
                    missingParamsList.Append(LocalizationUtils.GetString(_resourceManager, Strings.SerialNumber));
                }
            }
            return missingParamsList.ToString();
        }
        #endregion // Validation

        #region CreateNewCustomGroupMember

        /// <summary>
        /// Always builds a new Member, so the object passed to Init is not changed by this method.
        /// isFreeText is stored as the bool's ToString, "True" or "False". Free-text mode blanks
        /// every structured attribute, so no stale port or vendor data survives a switch from
        /// structured to free text.
        /// </summary>
        private void _CreateNewCustomGroupMember()
        {
            _customGroupMember = new Caltavex.Common.Policy.CustomGroup.Member();
            _customGroupMember.SetAttribute("isFreeText", _rbFreeText.Checked.ToString());
            if (_rbFreeText.Checked)
            {
                _customGroupMember.SetAttribute("deviceInstanceId", _textBoxFreeText.TextBoxArea.Text);
                _customGroupMember.SetAttribute("deviceId", string.Empty);
                _customGroupMember.SetAttribute("port", string.Empty);
                _customGroupMember.SetAttribute("vendor", string.Empty);
                _customGroupMember.SetAttribute("model", string.Empty);
                _customGroupMember.SetAttribute("serialNumber", string.Empty);
                _customGroupMember.SetAttribute("description", string.Empty);
                _customGroupMember.SetAttribute("deviceInfo", string.Empty);
            }
            else
            {
                // Vendor, model and serial number go onto the member before it is passed to
                // FormatInstanceId and FormatHardwareId below.
                _customGroupMember.SetAttribute("vendor", _textBoxVendor.TextBoxArea.Text);
                _customGroupMember.SetAttribute("model", _textBoxModel.TextBoxArea.Text);
                _customGroupMember.SetAttribute("serialNumber", _textBoxDistinctID.TextBoxArea.Text);

                string instanceID = PortId.FormatInstanceId(_ConvertIndexToPort(_imageCombo.SelectedIndex), _customGroupMember);

                // A null instance ID leaves deviceInstanceId unset on the new member rather than
                // storing null.
                if (instanceID != null)
                {
                    _customGroupMember.SetAttribute("deviceInstanceId", instanceID);
                }

                string deviceId = PortId.FormatHardwareId(_ConvertIndexToPort(_imageCombo.SelectedIndex), _customGroupMember);

                _customGroupMember.SetAttribute("deviceId", deviceId);
                _customGroupMember.SetAttribute("port", _GetSelectedItemPort);

                // Whitespace-only text is stored as empty; any other text is stored untrimmed,
                // with its spaces.
                string text = (_textBoxDescription.TextBoxArea.Text.Trim().Length > 0) ?
                    _textBoxDescription.TextBoxArea.Text : string.Empty;
                _customGroupMember.SetAttribute("description", text);

                text = (_textBoxInformation.TextBoxArea.Text.Trim().Length > 0) ?
                    _textBoxInformation.TextBoxArea.Text : string.Empty;
                _customGroupMember.SetAttribute("deviceInfo", text);
            }

            string notes = (_textBoxNotes.TextBoxArea.Text.Trim().Length > 0) ? _textBoxNotes.TextBoxArea.Text : string.Empty;
            _customGroupMember.SetAttribute("notes", notes);
        }

        /// <summary>
        /// Translates a combo index into the PortId enum: 0 is Usb, 1 is FireWire. Any other index,
        /// including -1 when nothing is selected, throws ArgumentOutOfRangeException.
        /// </summary>
        private PortId.RestrictedPort _ConvertIndexToPort(int index)
        {
            PortId.RestrictedPort port;

            switch (index)
            {
                case 0: port = PortId.RestrictedPort.Usb;
                    break;
                case 1: port = PortId.RestrictedPort.FireWire;
                    break;
                default: throw new ArgumentOutOfRangeException("index");
            }

            return port;
        }

        /// <summary>
        /// Returns the PortsIndexes enum name for the selected combo index, or an empty string for
        /// any other index, and is stored as the member's port attribute.
        /// </summary>
        private string _GetSelectedItemPort
        {
            get
            {
                int selectedIndex = _imageCombo.SelectedIndex;
                string port = string.Empty;

                switch (selectedIndex)
                {
                    case 0: port = CustomGroupModelProperties.PortsIndexes.USB.ToString();
                        break;
                    case 1: port = CustomGroupModelProperties.PortsIndexes.FireWire.ToString();
                        break;
                }
                return port;
            }
        }
        #endregion // CreateNewCustomGroupMember

        #region Event handlers
        /// <summary>
        /// Validation runs in three gates: blank required fields, then free-text ID format or
        /// PortId.Validate for the structured values. Each failing gate shows a message and
        /// returns, so the dialog stays open and _customGroupMember is unchanged.
        /// </summary>
        private void _OK_Click(object sender, EventArgs e)
        {
            // Check if all fields filled
            string missingParamsList = _CheckAllParametersFilled();

            if (missingParamsList.Length != 0)
            {
                string title = LocalizationUtils.GetString(_resourceManager,
                    "FILL_ALL_DATA_TITLE");

                // The comma-separated list from _CheckAllParametersFilled is passed as the format
                // argument of this resource string.
                string text = LocalizationUtils.GetString(_resourceManager,
                    "FILL_ALL_DATA_TEXT", missingParamsList);

                MessageBox.Show(text, title);

                return;
            }

            if (_rbFreeText.Checked)
            {
                if (!PortId.IsValidFreeTextId(_textBoxFreeText.TextBoxArea.Text))
                {

                    string title = LocalizationUtils.GetString(_resourceManager,
                        Strings.InvalidFreeTextTitle);

                    string text = LocalizationUtils.GetString(_resourceManager,
                        Strings.InvalidFreeTextText);

                    MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                // Validate the values of the Port,Vendor,Model and Serial Number fields
                IDictionary errors = PortId.Validate(_ConvertIndexToPort(_imageCombo.SelectedIndex),
                    _textBoxVendor.TextBoxArea.Text, _textBoxModel.TextBoxArea.Text,
                    _textBoxDistinctID.TextBoxArea.Text);

                // PortId.Validate reports problems as dictionary entries; an empty dictionary
                // means port, vendor, model and serial number are acceptable together.
                if(errors.Count != 0)
                {
                    CustomGroupPropertiesUtils.ShowValidationMessage(errors, _resourceManager);
                    return;
                }
            }

            _CreateNewCustomGroupMember();

            if (OK_Clicked != null)
            {
                OK_Clicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only raises the event; closing comes from the button's DialogResult.Cancel and from the
        /// form's CancelButton, so Escape has the same effect.
        /// </summary>
        private void _Cancel_Click(object sender, EventArgs e)
        {
            if (Cancel_Clicked != null)
            {
                Cancel_Clicked(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Shared by both radios, so it runs once for the button being unchecked and once for the
        /// one being checked. Both runs read only _rbFreeText and produce the same state. Notes are
        /// never affected.
        /// </summary>
        private void _CheckedChanged(object sender, EventArgs e)
        {
            _textBoxFreeText.Enabled = _rbFreeText.Checked;
            _imageCombo.Enabled = !_rbFreeText.Checked;
            _textBoxDescription.Enabled = !_rbFreeText.Checked;
            _textBoxInformation.Enabled = !_rbFreeText.Checked;
            _textBoxVendor.Enabled = !_rbFreeText.Checked;
            _textBoxModel.Enabled = !_rbFreeText.Checked;
            _textBoxDistinctID.Enabled = !_rbFreeText.Checked;
        }
        #endregion // Event handlers

        #endregion // Helpers
    }

}
