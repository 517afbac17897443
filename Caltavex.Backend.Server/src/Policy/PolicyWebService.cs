/*
 * Exposes policy retrieval as ASMX web methods. Each one forwards its request to
 * PolicyWebServiceLogic inside a "WebService" trace context named after this class. Each method
 * converts the integer agent or principal type to its enum, passes every input and out parameter
 * through, and returns the logic layer's result as an int. The two DLP methods that take an agent
 * id and token check the agent registration first, and return MachineAuthenticationFailed without
 * calling the logic layer when that check fails. Every method takes an agent or client snapshot
 * and signature, and hands back a server snapshot, server signature, policy bytes and certificate
 * through out parameters.
 */
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;

using Caltavex.Common;
using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Common.Domain;

namespace Caltavex.Backend.Server.Policy
{
	public class PolicyWebService
	{
		[WebMethod(Description = "Returns a collection of policies that are associated with the specified machine.") ]		
		public int GetMachinePolicy(int clientVersion, string clientId, int clientType, string computerName, string userName, int clientSnapshot, byte[] clientSignature, 
			out int serverSnapshot, out byte[] serverSignature, out byte[] policies, out byte[] cert)
		{
			int ret;
			// The scope is disposed as soon as the logic call finishes or throws, so the trace
			// context covers only that call. ret is declared outside the using statement so its
			// value outlives the scope.
			using (new TraceContextScope("WebService", typeof(PolicyWebService).Name))
				ret = (int)PolicyWebServiceLogic.GetMachinePolicy(clientVersion, clientId, (AgentTypes)clientType, computerName, userName, clientSnapshot, clientSignature, out serverSnapshot, out serverSignature, out policies, out cert);
			return ret;
		}
		[WebMethod(Description = "Returns a collection of policies that are associated with the specified authenticated machine.") ]		
		public int GetMachinePolicyAuthenticated(int clientVersion, string clientId, string clientToken, int clientType, string computerName, string userName, int clientSnapshot, byte[] clientSignature,
												 out int serverSnapshot, out byte[] serverSignature, out byte[] policies, out byte[] cert)
		{
			int ret;
			using (new TraceContextScope("WebService", typeof(PolicyWebService).Name))
				ret = (int)PolicyWebServiceLogic.GetMachinePolicyAuthenticated(clientVersion, clientId, clientToken, (AgentTypes)clientType, computerName, userName, clientSnapshot, clientSignature, out serverSnapshot, out serverSignature, out policies, out cert);
			return ret;
		}
		[WebMethod(Description = "Returns a collection of policies that are associated with the specified user.") ]		
		public int GetUserPolicy(int clientVersion, string clientId, int clientType, string computerName, string userName, int clientSnapshot, byte[] clientSignature,
								 out int serverSnapshot, out byte[] serverSignature, out byte[] policies, out byte[] cert)
		{
			int ret;
			using (new TraceContextScope("WebService", typeof(PolicyWebService).Name))
				ret = (int)PolicyWebServiceLogic.GetUserPolicy(clientVersion, clientId, (AgentTypes)clientType, computerName, userName, clientSnapshot, clientSignature, out serverSnapshot, out serverSignature, out policies, out cert);
			return ret;
		}
		[WebMethod(Description = "Returns a collection of policies that are associated with the specified authenticated user.") ]		
		public int GetUserPolicyAuthenticated(int clientVersion, string clientId, string clientToken, string userId, string userToken, int clientType, string computerName, 
							     string userName, int clientSnapshot, byte[] clientSignature, 
								 out int serverSnapshot, out byte[] serverSignature, out byte[] policies, out byte[] cert)
		{
			int ret;
			using (new TraceContextScope("WebService", typeof(PolicyWebService).Name))
				ret = (int)PolicyWebServiceLogic.GetUserPolicyAuthenticated(clientVersion, clientId, clientToken, userId, userToken, (AgentTypes)clientType, computerName, userName, clientSnapshot, clientSignature, out serverSnapshot, out serverSignature, out policies, out cert);
			return ret;
		}
		[WebMethod(Description = "Returns a collection of DLP policies that are associated with the specified authenticated machine.")]		
		public int GetDLPMachinePolicy(int agentType, string agentVersion, string agentId, string agentAuthId, string agentAuthToken, string machineName, string userId, string userName, int agentSnapshot, byte[] agentSignature, 
			out int serverSnapshot, out byte[] serverSignature, out byte[] policies, out byte[] cert, out string publishConfig)
		{
			int ret;
			using (new TraceContextScope("WebService", typeof(PolicyWebService).Name))
			{
				// The registered agent's id and token; the policy logic also serves agents that send none.
				if (!PolicyWebServiceLogic.ValidateRegistration(agentAuthId, agentAuthToken))
				{
					// C# requires every out parameter to be assigned before returning, so the
					// failure path sets all five: snapshot 0, and null for the byte arrays and the
					// configuration string.
					serverSnapshot = 0;
					serverSignature = policies = cert = null;
					publishConfig = null;
					// Returning here skips GetDLPMachinePolicy entirely, so an agent that fails
					// the registration check gets no policies, certificate or publish
					// configuration.
					return (int)WebServiceStatus.MachineAuthenticationFailed;
				}
				ret = (int)PolicyWebServiceLogic.GetDLPMachinePolicy((AgentTypes)agentType, agentVersion, agentId, agentAuthId, agentAuthToken,
					machineName, userId, userName, agentSnapshot, agentSignature, 
					out serverSnapshot, out serverSignature, out policies, out cert, out publishConfig);
			}
			return ret;
		}
		[WebMethod(Description = "Returns a collection of DLP policies that are associated with the specified authenticated user, and the IConfiguration")]		
		public int GetDLPUserPolicy(int agentType, string agentVersion, string agentId, string agentAuthId, string agentAuthToken, string machineName, string userId, 
			string userAuthId, string userAuthToken, string userName, int agentSnapshot, byte[] agentSignature,
			out int serverSnapshot, out byte[] serverSignature, out byte[] policies, out byte[] cert, out string publishConfig)
		{
			int ret;
			using (new TraceContextScope("WebService", typeof(PolicyWebService).Name))
			{
				// The registered agent's id and token; the policy logic also serves agents that send none.
				if (!PolicyWebServiceLogic.ValidateRegistration(agentAuthId, agentAuthToken))
				{
					// Same early exit as GetDLPMachinePolicy: all out values are cleared and the
					// logic call is skipped. Only the agent's id and token are checked at this
					// point, and userAuthId and userAuthToken go to the logic layer unchecked.
					serverSnapshot = 0;
					serverSignature = policies = cert = null;
					publishConfig = null;
					return (int)WebServiceStatus.MachineAuthenticationFailed;
				}
				ret = (int)PolicyWebServiceLogic.GetDLPUserPolicy((AgentTypes)agentType, agentVersion, agentId, agentAuthId, agentAuthToken,
					machineName, userId, userAuthId, userAuthToken, userName, agentSnapshot, agentSignature, 
					out serverSnapshot, out serverSignature, out policies, out cert, out publishConfig);
			}
			// ret is returned unchanged, so any failure status produced inside the logic layer
			// reaches the caller as its integer value.
			return ret;
		}
		
		[WebMethod(Description = "Returns a collection of DLP policies that are associated with requesting principal.")]		
		public int GetDLPPolicies(int principalType, int agentType, string agentVersion, 
									 string endPointId, string endPointDisplayName,
									 string userId, string userDisplayName,
									 string[] requestedFeatures,
									 int agentSnapshot, 
									 byte[] agentSignature,
									 out int serverSnapshot, out byte[] serverSignature, 
										out byte[] policies, out byte[] cert, out string publishConfig)
		{
			int ret;
			using (new TraceContextScope("WebService", typeof(PolicyWebService).Name))
				ret = (int)PolicyWebServiceLogic.GetDLPPolicies((Common.Policy.PolicyTypes)principalType, (AgentTypes)agentType, agentVersion,
					endPointId, endPointDisplayName, 
					userDisplayName,
					requestedFeatures,
					agentSnapshot, agentSignature, 
					out serverSnapshot, out serverSignature, 
					out policies, out cert, out publishConfig);
			return ret;
		}


	}
}
