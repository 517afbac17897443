using Caltavex.Common.Policy;

namespace Caltavex.Backend.Server.Policy
{
    public partial interface IPolicyDataSource
    {
        /// <summary>The policy with the given name, checked out if asked (without forcing).</summary>
        DlpPolicy GetPolicy(string policyName, bool checkout);

        /// <summary>The policy with the given id, checked out if asked (without forcing).</summary>
        DlpPolicy GetPolicy(object policyId, bool checkout);
    }
}
