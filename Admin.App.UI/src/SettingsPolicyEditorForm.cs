/*
 * Dialog that shows one tab page per policy property tab and closes with OK or Cancel from its
 * bottom strip. Callers add tabs through AddTab, call Localize to load the title and button text
 * from the assembly's string resources, and can turn off the OK button through EnableSave. Each
 * page keeps its tab in Tag, so activating a page moves the help button to that tab's topic and
 * then notifies the tab.
 */
using Syncfusion.Windows.Forms.Tools;
using Caltavex.UI.Common.Controls.Layout;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.Protector.Admin.App.UI.GlobalPolicy.Interfaces;
using Qios.DevSuite.Components;


namespace Caltavex.Protector.Admin.App.UI
{
    public class SettingsPolicyEditorForm : System.Windows.Forms.Form, IClientSettings
    {
        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout formLayout_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel bottomPanel;
        private Qios.DevSuite.Components.QTabControl settingsPolicyTabControl_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout bottomPanelLayout_;
        private Caltavex.UI.Common.Controls.Basic.HelpButton helpButton_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel spacerPanel;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnOK_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCancel_;

        public SettingsPolicyEditorForm()
        {
            InitializeComponent();
            // Painting everything in WM_PAINT with double buffering reduces flicker, and
            // UpdateStyles applies the new styles to the existing window.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
            // This is the editor-wide topic, and it is replaced by a tab's own topic once a page
            // is activated.
            helpButton_.HelpTopic = HelpTopics.PolicyWorld.SettingsPolicy.SettingsPolicyEditor;
        }

        public void AddTab(IPolicyPropertyTab tab)
        {
            if (tab == null)
            {
                throw new ArgumentNullException("tab");
            }

            QTabPage tabPage = new QTabPage();
            tabPage.Text = tab.TabName;
            tabPage.Appearance.ShowBorders = true;
            tabPage.Appearance.ShowBorderTop = false;

            // Tag carries the tab back to tabPage_Activated, which reads the help topic from it.
            tabPage.Tag = tab;
            tabPage.Activated += tabPage_Activated;

            // Adding the layout to components means it is disposed along with the form.
            GridBagLayout tabLayout = new GridBagLayout(components);  
 
            tabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(tabLayout)).BeginInit();
            tabLayout.ContainerControl = tabPage;
            tabPage.Controls.Add(tab.TabObject);
            // A single cell with weights of 1 and FillType.Both makes the tab's control fill the
            // whole page.
            tabLayout.SetConstraints(tab.TabObject, new GridBagConstraints(0, 0, 1, 1, 1D, 1D, AnchorTypes.None, FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(), 0, 0, false));
            tabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(tabLayout)).EndInit();

            this.ResumeLayout(false);

            settingsPolicyTabControl_.Controls.Add(tabPage);
        }

        /// <summary>
        /// Runs for the page the user switches to: the help button takes that tab's topic before
        /// the tab is told it became active.
        /// </summary>
        void tabPage_Activated(object sender, EventArgs e)
        {
            IPolicyPropertyTab tab = (sender as QTabPage).Tag as IPolicyPropertyTab;
            helpButton_.HelpTopic = tab.HelpTopic;
           tab.Activated();
        }

        #region Private methods

        /// <summary>
        /// The resource set is released in finally even if a lookup throws, and button widths are
        /// adjusted only after the new text is in place.
        /// </summary>
        public void Localize()
        {
            System.Resources.ResourceManager stringsResourceManager = Caltavex.Utils.Resources.LocalizationUtils.OpenResource(Strings.BaseName);

            try
            {
                btnOK_.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(stringsResourceManager, "SettingsPolicyEditorForm_OkButton_Text");
                btnCancel_.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(stringsResourceManager, "SettingsPolicyEditorForm_CancelButton_Text");
                Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(stringsResourceManager, "SettingsPolicyEditorForm_Title");
            }
            finally
            {
                stringsResourceManager.ReleaseAllResources();
            }

            ControlUtils.AdjustButtonsWidths(btnCancel_, btnOK_);
        }

        #endregion

        /// <summary>
        /// Maps directly to the OK button's Enabled state, and that button is the one that closes
        /// the dialog with DialogResult.OK.
        /// </summary>
        public bool EnableSave
        {
            get
            {
                return this.btnOK_.Enabled;
            }

            set
            {
                this.btnOK_.Enabled = value;
            }
        }

        #region Control events handling

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Keeps the tab control's background the same as the form's whenever the form's color
        /// changes.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            settingsPolicyTabControl_.BackColor = BackColor;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

                #region Form designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsPolicyEditorForm));
            this.formLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.settingsPolicyTabControl_ = new Qios.DevSuite.Components.QTabControl();
            this.bottomPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.btnCancel_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnOK_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.spacerPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.helpButton_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.bottomPanelLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.formLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.settingsPolicyTabControl_)).BeginInit();
            this.bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bottomPanelLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // formLayout_
            // 
            this.formLayout_.BottomMargin = 10;
            this.formLayout_.ContainerControl = this;
            this.formLayout_.HorzFarMargin = 10;
            this.formLayout_.HorzNearMargin = 10;
            this.formLayout_.TopMargin = 10;
            // 
            // _settingsPolicyTabControl
            // 
            this.settingsPolicyTabControl_.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
            this.settingsPolicyTabControl_.Appearance.ShowBorders = false;
            this.settingsPolicyTabControl_.ColorScheme.InheritCurrentThemeFromGlobal = false;

            this.settingsPolicyTabControl_.ColorScheme.TabButtonActiveBackground1.SetColor("Default", System.Drawing.Color.White, false);
            this.settingsPolicyTabControl_.ColorScheme.TabButtonActiveBackground2.SetColor("Default", System.Drawing.Color.White, false);
            this.settingsPolicyTabControl_.ColorScheme.TabButtonBackground1.SetColor("Default", System.Drawing.Color.White, false);
            this.settingsPolicyTabControl_.ColorScheme.TabButtonBackground2.SetColor("Default", System.Drawing.Color.White, false);
            this.settingsPolicyTabControl_.ColorScheme.TabButtonHotBackground1.SetColor("Default", System.Drawing.Color.White, false);
            this.settingsPolicyTabControl_.ColorScheme.TabButtonHotBackground2.SetColor("Default", System.Drawing.Color.White, false);
            this.settingsPolicyTabControl_.ColorScheme.TabControlBackground1.SetColor("Default", System.Drawing.Color.White, false);
            this.settingsPolicyTabControl_.ColorScheme.TabControlBackground2.SetColor("Default", System.Drawing.Color.White, false);
            this.settingsPolicyTabControl_.ColorScheme.TabControlContentBackground1.SetColor("Default", System.Drawing.Color.White, false);
            this.settingsPolicyTabControl_.ColorScheme.TabControlContentBackground2.SetColor("Default", System.Drawing.Color.White, false);
            this.settingsPolicyTabControl_.ColorScheme.TabControlContentBorder.SetColor("Default", System.Drawing.SystemColors.ControlDark, false);
            this.settingsPolicyTabControl_.ColorScheme.TabPageBackground1.SetColor("Default", System.Drawing.Color.White, false);
            this.settingsPolicyTabControl_.ColorScheme.TabPageBackground2.SetColor("Default", System.Drawing.Color.White, false);
            this.settingsPolicyTabControl_.ColorScheme.TabPageBorder.SetColor("Default", System.Drawing.SystemColors.ControlDark, false);
            this.formLayout_.SetConstraints(this.settingsPolicyTabControl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Left)), ((Syncfusion.Windows.Forms.Tools.FillType)(Syncfusion.Windows.Forms.Tools.FillType.Both)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.settingsPolicyTabControl_.FocusTabButtons = false;
            this.settingsPolicyTabControl_.Location = new System.Drawing.Point(10, 10);
            this.formLayout_.SetMinimumSize(this.settingsPolicyTabControl_, new System.Drawing.Size(573, 391));
            this.settingsPolicyTabControl_.Name = "_settingsPolicyTabControl";
            this.settingsPolicyTabControl_.PersistGuid = new System.Guid("2d2e44ea-250f-47c0-8c40-59a1f65e7039");
            this.formLayout_.SetPreferredSize(this.settingsPolicyTabControl_, new System.Drawing.Size(573, 391));
            this.settingsPolicyTabControl_.Size = new System.Drawing.Size(573, 391);
            this.settingsPolicyTabControl_.TabIndex = 0;
            this.settingsPolicyTabControl_.TabStripTopConfiguration.ButtonConfiguration.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;

            this.settingsPolicyTabControl_.Text = "qTabControl1";
            // 
            // bottomPanel
            // 
            this.formLayout_.SetConstraints(this.bottomPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Left)), ((Syncfusion.Windows.Forms.Tools.FillType)(Syncfusion.Windows.Forms.Tools.FillType.Horizontal)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.bottomPanel.Controls.Add(this.btnCancel_);
            this.bottomPanel.Controls.Add(this.btnOK_);
            this.bottomPanel.Controls.Add(this.spacerPanel);
            this.bottomPanel.Controls.Add(this.helpButton_);
            this.bottomPanel.Location = new System.Drawing.Point(10, 411);
            this.formLayout_.SetMinimumSize(this.bottomPanel, new System.Drawing.Size(573, 44));
            this.bottomPanel.Name = "bottomPanel";
            this.formLayout_.SetPreferredSize(this.bottomPanel, new System.Drawing.Size(573, 44));
            this.bottomPanel.PreferredSize = new System.Drawing.Size(573, 44);
            this.bottomPanel.Size = new System.Drawing.Size(573, 44);
            this.bottomPanel.TabIndex = 1;
            // 
            // _btnCancel
            // 
            this.btnCancel_.AutoSize = true;
            this.bottomPanelLayout_.SetConstraints(this.btnCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)((Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right))), ((Syncfusion.Windows.Forms.Tools.FillType)(Syncfusion.Windows.Forms.Tools.FillType.None)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel_.HGap = 15;
            this.btnCancel_.Location = new System.Drawing.Point(473, 10);
            this.btnCancel_.Name = "_btnCancel";
            this.btnCancel_.Size = new System.Drawing.Size(95, 23);
            this.btnCancel_.TabIndex = 3;
            this.btnCancel_.Text = "_btnCancel";
            this.btnCancel_.UIStyle = Xceed.UI.UIStyle.Office2007;
            // 
            // _btnOK
            // 
            this.btnOK_.AutoSize = true;
            this.bottomPanelLayout_.SetConstraints(this.btnOK_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)((Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right))), ((Syncfusion.Windows.Forms.Tools.FillType)(Syncfusion.Windows.Forms.Tools.FillType.None)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.btnOK_.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK_.HGap = 15;
            this.btnOK_.Location = new System.Drawing.Point(393, 10);
            this.btnOK_.Name = "_btnOK";
            this.btnOK_.Size = new System.Drawing.Size(75, 23);
            this.btnOK_.TabIndex = 2;
            this.btnOK_.Text = "_btnOK";
            this.btnOK_.UIStyle = Xceed.UI.UIStyle.Office2007;
            // 
            // spacerPanel
            // 
            this.bottomPanelLayout_.SetConstraints(this.spacerPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)((Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right))), ((Syncfusion.Windows.Forms.Tools.FillType)(Syncfusion.Windows.Forms.Tools.FillType.None)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.spacerPanel.Location = new System.Drawing.Point(36, 16);
            this.spacerPanel.Name = "spacerPanel";
            this.spacerPanel.PreferredSize = new System.Drawing.Size(46, 11);
            this.spacerPanel.Size = new System.Drawing.Size(46, 11);
            this.spacerPanel.TabIndex = 1;
            // 
            // _helpButton
            // 
            this.bottomPanelLayout_.SetConstraints(this.helpButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Left)), ((Syncfusion.Windows.Forms.Tools.FillType)(Syncfusion.Windows.Forms.Tools.FillType.None)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.helpButton_.Disable = ((System.Drawing.Image)(resources.GetObject("_helpButton.Disable")));
            this.helpButton_.HelpTopic = "";
            this.helpButton_.Location = new System.Drawing.Point(5, 9);
            this.helpButton_.MouseOver = ((System.Drawing.Image)(resources.GetObject("_helpButton.MouseOver")));
            this.helpButton_.Name = "_helpButton";
            this.helpButton_.Normal = ((System.Drawing.Image)(resources.GetObject("_helpButton.Normal")));
            this.helpButton_.Pressed = false;
            this.helpButton_.Selected = ((System.Drawing.Image)(resources.GetObject("_helpButton.Selected")));
            this.helpButton_.Size = new System.Drawing.Size(26, 26);
            this.helpButton_.TabIndex = 0;
            // 
            // bottomPanelLayout_
            // 
            this.bottomPanelLayout_.BottomMargin = 5;
            this.bottomPanelLayout_.ContainerControl = this.bottomPanel;
            this.bottomPanelLayout_.HorzFarMargin = 5;
            this.bottomPanelLayout_.HorzNearMargin = 5;
            this.bottomPanelLayout_.TopMargin = 5;
            // 
            // SettingsPolicyEditorForm
            // 
            this.AcceptButton = this.btnOK_;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel_;
            this.ClientSize = new System.Drawing.Size(593, 465);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.settingsPolicyTabControl_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SettingsPolicyEditorForm";
            this.Text = "SettingsPolicyEditorForm";
            ((System.ComponentModel.ISupportInitialize)(this.formLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.settingsPolicyTabControl_)).EndInit();
            this.bottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bottomPanelLayout_)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// BaseName is the executing assembly's name plus ".Strings", so an assembly named A gives
        /// A.Strings.
        /// </summary>
        private static class Strings
        {
            public const string FormTitle = "SettingsPolicyEditorForm_Title";
            public const string OkButtonText = "SettingsPolicyEditorForm_OkButton_Text";
            public const string CancelButtonText = "SettingsPolicyEditorForm_CancelButton_Text";
            public static readonly string BaseName = Assembly.GetExecutingAssembly().GetName().Name + ".Strings";
        }
    }
}
