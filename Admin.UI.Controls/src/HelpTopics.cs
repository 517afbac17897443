namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
    /// <summary>
    /// Helper topic IDs for contextual help
    /// </summary>
    /// <remarks>
    /// Value of the topic ID here should have the same value as the one attached to the specific UI elements we need help about
    /// By keeping the ID here in classes (instead of just leaving it in the place of usage), we are able to use this reference from other helper methods (e.g. executing a task should operate on Collect Log's ID vs. each of the action initiators) 
    /// </remarks>
    public abstract class HelpTopics
    {
        /// <summary>
        /// Each value is "HelpTopics_ClientsWorld_" followed by the field name, and new topics
        /// should keep that pattern. The fields are static but not const or readonly, so they
        /// cannot be used as attribute arguments or switch cases, and any code can reassign them.
        /// </summary>
        public abstract class ClientsWorld
        {
            public static string SelectDomainObject = "HelpTopics_ClientsWorld_SelectDomainObject";
            public static string WorldHelp = "HelpTopics_ClientsWorld_WorldHelp";
            public static string OneTimeAccess = "HelpTopics_ClientsWorld_OneTimeAccess";
            public static string ClientTaskProgress = "HelpTopics_ClientsWorld_ClientTaskProgress";
            public static string WhatIfTaskFails = "HelpTopics_ClientsWorld_WhatIfTaskFails";
            public static string ExportClients = "HelpTopics_ClientsWorld_ExportClients";
            public static string CollectLogsSelection = "HelpTopics_ClientsWorld_CollectLogsSelection";
            public static string UpdatePolicySelection = "HelpTopics_ClientsWorld_UpdatePolicySelection";
            public static string GrantSuspensionPassword = "HelpTopics_ClientsWorld_GrantSuspensionPassword";
            public static string CreateVirtualOU = "HelpTopics_ClientsWorld_CreateVirtualOU";
            public static string RenameVirtualOU = "HelpTopics_ClientsWorld_RenameVirtualOU";
            public static string GrantDataRecoveryKey = "HelpTopics_ClientsWorld_GrantDataRecoveryKey";
        }
    }
}
