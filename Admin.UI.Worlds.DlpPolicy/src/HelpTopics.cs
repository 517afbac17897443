/*
 * Holds a fixed catalog of string keys for help topics in the policy area. The keys are grouped by
 * nested abstract classes that serve only as qualifying names, as in
 * HelpTopics.PolicyWorld.InspectorPolicy.ChannelsProperties. Most values spell out "HelpTopics_"
 * followed by the nesting path and the field name, joined by underscores. The members are public
 * static fields rather than constants: each value is set when its class is initialized, any code
 * can reassign it, and callers read whatever value is current.
 */
using System;



namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    /// <summary>
    /// Abstract and holding only nested types, so it can't be created with new, though nothing
    /// prevents subclassing.
    /// </summary>
    public abstract class HelpTopics
    {
        /// <summary>
        /// Two keys of its own for policy-level topics, plus one nested class per policy kind or
        /// editor area.
        /// </summary>
        public abstract class PolicyWorld
        {
            /// <summary>
            /// As a static field rather than a const, the value is read at run time instead of
            /// being copied into calling code when it is compiled.
            /// </summary>
            public static String PolicyOptions = "HelpTopics_PolicyWorld_PolicyOptions";
            public static String DataLabeling = "HelpTopics_PolicyWorld_DataLabeling";

            /// <summary>
            /// Ten keys for the inspector policy area, three of whose field names end in Prefix.
            /// </summary>
            public abstract class InspectorPolicy
            {
                /// <summary>
                /// The field name PolicyAssociations appears in several sibling classes with
                /// different values; the qualifying class decides which key is read.
                /// </summary>
                public static String PolicyAssociations = "HelpTopics_PolicyWorld_InspectorPolicy_PolicyAssociations";
                public static String ChannelsProperties = "HelpTopics_PolicyWorld_InspectorPolicy_ChannelsProperties";
                public static String PolicyOrdering = "HelpTopics_PolicyWorld_InspectorPolicy_PolicyOrdering";
                public static String AddApplicationGroup = "HelpTopics_PolicyWorld_InspectorPolicy_AddApplicationGroup";
                public static String ProtectedApplication = "HelpTopics_PolicyWorld_InspectorPolicy_ProtectedApplication";
                public static String EditChannelPrefix = "HelpTopics_PolicyWorld_InspectorPolicy_EditChannel";
                public static String DestinationListMoreInfo = "HelpTopics_PolicyWorld_InspectorPolicy_DestinationListMoreInfo";
                public static String EmailAdvancedSettings = "HelpTopics_PolicyWorld_InspectorPolicy_EmailAdvancedSettings";
                public static String DestinationListPrefix = "HelpTopics_PolicyWorld_InspectorPolicy_DestinationList";
                public static String DestinationMoreInfoChannelPrefix = "HelpTopics_PolicyWorld_InspectorPolicy_DestinationMoreInfo";
            }

            /// <summary>
            /// Fourteen keys covering the settings policy editor, its tabs and its password topics.
            /// </summary>
            public abstract class SettingsPolicy
            {
                public static String SettingsPolicyEditor = "HelpTopics_PolicyWorld_SettingsPolicy_SettingsPolicyEditor";
                public static String LocalUsersCheckInSupport = "HelpTopics_PolicyWorld_SettingsPolicy_LocalUsersCheckInSupport";
                public static String TechnicianModeUsers = "HelpTopics_PolicyWorld_SettingsPolicy_TechnicianModeUsers";
                public static String PolicyAssociations = "HelpTopics_PolicyWorld_SettingsPolicy_PolicyAssociations";
                public static String GeneralTab = "HelpTopics_PolicyWorld_SettingsPolicy_GeneralTab";
                public static String HardDiskEncryptionTab = "HelpTopics_PolicyWorld_SettingsPolicy_HardDiskEncryptionTab";
                public static String PortAndDeviceTab = "HelpTopics_PolicyWorld_SettingsPolicy_PortAndDeviceTab";
                public static String AlertSettingsTab = "HelpTopics_PolicyWorld_SettingsPolicy_AlertSettingsTab";
                public static String MediaEncryptionTab = "HelpTopics_PolicyWorld_SettingsPolicy_MediaEncryptionTab";
                public static String AdministrationPassword = "HelpTopics_PolicyWorld_SettingsPolicy_AdministrationPassword";
                public static String UninstallPassword = "HelpTopics_PolicyWorld_SettingsPolicy_UninstallPassword";
                public static String DataControlTab = "HelpTopics_PolicyWorld_SettingsPolicy_DataControlTab";
                public static String MobileControlTab = "HelpTopics_PolicyWorld_SettingsPolicy_MobileControlTab";
                public static String DataSensitivityLink = "HelpTopics_PolicyWorld_SettingsPolicy_DataSensitivityLink";
            }

            /// <summary>
            /// Three keys for the discovery policy.
            /// </summary>
            public abstract class DiscoveryPolicy
            {
                public static String PolicyAssociations = "HelpTopics_PolicyWorld_DiscoveryPolicy_PolicyAssociations";
                public static String DiscoverySettings = "HelpTopics_PolicyWorld_DiscoveryPolicy_DiscoverySettings";
                public static String WhatIsRescan = "HelpTopics_PolicyWorld_DiscoveryPolicy_WhatIsRescan";
            }

            /// <summary>
            /// Two keys for the encryptor policy.
            /// </summary>
            public abstract class EncryptorPolicy
            {
                public static String PolicyAssociations = "HelpTopics_PolicyWorld_EncryptorPolicy_PolicyAssociations";
                public static String EncryptionProperties = "HelpTopics_PolicyWorld_EncryptorPolicy_EncryptionProperties";
            }

            /// <summary>
            /// Five keys for the protector policy and its tabs.
            /// </summary>
            public abstract class ProtectorPolicy
            {
                public static String PolicyAssociations = "HelpTopics_PolicyWorld_ProtectorPolicy_ProtectorPolicyEditor";
                public static String FileControlTab = "HelpTopics_PolicyWorld_ProtectorPolicy_FileControlTab";
                /// <summary>
                /// The line break is only layout; the value is a single literal.
                /// </summary>
                public static String StorageAndMediaEncryptionTab =
                    "HelpTopics_PolicyWorld_ProtectorPolicy_StorageAndMediaEncryptionTab";
                public static String DevicesTab = "HelpTopics_PolicyWorld_ProtectorPolicy_DevicesTab";
                public static String PortsTab = "HelpTopics_PolicyWorld_ProtectorPolicy_PortsTab";
            }

            /// <summary>
            /// Nineteen keys for the classification editors, rule editors and related help links.
            /// </summary>
            public abstract class Classification
            {
                public static String ClassificationEditor = "HelpTopics_PolicyWorld_Classification_ClassificationEditor";
                public static String ClassificationRuleEditor = "HelpTopics_PolicyWorld_Classification_ClassificationRuleEditor";
                public static String SelectClassification = "HelpTopics_PolicyWorld_Classification_SelectClassification";
                public static String KeywordRuleEditor = "HelpTopics_PolicyWorld_Classification_KeywordRuleEditor";
                public static String WhatIsWeight = "HelpTopics_PolicyWorld_Classification_WhatIsWeight";
                public static String FileTypeSelection = "HelpTopics_PolicyWorld_Classification_FileTypeSelection";
                public static String AllFileFormats = "HelpTopics_PolicyWorld_Classification_AllFileFormats";
                public static String AllDataRule = "HelpTopics_PolicyWorld_Classification_AllDataRule";
                public static String PatternRuleEditor = "HelpTopics_PolicyWorld_Classification_PatternRuleEditor";
                public static String FingerprintRuleEditor = "HelpTopics_PolicyWorld_Classification_FingerprintRuleEditor";
                public static String FileSizeRuleEditor = "HelpTopics_PolicyWorld_Classification_FileSizeRuleEditor";
                public static String FileNameRuleEditor = "HelpTopics_PolicyWorld_Classification_FileNameRuleEditor";
                public static String FileTitleRuleEditor = "HelpTopics_PolicyWorld_Classification_FileTitleRuleEditor";
                public static String FileSubjectRuleEditor = "HelpTopics_PolicyWorld_Classification_FileSubjectRuleEditor";
                public static String FileAuthorRuleEditor = "HelpTopics_PolicyWorld_Classification_FileAuthorRuleEditor";
                public static String FileCompanyRuleEditor = "HelpTopics_PolicyWorld_Classification_FileCompanySizeRuleEditor";
                public static String TemplateRuleEditor = "HelpTopics_PolicyWorld_Classification_TemplateSizeRuleEditor";
                public static String AllFilePropertiesRuleEditor = "HelpTopics_PolicyWorld_Classification_AllFilePropertiesRuleEditor";
                public static String LearnMoreDataSensitivity = "HelpTopics_PolicyWorld_Classification_LearnMoreDataSensitivity";
            }
            /// <summary>
            /// Two keys for application groups.
            /// </summary>
            public abstract class ApplicationControl
            {
                public static String ApplicationGroupEditor = "HelpTopics_PolicyWorld_ApplicationControl_ApplicationGroupEditor";
                public static String ApplicationInfo = "HelpTopics_PolicyWorld_ApplicationControl_ApplicationInfo";
            }

            /// <summary>
            /// Eleven keys for end-user message editing and its tabs.
            /// </summary>
            public abstract class EndUserMessages
            {
                public static String GlobalMessageList = "HelpTopics_PolicyWorld_EndUserMessages_GlobalMessageList";
                public static String GlobalEditMessage = "HelpTopics_PolicyWorld_EndUserMessages_GlobalEditMessage";
                public static String ConfigureComponents = "HelpTopics_PolicyWorld_EndUserMessages_ConfigureComponents";
                public static String SpecificEditMessage = "HelpTopics_PolicyWorld_EndUserMessages_SpecificEditMessage";
                public static String DataControlTab = "HelpTopics_PolicyWorld_EndUserMessages_DataControlTab";
                public static String PortProtectionTab = "HelpTopics_PolicyWorld_EndUserMessages_PortProtectionTab";
                /// <summary>
                /// The value ends in MessageOptions, without the Tab suffix of the field name, so
                /// building keys from field names would miss this one.
                /// </summary>
                public static String MessageOptionsTab = "HelpTopics_PolicyWorld_EndUserMessages_MessageOptions";
                public static String AdministrationTab = "HelpTopics_PolicyWorld_EndUserMessages_AdministrationTab";
                public static String MediaEncryptionTab = "HelpTopics_PolicyWorld_EndUserMessages_MediaEncryptionTab";
                public static String HardDiskEncryptionTab = "HelpTopics_PolicyWorld_EndUserMessages_HardDiskEncryptionTab";
                public static String MobileMessagesTab = "HelpTopics_PolicyWorld_EndUserMessages_MobileMessagesTab";
            }

            /// <summary>
            /// Four keys for the mobile policy.
            /// </summary>
            public abstract class MobilePolicy
            {
                public static String PolicyAssociations = "HelpTopics_PolicyWorld_MobilePolicy_PolicyAssociations";
                public static String ChannelsProperties = "HelpTopics_PolicyWorld_MobilePolicy_ChannelsProperties";
                public static String MobileSettings = "HelpTopics_PolicyWorld_MobilePolicy_MobileSettings";
                public static String EditChannelPrefix = "HelpTopics_PolicyWorld_InspectorPolicy_EditChannel";
            }
        }
    }
}
