/*
 * Extends IWizardLogic with the state an add-members wizard works on: a CustomGroup, the
 * SecurityPolicyFormatter, a policy manager, the policy name and a tracer, plus display texts and
 * a group image.
 */
using System.Drawing;
using Caltavex.Utils.UI.Wizard;
using Caltavex.Common.Policy;
using static Caltavex.Common.Policy.CustomGroup;
using Caltavex.Utils.Trace;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic
{
	#region IAddMembersLogic

	/// <summary>
	/// A base interface for all wizard logics
	/// </summary>
	public interface IAddMembersLogic : IWizardLogic
	{
		Image GroupImage { get; }
		string PolicyName { set; }
		Caltavex.Common.Policy.CustomGroup Group {get; set;}
		SecurityPolicyFormatter UIPolicy { get; set; }
		IPolicyManager PolicyManager { set; }
		string Title { get; }
		string GroupName { get; }
		Tracer Tracer { get; set; }
		/// <summary>
		/// Returns the three step names through out parameters, in order: file selection, member
		/// selection, summary.
		/// </summary>
		void GetStepNames (out string selectFileName, out string selectMembersName, out string summaryName);
		void Finish();
	}

	#endregion // IAddMembersLogic
}
