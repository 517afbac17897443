using Caltavex.Common.Cluster;

namespace Caltavex.UI.Common.Features
{
    /// <summary>
    /// Calls the features of the clients world.
    /// </summary>
    public class ClientsWorldFeaturesInvoker : BaseFeaturesInvoker
    {
        /// <summary>Grants a suspension password.</summary>
        public void GetSuspendPassword()
        {
            InvokeFeature("GetSuspendPassword");
        }

        /// <summary>Collects the logs of chosen clients.</summary>
        public void CollectLogs()
        {
            InvokeFeature("CollectLogs");
        }

        /// <summary>Sends the policy to chosen clients.</summary>
        public void UpdatePolicy()
        {
            InvokeFeature("UpdatePolicy");
        }

        /// <summary>Audits the devices of chosen clients.</summary>
        public void AuditDevices()
        {
            InvokeFeature("AuditDevices");
        }

        /// <summary>Grants a data recovery key.</summary>
        public void GrantDataRecoveryKey()
        {
            InvokeFeature("GrantDataRecoveryKey");
        }

        /// <summary>The configured cluster nodes (feature "GetAllClusterNodes" of the console).</summary>
        public ClusterNode[] GetAllClusterNodes()
        {
            return (ClusterNode[])InvokeFeature("GetAllClusterNodes");
        }
    }
}
