/*
 * Adapts a SecurityPolicyFormatter to IPolicyMerger for a single port: each get or set forwards to
 * the formatter's port-specific security or logging accessor, keyed by Port.
 */
using Caltavex.Common.Policy;

namespace Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Policy
{
    public class PortMerger : IPolicyMerger
    {
        /// <summary>
        /// Holds default(Ports) until Port is assigned, so set Port before reading or writing a
        /// policy.
        /// </summary>
        private Ports _port;

        public SecurityActions GetSecurityAction(SecurityPolicyFormatter policy)
        {
            return policy.GetSecurityOfPort(_port);
        }

        public EventActions GetLogging(SecurityPolicyFormatter policy)
        {
            return policy.GetLoggingOfPortActivity(_port);
        }

        public void SetSecurityAction(SecurityPolicyFormatter policy, SecurityActions action)
        {
            policy.SetSecurityOfPort(_port, action);
        }

        public void SetLogging(SecurityPolicyFormatter policy, EventActions action)
        {
            policy.SetLoggingOfPortActivity(_port, action);
        }

        public Ports Port { get => _port; set => _port = value; }
    }
}
