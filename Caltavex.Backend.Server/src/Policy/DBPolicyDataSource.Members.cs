using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.DB;

namespace Caltavex.Backend.Server.Policy
{
    public partial class DBPolicyDataSource
    {
        /// <inheritdoc />
        public DlpPolicy GetPolicy(string policyName, bool checkout)
        {
            return GetPolicy(policyName, checkout, false);
        }

        /// <inheritdoc />
        public DlpPolicy GetPolicy(object policyId, bool checkout)
        {
            return GetPolicy(policyId, checkout, false);
        }

        /// <summary>Loads the latest revision of the definition with the given id.</summary>
        private PolicyDefinition FetchPolicyDefinition_(DBManager dbManager, object defId)
        {
            return FetchPolicyDefinition_(dbManager, defId, null);
        }
    }
}
