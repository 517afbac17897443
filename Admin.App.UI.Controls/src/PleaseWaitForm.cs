/*
 * A borderless wait dialog with two text labels and a progress bar, shown centred on screen and
 * kept out of the taskbar. Callers set the label texts, the bar's maximum and the control widths,
 * and then advance the bar. A 250 ms timer, enabled from construction, calls Application.DoEvents
 * on each tick to process pending window messages.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Caltavex.UI.Common.Utils;

namespace Caltavex.Protector.Admin.App.UI.Controls
{
	public class PleaseWaitForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblMain;
        private Syncfusion.Windows.Forms.Tools.ProgressBarAdv prbProgress;
		private System.Windows.Forms.Label lblSecond;
		private System.Windows.Forms.Timer tmrRefresh;
		private System.ComponentModel.IContainer components;

		public PleaseWaitForm()
		{
			InitializeComponent();
			// The icon comes from a shared utility and not from this form's resources.
			Icon = ControlUtils.CompanyIcon;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PleaseWaitForm));
			this.lblSecond = new System.Windows.Forms.Label();
			this.lblMain = new System.Windows.Forms.Label();
			this.prbProgress = new Syncfusion.Windows.Forms.Tools.ProgressBarAdv();
			this.tmrRefresh = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.prbProgress)).BeginInit();
			this.SuspendLayout();
			// 
			// lblSecond
			// 
			this.lblSecond.BackColor = System.Drawing.Color.Transparent;
			this.lblSecond.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblSecond.Location = new System.Drawing.Point(11, 104);
			this.lblSecond.Name = "lblSecond";
			this.lblSecond.Size = new System.Drawing.Size(256, 48);
			this.lblSecond.TabIndex = 0;
			this.lblSecond.Text = "Second Label";
			// 
			// lblMain
			// 
			this.lblMain.BackColor = System.Drawing.Color.Transparent;
			this.lblMain.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblMain.Location = new System.Drawing.Point(11, 64);
			this.lblMain.Name = "lblMain";
			this.lblMain.Size = new System.Drawing.Size(256, 32);
			this.lblMain.TabIndex = 1;
			this.lblMain.Text = "Main Label";
			// 
			// prbProgress
			// 
			this.prbProgress.BackColor = System.Drawing.Color.Transparent;
			this.prbProgress.BackGradientEndColor = System.Drawing.Color.Transparent;
			this.prbProgress.BackGradientStartColor = System.Drawing.Color.Transparent;
			this.prbProgress.BackMultipleColors = new System.Drawing.Color[0];
			this.prbProgress.BackSegments = false;
			this.prbProgress.BackTubeEndColor = System.Drawing.Color.Transparent;
			this.prbProgress.BackTubeStartColor = System.Drawing.Color.Transparent;
			this.prbProgress.BorderColor = System.Drawing.Color.Black;
			this.prbProgress.CustomWaitingRender = false;
			this.prbProgress.FontColor = System.Drawing.Color.White;
			this.prbProgress.ForeColor = System.Drawing.Color.DimGray;
			this.prbProgress.ForegroundImage = null;
			this.prbProgress.GradientEndColor = System.Drawing.Color.DimGray;
			this.prbProgress.GradientStartColor = System.Drawing.Color.DimGray;
			this.prbProgress.Location = new System.Drawing.Point(11, 152);
			this.prbProgress.MultipleColors = new System.Drawing.Color[0];
			this.prbProgress.Name = "prbProgress";
			this.prbProgress.SegmentWidth = 10;
			this.prbProgress.Size = new System.Drawing.Size(266, 21);
			this.prbProgress.TabIndex = 2;
			this.prbProgress.TabStop = false;
			this.prbProgress.Text = "5";
			this.prbProgress.ThemesEnabled = false;
			this.prbProgress.TubeEndColor = System.Drawing.Color.Black;
			this.prbProgress.TubeStartColor = System.Drawing.Color.Red;
			this.prbProgress.WaitingGradientWidth = 400;
			// 
			// tmrRefresh
			// 
			this.tmrRefresh.Enabled = true;
			this.tmrRefresh.Interval = 250;
			this.tmrRefresh.Tick += new System.EventHandler(this.tmrRefresh_Tick);
			// 
			// PleaseWaitForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.BackColor = System.Drawing.Color.LightGray;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(297, 214);
			this.Controls.Add(this.prbProgress);
			this.Controls.Add(this.lblMain);
			this.Controls.Add(this.lblSecond);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "PleaseWaitForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			((System.ComponentModel.ISupportInitialize)(this.prbProgress)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		public string MainLabel
		{
			get 
			{
				return lblMain.Text;
			}
			set
			{
				lblMain.Text = value;
			}
		}
		public string SecondLabel
		{
			get 
			{
				return lblSecond.Text;
			}
			set
			{
				lblSecond.Text = value;
			}
		}
		/// <summary>
		/// Write-only: this sets the upper bound that AdvanceProgress falls back to when an
		/// addition fails.
		/// </summary>
		public int MaxProgress
		{
			set
			{
				prbProgress.Maximum = value;
			}
		}

		/// <summary>
		/// Visibility and width are set together; StartupWaitForm uses this to hide the bar when
		/// its maximum is 0.
		/// </summary>
		public void SetProgressVisibility( bool isVisible, int newWidth )
		{
			prbProgress.Visible = isVisible;
			prbProgress.Width = newWidth;
		}
		public void ResetProgressValue()
		{
			prbProgress.Value = 0;
		}
		/// <summary>
		/// Adds count to the current value. Example: with Maximum 10 and Value 8, a count of 5
		/// tries 13; if that assignment throws, the bar is pinned at 10.
		/// </summary>
		public void AdvanceProgress( int count )
		{
			try
			{
				prbProgress.Value += count;
			}
			catch	// This catch is in order not to halt the app in the case prbProgress.Value
			{		// will be set to a bigger number than prbProgress.Maximum
				prbProgress.Value = prbProgress.Maximum;
			}
		}
		public void SetMainLabelWidth( int newWidth )
		{
			lblMain.Width = newWidth;
		}
		/// <summary>
		/// Besides the label, this sets the progress bar to a fixed width of 312. A width passed
		/// earlier to SetProgressVisibility is overwritten, and a later call to it wins.
		/// </summary>
		public void SetSecondaryLabelWidth( int newWidth )
		{
			lblSecond.Width = newWidth;
			prbProgress.Width = 312;
		}

		private void tmrRefresh_Tick(object sender, System.EventArgs e)
		{
			Application.DoEvents();
		}
	}
}
