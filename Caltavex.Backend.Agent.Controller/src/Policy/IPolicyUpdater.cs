/*
 * BeginUpdatePolicy returns a session context that Abort takes back; UpdateCompleted hands over a
 * context with updated body names, while UpdateFailed carries no data.
 */
using System;
using Caltavex.Backend.Agent.Controller.Policy.Repository.PolicyUpdaterProviders;

namespace Caltavex.Backend.Agent.Controller.Policy
{
	public interface IPolicyUpdater : IDisposable
	{		
		PolicyUpdaterSessionContext BeginUpdatePolicy(string userName, string userSID, string userAuthToken);
		void Abort(PolicyUpdaterSessionContext sessionContext);

		event PolicyUpdaterCompletedOperationEventHandler UpdateCompleted;
		event PolicyUpdaterFailedOperationEventHandler UpdateFailed;
	}
}
