/*
 * A read-only multi-line text box showing alert destinations, with a description label above it
 * and a button that raises ChangeAlertDestinationClicked for the host to handle. The text is read
 * and written only through AlertDestinations. The size properties take the layout's size, but
 * never less height than the text box plus the label plus a margin.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls
{
    public class AlertDestinationsControl : UserControl, IProvideLayoutInformation
    {
        #region Strings
        private abstract class Strings
        {
            public const string CHANGE_DESTINATIONS = "SettingPolicyEditorForm_Tabs_AlertsSettingsTab_selectBtn";
            public const string DESTINATIONS_DESCRIPTION = "SettingPolicyEditorForm_Tabs_AlertsSettingsTab_destinationsTopLbl";
        }
        #endregion

        private System.ComponentModel.IContainer components;
        private GridBagLayout gblMain_;
        private LayoutPanel pushLeftPanel_;
        private LayoutXPButton btnChangeAlertDest_;
        private Xceed.Editors.WinTextBox txtAlertDest_;
        private AutoSizeLabel lblAlertDestDesc_;

        public AlertDestinationsControl()
        {
            InitializeComponent();
            // The button does no editing itself; it only forwards the click.
            btnChangeAlertDest_.Click += btnChangeAlertDest_Click_;
        }

        public void Localize(ResourceManager resourceManager)
        {
            btnChangeAlertDest_.Text = LocalizationUtils.GetString(resourceManager, Strings.CHANGE_DESTINATIONS);
            lblAlertDestDesc_.Text = LocalizationUtils.GetString(resourceManager, Strings.DESTINATIONS_DESCRIPTION);
        }

        public string AlertDestinations
        {
            get { return txtAlertDest_.TextBoxArea.Text; }
            // Reads and writes the inner TextBoxArea, not the outer editor's Text.
            set { txtAlertDest_.TextBoxArea.Text = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public new System.Drawing.Size MinimumSize
        {
            get
            {
                int width = gblMain_.MinimumLayoutSize().Width;
                // Height floor: with the designer sizes of 91 for the text box and 13 for the
                // label this is 91 + 13 + 10 = 114 pixels, used whenever the layout reports less.
                int height = Math.Max(gblMain_.MinimumLayoutSize().Height, txtAlertDest_.Height + lblAlertDestDesc_.Height + 10);
                return new System.Drawing.Size(width, height);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public new System.Drawing.Size PreferredSize
        {
            get
            {
                int width = gblMain_.PreferredLayoutSize().Width;
                // Same floor as MinimumSize, applied to the preferred height.
                int height = Math.Max(gblMain_.PreferredLayoutSize().Height, txtAlertDest_.Height + lblAlertDestDesc_.Height + 10);
                return new System.Drawing.Size(width, height);
            }
        }

        public event EventHandler ChangeAlertDestinationClicked;

        private void btnChangeAlertDest_Click_(object sender, EventArgs e)
        {
            if (ChangeAlertDestinationClicked != null)
            {
                ChangeAlertDestinationClicked(this, e);
            }
        }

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
        /// Grid: the label spans columns 0-2 of row 0, the text box fills column 0 over rows 1-2,
        /// and the button sits in column 1 anchored bottom-left in row 2. A zero-size filler in
        /// column 3 with weight 1 takes any spare width.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gblMain_ = new GridBagLayout(this.components);
            this.pushLeftPanel_ = new LayoutPanel();
            this.btnChangeAlertDest_ = new LayoutXPButton();
            this.txtAlertDest_ = new Xceed.Editors.WinTextBox();
            this.lblAlertDestDesc_ = new AutoSizeLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAlertDest_)).BeginInit();
            this.SuspendLayout();
            // 
            // gblMain_
            // 
            this.gblMain_.ContainerControl = this;
            // 
            // pushLeftPanel_
            // 
            this.gblMain_.SetConstraints(this.pushLeftPanel_, new GridBagConstraints(3, 2, 1, 1, 1, 0, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            this.pushLeftPanel_.Location = new System.Drawing.Point(0, 0);
            this.pushLeftPanel_.Name = "_pushLeftPanel";
            this.pushLeftPanel_.PreferredSize = new System.Drawing.Size(0, 0);
            this.pushLeftPanel_.Size = new System.Drawing.Size(0, 0);
            this.pushLeftPanel_.TabIndex = 9;
            // 
            // btnChangeAlertDest_
            // 
            this.btnChangeAlertDest_.AutoSize = true;
            this.gblMain_.SetConstraints(this.btnChangeAlertDest_, new GridBagConstraints(1, 2, 1, 1, 0, 0, AnchorTypes.SouthWest, FillType.None, new Insets(5, 0, 0, 0), 0, 0, false));
            this.btnChangeAlertDest_.HGap = 15;
            this.btnChangeAlertDest_.Location = new System.Drawing.Point(405, 107);
            this.btnChangeAlertDest_.Name = "_btnChangeAlertDest";
            this.btnChangeAlertDest_.Size = new System.Drawing.Size(148, 22);
            this.btnChangeAlertDest_.TabIndex = 8;
            this.btnChangeAlertDest_.Text = "_btnChangeAlertDest";
            this.btnChangeAlertDest_.UIStyle = Xceed.UI.UIStyle.System;
            // 
            // txtAlertDest_
            // 
            this.gblMain_.SetConstraints(this.txtAlertDest_, new GridBagConstraints(0, 1, 1, 2, 0, 0, AnchorTypes.West, FillType.Horizontal, new Insets(0, 0, 0, 0), 0, 0, false));
            this.txtAlertDest_.DropDownButton = null;
            this.txtAlertDest_.Location = new System.Drawing.Point(0, 38);
            this.gblMain_.SetMinimumSize(this.txtAlertDest_, new System.Drawing.Size(400, 91));
            this.txtAlertDest_.MinimumSize = new System.Drawing.Size(150, 91);
            this.txtAlertDest_.Name = "_txtAlertDest";
            this.gblMain_.SetPreferredSize(this.txtAlertDest_, new System.Drawing.Size(400, 91));
            this.txtAlertDest_.Size = new System.Drawing.Size(400, 91);
            this.txtAlertDest_.TabIndex = 7;
            this.txtAlertDest_.TextBoxArea.Multiline = true;
            this.txtAlertDest_.TextBoxArea.Name = "";
            this.txtAlertDest_.TextBoxArea.ReadOnly = true;
            this.txtAlertDest_.TextBoxArea.ScrollBars = ScrollBars.Vertical;
            this.txtAlertDest_.TextBoxArea.TabIndex = 0;
            this.txtAlertDest_.UIStyle = Xceed.UI.UIStyle.System;
            // 
            // lblAlertDestDesc_
            // 
            this.lblAlertDestDesc_.AutoSize = true;
            this.gblMain_.SetConstraints(this.lblAlertDestDesc_, new GridBagConstraints(0, 0, 3, 1, 0, 0, AnchorTypes.West, FillType.Vertical, new Insets(0, 0, 0, 5), 0, 0, false));
            this.lblAlertDestDesc_.Location = new System.Drawing.Point(0, 20);
            this.gblMain_.SetMinimumSize(this.lblAlertDestDesc_, new System.Drawing.Size(91, 13));
            this.lblAlertDestDesc_.Name = "_lblAlertDestDesc";
            this.gblMain_.SetPreferredSize(this.lblAlertDestDesc_, new System.Drawing.Size(91, 13));
            this.lblAlertDestDesc_.Size = new System.Drawing.Size(91, 13);
            this.lblAlertDestDesc_.TabIndex = 6;
            this.lblAlertDestDesc_.Text = "_lblAlertDestDesc";
            // 
            // AlertDestinationsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pushLeftPanel_);
            this.Controls.Add(this.btnChangeAlertDest_);
            this.Controls.Add(this.txtAlertDest_);
            this.Controls.Add(this.lblAlertDestDesc_);
            this.Name = "AlertDestinationsControl";
            this.Size = new System.Drawing.Size(580, 150);
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAlertDest_)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
