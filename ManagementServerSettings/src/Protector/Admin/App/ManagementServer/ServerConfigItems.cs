/*
 * Defines string keys for management-server settings. They cover sync timing, server identity and
 * ports, domain account credentials, cultures, database connection retries, policy broadcast and
 * publishing options, and client install files. They also cover file shadowing and repository
 * status, user roles and partitions, content inspection, cluster node activity, mail senders and
 * channels. The class is abstract and holds only constants, so it serves purely as a set of names.
 * Many constant names end with a type word such as String, Int32, Bool or Boolean that the stored
 * string does not carry.
 */
using System.Security.Cryptography;

using Caltavex.Utils;

namespace Caltavex.Protector.Admin.App.ManagementServer
{
    /// <summary>
    /// Values are C# consts, inlined into callers at build time. Editing a string requires
    /// rebuilding callers and moves the setting to a new stored key.
    /// </summary>
    public abstract class ServerConfigItems
	{
        public const string TimeBetweenSyncRetriesInMinutes = "timeBetweenSyncRetriesInMinutes";
        public const string DaysBetweenFullSync = "daysBetweenFullSync";
        public const string KeepDeadObjectsTypes = "keepDeadObjectsTypes";
		public const string DomainGridRowsLimit = "domainGridRowsLimit";
        public const string ServerMachineNameString = "serverMachineName";
        public const string ServerUniqueIdString = "serverUniqueId";
		public const string OrganizationIdString = "organizationId";
		public const string ServerPortInt32 = "serverPort";
        public const string ConsolePortInt32 = "consolePort";
        public const string ConsoleInstallationWebSiteUrlString = "consoleInstallationWebSiteUrl";
		public const string DomainUserNameString = "domainUserName";
		public const string DomainUserDomainString = "domainUserDomain";
		public const string DomainUserPasswordString = "domainUserPassword";
        /// <summary>
        /// The key says Xml while the constant name says Config; both refer to the same entry.
        /// </summary>
        public const string DirectoryProviderConfigString = "directoryProviderXml";
		public const string AvailableCulturesString = "availableCultures";
		public const string CultureNameString = "cultureName";
		public const string EmailWithAttachmentSendTimeout = "emailWithAttachmentSendTimeout";
		public const string DBConnectSleep = "dbConnectSleep";
		public const string DBConnectAttempts = "dbConnectAttempts";
        public const string MinPolicyRefreshIntervalTicks = "minPolicyRefreshIntervalTicks";
        public const string RestartOnBroadcastFailureBool			  = "restartOnBroadcastFailure";			 
        public const string BroadcastRetryDelayInSecondsInt32		  = "broadcastRetryDelayInSeconds";		 
        public const string BroadcastMaxRetriesInt32			      = "broadcastMaxRetries";				 
        public const string PublishPolicyMergeEnabledBoolean          = "publishPolicyMergeEnabled";
        public const string PublishPolicyServerBoolean                = "publishPolicyServer";
        public const string PublishPolicyRegFilesBoolean			  = "publishPolicyRegFiles";
        public const string PublishPolicyRegFilesTargetFolderString   = "publishPolicyRegFilesTargetFolder";
        public const string PublishPolicyRegFilesExeEnabledBoolean    = "publishPolicyRegFilesExeEnabled";
        public const string PublishPolicyRegFilesExePathString        = "publishPolicyRegFilesExePath";
        public const string UseCustomDefaultPolicyBoolean             = "useCustomDefaultPolicy";
        /// <summary>
        /// DefaultPolicyID and the two entries below carry no type word, so the value type must
        /// come from the code that reads them.
        /// </summary>
        public const string DefaultPolicyID						      = "defaultPolicyId";
        public const string PublishLegacyPoliciesBoolean              = "publishLegacyPolicies";
        public const string ServerEventPolicy                         = "serverEventPolicy"; 
        public const string EventActionManager                        = "eventActionManager"; 
        public const string ClientInstallFilesFolderString            = "clientInstallFilesFolder";
		/// <summary>
		/// The stored key differs from the constant name because it begins with client, so search
		/// by the string value when tracing where it is read.
		/// </summary>
		public const string PasswordRestrictions	= "clientPasswordRestrictions";
		public const string FileShadowingConfigString = "fileShadowingConfigXml";
		/// <summary>
		/// Repository sizes, unreachable flags and the time of the last size update live under
		/// three separate keys.
		/// </summary>
		public const string FileRepositorySizesDictionary = "fileRepositorySizes";
        public const string FileRepositoryUnreachableDictionary = "fileRepositoryUnreachable";
		public const string FileRepositorySizesLastUpdateDateTime = "fileRepositorySizesLastUpdate";
		public const string UseSingleUserRoleBoolean				= "useSingleUserRole";
		public const string SingleUserRoleWindowsGroupString = "singleUserRoleWindowsGroup";
		public const string UserRoleManager							= "userRoleManager";
		/// <summary>
		/// This value, unlike most, keeps the Boolean suffix inside the key.
		/// </summary>
		public const string UseCompartmentalizationBoolean		= "useCompartmentalizationBoolean";
		public const string DomainPartitionsManager = "domainPartitionsManager";
		public const string ContentInspectionEnabledBoolean       = "contentInspectionEnabled";
		public const string ContentInspectionVendorNameString		= "contentInspectionVendorName";
		public const string ContentInspectionVendorConfigurationXmlString = "contentInspectionVendorConfigurationXml";
		public const string ContentInspectionCookieToUrlTranslatorString = "contentInspectionCookieToUrlTranslator";
        public const string DataFingerPrintsConfigString            = "dataFingerPrintsConfig";
		public const string ClusterNodeInactiveMinutes = "clusterNodeInactiveMinutes";
		public const string MailSendersXmlList = "mailSendersXmlList";
        public const string ChannelsConfig = "channelsConfig";
	}
}
