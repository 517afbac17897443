/*
 * Edits a mobile message template held in a MessageCenterLayout through one subject box and one
 * multiline body box. Init casts the layout's template to MobileTemplate and fills both boxes.
 * UpdateLayout writes whatever the boxes hold back into the template and stores the template's
 * string form in the layout. Only subject edits raise a validity notification; the body is never
 * checked. Localize sets the font and label texts, and AdjustHeight fixes the control's height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;
using Caltavex.Common.Messaging;

namespace Caltavex
{
    /// <summary>
    /// Editor for the mobile message template: one subject and one body, where the single body is
    /// shared by every mobile body kind.
    /// </summary>
    public class MobileTemplateEditorControl : MessageTemplateEditor
    {
        /// <summary>
        /// Container handed to both GridBagLayouts in InitializeComponent; Dispose releases it and
        /// them with it.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Lays boxMobile_ out inside this control, filling it in both directions with a 5-pixel
        /// inset.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMain_;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox boxMobile_;
        private Xceed.Editors.WinTextBox txtBody_;
        /// <summary>
        /// Lays out the title, the subject label and box, and the body label and box inside
        /// boxMobile_.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblGroup_;
        private Xceed.Editors.WinTextBox txtSubject_;
        private LayoutLabel lblBody_;
        private LayoutLabel lblSubject_;
        private LayoutLabel lblTitle_;

        public MobileTemplateEditorControl()
            : base()
        {
            InitializeComponent();
        }


        #region IMessageTemplateEditor members
        public override void Localize(ResourceManager resourceManager)
        {
            Font = LocalizationUtils.NormalFont;

            // Each label is looked up by the matching Strings member; until this runs the labels
            // show their designer placeholder names.
            lblTitle_.Text = LocalizationUtils.GetString<Strings>(resourceManager, Strings.Title);
            lblSubject_.Text = LocalizationUtils.GetString<Strings>(resourceManager, Strings.Subject);
            lblBody_.Text = LocalizationUtils.GetString<Strings>(resourceManager, Strings.Body);
        }

        public override void Init(MessageCenterLayout layout)
        {
            // The cast throws InvalidCastException if the layout's template is not a
            // MobileTemplate.
            MobileTemplate template1_ = (MobileTemplate)layout.GetTemplate();

            txtSubject_.TextBoxArea.Text = template1_.Subject;
            // Subscribed after the subject is loaded, so filling it in does not raise a validity
            // change.
            txtSubject_.TextBoxArea.TextChanged += new EventHandler(TextChanged_);
            // Only the Notification body is shown; saving copies this text to every body kind.
            txtBody_.TextBoxArea.Text = template1_.GetBody(MobileBodyType.Notification);
        }

        public override void UpdateLayout(MessageCenterLayout layout, Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
.Modules.AdministrativeSettings.EndUserMessages.EndUserMessagesComponentsDataSource componentsDataSoruce)
        {
            // Same cast as in Init, so a layout holding another template type throws here too.
            MobileTemplate template1_ = (MobileTemplate)layout.GetTemplate();

            template1_.Subject = txtSubject_.TextBoxArea.Text;
            // Every MobileBodyType value gets the same body text, so any distinct per-kind bodies
            // are replaced on save.
            foreach (MobileBodyType mobileBodyType1_ in Enum.GetValues(typeof(MobileBodyType)))
            {
                template1_.SetBody(mobileBodyType1_, txtBody_.TextBoxArea.Text);
            }

            // The edited template is written back into the layout as its string form.
            layout.Layout = template1_.ToString();
        }


        public override int AdjustHeight()
        {
            SuspendLayout();

            // Fixed height, whatever the content or font.
            int newHeight = 200;
            Size minSize_ = new Size(Width, newHeight);
            // Both the base field and MinimumSize get the current width and a height of 200, so
            // the control cannot be shrunk below that height.
            this.minimumSize_ = minSize_;
            Height = newHeight;
            MinimumSize = minSize_;

            ResumeLayout(false);

            // Returns the height just applied, 200.
            return newHeight;
        }
        #endregion


        private void TextChanged_(object sender, EventArgs e)
        {
            // A subject of only whitespace counts as empty, so the message is reported invalid.
            bool state = !(txtSubject_.TextBoxArea.Text.Trim() == String.Empty);
            FireValidMessageStateChanged_(state);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only when disposing is true; a finalizer call passes
            // false and goes straight to the base.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Resource keys read by Localize, one for each label text.
        /// </summary>
        private enum Strings
        {
            Title,
            Subject,
            Body
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.boxMobile_ = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.txtBody_ = new Xceed.Editors.WinTextBox();
            this.txtSubject_ = new Xceed.Editors.WinTextBox();
            this.lblBody_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblSubject_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblTitle_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.gblGroup_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
            this.boxMobile_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtBody_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSubject_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gblGroup_)).BeginInit();
            this.SuspendLayout();
            // 
            // gblMain_
            // 
            this.gblMain_.ContainerControl = this;
            this.gblMain_.SetConstraints(this.boxMobile_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 5, 5), 0, 0, false));
            this.boxMobile_.Controls.Add(this.txtBody_);
            this.boxMobile_.Controls.Add(this.txtSubject_);
            this.boxMobile_.Controls.Add(this.lblBody_);
            this.boxMobile_.Controls.Add(this.lblSubject_);
            this.boxMobile_.Controls.Add(this.lblTitle_);
            this.boxMobile_.Location = new System.Drawing.Point(5, 5);
            this.gblMain_.SetMinimumSize(this.boxMobile_, new System.Drawing.Size(466, 212));
            this.boxMobile_.Name = "boxMobile_";
            this.boxMobile_.PreferredSize = new System.Drawing.Size(466, 212);
            this.gblMain_.SetPreferredSize(this.boxMobile_, new System.Drawing.Size(466, 212));
            this.boxMobile_.Size = new System.Drawing.Size(466, 212);
            this.boxMobile_.TabIndex = 0;
            this.boxMobile_.TabStop = false;
            // 
            // txtBody_
            // 
            this.gblGroup_.SetConstraints(this.txtBody_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(15, 5, 15, 10), 0, 0, false));
            this.txtBody_.DropDownButton = null;
            this.txtBody_.Location = new System.Drawing.Point(15, 74);
            this.gblGroup_.SetMinimumSize(this.txtBody_, new System.Drawing.Size(346, 100));
            this.txtBody_.Name = "txtBody_";
            this.gblGroup_.SetPreferredSize(this.txtBody_, new System.Drawing.Size(346, 100));
            this.txtBody_.Size = new System.Drawing.Size(436, 128);
            this.txtBody_.TabIndex = 4;
            this.txtBody_.TextBoxArea.AcceptsReturn = true;
            this.txtBody_.TextBoxArea.Multiline = true;
            this.txtBody_.TextBoxArea.Name = "";
            this.txtBody_.TextBoxArea.TabIndex = 0;
            // 
            // txtSubject_
            // 
            this.gblGroup_.SetConstraints(this.txtSubject_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 15, 0), 0, 0, false));
            this.txtSubject_.DropDownButton = null;
            this.txtSubject_.Location = new System.Drawing.Point(100, 34);
            this.gblGroup_.SetMinimumSize(this.txtSubject_, new System.Drawing.Size(382, 20));
            this.txtSubject_.Name = "txtSubject_";
            this.gblGroup_.SetPreferredSize(this.txtSubject_, new System.Drawing.Size(382, 20));
            this.txtSubject_.Size = new System.Drawing.Size(351, 20);
            this.txtSubject_.TabIndex = 3;
            this.txtSubject_.TextBoxArea.Name = "";
            this.txtSubject_.TextBoxArea.TabIndex = 0;
            // 
            // lblBody_
            // 
            this.lblBody_.AutoSize = true;
            this.gblGroup_.SetConstraints(this.lblBody_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 0, 0), 0, 0, false));
            this.lblBody_.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblBody_.Location = new System.Drawing.Point(15, 56);
            this.lblBody_.Name = "lblBody_";
            this.lblBody_.Size = new System.Drawing.Size(55, 13);
            this.lblBody_.TabIndex = 2;
            this.lblBody_.Text = "lblBody_";
            // 
            // lblSubject_
            // 
            this.lblSubject_.AutoSize = true;
            this.gblGroup_.SetConstraints(this.lblSubject_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 0, 10), 0, 0, false));
            this.lblSubject_.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblSubject_.Location = new System.Drawing.Point(15, 33);
            this.lblSubject_.Name = "lblSubject_";
            this.lblSubject_.Size = new System.Drawing.Size(70, 13);
            this.lblSubject_.TabIndex = 1;
            this.lblSubject_.Text = "lblSubject_";
            // 
            // lblTitle_
            // 
            this.lblTitle_.AutoSize = true;
            this.gblGroup_.SetConstraints(this.lblTitle_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 10, 0, 10), 0, 0, false));
            this.lblTitle_.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblTitle_.Location = new System.Drawing.Point(15, 10);
            this.lblTitle_.Name = "lblTitle_";
            this.lblTitle_.Size = new System.Drawing.Size(52, 13);
            this.lblTitle_.TabIndex = 0;
            this.lblTitle_.Text = "lblTitle_";
            // 
            // gblGroup_
            // 
            this.gblGroup_.ContainerControl = this.boxMobile_;
            // 
            // MobileTemplateEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.boxMobile_);
            this.Name = "MobileTemplateEditorControl";
            this.Size = new System.Drawing.Size(476, 222);
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
            this.boxMobile_.ResumeLayout(false);
            this.boxMobile_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtBody_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSubject_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gblGroup_)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

    }

}
