/*
 * Shows a dialog that lists the given role names in a drop-down and returns the one the user
 * confirms. The constructor stores the names and opens the string resources, then builds the
 * controls. Init then fills the texts and the combo box and preselects the first role. The form
 * refuses to close until OK is clicked, and the click handler records the chosen item before
 * closing, so SelectedRole reports the confirmed choice. The isLogin flag only changes the
 * description text.
 */
using System;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils;

namespace Caltavex.Protector.Admin.App.UI
{
    /// <summary>
    /// Lets the user choose one of the given role names.
    /// </summary>
    public class ChooseRoleDialog : System.Windows.Forms.Form
    {
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
        private Xceed.Editors.WinButton dropDownButton1;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnOK;
        private System.Windows.Forms.Panel panel1;
        private System.ComponentModel.IContainer components = null;
        private ResourceManager resourceManager_;
        private Caltavex.UI.Common.Controls.XP.XpComboBox cmbRoleNames;
        /// <summary>
        /// Role names as passed to the constructor and copied into the combo box by Init, so the
        /// array must be non-null and hold at least one entry.
        /// </summary>
        private string[] roleNames_;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblDescription;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblRoleName;
        /// <summary>
        /// Set only by the OK click; the Closing handler cancels every close while it is still
        /// false.
        /// </summary>
        private bool okPressed_ = false;
        /// <summary>
        /// Holds the first role after Init and the confirmed role after OK is clicked.
        /// </summary>
        private string selectedRoleName_ = string.Empty;

        public ChooseRoleDialog(string[] roleNames, bool isLogin)
        {
            roleNames_ = roleNames;
            // Must come before Init, which reads every displayed text through this resource
            // manager.
            resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");

            InitializeComponent();
            Init(isLogin);
        }
        /// <summary>
        /// Gets the selected role name.
        /// Use after DialogResult==OK only.
        /// </summary>
        public string SelectedRole
        {
            get { return this.selectedRoleName_; }
            // The setter writes only to the combo box; selectedRoleName_ changes when OK is
            // clicked, so the getter reflects a new value only after that.
            set { this.cmbRoleNames.SelectedValue = value; }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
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
            this.gridBagLayout.SetConstraints(this.lblDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
            this.lblDescription.Location = new System.Drawing.Point(15, 19);
            this.gridBagLayout.SetMinimumSize(this.lblDescription, new System.Drawing.Size(340, 14));
            this.lblDescription.Name = "lblDescription";
            this.gridBagLayout.SetPreferredSize(this.lblDescription, new System.Drawing.Size(340, 14));
            this.lblDescription.Size = new System.Drawing.Size(340, 14);
            this.lblDescription.TabIndex = 0;
            // 
            // cmbRoleNames
            // 
            this.gridBagLayout.SetConstraints(this.cmbRoleNames, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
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
            this.gridBagLayout.SetConstraints(this.btnOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.HGap = 15;
            this.btnOK.Location = new System.Drawing.Point(287, 78);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(68, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "btnOK";
            this.btnOK.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panel1
            // 
            this.gridBagLayout.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(84, 80);
            this.gridBagLayout.SetMinimumSize(this.panel1, new System.Drawing.Size(33, 8));
            this.panel1.Name = "panel1";
            this.gridBagLayout.SetPreferredSize(this.panel1, new System.Drawing.Size(33, 8));
            this.panel1.Size = new System.Drawing.Size(203, 8);
            this.panel1.TabIndex = 5;
            // 
            // lblRoleName
            // 
            this.lblRoleName.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.lblRoleName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblRoleName.Location = new System.Drawing.Point(15, 50);
            this.gridBagLayout.SetMinimumSize(this.lblRoleName, new System.Drawing.Size(69, 16));
            this.lblRoleName.Name = "lblRoleName";
            this.gridBagLayout.SetPreferredSize(this.lblRoleName, new System.Drawing.Size(69, 16));
            this.lblRoleName.Size = new System.Drawing.Size(69, 16);
            this.lblRoleName.TabIndex = 6;
            this.lblRoleName.Text = "lblRoleName";
            this.lblRoleName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Normal, Xceed.Editors.ButtonImageType.ArrowDown);
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(225, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(17, 18);
            this.dropDownButton1.TabIndex = 1;
            // 
            // ChooseRoleDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(370, 120);
            this.Controls.Add(this.lblRoleName);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cmbRoleNames);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(370, 150);
            this.Name = "ChooseRoleDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ChooseRoleDialog";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ChooseRoleDialog_Closing);
            this.Load += new System.EventHandler(this.ChooseRoleDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Resource keys looked up in the resources opened by the constructor.
        /// </summary>
        private class Strings
        {
            public const string ChooseRoleDialog_Title = "ChooseRoleDialog_Title";
            public const string ChooseRoleDialog_lblDescription = "ChooseRoleDialog_lblDescription";
            public const string ChooseRoleDialog_btnOK = "ChooseRoleDialog_btnOK";
            public const string ChooseRoleDialog_lblRoleName = "ChooseRoleDialog_lblRoleName";

        }

        private void Init(bool isLogin)
        {
            //set form texts:
            this.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.ChooseRoleDialog_Title);
            this.lblRoleName.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.ChooseRoleDialog_lblRoleName);
            this.btnOK.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.ChooseRoleDialog_btnOK);
            if (isLogin)
            {
                this.lblDescription.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.ChooseRoleDialog_lblDescription);
            }
            else
            {
                this.lblDescription.Text =  LocalizationUtils.GetString(this.resourceManager_, "Constant lie of some sort");
            }
            
            //add role names to combobox:
            foreach( string s in this.roleNames_)
            {
                this.cmbRoleNames.Items.Add(s);
            }
            // Preselecting index 0 needs at least one item; with an empty array this assignment
            // throws before the next line reads the selected item.
            this.cmbRoleNames.SelectedIndex = 0;
            //save first value:
            this.selectedRoleName_ = this.cmbRoleNames.SelectedItem.ToString();

            this.Icon = ControlUtils.CompanyIcon;
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            // Keeps both labels on the form's background colour when it changes.
            this.lblDescription.BackColor = this.BackColor;
            this.lblRoleName.BackColor = this.BackColor;
        }

        private void ChooseRoleDialog_Load(object sender, System.EventArgs e)
        {
            this.Font = LocalizationUtils.NormalFont;
            //ensure the control has the designer width, because this causes unwanted resizing in the localized versions.
            int width = this.btnOK.Width;
            // For example, a width of 68 becomes a fixed 98 pixels once AutoSize is off, so later
            // text or font changes no longer resize the button.
            this.btnOK.AutoSize = false;
            this.btnOK.Width = width + 30; 
        }

        private void ChooseRoleDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any close not started by btnOK_Click, such as the title-bar close box, is cancelled,
            // so the dialog can only end through OK.
            if (!okPressed_)
            {
                e.Cancel = true;
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Set before Close so the Closing handler lets the form close; the button's
            // DialogResult of OK is what the dialog reports.
            this.okPressed_ = true;
            this.selectedRoleName_ = this.cmbRoleNames.SelectedItem.ToString();
            this.Close();
        }

    }
}
