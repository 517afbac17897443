using System.Collections.Generic;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Licensing;
using Xunit;

namespace Caltavex.Tests.Common.Policy
{
    /// <summary>
    /// A policy edited in the console is stored by the server as its metadata text and its bodies
    /// text and read back whole; the agent reads the published text with its id.
    /// </summary>
    public class DlpPolicyTests
    {
        private static DlpPolicy CreatePolicy_()
        {
            DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
            policy.Name = "Finance";
            policy.Revision = 7;
            policy.Options = PolicyOptions.Computer | PolicyOptions.Mandatory;

            SecurityPolicyFormatter formatter = new SecurityPolicyFormatter(new ProtectorPolicyBody().GetLegacyBody());
            formatter.SetSecurityOfPort(Ports.USB, SecurityActions.Block);
            ProtectorPolicyBody protector = new ProtectorPolicyBody(formatter.ToString());
            PolicyDefinition messages = PolicyDefinition.CreateOfflineDefinition(false);
            messages.Name = "$7-^$EndUserMsgs";
            messages.GenerateDefItem("<message/>", "Blocked", string.Empty).Name = "usb";
            protector.InlineDefinitions.Add(messages);
            policy.SetBody(protector, ProtectorPolicyBody.Version);

            SettingsPolicyBody settings = new SettingsPolicyBody();
            settings[string.Format(SettingsPolicyBody.ClientEventsValueFormat, "MachineBlocked")] = EventActions.Log | EventActions.RemoteAlert;
            policy.SetBody("$$$settings", settings, 3);
            return policy;
        }

        [Fact]
        public void StoredPolicyReadsBackWithItsBodies()
        {
            DlpPolicy policy = CreatePolicy_();
            string bodies = policy.BodiesString;

            DlpPolicy stored = DlpPolicy.CreatePolicy(policy.ToString(true), 42u, false);
            Assert.False(stored.HasBody("$$$protector"));
            stored.BodiesString = bodies;

            Assert.Equal("Finance", stored.Name);
            Assert.Equal(7u, stored.Revision);
            Assert.Equal(PolicyOptions.Computer | PolicyOptions.Mandatory, stored.Options);
            Assert.Equal("$$$protector,$$$settings", stored.GetFeaturesString());

            int version;
            ProtectorPolicyBody protector = (ProtectorPolicyBody)stored.GetBody("$$$protector", out version);
            Assert.Equal(ProtectorPolicyBody.Version, version);
            Assert.Equal(SecurityActions.Block, new SecurityPolicyFormatter(protector.GetLegacyBody()).GetSecurityOfPort(Ports.USB));
            DefItem message = protector.InlineDefinitions[0].ModificationsDescriptor.AddedItems[0];
            Assert.Equal(new object[] { "usb", "<message/>", "Blocked" }, new object[] { message.Name, message.Value, message.PublicInfo });

            stored.GetBody("$$$settings", out version);
            Assert.Equal(3, version);
            Assert.Equal(EventActions.Log | EventActions.RemoteAlert,
                ((SettingsPolicyBody)stored.GetBody("$$$settings"))[string.Format(SettingsPolicyBody.ClientEventsValueFormat, "MachineBlocked")]);
        }

        [Fact]
        public void BodyTextTheConsoleWritesGivesBackItsDefinitions()
        {
            // As the device control panel writes the body before saving: the security policy, then
            // each definition's text.
            ProtectorPolicyBody created = new ProtectorPolicyBody();
            SecurityPolicyFormatter formatter = new SecurityPolicyFormatter(created.GetLegacyBody());
            formatter.SetSecurityOfPort(Ports.USB, SecurityActions.Block);
            string text = formatter.ToString();
            foreach (PolicyDefinition definition in created.Definitions.Values) text += definition.ToString();

            ProtectorPolicyBody saved = new ProtectorPolicyBody(text);
            Assert.Equal(new List<string>(created.Definitions.Keys), new List<string>(saved.Definitions.Keys));
            Assert.Equal(SecurityActions.Block, new SecurityPolicyFormatter(saved.GetLegacyBody()).GetSecurityOfPort(Ports.USB));
        }

        [Fact]
        public void PublishedTextCarriesTheIdStoredTextDoesNot()
        {
            DlpPolicy policy = DlpPolicy.CreatePolicy(CreatePolicy_().ToString(), 42u, false);

            Assert.Equal("42", DlpPolicy.ParsePolicyId(policy.ToString(false, true)));
            Assert.Null(DlpPolicy.ParsePolicyId(policy.ToString(true)));
        }

        /// <summary>A licence enabling one feature (re-implements the interface's feature check).</summary>
        private class Licence_ : LicensingInfo, ILicensingInfo
        {
            private readonly string feature_;
            public Licence_(string feature) { feature_ = feature; }
            public new bool IsFeatureEnabled(string feature) { return feature == feature_; }
        }

        [Fact]
        public void LicenceMustEnableTheCategoryAndEveryBody()
        {
            DlpPolicy policy = CreatePolicy_();

            Assert.False(policy.ValidatePolicyLicense(PolicyCategory.Protector, null, null));
            Assert.False(policy.ValidatePolicyLicense(PolicyCategory.Protector, new LicensingInfo(), null));
            Assert.True(policy.ValidatePolicyLicense(PolicyCategory.Protector, new Licence_("Protector"), null));

            policy.SetBody(new EncryptorPolicyBody(), EncryptorPolicyBody.Version);
            Assert.False(policy.ValidatePolicyLicense(PolicyCategory.Protector, new Licence_("Protector"), null));
        }
    }
}
