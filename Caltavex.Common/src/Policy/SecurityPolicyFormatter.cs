using System;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// Reads and edits the security policy text of a device control (or encryption) body: the
    /// security actions and logging of ports, Wi-Fi links, storage and plug and play device
    /// groups, file type groups, the custom groups and the security properties. The text is
    /// <c>&lt;securityPolicy&gt;&lt;item name value/&gt;...&lt;storageGroups/&gt;&lt;pnpGroups/&gt;&lt;wifiGroups/&gt;&lt;/securityPolicy&gt;</c>;
    /// a setting that was never set reads as the first choice its tab offers: Allow (security; all files
    /// of a file type group), None (port logging), Ignore (storage logging), Log (plug and play and file
    /// type logging), File (storage file control).
    /// </summary>
    [Serializable]
    public class SecurityPolicyFormatter
    {
        /// <summary>The security properties of a policy.</summary>
        public enum SecurityProperties
        {
            BlockUnsupportedBurningFormats,
            BlockUnsupportedCDDVDBurningFormats,
            CloudStorageInspectionEnabled,
            DiscovererEncrypt,
            HardDiskEncryptionEnabled,
            ProcessFilteringEnabled,
            ProcessFilteringEnabledBoolean,
            HardDiskEncryption,
            MediaEncryption,
            MasterBootRecordProtection,
            BootableMediaProtection
        }

        /// <summary>The encryption kinds a policy can ask for.</summary>
        public enum EncryptionTypes
        {
            None,
            CaltavexAes256
        }

        private const string RootElement_ = "securityPolicy";
        private const string ItemElement_ = "item";
        private const string StorageGroups_ = "storageGroups";
        private const string PnpGroups_ = "pnpGroups";
        private const string WifiGroups_ = "wifiGroups";

        private readonly Dictionary<string, string> items_ = new Dictionary<string, string>();
        private readonly Dictionary<string, List<CustomGroup>> groups_ = new Dictionary<string, List<CustomGroup>>();

        /// <summary>Reads a security policy text; an empty text gives a policy with nothing set.</summary>
        public SecurityPolicyFormatter(string securityPolicy)
        {
            groups_[StorageGroups_] = new List<CustomGroup>();
            groups_[PnpGroups_] = new List<CustomGroup>();
            groups_[WifiGroups_] = new List<CustomGroup>();
            if (string.IsNullOrEmpty(securityPolicy))
            {
                return;
            }
            XmlElement root = XmlUtils.LoadXml(securityPolicy).DocumentElement;
            if (root.Name != RootElement_)
            {
                throw new ArgumentException("Not a security policy: the root element is " + root.Name, "securityPolicy");
            }
            foreach (XmlNode node in root.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                {
                    continue;
                }
                if (element.Name == ItemElement_)
                {
                    items_[element.GetAttribute("name")] = element.GetAttribute("value");
                }
                else if (groups_.ContainsKey(element.Name))
                {
                    foreach (XmlNode groupNode in element.ChildNodes)
                    {
                        if (groupNode is XmlElement)
                        {
                            groups_[element.Name].Add(new CustomGroup((XmlElement)groupNode));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a security policy text whose items and groups not set are those of
        /// <paramref name="defaultPolicy"/> (none when null).
        /// </summary>
        public SecurityPolicyFormatter(string securityPolicy, SecurityPolicyFormatter defaultPolicy)
            : this(securityPolicy)
        {
            if (defaultPolicy == null)
            {
                return;
            }
            foreach (KeyValuePair<string, string> item in defaultPolicy.items_)
            {
                if (!items_.ContainsKey(item.Key))
                {
                    items_[item.Key] = item.Value;
                }
            }
            foreach (KeyValuePair<string, List<CustomGroup>> kind in defaultPolicy.groups_)
            {
                if (groups_[kind.Key].Count == 0)
                {
                    groups_[kind.Key].AddRange(kind.Value);
                }
            }
        }

        /// <summary>The security policy text.</summary>
        public override string ToString()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(RootElement_);
            foreach (KeyValuePair<string, string> item in items_)
            {
                XmlElement element = doc.CreateElement(ItemElement_);
                element.SetAttribute("name", item.Key);
                element.SetAttribute("value", item.Value);
                root.AppendChild(element);
            }
            foreach (KeyValuePair<string, List<CustomGroup>> kind in groups_)
            {
                XmlElement element = doc.CreateElement(kind.Key);
                foreach (CustomGroup group in kind.Value)
                {
                    element.AppendChild(group.ToXml(doc));
                }
                root.AppendChild(element);
            }
            return root.OuterXml;
        }

        #region Ports

        /// <summary>The security action of a port.</summary>
        public SecurityActions GetSecurityOfPort(Ports port)
        {
            return GetSecurity_("Port." + port);
        }

        /// <summary>Sets the security action of a port.</summary>
        public void SetSecurityOfPort(Ports port, SecurityActions action)
        {
            Set_("Port." + port, action);
        }

        /// <summary>What is logged of the activity on a port.</summary>
        public EventActions GetLoggingOfPortActivity(Ports port)
        {
            return GetLogging_("PortLogging." + port);
        }

        /// <summary>Sets what is logged of the activity on a port.</summary>
        public void SetLoggingOfPortActivity(Ports port, EventActions action)
        {
            Set_("PortLogging." + port, action);
        }

        /// <summary>Sets what is logged when a connection on a port is established.</summary>
        public void SetLoggingOfPortEstablishment(Ports port, EventActions action)
        {
            Set_("PortEstablishmentLogging." + port, action);
        }

        /// <summary>The security action of wired LAN links while another network is connected.</summary>
        public SecurityActions WiredLanSecurity
        {
            get { return GetSecurity_("WiredLanSecurity"); }
            set { Set_("WiredLanSecurity", value); }
        }

        /// <summary>The ports blocked while a wired LAN is connected.</summary>
        public Ports[] WiredLanBlockedPorts
        {
            get
            {
                string value;
                if (!items_.TryGetValue("WiredLanBlockedPorts", out value) || value.Length == 0)
                {
                    return new Ports[0];
                }
                return Array.ConvertAll(value.Split(','), name => (Ports)Enum.Parse(typeof(Ports), name));
            }
            set
            {
                items_["WiredLanBlockedPorts"] = string.Join(",", Array.ConvertAll(value ?? new Ports[0], port => port.ToString()));
            }
        }

        #endregion

        #region Storage devices

        /// <summary>
        /// The security action of a built-in storage device group. Internal disks, which only the
        /// encryption tab sets (to Allowed or Encrypt), read as Allowed until set.
        /// </summary>
        public SecurityActions GetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups group)
        {
            return group == BuiltinStorageDeviceGroups.InternalStorage ? Get_("Storage." + group, SecurityActions.Allowed) : GetSecurity_("Storage." + group);
        }

        /// <summary>Sets the security action of a built-in storage device group.</summary>
        public void SetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups group, SecurityActions action)
        {
            Set_("Storage." + group, action);
        }

        /// <summary>What is logged of the activity of a built-in storage device group.</summary>
        public EventActions GetLoggingOfStorageDevicesActivity(BuiltinStorageDeviceGroups group)
        {
            return Get_("StorageLogging." + group, EventActions.Ignore);
        }

        /// <summary>What is logged of the activity of a custom storage device group.</summary>
        public EventActions GetLoggingOfStorageDevicesActivity(string groupName)
        {
            return Get_("CustomStorageLogging." + groupName, EventActions.Ignore);
        }

        /// <summary>Sets what is logged of the activity of a built-in storage device group.</summary>
        public void SetLoggingOfStorageDevicesActivity(BuiltinStorageDeviceGroups group, EventActions action)
        {
            Set_("StorageLogging." + group, action);
        }

        /// <summary>Sets what is logged of the activity of a custom storage device group.</summary>
        public void SetLoggingOfStorageDevicesActivity(string groupName, EventActions action)
        {
            Set_("CustomStorageLogging." + groupName, action);
        }

        /// <summary>The file type control of a built-in storage device group.</summary>
        public FileTypeControlActions GetFileTypeControlActionOfStorageDevicesActivity(BuiltinStorageDeviceGroups group)
        {
            return Get_("StorageFileControl." + group, FileTypeControlActions.File);
        }

        /// <summary>The file type control of a custom storage device group.</summary>
        public FileTypeControlActions GetFileTypeControlActionOfStorageDevicesActivity(string groupName)
        {
            return Get_("CustomStorageFileControl." + groupName, FileTypeControlActions.File);
        }

        /// <summary>Sets the file type control of a built-in storage device group.</summary>
        public void SetFileTypeControlActionOfStorageDevicesActivity(BuiltinStorageDeviceGroups group, FileTypeControlActions actions)
        {
            Set_("StorageFileControl." + group, actions);
        }

        /// <summary>Sets the file type control of a custom storage device group.</summary>
        public void SetFileTypeControlActionOfStorageDevicesActivity(string groupName, FileTypeControlActions actions)
        {
            Set_("CustomStorageFileControl." + groupName, actions);
        }

        /// <summary>The file shadowing of a built-in storage device group.</summary>
        public FileTypeControlActions GetFileShadowingActionsOfStorageDevices(BuiltinStorageDeviceGroups group)
        {
            return GetFileActions_("StorageFileShadowing." + group);
        }

        /// <summary>Sets the file shadowing of a built-in storage device group.</summary>
        public void SetFileShadowingActionsOfStorageDevices(BuiltinStorageDeviceGroups group, FileTypeControlActions actions)
        {
            Set_("StorageFileShadowing." + group, actions);
        }

        /// <summary>Sets the file shadowing of a custom storage device group.</summary>
        public void SetFileShadowingActionOfStorageDevicesActivity(string groupName, FileTypeControlActions actions)
        {
            Set_("CustomStorageFileShadowing." + groupName, actions);
        }

        /// <summary>The security action of the smart (U3) functionality of a storage device group.</summary>
        public SecurityActions GetSmartFunctionalitySecurityAction(BuiltinStorageDeviceGroups group)
        {
            return GetSecurity_("SmartFunctionality." + group);
        }

        /// <summary>Sets the security action of the smart (U3) functionality of a storage device group.</summary>
        public void SetSmartFunctionalitySecurityAction(BuiltinStorageDeviceGroups group, SecurityActions action)
        {
            Set_("SmartFunctionality." + group, action);
        }

        /// <summary>The security action of autorun on storage devices.</summary>
        public SecurityActions GetSecurityOfAutorun()
        {
            return GetSecurity_("Autorun");
        }

        /// <summary>Sets the security action of autorun on storage devices.</summary>
        public void SetSecurityOfAutorun(SecurityActions action)
        {
            Set_("Autorun", action);
        }

        /// <summary>Whether the files of storage devices are scanned for viruses (Block) or not (Allow).</summary>
        public SecurityActions GetAntiVirusScanMode()
        {
            return GetSecurity_("AntiVirusScanMode");
        }

        /// <summary>Sets whether the files of storage devices are scanned for viruses.</summary>
        public void SetAntiVirusScanMode(SecurityActions action)
        {
            Set_("AntiVirusScanMode", action);
        }

        /// <summary>Whether authorized applications may access storage devices.</summary>
        public SecurityActions GetAuthorizedAppAccessMode()
        {
            return GetSecurity_("AuthorizedAppAccessMode");
        }

        /// <summary>Sets whether authorized applications may access storage devices.</summary>
        public void SetAuthorizedAppAccessMode(SecurityActions action)
        {
            Set_("AuthorizedAppAccessMode", action);
        }

        /// <summary>A custom storage device group; null when there is none of that name.</summary>
        public CustomGroup GetCustomStorageDeviceGroup(string groupName)
        {
            return FindGroup_(StorageGroups_, groupName);
        }

        /// <summary>The names of the custom storage device groups.</summary>
        public string[] GetCustomStorageDeviceGroupNames()
        {
            return GroupNames_(StorageGroups_);
        }

        /// <summary>The custom storage device groups.</summary>
        public CustomGroup[] GetAllCustomStorageDeviceGroups()
        {
            return groups_[StorageGroups_].ToArray();
        }

        /// <summary>Whether a custom storage device group of that name exists.</summary>
        public bool IsCustomGroupNameExist(string groupName)
        {
            return FindGroup_(StorageGroups_, groupName) != null;
        }

        /// <summary>Adds (or replaces) a custom storage device group.</summary>
        public void AddCustomStorageDeviceGroup(CustomGroup group)
        {
            AddGroup_(StorageGroups_, group);
        }

        /// <summary>Deletes a custom storage device group and its settings.</summary>
        public void DeleteCustomStorageDeviceGroup(string groupName)
        {
            DeleteGroup_(StorageGroups_, groupName, "CustomStorage.", "CustomStorageLogging.",
                "CustomStorageFileControl.", "CustomStorageFileShadowing.");
        }

        /// <summary>The security action of a custom storage device group.</summary>
        public SecurityActions GetSecurityOfCustomStorageDeviceGroup(string groupName)
        {
            return GetSecurity_("CustomStorage." + groupName);
        }

        /// <summary>Sets the security action of a custom storage device group.</summary>
        public void SetSecurityOfCustomStorageDeviceGroup(string groupName, SecurityActions action)
        {
            Set_("CustomStorage." + groupName, action);
        }

        #endregion

        #region Plug and play devices

        /// <summary>The security action of a built-in plug and play device group.</summary>
        public SecurityActions GetSecurityOfBuiltinPnpDeviceGroup(BuiltinPnpDeviceGroups group)
        {
            return GetSecurity_("Pnp." + group);
        }

        /// <summary>Sets the security action of a built-in plug and play device group.</summary>
        public void SetSecurityOfBuiltinPnpDeviceGroup(BuiltinPnpDeviceGroups group, SecurityActions action)
        {
            Set_("Pnp." + group, action);
        }

        /// <summary>What is logged of the activity of a built-in plug and play device group.</summary>
        public EventActions GetLoggingOfPnpDevicesActivity(BuiltinPnpDeviceGroups group)
        {
            return Get_("PnpLogging." + group, EventActions.Log);
        }

        /// <summary>What is logged of the activity of a custom plug and play device group.</summary>
        public EventActions GetLoggingOfPnpDevicesActivity(string groupName)
        {
            return Get_("CustomPnpLogging." + groupName, EventActions.Log);
        }

        /// <summary>Sets what is logged of the activity of a built-in plug and play device group.</summary>
        public void SetLoggingOfPnpDevicesActivity(BuiltinPnpDeviceGroups group, EventActions action)
        {
            Set_("PnpLogging." + group, action);
        }

        /// <summary>Sets what is logged of the activity of a custom plug and play device group.</summary>
        public void SetLoggingOfPnpDevicesActivity(string groupName, EventActions action)
        {
            Set_("CustomPnpLogging." + groupName, action);
        }

        /// <summary>The security action of plug and play devices of no group.</summary>
        public SecurityActions GetSecurityOfUnknownPnpDevices()
        {
            return GetSecurity_("UnknownPnp");
        }

        /// <summary>Sets the security action of plug and play devices of no group.</summary>
        public void SetSecurityOfUnknownPnpDevices(SecurityActions action)
        {
            Set_("UnknownPnp", action);
        }

        /// <summary>What is logged of the activity of plug and play devices of no group.</summary>
        public EventActions GetLoggingOfUnknownPnpDevicesActivity()
        {
            return Get_("UnknownPnpLogging", EventActions.Log);
        }

        /// <summary>Sets what is logged of the activity of plug and play devices of no group.</summary>
        public void SetLoggingOfUnknownPnpDevicesActivity(EventActions action)
        {
            Set_("UnknownPnpLogging", action);
        }

        /// <summary>A custom plug and play device group; null when there is none of that name.</summary>
        public CustomGroup GetCustomPnpDeviceGroup(string groupName)
        {
            return FindGroup_(PnpGroups_, groupName);
        }

        /// <summary>The names of the custom plug and play device groups.</summary>
        public string[] GetCustomPnpDeviceGroupNames()
        {
            return GroupNames_(PnpGroups_);
        }

        /// <summary>The custom plug and play device groups.</summary>
        public CustomGroup[] GetAllCustomPnpDeviceGroups()
        {
            return groups_[PnpGroups_].ToArray();
        }

        /// <summary>Adds (or replaces) a custom plug and play device group.</summary>
        public void AddCustomPnpDeviceGroup(CustomGroup group)
        {
            AddGroup_(PnpGroups_, group);
        }

        /// <summary>Deletes a custom plug and play device group and its settings.</summary>
        public void DeleteCustomPnpDeviceGroup(string groupName)
        {
            DeleteGroup_(PnpGroups_, groupName, "CustomPnp.", "CustomPnpLogging.");
        }

        /// <summary>The security action of a custom plug and play device group.</summary>
        public SecurityActions GetSecurityOfCustomPnpDeviceGroup(string groupName)
        {
            return GetSecurity_("CustomPnp." + groupName);
        }

        /// <summary>Sets the security action of a custom plug and play device group.</summary>
        public void SetSecurityOfCustomPnpDeviceGroup(string groupName, SecurityActions action)
        {
            Set_("CustomPnp." + groupName, action);
        }

        #endregion

        #region Wi-Fi

        /// <summary>The security action of a built-in Wi-Fi link.</summary>
        public SecurityActions GetSecurityOfBuiltinWifiLink(BuiltinWifiLinks link)
        {
            return GetSecurity_("WifiLink." + link);
        }

        /// <summary>Sets the security action of a built-in Wi-Fi link.</summary>
        public void SetSecurityOfBuiltinWifiLink(BuiltinWifiLinks link, SecurityActions action)
        {
            Set_("WifiLink." + link, action);
        }

        /// <summary>What is logged of the activity of a built-in Wi-Fi link.</summary>
        public EventActions GetLoggingOfWifiLinkActivity(BuiltinWifiLinks link)
        {
            return GetLogging_("WifiLinkLogging." + link);
        }

        /// <summary>What is logged of the activity of a custom Wi-Fi group.</summary>
        public EventActions GetLoggingOfWifiLinkActivity(string groupName)
        {
            return GetLogging_("CustomWifiLogging." + groupName);
        }

        /// <summary>Sets what is logged of the activity of a built-in Wi-Fi link.</summary>
        public void SetLoggingOfWifiLinkActivity(BuiltinWifiLinks link, EventActions action)
        {
            Set_("WifiLinkLogging." + link, action);
        }

        /// <summary>Sets what is logged of the activity of a custom Wi-Fi group.</summary>
        public void SetLoggingOfWifiLinkActivity(string groupName, EventActions action)
        {
            Set_("CustomWifiLogging." + groupName, action);
        }

        /// <summary>A custom Wi-Fi group; null when there is none of that name.</summary>
        public CustomGroup GetCustomWifiLinkGroup(string groupName)
        {
            return FindGroup_(WifiGroups_, groupName);
        }

        /// <summary>The names of the custom Wi-Fi groups.</summary>
        public string[] GetCustomWifiLinkGroupNames()
        {
            return GroupNames_(WifiGroups_);
        }

        /// <summary>The custom Wi-Fi groups.</summary>
        public CustomGroup[] GetAllCustomWifiLinkGroups()
        {
            return groups_[WifiGroups_].ToArray();
        }

        /// <summary>Adds (or replaces) a custom Wi-Fi group.</summary>
        public void AddCustomWifiLinkGroup(CustomGroup group)
        {
            AddGroup_(WifiGroups_, group);
        }

        /// <summary>Deletes a custom Wi-Fi group and its settings.</summary>
        public void DeleteCustomWifiLinkGroup(string groupName)
        {
            DeleteGroup_(WifiGroups_, groupName, "CustomWifi.", "CustomWifiLogging.");
        }

        /// <summary>The security action of a custom Wi-Fi group.</summary>
        public SecurityActions GetSecurityOfCustomWifiLinkGroup(string groupName)
        {
            return GetSecurity_("CustomWifi." + groupName);
        }

        /// <summary>Sets the security action of a custom Wi-Fi group.</summary>
        public void SetSecurityOfCustomWifiLinkGroup(string groupName, SecurityActions action)
        {
            Set_("CustomWifi." + groupName, action);
        }

        #endregion

        #region File types

        /// <summary>The security action of reading (or writing) files of a built-in file type group; unset, all files are allowed.</summary>
        public SecurityActions GetSecurityOfBuiltInFileTypeGroup(RawBuiltinFileTypeGroups group, bool isWrite)
        {
            return Get_(FileTypeKey_("FileType.", group.ToString(), isWrite), SecurityActions.FilesAllowAll);
        }

        /// <summary>Sets the security action of reading (or writing) files of a built-in file type group.</summary>
        public void SetSecurityOfBuiltInFileTypeGroup(RawBuiltinFileTypeGroups group, bool isWrite, SecurityActions action)
        {
            Set_(FileTypeKey_("FileType.", group.ToString(), isWrite), action);
        }

        /// <summary>What is logged of reading (or writing) files of a built-in file type group; unset, it is logged.</summary>
        public EventActions GetLoggingOfBuiltInFileTypeGroup(RawBuiltinFileTypeGroups group, bool isWrite)
        {
            return Get_(FileTypeKey_("FileTypeLogging.", group.ToString(), isWrite), EventActions.Log);
        }

        /// <summary>Sets what is logged of reading (or writing) files of a built-in file type group.</summary>
        public void SetLoggingOfBuiltInFileTypeGroup(RawBuiltinFileTypeGroups group, bool isWrite, EventActions action)
        {
            Set_(FileTypeKey_("FileTypeLogging.", group.ToString(), isWrite), action);
        }

        /// <summary>Sets the security action of reading (or writing) files of no built-in group.</summary>
        public void SetSecurityOfOtherFileTypeGroup(bool isWrite, SecurityActions action)
        {
            Set_(FileTypeKey_("FileType.", "Other", isWrite), action);
        }

        #endregion

        #region Properties

        /// <summary>The value of a security property; false when it was never set.</summary>
        public PropertyValue GetSecurityPropertyValue(SecurityProperties property)
        {
            string value;
            return items_.TryGetValue("Property." + property, out value) ? PropertyValue.Parse(value) : new BooleanPropertyValue(false);
        }

        /// <summary>Sets the value of a security property.</summary>
        public void SetSecurityPropertyValue(SecurityProperties property, PropertyValue value)
        {
            if (value == null) throw new ArgumentNullException("value");
            items_["Property." + property] = value.ToString();
        }

        #endregion

        #region Helpers

        private static string FileTypeKey_(string prefix, string group, bool isWrite)
        {
            return prefix + group + (isWrite ? ".Write" : ".Read");
        }

        private void Set_(string key, Enum value)
        {
            items_[key] = value.ToString();
        }

        private T Get_<T>(string key, T defaultValue)
        {
            string value;
            return items_.TryGetValue(key, out value) ? (T)Enum.Parse(typeof(T), value) : defaultValue;
        }

        private SecurityActions GetSecurity_(string key)
        {
            return Get_(key, SecurityActions.Allow);
        }

        private EventActions GetLogging_(string key)
        {
            return Get_(key, EventActions.None);
        }

        private FileTypeControlActions GetFileActions_(string key)
        {
            return Get_(key, FileTypeControlActions.None);
        }

        private CustomGroup FindGroup_(string kind, string name)
        {
            return groups_[kind].Find(group => group.Name == name);
        }

        private string[] GroupNames_(string kind)
        {
            return groups_[kind].ConvertAll(group => group.Name).ToArray();
        }

        private void AddGroup_(string kind, CustomGroup group)
        {
            if (group == null) throw new ArgumentNullException("group");
            groups_[kind].RemoveAll(other => other.Name == group.Name);
            groups_[kind].Add(group);
        }

        private void DeleteGroup_(string kind, string name, params string[] settingPrefixes)
        {
            groups_[kind].RemoveAll(group => group.Name == name);
            foreach (string prefix in settingPrefixes)
            {
                items_.Remove(prefix + name);
            }
        }

        #endregion
    }
}
