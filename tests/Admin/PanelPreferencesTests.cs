using System.Collections.Generic;
using Caltavex.Common.Policy;
using Caltavex.Protector.Admin.App.UI.Administration;
using Caltavex.Utils.Config;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Services;
using Xunit;
using static Caltavex.Tests.PolicyWorld.PolicyWorldTests;

namespace Caltavex.Tests.Admin
{
    /// <summary>
    /// The Preferences page of the administration settings: on Apply the default policy picked,
    /// the language and the publishing options go to the server configuration.
    /// </summary>
    public class PanelPreferencesTests
    {
        [Fact]
        public void PickedDefaultPolicyAndPublishingOptionsAreCommitted()
        {
            DIUtils.InitializeContainer();
            try
            {
                IServiceRegistry registry = new BasicServiceRegistry();
                registry.RegisterService(Fake_<IPolicyManager>(call => null));
                registry.RegisterService(Fake_<ILicensingInfo>(call => call.MethodName.StartsWith("IsFeature") ? (object)true : null));
                DIUtils.AddDependencyInstance("commonServiceRegistry", registry);
                List<DlpPolicy> policies = new List<DlpPolicy>();
                foreach (string name in new[] { "Sales", "Finance" })
                {
                    DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
                    policy.Id = (long)policies.Count + 1;
                    policy.Name = name;
                    policies.Add(policy);
                }
                ISettingsManager settings = Fake_<ISettingsManager>(call => "$$$protector".Equals(call.GetArg(0)) ? policies.ToArray() : null);
                IConfiguration configuration = new ReadWriteMemoryConfiguration();
                configuration.AcquireModificationLock();
                configuration["availableCultures"] = "en-US:English;de-DE:Deutsch";
                configuration["cultureName"] = "de-DE";
                configuration["defaultPolicyId"] = 1L;
                configuration.ReleaseModificationLock();
                using (PanelPreferences panel = new PanelPreferences())
                {
                    panel.Init(settings, configuration);
                    Assert.False(panel.Dirty);
                    // Sorted by name: Finance, then Sales (the default); Finance is picked.
                    Xceed.Editors.WinComboBox combo = (Xceed.Editors.WinComboBox)panel.Controls.Find("policiesComboBox_", true)[0];
                    Assert.Equal(1, combo.SelectedIndex);
                    combo.SelectedIndex = 0;
                    ((Xceed.Editors.WinCheckBox)panel.Controls.Find("cbxServerPublish_", true)[0]).Checked = true;
                    bool showErrors;
                    ICollection<string> errors;
                    Assert.True(panel.Dirty);
                    Assert.True(panel.Validate(out showErrors, out errors));
                    panel.CommitChanges();
                }
                Assert.Equal(2L, configuration["defaultPolicyId"]);
                Assert.Equal("de-DE", configuration["cultureName"]);
                Assert.Equal(true, configuration["publishPolicyServer"]);
                Assert.Equal(false, configuration["publishPolicyRegFiles"]);
            }
            finally
            {
                DIUtils.CloseContainer();
            }
        }
    }
}
