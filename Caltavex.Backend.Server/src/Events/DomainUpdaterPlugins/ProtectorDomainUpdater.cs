/*
 * Plugin that records protector policy names and their update times for non-mobile clients from
 * management-policy events. It applies machine policies first and effective ones second, each only
 * when the getter returns non-null, and stamps every change with the event's own GMT time.
 */
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Utils.Trace;
using System;

namespace Caltavex.Backend.Server.Events.DomainUpdaterPlugins
{
    public class ProtectorDomainUpdater : BaseDomainUpdaterPlugin
    {
        public ProtectorDomainUpdater(Tracer tracer, IClientManager clientManager)
            : base(tracer, clientManager, ApplicationFeatures.Protector)
        {
        }

        public override void Process(Event evt, ref ClientInformation clientInfo)
        {
            if (clientInfo.AgentType == AgentTypes.Mobile)
                return;
            DateTime evtGMTTime = evt.GMTTime;

            if (evt.Id != Event.Ids.ManagementPolicy)
                return;

            PolicyTypes policyType;

            string policyNames = GetMachinePolicies_(evt, (string)clientInfo["SoftwareVersion"], out policyType);
            if (policyNames != null)
                UpdatePolicy_(clientInfo, evtGMTTime, policyType, policyNames, false);

            policyNames = GetEffectivePolicies_(evt,
                                        (string)clientInfo["SoftwareVersion"],
                                    out policyType);
            if (policyNames != null)
                UpdatePolicy_(clientInfo, evtGMTTime, policyType, policyNames, true);
        }

        /// <summary>
        /// policyType is tested as flags, with User checked first, so a type carrying both bits
        /// fills only the user fields, and one carrying neither fills no name field but can still
        /// set the effective ones. An empty name always clears the machine name and stamps its
        /// time; with updateEffective, it also clears the user and effective names.
        /// </summary>
        private static void UpdatePolicy_(ClientInformation clientInfo, DateTime evtGMTTime, PolicyTypes policyType, string policyNames, bool updateEffective)
        {
            if (!String.IsNullOrEmpty(policyNames))
            {
                if ((policyType & PolicyTypes.User) != 0)
                {
                    clientInfo["UserPolicyName"] = policyNames;
                    clientInfo["UserPolicyLastUpdate"] = evtGMTTime;
                }
                else if ((policyType & PolicyTypes.Machine) != 0)
                {
                    clientInfo["MachinePolicyName"] = policyNames;
                    clientInfo["MachinePolicyLastUpdate"] = evtGMTTime;
                }

                //Update the effective policy date and time of the client
                if (updateEffective)
                {
                    clientInfo["EffectivePolicyName"] = policyNames;
                    clientInfo["EffectivePolicyLastUpdate"] = evtGMTTime;
                }
            }
            else
            {
                //if effective policy is changing but the new policy is empty - set effective policy to an empty string
                if (updateEffective)
                {
                    clientInfo["UserPolicyName"] = String.Empty;
                    clientInfo["UserPolicyLastUpdate"] = evtGMTTime;

                    clientInfo["EffectivePolicyName"] = String.Empty;
                    clientInfo["EffectivePolicyLastUpdate"] = evtGMTTime;
                }
                clientInfo["MachinePolicyName"] = String.Empty;
                clientInfo["MachinePolicyLastUpdate"] = evtGMTTime;
            }
        }
    }
}
