/*
 * Hosts a set of wizard steps in one center panel and shows one of them at a time as a named card,
 * moving between them on Next and Back. AddStep builds a graph in which each step maps to a
 * dictionary whose keys are result values and whose values are the steps to go to next. On Next,
 * validation is queued to the thread pool and marshalled back onto the UI thread. There the
 * current step is validated, and the next step is picked by the current step's Result, with the
 * way back recorded in prevStep_. Back follows the recorded links; when no link or no matching
 * path exists, the click goes to the base class handler. FirstStep must be set before Load, which
 * puts every registered step's control into the card layout.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex
{
	[ToolboxItem(false)]
	public class StepsContainer : BaseFrameworkStep
	{
		/// <summary>
		/// Returned as this container's own StepUniqueName.
		/// </summary>
		public const string NAME = "abcdefghijklmnopqrstuvwxyz";

		// Strecher top bar static definitions:
		public const int STRETCHER_LEFT_BORDER		= 200;
		/// <summary>
		/// Pixel edge sizes that SetDefaultTopBarImageParam_ uses for the default StretchBorders
		/// when none has been set.
		/// </summary>
		public const int STRETCHER_RIGHT_BORDER		= 115;		
		public const int STRETCHER_TOP_BORDER		= 59;
		public const int STRETCHER_BOTTOM_BORDER	= 1;

		// internal data members
		private Hashtable steps_;		
		/// <summary>
		/// Maps a step to the step that was current when Next moved to it; it is written only in
		/// ChechStepValidation_, so Back only retraces moves actually made.
		/// </summary>
		private Hashtable prevStep_;		
		/// <summary>
		/// Unique name to step; AddStep_ checks it, so a later step reusing a registered name is
		/// ignored and gets no entry in steps_ or a card.
		/// </summary>
		private Hashtable stepsByNames_;
		/// <summary>
		/// Before Load this holds the step set through FirstStep; afterwards it is the step on
		/// screen.
		/// </summary>
		private IStep currentStep_;

		private bool validateResult_ = true;
		/// <summary>
		/// Set when validation is queued and cleared after it runs; while it is true, further Next
		/// clicks are ignored.
		/// </summary>
		private bool validationPending_ = false;

		/// <summary>
		/// Unscaled banner, kept so every resize stretches from the source image rather than from
		/// an already stretched copy.
		/// </summary>
		private Image originalTopBarImage_;
		private StretchBorders stretchToptBarBorders_;

		private abstract class Strings
		{
			// Strings
			public const string StepsContainer_next = "StepsContainer_next";
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Syncfusion.Windows.Forms.Tools.BorderLayout mainBorderLayout_;
		private System.Windows.Forms.Panel centerPanel_;
		private System.Windows.Forms.Panel topBarPanel_;
		private System.Windows.Forms.Label titleLabel_;
		private Syncfusion.Windows.Forms.Tools.CardLayout stepsCardLayout_;
		private System.ComponentModel.IContainer components;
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
        private Syncfusion.Windows.Forms.Tools.GridBagLayout topBarGridBagLayout_;
        private System.Windows.Forms.Panel panel1;
		

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepsContainer));
            this.mainBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.centerPanel_ = new System.Windows.Forms.Panel();
            this.topBarPanel_ = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.titleLabel_ = new System.Windows.Forms.Label();
            this.stepsCardLayout_ = new Syncfusion.Windows.Forms.Tools.CardLayout(this.components);
            this.topBarGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).BeginInit();
            this.topBarPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stepsCardLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.topBarGridBagLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // mainBorderLayout_
            // 
            this.mainBorderLayout_.ContainerControl = this;
            this.mainBorderLayout_.HGap = 0;
            this.mainBorderLayout_.VGap = 0;
            // 
            // centerPanel_
            // 
            this.centerPanel_.Location = new System.Drawing.Point(0, 60);
            this.centerPanel_.Name = "_centerPanel";
            this.mainBorderLayout_.SetPosition(this.centerPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this.mainBorderLayout_.SetPreferredSize(this.centerPanel_, new System.Drawing.Size(200, 100));
            this.centerPanel_.Size = new System.Drawing.Size(500, 260);
            this.centerPanel_.TabIndex = 1;
            // 
            // topBarPanel_
            // 
            this.topBarPanel_.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_topBarPanel.BackgroundImage")));
            this.topBarPanel_.Controls.Add(this.panel1);
            this.topBarPanel_.Controls.Add(this.titleLabel_);
            this.topBarPanel_.Location = new System.Drawing.Point(0, 0);
            this.topBarPanel_.Name = "_topBarPanel";
            this.mainBorderLayout_.SetPosition(this.topBarPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
            this.mainBorderLayout_.SetPreferredSize(this.topBarPanel_, new System.Drawing.Size(120, 60));
            this.topBarPanel_.Size = new System.Drawing.Size(500, 60);
            this.topBarPanel_.TabIndex = 2;
            this.topBarPanel_.Resize += new System.EventHandler(this.topBarPanel_Resize_);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.topBarGridBagLayout_.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(419, 26);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(56, 8);
            this.panel1.TabIndex = 1;
            // 
            // titleLabel_
            // 
            this.titleLabel_.AutoSize = true;
            this.titleLabel_.BackColor = System.Drawing.Color.Transparent;
            this.topBarGridBagLayout_.SetConstraints(this.titleLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.titleLabel_.ForeColor = System.Drawing.Color.White;
            this.titleLabel_.Location = new System.Drawing.Point(20, 23);
            this.titleLabel_.Name = "_titleLabel";
            this.titleLabel_.Size = new System.Drawing.Size(374, 13);
            this.titleLabel_.TabIndex = 0;
            this.titleLabel_.Text = "Title";
            this.titleLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // stepsCardLayout_
            // 
            this.stepsCardLayout_.ContainerControl = this.centerPanel_;
            this.stepsCardLayout_.LayoutMode = Syncfusion.Windows.Forms.Tools.CardLayoutMode.Stack;
            // 
            // topBarGridBagLayout_
            // 
            this.topBarGridBagLayout_.BottomMargin = 10;
            this.topBarGridBagLayout_.ContainerControl = this.topBarPanel_;
            this.topBarGridBagLayout_.HorzNearMargin = 20;
            this.topBarGridBagLayout_.TopMargin = 10;
            // 
            // StepsContainer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.topBarPanel_);
            this.Controls.Add(this.centerPanel_);
            this.Name = "StepsContainer";
            this.Size = new System.Drawing.Size(500, 320);
            this.Load += new System.EventHandler(this.StepsContainer_Load);
            ((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).EndInit();
            this.topBarPanel_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.stepsCardLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.topBarGridBagLayout_)).EndInit();
            this.ResumeLayout(false);
        }
		#endregion

		//------------------------------------------------------------
		private void topBarPanel_Resize_(object sender, System.EventArgs e)
		{
			Size size = topBarPanel_.Size;
			// A zero width or height skips stretching.
			if (size.Height > 0 && topBarPanel_.Size.Width > 0)
			{
				// rescale the top bar
				topBarPanel_.BackgroundImage = ImageStretcher.GetStretchedImage(originalTopBarImage_, topBarPanel_.Size, stretchToptBarBorders_);
			}
		}

		#region BaseFrameworkStep required implementation

		public override int Result
		{
			get { return BaseStep.DefaultResult; }
		}

		public override string StepUniqueName
		{
			get { return NAME; }
		}
		#endregion
		#endregion

		//------------------------------------------------------------
		public StepsContainer()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			//
			steps_ = new Hashtable(10);
			prevStep_ = new Hashtable(10);
			stepsByNames_ = new Hashtable(10);

			// Set the top bar panet to look as the rest
			topBarPanel_.BackgroundImage = Image.FromStream(new MemoryStream(BrandingUtils.GetImage("INSTALLATION_TOPBAR")));

			// Set the default top bar image parameters
			SetDefaultTopBarImageParam_();
		}
		//------------------------------------------------------------
		public IStep FirstStep
		{
			get { return currentStep_; }
			// Only stores the step; Activate or Load is what shows it.
			set { currentStep_ = value; }
		}
		//------------------------------------------------------------
		public Image TopBanner
		{
			set
			{
				topBarPanel_.BackgroundImage = value;
				// Set the default top bar image parameters
				SetDefaultTopBarImageParam_();
			}
		}
		//------------------------------------------------------------
		public StretchBorders StretchToptBarBorders
		{
			set
			{
				// A null value is replaced by the default borders inside
				// SetDefaultTopBarImageParam_.
				stretchToptBarBorders_ = value;

				// Set the default top bar image parameters
				SetDefaultTopBarImageParam_();
			}
		}

		//------------------------------------------------------------
		public void AddStep(IStep step, IDictionary conditions)
		{
			// The first call for a step stores the given dictionary object itself; later calls
			// write into that same object. Example: AddStep(A, {0:B, 1:C}) then AddStep(A, {1:D,
			// 2:E}) leaves A mapped to {0:B, 1:D, 2:E}.
			AddStep_(step);
			if (steps_[step] == null)
			{
				// add first path
				steps_[step] = conditions;
				// add steps
				IDictionaryEnumerator en = conditions.GetEnumerator();
				while (en.MoveNext())
				{
					// Targets are registered too, so they get a card at Load even if they have no
					// paths of their own.
					AddStep_(en.Value as IStep);
				}
			}
			else
			{
				IDictionary steps_paths = steps_[step] as IDictionary;
				IDictionaryEnumerator en = conditions.GetEnumerator();
				while (en.MoveNext())
				{
					AddStep_(en.Value as IStep);

					if (steps_paths.Contains(en.Key))
					{
						steps_paths[en.Key] = en.Value;
					}
					else
					{
						steps_paths.Add(en.Key, en.Value);
					}
				}
			}
		}

		//------------------------------------------------------------
		public override void Init
			(
			LayoutXPButton next,
			LayoutXPButton back,
			LayoutXPButton cancel
			)
		{
			base.Init(next, back, cancel);
			// The keys of steps_ include target steps, so every registered step receives the
			// buttons.
			IDictionaryEnumerator en = steps_.GetEnumerator();
			while (en.MoveNext())
			{
				(en.Key as IStep).Init(next, back, cancel);
			}
		}

		//------------------------------------------------------------
		public override void Activate()
		{
			base.Activate();
			back_.Enabled		= true;
			next_.Enabled		= true;
			cancel_.Enabled		= true;
			
			// A null current step leaves the panel unchanged.
			ActivateStep_(currentStep_);
		}

		//------------------------------------------------------------
		public override bool ValidateBeforeMovingNext()
		{
			return true;
		}

		#region Event Handling - Click
		//------------------------------------------------------------
		protected override void back_Click_(object sender, System.EventArgs e)
		{
			if (back_.Enabled)
			{
				next_.Text = LocalizationUtils.GetString(resourceManager_, Strings.StepsContainer_next) + "  >";
				IStep prevStep = GetPrevStep_(currentStep_);
				// With no recorded predecessor, as on the first step, the click goes to the base
				// handler.
				if (prevStep != null)
				{
					ActivateStep_(prevStep);
				}
				else
				{
					// try to notify the form about step back click
					base.back_Click_(sender, e);
				}
			}
		}
		//------------------------------------------------------------
		protected override void next_Click_(object sender, System.EventArgs e)
		{
			if (next_.Enabled && !validationPending_)
			{
				validationPending_ = true;
				// The click handler returns at once; ValidateNextStep_ runs on a pool thread and
				// Invokes back to the UI thread.
				ThreadPool.QueueUserWorkItem(new WaitCallback(ValidateNextStep_), null);
			}
		}

		//------------------------------------------------------------
		private void ChechStepValidation_()
		{
			// A failed validation keeps the current step shown and records no link.
			if (validateResult_)
			{
				next_.Text = LocalizationUtils.GetString(resourceManager_, Strings.StepsContainer_next) + "  >";
				IStep nextStep = GetNextStep_(currentStep_);
				if (nextStep != null)
				{
					// The back link is stored before activation, so Back from nextStep returns
					// here.
					prevStep_[nextStep] = currentStep_;
					ActivateStep_(nextStep);
					return;
				}
				else
				{
					// When no path matches the result, the base handler is called with null sender
					// and arguments.
					base.next_Click_(null, null);
				}
			}
		}

		//------------------------------------------------------------
		private void ValidateNextStepInternal_()
		{
			if (InvokeRequired)
			{
				// Invoke blocks the pool thread until the UI thread has finished this method.
				Invoke(new MethodInvoker(ValidateNextStepInternal_));
				return;
			}

			try
			{
				validateResult_ = currentStep_.ValidateBeforeMovingNext();

				ChechStepValidation_();
			}
			finally
			{
				// Clearing in finally keeps Next usable even if validation throws.
				validationPending_ = false;
			}
		}

		private void ValidateNextStep_(object o)
		{
			ValidateNextStepInternal_();
		}
		#endregion

		#region Internal Logic
		//------------------------------------------------------------
		private void SetDefaultTopBarImageParam_()
		{
			originalTopBarImage_ = topBarPanel_.BackgroundImage;

			// if not overriden, set the stretchToptBarBorders_ to the default value.
			if (stretchToptBarBorders_ == null)
			{
				stretchToptBarBorders_ = new StretchBorders(STRETCHER_LEFT_BORDER, STRETCHER_RIGHT_BORDER, STRETCHER_BOTTOM_BORDER, STRETCHER_TOP_BORDER);
			}

			// The minimum and preferred sizes make BorderLayout keep the bar at least as large as
			// the image.
			topBarPanel_.Size = originalTopBarImage_.Size;

			mainBorderLayout_.SetMinimumSize(topBarPanel_, originalTopBarImage_.Size);
			mainBorderLayout_.SetPreferredSize(topBarPanel_, originalTopBarImage_.Size);
		}

		//------------------------------------------------------------
		private IStep GetPrevStep_(IStep step)
		{
			IStep prevStep = null;

			if (prevStep_.ContainsKey(step) && prevStep_[step] != null)
			{
				prevStep = prevStep_[step] as IStep;
			}
			return prevStep;
		}

		//------------------------------------------------------------
		private IStep GetNextStep_(IStep step)
		{
			IStep nextStep = null;

			// The keys are cast to int and compared with step.Result. Example: a Result of 1 with
			// {0:B, 1:C} returns C, and a Result of 3 returns null.
			if (steps_[step] != null)
			{
				IDictionaryEnumerator en = (steps_[currentStep_] as IDictionary).GetEnumerator();
				while (en.MoveNext())
				{
					if ((int)en.Key == step.Result)
					{//recupera o proximo passo
						nextStep = en.Value as IStep;
						break;
					}
				}
			}

			return nextStep;
		}

		//------------------------------------------------------------
		private void AddStep_(IStep step)
		{//verifica se ja existe o step pela chave
			if (!stepsByNames_.ContainsKey(step.StepUniqueName))
			{//adiciona o novo step
				stepsByNames_.Add(step.StepUniqueName, step);//arruma a relacao passo/proximo passo
				// A new step enters steps_ with no paths until AddStep gives it conditions.
				steps_.Add(step, null);
			}
		}

		//------------------------------------------------------------
		private void ActivateStep_(IStep step)
		{
			if (step == null)
			{
				return;
			}
			tracer_.Info("Activating Step- " + step.StepUniqueName);
			currentStep_ = step;

			// Set the foreground color (because changing it in Strings sometimes does not work)
			titleLabel_.ForeColor = ControlUtils.ColorFromString(BrandingUtils.GetText("INSTALLATION_TITLE_FOREGROUND_COLOR"));

			titleLabel_.Text = currentStep_.Title;
			step.Activate();
			// Cards are found by the names assigned in StepsContainer_Load.
			stepsCardLayout_.Show(step.StepUniqueName);
		}
		#endregion

		#region Load
		private void StepsContainer_Load(object sender, System.EventArgs e)
		{
			IDictionaryEnumerator en = stepsByNames_.GetEnumerator();
			while (en.MoveNext())
			{
				// The current step is skipped here so it can be added after all the others.
				if ((en.Value as IStep).StepUniqueName != currentStep_.StepUniqueName)
				{
					centerPanel_.Controls.Add((en.Value as IStep).StepControl);
					stepsCardLayout_.SetCardName((en.Value as IStep).StepControl, (en.Value as IStep).StepUniqueName);
					stepsCardLayout_.SetPreferredSize((en.Value as IStep).StepControl, centerPanel_.Size);
					stepsCardLayout_.SetMinimumSize((en.Value as IStep).StepControl, centerPanel_.Size);
				}
			}

			// last is current step - added to container to be visible immediate
			centerPanel_.Controls.Add(currentStep_.StepControl);
			stepsCardLayout_.SetCardName(currentStep_.StepControl, currentStep_.StepUniqueName);
			stepsCardLayout_.SetPreferredSize(currentStep_.StepControl, centerPanel_.Size);
			stepsCardLayout_.SetMinimumSize(currentStep_.StepControl, centerPanel_.Size);

			// The title font is set to 10 point bold in the label's existing family.
			titleLabel_.Font = new Font(titleLabel_.Font.FontFamily, 10, FontStyle.Bold, GraphicsUnit.Point);
		}

		#endregion
	}
}
