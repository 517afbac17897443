using System;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Common.Policy;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Policy
{
    /// <summary>
    /// Reads and edits a policy body of the releases before policies were split by feature: one
    /// text held the protector's security settings and its logging, tray icon, file shadowing and
    /// content inspection settings (each section with its use-global flags). The text is the one
    /// <see cref="SecurityPolicyFormatter"/> reads, <c>&lt;securityPolicy&gt;&lt;item name value/&gt;...&lt;storageGroups/&gt;...</c>,
    /// a setting named "Section.Name" with the property values in their "kind:value" text; custom
    /// groups are kept as they are. A setting never set reads as null (NotConfigured for security).
    /// </summary>
    public class LegacyUIPolicyFormatter
    {
        /// <summary>The security properties of a legacy policy, with their use-global flags.</summary>
        public enum SecurityProperties
        {
            InterceptionProperties_UseGlobal,
            DriverBlockerEnabled,
            AccessDataEnabled,
            UseShadowingCacheEvictionBasedOnLRU,
            FileTypesAndFoldersProperties_UseGlobal,
            IsAllFileTypesMediaFileTypes,
            ClassificationRules_UseGlobal,
            IsFullWildcardResourcePaths,
            EncryptionExtActionsType,
            PasswordProperties_UseGlobal,
            PasswordMinLength,
            PasswordMustHaveDigit,
            PasswordMustHaveUpperCase,
            PolicyAssociationThresholdsProperties_UseGlobal,
            PolicyAssociationThresholdInMB,
            MediaEncryption_UseGlobal,
            MediaEncryptionEnabled,
            PortAndDeviceProperties_UseGlobal,
            PortAndDeviceStatus,
            HardDiskEncryptionMethod_UseGlobal,
            HardDiskEncryptionMethod,
            HardDiskEncryptionProperties_UseGlobal,
            WaitTimeInMinBeforeEncryption,
            WaitTimeInMinBeforeRestart,
            NumLogonsBeforeForcePreboot,
            SetMaxPrebootLogonCount,
            ActiveDirectoryBackupRetryCount
        }

        /// <summary>The logging properties of a legacy policy, with their use-global flags.</summary>
        public enum LoggingProperties
        {
            MaxWriteLogSizeProperties_UseGlobal,
            MaxWriteLogSizeInMB,
            MaxWriteLogSizeActionCacheInKB,
            MaxReadLogSizeProperties_UseGlobal,
            MaxReadLogSizeInMB,
            EventEmailLoggingProperties_UseGlobal,
            EmailLoggingEnabled,
            EmailAgentServer,
            EmailAgentPort,
            EmailAgentUseAuthentication,
            EmailAgentRecipients,
            EmailAgentSender,
            LoggingRestrictions_UseGlobal
        }

        /// <summary>The tray icon properties of a legacy policy, with their use-global flags.</summary>
        public enum TrayIconProperties
        {
            ShowTrayIcon_UseGlobal,
            ShowTrayIcon,
            TrayIconBalloonNotifications_UseGlobal
        }

        /// <summary>The file shadowing properties of a legacy policy, with their use-global flags.</summary>
        public enum FileShadowingProperties
        {
            FileShadowingEnabled_UseGlobal,
            FileShadowingEnabled,
            FileShadowingMaximumCacheSize_UseGlobal,
            FileShadowingMaximumCacheSizeInMB,
            FileShadowingCacheEvictionThreshold_UseGlobal,
            FileShadowingCacheEvictionThresholdPercent,
            FileShadowingCacheCurrentSizeRefresh
        }

        /// <summary>The use-global flags of the built-in content inspection properties.</summary>
        public enum ContentInspectionBuiltInProperties
        {
            ContentInspectionEnabled_UseGlobal,
            DetectionTimeout_UseGlobal,
            SampleSizeInBytes_UseGlobal
        }

        /// <summary>The encryption of files by extension.</summary>
        public enum EncryptionTypes
        {
            NotApp
        }

        /// <summary>Whether device (or storage) security is set once for all or per group.</summary>
        public enum SecurityGranularity
        {
            ByGroup,
            ByOverallAction
        }

        private const string StorageGroups_ = "storageGroups";

        private readonly XmlElement root_;

        /// <summary>Reads a legacy policy body; an empty text gives a body with nothing set.</summary>
        public LegacyUIPolicyFormatter(string policyText)
        {
            root_ = XmlUtils.LoadXml(string.IsNullOrEmpty(policyText) ? "<securityPolicy/>" : policyText).DocumentElement;
        }

        #region Properties

        /// <summary>The value of a security property; null when never set.</summary>
        public PropertyValue GetSecurityPropertyValue(SecurityProperties property)
        {
            return GetValue_("Property." + property);
        }

        /// <summary>Sets the value of a security property.</summary>
        public void SetSecurityPropertyValue(SecurityProperties property, PropertyValue value)
        {
            if (value == null) throw new ArgumentNullException("value");
            Set_("Property." + property, value.ToString());
        }

        /// <summary>The value of a logging property; null when never set.</summary>
        public PropertyValue GetLoggingPropertyValue(LoggingProperties property)
        {
            return GetValue_("Logging." + property);
        }

        /// <summary>The value of a tray icon property; null when never set.</summary>
        public PropertyValue GetTrayIconPropertyValue(TrayIconProperties property)
        {
            return GetValue_("TrayIcon." + property);
        }

        /// <summary>The value of a file shadowing property; null when never set.</summary>
        public PropertyValue GetFileShadowingPropertyValue(FileShadowingProperties property)
        {
            return GetValue_("FileShadowing." + property);
        }

        /// <summary>The value of a content inspection property (built-in or custom); null when never set.</summary>
        public PropertyValue GetContentInspectionPropertyValue(string propertyName)
        {
            return GetValue_("ContentInspection." + propertyName);
        }

        /// <summary>A content inspection use-global flag; one that is not a boolean is a <see cref="FormatException"/>.</summary>
        public bool GetContentInspectionPropertyUseGlobalFlag(string propertyName)
        {
            BooleanPropertyValue value = GetContentInspectionPropertyValue(propertyName) as BooleanPropertyValue;
            if (value == null)
            {
                throw new FormatException(string.Format("Boolean property '{0}' is expected", propertyName));
            }
            return value.Value;
        }

        /// <summary>The logging restrictions (times and delays of sending logs).</summary>
        public LoggingRestrictions GetLoggingRestrictions()
        {
            return new LoggingRestrictions(Get_("LoggingRestrictions"));
        }

        /// <summary>The tray notification text of a source and trigger; null when none is set.</summary>
        public string GetTrayIconNotificationBubbleText(TrayIconSources source, TrayIconTriggers trigger)
        {
            return Get_("TrayIconText." + source + "." + trigger);
        }

        #endregion

        #region Devices

        /// <summary>Whether security is set by overall action or per plug and play device group.</summary>
        public SecurityGranularity GetDeviceApprovalSecurityGranularity()
        {
            return GetEnum_("DeviceApprovalGranularity", SecurityGranularity.ByGroup);
        }

        /// <summary>Sets how plug and play device security is set.</summary>
        public void SetDeviceApprovalSecurityGranularity(SecurityGranularity granularity)
        {
            Set_("DeviceApprovalGranularity", granularity.ToString());
        }

        /// <summary>Whether security is set by overall action or per storage device group.</summary>
        public SecurityGranularity GetStorageApprovalSecurityGranularity()
        {
            return GetEnum_("StorageApprovalGranularity", SecurityGranularity.ByGroup);
        }

        /// <summary>Sets how storage device security is set.</summary>
        public void SetStorageApprovalSecurityGranularity(SecurityGranularity granularity)
        {
            Set_("StorageApprovalGranularity", granularity.ToString());
        }

        /// <summary>The security action of all plug and play devices (overall granularity).</summary>
        public ProtectorSecurityActions GetOverallSecurityOfPnpDevices()
        {
            return GetEnum_("OverallPnp", ProtectorSecurityActions.NotConfigured);
        }

        /// <summary>The logging of all plug and play devices' activity (overall granularity).</summary>
        public EventActions GetOverallLoggingOfPnpDevicesActivity()
        {
            return GetEnum_("OverallPnpLogging", EventActions.None);
        }

        /// <summary>The security action of all storage devices (overall granularity).</summary>
        public ProtectorSecurityActions GetOverallSecurityOfStorageDevices()
        {
            return GetEnum_("OverallStorage", ProtectorSecurityActions.NotConfigured);
        }

        /// <summary>The logging of all storage devices' activity (overall granularity).</summary>
        public EventActions GetOverallLoggingOfStorageDevicesActivity()
        {
            return GetEnum_("OverallStorageLogging", EventActions.None);
        }

        /// <summary>Sets the security action of a built-in plug and play device group.</summary>
        public void SetSecurityOfBuiltinPnpDeviceGroup(BuiltinPnpDeviceGroups group, ProtectorSecurityActions action)
        {
            Set_("Pnp." + group, action.ToString());
        }

        /// <summary>Sets the logging of a built-in plug and play device group's activity.</summary>
        public void SetLoggingOfPnpDevicesActivity(BuiltinPnpDeviceGroups group, EventActions action)
        {
            Set_("PnpLogging." + group, action.ToString());
        }

        /// <summary>Sets the security action of plug and play devices of no group.</summary>
        public void SetSecurityOfUnknownPnpDevices(ProtectorSecurityActions action)
        {
            Set_("UnknownPnp", action.ToString());
        }

        /// <summary>Whether the security action of a built-in storage device group is set.</summary>
        public bool IsSecurityOfBuiltinStorageDeviceGroupConfigured(BuiltinStorageDeviceGroups group)
        {
            return Get_("Storage." + group) != null;
        }

        /// <summary>The security action of a built-in storage device group; NotConfigured when not set.</summary>
        public ProtectorSecurityActions GetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups group)
        {
            return GetEnum_("Storage." + group, ProtectorSecurityActions.NotConfigured);
        }

        /// <summary>Sets the security action of a built-in storage device group.</summary>
        public void SetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups group, ProtectorSecurityActions action)
        {
            Set_("Storage." + group, action.ToString());
        }

        /// <summary>Sets the logging of a built-in storage device group's activity.</summary>
        public void SetLoggingOfStorageDevicesActivity(BuiltinStorageDeviceGroups group, EventActions action)
        {
            Set_("StorageLogging." + group, action.ToString());
        }

        /// <summary>The names of the custom storage device groups.</summary>
        public string[] GetCustomStorageDeviceGroupNames()
        {
            List<string> names = new List<string>();
            XmlElement groups = root_[StorageGroups_];
            if (groups != null)
            {
                foreach (XmlNode node in groups.ChildNodes)
                {
                    if (node is XmlElement)
                    {
                        names.Add(((XmlElement)node).GetAttribute("name"));
                    }
                }
            }
            return names.ToArray();
        }

        /// <summary>The security action of a custom storage device group; NotConfigured when not set.</summary>
        public ProtectorSecurityActions GetSecurityOfCustomStorageDeviceGroup(string groupName)
        {
            return GetEnum_("CustomStorage." + groupName, ProtectorSecurityActions.NotConfigured);
        }

        /// <summary>Sets the security action of a custom storage device group.</summary>
        public void SetSecurityOfCustomStorageDeviceGroup(string groupName, ProtectorSecurityActions action)
        {
            Set_("CustomStorage." + groupName, action.ToString());
        }

        #endregion

        #region File type groups

        /// <summary>
        /// Whether reading (or writing) files of a built-in file type group is set; the group is a
        /// <see cref="RawBuiltinFileTypeGroups"/> or the name of a group of older releases.
        /// </summary>
        public bool IsBuiltInFileGroupConfigured(object group, bool isWrite)
        {
            return Get_(FileTypeKey_("FileType.", group, isWrite)) != null;
        }

        /// <summary>The security action of reading (or writing) files of a built-in group.</summary>
        public ProtectorSecurityActions GetSecurityOfBuiltInFileTypeGroup(object group, bool isWrite)
        {
            return GetEnum_(FileTypeKey_("FileType.", group, isWrite), ProtectorSecurityActions.NotConfigured);
        }

        /// <summary>Sets the security action of reading (or writing) files of a built-in group.</summary>
        public void SetSecurityOfBuiltInFileTypeGroup(object group, bool isWrite, ProtectorSecurityActions action)
        {
            Set_(FileTypeKey_("FileType.", group, isWrite), action.ToString());
        }

        /// <summary>The logging of reading (or writing) files of a built-in group.</summary>
        public EventActions GetLoggingOfBuiltInFileTypeGroup(object group, bool isWrite)
        {
            return GetEnum_(FileTypeKey_("FileTypeLogging.", group, isWrite), EventActions.None);
        }

        /// <summary>Sets the logging of reading (or writing) files of a built-in group.</summary>
        public void SetLoggingOfBuiltInFileTypeGroup(object group, bool isWrite, EventActions action)
        {
            Set_(FileTypeKey_("FileTypeLogging.", group, isWrite), action.ToString());
        }

        /// <summary>Adds a group the policy's release did not know: not applied and not logged.</summary>
        public void AddBuiltInFileTypeGroup(object group, bool isWrite)
        {
            SetSecurityOfBuiltInFileTypeGroup(group, isWrite, ProtectorSecurityActions.DontApply);
            SetLoggingOfBuiltInFileTypeGroup(group, isWrite, EventActions.None);
        }

        /// <summary>Removes the settings of reading (or writing) files of a group.</summary>
        public void RemoveBuiltInFileTypeGroup(object group, bool isWrite)
        {
            Remove_(FileTypeKey_("FileType.", group, isWrite));
            Remove_(FileTypeKey_("FileTypeLogging.", group, isWrite));
        }

        #endregion

        /// <summary>The policy text.</summary>
        public override string ToString()
        {
            return root_.OuterXml;
        }

        #region Helpers

        /// <summary>The text of a setting; null when never set.</summary>
        internal string Get_(string key)
        {
            XmlElement item = Find_(key);
            return item == null ? null : item.GetAttribute("value");
        }

        /// <summary>The property value of a setting; null when never set.</summary>
        internal PropertyValue GetValue_(string key)
        {
            string text = Get_(key);
            return text == null ? null : PropertyValue.Parse(text);
        }

        /// <summary>The names (after the prefix) of the settings whose names start with <paramref name="prefix"/>.</summary>
        internal List<string> GetNames_(string prefix)
        {
            List<string> names = new List<string>();
            foreach (XmlElement item in root_.SelectNodes("item"))
            {
                string name = item.GetAttribute("name");
                if (name.StartsWith(prefix, StringComparison.Ordinal))
                {
                    names.Add(name.Substring(prefix.Length));
                }
            }
            return names;
        }

        /// <summary>An attribute of a setting other than its value (e.g. a content inspection property's xpath).</summary>
        internal string GetAttribute_(string key, string attribute)
        {
            XmlElement item = Find_(key);
            return item == null ? null : item.GetAttribute(attribute);
        }

        private XmlElement Find_(string key)
        {
            foreach (XmlElement item in root_.SelectNodes("item"))
            {
                if (item.GetAttribute("name") == key)
                {
                    return item;
                }
            }
            return null;
        }

        private void Set_(string key, string value)
        {
            XmlElement item = Find_(key);
            if (item == null)
            {
                item = root_.OwnerDocument.CreateElement("item");
                item.SetAttribute("name", key);
                root_.AppendChild(item);
            }
            item.SetAttribute("value", value);
        }

        private void Remove_(string key)
        {
            XmlElement item = Find_(key);
            if (item != null)
            {
                root_.RemoveChild(item);
            }
        }

        private T GetEnum_<T>(string key, T defaultValue)
        {
            string value = Get_(key);
            return value == null ? defaultValue : (T)Enum.Parse(typeof(T), value);
        }

        private static string FileTypeKey_(string prefix, object group, bool isWrite)
        {
            return prefix + group + (isWrite ? ".Write" : ".Read");
        }

        #endregion
    }
}
