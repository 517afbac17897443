namespace Caltavex.Protector.Admin.App.UI.Controls
{
    /// <summary>
    /// Help topic keys of the console's application dialogs; each value is "HelpTopics_" followed by
    /// the path of classes and the field name, joined by underscores.
    /// </summary>
    public abstract class HelpTopics
    {
        public abstract class CommonAppControls
        {
            public static string Base = "HelpTopics_CommonAppControls_Base";
            public static string SystemBackup = "HelpTopics_CommonAppControls_SystemBackup";

            public abstract class DeviceWorld
            {
                public static string GrantDeviceAccessKey = "HelpTopics_CommonAppControls_DeviceWorld_GrantDeviceAccessKey";
            }

            public abstract class Administration
            {
                public static string ClientsPanel = "HelpTopics_CommonAppControls_Administration_ClientsPanel";
                public static string LogsAndAlertsPanel = "HelpTopics_CommonAppControls_Administration_LogsAndAlertsPanel";
                public static string ChangeDomain = "HelpTopics_CommonAppControls_Administration_ChangeDomain";
                public static string ChangeUserGroup = "HelpTopics_CommonAppControls_Administration_ChangeUserGroup";
                public static string DBMaintenance = "HelpTopics_CommonAppControls_Administration_DBMaintenance";
                public static string DomainPartitioningProperties = "HelpTopics_CommonAppControls_Administration_DomainPartitioningProperties";
                public static string GatewayMobileComponent = "HelpTopics_CommonAppControls_Administration_GatewayMobileComponent";
                public static string GeneralPanel = "HelpTopics_CommonAppControls_Administration_GeneralPanel";
                public static string LicensingPanel = "HelpTopics_CommonAppControls_Administration_LicensingPanel";
                public static string MaintenancePanel = "HelpTopics_CommonAppControls_Administration_MaintenancePanel";
                public static string PrefrencesPanel = "HelpTopics_CommonAppControls_Administration_PrefrencesPanel";
                public static string PublishPolicies = "HelpTopics_CommonAppControls_Administration_PublishPolicies";
                public static string RepositoryMaintenance = "HelpTopics_CommonAppControls_Administration_RepositoryMaintenance";
                public static string RepositoryNetworkShare = "HelpTopics_CommonAppControls_Administration_RepositoryNetworkShare";
                public static string RoleProperties = "HelpTopics_CommonAppControls_Administration_RoleProperties";
                public static string ScheduledLogsBackup = "HelpTopics_CommonAppControls_Administration_ScheduledLogsBackup";
                public static string ScheduledSystemBackup = "HelpTopics_CommonAppControls_Administration_ScheduledSystemBackup";
                public static string SecureDevicePanel = "HelpTopics_CommonAppControls_Administration_SecureDevicePanel";
                public static string SecurityPanel = "HelpTopics_CommonAppControls_Administration_SecurityPanel";
                public static string ServerComponent = "HelpTopics_CommonAppControls_Administration_ServerComponent";
                public static string ServerCredentialsLink = "HelpTopics_CommonAppControls_Administration_ServerCredentialsLink";
                public static string SystemAlertDestination = "HelpTopics_CommonAppControls_Administration_SystemAlertDestination";
                public static string UpdateLicense = "HelpTopics_CommonAppControls_Administration_UpdateLicense";
                public static string UserManagementsPanel = "HelpTopics_CommonAppControls_Administration_UserManagementsPanel";
            }
        }
    }
}
