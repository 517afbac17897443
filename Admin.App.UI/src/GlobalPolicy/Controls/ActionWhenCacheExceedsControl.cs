/*
 * A two-choice radio control that edits one boolean: whether the no-shadow option is chosen or
 * written files are blocked. AllowNoShadow reads the first button and sets both, changes of the
 * first button are forwarded as CheckedChanged, and the layout sizes come from the grid-bag
 * layout. A static helper returns the same localized text as the chosen button, for use outside
 * the control.
 */
using System;
using System.Resources;
using Syncfusion.Windows.Forms.Tools;

using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls
{
    public class ActionWhenCacheExceedsControl : System.Windows.Forms.UserControl, IProvideLayoutInformation
    {
        #region Strings
        /// <summary>
        /// Resource keys shared by Localize and GetLocalizedGlobalDescription, so the summary text
        /// matches the button labels.
        /// </summary>
        private abstract class Strings
        {
            public const string RB_ALLOW_NO_SHADOW = "SettingPolicyEditorForm_Tabs_GeneralTab_rbAllowNoShadow";
            public const string RB_BLOCK_WRITTEN_FILES = "SettingPolicyEditorForm_Tabs_GeneralTab_rbBlockWrittenFiles";
        }
        #endregion

        private System.ComponentModel.IContainer components;
        private GridBagLayout gblMain_;
        private LayoutRadioButton radioAllowNoShadow_;
        private LayoutRadioButton radioBlockWrittenFiles_;

        public ActionWhenCacheExceedsControl()
        {
            InitializeComponent();
            // Only this button is hooked; because AllowNoShadow writes both buttons, any change of
            // the value flips this one and raises CheckedChanged.
            radioAllowNoShadow_.CheckedChanged += radioAllowNoShadow_CheckedChanged_;
        }

        public void Localize(ResourceManager resourceManager)
        {
            radioAllowNoShadow_.Text = LocalizationUtils.GetString(resourceManager, Strings.RB_ALLOW_NO_SHADOW);
            radioBlockWrittenFiles_.Text = LocalizationUtils.GetString(resourceManager, Strings.RB_BLOCK_WRITTEN_FILES);
        }

        public static string GetLocalizedGlobalDescription(ResourceManager resourceManager, bool allowNoShadow)
        {
            // For example, true returns the allow-no-shadow label text, and false returns the
            // block-written-files label text.
            if (allowNoShadow)
            {
                return LocalizationUtils.GetString(resourceManager, Strings.RB_ALLOW_NO_SHADOW);
            }

            return LocalizationUtils.GetString(resourceManager, Strings.RB_BLOCK_WRITTEN_FILES);
        }

        public bool AllowNoShadow
        {
            get { return radioAllowNoShadow_.Checked; }
            set
            {
                radioAllowNoShadow_.Checked = value;
                // Both buttons are set explicitly, so the pair ends with exactly one checked
                // whatever the container's grouping does.
                radioBlockWrittenFiles_.Checked = !value;
            }
        }

        public event EventHandler CheckedChanged;

        #region IProvideLayoutInformation Members

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public System.Drawing.Size MinimumSize
        {
            get
            {
                // Asked of the grid-bag layout on every read rather than stored.
                return gblMain_.MinimumLayoutSize();
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public System.Drawing.Size PreferredSize
        {
            get
            {
                return gblMain_.PreferredLayoutSize();
            }
        }

        #endregion

        #region Event Handlers
        private void radioAllowNoShadow_CheckedChanged_(object sender, EventArgs e)
        {
            if (CheckedChanged != null)
            {
                CheckedChanged(this, e);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// The two buttons sit in column 0, rows 0 and 1, each anchored west and stretched
        /// horizontally.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gblMain_ = new GridBagLayout(this.components);
            this.radioAllowNoShadow_ = new LayoutRadioButton();
            this.radioBlockWrittenFiles_ = new LayoutRadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
            this.SuspendLayout();
            // 
            // gblMain_
            // 
            this.gblMain_.ContainerControl = this;
            // 
            // radioAllowNoShadow_
            // 
            this.radioAllowNoShadow_.AutoSize = true;
            this.gblMain_.SetConstraints(this.radioAllowNoShadow_, new GridBagConstraints(0, 0, 1, 1, 1, 0, AnchorTypes.West, FillType.Horizontal, new Insets(0, 0, 0, 0), 0, 0, false));
            this.radioAllowNoShadow_.Location = new System.Drawing.Point(0, 8);
            this.radioAllowNoShadow_.Name = "_radioAllowNoShadow";
            this.radioAllowNoShadow_.Size = new System.Drawing.Size(151, 17);
            this.radioAllowNoShadow_.TabIndex = 22;
            this.radioAllowNoShadow_.TabStop = true;
            this.radioAllowNoShadow_.Text = "_radioAllowNoShadow";
            this.radioAllowNoShadow_.UseVisualStyleBackColor = true;
            // 
            // radioBlockWrittenFiles_
            // 
            this.radioBlockWrittenFiles_.AutoSize = true;
            this.gblMain_.SetConstraints(this.radioBlockWrittenFiles_, new GridBagConstraints(0, 1, 1, 1, 1, 0, AnchorTypes.West, FillType.Horizontal, new Insets(0, 0, 0, 0), 0, 0, false));
            this.radioBlockWrittenFiles_.Location = new System.Drawing.Point(0, 25);
            this.radioBlockWrittenFiles_.Name = "_radioBlockWrittenFiles";
            this.radioBlockWrittenFiles_.Size = new System.Drawing.Size(157, 17);
            this.radioBlockWrittenFiles_.TabIndex = 23;
            this.radioBlockWrittenFiles_.TabStop = true;
            this.radioBlockWrittenFiles_.Text = "_radioBlockWrittenFiles";
            this.radioBlockWrittenFiles_.UseVisualStyleBackColor = true;
            // 
            // ActionWhenCacheExceedsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioAllowNoShadow_);
            this.Controls.Add(this.radioBlockWrittenFiles_);
            this.Name = "ActionWhenCacheExceedsControl";
            this.Size = new System.Drawing.Size(397, 50);
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
