using System.Collections.Generic;
using System.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    /// <summary>
    /// Supplies the property tab of data control (inspector) policies: the channels of the
    /// policy's inspector body.
    /// </summary>
    public class InspectorPolicyTabsCreator : IPolicyTabsCreator
    {
        /// <summary>The channels tab, localized with the context's resource manager.</summary>
        public IPolicyPropertyTab[] CreateTabs(Dictionary<PolicyPropertiesContextItems, object> context)
        {
            ResourceManager resourceManager = context[PolicyPropertiesContextItems.ResourceManager] as ResourceManager;
            return new IPolicyPropertyTab[]
            {
                ChannelsPropertiesFactory.GetChannelsPropertiesForm("$$$inspector", resourceManager)
            };
        }
    }
}
