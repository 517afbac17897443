/*
 * Shows a confirmation dialog for publishing a security policy, with a domain tree section, a
 * read-only shared-folder path section, or both, as chosen by the PolicyPublishOptions passed to
 * the constructor. The constructor builds the controls and then localizes every visible text
 * through a ResourceManager over the executing assembly's ".Strings" resources. It then hides the
 * group box that is not needed and fits the center panel to the one that remains. Selecting a tree
 * node stores that node's Name, which callers read through SelectedDomain. OK and Cancel carry
 * DialogResult.OK and DialogResult.Cancel and are bound as the form's accept and cancel buttons,
 * so Enter and Escape close the dialog with those results.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Resources;

using Syncfusion.Windows.Forms.Tools;

using Caltavex.UI.Common;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.XP;
using Caltavex.Protector.Admin.UI.Controls.Domain;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    public class ConfirmPublishForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Chooses which publish targets the dialog shows: GPO keeps only the domain tree group
        /// box, REG only the shared-folder group box.
        /// </summary>
        public enum PolicyPublishOptions
        {
            /// <summary>
            /// GOP_REG asks for both targets, the domain and the registry files.
            /// </summary>
            GPO,
            REG,
            GOP_REG
        }

        #region Private Members

        private const string ORGANIZATION_NAME = "Organization";
        private const int DOMAIN_IMAGE_INDEX = 0;

        private LayoutGroupBox _groupBox_GPO;
        private LayoutGroupBox _groupBox_REG;
        private LayoutXPButton _buttonCancel;
        private LayoutPanel _buttomPanel;
        private LayoutPanel _topPanel;
        private LayoutPanel _centerPanel;
        private BorderLayout _borderLayout_Form;
        /// <summary>
        /// Domain tree inside the GPO group box; its AfterSelect event is the only place
        /// _selectedDomainLdap is assigned.
        /// </summary>
        private DomainTree _tree;
        private GridBagLayout GBL_topPanel;
        private GridBagLayout GBL_bottomPanel;
        private GridBagLayout GBL_centerPanel;
        private GridBagLayout GBL_groupBox_REG;
        private GridBagLayout GBL_groupBox_GPO;
        private XpTextBox _textBox_REG_path;
        private LayoutLabel _label_GPO;
        private LayoutLabel _label_REG;
        private LayoutLabel _labelTopPanel;
        private LayoutLabel _labelButtomPanel;
        private LayoutXPButton _buttonOK;
        private ImageList _nodesImageList;

        /// <summary>
        /// Created in _SetLocalizedText and also handed to the tree, so the tree's texts come from
        /// the same resource set.
        /// </summary>
        private ResourceManager _resourceManager;

        // Domain selected to publish to:
        private string _selectedDomainLdap;
        private ArrayList _domains;
        /// <summary>
        /// Set from the constructor argument, where it decides which group box stays visible.
        /// </summary>
        private PolicyPublishOptions _options;

        #endregion

        #region Public Methods

        /// <summary>
        /// With GPO or GOP_REG, domains must not be null, because the ArrayList constructor throws
        /// on a null collection.
        /// </summary>
        public ConfirmPublishForm(string[] domains, PolicyPublishOptions options)
        {
            // Must run first, because every control and the node image list used below are created
            // here.
            InitializeComponent();
            // Set company icon
            this.Icon = ControlUtils.CompanyIcon;
            // Reduce flickering while resizing
            ControlUtils.ReduceFlickering(this);
            _SetLocalizedText(System.Reflection.Assembly.GetExecutingAssembly());
            // Replaces the designer image with entry DOMAIN_IMAGE_INDEX of the node image list.
            // That index must exist in the stream loaded by InitializeComponent.
            _pictureBoxTopPanel.Image = _nodesImageList.Images[DOMAIN_IMAGE_INDEX];
            // Lets the grid layout decide the description label's size, so a long localized text
            // stays inside its cell.
            _labelTopPanel.AutoSize = false;

            _options = options;
            // For a single target the other group box is hidden, and the center panel's minimum,
            // preferred and actual sizes are set to the visible box's size. The border layout then
            // gives the center only that height: with GPO it becomes 420x176 instead of the
            // designer's 420x259.
            switch (_options)
            {
                case PolicyPublishOptions.GPO:
                    _groupBox_REG.Visible = false;
                    _centerPanel.MinimumSize = (_groupBox_GPO.Size);
                    _centerPanel.PreferredSize = _groupBox_GPO.Size;
                    _centerPanel.Size = _groupBox_GPO.Size;
                    break;
                case PolicyPublishOptions.REG:
                    _groupBox_GPO.Visible = false;
                    _centerPanel.MinimumSize = (_groupBox_REG.Size);
                    _centerPanel.PreferredSize = _groupBox_REG.Size;
                    _centerPanel.Size = _groupBox_REG.Size;
                    break;
                case PolicyPublishOptions.GOP_REG:
                    // Both group boxes stay visible and the center panel keeps its designer size.
                    break;
            }

            // The domain list is copied only when publishing to a domain is possible. For REG,
            // _domains stays null, so any code reading it must allow for null.
            if (options != PolicyPublishOptions.REG)
            {
                _domains = new ArrayList(domains);
            }
            // Runs after _SetLocalizedText has already called _tree.Localize earlier in this
            // constructor.
            _tree.Init();
        }

        // For "Active Directory" explorer
        private void _tree_AfterSelect(object sender, EventArgs e)
        {
            // Check if no Domain was selected:
            if (_tree.SelectedNode != null)
            {
                // Callers get the node's Name, not its displayed Text.
                _selectedDomainLdap = _tree.SelectedNode.Name;
            }
            else
            {
                _selectedDomainLdap = "";
            }
        }



        /// <summary>
        /// Null until the tree raises AfterSelect. After that it holds the selected node's Name, or
        /// an empty string once the selection is cleared.
        /// </summary>
        public string SelectedDomain
        {
            get
            {
                return _selectedDomainLdap;
            }
        }
        #endregion

        // Localization (for all controls):
        private void _SetLocalizedText(Assembly resourceAssembly)
        {
			// The base name is the executing assembly's simple name plus ".Strings", looked up in
			// resourceAssembly; the constructor passes the executing assembly, so both refer to
			// the same assembly.
			_resourceManager = new ResourceManager(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings",
				resourceAssembly);
			_buttonOK.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(_resourceManager, "OK");
			_buttonCancel.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(_resourceManager, "CANCEL");
			// This must run after the button texts are set, because the common width is measured
			// from the localized strings.
			_SetButtonsWidth();
			Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(_resourceManager, "ConfirmPolicyPublish");
			_labelTopPanel.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(_resourceManager, "ConfirmPublishPolicyDescription");
			_groupBox_GPO.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(_resourceManager, "AD_GPO");
			_label_GPO.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(_resourceManager, "PublishToDomain");
			_groupBox_REG.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(_resourceManager, "REG_Files");
			_label_REG.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(_resourceManager, "PublishToREG");
			_labelButtomPanel.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(_resourceManager, "PublishValidation");
			// Passes the same ResourceManager to the tree so it can localize its own texts.
			_tree.Localize(_resourceManager);
		}
        // Equalize the width of all Buttons
        private void _SetButtonsWidth()
        {
            // Get the maximal size for all buttons:
            int maxWidth = LayoutXPButton.SetStringsWidthToMax(Handle,
               new string[] { _buttonOK.Text, _buttonCancel.Text }, Font);

            // Set all Buttons to the same width
            LayoutXPButton[] buttons = { _buttonCancel, _buttonOK };
            // OK and Cancel get the same width, the one returned for their two texts. With a 72
            // and a 50 pixel caption, for example, both come out at the larger value.
            foreach (LayoutXPButton button in buttons)
            {
                // AutoSize is turned off first so the fixed width is not overridden by the
                // button's own text size.
                button.AutoSize = false;
                button.Width = maxWidth;
            }
        }

        #region Private Methods

        // Open the localization resources:
        private void _SetLocalizedText()
        {
			// Only opens the string resources. The control texts are assigned by the overload that
			// takes an assembly.
			_resourceManager =
               Caltavex.Utils.Resources.LocalizationUtils.OpenResource(
               System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
		}

        // Cancel button:
        private void _Cancel_Click(object sender, EventArgs e)
        {
        }
		#endregion
		/// <summary>
		/// Disposing the designer container also disposes the grid bag layouts, the border layout
		/// and the image list, which were created with it as their container; child controls are
		/// disposed by base.Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Designer
		/// <summary>
		/// Builds three panels placed by the border layout. The top panel holds the icon and
		/// description. The center panel stacks the GPO and REG group boxes in grid rows 0 and 1.
		/// The bottom panel has the question in row 0 and OK and Cancel in row 1, columns 1 and 2.
		/// Layout stays suspended until all constraints are set.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmPublishForm));
			this._buttomPanel = new LayoutPanel();
			this._buttonCancel = new LayoutXPButton();
			this._buttonOK = new LayoutXPButton();
			this._labelButtomPanel = new LayoutLabel();
			this._topPanel = new LayoutPanel();
			this._labelTopPanel = new LayoutLabel();
			this._pictureBoxTopPanel = new System.Windows.Forms.PictureBox();
			this.GBL_topPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._groupBox_GPO = new LayoutGroupBox();
			this._tree = new Caltavex.Protector.Admin.UI.Controls.Domain.DomainTree();
			this._label_GPO = new LayoutLabel();
			this._groupBox_REG = new LayoutGroupBox();
			this._textBox_REG_path = new Caltavex.UI.Common.Controls.XP.XpTextBox();
			this._label_REG = new LayoutLabel();
			this.GBL_bottomPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._centerPanel = new LayoutPanel();
			this.GBL_centerPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._borderLayout_Form = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this.GBL_groupBox_REG = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.GBL_groupBox_GPO = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._nodesImageList = new System.Windows.Forms.ImageList(this.components);
			this._buttomPanel.SuspendLayout();
			this._topPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxTopPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_topPanel)).BeginInit();
			this._groupBox_GPO.SuspendLayout();
			this._groupBox_REG.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.GBL_bottomPanel)).BeginInit();
			this._centerPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.GBL_centerPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._borderLayout_Form)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_groupBox_REG)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_groupBox_GPO)).BeginInit();
			this.SuspendLayout();
			// 
			// _buttomPanel
			// 
			this._buttomPanel.Controls.Add(this._buttonCancel);
			this._buttomPanel.Controls.Add(this._buttonOK);
			this._buttomPanel.Controls.Add(this._labelButtomPanel);
			this._buttomPanel.Location = new System.Drawing.Point(10, 315);
			this._buttomPanel.Name = "_buttomPanel";
			this._borderLayout_Form.SetPosition(this._buttomPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this._buttomPanel.PreferredSize = new System.Drawing.Size(420, 48);
			this._buttomPanel.Size = new System.Drawing.Size(420, 48);
			this._buttomPanel.TabIndex = 2;
			// 
			// GBL_bottomPanel.SetConstraints(_buttonCancel,
			// 
			this.GBL_bottomPanel.SetConstraints(this._buttonCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 5), 0, 0, false));
			this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonCancel.HGap = 15;
			this._buttonCancel.Location = new System.Drawing.Point(343, 19);
			this._buttonCancel.Name = "_buttonCancel";
			this._buttonCancel.Size = new System.Drawing.Size(72, 23);
			this._buttonCancel.TabIndex = 1;
			this._buttonCancel.Text = "Cancel";
			this._buttonCancel.UIStyle = Xceed.UI.UIStyle.Office2003;
			this._buttonCancel.Click += new System.EventHandler(this._Cancel_Click);
			// 
			// GBL_bottomPanel.SetConstraints(_buttonOK,
			// 
			this.GBL_bottomPanel.SetConstraints(this._buttonOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._buttonOK.HGap = 15;
			this._buttonOK.Location = new System.Drawing.Point(288, 19);
			this._buttonOK.Name = "_buttonOK";
			this._buttonOK.Size = new System.Drawing.Size(50, 23);
			this._buttonOK.TabIndex = 2;
			this._buttonOK.Text = "OK";
			this._buttonOK.UIStyle = Xceed.UI.UIStyle.Office2003;
			// 
			// _labelButtomPanel
			// 
			this._labelButtomPanel.AutoSize = true;
			// 
			// GBL_bottomPanel.SetConstraints(_labelButtomPanel,
			// 
			this.GBL_bottomPanel.SetConstraints(this._labelButtomPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 0, 0), 0, 0, false));
			this._labelButtomPanel.Location = new System.Drawing.Point(10, 6);
			this._labelButtomPanel.Name = "_labelButtomPanel";
			this._labelButtomPanel.Size = new System.Drawing.Size(238, 13);
			this._labelButtomPanel.TabIndex = 0;
			this._labelButtomPanel.Text = "Are you sure you want to publish this policy now?";
			// 
			// _topPanel
			// 
			this._topPanel.Controls.Add(this._labelTopPanel);
			this._topPanel.Controls.Add(this._pictureBoxTopPanel);
			this._topPanel.Location = new System.Drawing.Point(10, 10);
			this._topPanel.Name = "_topPanel";
			this._borderLayout_Form.SetPosition(this._topPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
			this._topPanel.PreferredSize = new System.Drawing.Size(420, 46);
			this._topPanel.Size = new System.Drawing.Size(420, 46);
			this._topPanel.TabIndex = 0;
			// 
			// _labelTopPanel
			// 
			this._labelTopPanel.AutoSize = true;
			// 
			// GBL_topPanel.SetConstraints(_labelTopPanel,
			// 
			this.GBL_topPanel.SetConstraints(this._labelTopPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
			this._labelTopPanel.Location = new System.Drawing.Point(29, 0);
			this.GBL_topPanel.SetMinimumSize(this._labelTopPanel, new System.Drawing.Size(277, 13));
			this._labelTopPanel.Name = "_labelTopPanel";
			this.GBL_topPanel.SetPreferredSize(this._labelTopPanel, new System.Drawing.Size(277, 13));
			this._labelTopPanel.Size = new System.Drawing.Size(277, 13);
			this._labelTopPanel.TabIndex = 0;
			this._labelTopPanel.Text = "Publishing a policy will permanently change its settings, ...";
			// 
			// GBL_topPanel.SetConstraints(_pictureBoxTopPanel,
			// 
			this.GBL_topPanel.SetConstraints(this._pictureBoxTopPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._pictureBoxTopPanel.Image = ((System.Drawing.Image)(resources.GetObject("_pictureBoxTopPanel.Image")));
			this._pictureBoxTopPanel.Location = new System.Drawing.Point(0, 0);
			this._pictureBoxTopPanel.Name = "_pictureBoxTopPanel";
			this._pictureBoxTopPanel.Size = new System.Drawing.Size(24, 24);
			this._pictureBoxTopPanel.TabIndex = 0;
			this._pictureBoxTopPanel.TabStop = false;
			this.GBL_topPanel.ContainerControl = this._topPanel;
			// 
			// _groupBox_GPO
			// 
			// 
			// GBL_centerPanel.SetConstraints(_groupBox_GPO,
			// 
			this.GBL_centerPanel.SetConstraints(this._groupBox_GPO, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 10), 0, 0, false));
			this._groupBox_GPO.Controls.Add(this._tree);
			this._groupBox_GPO.Controls.Add(this._label_GPO);
			this._groupBox_GPO.Location = new System.Drawing.Point(0, 2);
			this.GBL_centerPanel.SetMinimumSize(this._groupBox_GPO, new System.Drawing.Size(420, 176));
			this._groupBox_GPO.Name = "_groupBox_GPO";
			this.GBL_centerPanel.SetPreferredSize(this._groupBox_GPO, new System.Drawing.Size(420, 176));
			this._groupBox_GPO.PreferredSize = new System.Drawing.Size(420, 176);
			this._groupBox_GPO.Size = new System.Drawing.Size(420, 176);
			this._groupBox_GPO.TabIndex = 1;
			this._groupBox_GPO.TabStop = false;
			this._groupBox_GPO.Text = "Active Directory (GPO)";
			// 
			// GBL_groupBox_GPO.SetConstraints(_tree,
			// 
			this.GBL_groupBox_GPO.SetConstraints(this._tree, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 15, 0), 0, 0, false));
			this._tree.Location = new System.Drawing.Point(10, 43);
			this.GBL_groupBox_GPO.SetMinimumSize(this._tree, new System.Drawing.Size(452, 112));
			this._tree.Name = "_tree";
			this.GBL_groupBox_GPO.SetPreferredSize(this._tree, new System.Drawing.Size(452, 112));
			this._tree.Size = new System.Drawing.Size(395, 112);
			this._tree.TabIndex = 1;
			this._tree.AfterSelect += new System.EventHandler(this._tree_AfterSelect);
			// 
			// _label_GPO
			// 
			this._label_GPO.AutoSize = true;
			// 
			// GBL_groupBox_GPO.SetConstraints(_label_GPO,
			// 
			this.GBL_groupBox_GPO.SetConstraints(this._label_GPO, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 0, 5), 0, 0, false));
			this._label_GPO.Location = new System.Drawing.Point(10, 25);
			this.GBL_groupBox_GPO.SetMinimumSize(this._label_GPO, new System.Drawing.Size(229, 13));
			this._label_GPO.Name = "_label_GPO";
			this.GBL_groupBox_GPO.SetPreferredSize(this._label_GPO, new System.Drawing.Size(229, 13));
			this._label_GPO.Size = new System.Drawing.Size(229, 13);
			this._label_GPO.TabIndex = 0;
			this._label_GPO.Text = "Policy will be published to the following domain:";
			// 
			// _groupBox_REG
			// 
			// 
			// GBL_centerPanel.SetConstraints(_groupBox_REG,
			// 
			this.GBL_centerPanel.SetConstraints(this._groupBox_REG, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this._groupBox_REG.Controls.Add(this._textBox_REG_path);
			this._groupBox_REG.Controls.Add(this._label_REG);
			this._groupBox_REG.Location = new System.Drawing.Point(0, 188);
			this.GBL_centerPanel.SetMinimumSize(this._groupBox_REG, new System.Drawing.Size(420, 69));
			this._groupBox_REG.Name = "_groupBox_REG";
			this.GBL_centerPanel.SetPreferredSize(this._groupBox_REG, new System.Drawing.Size(420, 69));
			this._groupBox_REG.PreferredSize = new System.Drawing.Size(420, 69);
			this._groupBox_REG.Size = new System.Drawing.Size(420, 69);
			this._groupBox_REG.TabIndex = 2;
			this._groupBox_REG.TabStop = false;
			this._groupBox_REG.Text = "Shared Folder (REG files)";
			// 
			// GBL_groupBox_REG.SetConstraints(_textBox_REG_path,
			// 
			this.GBL_groupBox_REG.SetConstraints(this._textBox_REG_path, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 15, 0), 0, 0, false));
			this._textBox_REG_path.Location = new System.Drawing.Point(10, 41);
			this.GBL_groupBox_REG.SetMinimumSize(this._textBox_REG_path, new System.Drawing.Size(100, 20));
			this._textBox_REG_path.Name = "_textBox_REG_path";
			this.GBL_groupBox_REG.SetPreferredSize(this._textBox_REG_path, new System.Drawing.Size(100, 20));
			this._textBox_REG_path.ReadOnly = true;
			this._textBox_REG_path.Size = new System.Drawing.Size(395, 20);
			this._textBox_REG_path.TabIndex = 1;
			// 
			// _label_REG
			// 
			this._label_REG.AutoSize = true;
			// 
			// GBL_groupBox_REG.SetConstraints(_label_REG,
			// 
			this.GBL_groupBox_REG.SetConstraints(this._label_REG, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 0, 5), 0, 0, false));
			this._label_REG.Location = new System.Drawing.Point(10, 18);
			this.GBL_groupBox_REG.SetMinimumSize(this._label_REG, new System.Drawing.Size(262, 13));
			this._label_REG.Name = "_label_REG";
			this.GBL_groupBox_REG.SetPreferredSize(this._label_REG, new System.Drawing.Size(262, 13));
			this._label_REG.Size = new System.Drawing.Size(262, 13);
			this._label_REG.TabIndex = 0;
			this._label_REG.Text = "Policy will be publiushed to the following shared folder:";
			// 
			// GBL_bottomPanel
			// 
			this.GBL_bottomPanel.ContainerControl = this._buttomPanel;
			// 
			// _centerPanel
			// 
			this._centerPanel.Controls.Add(this._groupBox_GPO);
			this._centerPanel.Controls.Add(this._groupBox_REG);
			this._centerPanel.Location = new System.Drawing.Point(10, 56);
			this._centerPanel.Name = "_centerPanel";
			this._borderLayout_Form.SetPosition(this._centerPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this._centerPanel.PreferredSize = new System.Drawing.Size(420, 259);
			this._centerPanel.Size = new System.Drawing.Size(420, 259);
			this._centerPanel.TabIndex = 1;
			// 
			// GBL_centerPanel
			// 
			this.GBL_centerPanel.ContainerControl = this._centerPanel;
			// 
			// _borderLayout_Form
			// 
			this._borderLayout_Form.BottomMargin = 10;
			this._borderLayout_Form.ContainerControl = this;
			this._borderLayout_Form.HGap = 0;
			this._borderLayout_Form.HorzFarMargin = 10;
			this._borderLayout_Form.HorzNearMargin = 10;
			this._borderLayout_Form.TopMargin = 10;
			this._borderLayout_Form.VGap = 0;
			// 
			// GBL_groupBox_REG
			// 
			this.GBL_groupBox_REG.ContainerControl = this._groupBox_REG;
			// 
			// GBL_groupBox_GPO
			// 
			this.GBL_groupBox_GPO.ContainerControl = this._groupBox_GPO;
			// 
			// _nodesImageList
			// 
			this._nodesImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_nodesImageList.ImageStream")));
			this._nodesImageList.TransparentColor = System.Drawing.Color.Transparent;
			this._nodesImageList.Images.SetKeyName(0, "");
			// 
			// ConfirmPublishForm
			// 
			this.AcceptButton = this._buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this._buttonCancel;
			this.ClientSize = new System.Drawing.Size(440, 373);
			this.Controls.Add(this._centerPanel);
			this.Controls.Add(this._topPanel);
			this.Controls.Add(this._buttomPanel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(448, 400);
			this.Name = "ConfirmPublishForm";
			this.Text = "ConfirmPublishForm";
			this._buttomPanel.ResumeLayout(false);
			this._buttomPanel.PerformLayout();
			this._topPanel.ResumeLayout(false);
			this._topPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxTopPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_topPanel)).EndInit();
			this._groupBox_GPO.ResumeLayout(false);
			this._groupBox_GPO.PerformLayout();
			this._groupBox_REG.ResumeLayout(false);
			this._groupBox_REG.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.GBL_bottomPanel)).EndInit();
			this._centerPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.GBL_centerPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._borderLayout_Form)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_groupBox_REG)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_groupBox_GPO)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		private System.Windows.Forms.PictureBox _pictureBoxTopPanel;
		/// <summary>
		/// Owns the non-control components created in InitializeComponent and is disposed in
		/// Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
	}
}
