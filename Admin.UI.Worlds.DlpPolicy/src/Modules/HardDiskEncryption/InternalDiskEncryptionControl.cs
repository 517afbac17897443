/*
 * Lets an administrator choose whether the built-in internal-storage device group is left allowed
 * or encrypted, using a two-item image combo box inside a policy property tab. The Context setter
 * takes the security policy formatter and the resource manager from a shared dictionary.
 * Initialize then localizes the control, which fills the combo, sizes it and hooks its selection
 * handler, and then copies the group's current action from the formatter into the combo. Each
 * later selection writes the chosen action straight back to the formatter and raises
 * FormatterChanged. Context must therefore be set before Initialize runs, because both loading and
 * the handler read _policyFormatter.
 */
using System;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools;

using Caltavex.Common.Policy;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Utils.Resources;
using System.Drawing;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.HardDiskEncryption
{

    /// <summary>
    /// Acts as a policy property tab. BeforeSave, Save, SaveCompleted and Activated do no work,
    /// because every change is written to the formatter as soon as it is selected.
    /// </summary>
    public class InternalDiskEncryptionControl : 
        UserControl,
        IProvideLayoutInformation,
        IPolicyPropertyTab
    {
        /// <summary>
        /// The namespace, _IMG_PATH and an image name are passed together to
        /// ControlUtils.GetImageFromResource to find each embedded image.
        /// </summary>
        private static readonly string _ImageNameSpace = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy";
        private const string _STRINGS_SUFFIX = ".Strings";
        /// <summary>
        /// A fixed 16 pixels that _SetImgComboSize adds to the measured image and text widths.
        /// </summary>
        private const int _IMG_COMBO_BTN_WIDTH = 16;
        private const string _IMG_PATH = ".Images.Modules.HardDiskEncryption.";
        private const string _ENCRYPT_IMG_NAME = "Encryption-Action.gif";
        private const string _DO_NOT_ENCRYPT_IMG_NAME = "DoNotEncrypt-Action.gif";
        /// <summary>
        /// Further padding, also added in _SetImgComboSize.
        /// </summary>
        private const int _EXTRA_COMBO_WIDTH = 10;

        /// <summary>
        /// Bold caption font created in Localize and released in Dispose.
        /// </summary>
        private Font _captionFont;
        private string _encryptText;
        private string _doNotEncryptText;
        private Image _doNotEncryptImg;
        private Image _encryptImg;
        /// <summary>
        /// Comes from Context. _LoadFromPolicy reads it and the selection handler writes it, so it
        /// must be set before either one runs.
        /// </summary>
        private SecurityPolicyFormatter _policyFormatter;
        /// <summary>
        /// Created in InitializeComponent. It supplies the MinimumSize and PreferredSize values and
        /// holds the combo's computed width.
        /// </summary>
        private GridBagLayout _controlLayout;

        /// <summary>
        /// Raised after each successful write to the formatter from the combo.
        /// </summary>
        public event EventHandler FormatterChanged;

        /// <summary>
        /// Resource keys, each equal to its own constant name, used to look up localized text.
        /// </summary>
        private abstract class Strings
        {
            public const string InternalDiskEncryptionControlCaption = "InternalDiskEncryptionControlCaption";
            public const string InternalDiskEncryptionControlLabelExplanation = "InternalDiskEncryptionControlLabelExplanation";
            public const string InternalDiskEncryptionControlLabelAction = "InternalDiskEncryptionControlLabelAction";
            public const string InternalDiskEncryptionControlLabelNote = "InternalDiskEncryptionControlLabelNote";
            public const string InternalDiskEncryptionControlComboTextEncrypt = "InternalDiskEncryptionControlComboTextEncrypt";
            public const string InternalDiskEncryptionControlComboTextDontEncrypt = "InternalDiskEncryptionControlComboTextDontEncrypt";

            public const string EncryptionSecurityActionTab_TabName = "EncryptionSecurityActionTab_TabName";
        }

        public InternalDiskEncryptionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes control
        /// </summary>
        public void Initialize()
        {
            // Localize control
            Localize();

            _LoadFromPolicy();
        }

        #region Localizable

        /// <summary>
        /// Localizes control using specific resource manager
        /// </summary>
        /// <param name="resourceMgr">Resource Manager</param>
        public void Localize(System.Resources.ResourceManager resourceMgr)
        {
            // A bold copy of the control's current font, kept in a field so that Dispose can
            // release it.
            _captionFont = new Font(Font, FontStyle.Bold);

            _lblCaption.Font = _captionFont;
            _lblCaption.Caption = LocalizationUtils.GetString(
                  resourceMgr, Strings.InternalDiskEncryptionControlCaption);

            _lblHdeExplain.Text = LocalizationUtils.GetString(
                  resourceMgr, Strings.InternalDiskEncryptionControlLabelExplanation);

            _lblHdeAction.Text = LocalizationUtils.GetString(
                  resourceMgr, Strings.InternalDiskEncryptionControlLabelAction);

            _lblHdeNote.Text = LocalizationUtils.GetString(
                  resourceMgr, Strings.InternalDiskEncryptionControlLabelNote);

            // _SetImgComboSize measures the images and texts that this call loads, so the two
            // calls must stay in this order.
            _LocalizeImgComboHdeAction(resourceMgr);
            _SetImgComboSize();

            // Hooked only after the items exist, so each later selection maps to index 0 or 1.
            _imgComboHdeAction.SelectedIndexChanged += new EventHandler(_imgComboHdeAction_SelectedIndexChanged);

            // TabName returns null until this line has run.
            _tabName = LocalizationUtils.GetString(resourceMgr, Strings.EncryptionSecurityActionTab_TabName);

            // Lays out the children again with the new texts and combo size.
            PerformLayout();
        }

        /// <summary>
        /// Write-only. False disables the whole control, so the combo can't change the policy.
        /// </summary>
        public bool Editable
        {
            set
            {
                Enabled = value;
            }
        }

        public Control TabObject
        {
            get { return this; }
        }

        public string TabName
        {
            get { return _tabName; }
        }

        #endregion

        #region LayoutAwareControlBase Members

        /// <summary>
        /// This method localizes the control. It gets the resource manager and calls
        /// the Localize(ResourceManager) method.
        /// </summary>
        public void Localize()
        {
            // The resource base name is the executing assembly's simple name plus ".Strings"; an
            // assembly named Foo, for example, gives "Foo.Strings".
            String stringsTypeName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + _STRINGS_SUFFIX;
            Localize(LocalizationUtils.OpenResource(stringsTypeName));

        }

        #region ILayoutAwareControl Members

        private System.Collections.Generic.Dictionary<PolicyPropertiesContextItems, object> _context;
        /// <summary>
        /// Each entry is read with the dictionary indexer, so a missing key throws
        /// KeyNotFoundException, while a value of the wrong type becomes null through "as".
        /// </summary>
        public System.Collections.Generic.Dictionary<PolicyPropertiesContextItems, object> Context
        {
            set
            {
                _context = value;

                _resourceManager =
                    _context[PolicyPropertiesContextItems.ResourceManager] as System.Resources.ResourceManager;
                _policyFormatter =
                    _context[PolicyPropertiesContextItems.UIPolicyFormatter] as Caltavex.Common.Policy.SecurityPolicyFormatter;
                _policyManager =
                    _context[PolicyPropertiesContextItems.PolicyManager] as Caltavex.Common.Policy.IPolicyManager;
                _dlpPolicy =
                    _context[PolicyPropertiesContextItems.DlpPolicy] as Caltavex.Common.Policy.DlpPolicy;
            }
        }

        /// <summary>
        /// Ignores the value; this control gets its policy only through Context.
        /// </summary>
        public Caltavex.Common.Policy.DlpPolicy Policy
        {
            set { }
        }

        /// <summary>
        /// Always allows saving, because nothing is held back for a separate save step.
        /// </summary>
        public bool BeforeSave()
        {
            return true;
        }

        public void Save()
        {
        }

        public void SaveCompleted()
        {
        }

        public void Activated()
        {
        }

        #endregion

        #region Ownerdrawing data

        /// <summary>
        /// Width = wider image + wider text + 16 + 10; for example, 16-pixel images and texts of 60
        /// and 85.4 pixels give 16 + 85 + 16 + 10 = 127, since Convert.ToInt32 rounds 85.4 to 85.
        /// The combo keeps its current height.
        /// </summary>
        private void _SetImgComboSize()
        {
            using (Graphics g = CreateGraphics())
            {
                int btnWidth = Math.Max(_doNotEncryptImg.Width, _encryptImg.Width);

                RectangleF doNotEncryptRec = ControlUtils.MeasureDisplayStringWidth(g, _doNotEncryptText, Font);
                RectangleF encryptRec = ControlUtils.MeasureDisplayStringWidth(g, _encryptText, this.Font);
                int textWidth = Convert.ToInt32(Math.Max(doNotEncryptRec.Width, encryptRec.Width));

                int w = btnWidth + textWidth + _IMG_COMBO_BTN_WIDTH + _EXTRA_COMBO_WIDTH;

                _controlLayout.SetMinimumSize(_imgComboHdeAction, new Size(w, _imgComboHdeAction.Height));
                _controlLayout.SetPreferredSize(_imgComboHdeAction, new Size(w, _imgComboHdeAction.Height));
                // The weight panel has a vertical weight of 1 in InitializeComponent, so with zero
                // sizes it takes all the leftover height.
                _controlLayout.SetMinimumSize(_weightPanel, new Size(0,0)); //to make sure there is always extra space below the combobox
                _controlLayout.SetPreferredSize(_weightPanel, new Size(0,0)); 
            }
        }

        /// <summary>
        /// Maps Allowed to index 0 and Encrypt to index 1, matching the order in which
        /// _LocalizeImgComboHdeAction adds the items. Any other action for internal storage throws
        /// InvalidOperationException.
        /// </summary>
        private void _LoadFromPolicy()
        {
            SecurityActions sa = 
                _policyFormatter.GetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.InternalStorage);
            
            if (SecurityActions.Allowed == sa)
            {
                _imgComboHdeAction.SelectedIndex = 0;
            }
            else if (SecurityActions.Encrypt == sa)
            {
                _imgComboHdeAction.SelectedIndex = 1;
            }
            else
            {
                throw new InvalidOperationException(
                    String.Format("Invalid SecurityActions {0} were provided in the policy formatter for internal storage group",sa.ToString()));
            }
        }

        /// <summary>
        /// Raises the event with EventArgs.Empty when at least one handler is attached.
        /// </summary>
        private void _OnFormatterChanged()
        {
            if (FormatterChanged != null)
            {
                FormatterChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Adds "do not encrypt" first so that it becomes item 0, the index that _LoadFromPolicy
        /// and the handler pair with Allowed; the return values of Images.Add link each item to its
        /// picture.
        /// </summary>
        private void _LocalizeImgComboHdeAction(System.Resources.ResourceManager resourceMgr)
        {
            System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
            _doNotEncryptImg = ControlUtils.GetImageFromResource(a, _ImageNameSpace, _IMG_PATH , _DO_NOT_ENCRYPT_IMG_NAME);
            _encryptImg = ControlUtils.GetImageFromResource(a, _ImageNameSpace, _IMG_PATH , _ENCRYPT_IMG_NAME);

            _encryptText = LocalizationUtils.GetString(resourceMgr,
                Strings.InternalDiskEncryptionControlComboTextEncrypt);
            _doNotEncryptText = LocalizationUtils.GetString(resourceMgr,
                Strings.InternalDiskEncryptionControlComboTextDontEncrypt);

            //fill imagelist
            int doNotEncryptImgIndex = _imgComboHdeAction.Images.Add(_doNotEncryptImg);
            int encryptImgIndex = _imgComboHdeAction.Images.Add(_encryptImg);

            //fill imagecombo
            ImageComboItem iItm = new ImageComboItem(_doNotEncryptText, doNotEncryptImgIndex);
            _imgComboHdeAction.Items.Add(iItm);

            iItm = new ImageComboItem(_encryptText, encryptImgIndex);
            _imgComboHdeAction.Items.Add(iItm);

            _imgComboHdeAction.EndToAddItems();
        }

        /// <summary>
        /// Does the reverse of _LoadFromPolicy: 0 writes Allowed and 1 writes Encrypt. Any other
        /// index, including -1 for no selection, throws before FormatterChanged is raised.
        /// </summary>
        private void _imgComboHdeAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            int idx = _imgComboHdeAction.SelectedIndex;

            if (0 == idx)
            {
                _policyFormatter.SetSecurityOfBuiltinStorageDeviceGroup(
                    BuiltinStorageDeviceGroups.InternalStorage, SecurityActions.Allowed);
            }
            else if (1 == idx)
            {
                _policyFormatter.SetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.InternalStorage,
                    SecurityActions.Encrypt);
            }
            else
            {
                throw new InvalidOperationException(
                    String.Format("Invalid index was selected {0}",idx));
            }

            _OnFormatterChanged();
        }

        #endregion

        /// <summary>
        /// Releases the designer container, which owns _controlLayout, along with the two images
        /// and the bold font; _Dispose skips any of these that are still null, such as the images
        /// when Localize never ran.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _Dispose(components);
                _Dispose(_doNotEncryptImg);
                _Dispose(_encryptImg);
                _Dispose(_captionFont);
            }

            base.Dispose(disposing);
        }

        private void _Dispose(IDisposable disposable)
        {
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

       
        #region IPolicyPropertyTab

        private System.Resources.ResourceManager _resourceManager;
        private Caltavex.Common.Policy.DlpPolicy _dlpPolicy;
        private Caltavex.Common.Policy.IPolicyManager _policyManager;
        private string _tabName;


        public event EventHandler SettingsChanged;


        /// <summary>
        /// Hides Control.MinimumSize with a read-only value that is recomputed from the grid-bag
        /// layout on every read.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility
          (System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public new Size MinimumSize
        {
            get
            {
                int x, y;
                Size s = _controlLayout.MinimumLayoutSize();
                x = s.Width;
                y = _controlLayout.MinimumLayoutSize().Height;
                return new Size(x, y);
            }
        }

        /// <summary>
        /// Hides Control.PreferredSize in the same way, using the layout's preferred size.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Browsable(true)]
        public new Size PreferredSize
        {
            get
            {
                int x, y;
                Size s = _controlLayout.PreferredLayoutSize();
                x = s.Width;
                y = _controlLayout.PreferredLayoutSize().Height;
                return new Size(x, y);
            }
        }

        private void _OnSettingsChanged()
        {
            if (SettingsChanged != null)
            {
                SettingsChanged(this, EventArgs.Empty);
            }
        }

        public bool IsForceAllowed
        {
            // A fixed false.
            get { return false; }
        }

        public string HelpTopic
        {
            get { return HelpTopics.PolicyWorld.EncryptorPolicy.EncryptionProperties; }
        }

        #endregion
        #endregion

        #region Designer generated code
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _lblHdeExplain;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _lblHdeAction;
        private System.Windows.Forms.ImageCombo _imgComboHdeAction;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel _lblHdeNote;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _weightPanel;
        private Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel _lblCaption;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code
        /// <summary>
        /// Grid layout: the caption (row 0), explanation (row 1) and note (row 3) each span both
        /// columns; row 2 holds the action label and the combo; row 4 holds the weight panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._controlLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._lblCaption = new Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel();
            this._lblHdeExplain = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._lblHdeAction = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._imgComboHdeAction = new System.Windows.Forms.ImageCombo();
            this._lblHdeNote = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this._weightPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._controlLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // _controlLayout
            // 
            this._controlLayout.ContainerControl = this;
            // 
            // _lblCaption
            // 
            this._lblCaption.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
            this._lblCaption.Caption = "_lblCaption";
            this._controlLayout.SetConstraints(this._lblCaption, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._lblCaption.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblCaption.ForeColor = System.Drawing.Color.White;
            this._lblCaption.IsMostLeftLabel = true;
            this._lblCaption.Location = new System.Drawing.Point(0, 0);
            this._lblCaption.ManualModeMinSize = new System.Drawing.Size(50, 20);
            this._lblCaption.ManualModePrefSize = new System.Drawing.Size(50, 20);
            this._controlLayout.SetMinimumSize(this._lblCaption, new System.Drawing.Size(50, 20));
            this._lblCaption.Name = "_lblCaption";
            this._lblCaption.NorthLineVisible = true;
            this._controlLayout.SetPreferredSize(this._lblCaption, new System.Drawing.Size(50, 20));
            this._lblCaption.Size = new System.Drawing.Size(464, 20);
            this._lblCaption.SouthLineVisible = true;
            this._lblCaption.TabIndex = 1;
            this._lblCaption.TabStop = false;
            this._lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _lblHdeExplain
            // 
            this._lblHdeExplain.AutoSize = true;
            this._controlLayout.SetConstraints(this._lblHdeExplain, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 10), 0, 0, false));
            this._lblHdeExplain.Location = new System.Drawing.Point(10, 30);
            this._controlLayout.SetMinimumSize(this._lblHdeExplain, new System.Drawing.Size(77, 13));
            this._lblHdeExplain.Name = "_lblHdeExplain";
            this._controlLayout.SetPreferredSize(this._lblHdeExplain, new System.Drawing.Size(77, 13));
            this._lblHdeExplain.Size = new System.Drawing.Size(77, 13);
            this._lblHdeExplain.TabIndex = 2;
            this._lblHdeExplain.Text = "_lblHdeExplain";
            // 
            // _lblHdeAction
            // 
            this._lblHdeAction.AutoSize = true;
            this._controlLayout.SetConstraints(this._lblHdeAction, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 10), 0, 0, false));
            this._lblHdeAction.Location = new System.Drawing.Point(10, 57);
            this._controlLayout.SetMinimumSize(this._lblHdeAction, new System.Drawing.Size(73, 13));
            this._lblHdeAction.Name = "_lblHdeAction";
            this._controlLayout.SetPreferredSize(this._lblHdeAction, new System.Drawing.Size(73, 13));
            this._lblHdeAction.Size = new System.Drawing.Size(73, 13);
            this._lblHdeAction.TabIndex = 3;
            this._lblHdeAction.Text = "_lblHdeAction";
            // 
            // _imgComboHdeAction
            // 
            this._imgComboHdeAction.BackColor = System.Drawing.Color.White;
            this._controlLayout.SetConstraints(this._imgComboHdeAction, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 10), 0, 0, false));
            this._imgComboHdeAction.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._imgComboHdeAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._imgComboHdeAction.Location = new System.Drawing.Point(88, 53);
            this._imgComboHdeAction.Name = "_imgComboHdeAction";
            this._imgComboHdeAction.Size = new System.Drawing.Size(119, 21);
            this._imgComboHdeAction.TabIndex = 0;
            // 
            // _lblHdeNote
            // 
            this._lblHdeNote.AutoSize = true;
            this._controlLayout.SetConstraints(this._lblHdeNote, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 10), 0, 0, false));
            this._lblHdeNote.Location = new System.Drawing.Point(10, 84);
            this._controlLayout.SetMinimumSize(this._lblHdeNote, new System.Drawing.Size(66, 13));
            this._lblHdeNote.Name = "_lblHdeNote";
            this._controlLayout.SetPreferredSize(this._lblHdeNote, new System.Drawing.Size(66, 13));
            this._lblHdeNote.Size = new System.Drawing.Size(66, 13);
            this._lblHdeNote.TabIndex = 4;
            this._lblHdeNote.Text = "_lblHdeNote";
            // 
            // _weightPanel
            // 
            this._controlLayout.SetConstraints(this._weightPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._weightPanel.Location = new System.Drawing.Point(0, 125);
            this._weightPanel.Name = "_weightPanel";
            this._weightPanel.PreferredSize = new System.Drawing.Size(100, 8);
            this._weightPanel.Size = new System.Drawing.Size(100, 8);
            this._weightPanel.TabIndex = 5;
            // 
            // InternalDiskEncryptionControl
            // 
            this.Controls.Add(this._weightPanel);
            this.Controls.Add(this._lblHdeNote);
            this.Controls.Add(this._imgComboHdeAction);
            this.Controls.Add(this._lblHdeAction);
            this.Controls.Add(this._lblHdeExplain);
            this.Controls.Add(this._lblCaption);
            this.Name = "InternalDiskEncryptionControl";
            this.Size = new System.Drawing.Size(464, 152);
            ((System.ComponentModel.ISupportInitialize)(this._controlLayout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion

    }
}
