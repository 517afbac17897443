/*
 * Groups string constants for the security policy controls: fixed WiFi authentication and data
 * encryption values, and help topic keys nested under a protector policy group. The outer types
 * and the nested one are abstract with protected constructors, so they cannot be created directly
 * and serve as holders of their static members.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    public abstract class WifiLocalizationStrings
    {
        #region WiFi Policy Consts

        /// <summary>
        /// These are const, so their values are compiled into each calling assembly, and changing
        /// one means those callers must be rebuilt too.
        /// </summary>
        public const string AUTH_OPEN = "OPEN";
        public const string AUTH_RADIUS_802 = "RADIUS_802";
        public const string AUTH_SHARED = "SHARED";
        public const string AUTH_WPA = "WPA";
        public const string AUTH_WPA_PSK = "WPA_PSK";
        public const string AUTH_WPA2 = "WPA2";
        public const string AUTH_WPA2_PSK = "WPA2_PSK";
        public const string DATA_ENC_DISABLED = "DISABLED";
        public const string DATA_ENC_WEP = "WEP";
        public const string DATA_ENC_TKIP = "TKIP";
        public const string DATA_ENC_AES = "AES";
        #endregion

        protected WifiLocalizationStrings() { }
    }
    public abstract class HelpTopics
    {
        protected HelpTopics() { }

        public abstract class ProtectorPolicy
        {
            protected ProtectorPolicy() { }
            /// <summary>
            /// Each key is the prefix HelpTopics_ProtectorPolicy_ plus the field name; these are
            /// plain static fields rather than const, so callers read the value current at run
            /// time.
            /// </summary>
            public static string ChangeUser = "HelpTopics_ProtectorPolicy_ChangeUser";
            public static string ProtectorPolicyEditor = "HelpTopics_ProtectorPolicy_ProtectorPolicyEditor";
            public static string AntiBridgingDefinitions = "HelpTopics_ProtectorPolicy_AntiBridgingDefinitions";
            public static string AddDistinctDevice = "HelpTopics_ProtectorPolicy_AddDistinctDevice";
            public static string EditDeviceGroup = "HelpTopics_ProtectorPolicy_EditDeviceGroup";
            public static string AddWiFiNetwork = "HelpTopics_ProtectorPolicy_AddWiFiNetwork";

            public static string AddApprovedDevice = "HelpTopics_ProtectorPolicy_AddApprovedDevice";
            public static string ManualyAddDevice = "HelpTopics_ProtectorPolicy_ManualyAddDevice";
            public static string AddDeviceUsingTheWizard = "HelpTopics_ProtectorPolicy_AddDeviceUsingTheWizard";
            public static string AddWifiLinkManually = "HelpTopics_ProtectorPolicy_AddWifiLinkManually";
            public static string HowToCreateADeviceInfoFile = "HelpTopics_ProtectorPolicy_HowToCreateADeviceInfoFile";
        }
    }
   

}
