/*
 * Exposes the security action and the logging action of a single built-in PnP device group of a
 * policy through IPolicyMerger, so merging code can read and write that group without knowing what
 * kind of group it is. Every method uses the group held in DeviceGroup; until that property is
 * set, the enum's default value is used.
 */
using Caltavex.Common.Policy;

namespace Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Policy
{
	public class PnpDeviceGroupsMerger : IPolicyMerger
	{
		public SecurityActions GetSecurityAction(SecurityPolicyFormatter policy)
		{
			return policy.GetSecurityOfBuiltinPnpDeviceGroup(_deviceGroup);
		}
		public EventActions GetLogging(SecurityPolicyFormatter policy)
		{
			return policy.GetLoggingOfPnpDevicesActivity(_deviceGroup);
		}
		public void SetSecurityAction(SecurityPolicyFormatter policy, SecurityActions action)
		{
			policy.SetSecurityOfBuiltinPnpDeviceGroup(_deviceGroup, action);
        }
		public void SetLogging(SecurityPolicyFormatter policy, EventActions action)
		{
			policy.SetLoggingOfPnpDevicesActivity(_deviceGroup, action);
        }

        public BuiltinPnpDeviceGroups DeviceGroup
        {
            get
            {
                return _deviceGroup;
            }
            set
            {
                _deviceGroup = value;
            }
        }

        /// <summary>
        /// The only state of this class; every getter and setter above reads or writes the policy
        /// entry for this group.
        /// </summary>
        private BuiltinPnpDeviceGroups _deviceGroup;
    }


}
