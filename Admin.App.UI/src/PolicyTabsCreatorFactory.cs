/*
 * Maps a policy category to the object that builds that category's property tabs, and is
 * registered as a service under the name PolicyTabsCreatorFactory. Each call to
 * GetPolicyTabsCreator returns a new creator; only the General category needs state, and it gets
 * the settings manager passed to the constructor.
 */
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Services;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using System;

namespace Caltavex.Protector.Admin.App.UI
{
    [ServiceAttribute("PolicyTabsCreatorFactory")]
    public class PolicyTabsCreatorFactory : IPolicyTabsCreatorFactory
    {
        /// <summary>
        /// Used only to build the SettingsPolicyTabsCreator for the General category; no null check
        /// is made here.
        /// </summary>
        private ISettingsManager _settingsManager;

        public PolicyTabsCreatorFactory(ISettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        #region IPolicyTabsCreatorFactory Members

        public IPolicyTabsCreator GetPolicyTabsCreator(PolicyCategory category)
        {
            switch (category)
            {
                case PolicyCategory.Mobile:
                    return new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.Mobile.MobilePolicyTabsCreator();
                case PolicyCategory.HardDiskEncryption:
                    return new Protector.Admin.UI.Worlds.DlpPolicy.Modules.HardDiskEncryption.EncryptorPolicyTabsCreator();
                case PolicyCategory.DeviceControl:
                    return new Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl.ProtectorPolicyTabsCreator();
                case PolicyCategory.DataHandling:
                    return new Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.InspectorPolicyTabsCreator();
                case PolicyCategory.DiscoveryPolicy:
                    return new Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.DiscoveryPolicyTabsCreator();
                case PolicyCategory.General:
                    return new SettingsPolicyTabsCreator(_settingsManager);
                // Any category not listed above throws a plain Exception instead of returning
                // null.
                default:
                    throw new Exception("unsupported feature name");
            }
        }

        #endregion
    }
}
