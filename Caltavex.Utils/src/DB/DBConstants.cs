namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Names of the files of a system backup.
    /// </summary>
    public static class DBConstants
    {
        /// <summary>The version of the backed up database.</summary>
        public const string VersionFileName = "version.xml";
        /// <summary>The database dump.</summary>
        public const string DBDumpFileName = "dbdump.sql";
        /// <summary>The server configuration.</summary>
        public const string ServerConfigFileName = "serverconfig.xml";
        /// <summary>The DB administration configuration.</summary>
        public const string DBAdminConfigFileName = "dbadminconfig.xml";
        /// <summary>The scheduled reports configuration.</summary>
        public const string ScheduledReportsConfigFileName = "scheduledreportsconfig.xml";
        /// <summary>The secrets.</summary>
        public const string SecretsFileName = "secrets.xml";
        /// <summary>The secret exchange table.</summary>
        public const string SecretExchangeFileName = "secretexchange.xml";
        /// <summary>The reports table.</summary>
        public const string ReportsFileName = "reports.xml";
        /// <summary>The queries table.</summary>
        public const string QueriesFileName = "queries.xml";
        /// <summary>The policies table.</summary>
        public const string PoliciesFileName = "policies.xml";
        /// <summary>The policy associations table.</summary>
        public const string PolicyAssociationsFileName = "policyassociations.xml";
        /// <summary>The policy definitions table.</summary>
        public const string PolicyDefinitionsFileName = "policydefinitions.xml";
        /// <summary>The definition items table.</summary>
        public const string DefinitionItemsFileName = "definitionitems.xml";
        /// <summary>The definition relations table.</summary>
        public const string DefinitionRelationsFileName = "definitionrelations.xml";
        /// <summary>The users table.</summary>
        public const string UsersFileName = "users.xml";
        /// <summary>The groups table.</summary>
        public const string GroupsFileName = "groups.xml";
        /// <summary>The containers table.</summary>
        public const string ContainersFileName = "containers.xml";
        /// <summary>The computers table.</summary>
        public const string ComputersFileName = "computers.xml";
        /// <summary>The mobile devices table.</summary>
        public const string MobileDevicesFileName = "mobiledevices.xml";
        /// <summary>The licence usage table.</summary>
        public const string LicenseUsageFileName = "licenseusage.xml";
        /// <summary>The application info table.</summary>
        public const string ApplicationInfoFileName = "applicationinfo.xml";
        /// <summary>The application groups table.</summary>
        public const string ApplicationGroupsFileName = "applicationgroups.xml";
        /// <summary>The executable info table.</summary>
        public const string ExecutableInfoFileName = "executableinfo.xml";
        /// <summary>The executable-for-application table.</summary>
        public const string ExecutableForApplicationFileName = "executableforapplication.xml";
    }
}
