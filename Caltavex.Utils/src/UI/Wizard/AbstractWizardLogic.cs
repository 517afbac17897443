using System.Collections.Generic;
using System.Resources;

namespace Caltavex.Utils.UI.Wizard
{
    /// <summary>
    /// The base of a wizard's logic: holds the steps in wizard order and checks that the step
    /// shown may be left before asking the subclass for the next one.
    /// </summary>
    public abstract class AbstractWizardLogic : IWizardLogic
    {
        /// <summary>The steps, in the order added.</summary>
        protected readonly List<IWizardStep> _steps = new List<IWizardStep>();

        /// <summary>Raised when the logic wants a wizard button changed.</summary>
        public event ButtonStateChangedHandler ButtonStateChanged;

        /// <summary>Adds a step.</summary>
        protected void AddStep(IWizardStep step)
        {
            _steps.Add(step);
        }

        /// <summary>
        /// The step after leaving 'current' through the button; the current step stays when it
        /// can't be left. GetNextStepCore decides, and calls the steps' OnLeave and OnEnter.
        /// </summary>
        public IWizardStep GetNextStep(IWizardStep current, WizardButtons button)
        {
            if (current != null && !current.CanLeave(button))
            {
                return current;
            }
            return GetNextStepCore(current, button);
        }

        /// <summary>Whether the step is the first one.</summary>
        public abstract bool IsFirstStep(IWizardStep current);

        /// <summary>Localizes every step.</summary>
        public virtual void Localize(ResourceManager resourceManager)
        {
            foreach (IWizardStep step in _steps) step.Localize(resourceManager);
        }

        /// <summary>Resets every step.</summary>
        public virtual void Reset()
        {
            foreach (IWizardStep step in _steps) step.Reset();
        }

        /// <summary>The step after 'current' (null at the start) for the button.</summary>
        protected abstract IWizardStep GetNextStepCore(IWizardStep current, WizardButtons button);

        /// <summary>Raises ButtonStateChanged.</summary>
        protected virtual void OnButtonStateChanged(object sender, ButtonStateChangedArgs e)
        {
            ButtonStateChangedHandler handler = ButtonStateChanged;
            if (handler != null) handler(sender, e);
        }
    }
}
