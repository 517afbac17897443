/*
 * Shows a three-step wizard header as a row of StepControl instances inside a center panel. The
 * panel is framed by white strips, and grid-bag layouts place everything. Callers highlight the
 * current step with SelectStep and relabel steps with SetStepText. Both methods map a WizardStep
 * value to one of the three step fields.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Caltavex.UI.Common.Controls.Layout;
    using Syncfusion.Windows.Forms.Tools;

	public class WizardStepsControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The values run from 1 to 3 because SelectStep takes a plain int and matches it against
		/// these values cast to int.
		/// </summary>
		public enum WizardStep
		{
			GetInfo	=	1,
			Select	=	2,
			Confirm	=	3
		}

		private Syncfusion.Windows.Forms.Tools.GridBagLayout _GBL_Form;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _stripWhiteBottom;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _centerPanel;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout _GBL_CenterPanel;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _stripWhiteRight;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _stripWhiteTop;
		private StepControl _getDevicesInfoStep;
		private StepControl _showGridStep;
		private StepControl _confirmStep;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		// Private Members ///////////////////////////////////////////////////

		private System.Drawing.Color SELECTED_BACK_COLOR	=	System.Drawing.Color.Tomato;
		private System.Drawing.Color UN_SELECTED_BACK_COLOR =	System.Drawing.Color.Wheat;

		// Constructors //////////////////////////////////////////////////////

		public WizardStepsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		// Methods ///////////////////////////////////////////////////////////
		
		public void SelectStep(int step)
		{
			// An int outside 1 to 3 matches no case, so the step that was highlighted before stays
			// highlighted.
			switch(step)
			{
				case (int)WizardStep.GetInfo:
					_SetStepSelectionStatus(true, false, false);
					break;

				case (int)WizardStep.Select:
					_SetStepSelectionStatus(false, true, false);
					break;

				case (int)WizardStep.Confirm:
					_SetStepSelectionStatus(false, false, true);
					break;
			}
		}

		public void SetStepText(WizardStepsControl.WizardStep wizardStep, string stepText)
		{
			StepControl stepControl = this._GetStepControl(wizardStep);
			// For a value that is not a defined WizardStep, _GetStepControl returns null, and this
			// assignment then throws a NullReferenceException.
			stepControl.StepText = stepText;
		}

		private StepControl _GetStepControl(WizardStepsControl.WizardStep step)
		{
			StepControl stepControl = null;

			switch(step)
			{
				case WizardStepsControl.WizardStep.GetInfo:
					stepControl = _getDevicesInfoStep;
					break;

				case WizardStepsControl.WizardStep.Select:
					stepControl = _showGridStep;
					break;

				case WizardStepsControl.WizardStep.Confirm:
					stepControl = _confirmStep;
					break;
			}

			return stepControl;
		}

		/// <summary>
		/// All three flags are written on every call, so turning on one step also clears whichever
		/// step was on before.
		/// </summary>
		private void _SetStepSelectionStatus(bool getInfoStatus, bool selectStatus, bool confirmStatus)
		{
			this._getDevicesInfoStep.SelectionStatus = getInfoStatus;
			this._showGridStep.SelectionStatus = selectStatus;
			this._confirmStep.SelectionStatus = confirmStatus;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container owns both GridBagLayout instances, which are created with
			// it in InitializeComponent, so they are disposed here along with it.
			if( disposing && components != null )
			{
				components.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WizardStepsControl));
			this._GBL_Form = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._stripWhiteBottom = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._stripWhiteRight = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._centerPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._getDevicesInfoStep = new Caltavex.UI.Common.Controls.SecurityPolicy.StepControl();
			this._confirmStep = new Caltavex.UI.Common.Controls.SecurityPolicy.StepControl();
			this._showGridStep = new Caltavex.UI.Common.Controls.SecurityPolicy.StepControl();
			this._stripWhiteTop = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._GBL_CenterPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this._GBL_Form)).BeginInit();
			this._centerPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._GBL_CenterPanel)).BeginInit();
			this.SuspendLayout();
			// 
			// _GBL_Form
			// 
			this._GBL_Form.ContainerControl = this;
			// 
			// _stripWhiteBottom
			// 
			this._stripWhiteBottom.BackColor = System.Drawing.Color.White;
			this._GBL_Form.SetConstraints(this._stripWhiteBottom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._stripWhiteBottom.ForeColor = System.Drawing.Color.White;
			this._stripWhiteBottom.Location = new System.Drawing.Point(0, 34);
			this._stripWhiteBottom.MinimumSize = new System.Drawing.Size(664, 3);
			this._GBL_Form.SetMinimumSize(this._stripWhiteBottom, new System.Drawing.Size(664, 3));
			this._stripWhiteBottom.Name = "_stripWhiteBottom";
			this._stripWhiteBottom.PreferredSize = new System.Drawing.Size(664, 3);
			this._GBL_Form.SetPreferredSize(this._stripWhiteBottom, new System.Drawing.Size(664, 3));
			this._stripWhiteBottom.Size = new System.Drawing.Size(664, 3);
			this._stripWhiteBottom.TabIndex = 0;
			// 
			// _stripWhiteRight
			// 
			this._stripWhiteRight.BackColor = System.Drawing.Color.White;
			this._GBL_Form.SetConstraints(this._stripWhiteRight, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 0, 0F, 1F, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._stripWhiteRight.Location = new System.Drawing.Point(0, 0);
			this._stripWhiteRight.MinimumSize = new System.Drawing.Size(8, 37);
			this._GBL_Form.SetMinimumSize(this._stripWhiteRight, new System.Drawing.Size(8, 37));
			this._stripWhiteRight.Name = "_stripWhiteRight";
			this._stripWhiteRight.PreferredSize = new System.Drawing.Size(8, 37);
			this._GBL_Form.SetPreferredSize(this._stripWhiteRight, new System.Drawing.Size(8, 37));
			this._stripWhiteRight.Size = new System.Drawing.Size(8, 37);
			this._stripWhiteRight.TabIndex = 1;
			// 
			// _centerPanel
			// 
			this._GBL_Form.SetConstraints(this._centerPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1F, 1F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._centerPanel.Controls.Add(this._getDevicesInfoStep);
			this._centerPanel.Controls.Add(this._confirmStep);
			this._centerPanel.Controls.Add(this._showGridStep);
			this._centerPanel.Location = new System.Drawing.Point(0, 3);
			this._centerPanel.MinimumSize = new System.Drawing.Size(664, 31);
			this._GBL_Form.SetMinimumSize(this._centerPanel, new System.Drawing.Size(664, 31));
			this._centerPanel.Name = "_centerPanel";
			this._centerPanel.PreferredSize = new System.Drawing.Size(664, 31);
			this._GBL_Form.SetPreferredSize(this._centerPanel, new System.Drawing.Size(664, 31));
			this._centerPanel.Size = new System.Drawing.Size(664, 31);
			this._centerPanel.TabIndex = 4;
			// 
			// _getDevicesInfoStep
			// 
			this._getDevicesInfoStep.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(87)), ((System.Byte)(87)), ((System.Byte)(87)));
			this._GBL_CenterPanel.SetConstraints(this._getDevicesInfoStep, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._getDevicesInfoStep.Location = new System.Drawing.Point(1, 0);
			this._GBL_CenterPanel.SetMinimumSize(this._getDevicesInfoStep, new System.Drawing.Size(96, 31));
			this._getDevicesInfoStep.Name = "_getDevicesInfoStep";
			this._GBL_CenterPanel.SetPreferredSize(this._getDevicesInfoStep, new System.Drawing.Size(96, 31));
			this._getDevicesInfoStep.SelectedImage = ((System.Drawing.Image)(resources.GetObject("_getDevicesInfoStep.SelectedImage")));
			this._getDevicesInfoStep.SelectionStatus = false;
			this._getDevicesInfoStep.Size = new System.Drawing.Size(222, 31);
			this._getDevicesInfoStep.StepText = "Get Device Information";
			this._getDevicesInfoStep.TabIndex = 3;
			this._getDevicesInfoStep.UnSelectedImage = ((System.Drawing.Image)(resources.GetObject("_getDevicesInfoStep.UnSelectedImage")));
			// 
			// _confirmStep
			// 
			this._confirmStep.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(87)), ((System.Byte)(87)), ((System.Byte)(87)));
			this._GBL_CenterPanel.SetConstraints(this._confirmStep, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._confirmStep.Location = new System.Drawing.Point(445, 0);
			this._GBL_CenterPanel.SetMinimumSize(this._confirmStep, new System.Drawing.Size(92, 31));
			this._confirmStep.Name = "_confirmStep";
			this._GBL_CenterPanel.SetPreferredSize(this._confirmStep, new System.Drawing.Size(92, 31));
			this._confirmStep.SelectedImage = ((System.Drawing.Image)(resources.GetObject("_confirmStep.SelectedImage")));
			this._confirmStep.SelectionStatus = false;
			this._confirmStep.Size = new System.Drawing.Size(218, 31);
			this._confirmStep.StepText = "Confirm";
			this._confirmStep.TabIndex = 2;
			this._confirmStep.UnSelectedImage = ((System.Drawing.Image)(resources.GetObject("_confirmStep.UnSelectedImage")));
			// 
			// _showGridStep
			// 
			this._showGridStep.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(87)), ((System.Byte)(87)), ((System.Byte)(87)));
			this._GBL_CenterPanel.SetConstraints(this._showGridStep, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._showGridStep.Location = new System.Drawing.Point(223, 0);
			this._GBL_CenterPanel.SetMinimumSize(this._showGridStep, new System.Drawing.Size(96, 31));
			this._showGridStep.Name = "_showGridStep";
			this._GBL_CenterPanel.SetPreferredSize(this._showGridStep, new System.Drawing.Size(96, 31));
			this._showGridStep.SelectedImage = ((System.Drawing.Image)(resources.GetObject("_showGridStep.SelectedImage")));
			this._showGridStep.SelectionStatus = false;
			this._showGridStep.Size = new System.Drawing.Size(222, 31);
			this._showGridStep.StepText = "Select Devices";
			this._showGridStep.TabIndex = 0;
			this._showGridStep.UnSelectedImage = ((System.Drawing.Image)(resources.GetObject("_showGridStep.UnSelectedImage")));
			// 
			// _stripWhiteTop
			// 
			this._stripWhiteTop.BackColor = System.Drawing.Color.White;
			this._GBL_Form.SetConstraints(this._stripWhiteTop, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._stripWhiteTop.ForeColor = System.Drawing.Color.White;
			this._stripWhiteTop.Location = new System.Drawing.Point(0, 0);
			this._stripWhiteTop.MinimumSize = new System.Drawing.Size(664, 3);
			this._GBL_Form.SetMinimumSize(this._stripWhiteTop, new System.Drawing.Size(664, 3));
			this._stripWhiteTop.Name = "_stripWhiteTop";
			this._stripWhiteTop.PreferredSize = new System.Drawing.Size(664, 3);
			this._GBL_Form.SetPreferredSize(this._stripWhiteTop, new System.Drawing.Size(664, 3));
			this._stripWhiteTop.Size = new System.Drawing.Size(664, 3);
			this._stripWhiteTop.TabIndex = 5;
			// 
			// _GBL_CenterPanel
			// 
			this._GBL_CenterPanel.ContainerControl = this._centerPanel;
			// 
			// WizardStepsControl
			// 
			this.Controls.Add(this._stripWhiteTop);
			this.Controls.Add(this._centerPanel);
			this.Controls.Add(this._stripWhiteRight);
			this.Controls.Add(this._stripWhiteBottom);
			this.Name = "WizardStepsControl";
			this.Size = new System.Drawing.Size(664, 37);
			((System.ComponentModel.ISupportInitialize)(this._GBL_Form)).EndInit();
			this._centerPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._GBL_CenterPanel)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
