using System;
using System.Collections;

using Caltavex.Common.Policy;

namespace Caltavex.Backend.Server.Policy
{
    /// <summary>
    /// Reads the agent settings kept in a legacy global policy body: each setting is named after
    /// its section, the <see cref="SettingsPolicyProperties"/> enumeration without "Properties"
    /// (e.g. "Password.PasswordMinLength", "Logging.MaxReadLogSizeInMB"), as
    /// <see cref="LegacyUIPolicyFormatter"/> keeps them; client event actions are "ClientEvent.Name".
    /// </summary>
    public class SettingsPolicyFormatter
    {
        private const string ContentInspection_ = "ContentInspection.";
        private const string UseGlobal_ = "_UseGlobal";

        private readonly LegacyUIPolicyFormatter legacy_;

        /// <summary>Reads the settings of <paramref name="legacyFormatter"/>.</summary>
        public SettingsPolicyFormatter(LegacyUIPolicyFormatter legacyFormatter)
        {
            if (legacyFormatter == null) throw new ArgumentNullException("legacyFormatter");
            legacy_ = legacyFormatter;
        }

        /// <summary>A password property; null when never set.</summary>
        public PropertyValue GetPasswordPropertyValue(SettingsPolicyProperties.PasswordProperties property) { return Get_(property); }

        /// <summary>A policy property; null when never set.</summary>
        public PropertyValue GetPolicyPropertyValue(SettingsPolicyProperties.PolicyProperties property) { return Get_(property); }

        /// <summary>A storage encryption property; null when never set.</summary>
        public PropertyValue GetStorageEncryptionPropertyValue(SettingsPolicyProperties.StorageEncryptionProperties property) { return Get_(property); }

        /// <summary>A logging property; null when never set.</summary>
        public PropertyValue GetLoggingPropertyValue(SettingsPolicyProperties.LoggingProperties property) { return Get_(property); }

        /// <summary>A data tunnel property; null when never set.</summary>
        public PropertyValue GetDataTunnelPropertyValue(SettingsPolicyProperties.DataTunnelProperties property) { return Get_(property); }

        /// <summary>A tray icon property; null when never set.</summary>
        public PropertyValue GetTrayIconPropertyValue(SettingsPolicyProperties.TrayIconProperties property) { return Get_(property); }

        /// <summary>A media encryption property; null when never set.</summary>
        public PropertyValue GetMediaEncryptionPropertyValue(SettingsPolicyProperties.MediaEncryptionProperties property) { return Get_(property); }

        /// <summary>A ports and devices property; null when never set.</summary>
        public PropertyValue GetPortsAndDevicesPropertyValue(SettingsPolicyProperties.PortsAndDevicesProperties property) { return Get_(property); }

        /// <summary>A directory provider property; null when never set.</summary>
        public PropertyValue GetDirectoryProviderPropertyValue(SettingsPolicyProperties.DirectoryProviderProperties property) { return Get_(property); }

        /// <summary>An authentication property; null when never set.</summary>
        public PropertyValue GetAuthenticationPropertyValue(SettingsPolicyProperties.AuthenticationProperties property) { return Get_(property); }

        /// <summary>A secret exchange property; null when never set.</summary>
        public PropertyValue GetSecretExchangePropertyValue(SettingsPolicyProperties.SecretExchangeProperties property) { return Get_(property); }

        /// <summary>A hard disk encryption property; null when never set.</summary>
        public PropertyValue GetHardDiskEncrypitonPropertyValue(SettingsPolicyProperties.HardDiskEncryptionProperties property) { return Get_(property); }

        /// <summary>A file shadowing property by name; null when never set.</summary>
        public PropertyValue GetFileShadowingPropertyValue(string propertyName)
        {
            return legacy_.GetValue_("FileShadowing." + propertyName);
        }

        /// <summary>The names of the content inspection properties set (built-in and custom), use-global flags aside.</summary>
        public IList GetContentInspectionPropertiesNames()
        {
            return legacy_.GetNames_(ContentInspection_).FindAll(name => !name.EndsWith(UseGlobal_, StringComparison.Ordinal));
        }

        /// <summary>A content inspection property; null when never set.</summary>
        public PropertyValue GetContentInspectionPropertyValue(string propertyName)
        {
            return legacy_.GetContentInspectionPropertyValue(propertyName);
        }

        /// <summary>The XPath a custom content inspection property is read at; null when none.</summary>
        public string GetContentInspectionPropertyXPath(string propertyName)
        {
            return legacy_.GetAttribute_(ContentInspection_ + propertyName, "xpath");
        }

        /// <summary>The application control configuration text; null when none.</summary>
        public string GetApplicationControlConfiguration()
        {
            return legacy_.Get_("ApplicationControlConfiguration");
        }

        /// <summary>Whether an action is set for a client event.</summary>
        public bool IsClientEventActionConfigured(ClientEvents clientEvent)
        {
            return legacy_.Get_("ClientEvent." + clientEvent) != null;
        }

        /// <summary>The action set for a client event.</summary>
        public EventActions GetClientEventAction(ClientEvents clientEvent)
        {
            return (EventActions)Enum.Parse(typeof(EventActions), legacy_.Get_("ClientEvent." + clientEvent));
        }

        /// <summary>The logging restrictions.</summary>
        public LoggingRestrictions LoggingRestrictions
        {
            get { return legacy_.GetLoggingRestrictions(); }
        }

        /// <summary>The tray notification text of a source and trigger; null when none is set.</summary>
        public string GetTrayIconNotificationBubbleText(TrayIconSources source, TrayIconTriggers trigger)
        {
            return legacy_.GetTrayIconNotificationBubbleText(source, trigger);
        }

        private PropertyValue Get_(Enum property)
        {
            string section = property.GetType().Name;
            if (section.EndsWith("Properties", StringComparison.Ordinal))
            {
                section = section.Substring(0, section.Length - "Properties".Length);
            }
            return legacy_.GetValue_(section + "." + property);
        }
    }
}
