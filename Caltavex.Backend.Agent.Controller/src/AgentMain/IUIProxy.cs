/*
 * Shows or sends a MessageContext to one user session or to all; the Send variants return a
 * MessageContext, the Display variants return nothing.
 */
using Caltavex.Common.Agent.Interfaces;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
	public interface IUIProxy
	{
		void DisplayMessage(uint userSessionId, MessageContext msgContext);		
		void DisplayMessageToAllUsers(MessageContext msgContext);
		MessageContext SendMessage(uint userSessionId, MessageContext msgContext);
		MessageContext SendMessageToAllUsers(MessageContext msgContext);
	}
}
