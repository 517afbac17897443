/*
 * Builds the settings policy's tabs from the licensing info in the context dictionary. Each
 * licensed feature adds its own tab, and the general settings tab is always added last.
 */
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.Utils.Licensing;
using System.Collections.Generic;
using Caltavex.Protector.Admin.UI.Controls.SecurityPolicy;
using Caltavex.Protector.Admin.App.UI.GlobalPolicy;
using Caltavex.Common;

namespace Caltavex.Protector.Admin.App.UI
{
    public class SettingsPolicyTabsCreator : IPolicyTabsCreator
    {
        private ISettingsManager settingsManager_;
        public SettingsPolicyTabsCreator(ISettingsManager settingsManager)
        {
            settingsManager_ = settingsManager;
        }
        #region IPolicyTabsCreator Members

        public IPolicyPropertyTab[] CreateTabs(Dictionary<PolicyPropertiesContextItems, object> context)
        {
            // The context must hold the LicensingInfo key, or the dictionary indexer throws
            // KeyNotFoundException.
            ILicensingInfo liceningInfo = (ILicensingInfo)context[PolicyPropertiesContextItems.LicensingInfo];
            
            // A capacity of 4 matches the most tabs this method can add.
            List<IPolicyPropertyTab> tabs = new List<IPolicyPropertyTab>(4);

            if (liceningInfo.IsFeatureEnabled(ApplicationFeatures.Media_Optical_Tray.ToString()))
            {
                tabs.Add(new MediaEncryptionTab(liceningInfo));
            }
            
            if (liceningInfo.IsFeatureEnabled(ApplicationFeatures.Port_Device.ToString()))
            {
                tabs.Add(new PortAndDeviceControlTab());
            }

            if (liceningInfo.IsFeatureEnabled(ApplicationFeatures.Encryptor.ToString()))
            {
                tabs.Add(new HardDiskEncryptionTab());
            }

            // This tab is added even when no feature is licensed, so the array is never empty. For
            // example, if only Encryptor is licensed, the result is the hard disk encryption tab
            // and then the general tab.
            tabs.Add(new GeneralSettingsTab(settingsManager_));
            return tabs.ToArray();
        }
        #endregion
    }
}
