/*
 * Builds the property tabs for a mobile policy dialog. A mobile settings tab and a channel
 * properties tab are added only when licensing reports the Mobile feature as enabled; otherwise
 * the array is empty. The context must hold a LicensingService entry that casts to ILicensingInfo,
 * or the lookup or the cast throws.
 */
using System.Collections.Generic;
using System.Resources;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Licensing;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl;
using Caltavex.Common.Constants;
using Caltavex.Common.Policy;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.Mobile
{
    public class MobilePolicyTabsCreator : IPolicyTabsCreator
    {
        public IPolicyPropertyTab[] CreateTabs(Dictionary<PolicyPropertiesContextItems, object> context)
        {
            ResourceManager resMgr = context[PolicyPropertiesContextItems.ResourceManager] as ResourceManager;
            List<IPolicyPropertyTab> tabs = new List<IPolicyPropertyTab>();
            ILicensingInfo licensingInfo = (ILicensingInfo)context[PolicyPropertiesContextItems.LicensingService];

            if (licensingInfo.IsFeatureEnabled(ApplicationFeatures.Mobile.ToString()))
            {
                tabs.Add(new MobileSettings());
                // Uses the same "$$$mobile" key that MobileSecurityPolicyPanel uses as its feature
                // and as the key for the policy body.
                tabs.Add(ChannelsPropertiesFactory.GetChannelsPropertiesForm("$$$mobile",resMgr));
            }

            return tabs.ToArray();
        }
    }
}
