/*
 * Provides a modal dialog for editing one message center layout through an editor control chosen
 * by the layout type. The owner builds the form, calls Localize to set its texts, and shows it.
 * Pressing OK writes the editor's state into the layout the form holds. Preview writes the same
 * state into a clone of that layout and passes the clone to the previewer, so the held layout is
 * not updated. The editor reports whether its content is valid, and the form enables or disables
 * OK to match.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Xceed.UI;
using Caltavex.Common.Messaging;
using Caltavex.Utils.Resources;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Messaging;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages {
    public class GlobalEndUserMessageEditorFrm : Form {
        private MessageCenterLayout messageLayout_;
        private EndUserMessagesComponentsDataSource componentsDataSoruce_;
        private string securityAction_;
        private System.Resources.ResourceManager rsrcManager_;

        private IMessagePreviewer previewer_;

        private System.ComponentModel.IContainer components;
        private GridBagLayout gridBagLayout;
        private MessageTemplateEditor messageEditor_;
        private Caltavex.UI.Common.Controls.Basic.HelpButton btnHelp_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnOk;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCancel;
        private Caltavex.UI.Common.Controls.XP.XpButton btnPreviewDialog;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblTitle;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlBottomPlaceHolder;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlTopPlaceHolder;

        public abstract class Strings {
            public const string Prefix = "AdministrativeSettings_EndUserMessageEditorFrm_";
            public const string WindowTitle = "GlobalWindowTitle";
            public const string LabelTitlePrefix = "LabelTitle_";
            public const string BtnPreview = "BtnPreview";
            public const string BtnOk = "BtnOK";
            public const string BtnCancel = "BtnCancel";
        }

        public GlobalEndUserMessageEditorFrm(string action, MessageCenterLayout messageLayout, EndUserMessagesComponentsDataSource componentsDataSource, IMessagePreviewer previewer) {
            // This must come before InitializeComponent, because that method sets properties on
            // messageEditor_ and adds it to the form; with the order reversed it would dereference
            // null.
            messageEditor_ = MessageTemplateEditorFactory.GetMessageEditorControl(messageLayout.LayoutType);
            InitializeComponent();

            Icon = Caltavex.UI.Common.Utils.ControlUtils.CompanyIcon;

            messageLayout_ = messageLayout;
            componentsDataSoruce_ = componentsDataSource;
            securityAction_ = action;

            previewer_ = previewer;

            // initialize editors
            messageEditor_.Init(messageLayout);
            // OK keeps the enabled state set by the designer until the editor raises this event.
            messageEditor_.ValidMessageStateChanged += messageEditor__ValidMessageStateChanged;

            // Set only here, from the layout's ShowMessage at construction; nothing in this form
            // updates it later.
            btnPreviewDialog.Enabled = messageLayout.ShowMessage;

            btnHelp_.HelpTopic = HelpTopics.PolicyWorld.EndUserMessages.GlobalEditMessage;
        }

        public void Localize(System.Resources.ResourceManager mgr) {
            this.Font = LocalizationUtils.NormalFont;
            this.lblTitle.Font = LocalizationUtils.LargeFont;

            // this is used for building string resource names with suffix.
            this.Text = LocalizationUtils.GetString(mgr, Strings.Prefix + Strings.WindowTitle);
            // The resource name ends with the security action given to the constructor. For
            // example, action A looks up
            // AdministrativeSettings_EndUserMessageEditorFrm_LabelTitle_A, so each action needs
            // its own entry.
            this.lblTitle.Text = LocalizationUtils.GetString(mgr, Strings.Prefix + Strings.LabelTitlePrefix + securityAction_);
            this.btnPreviewDialog.Text = LocalizationUtils.GetString(mgr, Strings.Prefix + Strings.BtnPreview);
            this.btnOk.Text = LocalizationUtils.GetString(mgr, Strings.Prefix + Strings.BtnOk);
            this.btnCancel.Text = LocalizationUtils.GetString(mgr, Strings.Prefix + Strings.BtnCancel);

            rsrcManager_ = mgr;

            messageEditor_.Localize(mgr);
        }

        public MessageCenterLayout MessageLayout {
            get { return messageLayout_; }
            set { messageLayout_ = value; }
        }

        #region Event handlers

        /// <summary>
        /// Sizes the editor to its content first, then sets the form height from the grid bag
        /// layout plus a fixed 60. Layout is suspended so both changes apply in one pass.
        /// </summary>
        private void GlobalEndUserMessageEditorFrm_Load_(object sender, EventArgs e) {
            this.SuspendLayout();

            // housekeeping - set right sizes for GUI
            messageEditor_.Height = messageEditor_.AdjustHeight();
            this.Height = Caltavex.UI.Common.Utils.ControlUtils.CalcaulateControlHeightWithGridBag(this, gridBagLayout) + 60;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// btnOk has DialogResult.OK, so the form closes after this handler. The edits go into
        /// messageLayout_, which is the caller's layout object unless the MessageLayout setter
        /// replaced it.
        /// </summary>
        private void BtnOk_Click_(object sender, EventArgs e) { // save the data
            messageEditor_.UpdateLayout(messageLayout_, componentsDataSoruce_);
        }

        private void BtnPreviewDialog_Click_(object sender, EventArgs e) { // prepare relvant data
            previewer_.PreviewLayout(PreparePreviewMessage_(), this);
        }

        /// <summary>
        /// The edits go into the layout returned by CloneLayout, not into messageLayout_, so a
        /// preview does not itself write to the held layout.
        /// </summary>
        MessageCenterLayout PreparePreviewMessage_() {
            MessageCenterLayout previeLayout = MessageCenterLayoutUtils.CloneLayout(messageLayout_);
            messageEditor_.UpdateLayout(previeLayout, componentsDataSoruce_);
            return previeLayout;
        }

        /// <summary>
        /// Receives the editor's validity; true enables OK and false disables it.
        /// </summary>
        void messageEditor__ValidMessageStateChanged(bool state) {
            btnOk.Enabled = state;
        }
        #endregion

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Arranges a four-column grid. Row 0 holds the title, a spacer panel and Preview, which
        /// spans two columns. Row 1 holds the editor across all four columns. Row 2 holds Help, a
        /// spacer panel, OK and Cancel.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalEndUserMessageEditorFrm));
            this.gridBagLayout = new GridBagLayout(this.components);
            this.pnlTopPlaceHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.pnlBottomPlaceHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.btnPreviewDialog = new Caltavex.UI.Common.Controls.XP.XpButton();
            this.lblTitle = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this.btnHelp_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.btnOk = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            this.SuspendLayout();

            this.gridBagLayout.ContainerControl = this;

            this.gridBagLayout.SetConstraints(this.pnlTopPlaceHolder, new GridBagConstraints(1, 0, 1, 1, 1, 0, AnchorTypes.North, FillType.Horizontal, new Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlTopPlaceHolder.Location = new Point(404, 10);
            this.gridBagLayout.SetMinimumSize(this.pnlTopPlaceHolder, new Size(15, 14));
            this.pnlTopPlaceHolder.Name = "pnlTopPlaceHolder";
            this.pnlTopPlaceHolder.PreferredSize = new Size(15, 14);
            this.gridBagLayout.SetPreferredSize(this.pnlTopPlaceHolder, new Size(15, 14));
            this.pnlTopPlaceHolder.Size = new Size(15, 14);
            this.pnlTopPlaceHolder.TabIndex = 13;

            this.gridBagLayout.SetConstraints(this.pnlBottomPlaceHolder, new GridBagConstraints(1, 2, 1, 1, 1, 0, AnchorTypes.Center, FillType.Horizontal, new Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlBottomPlaceHolder.Location = new Point(404, 478);
            this.gridBagLayout.SetMinimumSize(this.pnlBottomPlaceHolder, new Size(15, 12));
            this.pnlBottomPlaceHolder.Name = "pnlBottomPlaceHolder";
            this.pnlBottomPlaceHolder.PreferredSize = new Size(15, 12);
            this.gridBagLayout.SetPreferredSize(this.pnlBottomPlaceHolder, new Size(15, 12));
            this.pnlBottomPlaceHolder.Size = new Size(15, 12);
            this.pnlBottomPlaceHolder.TabIndex = 12;

            this.btnPreviewDialog.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.btnPreviewDialog, new GridBagConstraints(2, 0, 2, 1, 0, 0, AnchorTypes.NorthEast, FillType.None, new Insets(0, 0, 10, 0), 0, 0, false));
            this.btnPreviewDialog.Location = new Point(444, 10);
            this.btnPreviewDialog.Name = "btnPreviewDialog";
            this.btnPreviewDialog.Size = new Size(101, 23);
            this.btnPreviewDialog.TabIndex = 11;
            this.btnPreviewDialog.Text = "Preview Dialog";
            this.btnPreviewDialog.UseVisualStyleBackColor = true;
            this.btnPreviewDialog.Click += new EventHandler(this.BtnPreviewDialog_Click_);

            this.gridBagLayout.SetConstraints(this.lblTitle, new GridBagConstraints(0, 0, 1, 1, 1, 0, AnchorTypes.Center, FillType.Horizontal, new Insets(10, 0, 0, 0), 0, 0, false));
            this.lblTitle.Location = new Point(10, 14);
            this.gridBagLayout.SetMinimumSize(this.lblTitle, new Size(394, 14));
            this.lblTitle.Name = "lblTitle";
            this.gridBagLayout.SetPreferredSize(this.lblTitle, new Size(394, 14));
            this.lblTitle.Size = new Size(394, 14);
            this.lblTitle.TabIndex = 10;

            this.gridBagLayout.SetConstraints(this.btnHelp_, new GridBagConstraints(0, 2, 1, 1, 0, 0, AnchorTypes.SouthWest, FillType.None, new Insets(10, 0, 0, 5), 0, 0, false));
            this.btnHelp_.Disable = ((Image)(resources.GetObject("_btnHelp.Disable")));
            this.btnHelp_.Location = new Point(10, 471);
            this.btnHelp_.MouseOver = ((Image)(resources.GetObject("_btnHelp.MouseOver")));
            this.btnHelp_.Name = "_btnHelp";
            this.btnHelp_.Normal = ((Image)(resources.GetObject("_btnHelp.Normal")));
            this.btnHelp_.Pressed = false;
            this.btnHelp_.Selected = ((Image)(resources.GetObject("_btnHelp.Selected")));
            this.btnHelp_.Size = new Size(22, 22);
            this.btnHelp_.TabIndex = 8;

            this.btnOk.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.btnOk, new GridBagConstraints(2, 2, 1, 1, 0, 0, AnchorTypes.SouthEast, FillType.None, new Insets(0, 0, 0, 5), 0, 0, false));
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.HGap = 15;
            this.btnOk.Location = new Point(419, 470);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(54, 23);
            this.btnOk.TabIndex = 7;
            this.btnOk.Text = "OK ";
            this.btnOk.UIStyle = UIStyle.System;
            this.btnOk.Click += new EventHandler(this.BtnOk_Click_);

            this.btnCancel.AutoSize = true;
            this.btnCancel.BackColor = SystemColors.Control;
            this.gridBagLayout.SetConstraints(this.btnCancel, new GridBagConstraints(3, 2, 1, 1, 0, 0, AnchorTypes.SouthEast, FillType.None, new Insets(0, 0, 10, 5), 0, 0, false));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.HGap = 15;
            this.btnCancel.Location = new Point(473, 470);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(72, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UIStyle = UIStyle.System;

            this.gridBagLayout.SetConstraints(this.messageEditor_, new GridBagConstraints(0, 1, 4, 1, 0, 0, AnchorTypes.NorthWest, FillType.None, new Insets(15, 10, 0, 10), 0, 0, false));
            this.messageEditor_.Location = new Point(15, 43);
            this.messageEditor_.MinimumSize = new Size(538, 417);
            this.messageEditor_.Name = "_messageEditor";
            this.messageEditor_.Size = new Size(538, 417);
            this.messageEditor_.TabIndex = 0;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(222, 223, 226);
            this.ClientSize = new Size(555, 509);
            this.Controls.Add(this.pnlTopPlaceHolder);
            this.Controls.Add(this.pnlBottomPlaceHolder);
            this.Controls.Add(this.btnPreviewDialog);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnHelp_);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.messageEditor_);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GlobalEndUserMessageEditorFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Edit global end user message";
            this.Load += new EventHandler(this.GlobalEndUserMessageEditorFrm_Load_);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
