/*
 * Rewrites every published policy before it goes out: Publish hands each policy to
 * ConfigurePolicy_, which parses its "$$$protector" body and the "globalPolicyBody" configuration
 * value, runs four setters over them in a fixed order, then stores both back. Each setter reads
 * its own configuration entries and edits only the parsed objects, so nothing reaches the policy
 * or configuration until ConfigurePolicy_ writes them at the end. The global settings are read and
 * written once per policy, so with several policies the same configuration value is rebuilt each
 * time from whatever the last pass stored. Unpublish and Dispose do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

using Caltavex.Common;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Publishing;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Agent.Controller.Policy.Publishing
{
	/// <summary>
	/// A mandatory publish sink that changes the protector policy body and the global settings
	/// before the policy is sent out.
	/// </summary>
	public class AgentProtectorConfigSink : IPublishSink, IDisposable
	{
        //tracer
        private Tracer tracer_;

        // ctor
        public AgentProtectorConfigSink(Tracer tracer)
        {
            // Keeps a clone of the given tracer, labelled with this class name, so the caller's
            // tracer is not used directly.
            tracer_ = tracer.Clone("AgentProtectorConfigSink");
        }

        #region IPublishSink Members

        public void Publish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, CultureInfo targetColture, IConfiguration persist)
        {
            // Keys are ignored and only each entry's Policy is changed. An empty dictionary
            // changes nothing, not even the global settings.
            foreach (KeyValuePair<PolicyTypes, PublishedPolicy> policyType in policies)
            {
                ConfigurePolicy_(config, policyType.Value.Policy);
            }
        }

        public void Unpublish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, IConfiguration persist)
        {
        }

        public void Dispose()
        {
        }

        public string Name
        {
            get { return typeof(AgentProtectorConfigSink).Name; }
        }

        public bool IsMandatory
        {
            get { return true; }
        }

        #endregion

        private void ConfigurePolicy_(IConfiguration config, DlpPolicy policy)
        {
            // The protector body is edited in its legacy form through the formatter and is only
            // put back into the policy once all setters have run.
            SecurityPolicyFormatter securityPolicy = new SecurityPolicyFormatter(policy.GetBody("$$$protector").GetLegacyBody());
            // The cast needs the entry to be a string; the parsed settings are written back under
            // the lock further down.
            SettingsPolicyBody settingsPolicy = new SettingsPolicyBody((string)config["globalPolicyBody"]);

            SetEventActionsForClientEvents_(settingsPolicy);
            SetContentInspectionConfig_(config, securityPolicy, settingsPolicy);
            SetExternalStorageCustomGroups_(config, securityPolicy);
            // The setters must run before the bodies are serialised below, since they change only
            // the in-memory formatter and settings objects.
            SetSecurityProperties_(config, securityPolicy);

            // Replaces the protector body with the edited text, tagged with the current protector
            // body version.
            policy.SetBody("$$$protector", new ProtectorPolicyBody(securityPolicy.ToString()), ProtectorPolicyBody.Version);
            // Global settings are written under the configuration modification lock.
            config.AcquireModificationLock();
            config["globalPolicyBody"] = settingsPolicy.ToString();
            config.ReleaseModificationLock();
        }

        private void SetEventActionsForClientEvents_(SettingsPolicyBody settingsPolicy)
        {
            // The round trip through uint ends at the same enum value, so the settings key below
            // is formatted from that member's name.
            uint eventId = (uint)(ClientEvents)ClientEvents.OptionalNotificationShown;

            settingsPolicy[string.Format(SettingsPolicyBody.ClientEventsValueFormat, ((ClientEvents)eventId))] = EventActions.Alert;
        }

        private void SetContentInspectionConfig_(IConfiguration config, SecurityPolicyFormatter securityPolicy, SettingsPolicyBody settingsPolicy)
        {
            // Both entries are unboxed directly, so a missing or non-boolean value throws out of
            // Publish.
            bool isInspectionEnabled = (bool)config["SaharaInspectionEnabledBoolean"];
            bool isPolicySuspended = (bool)config["SuspendedBoolean"];

            // The inspection flag is written whether it is true or false, so turning inspection
            // off also reaches the agent.
            settingsPolicy[SettingsPolicyProperties.ContentInspectionBuiltInProperties.InspectionEnabled.ToString()] = isInspectionEnabled;

            if (isInspectionEnabled)
            {
                SecurityActions webOuputAction = securityPolicy.GetSecurityOfPort(Ports.Web);
                
                // An explicit block on the web port is kept. Any other action becomes allow plus
                // inspect so posts reach content inspection.
                if (webOuputAction != SecurityActions.Block)
                {
                    securityPolicy.SetSecurityOfPort(Ports.Web, SecurityActions.Allow | SecurityActions.Inspect);
                }
            }

            // While the policy is suspended, every built-in file type group except these two is
            // allowed. With inspection on, the second setting is filtering with alert logging.
            if (isPolicySuspended)
            {
                // Walks every value of the enum, so a newly added group is covered automatically
                // unless it is excluded below.
                foreach (RawBuiltinFileTypeGroups fileType in Enum.GetValues(typeof(RawBuiltinFileTypeGroups)))
                {
                    if (fileType != RawBuiltinFileTypeGroups.MicrosoftOffice && fileType != RawBuiltinFileTypeGroups.StoreAndForward)
                    {
                        securityPolicy.SetSecurityOfBuiltInFileTypeGroup(fileType, false, SecurityActions.Allow);

                        if (isInspectionEnabled)
                        {
                            securityPolicy.SetSecurityOfBuiltInFileTypeGroup(fileType, true, SecurityActions.ApplyFilteringWhenSuspended);
                            securityPolicy.SetLoggingOfBuiltInFileTypeGroup(fileType, true, EventActions.Alert);
                        }
                        else
                        {
                            securityPolicy.SetSecurityOfBuiltInFileTypeGroup(fileType, true, SecurityActions.Allow);
                        }
                    }
                }
            }
        }

        private void SetExternalStorageCustomGroups_(IConfiguration config, SecurityPolicyFormatter securityPolicy)
        {
            // One document is reused; each LoadXml replaces the previous group's content.
            XmlDocument xmlDoc = new XmlDocument();
            CustomGroup newGroup;
            // Each entry is an XML-encoded custom group element. Every group added is given audit
            // for both shadowing and file type control.
            foreach (string customGroupXmlNode in (IList)config["ExternalStorageCustomGroups"])
            {
                // Entries are XML-decoded before parsing; a malformed entry throws and stops the
                // whole publish.
                xmlDoc.LoadXml(XmlUtils.XmlDecodeValue(customGroupXmlNode));
                newGroup = new CustomGroup(xmlDoc.DocumentElement);
                tracer_.Info("adding group " + newGroup.Name);
                securityPolicy.AddCustomStorageDeviceGroup(newGroup);
                securityPolicy.SetFileShadowingActionOfStorageDevicesActivity(newGroup.Name, FileTypeControlActions.Audit);
                securityPolicy.SetFileTypeControlActionOfStorageDevicesActivity(newGroup.Name, FileTypeControlActions.Audit);
            }            
        }

        private void SetSecurityProperties_(IConfiguration config, SecurityPolicyFormatter securityPolicy)
        {
            // Copies both flags as boolean security properties; as above, a missing entry makes
            // the unboxing cast throw.
            securityPolicy.SetSecurityPropertyValue(SecurityPolicyFormatter.SecurityProperties.HardDiskEncryptionEnabled, new BooleanPropertyValue((bool)config["hardDiskEncryptionEnabled"]));
            securityPolicy.SetSecurityPropertyValue(SecurityPolicyFormatter.SecurityProperties.ProcessFilteringEnabled, new BooleanPropertyValue((bool)config["ProcessFilteringEnabledBoolean"]));
        }
	}
}
