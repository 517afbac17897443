/*
 * A WinForms control that shows a large title label docked along the top, above a picture box that
 * fills the rest and whose image is loaded from the control's resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer
{
    public class WaitingProgressControl : UserControl
    {
		#region string resources declarations

		public abstract class Strings
		{

		}

		#endregion


		#region Constructors

		public WaitingProgressControl()
        {
            InitializeComponent();
        }
		#endregion

		#region Properties

		/// <summary>
		/// Reads and writes the label text directly, replacing the default text set in
		/// InitializeComponent.
		/// </summary>
		public string TitleText
		{
			get
			{
				return lblTitle.Text;
			}
			set
			{
				lblTitle.Text = value;
			}
		}

		#endregion

		#region IDisposable Support

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when called with disposing true and the
            // container exists, then defers to the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

		#region InitializeComponent - Generated Code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(WaitingProgressControl));
			this.lblTitle = new Label();
			this.picBoxGeneratingPreview = new PictureBox();
			((ISupportInitialize)(this.picBoxGeneratingPreview)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.BackColor = SystemColors.ActiveCaptionText;
			this.lblTitle.Dock = DockStyle.Top;
			this.lblTitle.Font = new Font("Microsoft Sans Serif", 21.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
			this.lblTitle.Location = new Point(0, 0);
			this.lblTitle.Name = "lblGeneratingPreview";
			this.lblTitle.Size = new Size(528, 62);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Generting Preview";
			this.lblTitle.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// picBoxGeneratingPreview
			// 
			this.picBoxGeneratingPreview.BackColor = Color.White;
			this.picBoxGeneratingPreview.Cursor = Cursors.Arrow;
			this.picBoxGeneratingPreview.Dock = DockStyle.Fill;
			this.picBoxGeneratingPreview.Image = (Image)(resources.GetObject("picBoxGeneratingPreview.Image"));
			this.picBoxGeneratingPreview.Location = new Point(0, 62);
			this.picBoxGeneratingPreview.Name = "picBoxGeneratingPreview";
			this.picBoxGeneratingPreview.Size = new Size(528, 381);
			this.picBoxGeneratingPreview.TabIndex = 1;
			this.picBoxGeneratingPreview.TabStop = false;
			// 
			// GeneratingPreviewControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.picBoxGeneratingPreview);
			this.Controls.Add(this.lblTitle);
			this.Name = "GeneratingPreviewControl";
			this.Size = new Size(528, 443);
			((ISupportInitialize)(this.picBoxGeneratingPreview)).EndInit();
			this.ResumeLayout(false);

        }

        #endregion
		
		#region Non-UI variables declarations

			private System.ComponentModel.IContainer components;

		#endregion
		
		#region UI variables declarations

			private Label lblTitle;

			private PictureBox picBoxGeneratingPreview;

		#endregion

	}
}
