/*
 * Shows a fixed-size dialog with a title label, a block-style progress bar and an Abort button.
 * The constructor sets the bar's maximum and the texts, and the caller then pushes progress
 * through the write-only Value property. That property may be set from any thread, because the
 * update is marshalled onto the form's UI thread. Pressing Abort closes the form.
 */
using System;
using System.Data;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

using Xceed.Grid;
using Xceed.Editors;
using Xceed.UI;
using Caltavex.UI.Common.Controls.XP;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Layout;


namespace Caltavex.Protector.Admin.UI.Worlds.Controls
{
	/// <summary>
	/// Summary description for ProgressBarGridSerializer.
	/// </summary>
	public class ProgressBarGridSerializer : System.Windows.Forms.Form
	{
		private const string EVENTS_ROOT_NAME = "events";

		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
		private Caltavex.UI.Common.Controls.XP.XpButton _abortButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		private Syncfusion.Windows.Forms.Tools.ProgressBarAdv _progressBar;
		private System.Resources.ResourceManager _resourceManager;

		private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel _labelTitle;

		private delegate void _ChangeValueHandler(int newVal);

		/// <summary>
		/// Write-only: setting it from a worker thread blocks that thread until the UI thread has
		/// applied the value.
		/// </summary>
		public int Value
		{
			set
			{
				_ChangeProgressBarValue( value ); 
			}
		}



		/// <summary>
		/// numRowsInGrid becomes the bar's Maximum, so Value is expected to count rows from 0 up to
		/// that number.
		/// </summary>
		public ProgressBarGridSerializer(int numRowsInGrid, string labelTitle, 
            string formTitle)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The resource manager must be opened before _SetLocalizedText runs, because that
			// method reads strings through it; the localized Abort text then replaces the one set
			// in InitializeComponent.
			_resourceManager = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
			this._SetLocalizedText();	
			_progressBar.Maximum = numRowsInGrid;
			_labelTitle.Text = labelTitle;
			this.Text = formTitle;
			
		}

		private void _ChangeProgressBarValue(int newVal)
		{
			// Off the UI thread, the method re-enters itself through a synchronous Invoke with the
			// same value, so the bar is only ever touched on the thread that owns the form.
			if(this.InvokeRequired)
			{
				object[] args = new object[] { newVal};

				_ChangeValueHandler h = new _ChangeValueHandler(_ChangeProgressBarValue);
				this.Invoke(h, args);
				return;
			}
			_progressBar.Value = newVal;
		}

		private void _SetLocalizedText()
		{
			this._abortButton.Text = LocalizationUtils.GetString(_resourceManager, "Abort");
		}

		/// <summary>
		/// Closing is the only thing the button does; whoever shows the form has to notice the
		/// close to stop its own work.
		/// </summary>
		private void _Abort_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._abortButton = new Caltavex.UI.Common.Controls.XP.XpButton();
			this._progressBar = new Syncfusion.Windows.Forms.Tools.ProgressBarAdv();
			this._labelTitle = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._progressBar)).BeginInit();
			this.SuspendLayout();
			// 
			// gridBagLayout1
			// 
			this.gridBagLayout1.ContainerControl = this;
			this.gridBagLayout1.SetConstraints(this._abortButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
			this._abortButton.Location = new System.Drawing.Point(131, 64);
			this._abortButton.Name = "_abortButton";
			this._abortButton.Size = new System.Drawing.Size(92, 24);
			this._abortButton.TabIndex = 6;
			this._abortButton.Text = "Abort";
			this._abortButton.Click += new System.EventHandler(this._Abort_Click);
			// 
			// _progressBar
			// 
			this._progressBar.BackGradientEndColor = System.Drawing.Color.White;
			this._progressBar.BackGradientStartColor = System.Drawing.Color.LightGray;
			this._progressBar.BackMultipleColors = new System.Drawing.Color[0];
			this._progressBar.BackSegments = false;
			this._progressBar.BackTubeEndColor = System.Drawing.Color.White;
			this._progressBar.BackTubeStartColor = System.Drawing.Color.LightGray;
			this._progressBar.Border3DStyle = System.Windows.Forms.Border3DStyle.Flat;
			this._progressBar.BorderColor = System.Drawing.Color.Black;
			this.gridBagLayout1.SetConstraints(this._progressBar, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._progressBar.CustomWaitingRender = false;
			this._progressBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this._progressBar.FontColor = System.Drawing.Color.White;
			this._progressBar.ForegroundImage = null;
			this._progressBar.GradientEndColor = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(148)), ((System.Byte)(29)));
			this._progressBar.GradientStartColor = System.Drawing.Color.FromArgb(((System.Byte)(254)), ((System.Byte)(239)), ((System.Byte)(210)));
			this._progressBar.Location = new System.Drawing.Point(45, 33);
			this._progressBar.MultipleColors = new System.Drawing.Color[0];
			this._progressBar.Name = "_progressBar";
			this._progressBar.ProgressFallbackStyle = Syncfusion.Windows.Forms.Tools.ProgressBarStyles.Blocks;
			this._progressBar.ProgressStyle = Syncfusion.Windows.Forms.Tools.ProgressBarStyles.Blocks;
			this._progressBar.SegmentWidth = 12;
			this._progressBar.Size = new System.Drawing.Size(264, 16);
			this._progressBar.TabIndex = 7;
			this._progressBar.Text = "progressBarAdv1";
			this._progressBar.TextStyle = Syncfusion.Windows.Forms.Tools.ProgressBarTextStyles.Custom;
			this._progressBar.ThemesEnabled = false;
			this._progressBar.TubeEndColor = System.Drawing.Color.Black;
			this._progressBar.TubeStartColor = System.Drawing.Color.Red;
			this._progressBar.Value = 0;
			this._progressBar.WaitingGradientWidth = 400;
			// 
			// _labelTitle
			// 
			this.gridBagLayout1.SetConstraints(this._labelTitle, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this._labelTitle.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._labelTitle.Location = new System.Drawing.Point(45, 6);
			this._labelTitle.Name = "_labelTitle";
			this.gridBagLayout1.SetPreferredSize(this._labelTitle, new System.Drawing.Size(264, 15));
			this._labelTitle.Size = new System.Drawing.Size(264, 15);
			this._labelTitle.TabIndex = 8;
			this._labelTitle.Text = "Please wait...";
			// 
			// ProgressBarGridSerializer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(354, 95);
			this.ControlBox = false;
			this.Controls.Add(this._labelTitle);
			this.Controls.Add(this._progressBar);
			this.Controls.Add(this._abortButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressBarGridSerializer";
			this.Text = "ProgressBar";
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._progressBar)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
