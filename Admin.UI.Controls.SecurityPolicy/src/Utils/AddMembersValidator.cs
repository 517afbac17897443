using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common;
using Caltavex.Common.Device;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Utils
{
    /// <summary>
    /// Validates members before they are added to a custom group for the active panel. An exact
    /// duplicate inside the target group blocks the add. A match or overlap with other groups only
    /// produces a warning, and the add still succeeds. Before any check, set UiFormatter,
    /// ActivePanel and MembershipType (through SetCommonParams or the constructor) and
    /// CurrentGroup, because the group lookups go through UiFormatter and compare against
    /// CurrentGroup.
    /// </summary>
    public class AddMembersValidator
    {
        /// <summary>
        /// Attribute names each member kind must carry. A member fails verification when any listed
        /// attribute comes back null from GetAttribute. An empty string still passes.
        /// </summary>
        private static readonly string[] _MODEL_REQUIRED_ATTRIBUTES = new string[] { "port", "description", "deviceInfo", "vendor", "model" };
        private static readonly string[] _DISTINCT_REQUIRED_ATTRIBUTES = new string[] { "port", "description", "deviceInfo", "vendor", "model", "serialNumber" };
        private static readonly string[] _WIFI_REQUIRED_ATTRIBUTES =
            new string[] { "encrypt", "mac", "type", "ssid", "port", "auth" };
        private static readonly string[] _MEDIA_REQUIRED_ATTRIBUTES = new string[] { "longFingerprint", "type", "shortFingerprint", "size", "volumeName" };

        // Fields:
        private static ResourceManager _resourceManager;
        private SecurityPolicyPanels _activePanel;
        private CustomGroup.GroupTypes _membershipType;
        private CustomGroup _currentCustomGroup;
        private SecurityPolicyFormatter _formatter;

        /// <summary>
        /// Resolves the string table once per process from "&lt;executing assembly
        /// name&gt;.Strings", so every instance shares the same resource manager.
        /// </summary>
        static AddMembersValidator()
        {
            string resourcesFilename = Assembly.GetExecutingAssembly().GetName().Name +
                                       ".Strings";

            _resourceManager = LocalizationUtils.OpenResource(resourcesFilename);
        }

        /// <summary>
        /// Sets the formatter.
        /// Formatter needed to get all the groups existed.
        /// </summary>
        public SecurityPolicyFormatter UiFormatter
        {
            get { return _formatter; }
            set
            {
                // A null formatter is refused here because every group lookup dereferences it, and
                // a null would otherwise fail later inside a validation.
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }

                _formatter = value;
            }
        }
        
        /// <summary>
        /// Verifies all members has required attributes, and all required attributes has values
        /// </summary>
        /// <param name="members">All members too verify</param>
        /// <returns>bool</returns>
        public bool VerifyModelRequiredAttributes(List<CustomGroup.Member> members)
        {
            return _VerifyRequiredAttributes(members, _MODEL_REQUIRED_ATTRIBUTES);
        }

        /// <summary>
        /// Verifies all members has required attributes, and all required attributes has values
        /// </summary>
        /// <param name="members">All members too verify</param>
        /// <returns>bool</returns>
        public bool VerifyDistinctRequiredAttributes(List<CustomGroup.Member> members)
        {
            return _VerifyRequiredAttributes(members, _DISTINCT_REQUIRED_ATTRIBUTES);
        }

        /// <summary>
        /// Verifies all members has required attributes, and all required attributes has values
        /// </summary>
        /// <param name="members">All members too verify</param>
        /// <returns>bool</returns>
        public bool VerifyWifiRequiredAttributes(List<CustomGroup.Member> members)
        {
            return _VerifyRequiredAttributes(members, _WIFI_REQUIRED_ATTRIBUTES);
        }

        /// <summary>
        /// Verifies all members has required attributes, and all required attributes has values
        /// </summary>
        /// <param name="members">All members too verify</param>
        /// <returns>bool</returns>
        public bool VerifyMediaRequiredAttributes(List<CustomGroup.Member> members)
        {
            return _VerifyRequiredAttributes(members, _MEDIA_REQUIRED_ATTRIBUTES);
        }

        /// <summary>
        /// Gets or sets the active panel.
        /// </summary>
        /// <value>The active panel.</value>
        /// <exception cref="ArgumentException">Invalid panel parameter (different then SecurityPolicyPanels.DeviceApproval | SecurityPolicyPanels.StorageControl | SecurityPolicyPanels.WiFiControl ) </exception>
        public SecurityPolicyPanels ActivePanel
        {
            get { return _activePanel; }
            set
            {
                // Only these three panels have message strings. Allowing any other panel would
                // make the message getters return null text.
                if (SecurityPolicyPanels.DeviceApproval == value ||
                    SecurityPolicyPanels.StorageControl == value ||
                    SecurityPolicyPanels.WiFiControl == value)
                {
                    _activePanel = value;
                }
                else
                {
                    throw (new ArgumentException(String.Format("Unsupported panel type: {0}", value), "value"));
                }
            }
        }

        /// <summary>
        ///  Gets or sets the type of the membership.
        /// </summary>
        /// <value>The type of the membership.</value>
        /// <exception cref="ArgumentException">Exception reffer in case membership set to CustomGroup.GroupTypes.Mixed</exception>
        public CustomGroup.GroupTypes MembershipType
        {
            get { return _membershipType; }
            set
            {
                // Mixed is rejected because CanMemberBeAdded has no validation branch for it.
                if (CustomGroup.GroupTypes.Mixed == value)
                {
                    throw (new ArgumentException(String.Format("Unsupported membership type: {0}", value), "value"));
                }

                _membershipType = value;
            }
        }

        public static ResourceManager ResourceMgr
        {
            get { return _resourceManager; }
        }

        public CustomGroup CurrentGroup
        {
            get { return _currentCustomGroup; }
            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                _currentCustomGroup = value;
            }
        }

        /// <summary>
        /// Parameterless construction leaves the formatter and current group null. SetCommonParams
        /// and CurrentGroup must be assigned before any validation runs.
        /// </summary>
        public AddMembersValidator()
        {

        }

        public AddMembersValidator(SecurityPolicyPanels activePanel, CustomGroup.GroupTypes membershipType,
                                   SecurityPolicyFormatter uiFormatter)
        {
            this.SetCommonParams(activePanel, membershipType, uiFormatter);
        }

        public void SetCommonParams(SecurityPolicyPanels activePanel, CustomGroup.GroupTypes membershipType,
                             SecurityPolicyFormatter formatter)
        {
            // The formatter is assigned first, so a null formatter throws before the panel or
            // membership type changes. A rejected panel or type still leaves the earlier
            // assignments in place.
            UiFormatter = formatter;
            ActivePanel = activePanel;
            MembershipType = membershipType;
        }

        /// <summary>
        /// Gets the apropriate error text according the active panel
        /// </summary>
        /// <value>The error text.</value>
        private String _ErrorText
        {
            get
            {
                // Stays null if ActivePanel was never set to a supported panel. A
                // default-constructed instance can reach this state.
                String errorText = null;

                switch (ActivePanel)
                {
                    case SecurityPolicyPanels.DeviceApproval:
                        errorText = LocalizationUtils.GetString(ResourceMgr, Strings.DeviceCannotBeAddedError);
                        break;
                    case SecurityPolicyPanels.StorageControl:
                        errorText = LocalizationUtils.GetString(ResourceMgr, Strings.StorageCannotBeAddedError);
                        break;
                    case SecurityPolicyPanels.WiFiControl:
                        errorText = LocalizationUtils.GetString(ResourceMgr, Strings.WiFiCannotBeAddedError);
                        break;
                }

                return errorText;
            }
        }

        /// <summary>
        /// Gets the apropriate error title according the active panel
        /// </summary>
        /// <value>The error title.</value>
        private String _ErrorTitle
        {
            get
            {
                String errorTitle = null;

                switch (ActivePanel)
                {
                    case SecurityPolicyPanels.DeviceApproval:
                        errorTitle = LocalizationUtils.GetString(ResourceMgr, Strings.DeviceCannotBeAddedErrorTitle);
                        break;
                    case SecurityPolicyPanels.StorageControl:
                        errorTitle = LocalizationUtils.GetString(ResourceMgr, Strings.StorageCannotBeAddedErrorTitle);
                        break;
                    case SecurityPolicyPanels.WiFiControl:
                        errorTitle = LocalizationUtils.GetString(ResourceMgr, Strings.WiFiCannotBeAddedErrorTitle);
                        break;
                }

                return errorTitle;
            }
        }

        /// <summary>
        /// Gets the appropriate warning text according the active panel
        /// </summary>
        /// <value>The warning text.</value>
        private String _WarningText
        {
            get
            {
                String warningText = null;

                switch (ActivePanel)
                {
                    case SecurityPolicyPanels.DeviceApproval:
                        warningText = LocalizationUtils.GetString(ResourceMgr, Strings.DeviceOverlapWarning);
                        break;
                    case SecurityPolicyPanels.StorageControl:
                        warningText = LocalizationUtils.GetString(ResourceMgr, Strings.StorageOverlapWarning);
                        break;
                    case SecurityPolicyPanels.WiFiControl:
                        warningText = LocalizationUtils.GetString(ResourceMgr, Strings.WiFiOverlapWarning);
                        break;
                }

                return warningText;
            }
        }

        /// <summary>
        /// Gets the apropriate warning title according the active panel
        /// </summary>
        /// <value>The warning title.</value>
        private String _WarningTitle
        {
            get
            {
                String warningTitle = null;

                switch (ActivePanel)
                {
                    case SecurityPolicyPanels.DeviceApproval:
                        warningTitle = LocalizationUtils.GetString(ResourceMgr, Strings.DeviceOverlapWarningTitle);
                        break;
                    case SecurityPolicyPanels.StorageControl:
                        warningTitle = LocalizationUtils.GetString(ResourceMgr, Strings.StorageOverlapWarningTitle);
                        break;
                    case SecurityPolicyPanels.WiFiControl:
                        warningTitle = LocalizationUtils.GetString(ResourceMgr, Strings.WiFiOverlapWarningTitle);
                        break;
                }

                return warningTitle;
            }
        }

        //when doing a paste operation use this method
        public bool ValidatePasteWiFi(CustomGroup currentWifiGroup, CustomGroup.Member newWifiLink, bool showWarning, bool showError, out bool messageShowed)
        {
            // Paste flow: an exact duplicate in the target group fails the paste. Any overlap only
            // warns, and the paste still returns true. The return value is false when IsValid
            // fails, with no message shown.
            messageShowed = false;
            CurrentGroup = currentWifiGroup;
            if (false == currentWifiGroup.IsValid(newWifiLink))
                return false;

            if (_AlreadyInGroup(currentWifiGroup, newWifiLink, !showError, out messageShowed))
                return false; // quit the function forever

            // An overlap inside the target group returns true right away, so other groups are not
            // scanned and at most one warning is shown.
            if (_OverlapsGroup(currentWifiGroup, newWifiLink, !showWarning, out messageShowed))
                return true; // quit the function forever

            // Members of every other Wi-Fi group, matched by name only. The scan stops at the
            // first overlap so that at most one warning appears.
            CustomGroup.Member[] allLinks = _GetAllWiFiLinks(true);

            foreach (CustomGroup.Member link in allLinks)
                if (_OverlapsWifLink(link, newWifiLink, !showWarning, out messageShowed))
                    break;

            return true;
        }

        /// <summary>
        /// Returns the custom groups of all devices.
        /// </summary>
        /// <param name="excludeCurrentGroup">if set to <c>true</c> will not include current custom group in output.</param>
        /// <returns></returns>
        private CustomGroup[] _GetAllDevicesCustomGroups(bool excludeCurrentGroup)
        {
            // Storage and PnP groups are merged into one list, PnP first. When excluded, the
            // current group is matched by both Name and Type, so a same-named group of the other
            // kind stays in the list.
            CustomGroup[] allStorageCustomGroups = UiFormatter.GetAllCustomStorageDeviceGroups();
            CustomGroup[] allPnpCustomGroups = UiFormatter.GetAllCustomPnpDeviceGroups();
            List<CustomGroup> allDevices = new List<CustomGroup>(allStorageCustomGroups.Length +
                                                                 allPnpCustomGroups.Length);

            //add the pnp (DA) groups to the allDevices list.
            for (int i = 0; i < allPnpCustomGroups.Length; i++)
            {
                // With excludeCurrentGroup set, a null CurrentGroup excludes nothing.
                if (false == excludeCurrentGroup ||
                    false == (null != CurrentGroup && allPnpCustomGroups[i].Name == CurrentGroup.Name
                    && allPnpCustomGroups[i].Type == CurrentGroup.Type))
                    allDevices.Add(allPnpCustomGroups[i]);
            }

            for (int i = 0; i < allStorageCustomGroups.Length; i++)
            {
                if (false == excludeCurrentGroup ||
                    false == (null != CurrentGroup && allStorageCustomGroups[i].Name == CurrentGroup.Name
                    && allStorageCustomGroups[i].Type == CurrentGroup.Type))
                    allDevices.Add(allStorageCustomGroups[i]);
            }

            return allDevices.ToArray();
        }

        /// <summary>
        /// Finds the index of the group.
        /// </summary>
        /// <param name="groups">The groups.</param>
        /// <param name="nameToFind">The name to find.</param>
        /// <returns></returns>
        private static int _FindGroup(CustomGroup[] groups, string nameToFind)
        {
            // Returns -1 for null input or when no group has that exact, case-sensitive name.
            // Otherwise it returns the first index that matches.
            if (null == groups || null == nameToFind)
            {
                return (-1);
            }

            for (int i = 0; i < groups.Length; i++)
            {
                if (groups[i].Name == nameToFind)
                {
                    return (i);
                }
            }

            return (-1);
        }


        /// <summary>
        /// Returns the members of all Wi-Fi link groups.
        /// </summary>
        /// <param name="excludeCurrentGroup">if set to <c>true</c> will not include the current custom group in the output.</param>
        /// <returns></returns>
        private CustomGroup.Member[] _GetAllWiFiLinks(bool excludeCurrentGroup)
        {
            CustomGroup[] allWifiLinkGroups = UiFormatter.GetAllCustomWifiLinkGroups();
            List<CustomGroup.Member> allWifiLinks = new List<CustomGroup.Member>();

            //add the wifi groups to the allWifiLinks list.
            for (int i = 0; i < allWifiLinkGroups.Length; i++)
            {
                // Unlike the device lookup, Wi-Fi groups are excluded by Name only, with Type
                // ignored.
                if (false == excludeCurrentGroup || false == (null != CurrentGroup && CurrentGroup.Name == allWifiLinkGroups[i].Name))
                {
                    for (int j = 0; j < allWifiLinkGroups[i].Size; j++)
                        allWifiLinks.Add(allWifiLinkGroups[i].GetMember(j));
                }
            }

            return (allWifiLinks.ToArray());
        }

        ////////////////////////////////////////////////////////////////////
        // Method: _CopyMembers
        // Input: source - group which members copied from
        //    target - array of members to be populated with members from group
        //    startIndex - the index of the target array from which copy begins
        // Description: copies all the members of a custom group into a target CustomGroup.Member[] array
        // Output: None
        // Return value: None
        //
        public static void
        _CopyMembers(CustomGroup source, CustomGroup.Member[] target, int startIndex)
        {
            // The caller must size target to at least startIndex + source.Size. Otherwise the
            // indexer throws IndexOutOfRangeException.
            int iTargetIndex = startIndex;

            for (int i = 0; i < source.Size; i++)
            {
                target[iTargetIndex++] = source.GetMember(i);
            }
        }

        /// <summary>
        /// Determines whether a device can be added to the group.
        /// </summary>
        /// <param name="group"></param>
        /// <param name="member"></param>
        /// <returns></returns>
        private bool _CanAddDeviceToGroup(CustomGroup group, CustomGroup.Member member)
        {
            // Returns false when Device.AreEqual finds an equal member, which means the device is
            // already present. An empty group always allows the add.
            CustomGroup.Member currentMember = null;

            for (int i = 0; i < group.Size; ++i)
            {
                currentMember = group.GetMember(i);
                if (Device.AreEqual(member, currentMember))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validates adding distinct devices
        /// </summary>
        /// <param name="customGroups"></param>
        /// <param name="memberToAdd"></param>
        /// <param name="showWarning"></param>
        /// <param name="showError"></param>
        /// <param name="messageShowed"></param>
        /// <returns></returns>
        private bool _ValidateDistinctDevices(CustomGroup[] customGroups,
                                              CustomGroup.Member memberToAdd, bool showWarning, bool showError, out bool messageShowed)
        {
            messageShowed = false;

            // Check whether the SAME DEVICE is already in the group.
            if (false == _CanAddDeviceToGroup(CurrentGroup, memberToAdd))
            {
                if (showError)
                {
                    messageShowed = true;
                    MessageBoxUtils.ShowError(_ErrorText, _ErrorTitle);
                }
                return false;
            }

            // In mixed mode we give a warning in case the device can be partially matched.
            // If the device is in mixed mode then it has has two sets of values and will overlap as well
            if (showWarning && (_IsPartiallyMatchedInGroups(customGroups, memberToAdd)))
            {
                messageShowed = true;
                MessageBoxUtils.ShowWarning(_WarningText, _WarningTitle);
            }

            return true;
        }

        /// <summary>
        /// Validates adding device models
        /// </summary>
        /// <param name="customGroup"></param>
        /// <param name="memberToAdd"></param>
        /// <param name="showWarning"></param>
        /// <param name="showError"></param>
        /// <param name="messageShowed"></param>
        /// <returns></returns>
        private bool _ValidateDeviceModels(CustomGroup[] customGroups,
                                           CustomGroup.Member memberToAdd, bool showWarning, bool showError, out bool messageShowed)
        {
            messageShowed = false;
            // Check whether the SAME DEVICE is already in the group.
            if (false == _CanAddDeviceToGroup(CurrentGroup, memberToAdd))
            {
                if (showError)
                {
                    messageShowed = true;
                    MessageBoxUtils.ShowError(_ErrorText, _ErrorTitle);
                }
                return false;
            }

            // In mixed mode we give a warning in case the device can be partially matched.
            // If the device is in mixed mode then it has has two sets of values and will overlap as well.
            if (showWarning && (_IsPartiallyMatchedInGroups(customGroups, memberToAdd)))
            {
                messageShowed = true;
                MessageBoxUtils.ShowWarning(_WarningText, _WarningTitle);
            }

            return true;
        }

        /// <summary>
        /// Checks whether a device is matched in any of the given device groups
        /// (free text and media groups are skipped).
        /// </summary>
        /// <param name="customGroups">The groups to check</param>
        /// <param name="memberToAdd">The new member to add</param>
        /// <returns>true when a match was found; false otherwise.</returns>
        private bool _IsPartiallyMatchedInGroups(CustomGroup[] customGroups, CustomGroup.Member memberToAdd)
        {
            foreach (CustomGroup group in customGroups)
            {
                // FreeText and Media groups are skipped because their members are compared by
                // device ID or fingerprint elsewhere.
                if (CustomGroup.GroupTypes.FreeText != group.Type &&
                    CustomGroup.GroupTypes.Media != group.Type &&
                    false == _CanAddDeviceToGroup(group, memberToAdd))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether a group contains a given Wi-Fi link, by exact match or by overlap.
        /// </summary>
        /// <param name="group">The group to check</param>
        /// <param name="newMember">The new member to add</param>
        /// <returns>true when there is no match; false otherwise.</returns>
        private static bool _ValidateWiFiLink(CustomGroup customGroup, CustomGroup.Member memberToAdd,
                                   bool exactMatchIsNeeded)
        {
            CustomGroup.Member currentMember = null;

            for (int memberIndex = 0; memberIndex < customGroup.Size; memberIndex++)
            {
                currentMember = customGroup.GetMember(memberIndex);

                if (exactMatchIsNeeded)
                {
                    if (Device.AreEqual(currentMember, memberToAdd))
                        return false;
                }
                else // potential match or overlap with memberToAdd
                {
                    if (_WifiNetworksOverlap(currentMember, memberToAdd))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether the incoming member overlaps with current group member.
        /// </summary>
        /// <param name="groupMember"></param>
        /// <param name="newMember"></param>
        /// <returns></returns>
        private static bool _WifiNetworksOverlap(CustomGroup.Member groupMember, CustomGroup.Member newMember)
        {
            // Overlap means the new link shares any one of ssid, mac, auth or encrypt with the
            // group member. An empty attribute on the new link is ignored. SSID is compared
            // case-sensitively and the other three case-insensitively. For example, ssid "Lab"
            // matches "Lab" but not "lab", while mac "AA:BB" matches "aa:bb".
            string[] attribute = new string[4];
            string[] testedAttribute = new string[4];

            attribute[0] = newMember.GetAttribute("ssid");
            attribute[1] = newMember.GetAttribute("mac");
            attribute[2] = newMember.GetAttribute("auth");
            attribute[3] = newMember.GetAttribute("encrypt");

            testedAttribute[0] = groupMember.GetAttribute("ssid");
            testedAttribute[1] = groupMember.GetAttribute("mac");
            testedAttribute[2] = groupMember.GetAttribute("auth");
            testedAttribute[3] = groupMember.GetAttribute("encrypt");

            // A null attribute on the new link is not String.Empty, and String.Compare(null, null)
            // returns 0. So two links that both lack a value count as overlapping.
            if ((String.Empty != attribute[0]) && (0 == String.Compare(attribute[0], testedAttribute[0], false)))
                return true;

            if ((String.Empty != attribute[1]) && (0 == String.Compare(attribute[1], testedAttribute[1], true)))
                return true;

            if ((String.Empty != attribute[2]) && (0 == String.Compare(attribute[2], testedAttribute[2], true)))
                return true;

            if ((String.Empty != attribute[3]) && (0 == String.Compare(attribute[3], testedAttribute[3], true)))
                return true;

            return false;
        }

        /// <summary>
        /// Validate the whole Wi-Fi link insertion process: match check + partial match with other groups.
        /// When match is detected, the function returns at once.
        /// </summary>
        /// <param name="customGroups">CustomGroups array</param>
        /// <param name="memberToAdd">Wi-Fi link to add</param>
        /// <param name="showWarning">flag indicating the need to show warning in case of match</param>
        /// <param name="showError">flag indicating the need to show error in case of match</param>
        /// <param name="messageShowed">out param to tell usersif error message box was displayed</param>
        /// <returns>true if checks completed; false otherwise/></returns>
        private bool _ValidateWiFiLinks(CustomGroup[] customGroups,
                                        CustomGroup.Member memberToAdd, bool showWarning, bool showError, out bool messageShowed)
        {

            // check if Wi-Fi link is already in the group and exit if in case of match.
            if (_AlreadyInGroup(CurrentGroup, memberToAdd, !showError, out messageShowed))
                return false;

            // check if Wi-Fi link is already exist in other groups and exit if in case of match.
            if (_ShowWarningIfAlreadyInGroups(customGroups, memberToAdd, !showWarning, out messageShowed))
                return true;

            // check if Wi-Fi link overlaps with group and exit if in case of match.
            if (_OverlapsGroup(CurrentGroup, memberToAdd, !showWarning, out messageShowed))
                return true;

            // check if Wi-Fi link overlaps with other groups and exit if in case of match.
            if (_ShowWarningIfOverlapsGroups(customGroups, memberToAdd, !showWarning, out messageShowed))
                return true;

            // reaaching this line means no match and no overlaps.
            return true;
        }

        /// <summary>
        /// Checks whether a group has the same Wi-Fi link as a given Wi-Fi link
        /// </summary>
        /// <param name="group">The Wi-Fi group to check</param>
        /// <param name="member">The new member to add</param>
        /// <returns></returns>
        private bool _AlreadyInGroup(CustomGroup group, CustomGroup.Member member, bool silent, out bool messageShowed)
        {
            messageShowed = false;
            // The result is true when an exact duplicate exists. The error box appears only when
            // silent is false.
            bool noMatch = _ValidateWiFiLink(group, member, true); // searching for ecact match

            // An error will be shown to the user, in case of an exact match.
            if (false == noMatch)
            {
                if (!silent)
                {
                    messageShowed = true;
                    MessageBoxUtils.ShowError(_ErrorText, _ErrorTitle);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if new device exists in other custom groups with exact match of properties.
        /// </summary>
        /// <param name="groups">group to search</param>
        /// <param name="newMmeber">member to match</param>
        /// <param name="silent">when true, no error message shown</param>
        /// <param name="messageShown">when true, error message shown to user</param>
        /// <returns>true when warning was shown; false otherwise</returns>
        private bool _ShowWarningIfAlreadyInGroups(CustomGroup[] groups, CustomGroup.Member member, bool silent, out bool messageShowed)
        {
            messageShowed = false;
            foreach (CustomGroup cGroup in groups)
            {
                // A group is skipped when it shares the current group's Name, regardless of its
                // type.
                if (cGroup.Name == CurrentGroup.Name)
                    continue;

                bool noMatch = _ValidateWiFiLink(cGroup, member, true); // searching for exactj match
                if (false == noMatch)//We don't want to add the WiFi == exactly to another WiFi
                {
                    if (!silent)
                    {
                        messageShowed = true;
                        MessageBoxUtils.ShowWarning(_WarningText, _WarningTitle);
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check if new device exists with overlapping properties in the current custom group.
        /// </summary>
        /// <param name="group">The group to check</param>
        /// <param name="member">The new member to add</param>
        /// <param name="silent">When true no error message will be shown</param>
        /// <param name="messageShowed">True if a message was shown</param>
        /// <returns>true when warning was shown; false otherwise</returns>
        private bool _OverlapsGroup(CustomGroup group, CustomGroup.Member member, bool silent, out bool messageShowed)
        {
            messageShowed = false;

            // The current group is scanned with overlap rules, so a shared SSID, MAC, auth or
            // encryption value is enough to trigger the warning.
            bool noMatch = _ValidateWiFiLink(group, member, false);
            // A Warning will be shown to the user, in case of a partial match
            if (false == noMatch)
            {
                if (!silent)
                {
                    messageShowed = true;
                    MessageBoxUtils.ShowWarning(_WarningText, _WarningTitle);
                }
                return true;

            }

            return false;
        }

        /// <summary>
        /// Detects if two Wi-Fi links overlap each other
        /// </summary>
        /// <param name="existingLink">An existing Wi-Fi group link</param>
        /// <param name="newLink">Added Wi-Fi group link</param>
        /// <returns>true if the two links overlap; false otherwise</returns>
        private bool _OverlapsWifLink(CustomGroup.Member existingLink, CustomGroup.Member newLink,
                                      bool silent, out bool messageShowed)
        {
            messageShowed = false;
            if (_WifiNetworksOverlap(existingLink, newLink))
            {
                if (!silent)
                {
                    messageShowed = true;
                    MessageBoxUtils.ShowWarning(_WarningText, _WarningTitle);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if new device exists with overlapping properties in ALL OTHER custom groups.
        /// </summary>
        /// <param name="groups">The group to check</param>
        /// <param name="member">The new member to add</param>
        /// <param name="silent">When true no error message will be shown</param>
        /// <param name="messageShowed">True if a message was shown</param>
        /// <returns>true when warning was shown; false otherwise</returns>
        private bool _ShowWarningIfOverlapsGroups(CustomGroup[] groups, CustomGroup.Member member, bool silent, out bool messageShowed)
        {
            messageShowed = false;

            foreach (CustomGroup cGroup in groups)
            {
                if (true == (cGroup.Name == CurrentGroup.Name))
                    continue;

                // messageShowed is overwritten on each iteration, but a hit returns immediately,
                // so the value seen by the caller comes from the group that matched.
                if (_OverlapsGroup(cGroup, member, silent, out messageShowed))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether a given free text member exists in the group
        /// </summary>
        /// <param name="group">The Storage group to check</param>
        /// <param name="memberId">The member Id</param>
        /// <param name="attrName">The attribute name of the Id</param>
        /// <returns></returns>
        private bool _ContainsFreeTextMember(CustomGroup group, string memberId, string attrName)
        {
            // Device IDs are compared case-insensitively. A null memberId matches a member whose
            // attribute is also null.
            string currentMemberID = string.Empty;

            for (int i = 0; i < group.Size; ++i)
            {
                currentMemberID = group.GetMember(i).GetAttribute(attrName);
                if (0 == string.Compare(memberId, currentMemberID, true))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Validates the selected members against their required attributes
        /// </summary>
        /// <param name="members">members</param>
        /// <param name="requiredAttributes">required attributes</param>
        /// <returns>bool value if all are OK/not OK</returns>
        private bool _VerifyRequiredAttributes(List<CustomGroup.Member> members, string[] requiredAttributes)
        {
            for (int i = 0; i < members.Count; i++)
            {
                for (int j = 0; j < requiredAttributes.Length; j++)
                {
                    // Stops at the first member that lacks any listed attribute. An empty member
                    // list returns true.
                    if (members[i].GetAttribute(requiredAttributes[j]) == null)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Verifies all Media (fingerprint) members do not already exist in the specific group
        /// or in any other media groups.
        /// </summary>
        /// <param name="member">The new member.</param>
        /// <param name="showWarning">if set to true show warning when overlapping exits between media groups.</param>
        /// <param name="showError">if set to <c>true</c> [show error].</param>
        /// <param name="messageShowed">if set to <c>true</c> [message showed].</param>
        /// <returns>
        /// bool: true if all membership can be added; all all members are not orverlapping;false otherwise
        /// </returns>
        private bool _ValidateMedia(CustomGroup.Member member, bool showWarning, bool showError, out bool messageShowed)
        {
            messageShowed = false;

            string NewFingerPrint = member.GetAttribute("longFingerprint");

            // A medium without a long fingerprint is rejected silently, because fingerprints are
            // the only identity compared here.
            if (NewFingerPrint == null || NewFingerPrint == String.Empty)
                return false;

            if (_IsContainedInMediaGroup(CurrentGroup, member))
            {
                if (showError)
                {
                    messageShowed = true;

                    // Display error message to user
                    string errorTitle = LocalizationUtils.GetString(_resourceManager,
                                                     "MediumAlreadyExistsTitle");
                    string errorText = LocalizationUtils.GetString(_resourceManager,
                                                             "MediumAlreadyExistsText");
                    MessageBox.Show(errorText, errorTitle, MessageBoxButtons.OK,
                                      MessageBoxIcon.Error);
                }
                return false;
            }

            List<CustomGroup> allMediaGroups = _GetAllMediaGroups(true);

            // Other media groups only warn. The loop stops at the first hit whether or not the
            // warning is displayed.
            foreach (CustomGroup mediaGroup in allMediaGroups)
            {
                if (_IsContainedInMediaGroup(mediaGroup, member))
                {
                    if (false == showWarning)
                        break;

                    messageShowed = true;
                    string warningTitle = LocalizationUtils.GetString(_resourceManager, "MediaOverlapCaption");
                    string warningText = LocalizationUtils.GetString(_resourceManager, "MediaOverlapWarning");
                    MessageBox.Show(warningText, warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
                }
            }

            return true;
        }

        private bool _IsContainedInMediaGroup(CustomGroup mediaGroup, CustomGroup.Member medium)
        {
            string fingerPrint = medium.GetAttribute("longFingerprint");

            for (int i = 0; i < mediaGroup.Size; i++)
            {
                string otherFingerPrint = mediaGroup.GetMember(i).GetAttribute("longFingerprint");

                // Uses exact, case-sensitive string equality. A null fingerprint on both sides
                // counts as contained.
                if (fingerPrint == otherFingerPrint)
                    return true;
            }

            return false;
        }

        private List<CustomGroup> _GetAllMediaGroups(bool excludeCurrentGroup)
        {
            List<CustomGroup> mediaGroups = new List<CustomGroup>();
            CustomGroup[] allStorageCustomGroups = UiFormatter.GetAllCustomStorageDeviceGroups();

            for (int i = 0; i < allStorageCustomGroups.Length; i++)
            {
                // Throws if CurrentGroup is null while excludeCurrentGroup is true, because
                // CurrentGroup.Name is read without a null check.
                if (false == excludeCurrentGroup || false == (CurrentGroup.Name == allStorageCustomGroups[i].Name))
                {
                    if (CustomGroup.GroupTypes.Media == allStorageCustomGroups[i].Type)
                        mediaGroups.Add(allStorageCustomGroups[i]);
                }
            }

            return mediaGroups;
        }

        // CanMemberBeAdded - check if a member can be added to the group.
        // Displayes relevant error messages to the user if needed.
        public bool CanMemberBeAdded(CustomGroup currentGroup, CustomGroup.Member member, bool showWarning, bool showError, out bool messageShowed)
        {
            messageShowed = false;
            bool memberCanBeAdded = false;

            // A null member returns false before CurrentGroup is touched, so the previous current
            // group stays in place.
            if (null == member)
            {
                return (memberCanBeAdded);
            }
            CurrentGroup = currentGroup;


            // Validate that can add member
            // When showError == false -> memberCanBeAdded will never return false
            // When showWarning == false -> if there is no error - memberCanBeAdded will never return false
            if (SecurityPolicyPanels.DeviceApproval == this._activePanel || SecurityPolicyPanels.StorageControl == this._activePanel)
            {
                // Any other membership type, FreeText included, falls through with false.
                // Free-text members go through CanAddFreeTextMember.
                switch (this._membershipType)
                {
                    case CustomGroup.GroupTypes.DistinctDevices:
                        memberCanBeAdded = _ValidateDistinctDevices(_GetAllDevicesCustomGroups(true), member, showWarning, showError, out messageShowed);
                        break;
                    case CustomGroup.GroupTypes.DeviceModels:
                        memberCanBeAdded = this._ValidateDeviceModels(this._GetAllDevicesCustomGroups(true), member, showWarning, showError, out messageShowed);
                        break;
                    case CustomGroup.GroupTypes.Media:
                        memberCanBeAdded = this._ValidateMedia(member, showWarning, showError, out messageShowed);
                        break;

                    default:
                        break;
                }
            }
            else if (SecurityPolicyPanels.WiFiControl == this._activePanel)
                memberCanBeAdded = _ValidateWiFiLinks(UiFormatter.GetAllCustomWifiLinkGroups(), member, showWarning, showError, out messageShowed);

            return memberCanBeAdded;
        }

        public bool CanAddFreeTextMember(CustomGroup currentGroup, CustomGroup.Member testedMember, bool showWarning, bool showError, out bool messageShowed)
        {
            messageShowed = false;
            this.CurrentGroup = currentGroup;

            // Falls back to deviceInstanceId when deviceId is missing or empty. The chosen ID is
            // then matched against both attributes, so an ID stored under either name counts as
            // the same device.
            string deviceID = testedMember.GetAttribute("deviceId");
            if (null == deviceID || String.Empty == deviceID)
            {
                deviceID = testedMember.GetAttribute("deviceInstanceId");
            }

            bool memberCanBeAdded = true;

            // Check if member exists in the specific device group
            if (this._ContainsFreeTextMember(currentGroup, deviceID, "deviceId") ||
                this._ContainsFreeTextMember(currentGroup, deviceID, "deviceInstanceId"))
            {
                memberCanBeAdded = false;

                if (showError)
                {
                    MessageBox.Show(_ErrorText, _ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    messageShowed = true;
                }
            }

            // Check if member exists in another device group
            else
            {
                // Matches in other groups only warn, so memberCanBeAdded stays true.
                CustomGroup[] allGroupsExceptCurrent = this._GetAllDevicesCustomGroups(true);
                for (int i = 0; i < allGroupsExceptCurrent.Length; i++)
                {
                    if (this._ContainsFreeTextMember(allGroupsExceptCurrent[i], deviceID, "deviceId") ||
                        this._ContainsFreeTextMember(allGroupsExceptCurrent[i], deviceID, "deviceInstanceId"))
                    {
                        if (false == showWarning)
                            break;

                        messageShowed = true;
                        MessageBox.Show(_WarningText, _WarningTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    }
                }
            }

            return memberCanBeAdded;
        }

        public bool CheckForMatchingOfFreeTextMembers(CustomGroup.Member[] freeTextMembers)
        {
            // Here the current group is included. This is a pre-check that warns once on the first
            // match and returns true.
            CustomGroup[] allGroups = this._GetAllDevicesCustomGroups(false);

            for (int i = 0; i < freeTextMembers.Length; i++)
            {
                string deviceID = freeTextMembers[i].GetAttribute("deviceId");
                if (null == deviceID || String.Empty == deviceID)
                {
                    deviceID = freeTextMembers[i].GetAttribute("deviceInstanceId");
                }

                for (int j = 0; j < allGroups.Length; j++)
                {
                    if (this._ContainsFreeTextMember(allGroups[j], deviceID, "deviceId") ||
                        this._ContainsFreeTextMember(allGroups[j], deviceID, "deviceInstanceId"))
                    {
                        MessageBox.Show(_WarningText, _WarningTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return true;
                    }
                }
            }

            return false;
        }

        public bool CheckForPartialMatchingOfDeviceMember(CustomGroup.Member[] members)
        {
            // Includes every device group, including the current one. The first partial match
            // triggers a single warning and returns true.
            CustomGroup[] allGroups = this._GetAllDevicesCustomGroups(false);

            foreach (CustomGroup.Member member in members)
            {
                if (_IsPartiallyMatchedInGroups(allGroups, member))
                {
                    MessageBoxUtils.ShowWarning(_WarningText, _WarningTitle);
                    return true;
                }
            }

            return false;
        }

        public void ValidateWiFiFromWizard(CustomGroup.Member[] newWifiLinks)
        {
            if (null == newWifiLinks)
                throw new ArgumentNullException("newWifiLinks");

            if (null == this._currentCustomGroup)
                throw new InvalidOperationException("Current group cannot be null.");

            // Warns at most once: first against members of the current group, then against links
            // in every other Wi-Fi group. A warning does not block anything, because the method
            // has no return value.
            bool warningIssued = false;
            int size = this._currentCustomGroup.Size, i, j;
            for (i = 0; i < size; i++)
            {
                for (j = 0; j < newWifiLinks.Length; j++)
                {
                    if (_OverlapsWifLink(this._currentCustomGroup.GetMember(i), newWifiLinks[j], false,
                                         out warningIssued))
                        return;
                }
            }

            CustomGroup.Member[] links = this._GetAllWiFiLinks(true);

            for (i = 0; i < newWifiLinks.Length; i++)
                for (j = 0; j < links.Length; j++)
                {
                    if (this._OverlapsWifLink(links[j], newWifiLinks[i], false, out warningIssued))
                        return;
                }
        }

        public void ValidateWifiGroup(CustomGroup newGroup)
        {
            if (null == newGroup)
                throw new ArgumentNullException("newGroup");

            bool warningIssued;
            // Compared against links from all Wi-Fi groups, including any group sharing the
            // current group's name. The first overlap shows one warning and stops the scan.
            CustomGroup.Member[] links = this._GetAllWiFiLinks(false);
            for (int i = 0, size = newGroup.Size; i < size; i++)
            {
                for (int j = 0; j < links.Length; j++)
                    if (this._OverlapsWifLink(links[j], newGroup.GetMember(i), false, out warningIssued))
                        return;
            }
        }

        public void ShowAddGroupWarningMsg(string groupName)
        {
            string warningText = LocalizationUtils.GetString(ResourceMgr, "DuplicatedNameText", groupName);
            string warningTitle = LocalizationUtils.GetString(ResourceMgr, "DuplicatedNameTitle");
            MessageBoxUtils.ShowWarning(warningText, warningTitle);
        }

        #region Const Values

        /// <summary>
        /// Contains the resource key strings
        /// </summary>
        // ReSharper disable InconsistentNaming
        private abstract class Strings
        {
            public const string DeviceCannotBeAddedError = "Device_Cannot_Be_Added_Error";
            public const string StorageCannotBeAddedError = "Storage_Cannot_Be_Added_Error";
            public const string WiFiCannotBeAddedError = "WiFi_Cannot_Be_Added_Error";
            public const string DeviceCannotBeAddedErrorTitle = "Device_Cannot_Be_Added_Error_Title";
            public const string StorageCannotBeAddedErrorTitle = "Storage_Cannot_Be_Added_Error_Title";
            public const string WiFiCannotBeAddedErrorTitle = "WiFi_Cannot_Be_Added_Error_Title";

            public const string DeviceOverlapWarning = "Device_Overlap_Warning";
            public const string StorageOverlapWarning = "Storage_Overlap_Warning";
            public const string WiFiOverlapWarning = "WiFi_Overlap_Warning";
            public const string DeviceOverlapWarningTitle = "Device_Overlap_Warning_Title";
            public const string StorageOverlapWarningTitle = "Storage_Overlap_Warning_Title";
            public const string WiFiOverlapWarningTitle = "WiFi_Overlap_Warning_Title";

            public const string ErrorFreeTextMemberExistsText = "ErrorFreeTextMemberExistsText";
            public const string ErrorFreeTextMemberExistsTitle = "ErrorFreeTextMemberExistsTitle";
            public const string WarningFreeTextMemberExistsText = "WarningFreeTextMemberExistsText";
            public const string WarningFreeTextMemberExistsTitle = "WarningFreeTextMemberExistsTitle";
        }
        // ReSharper restore InconsistentNaming

        #endregion
    }
}
