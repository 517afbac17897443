/*
 * Shows a modal dialog where the user either picks an existing Windows group from a sorted list or
 * types a name for a new group. The constructor stores the settings manager and configuration,
 * builds the controls and then runs Init, which localizes every caption, fills the combo box and
 * preselects the group named by the "singleUserRoleWindowsGroup" setting. The two radio buttons
 * decide which input is enabled and which one SelectedGroup reads or writes. The real work happens
 * while the form is closing with OK: an existing group is validated and may have its membership
 * checked, or a new group is created. Any failure cancels the close, so the dialog stays open for
 * another try.
 */
#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Protector.Admin.App.UI.Controls;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors;

#endregion

namespace Caltavex.Protector.Admin.App.UI.Administration
{
    public class ChangeGroupDialog : Form
    {
        #region Strings Class
        /// <summary>
        /// Holds resource keys, not display text; each constant is looked up in _resourceManager by
        /// Init or by the closing handler.
        /// </summary>
        private class Strings
        {
            public const string ChangeGroupDialog_Title = "ChangeGroupDialog_Title";
            public const string ChangeGroupDialog_lblDescription = "ChangeGroupDialog_lblDescription";
            public const string ChangeGroupDialog_radioChooseExistingGroup = "ChangeGroupDialog_radioChooseExistingGroup";
            public const string ChangeGroupDialog_radioCreateNewGroup = "ChangeGroupDialog_radioCreateNewGroup";
            public const string ChangeGroupDialog_btnOK = "ChangeGroupDialog_btnOK";
            public const string ChangeGroupDialog_btnCancel = "ChangeGroupDialog_btnCancel";
            public const string ChangeGroupDialog_ValidationFailed_Caption = "ChangeGroupDialog_ValidationFailed_Caption";
            public const string ChangeGroupDialog_ValidationFailed = "ChangeGroupDialog_ValidationFailed";
            public const string ChangeGroupDialog_EmptyGroupName = "ChangeGroupDialog_EmptyGroupName";
            public const string ChangeGroupDialog_CreationFailed_Caption = "ChangeGroupDialog_CreationFailed_Caption";
            public const string ChangeGroupDialog_CreationFailed = "ChangeGroupDialog_CreationFailed";
            public const string ChangeGroupDialog_GetAllGroupsFailed_Caption = "ChangeGroupDialog_GetAllGroupsFailed_Caption";
            public const string ChangeGroupDialog_ChangeGroupFormatLbl = "ChangeGroupDialog_ChangeGroupFormatLbl";
            public const string ChangeGroupDialog_NotInGroupWarning_Text = "ChangeGroupDialog_NotInGroupWarning_Text";
            public const string ChangeGroupDialog_NotInGroupWarning_Title = "ChangeGroupDialog_NotInGroupWarning_Title";

            public Strings()
            {

            }
        }
        #endregion

        #region Window Designer Code

        private GridBagLayout gridBagLayout;
        private LayoutLabel lblDescription;
        private LayoutRadioButton radioChooseExistingGroup;
        private LayoutComboBox cmbExistingGroups;
        private WinButton dropDownButton1;
        private LayoutRadioButton radioCreateNewGroup;
        private WinTextBox txtNewGroup;
        private LayoutXPButton btnOK;
        private LayoutXPButton btnCancel;
        private Panel panel1;
        private Panel panel2;
        private System.ComponentModel.IContainer components;

        #endregion

        private ResourceManager _resourceManager;
        private IConfiguration _configuration;
        private ISettingsManager _settingsManager;
        private AutoSizeLabel _changeGroupFormatLbl;
        private Caltavex.UI.Common.Controls.Basic.HelpButton _hlpPictureBox;

        /// <summary>
        /// When true, an empty name in the existing-group box is not rejected up front; it goes on
        /// to ValidateWindowsGroup like any other name.
        /// </summary>
        bool _allowEmptyGroup;

        /// <summary>
        /// When true, the closing handler checks that the logged-in user belongs to the chosen
        /// existing group and asks before accepting a group they are not in.
        /// </summary>
        bool _checkMembership;
        /// <summary>
        /// Initializes a new instance of the ChangeGroupDialog class.
        /// </summary>
        public ChangeGroupDialog(ISettingsManager settingManager, IConfiguration configuration, bool allowEmptyGroup, bool checkMembership)
        {
            // Both dependencies are used again in Init and in the closing handler, so a missing
            // one is rejected here rather than failing later.
            if (settingManager == null)
            {
                throw new ArgumentNullException("settingManager");
            }
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            _configuration = configuration;
            _settingsManager = settingManager;
            // The resource manager must exist before Init runs, because Init reads every caption
            // through it.
            _resourceManager = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            _allowEmptyGroup = allowEmptyGroup;
            _checkMembership = checkMembership;
            // InitializeComponent has to create the controls before Init can set their texts, fill
            // the list and read their widths.
            InitializeComponent();
            Font = LocalizationUtils.NormalFont;
            Init();
        }

        /// <summary>
        /// Reads from whichever input its radio button makes active. The setter also writes only
        /// into the active input, so callers must choose the radio button first; with "create new"
        /// checked, setting "Admins" fills txtNewGroup and leaves the combo text unchanged.
        /// </summary>
        public string SelectedGroup
        {
            get
            {
                if (radioChooseExistingGroup.Checked)
                {
                    return cmbExistingGroups.TextBoxArea.Text;
                }
                else
                {
                    return txtNewGroup.TextBoxArea.Text;
                }
            }
            set
            {
                if (radioChooseExistingGroup.Checked)
                {
                    cmbExistingGroups.TextBoxArea.Text = value;
                }
                else
                {
                    txtNewGroup.TextBoxArea.Text = value;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose call, not during
            // finalization.
            if (disposing)
            {
                if(components != null)
                    components.Dispose();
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ChangeGroupDialog));
            this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.lblDescription = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.radioChooseExistingGroup = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.cmbExistingGroups = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton1 = new Xceed.Editors.WinButton();
            this.radioCreateNewGroup = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.txtNewGroup = new Xceed.Editors.WinTextBox();
            this.btnOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this._changeGroupFormatLbl = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this._hlpPictureBox = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbExistingGroups)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbExistingGroups.DropDownControl)).BeginInit();
            this.cmbExistingGroups.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtNewGroup)).BeginInit();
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
            this.gridBagLayout.SetConstraints(this.lblDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
            this.lblDescription.Location = new System.Drawing.Point(15, 15);
            this.gridBagLayout.SetMinimumSize(this.lblDescription, new System.Drawing.Size(72, 16));
            this.lblDescription.Name = "lblDescription";
            this.gridBagLayout.SetPreferredSize(this.lblDescription, new System.Drawing.Size(72, 16));
            this.lblDescription.Size = new System.Drawing.Size(72, 16);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "lblDescription";
            // 
            // radioChooseExistingGroup
            // 
            this.radioChooseExistingGroup.AutoSize = true;
            this.radioChooseExistingGroup.Checked = true;
            this.gridBagLayout.SetConstraints(this.radioChooseExistingGroup, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 4, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.radioChooseExistingGroup.Location = new System.Drawing.Point(15, 46);
            this.gridBagLayout.SetMinimumSize(this.radioChooseExistingGroup, new System.Drawing.Size(174, 24));
            this.radioChooseExistingGroup.Name = "radioChooseExistingGroup";
            this.gridBagLayout.SetPreferredSize(this.radioChooseExistingGroup, new System.Drawing.Size(174, 24));
            this.radioChooseExistingGroup.Size = new System.Drawing.Size(174, 24);
            this.radioChooseExistingGroup.TabIndex = 0;
            this.radioChooseExistingGroup.TabStop = true;
            this.radioChooseExistingGroup.Text = "radioChooseExistingGroup";
            this.radioChooseExistingGroup.CheckedChanged += new System.EventHandler(this.radioChooseExistingGroup_CheckedChanged);
            // 
            // cmbExistingGroups
            // 
            this.cmbExistingGroups.AutoSize = false;
            this.cmbExistingGroups.AutosizeColumn = 0;
            this.cmbExistingGroups.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.None)});
            this.gridBagLayout.SetConstraints(this.cmbExistingGroups, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 4, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 10), 0, 0, false));
            this.cmbExistingGroups.Controls.Add(this.cmbExistingGroups.TextBoxArea);
            this.cmbExistingGroups.Controls.Add(this.dropDownButton1);
            this.cmbExistingGroups.DropDownButton = this.dropDownButton1;
            this.cmbExistingGroups.DropDownControl.TabIndex = 0;
            this.cmbExistingGroups.DropDownResizable = false;
            this.cmbExistingGroups.Location = new System.Drawing.Point(35, 70);
            this.gridBagLayout.SetMinimumSize(this.cmbExistingGroups, new System.Drawing.Size(314, 20));
            this.cmbExistingGroups.Name = "cmbExistingGroups";
            this.gridBagLayout.SetPreferredSize(this.cmbExistingGroups, new System.Drawing.Size(314, 20));
            this.cmbExistingGroups.SideButtons.Add(this.dropDownButton1);
            this.cmbExistingGroups.Size = new System.Drawing.Size(314, 20);
            this.cmbExistingGroups.TabIndex = 1;
            this.cmbExistingGroups.TextBoxArea.BackColor = System.Drawing.SystemColors.Window;
            this.cmbExistingGroups.TextBoxArea.Name = "";
            this.cmbExistingGroups.TextBoxArea.TabIndex = 0;
            this.cmbExistingGroups.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.cmbExistingGroups.Resize += new System.EventHandler(this.cmbExistingGroups_Resize);
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Crescent, Xceed.Editors.ButtonImageType.DropDownArrow);
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(296, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(16, 18);
            this.dropDownButton1.TabIndex = 1;
            // 
            // radioCreateNewGroup
            // 
            this.radioCreateNewGroup.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.radioCreateNewGroup, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 4, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.radioCreateNewGroup.Location = new System.Drawing.Point(15, 100);
            this.gridBagLayout.SetMinimumSize(this.radioCreateNewGroup, new System.Drawing.Size(151, 24));
            this.radioCreateNewGroup.Name = "radioCreateNewGroup";
            this.gridBagLayout.SetPreferredSize(this.radioCreateNewGroup, new System.Drawing.Size(151, 24));
            this.radioCreateNewGroup.Size = new System.Drawing.Size(151, 24);
            this.radioCreateNewGroup.TabIndex = 2;
            this.radioCreateNewGroup.Text = "radioCreateNewGroup";
            this.radioCreateNewGroup.CheckedChanged += new System.EventHandler(this.radioCreateNewGroup_CheckedChanged);
            // 
            // txtNewGroup
            // 
            this.gridBagLayout.SetConstraints(this.txtNewGroup, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 4, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 0), 0, 0, false));
            this.txtNewGroup.Controls.Add(this.txtNewGroup.TextBoxArea);
            this.txtNewGroup.DropDownButton = null;
            this.txtNewGroup.Location = new System.Drawing.Point(35, 124);
            this.gridBagLayout.SetMinimumSize(this.txtNewGroup, new System.Drawing.Size(216, 20));
            this.txtNewGroup.Name = "txtNewGroup";
            this.gridBagLayout.SetPreferredSize(this.txtNewGroup, new System.Drawing.Size(216, 20));
            this.txtNewGroup.Size = new System.Drawing.Size(314, 20);
            this.txtNewGroup.TabIndex = 3;
            this.txtNewGroup.TextBoxArea.Name = "";
            this.txtNewGroup.TextBoxArea.TabIndex = 0;
            this.txtNewGroup.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // btnOK
            // 
            this.btnOK.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.btnOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 7, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(4)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.HGap = 15;
            this.btnOK.Location = new System.Drawing.Point(188, 185);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(68, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "btnOK";
            this.btnOK.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 7, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(4)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.HGap = 15;
            this.btnCancel.Location = new System.Drawing.Point(261, 185);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "btnCancel";
            this.btnCancel.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // panel1
            // 
            this.gridBagLayout.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 7, 1, 1, 1D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(58, 192);
            this.gridBagLayout.SetMinimumSize(this.panel1, new System.Drawing.Size(33, 8));
            this.panel1.Name = "panel1";
            this.gridBagLayout.SetPreferredSize(this.panel1, new System.Drawing.Size(33, 8));
            this.panel1.Size = new System.Drawing.Size(130, 8);
            this.panel1.TabIndex = 5;
            // 
            // panel2
            // 
            this.gridBagLayout.SetConstraints(this.panel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0D, 1D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel2.Location = new System.Drawing.Point(15, 172);
            this.gridBagLayout.SetMinimumSize(this.panel2, new System.Drawing.Size(32, 16));
            this.panel2.Name = "panel2";
            this.gridBagLayout.SetPreferredSize(this.panel2, new System.Drawing.Size(32, 16));
            this.panel2.Size = new System.Drawing.Size(32, 13);
            this.panel2.TabIndex = 6;
            // 
            // _changeGroupFormatLbl
            // 
            this._changeGroupFormatLbl.BackColor = System.Drawing.SystemColors.Control;
            this._changeGroupFormatLbl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridBagLayout.SetConstraints(this._changeGroupFormatLbl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 4, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this._changeGroupFormatLbl.Cursor = System.Windows.Forms.Cursors.Default;
            this._changeGroupFormatLbl.Location = new System.Drawing.Point(15, 154);
            this.gridBagLayout.SetMinimumSize(this._changeGroupFormatLbl, new System.Drawing.Size(334, 18));
            this._changeGroupFormatLbl.Name = "_changeGroupFormatLbl";
            this.gridBagLayout.SetPreferredSize(this._changeGroupFormatLbl, new System.Drawing.Size(334, 18));
            this._changeGroupFormatLbl.Size = new System.Drawing.Size(334, 18);
            this._changeGroupFormatLbl.TabIndex = 7;
            this._changeGroupFormatLbl.TabStop = false;
            this._changeGroupFormatLbl.Text = "_changeGroupFormatLbl";
            // 
            // _hlpPictureBox
            // 
            this.gridBagLayout.SetConstraints(this._hlpPictureBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 20, 0), 0, 0, false));
            this._hlpPictureBox.Disable = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Disable")));
            this._hlpPictureBox.Location = new System.Drawing.Point(15, 185);
            this._hlpPictureBox.MouseOver = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.MouseOver")));
            this._hlpPictureBox.Name = "_hlpPictureBox";
            this._hlpPictureBox.Normal = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Normal")));
            this._hlpPictureBox.Pressed = false;
            this._hlpPictureBox.Selected = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Selected")));
            this._hlpPictureBox.Size = new System.Drawing.Size(23, 23);
            this._hlpPictureBox.TabIndex = 6;
            this._hlpPictureBox.TabStop = false;
            // 
            // ChangeGroupDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(364, 223);
            this.Controls.Add(this._changeGroupFormatLbl);
            this.Controls.Add(this._hlpPictureBox);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txtNewGroup);
            this.Controls.Add(this.cmbExistingGroups);
            this.Controls.Add(this.radioChooseExistingGroup);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.radioCreateNewGroup);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(370, 248);
            this.Name = "ChangeGroupDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ChangeGroupDialog";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ChangeGroupDialog_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbExistingGroups.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbExistingGroups)).EndInit();
            this.cmbExistingGroups.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtNewGroup)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Replaces the designer placeholder texts with localized strings, then loads the group
        /// list, applies the preselection and sets the initial enabled state.
        /// </summary>
        private void Init()
        {
            Text = LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_Title);
            lblDescription.Text = LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_lblDescription);
            radioChooseExistingGroup.Text = LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_radioChooseExistingGroup);
            radioCreateNewGroup.Text = LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_radioCreateNewGroup);
            btnOK.Text = LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_btnOK);
            btnCancel.Text = LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_btnCancel);
            _changeGroupFormatLbl.Text = LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_ChangeGroupFormatLbl);

            //make both buttons be the same size.
            int maxSize = Math.Max(btnOK.Width, btnCancel.Width);
            // The auto-sized widths are measured first and AutoSize is then turned off so the
            // shared width stays fixed; with widths of 68 and 88, both buttons become 88 wide.
            btnOK.AutoSize = false;
            btnCancel.AutoSize = false;
            btnOK.Width = maxSize;
            btnCancel.Width = maxSize;

            string[] allGroups = null;
            try
            {
                // If listing the groups throws, the error is shown and allGroups stays null, so
                // the dialog still opens with an empty list.
                allGroups = _settingsManager.GetAllDomainWindowsGroups();
            }
            catch (Exception e)
            {
                MessageBoxUtils.ShowError(ExceptionUtils.GetMessage(e), LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_GetAllGroupsFailed_Caption));
            }


            if (allGroups != null)
            {
                // The array is copied into an ArrayList so it can be sorted with the default
                // string comparison before filling the combo.
                ArrayList groups = new ArrayList(allGroups);
                groups.Sort();

                foreach (string group in groups)
                {
                    // Each item is a one-element row because the combo box has a single string
                    // column.
                    cmbExistingGroups.Items.Add(new object[] { group });
                }
            }

            // The configured group is written as text, so it is preselected even when it is absent
            // from the loaded list.
            cmbExistingGroups.TextBoxArea.Text = (string)_configuration["singleUserRoleWindowsGroup"];

            Icon = ControlUtils.CompanyIcon;

            // The drop-down is sized to the combo's current width here, and again on every resize
            // through cmbExistingGroups_Resize.
            AdjustDropDownControlSize();
            UpdateControlsState();

            // Links the help button to this dialog's help topic.
            _hlpPictureBox.HelpTopic = HelpTopics.CommonAppControls.Administration.ChangeUserGroup;

        }

        private void cmbExistingGroups_Resize(object sender, EventArgs e)
        {
            AdjustDropDownControlSize();
        }

        private void AdjustDropDownControlSize()
        {
            // Only the width is changed; the drop-down keeps its existing height.
            cmbExistingGroups.DropDownSize = new System.Drawing.Size(cmbExistingGroups.Width, cmbExistingGroups.DropDownSize.Height);
        }

        /// <summary>
        /// Keeps exactly one input enabled, matching the checked radio button; the designer starts
        /// with "choose existing" checked.
        /// </summary>
        private void UpdateControlsState()
        {
            if (radioChooseExistingGroup.Checked)
            {
                txtNewGroup.Enabled = false;
                cmbExistingGroups.Enabled = true;
            }
            else
            {
                txtNewGroup.Enabled = true;
                cmbExistingGroups.Enabled = false;
            }
        }

        /// <summary>
        /// Switching radio buttons raises CheckedChanged on both of them, so UpdateControlsState
        /// runs twice; this does no harm because it only sets state.
        /// </summary>
        private void radioChooseExistingGroup_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControlsState();
        }

        private void radioCreateNewGroup_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControlsState();
        }

        /// <summary>
        /// Cancel or Escape closes without any checks; only an OK result is validated, and setting
        /// e.Cancel keeps the dialog open.
        /// </summary>
        private void ChangeGroupDialog_Closing(object sender, CancelEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                if (radioChooseExistingGroup.Checked)
                {
                    // if group name is empty
                    if (cmbExistingGroups.TextBoxArea.Text.Length == 0 && !_allowEmptyGroup)
                    {
                        // An empty existing-group name is rejected here unless _allowEmptyGroup
                        // was passed as true.
                        e.Cancel = true;
                        MessageBoxUtils.ShowError(LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_EmptyGroupName), LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_ValidationFailed_Caption));
                    }
                    else
                    {
                        try
                        {
                            // Any exception from validation or from the membership check is caught
                            // below and reported as a failed validation that names the group.
                            _settingsManager.ValidateWindowsGroup(cmbExistingGroups.TextBoxArea.Text);
                            if (_checkMembership && !_settingsManager.LoggedInUserInGroup(cmbExistingGroups.TextBoxArea.Text))
                            {
                                // Answering No keeps the dialog open, while Yes lets it close with
                                // a group the current user is not in.
                                if (MessageBoxUtils.ShowYesNoWarning(LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_NotInGroupWarning_Text), LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_NotInGroupWarning_Title)) == DialogResult.No)
                                    e.Cancel = true;
                            }
                        }
                        catch (Exception)
                        {
                            e.Cancel = true;
                            MessageBoxUtils.ShowError(String.Format(LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_ValidationFailed), cmbExistingGroups.TextBoxArea.Text), LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_ValidationFailed_Caption));
                        }
                    }
                }
                else
                {
                    try
                    {
                        // The new group is created during closing, so it already exists when the
                        // caller reads SelectedGroup; the name is not checked for emptiness here
                        // and is passed as typed.
                        _settingsManager.CreateWindowsGroup(txtNewGroup.TextBoxArea.Text);
                    }
                    catch (Exception)
                    {
                        e.Cancel = true;
                        // A failed creation keeps the dialog open and shows the group name
                        // formatted into the localized message.
                        MessageBoxUtils.ShowError(String.Format(LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_CreationFailed), txtNewGroup.TextBoxArea.Text), LocalizationUtils.GetString(_resourceManager, Strings.ChangeGroupDialog_CreationFailed_Caption));
                    }
                }
            }
        }
        protected override void OnBackColorChanged(EventArgs e)
        {
            // Makes the format label's background follow the form's background color.
            _changeGroupFormatLbl.BackColor = this.BackColor;
        }
    }
}
