using System;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Utils.Config;

namespace Caltavex.Utils.UI.Wizard
{
    /// <summary>The buttons of a wizard.</summary>
    public enum WizardButtons
    {
        Back,
        Next,
        Cancel
    }

    /// <summary>
    /// Tells the wizard to enable or show one of its buttons.
    /// </summary>
    public class ButtonStateChangedArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public ButtonStateChangedArgs(WizardButtons button, bool isEnabled, bool isVisible)
        {
            Button = button;
            IsEnabled = isEnabled;
            IsVisible = isVisible;
        }

        /// <summary>The button.</summary>
        public WizardButtons Button { get; private set; }

        /// <summary>Whether it is enabled.</summary>
        public bool IsEnabled { get; private set; }

        /// <summary>Whether it is shown.</summary>
        public bool IsVisible { get; private set; }
    }

    /// <summary>Called when a step or logic changes a wizard button.</summary>
    public delegate void ButtonStateChangedHandler(object sender, ButtonStateChangedArgs e);

    /// <summary>
    /// One page of a wizard.
    /// </summary>
    public interface IWizardStep
    {
        /// <summary>The step's name, unique in its wizard.</summary>
        string StepName { get; }

        /// <summary>Whether this is the wizard's last step (Next finishes).</summary>
        bool IsLastStep { get; set; }

        /// <summary>The items the step reads and fills; steps pass it on to each other.</summary>
        IConfiguration StepConfiguration { get; set; }

        /// <summary>The control the wizard shows for the step.</summary>
        Control StepControl { get; }

        /// <summary>Raised when the step wants a wizard button changed.</summary>
        event ButtonStateChangedHandler ButtonStateChanged;

        /// <summary>Sets the step's texts from the resources.</summary>
        void Localize(ResourceManager resourceManager);

        /// <summary>Whether the step may be left through the button.</summary>
        bool CanLeave(WizardButtons button);

        /// <summary>Called when the step is left through the button; false keeps it shown.</summary>
        bool OnLeave(WizardButtons button);

        /// <summary>Called when the step is entered through the button; false refuses it.</summary>
        bool OnEnter(WizardButtons button);

        /// <summary>Clears what the user entered in the step.</summary>
        void Reset();
    }

    /// <summary>
    /// Decides the order of a wizard's steps.
    /// </summary>
    public interface IWizardLogic
    {
        /// <summary>Raised when the logic wants a wizard button changed.</summary>
        event ButtonStateChangedHandler ButtonStateChanged;

        /// <summary>The step to show after leaving 'current' (null at the start) through the button.</summary>
        IWizardStep GetNextStep(IWizardStep current, WizardButtons button);

        /// <summary>Whether the step is the first one.</summary>
        bool IsFirstStep(IWizardStep current);

        /// <summary>Sets the texts of the logic and its steps from the resources.</summary>
        void Localize(ResourceManager resourceManager);

        /// <summary>Clears every step, so the wizard starts afresh.</summary>
        void Reset();
    }
}
