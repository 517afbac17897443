/*
 * Hosts an inner IStep in the centre of a border layout, adds the wizard's Next/Back navigation
 * around it, and forwards most IStep members to that inner step. Init stores the buttons it is
 * given and passes them to the inner step, and Activate then attaches click handlers to those
 * buttons. A click on an enabled Next or Back disables both buttons, detaches the handlers and
 * raises OnNext or OnBack, so each activation yields one navigation event. InnerStep should be
 * assigned before Init, and Init must run before Activate.
 */
namespace Caltavex
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	using Caltavex.UI.Common;
	using Caltavex.Utils.Trace;

	using Syncfusion.Windows.Forms.Tools;

	using Caltavex.Utils.Resources;
	using Caltavex.UI.Common.Controls;
	using Caltavex.UI.Common.Controls.Layout;

	public class BaseFrameworkStep : System.Windows.Forms.UserControl, IFrameworkStep
	{
		//------ [Fields] ---------------------------------------------------------------------------

		// Handlers
		EventHandler nextHandler_ = null;
		EventHandler backHandler_ = null;
		//------------------------------------------------------------------------------------------

		// [UI] Controls
		protected Caltavex.UI.Common.Controls.Layout.LayoutXPButton next_ = null;
		/// <summary>
		/// The buttons are supplied through Init rather than created here, so they stay null until
		/// Init runs.
		/// </summary>
		protected Caltavex.UI.Common.Controls.Layout.LayoutXPButton back_ = null;
		protected Caltavex.UI.Common.Controls.Layout.LayoutXPButton cancel_ = null;
		//------------------------------------------------------------------------------------------

		// Inner Step
		protected IStep innerStep_ = null;
		//------------------------------------------------------------------------------------------

		// Localization
		protected System.Resources.ResourceManager resourceManager_;
		//------------------------------------------------------------------------------------------

		// Trace
		protected Caltavex.Utils.Trace.Tracer tracer_;
		//------------------------------------------------------------------------------------------

		private System.ComponentModel.IContainer components = null;
		private Syncfusion.Windows.Forms.Tools.BorderLayout mainBorderLayout_;
		//------------------------------------------------------------------------------------------
		//------ [End of Fields] --------------------------------------------------------------------


		//------ [Construction] ---------------------------------------------------------------------
		public BaseFrameworkStep()
		{
			tracer_ = TracerFactory.GetTracer(typeof(BaseFrameworkStep));

			InitializeComponent();

			// Opened in the base constructor, so a derived constructor, such as
			// GenericFinishStep's, can already read localized strings from it.
			resourceManager_ = LocalizationUtils.OpenResource("SetupM.Strings");			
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
			this.mainBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).BeginInit();
			this.mainBorderLayout_.ContainerControl = this;
			this.mainBorderLayout_.HGap = 0;
			this.mainBorderLayout_.VGap = 0;
			// 
			// BaseFrameworkStep
			// 
			this.Name = "BaseFrameworkStep";
			((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).EndInit();

		}
		#endregion
		//------ [End of Construction] --------------------------------------------------------------


		//------ [Events] ---------------------------------------------------------------------------
		protected virtual void back_Click_(object sender, EventArgs e)
		{
			// Ignores the click while Back is disabled. Both buttons are disabled before the
			// handlers are detached and the event is raised, so one activation cannot navigate
			// twice.
			if (back_.Enabled)
			{
				// Disable Buttons
				back_.Enabled = false;
				next_.Enabled = false;

				// After this, further clicks reach nothing until Activate attaches fresh handlers.
				RemoveHandler_();
				FireOnBack_();
			}
		}

		protected virtual void next_Click_(object sender, EventArgs e)
		{
			if (next_.Enabled)
			{
				// Disable Buttons
				back_.Enabled = false;
				next_.Enabled = false;

				RemoveHandler_();
				FireOnNext_();
			}
		}

		//------------------------------------------------------------------------------------------

		//------ [Individual events executers] -----------------------------------------------------
		private void FireOnNext_()
		{
			if (OnNext != null)
			{
				// The button itself is passed as sender, so a listener can tell whether the event
				// came from Next or Back.
				OnNext(next_, new EventArgs());
			}
		}

		private void FireOnBack_()
		{
			if (OnBack != null)
			{
				OnBack(back_, new EventArgs());
			}
		}
		//------------------------------------------------------------------------------------------

		private void RemoveHandler_()
		{
			this.back_.Click -= backHandler_;
			this.next_.Click -= nextHandler_;
		}
		//------------------------------------------------------------------------------------------
		//------ [End of Events] --------------------------------------------------------------------


		//------ [Events Implementation] ------------------------------------------------------------
		public event System.EventHandler OnNext;
		public event System.EventHandler OnBack;
		//------ [End of Events Implementation] -----------------------------------------------------


		//------ [Methods] --------------------------------------------------------------------------
		#region Implementation of Istep

		public IStep InnerStep
		{
			set 
			{ 
				innerStep_ = value;
				// The layout position is set before the control is added, which docks the inner
				// step's control into the centre region of the layout.
				mainBorderLayout_.SetPosition(innerStep_.StepControl, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
				this.Controls.Add(innerStep_.StepControl);
			}
		}

		public virtual void Init(Caltavex.UI.Common.Controls.Layout.LayoutXPButton next, Caltavex.UI.Common.Controls.Layout.LayoutXPButton back, Caltavex.UI.Common.Controls.Layout.LayoutXPButton cancel)
		{
			next_ = next;
			back_ = back;
			cancel_ = cancel;

			// Init tolerates a missing inner step, but an inner step assigned after Init never
			// receives the buttons.
			if (innerStep_ != null)
			{
				innerStep_.Init(next, back, cancel);
			}
		}

		public virtual bool ValidateBeforeMovingNext()
		{
			// Init, Activate and BeforeExit check for a missing inner step, but this method and
			// the Result, StepUniqueName and Title getters do not, so they throw
			// NullReferenceException if no inner step was assigned.
			return innerStep_.ValidateBeforeMovingNext();
		}

		public virtual void Activate()
		{
			// New delegates are created on each activation and kept in fields so that
			// RemoveHandler_ detaches exactly these after a click.
			nextHandler_ = new System.EventHandler(next_Click_);
			backHandler_ = new System.EventHandler(back_Click_);

			// Depends on Init having supplied the buttons; if back_ or next_ is still null, this
			// throws.
			back_.Click      += this.backHandler_;
			next_.Click      += this.nextHandler_;

			if (innerStep_ != null)
			{
				innerStep_.Activate();
			}
		}

		public virtual void BeforeExit()
		{
			if (innerStep_ != null)
			{
				innerStep_.BeforeExit();
			}
		}

		public virtual int Result
		{
			get{ return innerStep_.Result; }
		}

		public virtual string StepUniqueName
		{
			get{ return innerStep_.StepUniqueName; }
		}

		public System.Windows.Forms.Control StepControl
		{
			get {return this;}
		}

		public String Title
		{
            get { return innerStep_.Title; }
		}
		#endregion
		//------ [End of Methods] -------------------------------------------------------------------

		public Tracer Tracer
		{
			get { return tracer_; }
			// Assigning null resets the tracer to the default one for this type, so tracer_ is
			// never left null.
			set { tracer_ = (value == null) ? TracerFactory.GetTracer(typeof(BaseFrameworkStep)) : value; }
		}
	}
}
