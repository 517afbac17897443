using System.Collections.Generic;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.HardDiskEncryption;
using Xunit;

namespace Caltavex.Tests.PolicyWorld
{
    /// <summary>
    /// The encryption policy's tab shows whether internal disks are encrypted and writes the
    /// choice into the policy's security settings at once.
    /// </summary>
    public class EncryptionPolicyTabTests
    {
        [Fact]
        public void ChoosingEncryptWritesItIntoThePolicy()
        {
            // A new policy's settings, as the default policy's empty body gives them.
            SecurityPolicyFormatter settings = new SecurityPolicyFormatter(string.Empty);
            Dictionary<PolicyPropertiesContextItems, object> context = new Dictionary<PolicyPropertiesContextItems, object>();
            context[PolicyPropertiesContextItems.UIPolicyFormatter] = settings;
            context[PolicyPropertiesContextItems.ResourceManager] = null;
            context[PolicyPropertiesContextItems.PolicyManager] = null;
            context[PolicyPropertiesContextItems.DlpPolicy] = null;

            IPolicyPropertyTab tab = new EncryptorPolicyTabsCreator().CreateTabs(context)[0];
            tab.Context = context;
            tab.Initialize();
            int changes = 0;
            ((InternalDiskEncryptionControl)tab).FormatterChanged += delegate { changes++; };
            Assert.Equal("Encryption", tab.TabName);
            ImageCombo action = (ImageCombo)tab.TabObject.Controls.Find("_imgComboHdeAction", true)[0];
            Assert.Equal(0, action.SelectedIndex);

            action.SelectedIndex = 1;
            Assert.True(tab.BeforeSave());
            tab.Save();
            Assert.Equal(1, changes);
            SecurityPolicyFormatter stored = new SecurityPolicyFormatter(settings.ToString());
            Assert.Equal(SecurityActions.Encrypt, stored.GetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.InternalStorage));
        }
    }
}
