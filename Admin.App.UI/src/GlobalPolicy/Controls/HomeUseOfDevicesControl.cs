/*
 * Edits home-use settings for devices: a master checkbox, a pair of radio buttons choosing full or
 * read-only access, a require-password checkbox and a note label, stacked in rows 0 to 4 of a
 * grid-bag layout. Each public property reads or writes one control's Checked state directly.
 * Private handlers keep the radio pair opposite to each other, enable the dependent controls only
 * while home use is allowed, and raise StateChanged after a change. The constructor runs two
 * handlers by hand so the initial enabled and checked state matches the checkbox defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls
{
    public class HomeUseOfDevicesControl : UserControl, IProvideLayoutInformation
    {
        #region Controls

        private IContainer components;
        private GridBagLayout gblControl_;
        private LayoutCheckBox cbxAllowHomeUsage_;
        private LayoutRadioButton radioAllowFullAccess_;
        private LayoutRadioButton radioAllowReadOnlyAccess_;
        private LayoutCheckBox cbxRequireMediaPassword_;
        private AutoSizeLabel lblAllowHomeUsageNote_;

        #endregion

        #region General

        private abstract class Strings
        {
            #region Home Use Of Devices
            public const string AllowHomeUsageCbxLabel =
                "SettingPolicyEditorForm_MediaEncryptionTab_HomeUseOfDevices_AllowHomeUsageCbxLabel";
            public const string AllowFullAccessRadioLabel =
                "SettingPolicyEditorForm_MediaEncryptionTab_HomeUseOfDevices_AllowFullAccessRadioLabel";
            public const string AllowReadOnlyAccessRadioLabel =
                "SettingPolicyEditorForm_MediaEncryptionTab_HomeUseOfDevices_AllowReadOnlyAccessRadioLabel";
            public const string RequireMediaPwdCbxLabel =
                "SettingPolicyEditorForm_MediaEncryptionTab_HomeUseOfDevices_RequireMediaPwdCbxLabel";
            public const string AllowHomeUsageNote =
                "SettingPolicyEditorForm_MediaEncryptionTab_HomeUseOfDevices_AllowHomeUsageNote";
            #endregion
        }

        public HomeUseOfDevicesControl()
        {
            InitializeComponent();

            // Order matters: the radio handler first checks read-only, because full access starts
            // unchecked. The home-usage handler then sees the unchecked box and disables both
            // radios and the password box. No StateChanged reaches anyone here, since nothing can
            // subscribe before the constructor returns. Null sender and arguments are harmless
            // because neither handler reads them.
            radioAllowFullAccess_CheckedChanged_(null, null);
            cbxAllowHomeUsage_CheckedChanged_(null, null);
        }

        #endregion

        #region Localization Method

        /// <summary>
        /// Replaces the designer placeholder texts by passing the given manager unchanged to
        /// LocalizationUtils for each of the five keys.
        /// </summary>
        public void Localize(ResourceManager resourceManger)
        {
            cbxAllowHomeUsage_.Text = LocalizationUtils.GetString(resourceManger,
                                                       Strings.AllowHomeUsageCbxLabel);
            cbxRequireMediaPassword_.Text = LocalizationUtils.GetString(resourceManger,
                                                           Strings.RequireMediaPwdCbxLabel);
            lblAllowHomeUsageNote_.Text = LocalizationUtils.GetString(resourceManger,
                                                           Strings.AllowHomeUsageNote);

            radioAllowFullAccess_.Text = LocalizationUtils.GetString(resourceManger,
                                                           Strings.AllowFullAccessRadioLabel);
            radioAllowReadOnlyAccess_.Text = LocalizationUtils.GetString(resourceManger,
                                                           Strings.AllowReadOnlyAccessRadioLabel);
        }

        #endregion

        #region Event

        /// <summary>
        /// Raised with EventArgs.Empty by every CheckedChanged handler below. One click can raise
        /// it more than once, because the handlers set each other's controls.
        /// </summary>
        public event EventHandler StateChanged;
        #endregion        
        
        #region Public Members

        public bool AllowHomeUsage
        {
            get
            {
                return cbxAllowHomeUsage_.Checked;
            }
            set
            {
                cbxAllowHomeUsage_.Checked = value;
            }
        }

        /// <summary>
        /// Setting this goes through the CheckedChanged handlers, so AllowReadOnlyAccess ends up
        /// the opposite value.
        /// </summary>
        public bool AllowFullAccess
        {
            get
            {
                return radioAllowFullAccess_.Checked;
            }
            set
            {
                radioAllowFullAccess_.Checked = value;
            }
        }

        public bool AllowReadOnlyAccess
        {
            get
            {
                return radioAllowReadOnlyAccess_.Checked;
            }
            set
            {
                radioAllowReadOnlyAccess_.Checked = value;
            }
        }

        public bool RequireMediaPassword
        {
            get
            {
                return cbxRequireMediaPassword_.Checked;
            }
            set
            {
                cbxRequireMediaPassword_.Checked = value;
            }
        }

        #endregion

        #region Layout Methods

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Browsable(true)]
        public new Size MinimumSize
        {
            // Adds the layout's near and far horizontal margins to the minimum layout width, and
            // its top and bottom margins to the height. For example, a 401-pixel minimum width
            // with margins of 5 on each side gives 411.
            get
            {
                int minimumWidth;
                int minimumHeight;

                Size minimumLayoutSize = gblControl_.MinimumLayoutSize();

                minimumWidth = minimumLayoutSize.Width +
                                gblControl_.HorzFarMargin +
                                gblControl_.HorzNearMargin;

                minimumHeight = gblControl_.MinimumLayoutSize().Height +
                                gblControl_.TopMargin +
                                gblControl_.BottomMargin;
                return new Size(minimumWidth, minimumHeight);
            }
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Browsable(true)]
        public new Size PreferredSize
        {
            // Same sum as MinimumSize, but built from the preferred layout size.
            get
            {
                int minimumWidth;
                int minimumHeight;

                Size preferredLayoutSize = gblControl_.PreferredLayoutSize();

                minimumWidth = preferredLayoutSize.Width +
                                gblControl_.HorzFarMargin +
                                gblControl_.HorzNearMargin;

                minimumHeight = gblControl_.PreferredLayoutSize().Height +
                                gblControl_.TopMargin +
                                gblControl_.BottomMargin;
                return new Size(minimumWidth, minimumHeight);
            }
        }

        #endregion        

        #region UI Event Handling

        /// <summary>
        /// The radios and the password box follow the checkbox's state. Unchecking also clears the
        /// password requirement; if it was set, that fires its own handler and so raises
        /// StateChanged once before this one. The radio choice is kept, only disabled.
        /// </summary>
        private void cbxAllowHomeUsage_CheckedChanged_(object sender, EventArgs e)
        {
            bool allowHomeUsage = cbxAllowHomeUsage_.Checked;

            radioAllowFullAccess_.Enabled = allowHomeUsage;
            radioAllowReadOnlyAccess_.Enabled = allowHomeUsage;
            cbxRequireMediaPassword_.Enabled = allowHomeUsage;

            if (!allowHomeUsage)
            {
                cbxRequireMediaPassword_.Checked = false;
            }

            if (StateChanged != null)
            {
                StateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Setting read-only to the opposite value fires its handler, which writes the already
        /// current value back to full access. The chain therefore stops after one round. On one
        /// click, subscribers see StateChanged from the read-only handler first, then from here.
        /// </summary>
        private void radioAllowFullAccess_CheckedChanged_(object sender, EventArgs e)
        {
            radioAllowReadOnlyAccess_.Checked = !radioAllowFullAccess_.Checked;

            if (StateChanged != null)
            {
                StateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Mirror of the full-access handler: whichever radio changes first decides the pair.
        /// </summary>
        private void radioAllowReadOnlyAccess_CheckedChanged_(object sender, EventArgs e)
        {
            radioAllowFullAccess_.Checked = !radioAllowReadOnlyAccess_.Checked;

            if (StateChanged != null)
            {
                StateChanged(this, EventArgs.Empty);
            }
        }

        private void cbxRequireMediaPassword_CheckedChanged_(object sender, EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The container owns only the grid-bag layout; base.Dispose releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both checkboxes start unchecked, so the constructor's handler calls leave every
        /// dependent control disabled and the password requirement off.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            gblControl_ = new GridBagLayout(components);
            cbxAllowHomeUsage_ = new LayoutCheckBox();
            radioAllowFullAccess_ = new LayoutRadioButton();
            radioAllowReadOnlyAccess_ = new LayoutRadioButton();
            cbxRequireMediaPassword_ = new LayoutCheckBox();
            lblAllowHomeUsageNote_ = new AutoSizeLabel();
            ((ISupportInitialize)gblControl_).BeginInit();
            SuspendLayout();
            // 
            // gblControl_
            // 
            gblControl_.ContainerControl = this;
            // 
            // cbxAllowHomeUsage_
            // 
            cbxAllowHomeUsage_.Checked = false;
            cbxAllowHomeUsage_.CheckState = CheckState.Unchecked;
            gblControl_.SetConstraints(cbxAllowHomeUsage_,
                new GridBagConstraints(0, 0, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            cbxAllowHomeUsage_.HGap = 6;
            cbxAllowHomeUsage_.Location = new Point(0, 11);
            gblControl_.SetMinimumSize(cbxAllowHomeUsage_, new Size(401, 16));
            cbxAllowHomeUsage_.Name = "layoutCheckBox1";
            cbxAllowHomeUsage_.PreferredSize = new Size(200, 24);
            gblControl_.SetPreferredSize(cbxAllowHomeUsage_, new Size(401, 16));
            cbxAllowHomeUsage_.Size = new Size(585, 24);
            cbxAllowHomeUsage_.TabIndex = 0;
            cbxAllowHomeUsage_.Text = "_cbxAllowHomeUsage";
            cbxAllowHomeUsage_.CheckedChanged += new EventHandler(cbxAllowHomeUsage_CheckedChanged_);
            // 
            // radioAllowFullAccess_
            // 
            radioAllowFullAccess_.AutoSize = true;
            gblControl_.SetConstraints(radioAllowFullAccess_,
                new GridBagConstraints(0, 1, 1, 1, 1, 0, AnchorTypes.West, FillType.None, new Insets(25, 5, 0, 0), 0, 0, false));
            radioAllowFullAccess_.Location = new Point(25, 32);
            radioAllowFullAccess_.Name = "_radioAllowFullAccess";
            radioAllowFullAccess_.Size = new Size(585, 17);
            radioAllowFullAccess_.TabIndex = 0;
            radioAllowFullAccess_.TabStop = true;
            radioAllowFullAccess_.Text = "_radioAllowFullAccess";
            radioAllowFullAccess_.UseVisualStyleBackColor = true;
            radioAllowFullAccess_.CheckedChanged += new EventHandler(radioAllowFullAccess_CheckedChanged_);
            // 
            // radioAllowReadOnlyAccess_
            // 
            radioAllowReadOnlyAccess_.AutoSize = true;
            gblControl_.SetConstraints(radioAllowReadOnlyAccess_,
                new GridBagConstraints(0, 2, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(25, 5, 0, 0), 0, 0, false));
            radioAllowReadOnlyAccess_.Location = new Point(25, 54);
            radioAllowReadOnlyAccess_.Name = "_radioAllowReadOnlyAccess";
            radioAllowReadOnlyAccess_.Size = new Size(585, 17);
            radioAllowReadOnlyAccess_.TabIndex = 1;
            radioAllowReadOnlyAccess_.TabStop = true;
            radioAllowReadOnlyAccess_.Text = "_radioAllowReadOnlyAccess";
            radioAllowReadOnlyAccess_.UseVisualStyleBackColor = true;
            radioAllowReadOnlyAccess_.CheckedChanged += new EventHandler(radioAllowReadOnlyAccess_CheckedChanged_);
            // 
            // cbxRequireMediaPassword_
            // 
            cbxRequireMediaPassword_.Checked = false;
            cbxRequireMediaPassword_.CheckState = CheckState.Unchecked;
            gblControl_.SetConstraints(cbxRequireMediaPassword_,
                new GridBagConstraints(0, 3, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 5, 0, 0), 0, 0, false));
            cbxRequireMediaPassword_.HGap = 6;
            cbxRequireMediaPassword_.Location = new Point(0, 76);
            cbxRequireMediaPassword_.Name = "layoutCheckBox1";
            cbxRequireMediaPassword_.PreferredSize = new Size(200, 24);
            cbxRequireMediaPassword_.Size = new Size(585, 24);
            cbxRequireMediaPassword_.TabIndex = 0;
            cbxRequireMediaPassword_.Text = "_cbxRequireMediaPassword";
            cbxRequireMediaPassword_.CheckedChanged += new EventHandler(cbxRequireMediaPassword_CheckedChanged_);
            // 
            // lblAllowHomeUsageNote_
            // 
            lblAllowHomeUsageNote_.AutoSize = true;
            gblControl_.SetConstraints(lblAllowHomeUsageNote_,
                new GridBagConstraints(0, 4, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 5, 0, 0), 0, 0, false));
            lblAllowHomeUsageNote_.Location = new Point(0, 105);
            lblAllowHomeUsageNote_.Name = "_lblAllowHomeUsageNote";
            lblAllowHomeUsageNote_.Size = new Size(585, 13);
            lblAllowHomeUsageNote_.TabIndex = 2;
            lblAllowHomeUsageNote_.Text = "_lblAllowHomeUsageNote";
            // 
            // HomeUseOfDevicesControl
            // 
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(lblAllowHomeUsageNote_);
            Controls.Add(radioAllowReadOnlyAccess_);
            Controls.Add(radioAllowFullAccess_);
            Controls.Add(cbxAllowHomeUsage_);
            Controls.Add(cbxRequireMediaPassword_);
            Name = "HomeUseOfDevicesControl";
            Size = new Size(585, 130);
            ((ISupportInitialize)gblControl_).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
