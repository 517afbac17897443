/*
 * Shows the license agreement as a wizard step and keeps Next disabled until the accept option is
 * chosen. The RTF text is loaded from a file beside the application each time Init runs. Both
 * radio buttons share one handler that copies the accept state onto Next, and Activate applies the
 * same rule when the step is shown again.
 */
using System;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Layout;

namespace Caltavex
{
	//License agreement.
	public class EulaStep : BaseStep
	{
		private abstract class Strings
		{
			public const string LicenseAgreement			= "LicenseAgreement";
			public const string PleaseReadLicense			= "PleaseReadLicense";
			public const string I_Accept					= "I_Accept";
			public const string I_DontAccept				= "I_DontAccept";
		}
	
		private const string EULA_FILE_NAME = "EULA.rtf";

		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelPleaseRead_;
		private Caltavex.UI.Common.Controls.XP.XpRadioButton rbAccept_;
		private Caltavex.UI.Common.Controls.XP.XpRadioButton rbDontAccept_;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.RichTextBox textBoxLicense_;

		public EulaStep()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Must follow InitializeComponent, since it sets the Text of controls that call
			// creates.
			Localize_();
		}

		//Overrides
		public override void Init(LayoutXPButton next, LayoutXPButton back, LayoutXPButton cancel)
		{
			base.Init (next, back, cancel);

			next_.Enabled = false;
			back_.Enabled = true;
			cancel_.Enabled = true;

			// Each Init resets the choice to "do not accept", so Next starts disabled even if the
			// license was accepted earlier.
			rbAccept_.Checked = false;
			rbDontAccept_.Checked = true;

			// Load EULA
			string eulaPath = AppDomain.CurrentDomain.BaseDirectory + EULA_FILE_NAME;
			string eulaText = LocalizationUtils.GetText(eulaPath, true);

			// Turned off before Rtf is assigned so addresses in the license text are not turned
			// into links as it loads.
			this.textBoxLicense_.DetectUrls = false;
			this.textBoxLicense_.Rtf = eulaText;
		}
		public override void Activate()
		{
			next_.Enabled = rbAccept_.Checked;
		}

		private void Localize_()
		{
			title_ = LocalizationUtils.GetString( resourceManager_, Strings.LicenseAgreement );

			labelPleaseRead_.Text = LocalizationUtils.GetString( resourceManager_, Strings.PleaseReadLicense );
			rbAccept_.Text = LocalizationUtils.GetString( resourceManager_, Strings.I_Accept );
			rbDontAccept_.Text = LocalizationUtils.GetString( resourceManager_, Strings.I_DontAccept );
		}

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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.labelPleaseRead_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.rbAccept_ = new Caltavex.UI.Common.Controls.XP.XpRadioButton();
			this.rbDontAccept_ = new Caltavex.UI.Common.Controls.XP.XpRadioButton();
			this.textBoxLicense_ = new System.Windows.Forms.RichTextBox();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
			this.SuspendLayout();
			// 
			// gridBagLayout1
			// 
			this.gridBagLayout1.BottomMargin = 15;
			this.gridBagLayout1.ContainerControl = this;
			this.gridBagLayout1.HorzFarMargin = 15;
			this.gridBagLayout1.HorzNearMargin = 15;
			this.gridBagLayout1.TopMargin = 15;
			// 
			// labelPleaseRead_
			// 
			this.labelPleaseRead_.AutoSize = true;
			this.gridBagLayout1.SetConstraints(this.labelPleaseRead_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 5), 0, 0, false));
			this.labelPleaseRead_.Location = new System.Drawing.Point(25, 15);
			this.gridBagLayout1.SetMinimumSize(this.labelPleaseRead_, new System.Drawing.Size(259, 13));
			this.labelPleaseRead_.Name = "_labelPleaseRead";
			this.gridBagLayout1.SetPreferredSize(this.labelPleaseRead_, new System.Drawing.Size(259, 13));
			this.labelPleaseRead_.Size = new System.Drawing.Size(259, 13);
			this.labelPleaseRead_.TabIndex = 0;
			this.labelPleaseRead_.Text = "Please read the following license agreement carefully:";
			// 
			// rbAccept_
			// 
			this.gridBagLayout1.SetConstraints(this.rbAccept_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 5), 0, 0, false));
			this.rbAccept_.Location = new System.Drawing.Point(25, 188);
			this.gridBagLayout1.SetMinimumSize(this.rbAccept_, new System.Drawing.Size(104, 24));
			this.rbAccept_.Name = "_rbAccept";
			this.gridBagLayout1.SetPreferredSize(this.rbAccept_, new System.Drawing.Size(104, 24));
			this.rbAccept_.Size = new System.Drawing.Size(368, 24);
			this.rbAccept_.TabIndex = 0;
			this.rbAccept_.TabStop = true;
			this.rbAccept_.Text = "I accept the terms in the license agreement";
			this.rbAccept_.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged_);
			// 
			// rbDontAccept_
			// 
			this.gridBagLayout1.SetConstraints(this.rbDontAccept_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
			this.rbDontAccept_.Location = new System.Drawing.Point(25, 217);
			this.gridBagLayout1.SetMinimumSize(this.rbDontAccept_, new System.Drawing.Size(104, 24));
			this.rbDontAccept_.Name = "_rbDontAccept";
			this.gridBagLayout1.SetPreferredSize(this.rbDontAccept_, new System.Drawing.Size(104, 24));
			this.rbDontAccept_.Size = new System.Drawing.Size(368, 24);
			this.rbDontAccept_.TabIndex = 1;
			this.rbDontAccept_.TabStop = true;
			this.rbDontAccept_.Text = "I do not accept the terms in the license agreement";
			this.rbDontAccept_.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged_);
			// 
			// textBoxLicense_
			// 
			this.gridBagLayout1.SetConstraints(this.textBoxLicense_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.textBoxLicense_.Location = new System.Drawing.Point(15, 33);
			this.gridBagLayout1.SetMinimumSize(this.textBoxLicense_, new System.Drawing.Size(216, 20));
			this.textBoxLicense_.Name = "_textBoxLicense";
			this.gridBagLayout1.SetPreferredSize(this.textBoxLicense_, new System.Drawing.Size(216, 20));
			this.textBoxLicense_.ReadOnly = true;
			this.textBoxLicense_.Size = new System.Drawing.Size(378, 150);
			this.textBoxLicense_.TabIndex = 2;
			this.textBoxLicense_.Text = "";
			// 
			// EulaStep
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.textBoxLicense_);
			this.Controls.Add(this.rbDontAccept_);
			this.Controls.Add(this.rbAccept_);
			this.Controls.Add(this.labelPleaseRead_);
			this.Name = "EulaStep";
			this.Size = new System.Drawing.Size(408, 256);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		//Radio button handler - enable / disable next.
		private void RadioButton_CheckedChanged_(object sender, System.EventArgs e)
		{
			// Fires for both buttons, on uncheck as well as check, so it reads rbAccept_ rather
			// than the sender.
			next_.Enabled = rbAccept_.Checked;
		}
	}
}
