/*
 * Runs a modal wizard that walks the user through steps supplied by an IAddMembersLogic object,
 * which decides which step follows each Next or Back press. The Load handler localizes the logic,
 * fills the header and step names, subscribes the button handler and then calls Navigate_ to show
 * the first step. Each call to Navigate_ swaps the step control in the center panel, updates the
 * description, the step counter and the indicator, and moves the button-state handler to the new
 * step. Next on the last step commits through the logic and closes with OK. Closing resets the
 * counter and the current step, so the same form can be shown again. WizardLogic must be set
 * before the form loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic;

using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.UI.Wizard;
using IWizardStep=Caltavex.Utils.UI.Wizard.IWizardStep;

namespace
		Caltavex.UI.Common.Controls.SecurityPolicy
{
	/// <summary>
	/// Wizard dialog for adding members to a group.
	/// </summary>
	public class AddMembersWizard : Form
	{
		#region Constants
		/// <summary>
		/// Resource keys looked up through resourceManager_, not the text shown on the buttons.
		/// </summary>
		private abstract class Strings 
		{
			/// <summary>
			/// The Load handler passes the literal "NEXT" rather than this constant, so both
			/// spellings must stay in step.
			/// </summary>
			public const string NextButtonText      = "NEXT";
			public const string BackButtonText      = "BACK";
			public const string CancelButtonText    = "CANCEL";
			public const string FinishButtonText    = "FINISH";
		}
		#endregion Constants


		#region Constructors
		public AddMembersWizard()
		{
			// A default tracer is created here. The Tracer setter can replace it later, and
			// Navigate_ writes through that property.
			tracer_ = TracerFactory.GetTracer(typeof(AddMembersWizard));
			InitializeComponent();
			ControlUtils.ReduceFlickering(this);
			// The designer sets AutoSize to true. Turning it off here keeps both labels at their
			// laid-out size whatever text the wizard logic supplies.
			labelGroupName_.AutoSize = false;
			labelDescription_.AutoSize = false;
			// Must come after InitializeComponent, because it writes text to the buttons created
			// there.
			SetLocalizedText_();
			this.Load += new EventHandler(AddMembersWizard_Load);

			this.Icon = ControlUtils.CompanyIcon;
			// Set the help topic
			helpImageBtn_.HelpTopic = HelpTopics.ProtectorPolicy.AddDeviceUsingTheWizard;
		}
		#endregion Constructors


		#region	ctor's & dtor
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		#endregion	ctor's & dtor


		#region Private member fields
		private Syncfusion.Windows.Forms.Tools.BorderLayout border_Form;
		private LayoutPanel bottomPanel_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_BottomPanel;
		private LayoutXPButton buttonCancel_;
		private LayoutXPButton buttonNext_;
		private HelpButton helpImageBtn_;
		private LayoutXPButton buttonBack_;
		private LayoutPanel topPanel_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_TopPanel;
		private LayoutPanel centerPanel_;
		private LayoutLabel labelDescription_;
		private LayoutPanel groupNamePanel_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_GroupNamePanel;
		private LayoutLabel labelGroupName_;
		private LayoutPanel placeHolderPanel_;
		/// <summary>
		/// Owns the BorderLayout and every GridBagLayout created with it in InitializeComponent, so
		/// they are released when Dispose disposes this container.
		/// </summary>
		private IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_CenterPanel;
		private LayoutPanel groupDescriptionPanel_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_GroupDescriptionPanel;
		private LayoutPanel layoutPanel1;
		private LayoutPanel panelWhiteStrip1_;
		private LayoutPanel layoutPanel2;
		private LayoutPanel layoutPanel3;
        private LayoutPanel layoutPanel4;
		private System.Windows.Forms.PictureBox pbxGroupType_;
		private WizardStepsControl wizardStepsControl_;
		
		// current step
		private int stepNumber_;

		// handling resources
		private System.Resources.ResourceManager resourceManager_;
		#endregion Private member fields
		
		#region Properties
		/// <summary>
		/// The setter writes to child panels, so it works only once they exist. In
		/// InitializeComponent the form's BackColor is assigned after all the panels are created.
		/// The description panel and its label are not included and keep their designer colour.
		/// </summary>
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor=value;
				bottomPanel_.BackColor=value;
				centerPanel_.BackColor=value;
				groupNamePanel_.BackColor=value;
				topPanel_.BackColor=value;
				labelGroupName_.BackColor=value;
			}
		}
		
		/// <summary>
		/// This must be set before the form loads, because the Load handler calls into it without a
		/// null check.
		/// </summary>
		public IAddMembersLogic WizardLogic
		{
			set
			{
				// There is no getter, so the logic can be reached only through wizLogic_.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				wizLogic_=value;
			}
		}

		public Caltavex.Utils.Trace.Tracer Tracer
		{
			get { return tracer_; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				tracer_ = value;
			}
		}

		#endregion Properties
		
		#region Private member fields
		/// <summary>
		/// Stays null until WizardLogic is set.
		/// </summary>
		private IAddMembersLogic	wizLogic_;
		/// <summary>
		/// Null before the first Navigate_ and again after OnClosing.
		/// </summary>
		private IAddMembersStep		currentStep_;
		#endregion Private member fields


		#region Tracer member
		private Tracer tracer_;
		#endregion
		
		#region Event handlers
		/// <summary>
		/// Any button other than Next or Back is treated as Cancel.
		/// </summary>
		private void wizLogic_ButtonStateChanged_(object sender, ButtonStateChangedArgs e)
		{

			// Starts as Cancel, so any value of e.Button that matches neither branch below drives
			// the Cancel button.
			LayoutXPButton theButton = buttonCancel_;
			if (WizardButtons.Next == e.Button)
			{
				theButton = buttonNext_;
			}
			else if(WizardButtons.Back == e.Button)
			{
				theButton = buttonBack_;
			}

			// Both flags come from the event, so a step can hide a button, not only disable it.
			theButton.Enabled = e.IsEnabled;
			theButton.Visible = e.IsVisible;
		}

		/// <summary>
		/// On the last step Next acts as Finish. The logic commits the result before the dialog
		/// closes with OK.
		/// </summary>
		private void NextButton_Click_(object sender, EventArgs e)
		{
			if (currentStep_.IsLastStep)
			{
				// If Finish throws, DialogResult is not set and the form stays open while the
				// exception propagates.
				wizLogic_.Finish();
				DialogResult = DialogResult.OK;				
				Close();
			}
			else
			{
				// Example: on step 1, Next moves to step 2. If the logic marks step 2 as last, the
				// label below becomes Finish, and the next click takes the IsLastStep branch
				// above.
				Navigate_(WizardButtons.Next);

				// Landing on the last step relabels Next as Finish. Back restores the Next label.
				if (currentStep_.IsLastStep)
				{
					buttonNext_.Text = LocalizationUtils.GetString
						(resourceManager_,
						Strings.FinishButtonText);
				}
			}
		}

		private void BackButton_Click_(object sender, EventArgs e)
		{
			// The label is reset even if the logic returns the same step, because the step shown
			// after Back is treated as not last.
			Navigate_(WizardButtons.Back);

			buttonNext_.Text = LocalizationUtils.GetString
				(resourceManager_,
				Strings.NextButtonText);
		}
		
		/// <summary>
		/// Replaces the current step with the one the logic returns. The handler is moved from the
		/// old step to the new one, so only the shown step can change the buttons and it never
		/// holds the handler twice.
		/// </summary>
		private void Navigate_(WizardButtons button)
		{
			if (currentStep_ != null)
			{
				// Removal with a new delegate instance still matches, because delegates compare by
				// target and method.
				currentStep_.ButtonStateChanged -=
					new ButtonStateChangedHandler(wizLogic_ButtonStateChanged_);
			}

			// Starts as null on the first call from Load, which asks the logic for the first step.
			IAddMembersStep previousStep = currentStep_;

			// The cast throws InvalidCastException if the logic returns a step that is not an
			// IAddMembersStep.
			currentStep_ = (IAddMembersStep) wizLogic_.GetNextStep(previousStep, button);

			// set description text
            try
            {
                labelDescription_.Text = currentStep_.Description;
            }
            catch (InvalidOperationException e)
            {
                // A failure to read the description is traced before it propagates to the caller.
                Tracer.Error(e, "AddMembersWizard: Error when trying to fetch description from a step");
                throw e;
            }
            
			// update control in center panel
			Syncfusion.Windows.Forms.Tools.FillType fillType =
				wizLogic_.IsFirstStep(currentStep_)?
				Syncfusion.Windows.Forms.Tools.FillType.None :
				Syncfusion.Windows.Forms.Tools.FillType.Both;

            // update wizard steps control
            if (!Object.ReferenceEquals(previousStep,currentStep_))
            {
                // The counter changes only when the logic returns a different step object. If the
                // same step comes back, the indicator stays where it is. From Load the counter
                // goes from 0 to 1.
                if (WizardButtons.Next == button)
                    ++stepNumber_;
                else
                    --stepNumber_;
            }

            // When the first step is shown it is not stretched (fill None). Every later step fills
            // the center panel.
            ShowStepControl_(fillType,previousStep);
			// Called on every navigation, including when the counter did not change.
			wizardStepsControl_.SelectStep(stepNumber_);

			// Subscribed only after the control is in place, so a state change raised now applies
			// to the step that is shown.
			currentStep_.ButtonStateChanged +=
				new ButtonStateChangedHandler(wizLogic_ButtonStateChanged_);
		}

		private void Cancel_Click_(object sender, EventArgs e)
		{
			// The designer also sets this button's DialogResult and makes it the form's
			// CancelButton, so Esc ends the dialog the same way.
			DialogResult = DialogResult.Cancel;
			Close();
		}
		#endregion Event handlers
		
		#region Methods
		/// <summary>
		/// Resets the counter and detaches the step control, so the next showing of this form
		/// starts again from the first step.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);

			// reset member fields
			stepNumber_ = 0;

			// Because currentStep_ becomes null next, the first Navigate_ after a reload passes a
			// null previous step and ShowStepControl_ would not remove this control. It has to be
			// taken out here.
			centerPanel_.Controls.Remove(currentStep_.StepControl);
			currentStep_ = null;
		}

		private void SetLocalizedText_()
		{
			// The resource base name is the executing assembly's name plus ".Strings". For an
			// assembly named A, it is A.Strings.
			resourceManager_ =  LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
			// This button is never shown. It makes the shared width fit the Finish text too, so
			// relabelling Next later does not change the button widths.
			LayoutXPButton finishIfLongestButton = new LayoutXPButton();
			finishIfLongestButton.Text = LocalizationUtils.GetString(resourceManager_, 
				Strings.FinishButtonText);
			buttonCancel_.Text = LocalizationUtils.GetString(resourceManager_, 
				Strings.CancelButtonText);
			buttonBack_.Text = LocalizationUtils.GetString(resourceManager_, 
				Strings.BackButtonText);
			buttonNext_.Text = LocalizationUtils.GetString(resourceManager_, 
				Strings.NextButtonText);

		    LayoutXPButton[] buttons = { buttonCancel_,buttonBack_,buttonNext_,finishIfLongestButton};
			LayoutXPButton.SetButtonsWidthToMax(buttons);
		}
			

		/// <summary>
		/// Navigate_ runs last, after the step names and the button handler are in place.
		/// </summary>
		private void AddMembersWizard_Load(object sender, EventArgs e)
		{
            // The logic receives the resource manager before any of its text (title, group name,
            // step names) is read below.
            wizLogic_.Localize( resourceManager_);

            // Resets the label in case an earlier showing of this form closed on the last step.
            // There Next had become Finish, and OnClosing does not restore it.
            buttonNext_.Text = LocalizationUtils.GetString(resourceManager_,
			                                               "NEXT");
            // The font is applied at load time, after the constructor has already sized the
            // buttons from their text.
            Font = LocalizationUtils.NormalFont;
        
			// The dialog title comes from the logic and replaces the designer text.
			Text = wizLogic_.Title;
			
			labelGroupName_.Text = wizLogic_.GroupName;
			pbxGroupType_.Image = wizLogic_.GroupImage;

			// set steps names
			string getInfoName, selectName, confirmName;
			// The three names map in order to the GetInfo, Select and Confirm positions of the
			// indicator.
			wizLogic_.GetStepNames(out getInfoName, out selectName, out confirmName);

			wizardStepsControl_.SetStepText
				(WizardStepsControl.WizardStep.GetInfo, getInfoName);
			wizardStepsControl_.SetStepText
				(WizardStepsControl.WizardStep.Select, selectName);
			wizardStepsControl_.SetStepText
				(WizardStepsControl.WizardStep.Confirm, confirmName);

            // Removing before adding keeps one subscription if Load runs again for a reused form.
            wizLogic_.ButtonStateChanged -= wizLogic_ButtonStateChanged_;
            // Events raised by the logic itself go to the same handler as those from the current
            // step, so either can change the buttons.
            wizLogic_.ButtonStateChanged += wizLogic_ButtonStateChanged_;

			// currentStep_ is null here, so the logic is asked for its first step and the counter
			// moves from 0 to 1.
			Navigate_(WizardButtons.Next);
		}

		/// <summary>
		/// The step control takes the wizard's back color. Its current size becomes the minimum and
		/// preferred size in the grid.
		/// </summary>
		public void ShowStepControl_(Syncfusion.Windows.Forms.Tools.FillType fillType, IAddMembersStep previous)
		{
			// Reads currentStep_, so it must run after Navigate_ has assigned the new step.
			Control stepControl = currentStep_.StepControl;
			stepControl.BackColor = BackColor;

			// The old control is removed before the new one is added, so the single grid cell
			// never holds two controls during the layout.
			centerPanel_.SuspendLayout();

            // remove the wizard panel (if exists)
            if (previous != null)
                centerPanel_.Controls.Remove(previous.StepControl);

            // add wizard panel to center panel
			centerPanel_.Controls.Add(stepControl);


			// insert wizard panel into center panel   
			GBL_CenterPanel.SetConstraints(stepControl,
				new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
				0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft,
				fillType, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));

			// set preferred size
			stepControl.Location = new System.Drawing.Point(0, 0);
			// The control's size as it arrives, before any layout, becomes both its minimum and
			// its preferred size. A step that is 600 by 300 is never laid out smaller than that.
			GBL_CenterPanel.SetMinimumSize(stepControl, stepControl.Size);
			GBL_CenterPanel.SetPreferredSize(stepControl, stepControl.Size);

			// Passing true forces the panel to lay out at once, so the new step appears in its
			// grid cell straight away.
			centerPanel_.ResumeLayout(true);
		}

        #endregion Methods

        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{ 
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddMembersWizard));
            this.border_Form = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.bottomPanel_ = new LayoutPanel();
            this.panelWhiteStrip1_ = new LayoutPanel();
            this.helpImageBtn_ = new HelpButton();
            this.buttonBack_ = new LayoutXPButton();
            this.buttonNext_ = new LayoutXPButton();
            this.buttonCancel_ = new LayoutXPButton();
            this.topPanel_ = new LayoutPanel();
            this.layoutPanel2 = new LayoutPanel();
            this.wizardStepsControl_ = new WizardStepsControl();
            this.groupDescriptionPanel_ = new LayoutPanel();
            this.layoutPanel4 = new LayoutPanel();
            this.layoutPanel3 = new LayoutPanel();
            this.labelDescription_ = new LayoutLabel();
            this.groupNamePanel_ = new LayoutPanel();
            this.placeHolderPanel_ = new LayoutPanel();
            this.labelGroupName_ = new LayoutLabel();
            this.pbxGroupType_ = new System.Windows.Forms.PictureBox();
            this.layoutPanel1 = new LayoutPanel();
            this.centerPanel_ = new LayoutPanel();
            this.GBL_BottomPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GBL_TopPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GBL_GroupNamePanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GBL_CenterPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GBL_GroupDescriptionPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.border_Form)).BeginInit();
            this.bottomPanel_.SuspendLayout();
            this.topPanel_.SuspendLayout();
            this.groupDescriptionPanel_.SuspendLayout();
            this.groupNamePanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGroupType_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_BottomPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_TopPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_GroupNamePanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_GroupDescriptionPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // border_Form
            // 
            this.border_Form.ContainerControl = this;
            this.border_Form.HGap = 0;
            this.border_Form.HorzFarMargin = 10;
            this.border_Form.HorzNearMargin = 10;
            this.border_Form.VGap = 0;
            // 
            // bottomPanel_
            // 
            this.bottomPanel_.BackColor = System.Drawing.Color.BurlyWood;
            this.bottomPanel_.Controls.Add(this.panelWhiteStrip1_);
            this.bottomPanel_.Controls.Add(this.helpImageBtn_);
            this.bottomPanel_.Controls.Add(this.buttonBack_);
            this.bottomPanel_.Controls.Add(this.buttonNext_);
            this.bottomPanel_.Controls.Add(this.buttonCancel_);
            this.bottomPanel_.Location = new System.Drawing.Point(10, 471);
            this.bottomPanel_.Name = "_bottomPanel";
            this.border_Form.SetPosition(this.bottomPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            this.bottomPanel_.PreferredSize = new System.Drawing.Size(980, 32);
            this.bottomPanel_.Size = new System.Drawing.Size(980, 32);
            this.bottomPanel_.TabIndex = 0;
            // 
            // panelWhiteStrip1_
            // 
            this.GBL_BottomPanel.SetConstraints(this.panelWhiteStrip1_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panelWhiteStrip1_.Location = new System.Drawing.Point(0, 0);
            this.panelWhiteStrip1_.Name = "_panelWhiteStrip1";
            this.panelWhiteStrip1_.PreferredSize = new System.Drawing.Size(0, 0);
            this.panelWhiteStrip1_.Size = new System.Drawing.Size(0, 0);
            this.panelWhiteStrip1_.TabIndex = 19;
            // 
            // helpImageBtn_
            // 
            this.GBL_BottomPanel.SetConstraints(this.helpImageBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.helpImageBtn_.Disable = ((System.Drawing.Image)(resources.GetObject("_helpImageBtn.Disable")));
            this.helpImageBtn_.Location = new System.Drawing.Point(0, 3);
            this.helpImageBtn_.MouseOver = ((System.Drawing.Image)(resources.GetObject("_helpImageBtn.MouseOver")));
            this.helpImageBtn_.Name = "_helpImageBtn";
            this.helpImageBtn_.Normal = ((System.Drawing.Image)(resources.GetObject("_helpImageBtn.Normal")));
            this.helpImageBtn_.Pressed = false;
            this.helpImageBtn_.Selected = ((System.Drawing.Image)(resources.GetObject("_helpImageBtn.Selected")));
            this.helpImageBtn_.Size = new System.Drawing.Size(26, 26);
            this.helpImageBtn_.TabIndex = 18;
            // 
            // buttonBack_
            // 
            this.buttonBack_.AutoSize = true;
            this.GBL_BottomPanel.SetConstraints(this.buttonBack_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonBack_.ForeColor = System.Drawing.Color.Black;
            this.buttonBack_.HGap = 15;
            this.buttonBack_.Location = new System.Drawing.Point(763, 4);
            this.buttonBack_.Name = "_buttonBack";
            this.buttonBack_.Size = new System.Drawing.Size(61, 23);
            this.buttonBack_.TabIndex = 2;
            this.buttonBack_.Text = "Back";
            this.buttonBack_.UIStyle = Xceed.UI.UIStyle.Liberty;
            this.buttonBack_.Click += new System.EventHandler(this.BackButton_Click_);
            // 
            // buttonNext_
            // 
            this.buttonNext_.AutoSize = true;
            this.GBL_BottomPanel.SetConstraints(this.buttonNext_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.buttonNext_.ForeColor = System.Drawing.Color.Black;
            this.buttonNext_.HGap = 15;
            this.buttonNext_.Location = new System.Drawing.Point(829, 4);
            this.buttonNext_.Name = "_buttonNext";
            this.buttonNext_.Size = new System.Drawing.Size(59, 23);
            this.buttonNext_.TabIndex = 1;
            this.buttonNext_.Text = "Next";
            this.buttonNext_.UIStyle = Xceed.UI.UIStyle.Liberty;
            this.buttonNext_.Click += new System.EventHandler(this.NextButton_Click_);
            // 
            // buttonCancel_
            // 
            this.buttonCancel_.AutoSize = true;
            this.GBL_BottomPanel.SetConstraints(this.buttonCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 0), 0, 0, false));
            this.buttonCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel_.ForeColor = System.Drawing.Color.Black;
            this.buttonCancel_.HGap = 15;
            this.buttonCancel_.Location = new System.Drawing.Point(908, 4);
            this.buttonCancel_.Name = "_buttonCancel";
            this.buttonCancel_.Size = new System.Drawing.Size(72, 23);
            this.buttonCancel_.TabIndex = 0;
            this.buttonCancel_.Text = "Cancel";
            this.buttonCancel_.UIStyle = Xceed.UI.UIStyle.Liberty;
            this.buttonCancel_.Click += new System.EventHandler(this.Cancel_Click_);
            // 
            // topPanel_
            // 
            this.topPanel_.BackColor = System.Drawing.Color.BurlyWood;
            this.topPanel_.Controls.Add(this.layoutPanel2);
            this.topPanel_.Controls.Add(this.wizardStepsControl_);
            this.topPanel_.Controls.Add(this.groupDescriptionPanel_);
            this.topPanel_.Controls.Add(this.groupNamePanel_);
            this.topPanel_.Controls.Add(this.layoutPanel1);
            this.topPanel_.ForeColor = System.Drawing.Color.BlueViolet;
            this.topPanel_.Location = new System.Drawing.Point(10, 0);
            this.topPanel_.Name = "_topPanel";
            this.border_Form.SetPosition(this.topPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
            this.topPanel_.PreferredSize = new System.Drawing.Size(980, 144);
            this.topPanel_.Size = new System.Drawing.Size(980, 144);
            this.topPanel_.TabIndex = 1;
            // 
            // layoutPanel2
            // 
            this.layoutPanel2.BackColor = System.Drawing.Color.White;
            this.GBL_TopPanel.SetConstraints(this.layoutPanel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
            this.layoutPanel2.Location = new System.Drawing.Point(0, 73);
            this.GBL_TopPanel.SetMinimumSize(this.layoutPanel2, new System.Drawing.Size(980, 1));
            this.layoutPanel2.Name = "layoutPanel2";
            this.GBL_TopPanel.SetPreferredSize(this.layoutPanel2, new System.Drawing.Size(980, 1));
            this.layoutPanel2.PreferredSize = new System.Drawing.Size(980, 1);
            this.layoutPanel2.Size = new System.Drawing.Size(980, 1);
            this.layoutPanel2.TabIndex = 6;
            // 
            // wizardStepsControl_
            // 
            this.GBL_TopPanel.SetConstraints(this.wizardStepsControl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.wizardStepsControl_.Location = new System.Drawing.Point(0, 9);
            this.GBL_TopPanel.SetMinimumSize(this.wizardStepsControl_, new System.Drawing.Size(500, 37));
            this.wizardStepsControl_.Name = "_wizardStepsControl";
            this.GBL_TopPanel.SetPreferredSize(this.wizardStepsControl_, new System.Drawing.Size(500, 37));
            this.wizardStepsControl_.Size = new System.Drawing.Size(980, 37);
            this.wizardStepsControl_.TabIndex = 5;
            // 
            // groupDescriptionPanel_
            // 
            this.groupDescriptionPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(125)))), ((int)(((byte)(129)))));
            this.GBL_TopPanel.SetConstraints(this.groupDescriptionPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.groupDescriptionPanel_.Controls.Add(this.layoutPanel4);
            this.groupDescriptionPanel_.Controls.Add(this.layoutPanel3);
            this.groupDescriptionPanel_.Controls.Add(this.labelDescription_);
            this.groupDescriptionPanel_.Location = new System.Drawing.Point(0, 76);
            this.GBL_TopPanel.SetMinimumSize(this.groupDescriptionPanel_, new System.Drawing.Size(980, 64));
            this.groupDescriptionPanel_.Name = "_groupDescriptionPanel";
            this.GBL_TopPanel.SetPreferredSize(this.groupDescriptionPanel_, new System.Drawing.Size(980, 64));
            this.groupDescriptionPanel_.PreferredSize = new System.Drawing.Size(980, 64);
            this.groupDescriptionPanel_.Size = new System.Drawing.Size(980, 64);
            this.groupDescriptionPanel_.TabIndex = 4;
            // 
            // layoutPanel4
            // 
            this.layoutPanel4.BackColor = System.Drawing.Color.White;
            this.GBL_GroupDescriptionPanel.SetConstraints(this.layoutPanel4, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel4.Location = new System.Drawing.Point(0, 63);
            this.GBL_GroupDescriptionPanel.SetMinimumSize(this.layoutPanel4, new System.Drawing.Size(980, 1));
            this.layoutPanel4.Name = "layoutPanel4";
            this.GBL_GroupDescriptionPanel.SetPreferredSize(this.layoutPanel4, new System.Drawing.Size(980, 1));
            this.layoutPanel4.PreferredSize = new System.Drawing.Size(980, 1);
            this.layoutPanel4.Size = new System.Drawing.Size(980, 1);
            this.layoutPanel4.TabIndex = 4;
            // 
            // layoutPanel3
            // 
            this.layoutPanel3.BackColor = System.Drawing.Color.White;
            this.GBL_GroupDescriptionPanel.SetConstraints(this.layoutPanel3, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.GBL_GroupDescriptionPanel.SetMinimumSize(this.layoutPanel3, new System.Drawing.Size(980, 1));
            this.layoutPanel3.Name = "layoutPanel3";
            this.GBL_GroupDescriptionPanel.SetPreferredSize(this.layoutPanel3, new System.Drawing.Size(980, 1));
            this.layoutPanel3.PreferredSize = new System.Drawing.Size(980, 1);
            this.layoutPanel3.Size = new System.Drawing.Size(980, 1);
            this.layoutPanel3.TabIndex = 3;
            // 
            // labelDescription_
            // 
            this.labelDescription_.AutoSize = true;
            this.labelDescription_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(125)))), ((int)(((byte)(129)))));
            this.GBL_GroupDescriptionPanel.SetConstraints(this.labelDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(20, 10, 0, 0), 0, 0, false));
            this.labelDescription_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDescription_.ForeColor = System.Drawing.Color.White;
            this.labelDescription_.Location = new System.Drawing.Point(20, 10);
            this.GBL_GroupDescriptionPanel.SetMinimumSize(this.labelDescription_, new System.Drawing.Size(110, 13));
            this.labelDescription_.Name = "_labelDescription";
            this.GBL_GroupDescriptionPanel.SetPreferredSize(this.labelDescription_, new System.Drawing.Size(110, 13));
            this.labelDescription_.Size = new System.Drawing.Size(110, 13);
            this.labelDescription_.TabIndex = 2;
            this.labelDescription_.Text = "Group Description";
            // 
            // groupNamePanel_
            // 
            this.groupNamePanel_.BackColor = System.Drawing.Color.BurlyWood;
            this.GBL_TopPanel.SetConstraints(this.groupNamePanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.groupNamePanel_.Controls.Add(this.placeHolderPanel_);
            this.groupNamePanel_.Controls.Add(this.labelGroupName_);
            this.groupNamePanel_.Controls.Add(this.pbxGroupType_);
            this.groupNamePanel_.Location = new System.Drawing.Point(0, 49);
            this.GBL_TopPanel.SetMinimumSize(this.groupNamePanel_, new System.Drawing.Size(980, 24));
            this.groupNamePanel_.Name = "_groupNamePanel";
            this.GBL_TopPanel.SetPreferredSize(this.groupNamePanel_, new System.Drawing.Size(980, 24));
            this.groupNamePanel_.PreferredSize = new System.Drawing.Size(980, 24);
            this.groupNamePanel_.Size = new System.Drawing.Size(980, 24);
            this.groupNamePanel_.TabIndex = 3;
            // 
            // placeHolderPanel_
            // 
            this.GBL_GroupNamePanel.SetConstraints(this.placeHolderPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.placeHolderPanel_.Location = new System.Drawing.Point(0, 0);
            this.GBL_GroupNamePanel.SetMinimumSize(this.placeHolderPanel_, new System.Drawing.Size(0, 0));
            this.placeHolderPanel_.Name = "_placeHolderPanel";
            this.GBL_GroupNamePanel.SetPreferredSize(this.placeHolderPanel_, new System.Drawing.Size(0, 0));
            this.placeHolderPanel_.PreferredSize = new System.Drawing.Size(0, 0);
            this.placeHolderPanel_.Size = new System.Drawing.Size(0, 0);
            this.placeHolderPanel_.TabIndex = 4;
            // 
            // labelGroupName_
            // 
            this.labelGroupName_.AutoSize = true;
            this.labelGroupName_.BackColor = System.Drawing.Color.BurlyWood;
            this.GBL_GroupNamePanel.SetConstraints(this.labelGroupName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 2, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 0, 0), 0, 0, false));
            this.labelGroupName_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelGroupName_.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.labelGroupName_.Location = new System.Drawing.Point(31, 5);
            this.GBL_GroupNamePanel.SetMinimumSize(this.labelGroupName_, new System.Drawing.Size(87, 13));
            this.labelGroupName_.Name = "_labelGroupName";
            this.GBL_GroupNamePanel.SetPreferredSize(this.labelGroupName_, new System.Drawing.Size(87, 13));
            this.labelGroupName_.Size = new System.Drawing.Size(87, 13);
            this.labelGroupName_.TabIndex = 3;
            this.labelGroupName_.Text = "Group Name";
            // 
            // pbxGroupType_
            // 
            this.GBL_GroupNamePanel.SetConstraints(this.pbxGroupType_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pbxGroupType_.Location = new System.Drawing.Point(0, 4);
            this.pbxGroupType_.Name = "_pbxGroupType";
            this.pbxGroupType_.Size = new System.Drawing.Size(16, 16);
            this.pbxGroupType_.TabIndex = 0;
            this.pbxGroupType_.TabStop = false;
            // 
            // layoutPanel1
            // 
            this.layoutPanel1.BackColor = System.Drawing.Color.White;
            this.GBL_TopPanel.SetConstraints(this.layoutPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 2, 0, 0), 0, 0, false));
            this.layoutPanel1.Location = new System.Drawing.Point(0, 48);
            this.GBL_TopPanel.SetMinimumSize(this.layoutPanel1, new System.Drawing.Size(980, 1));
            this.layoutPanel1.Name = "layoutPanel1";
            this.GBL_TopPanel.SetPreferredSize(this.layoutPanel1, new System.Drawing.Size(980, 1));
            this.layoutPanel1.PreferredSize = new System.Drawing.Size(980, 1);
            this.layoutPanel1.Size = new System.Drawing.Size(980, 1);
            this.layoutPanel1.TabIndex = 3;
            // 
            // centerPanel_
            // 
            this.centerPanel_.BackColor = System.Drawing.Color.BurlyWood;
            this.centerPanel_.Location = new System.Drawing.Point(10, 144);
            this.centerPanel_.Name = "_centerPanel";
            this.border_Form.SetPosition(this.centerPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this.centerPanel_.PreferredSize = new System.Drawing.Size(980, 327);
            this.centerPanel_.Size = new System.Drawing.Size(980, 327);
            this.centerPanel_.TabIndex = 2;
            // 
            // GBL_BottomPanel
            // 
            this.GBL_BottomPanel.ContainerControl = this.bottomPanel_;
            // 
            // GBL_TopPanel
            // 
            this.GBL_TopPanel.ContainerControl = this.topPanel_;
            // 
            // GBL_GroupNamePanel
            // 
            this.GBL_GroupNamePanel.ContainerControl = this.groupNamePanel_;
            // 
            // GBL_CenterPanel
            // 
            this.GBL_CenterPanel.ContainerControl = this.centerPanel_;
            // 
            // GBL_GroupDescriptionPanel
            // 
            this.GBL_GroupDescriptionPanel.ContainerControl = this.groupDescriptionPanel_;
            // 
            // AddMembersWizard
            // 
            this.AcceptButton = this.buttonNext_;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.BurlyWood;
            this.CancelButton = this.buttonCancel_;
            this.ClientSize = new System.Drawing.Size(1000, 503);
            this.Controls.Add(this.centerPanel_);
            this.Controls.Add(this.topPanel_);
            this.Controls.Add(this.bottomPanel_);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 528);
            this.Name = "AddMembersWizard";
            this.Text = "Add Devices Wizard";
            ((System.ComponentModel.ISupportInitialize)(this.border_Form)).EndInit();
            this.bottomPanel_.ResumeLayout(false);
            this.topPanel_.ResumeLayout(false);
            this.groupDescriptionPanel_.ResumeLayout(false);
            this.groupDescriptionPanel_.PerformLayout();
            this.groupNamePanel_.ResumeLayout(false);
            this.groupNamePanel_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGroupType_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_BottomPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_TopPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_GroupNamePanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_GroupDescriptionPanel)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code
		
		
        /// <summary>
        /// A plain Tab is swallowed, so Tab does not move focus within the dialog. Shift+Tab and
        /// other keys pass through.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Tab)
            {
                return true;
            }
            // Every other key, including Shift+Tab (Keys.Tab combined with Keys.Shift), gets the
            // normal command-key handling.
            return base.ProcessCmdKey(ref msg, keyData);
        }

	}
}
