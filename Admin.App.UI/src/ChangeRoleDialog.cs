/*
 * Shows a modal dialog for picking one name from a caller-supplied list of role names. The
 * constructor stores the names, opens the string resources and builds the controls, and then Init
 * sets the localized texts, gives both buttons the same width, fills the combo box and selects its
 * first entry. The OK click copies the combo selection into selectedRoleName_, which SelectedRole
 * returns. Cancel leaves that field as it was, which is the first role unless an earlier OK
 * changed it. The labels follow the form's back color.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.XP;

namespace Caltavex.Protector.Admin.App.UI
{
    /// <summary>
    /// Modal role picker. After it closes, the caller reads SelectedRole.
    /// </summary>
    public class ChangeRoleDialog : Form
    {
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
        private Xceed.Editors.WinButton dropDownButton1;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnOK;
        private Panel panel1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Opened in the constructor and read only by Init, which looks up every visible text
        /// through it.
        /// </summary>
        private ResourceManager resourceManager_;
        private XpComboBox cmbRoleNames;
        /// <summary>
        /// Held by reference and read once, by Init. Changing the array afterwards does not change
        /// the combo items.
        /// </summary>
        private String[] roleNames_;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblDescription;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblRoleName;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCancel;
        /// <summary>
        /// Written only by Init and btnOK_Click. The SelectedRole getter returns it.
        /// </summary>
        private string selectedRoleName_ = String.Empty;

        /// <summary>
        /// roleNames must be non-null and hold at least one name. Init enumerates it and selects
        /// index 0. InitializeComponent must run before Init, because Init uses the controls it
        /// creates.
        /// </summary>
        public ChangeRoleDialog(String[] roleNames)
        {
            roleNames_ = roleNames;
            // Must be opened before Init runs, or the text lookups in Init would have no resource
            // manager.
            resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// The getter returns the name captured on OK, or the first role before that. The setter
        /// only preselects the combo item. A value not in the list is ignored.
        /// </summary>
        public string SelectedRole
        {
            get
            {
                return selectedRoleName_;
            }
            set
            {
                // Items holds the strings from roleNames_, so Contains matches by string equality
                // and the case must match. For example, "Admin" is found only if that exact string
                // was in the array.
                if (value != null && cmbRoleNames.Items.Contains(value))
                {
                    cmbRoleNames.SelectedItem = value;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components owns the grid bag layout created with it, so disposing components
                // also releases the layout.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.lblDescription = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.cmbRoleNames = new Caltavex.UI.Common.Controls.XP.XpComboBox();
            this.btnOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblRoleName = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.btnCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.dropDownButton1 = new Xceed.Editors.WinButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout
            // 
            this.gridBagLayout.BottomMargin = 5;
            this.gridBagLayout.ContainerControl = this;
            this.gridBagLayout.HorzFarMargin = 15;
            this.gridBagLayout.HorzNearMargin = 15;
            this.gridBagLayout.TopMargin = 5;
            // 
            // lblDescription
            // 
            this.lblDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridBagLayout.SetConstraints(this.lblDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
            this.lblDescription.Location = new System.Drawing.Point(15, 19);
            this.gridBagLayout.SetMinimumSize(this.lblDescription, new System.Drawing.Size(340, 14));
            this.lblDescription.Name = "lblDescription";
            this.gridBagLayout.SetPreferredSize(this.lblDescription, new System.Drawing.Size(340, 14));
            this.lblDescription.Size = new System.Drawing.Size(340, 14);
            this.lblDescription.TabIndex = 0;
            // 
            // cmbRoleNames
            // 
            this.gridBagLayout.SetConstraints(this.cmbRoleNames, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.cmbRoleNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRoleNames.Location = new System.Drawing.Point(89, 48);
            this.gridBagLayout.SetMinimumSize(this.cmbRoleNames, new System.Drawing.Size(244, 20));
            this.cmbRoleNames.Name = "cmbRoleNames";
            this.gridBagLayout.SetPreferredSize(this.cmbRoleNames, new System.Drawing.Size(244, 20));
            this.cmbRoleNames.Size = new System.Drawing.Size(266, 21);
            this.cmbRoleNames.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.btnOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.HGap = 15;
            this.btnOK.Location = new System.Drawing.Point(194, 78);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(68, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "btnOK";
            this.btnOK.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panel1
            // 
            this.gridBagLayout.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(84, 80);
            this.gridBagLayout.SetMinimumSize(this.panel1, new System.Drawing.Size(33, 8));
            this.panel1.Name = "panel1";
            this.gridBagLayout.SetPreferredSize(this.panel1, new System.Drawing.Size(33, 8));
            this.panel1.Size = new System.Drawing.Size(110, 8);
            this.panel1.TabIndex = 5;
            // 
            // lblRoleName
            // 
            this.lblRoleName.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.lblRoleName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblRoleName.Location = new System.Drawing.Point(15, 50);
            this.gridBagLayout.SetMinimumSize(this.lblRoleName, new System.Drawing.Size(69, 16));
            this.lblRoleName.Name = "lblRoleName";
            this.gridBagLayout.SetPreferredSize(this.lblRoleName, new System.Drawing.Size(69, 16));
            this.lblRoleName.Size = new System.Drawing.Size(69, 16);
            this.lblRoleName.TabIndex = 6;
            this.lblRoleName.Text = "lblRoleName";
            this.lblRoleName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 10, 0, 0), 0, 0, false));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.HGap = 15;
            this.btnCancel.Location = new System.Drawing.Point(267, 78);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "btnCancel";
            this.btnCancel.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.XPControl, Xceed.Editors.ButtonImageType.DropDownList);
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(225, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(17, 18);
            this.dropDownButton1.TabIndex = 1;
            // 
            // ChangeRoleDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(370, 120);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblRoleName);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cmbRoleNames);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(370, 150);
            this.Name = "ChangeRoleDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ChangeRoleDialog";
            this.Load += new System.EventHandler(this.ChooseRoleDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void Init()
        {
            this.Text = LocalizationUtils.GetString(resourceManager_, Strings.ChooseRoleDialog_Title);
            this.lblRoleName.Text = LocalizationUtils.GetString(resourceManager_, Strings.ChooseRoleDialog_lblRoleName);
            this.btnOK.Text = LocalizationUtils.GetString(resourceManager_, Strings.ChooseRoleDialog_btnOK);
            this.btnCancel.Text = LocalizationUtils.GetString(resourceManager_, Strings.ChooseRoleDialog_btnCancel);

            // Set the same width for OK and Cancel...
            int width = Math.Max(this.btnOK.Width, this.btnCancel.Width);
            // AutoSize is turned off first so that the fixed width assigned next is kept rather
            // than recomputed from the text. For example, widths of 68 and 88 pixels make both
            // buttons 88 wide.
            this.btnOK.AutoSize = false;
            this.btnCancel.AutoSize = false;
            this.btnOK.Width = width;
            this.btnCancel.Width = width;

            // Init description label.
            lblDescription.Text = LocalizationUtils.GetString(resourceManager_,
                Strings.ChangeRoleDialog_lblDescription);

            // Filling roles list
            foreach (String roleName in roleNames_)
            {
                // Each name is added as a string, so SelectedItem.ToString() returns the name
                // itself. A name that appears twice in the array is added twice.
                this.cmbRoleNames.Items.Add(roleName);
            }

            // Throws on an empty list. This also gives SelectedRole a value before the user acts.
            this.cmbRoleNames.SelectedIndex = 0;
            selectedRoleName_ = this.cmbRoleNames.SelectedItem.ToString();

            // Set last, after the texts, sizes and items are in place.
            Icon = ControlUtils.CompanyIcon;
        }


        /// <summary>
        /// Keeps the labels' background matching the form's.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            this.lblDescription.BackColor = this.BackColor;
            this.lblRoleName.BackColor = this.BackColor;
        }

        private void ChooseRoleDialog_Load(object sender, EventArgs e)
        {
            // Applied on Load, after Init has set the texts and button widths.
            Font = LocalizationUtils.NormalFont;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The OK button's DialogResult is OK, so the name is captured before Close ends the
            // dialog.
            selectedRoleName_ = this.cmbRoleNames.SelectedItem.ToString();
            Close();
        }

        #region Strings

        /// <summary>
        /// Resource keys looked up in Init.
        /// </summary>
        class Strings
        {
            /// <summary>
            /// Each value equals its constant's name and is the key passed to
            /// LocalizationUtils.GetString in Init.
            /// </summary>
            public const string ChooseRoleDialog_Title = "ChooseRoleDialog_Title";
            public const string ChangeRoleDialog_lblDescription = "ChangeRoleDialog_lblDescription";
            public const string ChooseRoleDialog_btnOK = "ChooseRoleDialog_btnOK";
            public const string ChooseRoleDialog_btnCancel = "ChooseRoleDialog_btnCancel";
            public const string ChooseRoleDialog_lblRoleName = "ChooseRoleDialog_lblRoleName";
        }
        #endregion
    }
}
