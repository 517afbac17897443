using System.Resources;
using System.Windows.Forms;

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

        /// <summary>Does nothing; steps with input override it.</summary>
        public virtual void Reset() { }

        /// <summary>Raises ButtonStateChanged.</summary>
        protected virtual void OnButtonStateChanged(object sender, ButtonStateChangedArgs e)
        {
            ButtonStateChangedHandler handler = ButtonStateChanged;
            if (handler != null) handler(sender, e);
        }
    }
}
