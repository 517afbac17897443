/*
 * A Windows Forms user control offering two radio buttons, one to store logs on the server and one
 * to store them locally. StoreLogsOnServer reads and sets the choice, CheckedChanged passes the
 * local button's changes on to subscribers, and Localize fills both labels from resource keys. The
 * sizes it reports for layout come from its grid bag layout, not from stored values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.UI.Common.Controls.Layout;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls
{
    public class LogRepositorySelectionControl : UserControl, IProvideLayoutInformation
    {
        #region Strings class

        /// <summary>
        /// Resource keys shared by Localize and GetLocalizedGlobalDescription, so each label and
        /// its description use the same string.
        /// </summary>
        private abstract class Strings
        {
            public const string RB_STORE_LOGS_ON_SERVER = "SettingPolicyEditorForm_Tabs_GeneralTab_rbStoreLogsOnServer";
            public const string RB_STORE_LOGS_LOCAL = "SettingPolicyEditorForm_Tabs_GeneralTab_rbStoreLogsLocally";
        }

        #endregion

        public LogRepositorySelectionControl()
        {
            InitializeComponent();

            // Subscribe to inner controls events
            this.radioStoreLogsLocal_.CheckedChanged += new EventHandler(CheckedChanged_);
        }

        // Routes inner controls events to subscribers
        void CheckedChanged_(object sender, EventArgs e)
        {
            // With no subscribers the event field is null, so raising it unchecked would throw.
            if (CheckedChanged != null)
            {
                // The sender is this control, not the inner radio button.
                CheckedChanged(this, e);
            }
        }

        #region Localization Methods

        public void Localize(ResourceManager resourceManager)
        {
            this.radioStoreLogsOnServer_.Text = LocalizationUtils.GetString(resourceManager, Strings.RB_STORE_LOGS_ON_SERVER);
            this.radioStoreLogsLocal_.Text = LocalizationUtils.GetString(resourceManager, Strings.RB_STORE_LOGS_LOCAL);
        }

        /// <summary>
        /// Static so a caller can describe a stored setting without a control instance; true yields
        /// the server label text and false yields the local one.
        /// </summary>
        public static string GetLocalizedGlobalDescription(ResourceManager resourceManager, bool storeLogsOnServer)
        {
            if (storeLogsOnServer)
                return LocalizationUtils.GetString(resourceManager, Strings.RB_STORE_LOGS_ON_SERVER);
            else
                return LocalizationUtils.GetString(resourceManager, Strings.RB_STORE_LOGS_LOCAL);
        }

        #endregion

        public bool StoreLogsOnServer
        {
            // Only the server button is read, so the state with neither button checked returns
            // false, the same as local.
            get { return this.radioStoreLogsOnServer_.Checked; }
            set
            {
                // Both buttons are set, because setting the server button to false alone would
                // leave neither checked.
                this.radioStoreLogsOnServer_.Checked = value;
                this.radioStoreLogsLocal_.Checked = !value;
            }
        }

        public event EventHandler CheckedChanged;

        #region IProvideLayoutInformation Members

        /// <summary>
        /// Hides Control.MinimumSize, so only reads through this class's type get the size computed
        /// by the layout.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public new Size MinimumSize
        {
            get { return gblMain_.MinimumLayoutSize(); }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public new Size PreferredSize
        {
            get { return gblMain_.PreferredLayoutSize(); }
        }

        #endregion

        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.radioStoreLogsOnServer_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.radioStoreLogsLocal_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
            this.SuspendLayout();
            // 
            // gblMain_
            // 
            this.gblMain_.ContainerControl = this;
            // 
            // radioStoreLogsOnServer_
            // 
            this.radioStoreLogsOnServer_.AutoSize = true;
            this.gblMain_.SetConstraints(this.radioStoreLogsOnServer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.radioStoreLogsOnServer_.Location = new System.Drawing.Point(0, 5);
            this.gblMain_.SetMinimumSize(this.radioStoreLogsOnServer_, new System.Drawing.Size(170, 17));
            this.radioStoreLogsOnServer_.Name = "_radioStoreLogsOnServer";
            this.gblMain_.SetPreferredSize(this.radioStoreLogsOnServer_, new System.Drawing.Size(170, 17));
            this.radioStoreLogsOnServer_.Size = new System.Drawing.Size(170, 17);
            this.radioStoreLogsOnServer_.TabIndex = 1;
            this.radioStoreLogsOnServer_.TabStop = true;
            this.radioStoreLogsOnServer_.Text = "_radioStoreLogsOnServer";
            this.radioStoreLogsOnServer_.UseVisualStyleBackColor = true;
            // 
            // radioStoreLogsLocal_
            // 
            this.radioStoreLogsLocal_.AutoSize = true;
            this.gblMain_.SetConstraints(this.radioStoreLogsLocal_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom | Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.radioStoreLogsLocal_.Location = new System.Drawing.Point(0, 27);
            this.gblMain_.SetMinimumSize(this.radioStoreLogsLocal_, new System.Drawing.Size(148, 17));
            this.radioStoreLogsLocal_.Name = "_radioStoreLogsLocal";
            this.gblMain_.SetPreferredSize(this.radioStoreLogsLocal_, new System.Drawing.Size(148, 17));
            this.radioStoreLogsLocal_.Size = new System.Drawing.Size(148, 17);
            this.radioStoreLogsLocal_.TabIndex = 3;
            this.radioStoreLogsLocal_.TabStop = true;
            this.radioStoreLogsLocal_.Text = "_radioStoreLogsLocal";
            this.radioStoreLogsLocal_.UseVisualStyleBackColor = true;
            // 
            // LogRepositorySelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioStoreLogsLocal_);
            this.Controls.Add(this.radioStoreLogsOnServer_);
            this.Name = "LogRepositorySelectionControl";
            this.Size = new System.Drawing.Size(170, 50);
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMain_;
        private LayoutRadioButton radioStoreLogsOnServer_;
        private LayoutRadioButton radioStoreLogsLocal_;

        #endregion
    }
}
