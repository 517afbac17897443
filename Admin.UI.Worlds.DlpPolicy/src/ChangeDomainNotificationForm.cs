/*
 * Shows a fixed-size modal confirmation dialog: a warning icon and message in a center panel above
 * a row of confirm, reject and cancel buttons, placed by border and grid-bag layout managers. The
 * constructor builds the controls and gives the buttons equal sizes. The caller then calls
 * Localize to pick the mode, which opens the string resources and sets the caption, message and
 * button texts, and hides the reject button in OK/cancel mode. Each click handler sets
 * DialogResult and closes the form. The confirm handler reads the reject button's visibility to
 * tell the modes apart. Closing releases the resource manager that Localize stored.
 */
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Xceed.Grid;
using Xceed.UI;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;
    using Caltavex.UI.Common.Controls.Layout;
    using Caltavex.Utils.Resources;

    /// <summary>
    /// Confirmation dialog. In yes/no/cancel mode it returns Yes, No or Cancel, and in OK/cancel
    /// mode it returns OK or Cancel. Localize must be called before the form is shown, because the
    /// Closed handler releases the resource set that Localize opens.
    /// </summary>
    public class ChangeDomainNotificationForm : Form
    {
        /// <summary>
        /// Null until Localize runs. It is kept for the life of the form so the Closed handler can
        /// release it.
        /// </summary>
        private ResourceManager resourceManager_;

        private Syncfusion.Windows.Forms.Tools.BorderLayout BL_FormLayout;
        private System.Windows.Forms.Panel bottomPanel_;
        private System.Windows.Forms.Panel centerPanel_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_BottomPanel;
        private LayoutXPButton cancelButton_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_CenterPanel;
        private AutoSizeLabel messageAHL_;
        private PictureBox warningPictureBox_;
        private LayoutXPButton confirmButton_;
        /// <summary>
        /// Its Visible flag also records the dialog mode, and confirmButton_Click_ reads that flag.
        /// </summary>
        private LayoutXPButton rejectButton_;

        private System.ComponentModel.IContainer components;

        public ChangeDomainNotificationForm()
        {
            InitializeComponent();

            // Must run after InitializeComponent, since it resizes the buttons created there.
            Init_();
        }

        protected override void Dispose(bool disposing)
        {
            // The three layout managers are created with this container, so they are disposed
            // here. Child controls are disposed by the base Form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void Init_()
        {
            InitButtons_();
        }

        /// <summary>
        /// Keeps the message label the same color as the form. InitializeComponent assigns
        /// BackColor after creating messageAHL_, so that order must be kept.
        /// </summary>
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                // This setter runs during InitializeComponent. If BackColor were assigned before
                // messageAHL_ exists, this line would throw a NullReferenceException.
                messageAHL_.BackColor = value;
            }
        }

        /// <summary>
        /// Gives all three buttons the width of the widest so they line up evenly. AutoSize is
        /// turned off first so the assigned size is kept. With the designer sizes 105, 110 and 114
        /// by 23, each button becomes 114 by 23.
        /// </summary>
        private void InitButtons_()
        {
            rejectButton_.AutoSize = confirmButton_.AutoSize = cancelButton_.AutoSize = false;
                
            int width = MaxWidth_(rejectButton_.Width, confirmButton_.Width, cancelButton_.Width);
            // The height is taken from confirmButton_ only. All three designer heights are 23, so
            // the heights do not change.
            Size size = new Size(width, confirmButton_.Height);
            rejectButton_.Size = confirmButton_.Size = cancelButton_.Size = size;
        }

        /// <summary>
        /// Returns the largest of the three widths. On a tie any of the equal values is returned,
        /// and they are the same number.
        /// </summary>
        private static int MaxWidth_(int w1, int w2, int w3)
        {
            // The comparisons are strict. For 105, 110, 114: 105 > 110 fails, 110 > 114 fails, so
            // 114 is returned. For 114, 114, 100: w1 > w2 fails, w2 > w3 holds, so w2 is returned.
            if (w1 > w2)
            {
                if (w1 > w3)
                    return w1;
                return w3;
            }
            if (w2 > w3)
                return w2;

            return w3;
        }

        /// <summary>
        /// The grid-bag column indices put confirm in column 0, reject in column 1 and cancel in
        /// column 2 of one row. The message label has a horizontal weight of 1 and a horizontal
        /// fill, so it takes any extra width beside the icon in column 0. Confirm is the
        /// AcceptButton (Enter) and cancel is the CancelButton (Esc).
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeDomainNotificationForm));
            this.BL_FormLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.bottomPanel_ = new System.Windows.Forms.Panel();
            this.rejectButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.cancelButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.confirmButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.centerPanel_ = new System.Windows.Forms.Panel();
            this.messageAHL_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.warningPictureBox_ = new System.Windows.Forms.PictureBox();
            this.GBL_BottomPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GBL_CenterPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.BL_FormLayout)).BeginInit();
            this.bottomPanel_.SuspendLayout();
            this.centerPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.warningPictureBox_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_BottomPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // BL_FormLayout
            // 
            this.BL_FormLayout.BottomMargin = 5;
            this.BL_FormLayout.ContainerControl = this;
            this.BL_FormLayout.HGap = 0;
            this.BL_FormLayout.HorzFarMargin = 5;
            this.BL_FormLayout.HorzNearMargin = 5;
            this.BL_FormLayout.VGap = 5;
            // 
            // bottomPanel_
            // 
            this.bottomPanel_.Controls.Add(this.rejectButton_);
            this.bottomPanel_.Controls.Add(this.cancelButton_);
            this.bottomPanel_.Controls.Add(this.confirmButton_);
            this.bottomPanel_.Location = new System.Drawing.Point(5, 146);
            this.bottomPanel_.Name = "_bottomPanel";
            this.BL_FormLayout.SetPosition(this.bottomPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.South);
            this.BL_FormLayout.SetPreferredSize(this.bottomPanel_, new System.Drawing.Size(200, 40));
            this.bottomPanel_.Size = new System.Drawing.Size(478, 40);
            this.bottomPanel_.TabIndex = 1;
            // 
            // rejectButton_
            // 
            this.GBL_BottomPanel.SetConstraints(this.rejectButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1,0,1,1,0,0,Syncfusion.Windows.Forms.Tools.AnchorTypes.None,Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0,0,10,0),0,0,false));
            this.rejectButton_.HGap = 15;
            this.rejectButton_.Location = new System.Drawing.Point(188, 9);
            this.rejectButton_.Name = "_rejectButton";
            this.rejectButton_.Size = new System.Drawing.Size(105, 23);
            this.rejectButton_.TabIndex = 1;
            this.rejectButton_.Text = "_rejectButton";
            this.rejectButton_.UIStyle = UIStyle.Office2003;
            this.rejectButton_.Click += new EventHandler(rejectButton_Click_);
            // 
            // cancelButton_
            // 
            this.GBL_BottomPanel.SetConstraints(this.cancelButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2,0,1,1,0,0,Syncfusion.Windows.Forms.Tools.AnchorTypes.None,Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0,0,0,0),0,0,false));
            this.cancelButton_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton_.HGap = 15;
            this.cancelButton_.Location = new System.Drawing.Point(303, 9);
            this.cancelButton_.Name = "_cancelButton";
            this.cancelButton_.Size = new System.Drawing.Size(110, 23);
            this.cancelButton_.TabIndex = 0;
            this.cancelButton_.Text = "_cancelButton";
            this.cancelButton_.UIStyle = UIStyle.Office2003;
            this.cancelButton_.Click += new System.EventHandler(this.cancelButton_Click_);
            // 
            // confirmButton_
            // 
            this.GBL_BottomPanel.SetConstraints(this.confirmButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0,0,1,1,0,0,Syncfusion.Windows.Forms.Tools.AnchorTypes.None,Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0,0,10,0),0,0,false));
            this.confirmButton_.HGap = 15;
            this.confirmButton_.Location = new System.Drawing.Point(64, 9);
            this.confirmButton_.Name = "_confirmButton";
            this.confirmButton_.Size = new System.Drawing.Size(114, 23);
            this.confirmButton_.TabIndex = 2;
            this.confirmButton_.Text = "_confirmButton";
            this.confirmButton_.UIStyle = UIStyle.Office2003;
            this.confirmButton_.Click += new System.EventHandler(this.confirmButton_Click_);
            // 
            // centerPanel_
            // 
            this.centerPanel_.Controls.Add(this.messageAHL_);
            this.centerPanel_.Controls.Add(this.warningPictureBox_);
            this.centerPanel_.Location = new System.Drawing.Point(5, 5);
            this.centerPanel_.Name = "_centerPanel";
            this.BL_FormLayout.SetPosition(this.centerPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this.BL_FormLayout.SetPreferredSize(this.centerPanel_, new System.Drawing.Size(200, 100));
            this.centerPanel_.Size = new System.Drawing.Size(478, 136);
            this.centerPanel_.TabIndex = 0;
            // 
            // messageAHL_
            // 
            this.messageAHL_.BackColor = System.Drawing.SystemColors.Control;
            this.GBL_CenterPanel.SetConstraints(this.messageAHL_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1,0,1,1,1,0,Syncfusion.Windows.Forms.Tools.AnchorTypes.None,Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0,0,0,0),0,0,false));
            this.messageAHL_.Cursor = System.Windows.Forms.Cursors.Default;
            this.messageAHL_.Location = new System.Drawing.Point(52, 61);
            this.GBL_CenterPanel.SetMinimumSize(this.messageAHL_, new System.Drawing.Size(416, 14));
            this.messageAHL_.Name = "_messageAHL";
            this.GBL_CenterPanel.SetPreferredSize(this.messageAHL_, new System.Drawing.Size(416, 14));
            this.messageAHL_.Size = new System.Drawing.Size(416, 14);
            this.messageAHL_.TabIndex = 0;
            this.messageAHL_.TabStop = false;
            // 
            // warningPictureBox_
            // 
            this.GBL_CenterPanel.SetConstraints(this.warningPictureBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0,0,1,1,0,0,Syncfusion.Windows.Forms.Tools.AnchorTypes.West,Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0,0,10,0),0,0,false));
            this.warningPictureBox_.Image = ((System.Drawing.Image)(resources.GetObject("_warningPictureBox.Image")));
            this.warningPictureBox_.Location = new System.Drawing.Point(10, 52);
            this.GBL_CenterPanel.SetMinimumSize(this.warningPictureBox_, new System.Drawing.Size(32, 32));
            this.warningPictureBox_.Name = "_warningPictureBox";
            this.GBL_CenterPanel.SetPreferredSize(this.warningPictureBox_, new System.Drawing.Size(32, 32));
            this.warningPictureBox_.Size = new System.Drawing.Size(32, 32);
            this.warningPictureBox_.TabIndex = 0;
            this.warningPictureBox_.TabStop = false;
            // 
            // GBL_BottomPanel
            // 
            this.GBL_BottomPanel.BottomMargin = 10;
            this.GBL_BottomPanel.ContainerControl = this.bottomPanel_;
            this.GBL_BottomPanel.HorzFarMargin = 10;
            this.GBL_BottomPanel.HorzNearMargin = 10;
            this.GBL_BottomPanel.TopMargin = 10;
            // 
            // GBL_CenterPanel
            // 
            this.GBL_CenterPanel.BottomMargin = 10;
            this.GBL_CenterPanel.ContainerControl = this.centerPanel_;
            this.GBL_CenterPanel.HorzFarMargin = 10;
            this.GBL_CenterPanel.HorzNearMargin = 10;
            this.GBL_CenterPanel.TopMargin = 10;
            // 
            // ChangeDomainNotificationForm
            // 
            this.AcceptButton = this.confirmButton_;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.CancelButton = this.cancelButton_;
            this.ClientSize = new System.Drawing.Size(488, 191);
            this.Controls.Add(this.centerPanel_);
            this.Controls.Add(this.bottomPanel_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeDomainNotificationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Change Domain";
            this.Closed += new System.EventHandler(this.ChangeDomainNotificationForm_Closed);
            ((System.ComponentModel.ISupportInitialize)(this.BL_FormLayout)).EndInit();
            this.bottomPanel_.ResumeLayout(false);
            this.centerPanel_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.warningPictureBox_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_BottomPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// This also runs on Esc, because the form's CancelButton performs a click on this button.
        /// </summary>
        private void cancelButton_Click_(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            // Closing ends ShowDialog with the result set above, and then the Closed handler runs.
            Close();
        }

        private void rejectButton_Click_(object sender, EventArgs e)
        {
            // This can only be reached in yes/no/cancel mode, because Localize hides the button in
            // the other mode.
            DialogResult = DialogResult.No;
            Close();
        }

        private void confirmButton_Click_(object sender, EventArgs e)
        {
            // The result depends on the mode. In OK/cancel mode the No button is hidden and
            // confirming gives DialogResult.OK. In yes/no/cancel mode it gives Yes.
            if (!rejectButton_.Visible)
            {
                // Pressing Enter gives the same result, since this button is the form's
                // AcceptButton.
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Yes;
            }
            Close();
        }

        private void ChangeDomainNotificationForm_Closed(object sender, EventArgs e)
        {
            // Frees the resource set opened in Localize, so Localize must have run before the form
            // closes.
            resourceManager_.ReleaseAllResources();
        }

        /// <summary>
        /// Set's the language in all the visual controls.
        /// </summary>
        public void Localize(bool yesNoCancelFlag)
        {
            // With both domains null, yes/no/cancel mode shows the all-rules message.
            Localize(yesNoCancelFlag, null,null);
        }

        /// <summary>
        /// In yes/no/cancel mode the message names both domains only when both are non-null.
        /// Otherwise it asks about changing all rules. OK/cancel mode ignores both domain
        /// arguments.
        /// </summary>
        public void Localize(bool yesNoCancelFlag, string newDomain, string currentDomain)
        {
            // The resource base name is the executing assembly's name plus ".Strings". The manager
            // is stored so the Closed handler can release it.
            resourceManager_ = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
            Text = LocalizationUtils.GetString(resourceManager_, Strings.CHANGE_DOMAIN_NOTIF_CAPTION);

            if (yesNoCancelFlag)
            {
                // If only one domain is non-null, for example newDomain "A" and currentDomain
                // null, the code still takes the else branch and shows the all-rules message.
                if (newDomain != null && currentDomain != null)
                {
                    // newDomain is the first format argument and currentDomain is the second.
                    messageAHL_.Text = LocalizationUtils.GetString(resourceManager_,
                                                                           Strings.CHANGE_DOMAIN_NOTIF_YES_NO_CANCEL_MSG,
                                                                           newDomain, currentDomain);
                } else
                {
                    messageAHL_.Text = LocalizationUtils.GetString(resourceManager_,
                                                                           Strings.CHANGE_ALL_POLICIES_YES_NO_CANCEL_MSG);
                }
                // The buttons were sized in the constructor with AutoSize off, so these texts do
                // not change their widths.
                confirmButton_.Text = LocalizationUtils.GetString(resourceManager_, Strings.YES);
                rejectButton_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NO);
                cancelButton_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CANCEL);
            }
            else
            {
                // The No button is hidden, so only confirm and cancel are left.
                rejectButton_.Visible = false;
                messageAHL_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CHANGE_DOMAIN_NOTIF_OK_CANCEL_MSG);
                // Because the reject button is now hidden, clicking this button returns
                // DialogResult.OK.
                confirmButton_.Text = LocalizationUtils.GetString(resourceManager_, Strings.OK);
                cancelButton_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CANCEL);
            }
        }

        #region Nested type: Strings

        /// <summary>
        /// Resource keys. Each name must exist in the assembly's ".Strings" resource.
        /// </summary>
        private abstract class Strings
        {
            // General
            public const string YES = "YES";
            /// <summary>
            /// The class is abstract and only holds constants, so it is never instantiated.
            /// </summary>
            public const string NO = "NO";
            public const string OK = "OK";
            public const string CANCEL = "CANCEL";
            public const string CHANGE_DOMAIN_NOTIF_CAPTION = "CHANGE_DOMAIN_NOTIF_CAPTION";
            public const string CHANGE_DOMAIN_NOTIF_OK_CANCEL_MSG = "CHANGE_DOMAIN_NOTIF_OK_CANCEL_MSG";
            public const string CHANGE_DOMAIN_NOTIF_YES_NO_CANCEL_MSG = "CHANGE_DOMAIN_NOTIF_YES_NO_CANCEL_MSG";
            public const string CHANGE_ALL_POLICIES_YES_NO_CANCEL_MSG = "CHANGE_ALL_POLICIES_YES_NO_CANCEL_MSG";
        }

        #endregion
    }
}
