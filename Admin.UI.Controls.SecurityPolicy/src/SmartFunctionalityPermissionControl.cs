/*
 * Provides a user control for choosing whether a feature is allowed or blocked, through a two-item
 * image combo box with localized labels and a link. The constructor builds the child controls and
 * then calls _Localize. _Localize fills the label texts from a resource set named after the
 * executing assembly and loads the combo with Allow at index 0 and Block at index 1, with Allow
 * selected. The combo and link handlers are attached only after that, so the initial selection
 * raises no SmartFuncPermissionsChanged. IsSmartFunctionalityAllowed maps true and false onto
 * those two indexes.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    public class SmartFunctionalityPermissionControl : UserControl
    {
        #region Nested classes

        // helper class to store resource names that will be used inside SmartFunctionalityPermissionControl.
        private abstract class Strings
        {
            /// <summary>
            /// These are lookup keys passed to LocalizationUtils.GetString, not the text that is
            /// displayed.
            /// </summary>
            internal const string Allow = "ALLOW";
            internal const string Block = "BLOCK";
            internal const string GroupBoxText = "DISK_ON_KEY_SMART_FUNCTIONALITY";
            internal const string DescLabelText = "GROUP_PERMISSIONS_LABEL";
            internal const string SmartFuncLabelText = "SMART_FUNCTIONALITY";
            internal const string ImplicationsLabelText = "DISK_ON_KEY_SMART_FUNCTIONALITY_NOTE";
            internal const string LinkLabelText = "WHAT_IS_SMART_FUNCTIONALITY";
        }

        #endregion

        #region Event Declaration

        /// <summary>
        /// Raised on each combo selection change and carries no value; subscribers read
        /// IsSmartFunctionalityAllowed to learn the new choice.
        /// </summary>
        public event EventHandler SmartFuncPermissionsChanged;
        public event LinkLabelLinkClickedEventHandler LinkClicked;

        #endregion

        #region C'tor
        
        public SmartFunctionalityPermissionControl()
        {
            InitializeComponent();
            _Localize();

            _imageComboPermisions.SelectedIndexChanged += OnSmartFuncPermissionsChanged;
            _linkLabel.LinkClicked += OnLinkClicked;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads true only when index 0 (Allow) is selected; index 1 or no selection (-1) reads
        /// false.
        /// </summary>
        public bool IsSmartFunctionalityAllowed
        {
            get
            {
                return _imageComboPermisions.SelectedIndex == 0;
            }

            set
            {
                _imageComboPermisions.SelectedIndex = value ? 0 : 1;
                return;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Re-raises the event with this control as sender and empty args, so subscribers never see
        /// the inner combo.
        /// </summary>
        protected virtual void OnSmartFuncPermissionsChanged(object sender, EventArgs e)
        {
            if (SmartFuncPermissionsChanged != null)
                SmartFuncPermissionsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Passes the original link args through, so handlers still get the clicked link and mouse
        /// button.
        /// </summary>
        protected virtual void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (LinkClicked != null)
                  LinkClicked(this, e);
        }

        /// <summary>
        /// The components container owns the GridBagLayout and ImageList created with it, so
        /// disposing it frees both.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// GetExecutingAssembly returns the assembly that holds this class. For an assembly named X
        /// the result is "X.Strings", so moving the class to another assembly changes where strings
        /// are looked up.
        /// </summary>
        private string _GetBaseName()
        {
            Assembly uiAssembly = Assembly.GetExecutingAssembly();
            return uiAssembly.GetName().Name + ".Strings";
        }

        private void _Localize()
        {
            // loads resources from the appropriate location.
            string baseName = _GetBaseName();
            System.Resources.ResourceManager resources = LocalizationUtils.OpenResource(baseName);

            _permissionsGroupBox.Text = LocalizationUtils.GetString(resources, Strings.GroupBoxText);
            _permissionsDescLabel.Text = LocalizationUtils.GetString(resources, Strings.DescLabelText);
            _smartFunctionalityLabel.Text = LocalizationUtils.GetString(resources, Strings.SmartFuncLabelText);
            _implicationsLabel.Text = LocalizationUtils.GetString(resources, Strings.ImplicationsLabelText);
            _linkLabel.Text = LocalizationUtils.GetString(resources, Strings.LinkLabelText);

            _LocalizeComboBox(resources);
            // Released only after _LocalizeComboBox, because the combo text comes from this same
            // manager.
            resources.ReleaseAllResources();
        }

        private void _LocalizeComboBox(System.Resources.ResourceManager resources)
        {
            // combobox actions.
            string allowActionStr = LocalizationUtils.GetString(resources, Strings.Allow);
            string blockActionStr = LocalizationUtils.GetString(resources, Strings.Block);

            // The second argument is the image index: Allow shows image 0 and Block shows image 1.
            ImageComboItem itemAllowCopy = new ImageComboItem(allowActionStr, 0);
            ImageComboItem itemBlockCopy = new ImageComboItem(blockActionStr, 1);

            // Copies the first two images of the list into the combo, so the list must hold at
            // least two images.
            foreach (Image comboImage in new[] { _comboxActionImageList.Images[0], _comboxActionImageList.Images[1] })
            {
                this._imageComboPermisions.Images.Add(comboImage);
            }

            // The order of adding defines the index mapping that IsSmartFunctionalityAllowed
            // relies on.
            this._imageComboPermisions.Items.Add(itemAllowCopy);
            this._imageComboPermisions.Items.Add(itemBlockCopy);

            _imageComboPermisions.SelectedIndex = 0;
            _imageComboPermisions.EndToAddItems();
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The grid places the description across row 0 (5 columns); the bullet, caption and combo
        /// in columns 0–2 of row 1; and the implications text (4 columns) and link in row 2. The
        /// placeholder texts set here are overwritten by _Localize.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmartFunctionalityPermissionControl));
            this._permissionsGroupBox = new System.Windows.Forms.GroupBox();
            this._linkLabel = new System.Windows.Forms.LinkLabel();
            this._implicationsLabel = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this._imageComboPermisions = new System.Windows.Forms.ImageCombo();
            this._smartFunctionalityLabel = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._bulletPictureBox = new System.Windows.Forms.PictureBox();
            this._permissionsDescLabel = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this._permissionsGroupBoxLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._comboxActionImageList = new System.Windows.Forms.ImageList(this.components);
            this._permissionsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._bulletPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._permissionsGroupBoxLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // _permissionsGroupBox
            // 
            this._permissionsGroupBox.Controls.Add(this._linkLabel);
            this._permissionsGroupBox.Controls.Add(this._implicationsLabel);
            this._permissionsGroupBox.Controls.Add(this._imageComboPermisions);
            this._permissionsGroupBox.Controls.Add(this._smartFunctionalityLabel);
            this._permissionsGroupBox.Controls.Add(this._bulletPictureBox);
            this._permissionsGroupBox.Controls.Add(this._permissionsDescLabel);
            this._permissionsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._permissionsGroupBox.Location = new System.Drawing.Point(0, 0);
            this._permissionsGroupBox.Name = "_permissionsGroupBox";
            this._permissionsGroupBox.Size = new System.Drawing.Size(536, 120);
            this._permissionsGroupBox.TabIndex = 0;
            this._permissionsGroupBox.TabStop = false;
            this._permissionsGroupBox.Text = "_permissionsGroupBox";
            // 
            // _linkLabel
            // 
            this._permissionsGroupBoxLayout.SetConstraints(this._linkLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._linkLabel.Location = new System.Drawing.Point(382, 83);
            this._permissionsGroupBoxLayout.SetMinimumSize(this._linkLabel, new System.Drawing.Size(144, 14));
            this._linkLabel.Name = "_linkLabel";
            this._permissionsGroupBoxLayout.SetPreferredSize(this._linkLabel, new System.Drawing.Size(144, 14));
            this._linkLabel.Size = new System.Drawing.Size(144, 14);
            this._linkLabel.TabIndex = 4;
            this._linkLabel.TabStop = true;
            this._linkLabel.Text = "What is smart functionality?";
            // 
            // _implicationsLabel
            // 
            this._permissionsGroupBoxLayout.SetConstraints(this._implicationsLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this._implicationsLabel.Location = new System.Drawing.Point(10, 83);
            this._permissionsGroupBoxLayout.SetMinimumSize(this._implicationsLabel, new System.Drawing.Size(367, 14));
            this._implicationsLabel.Name = "_implicationsLabel";
            this._permissionsGroupBoxLayout.SetPreferredSize(this._implicationsLabel, new System.Drawing.Size(367, 14));
            this._implicationsLabel.Size = new System.Drawing.Size(367, 14);
            this._implicationsLabel.TabIndex = 3;
            this._implicationsLabel.Text = "_implicationsLabel";
            // 
            // _imageComboPermisions
            // 
            this._permissionsGroupBoxLayout.SetConstraints(this._imageComboPermisions, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._imageComboPermisions.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._imageComboPermisions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._imageComboPermisions.Location = new System.Drawing.Point(169, 57);
            this._imageComboPermisions.Name = "_imageComboPermisions";
            this._imageComboPermisions.Size = new System.Drawing.Size(40, 21);
            this._imageComboPermisions.TabIndex = 2;
            // 
            // _smartFunctionalityLabel
            // 
            this._smartFunctionalityLabel.AutoSize = true;
            this._permissionsGroupBoxLayout.SetConstraints(this._smartFunctionalityLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 15, 5), 0, 0, false));
            this._smartFunctionalityLabel.Location = new System.Drawing.Point(31, 65);
            this._smartFunctionalityLabel.Name = "_smartFunctionalityLabel";
            this._smartFunctionalityLabel.Size = new System.Drawing.Size(123, 13);
            this._smartFunctionalityLabel.TabIndex = 1;
            this._smartFunctionalityLabel.Text = "_smartFunctionalityLabel";
            // 
            // _bulletPictureBox
            // 
            this._permissionsGroupBoxLayout.SetConstraints(this._bulletPictureBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._bulletPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("_bulletPictureBox.Image")));
            this._bulletPictureBox.Location = new System.Drawing.Point(10, 62);
            this._bulletPictureBox.Name = "_bulletPictureBox";
            this._bulletPictureBox.Size = new System.Drawing.Size(16, 16);
            this._bulletPictureBox.TabIndex = 1;
            this._bulletPictureBox.TabStop = false;
            // 
            // _permissionsDescLabel
            // 
            this._permissionsGroupBoxLayout.SetConstraints(this._permissionsDescLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 5, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._permissionsDescLabel.Location = new System.Drawing.Point(10, 33);
            this._permissionsGroupBoxLayout.SetMinimumSize(this._permissionsDescLabel, new System.Drawing.Size(516, 14));
            this._permissionsDescLabel.Name = "_permissionsDescLabel";
            this._permissionsGroupBoxLayout.SetPreferredSize(this._permissionsDescLabel, new System.Drawing.Size(516, 14));
            this._permissionsDescLabel.Size = new System.Drawing.Size(516, 14);
            this._permissionsDescLabel.TabIndex = 0;
            this._permissionsDescLabel.Text = "_permissionsDescLabel";
            // 
            // _permissionsGroupBoxLayout
            // 
            this._permissionsGroupBoxLayout.BottomMargin = 10;
            this._permissionsGroupBoxLayout.ContainerControl = this._permissionsGroupBox;
            this._permissionsGroupBoxLayout.HorzFarMargin = 10;
            this._permissionsGroupBoxLayout.HorzNearMargin = 10;
            this._permissionsGroupBoxLayout.TopMargin = 20;
            // 
            // _comboxActionImageList
            // 
            this._comboxActionImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_comboxActionImageList.ImageStream")));
            this._comboxActionImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._comboxActionImageList.Images.SetKeyName(0, "");
            this._comboxActionImageList.Images.SetKeyName(1, "");
            // 
            // SmartFunctionalityPermissionControl
            // 
            this.Controls.Add(this._permissionsGroupBox);
            this.Name = "SmartFunctionalityPermissionControl";
            this.Size = new System.Drawing.Size(536, 120);
            this._permissionsGroupBox.ResumeLayout(false);
            this._permissionsGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._bulletPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._permissionsGroupBoxLayout)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Fields

        private System.Windows.Forms.GroupBox _permissionsGroupBox;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _permissionsGroupBoxLayout;
        private AutoSizeLabel _permissionsDescLabel;
        private System.Windows.Forms.PictureBox _bulletPictureBox;
        private LayoutLabel _smartFunctionalityLabel;
        private System.Windows.Forms.ImageCombo _imageComboPermisions;
        private AutoSizeLabel _implicationsLabel;
        private System.Windows.Forms.LinkLabel _linkLabel;
        private System.Windows.Forms.ImageList _comboxActionImageList;
        private System.ComponentModel.IContainer components;

        #endregion
    }
}
