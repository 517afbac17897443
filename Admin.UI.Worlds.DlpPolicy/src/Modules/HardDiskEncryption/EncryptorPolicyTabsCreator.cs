/*
 * Supplies the encryption policy's property form with exactly one tab, a new
 * InternalDiskEncryptionControl; the context argument is not read.
 */
using System.Collections.Generic;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.HardDiskEncryption
{
    public class EncryptorPolicyTabsCreator : IPolicyTabsCreator
    {
        #region IPolicyTabsCreator Members

        public IPolicyPropertyTab[] CreateTabs(
            Dictionary<PolicyPropertiesContextItems, object> context)
        {
            return new IPolicyPropertyTab[] { new InternalDiskEncryptionControl() };
        }

        #endregion
    }
}
