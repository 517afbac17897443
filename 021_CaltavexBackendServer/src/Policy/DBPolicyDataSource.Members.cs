using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.DB;

namespace Caltavex.Backend.Server.Policy
{
    public partial class DBPolicyDataSource
    {
        /// <summary>Loads the latest revision of the definition with the given id.</summary>
        private PolicyDefinition FetchPolicyDefinition_(DBManager dbManager, object defId)
        {
            return FetchPolicyDefinition_(dbManager, defId, null);
        }
    }
}
