/*
 * Supplies the discovery policy's property tabs: a single DiscoverySettings tab built from the
 * context's ResourceManager.
 */
using System.Collections.Generic;
using System.Resources;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    public class DiscoveryPolicyTabsCreator : IPolicyTabsCreator
    {
        public IPolicyPropertyTab[] CreateTabs(Dictionary<PolicyPropertiesContextItems, object> context)
        {
            // A missing key makes the indexer throw; a non-ResourceManager value becomes null.
            ResourceManager resourceManager = context[PolicyPropertiesContextItems.ResourceManager] as ResourceManager;

            return new IPolicyPropertyTab[]
            {
                new DiscoverySettings(resourceManager)
            };
        }
    }
}
