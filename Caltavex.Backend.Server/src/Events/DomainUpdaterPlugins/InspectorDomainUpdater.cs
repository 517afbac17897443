/*
 * Plugin that records inspector machine, user and effective policy names for non-mobile clients,
 * from management-policy events only. Machine policies are applied first and effective ones
 * second, so the effective step can overwrite fields the machine step just set. Every timestamp it
 * writes is the server's current UTC time, not the event's time.
 */
using System;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Events.DomainUpdaterPlugins
{
    public class InspectorDomainUpdater : BaseDomainUpdaterPlugin
    {
        public InspectorDomainUpdater(Tracer tracer, IClientManager clientManager)
            : base(tracer, clientManager, ApplicationFeatures.Inspector)
        {
        }

        public override void Process(Event evt, ref ClientInformation clientInfo)
        {
            if ((clientInfo.AgentType == AgentTypes.Mobile) || (evt.Id != Event.Ids.ManagementPolicy))
                return;

            // Get GMT time once for all relevant cases
            DateTime evtGMTTime = DateTime.UtcNow;

            // Update the content inspector client submission date for startup scopes
            if ((evt.Scope ==Event.Scopes.MachineStartup) || (evt.Scope == Event.Scopes.UserStartup))
            {
                clientInfo["InspectorSubmmision"] = evtGMTTime;
            }
                       
            PolicyTypes policyType;
            string policyNames = GetMachinePolicies_(evt, (string)clientInfo["SoftwareVersion"], out policyType);
            // A null result means there is nothing to apply; an empty string is still passed on
            // and clears fields in UpdatePolicy_.
            if (policyNames != null)
            {
                UpdatePolicy_(clientInfo, evtGMTTime, policyType, policyNames, false);
            }

            policyNames = GetEffectivePolicies_(evt, (string)clientInfo["SoftwareVersion"], out policyType);
            if (policyNames != null)
            {
                UpdatePolicy_(clientInfo, evtGMTTime, policyType, policyNames, true);
            }
        }

        /// <summary>
        /// A non-empty name goes to the machine field for type Machine and to the user field for
        /// any other type. With updateEffective, it also sets the effective name, type and update
        /// time. An empty name always clears the machine name; with updateEffective, it also clears
        /// the effective name, type and user name and stamps the update time.
        /// </summary>
        private static void UpdatePolicy_(ClientInformation clientInfo, DateTime evtGMTTime, PolicyTypes policyType, string policyNames, bool updateEffective)
        {
            if (!String.IsNullOrEmpty(policyNames))
            {
                if (policyType == PolicyTypes.Machine)
                {
                    clientInfo["InspectorMachinePolicyName"] = policyNames;
                }
                else
                {
                    clientInfo["InspectorUserPolicyName"] = policyNames;
                }

                //Update the effective policy date and time of the client
                if (updateEffective)
                {
                    clientInfo["InspectorEffectivePolicyName"] = policyNames;
                    clientInfo["InspectorEffectivePolicyType"] = (int)policyType;
                    clientInfo["EffectivePolicyLastUpdate"] = evtGMTTime;
                }
            }
            else
            {
                //if effective policy is changing but the new policy is empty - set effective policy to an empty string
                if (updateEffective)
                {
                    clientInfo["InspectorEffectivePolicyName"] = String.Empty;
                    clientInfo["InspectorEffectivePolicyType"] = null;
                    clientInfo["EffectivePolicyLastUpdate"] = evtGMTTime;

                    clientInfo["InspectorUserPolicyName"] = String.Empty;
                }
                clientInfo["InspectorMachinePolicyName"] = String.Empty;
            }
        }
    }
}
