/*
 * Supplies the Protector policy dialog with its property tabs: file control, storage and media
 * encryption, devices, and ports. Each call builds new tab instances and returns them in that
 * fixed order, which is the order the form receives them. The context dictionary is accepted but
 * not read here.
 */
using System.Collections.Generic;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl
{
    /// <summary>
    /// Protector Policy tabs creator
    /// </summary>
    public class ProtectorPolicyTabsCreator : IPolicyTabsCreator
    {
        #region IPolicyTabsCreator Members

        /// <summary>
        /// Create property tabs
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public IPolicyPropertyTab[] CreateTabs(Dictionary<PolicyPropertiesContextItems, object> context)
        {
            return new List<IPolicyPropertyTab>(4)
            {
                new FileControlPolicyPropertiesTab(),
                new StorageAndMediaEncryptionTab(),
                new DevicesPolicyPropertiesTab(),
                new PortsPolicyPropertiesTab(),
            }.ToArray();
        }

        #endregion IPolicyTabsCreator Members
    }
}
