/*
 * A white bar that shows up to three rows of text (a title, a bold notice and a link) inside a
 * gray center panel framed by lighter strips. GBL_CenterPanel places the frame strips and the
 * center panel on this control, while gridBagLayout1 stacks the three labels inside the center
 * panel. Each text setter shows its row only for non-empty text, and the panel kind switches the
 * rows as a group, so whichever was set last decides what is visible. Fonts are swapped for the
 * shared localization font after designer setup.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	/// <summary>
	/// Shows a title, a bold restricted-ports notice and a link, stacked in rows 0 to 2 of a framed
	/// center panel. At the default 480x80 size, the 4px side strips, 1px insets and 470px center
	/// give 4+1+470+1+4 = 480 across, and the 6px top and bottom strips give 6+1+66+1+6 = 80 down.
	/// </summary>
	public class InfoBarControl : System.Windows.Forms.UserControl
	{
        #region PanelType types

        /// <summary>
        /// The kind picks which rows are shown: Settings shows the title and link,
        /// SecurityNonDevice shows only the title, and DeviceRestricted shows all three.
        /// DeviceNoRestricted and None leave the current visibility as it was.
        /// </summary>
        public enum PanelTypes 
        {
            Settings,
            SecurityNonDevice,
            DeviceNoRestricted,
            DeviceRestricted,
            None
        }

        #endregion

        #region Fields

        private Syncfusion.Windows.Forms.Tools.BorderLayout _borderForm;
        /// <summary>
        /// This layout arranges the outer strips and the center panel on the control itself. The
        /// labels are laid out separately by gridBagLayout1, which is bound to layoutPanel2.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_CenterPanel;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.LinkLabel _linkLabel;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _restrictedLabel;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _panelWest;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _panelEast;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel1;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel7;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel _titleLabel;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel2;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
        private PanelTypes _panelType;
        private Color _borderColor;
        #endregion

        #region Properties

        public string TitleText
        {
            get 
            {
                return _titleLabel.Text;

            }
            set
            {
                _titleLabel.Text = value;
                // A null or empty title hides the label instead of leaving a blank row.
                _titleLabel.Visible = value != null && value.Length > 0;
            }
        }
        public string RestrictedPortsText
        {
            get 
            {
                return _restrictedLabel.Text;

            }
            set
            {
                _restrictedLabel.Text = value;
                // Same rule as the title: null or empty text hides this row.
                _restrictedLabel.Visible = value != null && value.Length > 0;
            }
        }
        
        public string LinkText
        {
            get 
            {
                return _linkLabel.Text;

            }
            set
            {
                _linkLabel.Text = value;
                // Non-empty text shows the link again even after HideLinkLabel or a kind that hid
                // it.
                _linkLabel.Visible = value != null && value.Length > 0;
            }
        }

        /// <summary>
        /// Each assignment adds another subscriber to the link's LinkClicked event rather than
        /// replacing the earlier one, so assign each handler only once.
        /// </summary>
        public System.Windows.Forms.LinkLabelLinkClickedEventHandler LinkClickedEventHandler
        {
            // Always returns null, so callers can only add handlers through this property, not
            // read them back.
            get { return null; }
            set{ _linkLabel.LinkClicked += value; }
        }

        /// <summary>
        /// The last call wins for visibility. Setting the panel kind after the texts overrides
        /// their empty-text hiding, and setting a text afterwards overrides the kind.
        /// </summary>
        public PanelTypes PanelType
		{
            set
            {
                _panelType = value;
                // Visibility is applied once, at assignment, and is not applied again later. A
                // later text setter or HideLinkLabel can therefore change it.
                _SetPanelControls(_panelType);
            }
		}

        /// <summary>
        /// A later non-empty LinkText, or the Settings or DeviceRestricted kind, shows the link
        /// again.
        /// </summary>
        public void HideLinkLabel()
        {
            // Only visibility changes here; the link text and its click handlers stay in place.
            _linkLabel.Visible = false;
        }

        #endregion

        #region Constructor Methods
        public InfoBarControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

            // This must run after InitializeComponent, because that method creates the labels and
            // sets fonts that this call replaces.
            _SetLabelsFont();

		}

        private void _SetLabelsFont()
        {
            // NormalFont is assigned directly to the title and the link. The notice gets its own
            // bold Font built from NormalFont, which replaces the Verdana bold font set by the
            // designer.
            _titleLabel.Font = LocalizationUtils.NormalFont;
            _restrictedLabel.Font = new System.Drawing.Font( LocalizationUtils.NormalFont, FontStyle.Bold);
            _linkLabel.Font = LocalizationUtils.NormalFont;
        }
        #endregion
        #region properties

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }

        #endregion

        protected override void OnResize(EventArgs e)
        {
            //make sure we repaint after changing size
            base.OnResize(e);
            // Passing true also repaints the child panels and labels.
            this.Invalidate(true);
        }

        /// <summary>
        /// Any value assigned here is ignored, so the background always stays white.
        /// </summary>
        public override Color BackColor
        {
            get{ return base.BackColor; }
            set{ base.BackColor = Color.White;}
        }

        #region Private Methods
        private void _SetPanelControls(PanelTypes panelType)
        {
            // Any value not listed here leaves the current visibility unchanged.
            switch (panelType)
            {
                // For example, DeviceRestricted makes all three rows visible, even one whose text
                // was empty and had been hidden by its setter.
                case PanelTypes.DeviceRestricted:
                    _Create_DeviceRestricted_InfoBar();
                    break;
                case PanelTypes.DeviceNoRestricted:
                    _Create_DeviceNoRestricted_InfoBar();
                    break;
                case PanelTypes.SecurityNonDevice:
                    _Create_SecurityNonDevice_InfoBar();
                    break;
                case PanelTypes.Settings:
                    _Create_Settings_InfoBar();
                    break;
                default:
                    break;
            }
        }

        private void _Create_Settings_InfoBar()
        {
            // Hiding the notice drops its row while the title and link stay shown.
            _restrictedLabel.Visible = false;
            _titleLabel.Visible = true;
             _linkLabel.Visible = true;
        }

        private void _Create_SecurityNonDevice_InfoBar()
        {
            // Only the title row stays visible for this kind.
            _restrictedLabel.Visible = false;
            _titleLabel.Visible = true;
            _linkLabel.Visible = false;
        }

        private void _Create_DeviceNoRestricted_InfoBar()
        {
            
        }

        private void _Create_DeviceRestricted_InfoBar()
        {
            _restrictedLabel.Visible = true;
            _titleLabel.Visible = true;
            _linkLabel.Visible = true;
        }

        #endregion

        #region Designer code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// The three layout managers were created with this.components, so disposing it here
			// releases them. The child panels and labels are disposed through base.Dispose.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this._borderForm = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.GBL_CenterPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._panelWest = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._panelEast = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.layoutPanel1 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.layoutPanel7 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.layoutPanel2 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._titleLabel = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this._restrictedLabel = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._linkLabel = new System.Windows.Forms.LinkLabel();
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._borderForm)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).BeginInit();
            this.layoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            this.SuspendLayout();
            // 
            // _borderForm
            // 
            this._borderForm.ContainerControl = this;
            this._borderForm.HGap = 0;
            this._borderForm.VGap = 0;
            // 
            // GBL_CenterPanel
            // 
            this.GBL_CenterPanel.ContainerControl = this;
            // 
            // _panelWest
            // 
            this._panelWest.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(225)))), ((int)(((byte)(226)))));
            this.GBL_CenterPanel.SetConstraints(this._panelWest, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 3, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._panelWest.Location = new System.Drawing.Point(0, 6);
            this.GBL_CenterPanel.SetMinimumSize(this._panelWest, new System.Drawing.Size(4, 68));
            this._panelWest.Name = "_panelWest";
            this.GBL_CenterPanel.SetPreferredSize(this._panelWest, new System.Drawing.Size(4, 68));
            this._panelWest.PreferredSize = new System.Drawing.Size(4, 68);
            this._panelWest.Size = new System.Drawing.Size(4, 68);
            this._panelWest.TabIndex = 13;
            // 
            // _panelEast
            // 
            this._panelEast.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(225)))), ((int)(((byte)(226)))));
            this.GBL_CenterPanel.SetConstraints(this._panelEast, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 3, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._panelEast.Location = new System.Drawing.Point(476, 6);
            this.GBL_CenterPanel.SetMinimumSize(this._panelEast, new System.Drawing.Size(4, 68));
            this._panelEast.Name = "_panelEast";
            this.GBL_CenterPanel.SetPreferredSize(this._panelEast, new System.Drawing.Size(4, 68));
            this._panelEast.PreferredSize = new System.Drawing.Size(4, 68);
            this._panelEast.Size = new System.Drawing.Size(4, 68);
            this._panelEast.TabIndex = 14;
            // 
            // layoutPanel1
            // 
            this.layoutPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(225)))), ((int)(((byte)(226)))));
            this.GBL_CenterPanel.SetConstraints(this.layoutPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.GBL_CenterPanel.SetMinimumSize(this.layoutPanel1, new System.Drawing.Size(480, 6));
            this.layoutPanel1.Name = "layoutPanel1";
            this.GBL_CenterPanel.SetPreferredSize(this.layoutPanel1, new System.Drawing.Size(480, 6));
            this.layoutPanel1.PreferredSize = new System.Drawing.Size(480, 6);
            this.layoutPanel1.Size = new System.Drawing.Size(480, 6);
            this.layoutPanel1.TabIndex = 15;
            // 
            // layoutPanel7
            // 
            this.layoutPanel7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(225)))), ((int)(((byte)(226)))));
            this.GBL_CenterPanel.SetConstraints(this.layoutPanel7, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 4, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel7.Location = new System.Drawing.Point(0, 74);
            this.GBL_CenterPanel.SetMinimumSize(this.layoutPanel7, new System.Drawing.Size(480, 6));
            this.layoutPanel7.Name = "layoutPanel7";
            this.GBL_CenterPanel.SetPreferredSize(this.layoutPanel7, new System.Drawing.Size(480, 6));
            this.layoutPanel7.PreferredSize = new System.Drawing.Size(480, 6);
            this.layoutPanel7.Size = new System.Drawing.Size(480, 6);
            this.layoutPanel7.TabIndex = 16;
            // 
            // layoutPanel2
            // 
            this.layoutPanel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(149)))), ((int)(((byte)(156)))), ((int)(((byte)(164)))));
            this.GBL_CenterPanel.SetConstraints(this.layoutPanel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(1, 1, 1, 1), 0, 0, false));
            this.layoutPanel2.Controls.Add(this._titleLabel);
            this.layoutPanel2.Controls.Add(this._restrictedLabel);
            this.layoutPanel2.Controls.Add(this._linkLabel);
            this.layoutPanel2.Location = new System.Drawing.Point(5, 7);
            this.GBL_CenterPanel.SetMinimumSize(this.layoutPanel2, new System.Drawing.Size(470, 66));
            this.layoutPanel2.Name = "layoutPanel2";
            this.GBL_CenterPanel.SetPreferredSize(this.layoutPanel2, new System.Drawing.Size(470, 66));
            this.layoutPanel2.PreferredSize = new System.Drawing.Size(470, 66);
            this.layoutPanel2.Size = new System.Drawing.Size(470, 66);
            this.layoutPanel2.TabIndex = 17;
            // 
            // _titleLabel
            // 
            this._titleLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(149)))), ((int)(((byte)(156)))), ((int)(((byte)(164)))));
            this.gridBagLayout1.SetConstraints(this._titleLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(6, 5, 0, 0), 0, 0, false));
            this._titleLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._titleLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._titleLabel.ForeColor = System.Drawing.Color.White;
            this._titleLabel.Location = new System.Drawing.Point(6, 5);
            this.gridBagLayout1.SetMinimumSize(this._titleLabel, new System.Drawing.Size(464, 15));
            this._titleLabel.Name = "_titleLabel";
            this.gridBagLayout1.SetPreferredSize(this._titleLabel, new System.Drawing.Size(464, 15));
            this._titleLabel.Size = new System.Drawing.Size(464, 23);
            this._titleLabel.TabIndex = 1;
            this._titleLabel.TabStop = false;
            // 
            // _restrictedLabel
            // 
            this._restrictedLabel.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this._restrictedLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(6, 0, 0, 5), 0, 0, false));
            this._restrictedLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._restrictedLabel.ForeColor = System.Drawing.Color.White;
            this._restrictedLabel.Location = new System.Drawing.Point(6, 28);
            this.gridBagLayout1.SetMinimumSize(this._restrictedLabel, new System.Drawing.Size(76, 14));
            this._restrictedLabel.Name = "_restrictedLabel";
            this.gridBagLayout1.SetPreferredSize(this._restrictedLabel, new System.Drawing.Size(76, 14));
            this._restrictedLabel.Size = new System.Drawing.Size(76, 14);
            this._restrictedLabel.TabIndex = 11;
            this._restrictedLabel.Text = "layoutLabel2";
            // 
            // _linkLabel
            // 
            this.gridBagLayout1.SetConstraints(this._linkLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(6, 0, 0, 5), 0, 0, false));
            this._linkLabel.Location = new System.Drawing.Point(6, 47);
            this.gridBagLayout1.SetMinimumSize(this._linkLabel, new System.Drawing.Size(142, 14));
            this._linkLabel.Name = "_linkLabel";
            this.gridBagLayout1.SetPreferredSize(this._linkLabel, new System.Drawing.Size(142, 14));
            this._linkLabel.Size = new System.Drawing.Size(464, 14);
            this._linkLabel.TabIndex = 0;
            this._linkLabel.TabStop = true;
            this._linkLabel.Text = "linkLabel1";
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.ContainerControl = this.layoutPanel2;
            // 
            // InfoBarControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.layoutPanel2);
            this.Controls.Add(this.layoutPanel7);
            this.Controls.Add(this.layoutPanel1);
            this.Controls.Add(this._panelEast);
            this.Controls.Add(this._panelWest);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Name = "InfoBarControl";
            this.Size = new System.Drawing.Size(480, 80);
            ((System.ComponentModel.ISupportInitialize)(this._borderForm)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).EndInit();
            this.layoutPanel2.ResumeLayout(false);
            this.layoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
        #endregion
    }
}
