/*
 * Base user control for installer wizard steps: Init hands it the wizard's Next, Back and Cancel
 * buttons, Activate enables Next and Back, and ValidateBeforeMovingNext accepts every move by
 * default. Result reports result_, which stays at DefaultResult (-9999) unless a subclass sets it.
 * Subclasses inherit a tracer, a resource manager opened from the SetupMSteps.Strings resource and
 * a title field they fill in.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Trace;

namespace Caltavex
{
	/// <summary>
	/// this control is the base step for installation steps
	/// </summary>
	public class BaseStep : UserControl, IStep
	{
		public const string RESOURCE_NAME = @"SetupMSteps.Strings";

		/// <summary>
		/// Tracer and result are set before InitializeComponent, and the resource manager is opened
		/// last.
		/// </summary>
		public BaseStep()
		{
			tracer_ = TracerFactory.GetTracer(typeof(BaseStep));
			result_ = DefaultResult;
			InitializeComponent();

			resourceManager_ = LocalizationUtils.OpenResource(RESOURCE_NAME);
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
			// Base disposal runs in both cases, after the designer container is released when
			// disposing.
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region IStep implementation
		/// <summary>
		/// Must be called before Activate, since Activate uses next_ and back_ without a null
		/// check.
		/// </summary>
		public virtual void Init(LayoutXPButton next, LayoutXPButton back, LayoutXPButton cancel)
		{
			next_ = next;
			back_ = back;
			cancel_ = cancel;
		}

		public virtual void Activate()
		{
			next_.Enabled = true;
			back_.Enabled = true;
		}

		public virtual bool ValidateBeforeMovingNext()
		{
			return true;
		}

		public virtual int Result
		{
			get
			{
				return result_;
			}
		}

		/// <summary>
		/// The value Result reports when a subclass never assigns result_.
		/// </summary>
		public static readonly int DefaultResult = -9999;

		public virtual void BeforeExit()
		{
		}

		#endregion

        public string StepUniqueName
        {
            set { name_ = value; }
            get { return name_; }
        }

        public Control StepControl
        {
            // Returns the step itself so the host can place it as a control.
            get { return this; }
        }

        public string Title
        {
            get { return title_; }
        }

        public Tracer Tracer
        {
            get
            {
                return tracer_;
            }
            set
            {
                // Assigning null restores the default tracer for BaseStep, so this property never
                // leaves tracer_ null.
                tracer_ = value == null ? TracerFactory.GetTracer(typeof(BaseStep)) : value;
            }
        }

		protected LayoutXPButton next_;
		protected LayoutXPButton back_;
		protected LayoutXPButton cancel_;
		protected int result_;
		protected string name_;

		protected ResourceManager resourceManager_;
        protected string title_;
        protected Tracer tracer_;

		#region Private fields

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion
	}
}
