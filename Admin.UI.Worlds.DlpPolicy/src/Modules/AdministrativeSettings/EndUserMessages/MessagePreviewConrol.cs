/*
 * Shows either a text label or a preview of a given Form inside a dark gray panel that is built
 * anew for each preview. Both ShowNoMessageLabel and ShowPreviewDialog first tear down any
 * existing panel and dispose its child controls, so at most one hosted form exists at a time.
 * GlobalDialog finds the hosted form by reading the panel's first child. The control uses two grid
 * bag layouts: gridBagLayout places the label and the panel in this control, and
 * gridBagLayoutPnlDialog places the form inside the panel and is re-pointed at each new panel.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Caltavex.UI.Common;
using Caltavex.UI.Common.Controls.Layout;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    public class MessagePreviewConrol : UserControl
    {
        /// <summary>
        /// Null until the first preview and after any call to ShowNoMessageLabel, so each member
        /// that reads it checks for null first.
        /// </summary>
        private LayoutPanel _pnlMessage;
        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
        private AutoHeightLabel lblNoMessage;
        /// <summary>
        /// Lays out the hosted form inside _pnlMessage; _AddLayoutPanel sets its ContainerControl
        /// to each new panel.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutPnlDialog;

        public MessagePreviewConrol()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Show a "no preview" label with the noPreviewString.
        /// </summary>
        /// <param name="noMessageString"></param>
        public void ShowNoMessageLabel(string noMessageString)
        {
            this.SuspendLayout();
            // Removing the panel disposes any form shown earlier, so a form passed to
            // ShowPreviewDialog must not be used again after this call.
            _RemoveLayoutPanel();
            lblNoMessage.Visible = true;
            lblNoMessage.Text = noMessageString;
            this.ResumeLayout();
        }

        /// <summary>
        /// ShowPreviewDialog will set the global dialog given, and shows it.
        /// </summary>
        /// <param name="dialogToShow"></param>
        public void ShowPreviewDialog(Form dialogToShow)
        {
            this._RemoveLayoutPanel();
            this.lblNoMessage.Visible = false;
            // The extra 2 pixels cover the 1-pixel insets set below on each side; for example, a
            // 400x300 client area gives a 402x302 panel.
            this._AddLayoutPanel(dialogToShow.ClientSize.Width + 2, dialogToShow.ClientSize.Height + 2);
            
            this.SuspendLayout();

            // A Form must stop being top-level before it can be added as a child control, or
            // Controls.Add throws an ArgumentException.
            dialogToShow.TopLevel = false;
            dialogToShow.Visible = true;

            Syncfusion.Windows.Forms.Tools.GridBagConstraints constrains = new Syncfusion.Windows.Forms.Tools.GridBagConstraints();
            constrains.Anchor = Syncfusion.Windows.Forms.Tools.AnchorTypes.Center;
            constrains.CellSpanX = 1;
            constrains.CellSpanY = 1;
            constrains.Fill = Syncfusion.Windows.Forms.Tools.FillType.Both;
            constrains.GridPosX = 0;
            constrains.GridPosY = 0;
            constrains.Insets = new Syncfusion.Windows.Forms.Tools.Insets(1, 1, 1, 1);
            constrains.IpadX = 0;
            constrains.IpadY = 0;
            constrains.IsEmpty = false;
            constrains.WeightX = 1.0;
            constrains.WeightY = 1.0;
            
            // _AddLayoutPanel has already pointed this layout at the new panel, so the constraint
            // applies inside it, and Fill Both stretches the form to the panel less the insets.
            this.gridBagLayoutPnlDialog.SetConstraints(dialogToShow, constrains);

            this._pnlMessage.Controls.Add(dialogToShow);

            this.ResumeLayout();
            System.Drawing.Size size = _pnlMessage.Size;
        }

        public Form GlobalDialog
        {
            get
            {
                if (_pnlMessage == null)
                    return null;
                
                if (_pnlMessage.Controls.Count > 0)
                {
                    // Only the first child is checked, because ShowPreviewDialog adds exactly one
                    // form to each new panel.
                    Form dialog = _pnlMessage.Controls[0] as Form;
                    if (dialog != null)
                        return dialog;
                }
                return null;
            }
        }

        /// <summary>
        /// Remove the layout panel from the layout manager, also removes 
        /// the controls from it and disposes them.
        /// </summary>
        private void _RemoveLayoutPanel()
        {
            if (_pnlMessage == null) 
                return;

            // The panel is unregistered from the outer layout as well as from Controls, so the
            // layout holds no entry for a disposed control.
            this.gridBagLayout.RemoveLayoutComponent(this._pnlMessage);
            this.Controls.Remove(_pnlMessage);

            foreach (Control ctrl in this._pnlMessage.Controls)
            {
                // The hosted form is disposed along with the panel, so this control owns any form
                // once it has been shown.
                ctrl.Dispose();
            }
            this._pnlMessage.Dispose();
            // Clearing the field is how GlobalDialog and later calls detect the empty state.
            this._pnlMessage = null;
        }

        /// <summary>
        /// Add the layout panel to the layour manager.
        /// </summary>
        private void _AddLayoutPanel(int width, int height)
        {
            this._pnlMessage = new LayoutPanel();
            
            this._pnlMessage.Height = height;
            this._pnlMessage.Width = width;
            
            System.Drawing.Size minSize = new System.Drawing.Size(width, height);
            _pnlMessage.PreferredSize = minSize;
            // Minimum and preferred sizes equal the requested size, so the outer layout cannot
            // shrink the panel below the hosted form.
            _pnlMessage.MinimumSize = minSize;

            // The inner layout is re-targeted before any form is added, so ShowPreviewDialog's
            // constraints apply to this panel.
            this.gridBagLayoutPnlDialog.ContainerControl = this._pnlMessage;
            this.SuspendLayout();

            this._pnlMessage.Controls.Clear();
            this._pnlMessage.BackColor = System.Drawing.Color.DarkGray;

            Syncfusion.Windows.Forms.Tools.GridBagConstraints constrains = new Syncfusion.Windows.Forms.Tools.GridBagConstraints();
            constrains.Anchor = Syncfusion.Windows.Forms.Tools.AnchorTypes.Center;
            constrains.CellSpanX = 1;
            constrains.CellSpanY = 1;
            // With Fill None the panel keeps its fixed size and is centered in cell 0,0, the same
            // cell as the hidden label, with a 20-pixel inset on one side.
            constrains.Fill = Syncfusion.Windows.Forms.Tools.FillType.None;
            constrains.GridPosX = 0;
            constrains.GridPosY = 0;
            constrains.Insets = new Syncfusion.Windows.Forms.Tools.Insets(0, 20, 0, 0);
           
            constrains.IpadX = 0;
            constrains.IpadY = 0;
            constrains.IsEmpty = false;
            constrains.WeightX = 1.0;
            constrains.WeightY = 1.0;

            this.gridBagLayout.SetConstraints(this._pnlMessage, constrains);

            this.Controls.Add(_pnlMessage);
            this.ResumeLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The components container owns both grid bag layouts, which were created with it,
                // so disposing it releases them too.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The label sits in cell 0,0, fills horizontally and is 392x14 at minimum; the control
        /// starts at 392x212, with no panel until the first preview.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.lblNoMessage = new AutoHeightLabel();
            this.gridBagLayoutPnlDialog = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutPnlDialog)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout
            // 
            this.gridBagLayout.ContainerControl = this;
            // 
            // lblNoMessage
            // 
            this.lblNoMessage.BackColor = System.Drawing.Color.Transparent;
            this.gridBagLayout.SetConstraints(this.lblNoMessage, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1.0, 1.0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblNoMessage.Location = new System.Drawing.Point(0, 0);
            this.gridBagLayout.SetMinimumSize(this.lblNoMessage, new System.Drawing.Size(392, 14));
            this.lblNoMessage.Name = "lblNoMessage";
            this.gridBagLayout.SetPreferredSize(this.lblNoMessage, new System.Drawing.Size(392, 14));
            this.lblNoMessage.Size = new System.Drawing.Size(392, 14);
            this.lblNoMessage.TabIndex = 0;
            // 
            // MessagePreviewConrol
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblNoMessage);
            this.Name = "MessagePreviewConrol";
            this.Size = new System.Drawing.Size(392, 212);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutPnlDialog)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
