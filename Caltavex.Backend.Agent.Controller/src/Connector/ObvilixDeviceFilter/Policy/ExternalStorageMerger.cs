/*
 * Applies security and logging settings of a policy to a single builtin storage device group. Each
 * member forwards its call to the matching group-specific method on the policy formatter, passing
 * the configured group.
 */
using Caltavex.Common.Policy;

namespace Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Policy
{
    /// <summary>
    /// Merger to External Storage 
    /// </summary>
    public class ExternalStorageMerger : IPolicyMerger
    {
        /// <summary>
        /// Set through StorageDeviceGroup; until then it keeps the enum's default value, and every
        /// read and write targets that group.
        /// </summary>
        private BuiltinStorageDeviceGroups _storageDeviceGroup;

        #region IPolicyMerger Members

        public SecurityActions GetSecurityAction(SecurityPolicyFormatter policy)
        {
            return policy.GetSecurityOfBuiltinStorageDeviceGroup(_storageDeviceGroup);
        }

        public EventActions GetLogging(SecurityPolicyFormatter policy)
        {
            return policy.GetLoggingOfStorageDevicesActivity(_storageDeviceGroup);
        }

        public void SetSecurityAction(SecurityPolicyFormatter policy, SecurityActions action)
        {
            policy.SetSecurityOfBuiltinStorageDeviceGroup(_storageDeviceGroup, action);
        }

        public void SetLogging(SecurityPolicyFormatter policy, EventActions action)
        {            
            policy.SetLoggingOfStorageDevicesActivity(_storageDeviceGroup, action);
        }

        #endregion

        public BuiltinStorageDeviceGroups StorageDeviceGroup
        {
            get { return _storageDeviceGroup; }
            set { _storageDeviceGroup = value; }
        }
    }
}
