/*
 * Makes the wizard's final page: on activation the Cancel button is relabelled with the string
 * stored under GenericFinishStep_finish, and Back and Next are disabled. Init records the cancel
 * button's text before delegating to the base. The Back/Next overrides put that text back before
 * the base raises navigation, so the new label lasts only while this step is active. Init must run
 * before Activate, because Activate writes to cancel_.
 */
namespace Caltavex
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	using Caltavex.UI.Common;

	using Caltavex.Utils.Resources;

	public class GenericFinishStep : Caltavex.BaseFrameworkStep
	{
		//------ [Fields] ---------------------------------------------------------------------------
		private System.ComponentModel.IContainer components = null;

		private string originalCancelText_;
		private string localizedFinishText_;
		private bool isCancel_;
		//------ [End of Fields] --------------------------------------------------------------------
		
        //------ [Resources] ------------------------------------------------------------------------
        private abstract class Strings
        {
			/// <summary>
			/// Resource key looked up in the SetupM.Strings resource that the base constructor
			/// opens.
			/// </summary>
			public const string GenericFinishStep_finish = "GenericFinishStep_finish";
        }
        //------------------------------------------------------------------------------------------
		
		//------ [Construction] ---------------------------------------------------------------------

		public GenericFinishStep()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// This works because the base constructor has already run and opened resourceManager_.
			Localize_();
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			//
			// GenericFinishStep
			//
			this.SuspendLayout();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Name = "GenericFinishStep";
			this.ResumeLayout(false);
		}
		#endregion
		//------ [End of Construction] --------------------------------------------------------------

		//------ [Events] ---------------------------------------------------------------------------
		protected override void back_Click_(object sender, EventArgs e)
		{
			if (back_.Enabled)
			{
				// The label is restored before the base disables the buttons and raises OnBack, so
				// whatever step follows sees the original Cancel text.
				cancel_.Text = originalCancelText_;
				base.back_Click_(sender, e);
			}
		}

		protected override void next_Click_(object sender, EventArgs e)
		{
			if (next_.Enabled)
			{
				cancel_.Text = originalCancelText_;
				base.next_Click_(sender, e);
			}
		}
		//------ [End of Events] --------------------------------------------------------------------

		//------ [Methods] --------------------------------------------------------------------------
		protected void Localize_()
		{
			localizedFinishText_ = LocalizationUtils.GetString(resourceManager_, Strings.GenericFinishStep_finish);
		}

		#region Implementation of IStep
		public override void Init(Caltavex.UI.Common.Controls.Layout.LayoutXPButton next, Caltavex.UI.Common.Controls.Layout.LayoutXPButton back, Caltavex.UI.Common.Controls.Layout.LayoutXPButton cancel)
		{
			// The text is captured before base.Init stores the button and before Activate relabels
			// it, so it holds the label the button had on arrival.
			originalCancelText_ = cancel.Text;

			base.Init(next, back, cancel);
		}

		public override void Activate()
		{	
			cancel_.Text = localizedFinishText_;

			base.Activate();

			// The buttons are disabled after base.Activate, which overrides any enabling done by
			// the base or the inner step. The click overrides therefore do nothing unless
			// something re-enables these buttons.
			back_.Enabled = false;
			next_.Enabled = false;
		}

		#endregion
		//------ [End of Methods] -------------------------------------------------------------------

		public bool Cancel 
		{
			set { isCancel_ = value; }
		}
	}
}
