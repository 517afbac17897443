/*
 * Extends IWizardStep with a help topic, a description text and a Tracer.
 */
using Caltavex.Utils.Trace;
using Caltavex.Utils.UI.Wizard;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps
{
	public interface IAddMembersStep : IWizardStep
	{
		string HelpTopic { get; }
		string Description { get; }
		Tracer Tracer { get; set; }
	}
}
