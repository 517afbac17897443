using System;

namespace Caltavex
{
    /// <summary>
    /// Names of all server config items in ConfigurationManager.
    /// </summary>
    public static class ServerConfigItems
    {     
        #region Server Config Items

        /// <summary>
        /// Number of minutes to wait between SyncRetries
        /// </summary>
        public const string TimeBetweenSyncRetriesInMinutes = "timeBetweenSyncRetriesInMinutes";

        /// <summary>
        /// Number of days between each full sync.
        /// </summary>
        public const string DaysBetweenFullSync = "daysBetweenFullSync";

        /// <summary>
        /// Types of objects to keep when collecting and deleting dead objects.
        /// </summary>
        public const string KeepDeadObjectsTypes = "keepDeadObjectsTypes";

        /// <summary>
        /// Maximum number of rows to display in the domain items grids.
        /// </summary>
        public const string DomainGridRowsLimit = "domainGridRowsLimit";

        /// <summary>
        /// The machine name of the last server to load the config.
        /// </summary>
        public const string ServerMachineNameString = "serverMachineName";

        /// <summary>
        /// A unique identifier of the server
        /// </summary>
        public const string ServerUniqueIdString = "serverUniqueId";

        /// <summary>
        /// A unique identifier of the organization
        /// </summary>
        public const string OrganizationIdString = "organizationId";

        /// <summary>
        /// The port on which the server is to accept connections from clients 
        /// (client application).
        /// </summary>
        public const string ServerPortInt32 = "serverPort";

        /// <summary>
        /// The port on which the server is to accept connections from consoles.
        /// </summary>
        public const string ConsolePortInt32 = "consolePort";

        /// <summary>
        /// (string) The URL of the WEB site from which console install is downloaded when
        /// the client applicaiton install is started via the SDM client site.
        /// </summary>
        public const string ConsoleInstallationWebSiteUrlString = "consoleInstallationWebSiteUrl";
        
        /// <summary>
        /// The user name of the domain with which the server is to connect to the
        /// domain. This is used when the user does not supply its own credentials.
        /// E.g. In AsToolsExtensionsService.
        /// </summary>
        public const string DomainUserNameString = "domainUserName";
        
        /// <summary>
        /// The domain of the domain with which the server is to connect to the
        /// domain LDAP.
        /// </summary>
        public const string DomainUserDomainString = "domainUserDomain";
        
        /// <summary>
        /// The password of the user of the domain with which the server is to connect to the
        /// domain. This is used when the user does not supply its own credentials.
        /// E.g. In AsToolsExtensionsService.
        /// </summary>
        public const string DomainUserPasswordString = "domainUserPassword";

        /// <summary>
        /// An xml string used to create an instance of a DirectoryProvider.
        /// </summary>
        public const string DirectoryProviderConfigString = "directoryProviderXml";

        /// <summary>
        /// String of names of the cultures to be supported by the standard console. 
        /// Concatenation of multiple names is made by separating with "_".
        /// </summary>
        public const string AvailableCulturesString = "availableCultures";

        /// <summary>
        /// Name of resource file to be loaded for the current culture. Will take
        /// effect after console is restarted.
        /// </summary>
        public const string CultureNameString = "cultureName";

        /// <summary>
        /// The timeout to use to send an email with a long attachment.
        /// </summary>
        public const string EmailWithAttachmentSendTimeout = "emailWithAttachmentSendTimeout";

        /// <summary>
        /// Time to sleep between reconnect attempts.
        /// </summary>
        public const string DBConnectSleep = "dbConnectSleep";
        
        /// <summary>
        /// Number of reconnect attempts to attempt before error.
        /// </summary>
        public const string DBConnectAttempts = "dbConnectAttempts";

        //---------------------------------------------------------------------------
        /// <summary>
        /// Value (TimeSpan.Ticks) of minimum time between CheckForNewPolicies with 
        /// full agent refresh.
        /// </summary>
        public const string MinPolicyRefreshIntervalTicks = "minPolicyRefreshIntervalTicks";

        //---------------------------------------------------------------------------
        /// <summary>
        /// On broadcast failure, indicated whether to restart with lower
        /// port number (same address), a search for available port numbers and
        /// IP (currently disabled).
        /// </summary>
        public const string RestartOnBroadcastFailureBool = "restartOnBroadcastFailure";

        //---------------------------------------------------------------------------
        /// <summary>
        /// Time to server should wait between start of broadcast until checking
        /// for Broadcast Response (allowing enough time for a broadcast response
        /// to arrive).
        /// </summary>
        public const string BroadcastRetryDelayInSecondsInt32 = "broadcastRetryDelayInSeconds";
        
        //---------------------------------------------------------------------------        
        /// <summary>
        /// The maxinum number of retries to broadcast send.
        /// </summary>
        public const string BroadcastMaxRetriesInt32 = "broadcastMaxRetries";

        /// <summary>
        /// The number of minutes that a cluster node must have not contacted the server in order
        /// for it to be considered inactive.
        /// </summary>
        public const string ClusterNodeInactiveMinutes = "clusterNodeInactiveMinutes";

        //---------------------------------------------------------------------------
        /// <summary>
        /// Regular expression pattern of machine names to be supported by client application.
        /// </summary>
        public const string SupportedHostNamesPattern = "supportedHostNamesPattern";

        //---------------------------------------------------------------------------
        /// <summary>
        /// ID of default policy.
        /// </summary>
        public const string DefaultPolicyID = "defaultPolicyId";

        // ------------------------------------------------------------------------
        // --- [Start] Policy publishing options. 
        //---------------------------------------------------------------------------
        /// <summary>
        /// Boolean indicating wether to create legacy policy versions or not.
        /// </summary>
        public const string PublishLegacyPoliciesBoolean = "publishLegacyPolicies";

        /// <summary>
        /// Boolean indicating wether to merge policy permissions with client policies or not.
        /// </summary>
        public const string PublishPolicyMergeEnabledBoolean = "publishPolicyMergeEnabled";
        
        /// <summary>
        /// Boolean indicating whether to publish the policies to the C&S server.
        /// </summary>
        public const string PublishPolicyServerBoolean = "publishPolicyServer";
        
        /// <summary>
        /// Boolean indicating whether to publish the policies to .reg files on Console machine.
        /// </summary>
        public const string PublishPolicyRegFilesBoolean = "publishPolicyRegFiles";
        
        /// <summary>
        /// The folder under which to create the .reg folder with the policy .reg
        /// files.
        /// </summary>
        public const string PublishPolicyRegFilesTargetFolderString = "publishPolicyRegFilesTargetFolder";
        
        /// <summary>
        /// Boolean indicating whether to run external .exe file after publishing policies to .reg files.
        /// </summary>
        public const string PublishPolicyRegFilesExeEnabledBoolean = "publishPolicyRegFilesExeEnabled";

        /// <summary>
        /// The path of the .exe this to run after publishing policies to .reg files.
        /// </summary>
        public const string PublishPolicyRegFilesExePathString = "publishPolicyRegFilesExePath";
        // --- [End] Policy publishing options. 

        //---------------------------------------------------------------------------
        /// <summary>
        /// ID of server's policy
        /// </summary>
        public const string ServerEventPolicy = "serverEventPolicy";

        //---------------------------------------------------------------------------
        /// <summary>
        /// EventActionManager
        /// </summary>
        public const string EventActionManager = "eventActionManager";
        
        //---------------------------------------------------------------------------
        /// <summary>
        /// location of the client install files
        /// </summary>
        public const string ClientInstallFilesFolderString = "clientInstallFilesFolder";

        /// <summary>
        /// Client password restrictions
        /// </summary>
        public const string PasswordRestrictions = "clientPasswordRestrictions";

        /// <summary>
        /// location of the secure gateway install files
        /// </summary>
        public const string GatewayInstallFilesFolderString = "gatewayInstallFilesFolder";

        /// <summary>
        /// location of the reverse proxy install files
        /// </summary>
        public const string ReverseProxyInstallFilesFolderString = "reverseProxyInstallFilesFolder";

        /// <summary>
        /// XML string of file shadowing config
        /// </summary>
        public const string FileShadowingConfigString = "fileShadowingConfigXml";

        /// <summary>
        /// A dictionary of each file repository id mapped to its most recent size returned from the db server
        /// </summary>
        public const string FileRepositorySizesDictionary = "fileRepositorySizes";

        /// <summary>
        /// A dictionary of each file repository id mapped to its a bool indicating whether is was reachable when last queried
        /// </summary>
        public const string FileRepositoryUnreachableDictionary = "fileRepositoryUnreachable";

        /// <summary>
        /// The datetime that FileRepositorySizes was last update
        /// </summary>
        public const string FileRepositorySizesLastUpdateDateTime = "fileRepositorySizesLastUpdate";
        
        /// <summary>
        /// Indicates whether to use a group as the single role in the system. Users 
        /// that are in this group (externally in the directory provider) will not be
        /// able to see their individual role.
        /// </summary>
        public const string UseSingleUserRoleBoolean = "useSingleUserRole";

        /// <summary>
        /// A group as the single role in the system. Users 
        /// that are in this group (externally in the directory provider) will not be
        /// able to see their individual role.
        /// </summary>
        public const string SingleUserRoleWindowsGroupString = "singleUserRoleWindowsGroup";
        
        /// <summary>
        /// UserRoleManager
        /// </summary>
        public const string UserRoleManager = "userRoleManager";

        /// <summary>
        /// Boolean indicating whether to compartmentalize the console users or not.
        /// </summary>
        public const string UseCompartmentalizationBoolean = "useCompartmentalizationBoolean";
        
        /// <summary>
        /// DomainPartitionsManager
        /// </summary>
        public const string DomainPartitionsManager = "domainPartitionsManager";

        /// <summary>
        /// Boolean indicating whether the server should use content inspection.
        /// </summary>        
        public const string ContentInspectionEnabledBoolean = "contentInspectionEnabled";

        /// <summary>
        /// Name of the vendor supplying the content inspection service.
        /// </summary>
        public const string ContentInspectionVendorNameString = "contentInspectionVendorName";

        /// <summary>
        /// Configuration of the vendor supplying the content inspection service.
        /// </summary>
        public const string ContentInspectionVendorConfigurationXmlString = "contentInspectionVendorConfigurationXml";
        
        /// <summary>
        /// The cookie to url translator assembly name.
        /// </summary>        
        public const string ContentInspectionCookieToUrlTranslatorString = "contentInspectionCookieToUrlTranslator";

        /// <summary>
        /// DataFingerPrints configuration
        /// </summary>
        public const string DataFingerPrintsConfigString = "dataFingerPrintsConfig";

        /// <summary>
        /// Channels configuration
        /// </summary>
        public const string ChannelsConfig = "channelsConfig";
        
        /// <summary>
        /// Configuration of all mail senders configured by this server
        /// </summary>
        public const string MailSendersXmlList = "mailSendersXmlList";

        /// <summary>
        /// ERAS integration configuration and state
        /// </summary>
        public const string ERASIntegration = "erasIntegration";

        #endregion Server Config Items

    }
}
