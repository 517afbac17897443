using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Layout;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    public partial class StepControl : UserControl
    {
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _GBL_Form;
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StepControl));
            this._GBL_Form = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._image = new System.Windows.Forms.PictureBox();
            this._textLabel = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            ((System.ComponentModel.ISupportInitialize)(this._GBL_Form)).BeginInit();
            this.SuspendLayout();
            // 
            // _GBL_Form
            // 
            this._GBL_Form.ContainerControl = this;
            // 
            // _image
            // 
            this._GBL_Form.SetConstraints(this._image, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._image.Image = ((System.Drawing.Image)(resources.GetObject("_image.Image")));
            this._image.Location = new System.Drawing.Point(0, 0);
            this._GBL_Form.SetMinimumSize(this._image, new System.Drawing.Size(36, 31));
            this._image.Name = "_image";
            this._GBL_Form.SetPreferredSize(this._image, new System.Drawing.Size(36, 31));
            this._image.Size = new System.Drawing.Size(36, 31);
            this._image.TabIndex = 0;
            this._image.TabStop = false;
            // 
            // _textLabel
            // 
            this._textLabel.AutoSize = true;
            this._textLabel.BackColor = System.Drawing.Color.Transparent;
            this._GBL_Form.SetConstraints(this._textLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this._textLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._textLabel.ForeColor = System.Drawing.Color.White;
            this._textLabel.Location = new System.Drawing.Point(46, 7);
            this._textLabel.Name = "_textLabel";
            this._textLabel.Size = new System.Drawing.Size(86, 17);
            this._textLabel.TabIndex = 1;
            this._textLabel.Text = "layoutLabel1";
            // 
            // StepControl
            // 
            this.BackColor = System.Drawing.Color.FromArgb(87, 87, 87);
            this.Controls.Add(this._textLabel);
            this.Controls.Add(this._image);
            this.Name = "StepControl";
            this.Size = new System.Drawing.Size(152, 31);
            ((System.ComponentModel.ISupportInitialize)(this._GBL_Form)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
