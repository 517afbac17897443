/*
 * Shows a small dialog with two radio buttons that choose a policy override setting, and returns
 * the choice as a PolicyOverrideSetttings value. A caller constructs the form, then calls Init
 * with a ResourceManager and the current value; Init stores the manager, localizes every visible
 * text through the Strings keys, evens out the button widths and checks the matching option. OK
 * and Cancel close the form with their own DialogResult, after which SelectedOption reports which
 * radio button is checked. Three GridBagLayout managers, all owned by components, place the
 * controls in nested grids.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.UI.Common;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.Basic;
using System.Resources;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    public class PolicyOverideDialog : Form
    {
        #region Members

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Lays out the form in two rows, each with 15-pixel left and right insets (428 client
        /// width - 15 - 15 = 398 panel width). _panelMain sits in row 0 with weight 1 both ways and
        /// FillType.Both, so it takes all extra space on resize. _subButtonsPanel sits in row 1
        /// with zero weight and only widens.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Form;

        #endregion Members

        #region Constants

        /// <summary>
        /// Resource keys looked up through _resourceManager; each must match a resource name
        /// exactly. The protected constructor on an abstract class keeps it from being
        /// instantiated.
        /// </summary>
        private abstract class Strings
        {
            public const string OK = "OK";
            public const string Cancel = "Cancel";
            public const string Title = "PolicyOverideDialog_Title";
            public const string Explain = "PolicyOverideDialog_Explain";
            public const string Allow = "PolicyOverideDialog_Alow";
            public const string NoOverride = "PolicyOverideDialog_NoOverride";

            protected Strings()
            {
            }
        }

        #endregion

        #region members
        private LayoutPanel _subButtonsPanel;
        /// <summary>
        /// One row of five columns. Help is at column 0, anchored west. Two empty labels at columns
        /// 1 and 2 carry horizontal weight 1 and absorb spare width, which keeps OK (column 3) and
        /// Cancel (column 4) at the right edge. OK's 5-pixel right inset gives the gap: 270 + 50 +
        /// 5 = 325, Cancel's x.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_SubButtons;
        private LayoutXPButton _buttonCancel;
        private HelpButton _buttonHelp;
        private LayoutXPButton _buttonOK;
        private LayoutLabel layoutLabel1;
        private LayoutLabel _layoutDummyLabel;
        /// <summary>
        /// Stacks the explain label, the Allow radio and the Disallow radio in rows 0 to 2 of one
        /// west-anchored column, each with a 10-pixel bottom inset. For example, the label at y 25,
        /// height 14, puts Allow at 25 + 14 + 10 = 49.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Center;
        private LayoutPanel _panelMain;
        /// <summary>
        /// Both radio buttons share _panelMain, so checking one clears the other.
        /// </summary>
        private RadioButton _radioDisallow;
        private RadioButton _radioAllow;
        private AutoHeightLabel _labelExplain;
        private System.Resources.ResourceManager _resourceManager;
        #endregion

        /// <summary>
        /// Allow is an alias of AllowOverride, so both are 0 and compare equal. Disallow is 1, and
        /// default(PolicyOverrideSetttings) is AllowOverride.
        /// </summary>
        public enum PolicyOverrideSetttings
        {
            AllowOverride,
            Disallow,
            Allow = AllowOverride
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PolicyOverideDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Inits the UI
        /// </summary>
        public void Init(ResourceManager rm, PolicyOverrideSetttings currentValue)
        {
            _resourceManager = rm;
            // Localize must run after _resourceManager is assigned and before the widths are
            // evened out, since the button widths follow the localized texts.
            Localize();
            // Only OK and Cancel are evened; the help button keeps its 22x22 size.
            LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[] { _buttonOK, _buttonCancel });

            // Any value other than AllowOverride selects Disallow, so exactly one option always
            // starts checked.
            if (currentValue == PolicyOverrideSetttings.AllowOverride)
                _radioAllow.Checked = true;
            else
                _radioDisallow.Checked = true;

            _buttonHelp.HelpTopic = Caltavex.UI.Common.HelpTopics.CommonControls.Base;
        }

        /// <summary>
        /// Localizes all the form's controls
        /// </summary>
        public void Localize()
        {
            // Reads _resourceManager, so it needs Init's assignment first. Each line overwrites
            // the text set in InitializeComponent, and calling it again re-applies the resource
            // strings.
            Text = LocalizationUtils.GetString(_resourceManager, Strings.Title);
            _labelExplain.Text = LocalizationUtils.GetString(_resourceManager, Strings.Explain);
            _radioAllow.Text = LocalizationUtils.GetString(_resourceManager, Strings.Allow);
            _radioDisallow.Text = LocalizationUtils.GetString(_resourceManager, Strings.NoOverride);
            _buttonCancel.Text = LocalizationUtils.GetString(_resourceManager, Strings.Cancel);
            _buttonOK.Text = LocalizationUtils.GetString(_resourceManager, Strings.OK);
        }

        /// <summary>
        /// Gets the selected setting
        /// </summary>
        public PolicyOverrideSetttings SelectedOption
        {
            get
            {
                // Any state other than Allow checked reads as Disallow, and the value is read
                // whether the dialog closed by OK or Cancel, so callers check DialogResult first.
                if (_radioAllow.Checked)
                    return PolicyOverrideSetttings.AllowOverride;
                return PolicyOverrideSetttings.Disallow;
            }
        }

        /// <summary>
        /// The button's DialogResult is OK, so ShowDialog returns OK after Close.
        /// </summary>
        private void _buttonOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The button's DialogResult is Cancel, as is the form's CancelButton, so Escape ends here
        /// too.
        /// </summary>
        private void _buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When disposing is false, only the base call runs and the components container is
            // left untouched.
            if (disposing)
            {
                // components owns the three GridBagLayout instances created against it.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PolicyOverideDialog));
            this.GB_Form = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._subButtonsPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._buttonCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._buttonHelp = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this._buttonOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.layoutLabel1 = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._layoutDummyLabel = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._panelMain = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._radioDisallow = new System.Windows.Forms.RadioButton();
            this._radioAllow = new System.Windows.Forms.RadioButton();
            this._labelExplain = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this.GB_SubButtons = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GB_Center = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.GB_Form)).BeginInit();
            this._subButtonsPanel.SuspendLayout();
            this._panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GB_SubButtons)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Center)).BeginInit();
            this.SuspendLayout();
            // 
            // GB_Form
            // 
            this.GB_Form.ContainerControl = this;
            this.GB_Form.SetConstraints(this._subButtonsPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 15, 0), 0, 0, false));
            this._subButtonsPanel.Controls.Add(this._buttonCancel);
            this._subButtonsPanel.Controls.Add(this._buttonHelp);
            this._subButtonsPanel.Controls.Add(this._buttonOK);
            this._subButtonsPanel.Controls.Add(this.layoutLabel1);
            this._subButtonsPanel.Controls.Add(this._layoutDummyLabel);
            this._subButtonsPanel.Location = new System.Drawing.Point(15, 129);
            this.GB_Form.SetMinimumSize(this._subButtonsPanel, new System.Drawing.Size(398, 32));
            this._subButtonsPanel.Name = "_subButtonsPanel";
            this._subButtonsPanel.PreferredSize = new System.Drawing.Size(398, 32);
            this.GB_Form.SetPreferredSize(this._subButtonsPanel, new System.Drawing.Size(398, 32));
            this._subButtonsPanel.Size = new System.Drawing.Size(398, 32);
            this._subButtonsPanel.TabIndex = 7;
            this._subButtonsPanel.UIStyle = Xceed.UI.UIStyle.Custom;
            // 
            // _buttonCancel
            // 
            this._buttonCancel.AutoSize = true;
            this.GB_SubButtons.SetConstraints(this._buttonCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.HGap = 15;
            this._buttonCancel.Location = new System.Drawing.Point(325, 4);
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.Size = new System.Drawing.Size(72, 24);
            this._buttonCancel.TabIndex = 90;
            this._buttonCancel.Text = "Cancel";
            this._buttonCancel.UIStyle = Xceed.UI.UIStyle.Custom;
            this._buttonCancel.Click += new System.EventHandler(_buttonCancel_Click);
            // 
            // _buttonHelp
            // 
            this.GB_SubButtons.SetConstraints(this._buttonHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonHelp.Disable = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Disable")));
            this._buttonHelp.Location = new System.Drawing.Point(0, 5);
            this._buttonHelp.MouseOver = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.MouseOver")));
            this._buttonHelp.Name = "_buttonHelp";
            this._buttonHelp.Normal = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Normal")));
            this._buttonHelp.Pressed = false;
            this._buttonHelp.Selected = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Selected")));
            this._buttonHelp.Size = new System.Drawing.Size(22, 22);
            this._buttonHelp.TabIndex = 60;
            // 
            // _buttonOK
            // 
            this._buttonOK.AutoSize = true;
            this.GB_SubButtons.SetConstraints(this._buttonOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._buttonOK.HGap = 15;
            this._buttonOK.Location = new System.Drawing.Point(270, 4);
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Size = new System.Drawing.Size(50, 24);
            this._buttonOK.TabIndex = 80;
            this._buttonOK.Text = "OK";
            this._buttonOK.UIStyle = Xceed.UI.UIStyle.Custom;
            this._buttonOK.Click += new System.EventHandler(this._buttonOK_Click);
            // 
            // layoutLabel1
            // 
            this.layoutLabel1.AutoSize = true;
            this.GB_SubButtons.SetConstraints(this.layoutLabel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutLabel1.Location = new System.Drawing.Point(0, 0);
            this.layoutLabel1.Name = "layoutLabel1";
            this.layoutLabel1.Size = new System.Drawing.Size(0, 13);
            this.layoutLabel1.TabIndex = 5;
            // 
            // _layoutDummyLabel
            // 
            this._layoutDummyLabel.AutoSize = true;
            this.GB_SubButtons.SetConstraints(this._layoutDummyLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._layoutDummyLabel.Location = new System.Drawing.Point(22, 9);
            this.GB_SubButtons.SetMinimumSize(this._layoutDummyLabel, new System.Drawing.Size(0, 13));
            this._layoutDummyLabel.Name = "_layoutDummyLabel";
            this.GB_SubButtons.SetPreferredSize(this._layoutDummyLabel, new System.Drawing.Size(0, 13));
            this._layoutDummyLabel.Size = new System.Drawing.Size(0, 13);
            this._layoutDummyLabel.TabIndex = 3;
            // 
            // _panelMain
            // 
            this.GB_Form.SetConstraints(this._panelMain, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 15, 0), 0, 0, false));
            this._panelMain.Controls.Add(this._radioDisallow);
            this._panelMain.Controls.Add(this._radioAllow);
            this._panelMain.Controls.Add(this._labelExplain);
            this._panelMain.Location = new System.Drawing.Point(15, 0);
            this.GB_Form.SetMinimumSize(this._panelMain, new System.Drawing.Size(398, 129));
            this._panelMain.Name = "_panelMain";
            this._panelMain.PreferredSize = new System.Drawing.Size(398, 129);
            this.GB_Form.SetPreferredSize(this._panelMain, new System.Drawing.Size(398, 129));
            this._panelMain.Size = new System.Drawing.Size(398, 129);
            this._panelMain.TabIndex = 8;
            // 
            // _radioDisallow
            // 
            this._radioDisallow.AutoSize = true;
            this.GB_Center.SetConstraints(this._radioDisallow, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._radioDisallow.Location = new System.Drawing.Point(0, 76);
            this._radioDisallow.Name = "_radioDisallow";
            this._radioDisallow.Size = new System.Drawing.Size(120, 17);
            this._radioDisallow.TabIndex = 2;
            this._radioDisallow.TabStop = true;
            this._radioDisallow.Text = "\"No override\" policy";
            this._radioDisallow.UseVisualStyleBackColor = true;
            // 
            // _radioAllow
            // 
            this._radioAllow.AutoSize = true;
            this.GB_Center.SetConstraints(this._radioAllow, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._radioAllow.Location = new System.Drawing.Point(0, 49);
            this._radioAllow.Name = "_radioAllow";
            this._radioAllow.Size = new System.Drawing.Size(316, 17);
            this._radioAllow.TabIndex = 1;
            this._radioAllow.TabStop = true;
            this._radioAllow.Text = "Allow policy override by other policies (\"most specific applies\")";
            this._radioAllow.UseVisualStyleBackColor = true;
            // 
            // _labelExplain
            // 
            this.GB_Center.SetConstraints(this._labelExplain, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._labelExplain.Location = new System.Drawing.Point(0, 25);
            this._labelExplain.Name = "_labelExplain";
            this._labelExplain.Size = new System.Drawing.Size(151, 14);
            this._labelExplain.TabIndex = 0;
            // 
            // GB_SubButtons
            // 
            this.GB_SubButtons.ContainerControl = this._subButtonsPanel;
            // 
            // GB_Center
            // 
            this.GB_Center.ContainerControl = this._panelMain;
            // 
            // PolicyOverideDialog
            // 
            this.AcceptButton = this._buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(223)))), ((int)(((byte)(226)))));
            this.CancelButton = this._buttonCancel;
            this.ClientSize = new System.Drawing.Size(428, 161);
            this.Controls.Add(this._panelMain);
            this.Controls.Add(this._subButtonsPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(200, 150);
            this.Name = "PolicyOverideDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Policy Override";
            ((System.ComponentModel.ISupportInitialize)(this.GB_Form)).EndInit();
            this._subButtonsPanel.ResumeLayout(false);
            this._subButtonsPanel.PerformLayout();
            this._panelMain.ResumeLayout(false);
            this._panelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GB_SubButtons)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Center)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
