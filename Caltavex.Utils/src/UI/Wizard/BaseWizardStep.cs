using System.Resources;
using System.Windows.Forms;
using Caltavex.Utils.Config;

namespace Caltavex.Utils.UI.Wizard
{
    /// <summary>
    /// A wizard step that is its own control; subclasses override what their page needs.
    /// </summary>
    public class BaseWizardStep : UserControl, IWizardStep
    {
        /// <summary>The step's name, by default its type name.</summary>
        public string StepName { get; protected set; }

        /// <summary>Whether this is the wizard's last step.</summary>
        public bool IsLastStep { get; set; }

        /// <summary>The step's configuration; steps replace or fill it directly.</summary>
        protected IConfiguration _config = new ReadWriteMemoryConfiguration();

        /// <summary>The items the step reads and fills, an empty configuration at first.</summary>
        public IConfiguration StepConfiguration
        {
            get { return _config; }
            set { _config = value; }
        }

        /// <summary>Raised when the step wants a wizard button changed.</summary>
        public event ButtonStateChangedHandler ButtonStateChanged;

        /// <summary>Creates the step.</summary>
        public BaseWizardStep()
        {
            StepName = GetType().Name;
        }

        private Control stepControl_;

        /// <summary>The control shown for the step: the step itself unless another is set.</summary>
        public virtual Control StepControl
        {
            get { return stepControl_ ?? this; }
            set { stepControl_ = value; }
        }

        /// <summary>Does nothing; steps with texts override it.</summary>
        public virtual void Localize(ResourceManager resourceManager) { }

        /// <summary>True.</summary>
        public virtual bool CanLeave(WizardButtons button) { return true; }

        /// <summary>True.</summary>
        public virtual bool OnLeave(WizardButtons button) { return true; }

        /// <summary>True.</summary>
        public virtual bool OnEnter(WizardButtons button) { return true; }

        /// <summary>Replaces the step's configuration by an empty one; steps with input also clear it.</summary>
        public virtual void Reset()
        {
            StepConfiguration = new ReadWriteMemoryConfiguration();
        }

        /// <summary>Raises ButtonStateChanged.</summary>
        protected virtual void OnButtonStateChanged(object sender, ButtonStateChangedArgs e)
        {
            ButtonStateChangedHandler handler = ButtonStateChanged;
            if (handler != null) handler(sender, e);
        }
    }
}
