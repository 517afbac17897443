using System;
using System.IO;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;

using Caltavex.Utils;

namespace Caltavex.Protector.Admin.App.ManagementServer
{
	/// <summary>
	/// konstants
	/// </summary>
	public class ManagementServerConstants
	{
		//================================================================================
		// branding
		/// <summary>
		/// default license file name
		/// </summary>
		public const string DefaultLicenseFileName = "LicensingDefaultLicense.txt";

		/// <summary>
		/// license public key file name
		/// </summary>
		public const string LicensePublicKeyFileName = "LicensingPublicKey.txt";

		//================================================================================
		// configuration file top-level section names
		/// <summary>
		/// common
		/// </summary>
		public const string CommonConfigurationName = "common";
        /// <summary>
        /// eventSinkWebService
        /// </summary>
        public const string EventSinkWebServiceConfigurationName = "eventSinkWebService";
        /// <summary>
        /// otpWebService
        /// </summary>
        public const string OTPWebServerConfigurationName = "otpWebService";
        /// <summary>
		/// policyWebService
		/// </summary>
		public const string PolicyWebServiceConfigurationName = "policyWebService";
        /// <summary>
        /// authenticationWebService
        /// </summary>
        public const string AuthenticationWebServiceConfigurationName = "authenticationWebService";
        /// <summary>
        /// secretWebService
        /// </summary>
        public const string SecretWebServiceConfigurationName = "secretWebService";
        /// <summary>
        /// localService
        /// </summary>
        public const string LocalServiceConfigurationName = "localService";
        /// <summary>
        /// domainSynchronizer
        /// </summary>
        public const string DomainSynchronizerConfigurationName = "domainSynchronizer";
        /// <summary>
        /// domainService
        /// </summary>
        public const string DomainServiceConfigurationName = "domainService";
        /// <summary>
        /// managementServer
        /// </summary>		
        public const string ManagementServerConfigurationName = "managementServer";
        /// <summary>
        /// consoleUpdaterSite
        /// </summary>
        public const string ConsoleUpdaterSiteConfigurationName = "consoleUpdaterSite";
        /// <summary>
        /// consoleUpdaterManifestsGenerator
        /// </summary>
        public const string ConsoleUpdaterManifestsGeneratorConfigurationName = "consoleUpdaterManifestsGenerator";
        /// <summary>
        /// fileShadowing
        /// </summary>
        public const string FileShadowingConfigurationName = "fileShadowing";	
		/// <summary>
		/// eventSinkDataTunnel
		/// </summary>
		public const string EventSinkDataTunnelConfigurationName = "eventSinkDataTunnel";
        /// <summary>
        /// definitionsDispatcherDataTunnel
        /// </summary>
        public const string DefinitionsDispatcherDataTunnelConfigurationName = "definitionsDispatcherDataTunnel";
        /// <summary>
        /// MySql service sufix, used only for Delete Server procedure
        /// </summary>
        public const string MySqlServiceSuffix = " DB";
        //================================================================================
        // compile-time constants: file and directory locations
        /// <summary>
        /// BinDirectory
        /// </summary>
        public static readonly string BinDirectory;
        /// <summary>
		/// ExecDirectory
		/// </summary>
		public static string ExecDirectory
		{
			get
			{
				// This is computed again on every read and ignores ExternalBinPath. It always
				// points at the folder holding this assembly, even when BinDirectory has been
				// redirected by configuration. For the configurable base, use BinDirectory.
				return FileUtils.ExtractDirectoryPathFromFileUri(Assembly.GetExecutingAssembly().CodeBase);
			}
		}
		/// <summary>
		/// DatabaseDirectory
		/// </summary>
        public static string DatabaseDirectory
		{
			get
			{
                // Path.Combine does not normalize the "..". With BinDirectory "C:\App\bin" this
                // yields "C:\App\bin\..\database". That is a valid path, but a plain string
                // comparison with "C:\App\database" will not match.
                return Path.Combine(BinDirectory, "..\\database");
            }
		}

        /// <summary>
        /// DatabaseDataFolder
        /// </summary>
        public static readonly string DatabaseDataFolder;

        /// <summary>
        /// DatabaseBinFolder
        /// </summary>
        public static readonly string DatabaseBinFolder;
		/// <summary>
		/// TraceLogsDirectory
		/// </summary>
        public static string TraceLogsDirectory
		{
			get
			{
                return Path.Combine(BinDirectory, "..\\logs");
			}
		}
		/// <summary>
		/// TempDirectory
		/// </summary>
        public static string TempDirectory
		{
			get
			{
				return Path.Combine(BinDirectory, "..\\temp");
			}
		}
		/// <summary>
		/// BuiltinPoliciesDirectory
		/// </summary>
		public static string BuiltinPoliciesDirectory
		{
			get
			{
                // The built-in content folders all sit under TempDirectory. Anything that clears
                // the temp folder also removes the policies, queries, reports, definitions and
                // end-user messages placed there.
                return Path.Combine(BinDirectory, "..\\temp\\policies");
			}
		}

        /// <summary>
        /// BuiltinDlpPoliciesDirectory
        /// </summary>
        public static string BuiltinDlpPoliciesDirectory
        {
            get
            {
                return Path.Combine(BinDirectory, "..\\temp\\dlppolicies");
            }
        }
        
		/// <summary>
		/// BuiltinDefinitionsDirectory
		/// </summary>
		public static string BuiltinDefinitionsDirectory
		{
			get
			{
                return Path.Combine(BinDirectory, "..\\temp\\definitions");
			}
		}
		/// <summary>
		/// BuiltinDefItemsDirectory
		/// </summary>
		public static string BuiltinDefItemsDirectory
		{
			get
			{
                // This resolves to the same folder as BuiltinDefinitionsDirectory, so definitions
                // and definition items share one directory under temp. Files with the same name in
                // the two sets would overwrite each other.
                return Path.Combine(BinDirectory, "..\\temp\\definitions");
			}
		}
		/// <summary>
		/// BuiltinQueriesDirectory
		/// </summary>
		public static string BuiltinQueriesDirectory
		{
			get
			{
                return Path.Combine(BinDirectory, "..\\temp\\queries");
			}
		}
		/// <summary>
		/// BuiltinReportsDirectory
		/// </summary>
		public static string BuiltinReportsDirectory
		{
			get
			{
                return Path.Combine(BinDirectory, "..\\temp\\reports");
			}
		}
		/// <summary>
		/// BuiltinEndUserMessagesDirectory
		/// </summary>
		public static string BuiltinEndUserMessagesDirectory
		{
			get
			{
                return Path.Combine(BinDirectory, "..\\temp\\endusermessages");
			}
		}
		/// <summary>
		/// BackupDirectory
		/// </summary>
		public static string BackupDirectory
		{
			get
			{
                return Path.Combine(BinDirectory, "..\\Backup");
			}
		}
		/// <summary>
		/// ServerConfigurationFileName
		/// </summary>
		public static readonly string ServerConfigurationFileName;
		/// <summary>
		/// DatasourceConfigurationFileName
		/// </summary>
		public static readonly string DatasourceConfigurationFileName;
        /// <summary>
        /// ContentInspectionDirectory
        /// </summary>
        public static string ContentInspectionDirectory
        {
            get
            {
                return Path.Combine(BinDirectory, "..\\ContentInspection");
            }
        }
		/// <summary>
		/// ServerConfigurationFile
		/// </summary>
		public static string ServerConfigurationFile
		{
			get
			{
				// The inner Combine adds a trailing separator. With BinDirectory "C:\App\bin" the
				// result is "C:\App\bin\..\serverconfig.xml", the file one level above the bin
				// folder.
				return Path.Combine(Path.Combine(BinDirectory, "..\\"), ServerConfigurationFileName);
			}
		}
		/// <summary>
		/// DatasourceConfigurationFile
		/// </summary>
		public static string DatasourceConfigurationFile
		{
			get
			{
				return Path.Combine(Path.Combine(BinDirectory, "..\\"), DatasourceConfigurationFileName);
			}
		}
		/// <summary>
		/// KeepAliveTracerNameFormat
		/// </summary>
		public const string KeepAliveTracerNameFormat = "KeepAliveSponsor({0}{1})";
		/// <summary>
		/// ImmortalitySponsorTracerNameFormat
		/// </summary>
		public const string ImmortalitySponsorTracerNameFormat = "ImmortalitySponsor({0})";
		/// <summary>
		/// ClientConfigurationFileName
		/// </summary>
		public const string ClientConfigurationFileName = "ClientConfig.scc";
		/// <summary>
		/// DLPAgentPolicyDBFileName
		/// </summary>
		public const string DLPAgentPolicyDBFileName = "ClientConfig.scc";
		/// <summary>
		/// LegacyClientConfigurationFileName
		/// </summary>
		public const string LegacyClientConfigurationFileName = "LegacyClientConfig.scc";
		/// <summary>
		/// BuiltinPolicySettingsName
		/// </summary>
		public const string BuiltinPolicySettingsName = "Global Policy Settings";
		/// <summary>
		/// BuiltinDefaultProtectorAgentPolicyName
		/// </summary>
		public const string BuiltinDefaultProtectorAgentPolicyName = "Default Agent Policy";
		/// <summary>
		/// BuiltinDefaultProtectorPolicyName
		/// </summary>
		public const string BuiltinDefaultProtectorPolicyName = "Default Policy";
		/// <summary>
		/// DefaultAgentPolicy_2_0_Prefix
		/// </summary>
		public const string DefaultAgentPolicy_2_0_Prefix = "defaultagentpolicy_2_0";
		/// <summary>
		/// UpgradeAgentPolicyPrefix
		/// </summary>
		public const string UpgradeAgentPolicyPrefix = "upgradeagentpolicy";
		/// <summary>
		/// DefaultPolicyPrefix
		/// </summary>
		public const string DefaultPolicyPrefix = "defaultpolicy";
		/// <summary>
		/// DefaultAgentPolicy_2_0_FileName
		/// </summary>
		public const string DefaultAgentPolicy_2_0_FileName = "defaultagentpolicy_2_0.xml";
		/// <summary>
		/// UpgradeAgentPolicyFileName
		/// </summary>
		public const string UpgradeAgentPolicyFileName = "upgradeagentpolicy.xml";
		/// <summary>
		/// DefaultPolicyFileName
		/// </summary>
		public const string DefaultPolicyFileName = "defaultpolicy.xml";
		/// <summary>
		/// DefaultPolicyFile
		/// </summary>
		public static string DefaultPolicyFile
		{
			get
			{
				// The default policy, dbinfo and license files are looked for directly inside
				// BinDirectory, not in its parent. So with ExternalBinPath set, they must be
				// present in that external folder.
				return Path.Combine(BinDirectory, DefaultPolicyFileName);
			}
		}
		/// <summary>
		/// DBInfoFile
		/// </summary>
		public static string DBInfoFile
		{
			get
			{
				return Path.Combine(BinDirectory, "dbinfo.xml");
			}
		}
		/// <summary>
		/// DBInfoTestFile
		/// </summary>
		public static string DBInfoTestFile
		{
			get
			{
				// This is a separate file from DBInfoFile. Both are resolved against the same
				// BinDirectory.
				return Path.Combine(BinDirectory, "dbinfo4test.xml");
			}
		}
		/// <summary>
		/// ClientInstallDirectoryName
		/// </summary>
		public static readonly string ClientInstallDirectoryName;
		/// <summary>
		/// ClientInstallDirectory
		/// </summary>
        public static string ClientInstallDirectory
		{
			get
			{
				// The install folders resolve one level above BinDirectory, for example
				// "C:\App\bin\..\client". If BinDirectory is a drive root, the ".." cannot go any
				// higher and stays at the root.
				return Path.Combine(Path.Combine(BinDirectory, "..\\"), ClientInstallDirectoryName);
			}
		}
        /// <summary>
        /// GatewayInstallDirectory: the web gateway's install files, beside the client's
        /// </summary>
        public static string GatewayInstallDirectory
        {
            get
            {
                return Path.Combine(Path.Combine(BinDirectory, "..\\"), "gateway");
            }
        }
        /// <summary>
        /// ReverseProxyInstallDirectory: the reverse proxy's install files, beside the client's
        /// </summary>
        public static string ReverseProxyInstallDirectory
        {
            get
            {
                return Path.Combine(Path.Combine(BinDirectory, "..\\"), "reverseproxy");
            }
        }
        /// <summary>
        /// ConsoleInstallDirectoryName
        /// </summary>
        public static readonly string ConsoleInstallDirectoryName;
        /// <summary>
        /// ConsoleInstallDirectory
        /// </summary>
        public static string ConsoleInstallDirectory
        {
            get
            {
                return Path.Combine(Path.Combine(BinDirectory, "..\\"), ConsoleInstallDirectoryName);
            }
        }
        /// <summary>
        /// FileShadowDirectoryName
        /// </summary>
        public static readonly string FileShadowDirectoryName;
		/// <summary>
		/// DefaultLicenseFile
		/// </summary>
		public static string DefaultLicenseFile
		{
			get
			{
				return Path.Combine(BinDirectory, DefaultLicenseFileName);
			}
		}
		/// <summary>
		/// LicensePublicKeyFile
		/// </summary>
		public static string LicensePublicKeyFile
		{
			get
			{
				return Path.Combine(BinDirectory, LicensePublicKeyFileName);
			}
		}
        /// <summary>
        /// ConsoleUpdaterManifestsGeneratorPageName
        /// </summary>
        public static readonly string ConsoleUpdaterManifestsGeneratorPageName;
        /// <summary>
        /// ConsoleUpdaterManifestsFileName
        /// </summary>
        public static readonly string ConsoleUpdaterManifestsFileName;
        /// <summary>
        /// ConsoleUpdaterUserManualName
        /// </summary>
        public static readonly string ConsoleUpdaterUserManualName;
        /// <summary>
        /// ConsoleUpdaterUserHelpName
        /// </summary>
        public static readonly string ConsoleUpdaterUserHelpName;
        /// <summary>
        /// ConsoleUpdaterDirectoryName
        /// </summary>
        public static readonly string ConsoleUpdaterDirectoryName;
		/// <summary>
		/// ConsoleUpdaterDirectory
		/// </summary>
        public static string ConsoleUpdaterDirectory
		{
			get
			{
				return Path.Combine(Path.Combine(BinDirectory, "..\\"), ConsoleUpdaterDirectoryName);
			}
		}
		/// <summary>
		/// ConsoleMsiName
		/// </summary>
		public readonly static string ConsoleMsiName;
		/// <summary>
		/// ClientMsiName
		/// </summary>
		public readonly static string ClientMsiName;
        /// <summary>
        /// ClientExeName
        /// </summary>
        public readonly static string ClientExeName;
		/// <summary>
		/// MediaScannerExeName
		/// </summary>
		public readonly static string MediaScannerExeName;
		/// <summary>
		/// Built-in policies names
		/// </summary>
		public readonly static string[] BuiltinPoliciesNames;
		/// <summary>
		/// Built-in queries names
		/// </summary>
		public readonly static string[] BuiltinQueriesNames;
        /// <summary>
        /// sever configuration section names
        /// </summary>
        public abstract class ConfigItems
        {
            /// <summary>
            /// available cultures name
            /// </summary>
            public const string AvailableCulturesString = "availableCultures";
            /// <summary>
            /// resources dir
            /// </summary>
            public const string ResourcesDirectory = "resourcesDirectory";
            /// <summary>
            /// db connection pool min pool size
            /// </summary>
            public const string DBConnectionPoolMinSize = "dbConnectionPoolMinSize";
            /// <summary>
            /// db connection pool max pool size
            /// </summary>
            public const string DBConnectionPoolMaxSize = "dbConnectionPoolMaxSize";
            /// <summary>
            /// config update interval in seconds
            /// </summary>
            public const string ConfigUpdateIntervalInt32 = "configUpdateInterval";
            /// <summary>
            /// no config upadte interval in seconds - when client has no active connections
            /// </summary>
            public const string NoConfigUpdateIntervalInt32 = "noConfigUpdateInterval";
            /// <summary>
            /// regex aHostNamePattern user for supported hosts
            /// </summary>		
            public const string SupportedHostNamesPatternString = "supportedHostNamesPattern";
            /// <summary>
            /// IP address to publish instead of "127.0.0.1"
            /// </summary>		
            public const string AlternativeServerIPString = "alternativeServerIP";
            /// <summary>
            /// Database server install folder where data files are stored
            /// </summary>		
            public const string DatabaseInstallationPathString = "databaseInstallationPath";
            /// <summary>
            /// Defines the folder in the repository used for storing additional information
            /// of the stored files (slgs)
            /// </summary>
            public const string LocalSlgRepositoryPathString = "localSlgRepositoryPath";
            /// <summary>
            /// Minimal dtabase free dispace in MB
            /// </summary>
            public const string DBFreeDiskSpaceLimitMB = "dbFreeDiskSpaceLimitMB";
            /// <summary>
            /// Max execution time for eventExe action
            /// </summary>
            public const string EventExeActionTimeoutInt32 = "eventExeActionTimeout";
            /// <summary>
            /// Connection limit used for activation interval calculations
            /// </summary>
            public const string ConnectionsLimitInt32 = "connectionsLimit";
            /// <summary>
            /// Defines whether short or full machine host names should be used for Active Directory queries
            /// </summary>
            public const string UseShortHostNames = "useShortHostNames";
            /// <summary>
            /// Defines the LDAP search time limit in seconds.
            /// </summary>
            public const string LdapQueryTimeLimit = "LdapQueryTimeLimitInSeconds";
            /// <summary>
            /// Defines domain controller to be used for Directory operations
            /// </summary>
            public const string DomainControllerHostName = "domainControllerHostName";
            /// <summary>
            /// whether to ignore PS2 key loggers
            /// </summary>
            public const string IgnorePS2KeyLoggers = "ignorePS2KeyLoggers";
            /// <summary>
            /// Defines whether PublishExe should be executed when more than one
            /// event is deleted by console.
            /// </summary>
            public const string ExecutePublishExeOnDelete = "executePublishExeOnDelete";
            /// <summary>
            /// trace file prefix
            /// </summary>
            public const string TraceFilePrefix = "traceFilePrefix";
            /// <summary>
            /// max number of log files
            /// </summary>
            public const string TraceFileCount = "traceFileCount";
            /// <summary>
            /// max size of a single log file
            /// </summary>
            public const string TraceFileMaxSize = "traceFileMaxSize";
            /// <summary>
            /// trace level
            /// </summary>
            public const string TraceLevel = "traceLevel";
            /// <summary>
            /// synched trace level
            /// </summary>
            public const string SynchedTraceLevel = "synchedTraceLevel";
            /// <summary>
            /// event log log name
            /// </summary>
            public const string TraceEventLogLogName = "traceLogName";
            /// <summary>
            /// event log source name
            /// </summary>
            public const string TraceEventLogSourceName = "traceSourceName";
            /// <summary>
            /// remoting port
            /// </summary>
            public const string RemotingPortInt32 = "port";
            /// <summary>
            /// remoting callback port
            /// </summary>
            public const string RemotingCallbackPortInt32 = "callbackPort";
            /// <summary>
            /// keep alive timeout
            /// </summary>
            public const string KeepAliveTimeout = "keepAliveTimeout";
            /// <summary>
            /// keep alive renewal time
            /// </summary>
            public const string KeepAliveRenewal = "keepAliveRenewal";
            /// <summary>
            /// the IIS "virtual root" web site name to use for the various ASPX "HTTP services"
            /// </summary>
            public const string WebSiteName = "webSiteName";
            /// <summary>
            /// the IIS "virtual root" web site name to use for the various client ASPX "HTTP services"
            /// </summary>
            public const string ClientWebSiteName = "wsWebSiteName";
            /// <summary>
            /// IIS Web Application name used for the various administration ASPX "HTTP services" (see WebSiteName)
            /// </summary>
            public const string WebAppName = "webAppName";
            /// <summary>
            /// IIS Web Application name used for the various client ASPX "HTTP services" (see ClientWebSiteName)
            /// </summary>
            public const string WebServicesWebAppName = "wsWebAppName";
            /// <summary>
            /// publish exe registry timeout
            /// </summary>
            public const string RegistryPublishExeTimeoutInt32 = "RegistryPublishExeTimeout";
            /// <summary>
            /// time units
            /// </summary>
            public const string DepthResolutionTimeUnits = "depthResolution";
            /// <summary>
            /// low free space unit removal count
            /// </summary>
            public const string LowFreeSpaceUnitRemovalCountInt32 = "lowFreeSpaceUnitRemovalCount";
            /// <summary>
            /// MaxPathLengthInt32
            /// </summary>
            public const string MaxPathLengthInt32 = "maxPathLength";
            /// <summary>
            /// MaxReadBufferInBytesInt32
            /// </summary>
            public const string MaxReadBufferInBytesInt32 = "maxReadBufferInBytes";
            /// <summary>
            /// inactivity in minutes after which a cluster node is considered offline
            /// </summary>
            public const string ClusterNodeInactiveMinutes = "ClusterNodeInactiveMinutes";
            /// <summary>
            /// a configuration key name for a sociated report generators config items collection
            /// </summary>
            public const string ReportGenerators = "reportGenerators";
            /// <summary>
            /// DBConnectSleep
            /// </summary>
            public const string DBConnectSleep = "dbConnectSleep";
            /// <summary>
            /// DBConnectAttempts
            /// </summary>
            public const string DBConnectAttempts = "dbConnectAttempts";
            /// <summary>
            /// ExternalBinPath
            /// </summary>
            public const string ExternalBinPath = "ExternalBinPath";
            /// <summary>
            /// CompanyName
            /// </summary>
            public const string CompanyName = "CompanyName";
            /// <summary>
            /// CertRevocationMode
            /// </summary>
            public const string CertRevocationMode = "certRevocationMode";
			/// <summary>
			/// BitsConfiguration
			/// </summary>
			public const string BitsConfiguration = "BitsConfiguration";
        }
        /// <summary>
        /// configuration items from DB
        /// </summary>
        public static class DBConfigItems
        {
            /// <summary>
            /// client install publis files folder
            /// </summary>
            public const string ClientInstallFilesFolderString = "clientInstallFilesFolder";
            /// <summary>
            /// username and password restrictions
            /// </summary>
            public const string PasswordRestrictions = "clientPasswordRestrictions";
            /// <summary>
            /// cultureName
            /// </summary>
            public const string CultureNameString = "cultureName";
            /// <summary>
            /// "install time" item name
            /// </summary>
            public const string InstallDateTime = "installDateTime";
            /// <summary>
            /// management server version
            /// </summary>
            public const string ServerVersionString = "serverVersion";
            /// <summary>
            /// management server cluster id
            /// </summary>
            public const string ClusterIdentifier = "clusterIdentifier";
            /// <summary>
            /// Client proxy configuration
            /// </summary>
            public const string ClientProxyConfiguration = "ClientProxyConfiguration";
            /// <summary>
            /// Licensing public key - signed xml
            /// </summary>
            public const string LicensingPublicKeyString = "licensingPublicKey";
            /// <summary>
            /// Licensing license key - base64
            /// </summary>
            public const string LicensingLicenseKeyString64 = "licensingLicenseKey";
            /// <summary>
            /// Licensing signature algorithm
            /// </summary>
            public const string LicensingSignatureAlgorithm = "licensingSignatureAlgorithm";
            /// <summary>
            /// Licensing installation date/time
            /// </summary>
            public const string LicensingInstallationDateTime = "licensingInstallation";
            /// <summary>
            /// file shadow configuration xml
            /// </summary>
            public const string FileShadowingConfigXmlString = "fileShadowingConfigXml";
            /// <summary>
            /// MaxFileShadowSizeInMB
            /// </summary>
            public const string MaxFileShadowSizeInMB = "maxFileShadowSizeInMB";
            /// <summary>
            /// domain delegation username
            /// </summary>
            public const string DomainUserNameString = "domainUserName";
            /// <summary>
            /// domain delegation user's domain
            /// </summary>
            public const string DomainUserDomainString = "domainUserDomain";
            /// <summary>
            /// domain delegation user's password
            /// </summary>
            public const string DomainUserPasswordString = "domainUserPassword";
            /// <summary>
            /// DataBase password master hash
            /// </summary>
            public const string DBPasswordHashString = "cryptoPasswordHash";
            /// <summary>
            /// PublishPolicyMergeEnabled
            /// </summary>
            public const string PublishPolicyMergeEnabledBoolean = "publishPolicyMergeEnabled";
            /// <summary>
            /// PublishPolicyRegFiles
            /// </summary>
            public const string PublishPolicyRegFilesBoolean = "publishPolicyRegFiles";
            /// <summary>
            /// PublishPolicyRegFilesTargetFolder
            /// </summary>
            public const string PublishPolicyRegFilesTargetFolderString = "publishPolicyRegFilesTargetFolder";
            /// <summary>
            /// PublishPolicyRegFilesExeEnabled
            /// </summary>
            public const string PublishPolicyRegFilesExeEnabledBoolean = "publishPolicyRegFilesExeEnabled";
            /// <summary>
            /// PublishPolicyRegFilesExePath
            /// </summary>
            public const string PublishPolicyRegFilesExePathString = "publishPolicyRegFilesExePath";
            /// <summary>
            /// PublishPolicyGPOs
            /// </summary>
            public const string PublishPolicyGPOsBoolean = "publishPolicyGPOs";
            /// <summary>
            /// PublishLegacyPolicies
            /// </summary>
            public const string PublishLegacyPoliciesBoolean = "publishLegacyPolicies";
            /// <summary>
            /// PublishPolicyServer
            /// </summary>
            public const string PublishPolicyServerBoolean = "publishPolicyServer";
            /// <summary>
            /// useCustomDefaultPolicy
            /// </summary>
            public const string UseCustomDefaultPolicyBoolean = "useCustomDefaultPolicy";
            /// <summary>
            /// CustomDefaultPolicyName
            /// </summary>
            public const string CustomDefaultPolicyNameString = "customDefaultPolicyName";
            /// <summary>
            /// DefaultPolicyId
            /// </summary>
            public const string DefaultPolicyIdUInt64 = "defaultPolicyId";
            /// <summary>
            /// DefaultPolicyBody
            /// </summary>
            public const string DefaultPolicyBodyString = "defaultpolicy";
            /// <summary>
            /// agentPolicyChanged config item name
            /// </summary>
            public const string AgentPolicyChanged = "agentPolicyChanged";
			/// <summary>
			/// eventsRsaConfig config item name
			/// </summary>
			public const string EventsRsaConfigString = "eventsRsaConfig";
			/// <summary>
			/// PolicyRsaConfigString
			/// </summary>
			public const string PolicyRsaConfigString = "policyRsaConfig";
			/// <summary>
			/// PolicySymKey
			/// </summary>
			public const string PolicySymKeyString64 = "policySymKey";
			/// <summary>
			/// StorageSymKey256
			/// </summary>
			public const string StorageSymKey256String64 = "storageSymKey256";
			/// <summary>
			/// StorageInitVector256
			/// </summary>
			public const string StorageInitVector256String64 = "storageInitVector256";
			/// <summary>
			/// StorageSymKey
			/// </summary>
			public const string StorageSymKeyString64 = "storageSymKey";
			/// <summary>
			/// StorageInitVector
			/// </summary>
			public const string StorageInitVectorString64 = "storageInitVector";
			/// <summary>
			/// ForceFIPSCompliance
			/// </summary>
			public const string ForceFIPSCompliance = "forceFIPSCompliance";
			/// <summary>
			/// AuthenticationUserMasterKey
			/// </summary>
			public const string AuthenticationUserMasterKey = "AuthenticationUserMasterKey";
			/// <summary>
			/// AuthenticationMachineMasterKey
			/// </summary>
			public const string AuthenticationMachineMasterKey = "AuthenticationMachineMasterKey";
			/// <summary>
			/// AuthenticationSymKey
			/// </summary>
			public const string AuthenticationSymKey = "AuthenticationSymKey";
			/// <summary>
			/// UseLocalServiceForUserAuthentication
			/// </summary>
			public const string UseLocalServiceForUserAuthentication = "UseLocalServiceForUserAuthentication";
			/// <summary>
			/// UseLocalServiceForMachineAuthentication
			/// </summary>
			public const string UseLocalServiceForMachineAuthentication = "UseLocalServiceForMachineAuthentication";
			/// <summary>
			/// secretsExchangeSymKey
			/// </summary>
			public const string SecretsExchangeSymKey = "secretsExchangeSymKey";
			/// <summary>
			/// GlobalPolicyBodyString
			/// </summary>
			public const string GlobalPolicyBodyString = "globalPolicyBody";
			/// <summary>
			/// GlobalPolicyMetadataString
			/// </summary>
			public const string GlobalPolicyMetadataString = "globalPolicyMetadata";						
			/// <summary>
			/// ExportImportPlugInsString
			/// </summary>
			public const string ExportImportPlugInsString = "exportImportPlugIns";
			/// <summary>
			/// SkipDefRevisionValidationString
			/// </summary>
			public const string SkipDefRevisionValidationString = "skipDefRevisionValidation";						
			/// <summary>
			/// MinPolicyRefreshIntervalTicks
			/// </summary>
			public const string MinPolicyRefreshIntervalTicks = "minPolicyRefreshIntervalTicks";
			/// <summary>
			/// PolicyUpgradeRequiredBoolean
			/// </summary>
			public const string PolicyUpgradeRequiredBoolean = "policyUpgradeRequired";
			/// <summary>
			/// FeaturesAllowingMultipleConsoles
			/// </summary>
			public const string FeaturesAllowingMultipleConsoles = "FeaturesAllowingMultipleConsoles";
			/// <summary>
			/// ServerEventPolicyString
			/// </summary>
			public const string ServerEventPolicyString = "serverEventPolicy";
			/// <summary>
			/// EventActionManagerString
			/// </summary>
			public const string EventActionManagerString = "eventActionManager";
			/// <summary>
			/// UserNameTranslatorConfigurationString
			/// </summary>
			public const string UserNameTranslatorConfigurationString = "userNameTranslatorConfiguration";
            /// <summary>
            /// MachineNameTransformerConfigurationString
            /// </summary>
            public const string MachineNameTransformerConfigurationString = "machineNameTransformerConfiguration";
			/// <summary>
			/// SkipDirectoryProviderBoolean
			/// </summary>
			public const string SkipDirectoryProviderBoolean = "skipDirectoryProvider";
			/// <summary>
			/// UseSingleUserRoleBoolean
			/// </summary>
			public const string UseSingleUserRoleBoolean = "useSingleUserRole";
			/// <summary>
			/// SingleUserRoleWindowsGroupSidString
			/// </summary>
			public const string SingleUserRoleWindowsGroupSidString = "singleUserRoleWindowsGroupSid";
			/// <summary>
			/// UserRoleManagerXmlString
			/// </summary>
			public const string UserRoleManagerXmlString = "userRoleManagerXml";
			/// <summary>
			/// UseCompartmentalizationBoolean
			/// </summary>
			public const string UseCompartmentalizationBoolean = "useCompartmentalizationBoolean";
			/// <summary>
			/// DomainPartitionsManagerXml
			/// </summary>
			public const string DomainPartitionsManagerXml = "domainPartitionsManagerXml";
			/// <summary>
			/// DirectoryProviderXmlString
			/// </summary>
			public const string DirectoryProviderXmlString = "directoryProviderXml";
			/// <summary>
			/// DirectoryProviderConfig
			/// </summary>
			public const string DirectoryProviderConfig = "directoryProviderConfig";
            /// <summary>
            /// ContentInspectionEnabledBoolean
            /// </summary>
            public const string ContentInspectionEnabledBoolean = "contentInspectionEnabled";
            /// <summary>
            /// ContentInspectionVendorNameString
            /// </summary>
            public const string ContentInspectionVendorNameString = "contentInspectionVendorName";
            /// <summary>
            /// ContentInspectionVendorConfigurationXmlString
            /// </summary>
            public const string ContentInspectionVendorConfigurationXmlString = "contentInspectionVendorConfigurationXml";
            /// <summary>
            /// ContentInspectionCookieToUrlTranslatorString
            /// </summary>
            public const string ContentInspectionCookieToUrlTranslatorString = "contentInspectionCookieToUrlTranslator";
            /// <summary>
            /// ContentInspectionMaxTextSizeToInspectInKB
            /// </summary>
            public const string ContentInspectionMaxTextSizeToInspectInKBInt32 = "ContentInspectionMaxTextSizeToInspectInKB";
            /// <summary>
            /// contentInspectionClientSideIntegration
            /// </summary>
            public const string ContentInspectionClientSideIntegrationString = "contentInspectionClientSideIntegration";
            /// <summary>
            /// dataFingerPrintsConfigString
            /// </summary>
            public const string DataFingerPrintsConfigString = "dataFingerPrintsConfig";
			/// <summary>
			/// UnclassifiedDevicesSecurityAction
			/// </summary>
			public const string UnclassifiedDevicesSecurityActionString = "unclassifiedDevicesSecurityAction";
			/// <summary>
			/// ActivatedNumberOfMinutesAgo
			/// </summary>
			public const string ActivatedNumberOfMinutesAgoUint32 = "activatedNumberOfMinutesAgo";
			/// <summary>
			/// config name for a report generators collection
			/// </summary>
			public const string ReportGeneratorsString = "reportGenerators";
			/// <summary>
			/// MailSendersXmlList
			/// </summary>
			public const string MailSendersXmlList = "mailSendersXmlList";
            /// <summary>
            /// UseBITS
            /// </summary>
            public const string UseBITSBoolean = "UseBITS";
			/// <summary>
			/// DataTunnelLargeFilesThresholdBytes
			/// </summary>
			public const string DataTunnelLargeFilesThresholdBytesInt32 = "dataTunnelServerLargeDataThresholdBytes";
			/// <summary>
			/// DataTunnelSessionTimeoutMinutes
			/// </summary>
			public const string DataTunnelSessionTimeoutMinutesInt32 = "DataTunnelSessionTimeoutMinutes";
            /// <summary>
            /// ChannelsConfig
            /// </summary>
            public const string ChannelsConfig = "channelsConfig";
			/// <summary>
			/// AppControlConfig
			/// </summary>
			public const string AppControlConfigString = "AppControlConfig";
            /// <summary>
            /// AppControlConfig_3_4_3
            /// </summary>
            public const string AppControlConfigString_3_4_3 = "AppControlConfig_3_4_3";
            /// <summary>
			/// isInstalledForAllUsers
			/// </summary>
			public const string IsInstalledForAllUsers = "isInstalledForAllUsers";
            /// <summary>
            /// SecurityAgentScheduledTasks
            /// </summary>
            public const string SecurityAgentScheduledTasks = "SecurityAgentScheduledTasks";
            /// <summary>
            /// NonSpoolingNetworkPrinterSecurityAction
            /// </summary>
            public const string NonSpoolingNetworkPrinterSecurityActionString = "NonSpoolingNetworkPrinterSecurityAction";

			/// <summary>
			/// SecureDeviceProviderConfigString
			/// </summary>
			public const string SecureDeviceProviderConfigString = "secureDeviceProviderConfigString";
        }
        /// <summary>
        /// policy db configuration section items
        /// </summary>
        public abstract class PolicyDBConfigItems
        {
            /// <summary>
            /// "policies snapshot" enable?
            /// </summary>
            public const string PoliciesSnapshotInt32 = "policiesSnapshot";
        }
		/// <summary>
		/// authentication web service config keys
		/// </summary>
		public abstract class AuthenticationWSConfigKeys
		{
			/// <summary>
			/// CertificateRevocationFlag
			/// </summary>
			public const string CertificateRevocationFlag = "certRevocationFlag";
			/// <summary>
			/// CertificateRevocationMode
			/// </summary>
			public const string CertificateRevocationMode = "certRevocationMode";
			/// <summary>
			/// CertificateVerificationFlags
			/// </summary>
			public const string CertificateVerificationFlags = "certVerificationFlags";
		}
        /// <summary>
        /// event processing dictionary keys section names
        /// </summary>
        public abstract class EventProcessingConfigDictionaryKeys
        {
            /// <summary>
            /// tracer name
            /// </summary>
            public const string Tracer = "Tracer";
            /// <summary>
            /// user name translator name
            /// </summary>
            public const string UserNameTranslator = "UserNameTranslator";
            /// <summary>
            /// skip directory provider
            /// </summary>
            public const string SkipDirProvider = "SkipDirProvider";
            /// <summary>
            /// event writer data source
            /// </summary>
            public const string EventWriterDataSource = "EventWriterDataSource";
            /// <summary>
            /// event processor
            /// </summary>
            public const string EventProcessor = "EventProcessor";
            /// <summary>
            /// client manager
            /// </summary>
            public const string ClientManager = "ClientManager";
            /// <summary>
            /// secure device data source
            /// </summary>
            public const string SecureDeviceDataSource = "SecureDeviceDataSource";
            /// <summary>
            /// global actions
            /// </summary>
            public const string GlobalEventActions = "GlobalEventActions";
            /// <summary>
            /// specific actions
            /// </summary>
            public const string SpecificEventActions = "SpecificEventActions";
            /// <summary>
            /// event actions
            /// </summary>
            public const string EventActions = "EventActions";
            /// <summary>
            /// event localizer
            /// </summary>
            public const string EventLocalizer = "EventLocalizer";
            /// <summary>
            /// file shadow repository manager
            /// </summary>
            public const string FileRepositoryManager = "FileRepositoryManager";
            /// <summary>
            /// company name
            /// </summary>
            public const string CompanyName = "CompanyName";
            /// <summary>
            /// product name
            /// </summary>
            public const string ProductName = "ProductName";
            /// <summary>
            /// impersonator
            /// </summary>
            public const string Impersonator = "Impersonator";
            /// <summary>
            /// server event delegate
            /// </summary>
            public const string SubmitServerEventDelegate = "SubmitServerEventDelegate";
            /// <summary>
            /// event action delegate
            /// </summary>
            public const string GetClientEventActionDelegate = "GetClientEventActionDelegate";
            /// <summary>
            /// write file delegate
            /// </summary>
            public const string WriteFileDelegate = "WriteFileDelegate";
            /// <summary>
            /// database configuration
            /// </summary>
            public const string DBConfig = "DBConfig";
            /// <summary>
            /// local slg repository path
            /// </summary>
            public const string LocalSlgRepositoryPath = "LocalSlgRepositoryPath";
            /// <summary>
            /// db manager factory
            /// </summary>
            public const string DbManagerFactory = "DbManagerFactory";
            /// <summary>
            /// policy data source
            /// </summary>
            public const string PolicyDataSource = "PolicyDataSource";
			/// <summary>
			/// SecretManager
			/// </summary>
			public const string SecretManager = "SecretManager";
			/// <summary>
			/// event encryption configuration
			/// </summary>
			public const string EventsRsaConfigString = "EventsRsaConfigString";
			/// <summary>
			/// domain manager
			/// </summary>
			public const string DomainManager = "DomainManager";
        }
		/// <summary>
		/// Internal id processing dictionary keys section names
		/// </summary>
		public abstract class InternalIdProcessingConfigDictionaryKeys
		{
			/// <summary>
			/// tracer name
			/// </summary>
			public const string Tracer = "Tracer";
			/// <summary>
			/// UpdateIdProcessorName
			/// </summary>
			public const string UpdateIdProcessor = "UpdateIdProcessor";

			/// <summary>
			/// ReportDataSource
			/// </summary>
			public const string ReportDataSource = "ReportDataSource";
			/// <summary>
			/// PolicyDataSource
			/// </summary>
			public const string PolicyDataSource = "PolicyDataSource";
			/// <summary>
			/// DomainDataSource
			/// </summary>
			public const string DomainDataSource = "DomainDataSource";
			/// <summary>
			/// AuthenticationDataSource
			/// </summary>
			public const string AuthenticationDataSource = "AuthenticationDataSource";
			/// <summary>
			/// SecretsDataSource
			/// </summary>
			public const string SecretsDataSource = "SecretsDataSource";
		}
     /// <summary>
        /// config file paths
        /// </summary>
        public abstract class ServerConfigXml
        {
            /// <summary>
            /// local service tag name
            /// </summary>
            public const string TagLocalService = "localService";
            /// <summary>
            /// domain service tag name
            /// </summary>
            public const string TagDomainService = "domainService";
            /// <summary>
            /// event processors tag name
            /// </summary>
            public const string TagEventProcessors = "eventProcessors";
			/// <summary>
			/// InternalId Processors
			/// </summary>
			public const string TagInternalIdProcessors = "internalIdProcessors";
            /// <summary>
            /// scheduled task objects tag name
            /// </summary>
            public const string TagScheduledTasks = "scheduledTasks";
            /// <summary>
            /// configuration section
            /// </summary>
            public const string TagConfiguration = "configuration";
            /// <summary>
            /// attribute name
            /// </summary>
            public const string AtrName = "name";
        }
        /// <summary>
        /// database table and view names
        /// </summary>
		public abstract class DBTables
		{
			/// <summary>
			/// dataEvebts
			/// </summary>
			public const string DataEvents = "dataevents";
			/// <summary>
			/// deviceEvebts
			/// </summary>
			public const string DeviceEvents = "deviceevents";
			/// <summary>
			/// hdeEvebts
			/// </summary>
			public const string HDEEvents = "hdeevents";
			/// <summary>
			/// AdminEvents
			/// </summary>
			public const string AdminEvents = "adminevents";
			/// <summary>
			/// ServerEvents
			/// </summary>
			public const string ServerEvents = "serverevents";
			/// <summary>
			/// UserClassificationEvents
			/// </summary>
			public const string UserClassificationEvents = "userclassificationevents";
			/// <summary>
			/// dataEventsView
			/// </summary>
			public const string DataEventsView = "dataeventsview";
			/// <summary>
			/// deviceEvebtsView
			/// </summary>
			public const string DeviceEventsView = "deviceeventsview";
			/// <summary>
			/// hdeEvebtsView
			/// </summary>
			public const string HDEEventsView = "hdeeventsview";
			/// <summary>
			/// AdminEventsView
			/// </summary>
			public const string AdminEventsView = "admineventsview";
			/// <summary>
			/// ServerEventsView
			/// </summary>
			public const string ServerEventsView = "servereventsview";
			/// <summary>
			/// UserClassificationEventsView
			/// </summary>
			public const string UserClassificationEventsView = "userclassificationeventsview";
			/// <summary>
			/// RepositoryInfo
			/// </summary>
			public const string RepositoryInfo = "repositoryinfo";
			/// <summary>
			/// DBMaintenanceTasks
			/// </summary>
			public const string DBMaintenanceTasks = "dbmaintenancetasks";
			/// <summary>
			/// ServerConfiguration
			/// </summary>
			public const string ServerConfiguration = "serverconfig";
            /// <summary>
            /// DBAdministration
            /// </summary>
            public const string DBAdministration = "dbadmin";
			/// <summary>
			/// PolicyConfiguration
			/// </summary>
			public const string PolicyConfiguration = "policyconfig";
			/// <summary>
			/// ScheduledTasksStateConfiguration
			/// </summary>
			public const string ScheduledTasksStateConfiguration = "scheduledtasksstate";
			/// <summary>
			/// ScheduledReportsConfiguration
			/// </summary>
			public const string ScheduledReportsConfiguration = "scheduledreports";
			/// <summary>
			/// Policies
			/// </summary>
			public const string Policies = "policies";
			/// <summary>
			/// PolicyAssociation
			/// </summary>
			public const string PolicyAssociation = "policyassociations";
			/// <summary>
			/// Queries
			/// </summary>
			public const string Queries = "queries";
			/// <summary>
			/// p[olicy list
			/// </summary>
			public const string PublishedPolicies = "publishedpolicies";
			/// <summary>
			/// ServedHostsInfo
			/// </summary>
			public const string ServedHostsInfo = "servedhostsinfo";
			/// <summary>
			/// Containers
			/// </summary>
			public const string Containers = "containers";
			/// <summary>
			/// Groups
			/// </summary>
			public const string Groups = "groups";
			/// <summary>
			/// Computers
			/// </summary>
			public const string Computers = "computers";
			/// <summary>
			/// Users
			/// </summary>
			public const string Users = "users";
			/// <summary>
			/// Reports
			/// </summary>
			public const string Reports = "reports";
			/// <summary>
			/// PolicyDefinitions
			/// </summary>
			public const string PolicyDefinitions = "policydefinitions";
			/// <summary>
			/// definitionItems
			/// </summary>
			public const string DefinitionItems = "definitionitems";
			/// <summary>
			/// ExecutableInfo
			/// </summary>
			public const string ExecutableInfo = "executableinfo";
			/// <summary>
			/// ExecutableForApplication
			/// </summary>
			public const string ExecutableForApplication = "executableforapplication";
			/// <summary>
			/// DefinitionRelation
			/// </summary>
			public const string DefinitionRelations = "definitionrelations";
			/// <summary>
			/// ApplicationInfo
			/// </summary>
			public const string ApplicationInfo = "applicationinfo";
			/// <summary>
			/// ApplicationGroups
			/// </summary>
			public const string ApplicationGroups = "applicationgroups";
			/// <summary>
			/// Old 3.1 AD hosts table
			/// </summary>
			public const string Ver_3_1_Adhostsinfo = "adhostsinfo";
			/// <summary>
			/// old 3.1 AD users
			/// </summary>
			public const string Ver_3_1_Adusersinfo = "adusersinfo";
			/// <summary>
			/// old 3.1 served hosts
			/// </summary>
			public const string Ver_3_1_Servedhostsinfo = "servedhostsinfo";
			/// <summary>
			/// Secrets
			/// </summary>
			public const string Secrets = "secrets";
			/// <summary>
			/// FileEvents
			/// </summary>
			public const string FileEvents = "fileevents";
			/// <summary>
			/// ClientEvents
			/// </summary>
			public const string ClientEvents = "clientevents";
			/// <summary>
			/// FileEventsView
			/// </summary>
			public const string FileEventsView = "fileeventsview";
			/// <summary>
			/// ClientEventsView
			/// </summary>
			public const string ClientEventsView = "clienteventsview";
		}
		/// <summary>
		/// secret plugin configuration items
		/// </summary>
		public static class SecretPluginConfigItems
		{
			/// <summary>
			/// tracer
			/// </summary>
			public const string Tracer = "tracer";
			/// <summary>
			/// EventsRsaConfigString
			/// </summary>
			public const string EventsRsaConfigString = "eventsRsaConfig";
			/// <summary>
			/// size of secret manager signing mad encryption rsa pool
			/// </summary>
			public const string RsaPoolSizeInt32 = "rsaPoolSize";
		}
		/// <summary>
		/// Sink directories constants
		/// </summary>
		public static class RegistryFileSinkConsts
		{
			/// <summary>
			/// in-bin protector directory
			/// </summary>
			public const string ProtectorDirectoryName = "protector";
			/// <summary>
			/// in-bin encryptor directory
			/// </summary>
			public const string EncryptorDirectoryName = "encryptor";
			/// <summary>
			/// settings directory
			/// </summary>
			public const string SettingsDirectoryName = "settings";
			/// <summary>
			/// 2_1/2_0 protector directory - "base"
			/// </summary>
			public const string ProtectorAgentDirectoryName = "base";
		}
        //================================================================================
        // other
        /// <summary>
		/// consoles activated within-"last x minutes" (corresponds to freed-seat regeneration)
		/// </summary>
		public const string ActivatedNumberOfMinutesAgo = "activatedNumberOfMinutesAgo";
        /// <summary>
        /// the name of the "broadcast message" sent when at least one Client has been unregistered
        /// </summary>
        public const string BroadcastMessageClientsUnregistered = "registeredClientsFlushed";
        /// <summary>
        /// consoles activation interval
        /// </summary>
        public const string ConsolesActivationInterval = "consolesActivationInterval";
		/// <summary>
		/// definitions cache stale time span
		/// </summary>
		public const string DefinitionCacheStaleTimeSpan = "definitionCacheStaleTimeSpan";
        /// <summary>
        /// definition cache root path
        /// </summary>
        public const string DefinitionCacheRootPath = "definitionCacheRootPath";
		/// <summary>
		/// polling interval to update served hosts
		/// </summary>
		public const string PollingIntervalMinutes = "pollingIntervalMinutes";
		/// <summary>
		/// restartOnBroadcastFailure
		/// </summary>
		public const string RestartOnBroadcastFailure = "restartOnBroadcastFailure";
		/// <summary>
		/// BroadcastRetryDelayInSeconds
		/// </summary>
		public const string BroadcastRetryDelayInSeconds = "broadcastRetryDelayInSeconds";
		/// <summary>
		/// BroadcastMaxRetries
		/// </summary>
		public const string BroadcastMaxRetries = "broadcastMaxRetries";
        /// <summary>
        /// dataTunnelVirtualRoot
        /// </summary>
        public const string DataTunnelVirtualRoot = "dataTunnelVirtualRoot";

        /// <summary>
        /// tempFilesRepositoryPath
        /// </summary>
        public const string TempFilesRepositoryPath = "tempFilesRepositoryPath";
        /// <summary>
        /// largeFilesRepositoryPath
        /// </summary>
        public const string LargeFilesRepositoryPath = "largeFilesRepositoryPath";
        /// <summary>
        /// event processor types
        /// </summary>
        public const string ClientAlertActionDispatcherEventProcessorName = "Client Alert Action Dispatcher";
		/// <summary>
		/// ServerAlertActionDispatcherEventProcessorName
		/// </summary>
		public const string ServerAlertActionDispatcherEventProcessorName = "Server Alert Action Dispatcher";
		/// <summary>
		/// EventWriterEventProcessorName
		/// </summary>
		public const string EventWriterEventProcessorName = "Event Writer";
        /// <summary>
        /// EventDataProcessorEventProcessorName
        /// </summary>
        public const string EventDataProcessorEventProcessorName = "Event Data Processor";
        /// <summary>
        /// FileShadowWriterEventProcessorName
        /// </summary>
        public const string FileShadowWriterEventProcessorName = "File Shadow Writer";
		/// <summary>
		/// EventSequenceChecker Event Processor name
		/// </summary>
		public const string EventSequenceCheckerProcessorName = "Event Sequence Checker";
		/// <summary>
		/// SecretUpdaterProcessorName
		/// </summary>
		public const string SecretUpdater = "Secret Updater";
		/// <summary>
		/// DomainUpdaterProcessorName
		/// </summary>
		public const string DomainUpdater = "Domain Updater";
		/// <summary>
		/// DeviceUpdaterProcessorName
		/// </summary>
		public const string DeviceUpdater = "Device Updater";
        /// <summary>
        /// eventDelegationProcessor
        /// </summary>
        public const string EventDelegationProcessorName = "Event Delegation Processor";
        /// <summary>
        /// event delegation task name
        /// </summary>
        public const string EventDelegationScheduleTaskName = "Event Delegator";
		/// <summary>
		/// databaseMaintenanceScheduleTaskName task name
		/// </summary>
		public const string DatabaseMaintenanceScheduleTaskName = "DB Maintenance";
		/// <summary>
		/// events raw bytes cleanup task name
		/// </summary>
		public const string EventsRawBytesScheduleTaskName = "Events RawBytes Folder Cleanup";
		/// <summary>
		/// CacheMaintenanceTaskName
		/// </summary>
		public const string DefinitionsCacheMaintenanceTaskName = "Definitions Cache Maintenance";
        /// <summary>
        /// LogsBackuperTaskName
        /// </summary>
        public const string LogsBackuperTaskName = "LogsBackuper";
        /// <summary>
        /// ServerConfigurationBackuperTaskName
        /// </summary>
        public const string ServerConfigurationBackuperTaskName = "ServerConfigurationBackuper";
		/// <summary>
		/// ClusterNodesMaintenanceTaskName
		/// </summary>
		public const string ClusterNodesMaintenanceTaskName = "Cluster Nodes Maintenance";
		/// <summary>
		/// Cluster broadcast service
		/// </summary>
		public const string ClusterBroadcasterServiceTaskName = "Cluster Broadcaster Service";
		/// <summary>
		/// Cluster Broadcaster Cleaner
		/// </summary>
		public const string ClusterBroadcasterCleanerTaskName = "Cluster Broadcaster Cleaner";
        /// <summary>
        /// SynchronizerTaskName
        /// </summary>
        public const string DomainSynchronizerTaskName = "Domain Synchronizer";
		/// <summary>
		/// name of the observed-IP attribute in remoting packets
		/// </summary>
		public const string RemotingObservedIpKeyName = "observedIp";
		/// <summary>
		/// ObjectUri of the management server
		/// </summary>
		public const string ManagementServerObjectUri = "ManagementServer.rem";
		/// <summary>
		/// This is not referenced by any action address in this class. Every address below is built
		/// on _WebServiceNamespace_3_1 instead.
		/// </summary>
		private const string _WebServiceNamespace = "http://caltavex.com/";
		/// <summary>
		/// The action addresses below are constants made by concatenating strings. Changing this
		/// prefix changes every SOAP action that clients send and match on, so both sides must
		/// agree on it.
		/// </summary>
		private const string _WebServiceNamespace_3_1 = "http://tempuri.org/";
		/// <summary>
		/// name of logs submit web mehtod in web service invocation request URLs
		/// </summary>
		public const string EventSinkWebServiceSubmitLogsUri = _WebServiceNamespace_3_1 + "SubmitLogs";
		/// <summary>
		/// name of logs submit authenticated log web mehtod in web service invocation request URLs
		/// </summary>
		public const string EventSinkWebServiceSubmitLogsAuthenticatedUri = _WebServiceNamespace_3_1 + "SubmitLogsAuthenticated";
		/// <summary>
		/// name of alerts submit web mehtod in web service invocation request URLs
		/// </summary>
		public const string EventSinkWebServiceSubmitAlertsUri = _WebServiceNamespace_3_1 + "SubmitAlerts";
		/// <summary>
		/// name of alerts submit authenticated web mehtod in web service invocation request URLs
		/// </summary>
		public const string EventSinkWebServiceSubmitAlertsAuthenticatedUri = _WebServiceNamespace_3_1 + "SubmitAlertsAuthenticated";
        /// <summary>
        /// OTP init
        /// </summary>
        public const string InitOTPWebServiceInitOTPUri = _WebServiceNamespace_3_1 + "InitOTP";
        /// <summary>
        /// OTP init authenticated
        /// </summary>
        public const string InitOTPWebServiceInitOTPAuthenticatedUri = _WebServiceNamespace_3_1 + "InitOTPAuthenticated";
        /// <summary>
        /// name of GetMachinePolicy method in web service invocation request URLs
        /// </summary>
        public const string PolicyWebServiceGetMachinePolicyUri = _WebServiceNamespace_3_1 + "GetMachinePolicy";

		/// <summary>
		/// name of GetUserPolicy method in web service invocation request URLs
		/// </summary>
		public const string PolicyWebServiceGetUserPolicyUri = _WebServiceNamespace_3_1 + "GetUserPolicy";

		/// <summary>
		/// name of GetMachinePolicyAuthenticated method in web service invocation request URLs
		/// </summary>
		public const string PolicyWebServiceGetMachinePolicyAuthenticatedUrlString = _WebServiceNamespace_3_1 + "GetMachinePolicyAuthenticated";
		/// <summary>
		/// name of GetUserPolicyAuthenticated method in web service invocation request URLs
		/// </summary>
		public const string PolicyWebServiceGetUserPolicyAuthenticatedUrlString = _WebServiceNamespace_3_1 + "GetUserPolicyAuthenticated";
		/// <summary>
		/// name of the WebServerGlobalLocalization assembly
		/// </summary>
		public const string WebServerGlobalLocalizationAssemblyName = "Admin.App.WebServer.dll";
        /// <summary>
        /// default client Ssl port number
        /// </summary>
        public const int DefaultClientsSslPort = 443;
        /// <summary>
        /// default consoles ssl port number
        /// </summary>
        public const int DefaultConsolesSslPort = 4443;
        /// <summary>
        /// authentication web service RegisterMachine metod name
        /// </summary>
        public const string AuthenticationWebServiceRegisterMachineUri = _WebServiceNamespace_3_1 + "RegisterMachine";
        /// <summary>
        /// authentication web service RegisterUser metod name
        /// </summary>
        public const string AuthenticationWebServiceRegisterUserUri = _WebServiceNamespace_3_1 + "RegisterUser";
        /// <summary>
        /// authentication web service UpdateMachineID metod name
        /// </summary>
        public const string AuthenticationWebServiceUpdateMachineIDUri = _WebServiceNamespace_3_1 + "UpdateMachineID";
        /// <summary>
        /// secret web service insert server  metod name
        /// </summary>
        public const string SecretWebServiceInsertUserSecretUri = _WebServiceNamespace_3_1 + "InsertUserSecret";
        /// <summary>
        /// secret web service get server secrets metod name
        /// </summary>
        public const string SecretWebServiceGetUserSecretsUri = _WebServiceNamespace_3_1 + "GetUserSecrets";
		/// <summary>
		/// RemoveUserSecretsUri
		/// </summary>
		public const string SecretWebServiceRemoveUserSecretsUri = _WebServiceNamespace_3_1 + "RemoveUserSecrets";
		/// <summary>
		/// RemoveAllUserSecretsUri
		/// </summary>
		public const string SecretWebServiceRemoveAllUserSecretsUri = _WebServiceNamespace_3_1 + "RemoveAllUserSecrets";
        /// <summary>
        /// secret web service insert client metod name
        /// </summary>
        public const string SecretWebServiceInsertMachineSecretUri = _WebServiceNamespace_3_1 + "InsertMachineSecret";
        /// <summary>
        /// secret web service get client secrets metod name
        /// </summary>
        public const string SecretWebServiceGetMachineSecretsUri = _WebServiceNamespace_3_1 + "GetMachineSecrets";
		/// <summary>
		/// RemoveMachineSecretsUri
		/// </summary>
		public const string SecretWebServiceRemoveMachineSecretsUri = _WebServiceNamespace_3_1 + "RemoveMachineSecrets";
		/// <summary>
		/// RemoveAllMachineSecretsUri
		/// </summary>
		public const string SecretWebServiceRemoveAllMachineSecretsUri = _WebServiceNamespace_3_1 + "RemoveAllMachineSecrets";
		//================================================================================
		// branding
		/// <summary>
		/// DomainServiceName
		/// </summary>
		public const string DomainServiceName = "Caltavex.Protector.Admin.App.ManagementServer.DomainService";
		/// <summary>
		/// LocalServiceName
		/// </summary>
		public const string LocalServiceName = "Caltavex.Protector.Admin.App.ManagementServer.LocalService";
		/// <summary>
		/// ObjectUri used for publishing the local service publisher
		/// </summary>
		public const string LocalServicePublisherObjectUri = "LocalServicePublisher.rem";

		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessagePluginsManagerRefresh = "pluginsManagerRefresh";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageDBConfigUpdated = "dbConfigUpdated";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageDBAdminConfigUpdated = "dbAdminConfigUpdated";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessagePolicyConfigUpdated = "policyConfigUpdated";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageScheduledTasksStateConfigUpdated = "scheduledTasksStateConfigUpdated";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageScheduledReportsConfigUpdated = "scheduledReportsConfigUpdated";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageLocalServiceStarted = "localServiceStarted";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageDomainServiceStarted = "domainServiceStarted";
        /// <summary>
        /// the name of the "broadcast message" sent when the license changes (either valid or not)
        /// </summary>
        public const string BroadcastMessageLicenseChanged = "licenseChanged";
        /// <summary>
        /// the name of the "broadcast message" sent when at least one (seat) license has been freed
        /// </summary>
        public const string BroadcastMessageSeatLicenseFreed = "seatLicenseFreed";
        /// <summary>
        /// the name of the "broadcast message" sent when served clients have been flushed
        /// </summary>
        public const string BroadcastMessageClientsUnserved = "servedClientsFlushed";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageDomainSyncDone = "domainSyncDone";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessagePolicyChanged = "policyChanged";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessagePolicyDeleted = "policyDeleted";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessagePolicyCreated = "policyCreated";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageDefinitionContentsChanged = "definitionContentsChanged";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageGlobalPolicyChanged = "globalPolicyChanged";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageRestartServer = "restartServer";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageClusterNodesUpdated = "clusterNodesUpdated";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageRemovePrincipalAccessRight = "removePrincipalAccessRight";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageInvalidateSpecificPolicyEncoding = "invalidateSpecificPolicyEncoding";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageInvalidateAllPoliciesEncodings = "invalidateAllPoliciesEncodings";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageInvalidatePoliciesMetadata = "invalidatePoliciesMetadata";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageInvalidatePoliciesAssociations = "invalidatePoliciesAssociations";
        /// <summary>
        /// broadcast message name
        /// </summary>
        public const string BroadcastMessageInternalIdChanged = "internalIdChanged";
		/// <summary>
		/// broadcast message name
		/// </summary>
		public const string BroadcastMessageDefinitionCacheMaintenanceNeeded = "invalidateNonConsecutiveDeltas";

		//================================================================================
		// compile-time value static constructor
		/// <summary>
		/// static constructor
		/// </summary>
		static ManagementServerConstants()
		{
            // Init folders globals
            DatabaseDataFolder = "Data";
            // These names are assigned only here. Because they are static readonly rather than
            // const, other assemblies read them at run time, and a change takes effect without
            // recompiling the callers.
            DatabaseBinFolder = "Bin";
            ServerConfigurationFileName = "serverconfig.xml";
            DatasourceConfigurationFileName = "datasourceconfig.xml";
            ClientInstallDirectoryName = "client";
            ConsoleInstallDirectoryName = "console";
            FileShadowDirectoryName = "shadow";
            ConsoleUpdaterManifestsGeneratorPageName = "Manifests.aspx";
            ConsoleUpdaterManifestsFileName = "manifests.xml";
            ConsoleUpdaterUserManualName = "User Manual.pdf";
            ConsoleUpdaterUserHelpName = "User Help.chm";
            ConsoleUpdaterDirectoryName = "ConsoleUpdater";
            // The installer and executable names are plain file names with no folder. Callers
            // combine them with one of the install directories.
            ConsoleMsiName = "ManagementConsole.msi";
            ClientMsiName = "CaltavexProtectorClient.msi";
            ClientExeName = "CaltavexProtectorClient.exe";
            MediaScannerExeName = "MediaScanner.exe";
			// The order and spelling of these names matter to any code that compares them with
			// file names found on disk. Renaming an entry means renaming the matching built-in
			// policy file as well.
			BuiltinPoliciesNames = new string[]
			{
				"(Built-in policy) Allow All - No Logging.xml",
				"(Built-in policy) Allow All + Log.xml",
				"(Built-in policy) Block All - No Logging.xml",
				"(Built-in policy) Block All + Log.xml"
			};
			// Each entry is a file name, extension included. Adding a built-in query takes both a
			// new entry here and the file itself.
			BuiltinQueriesNames = new string[]
			{
				"(Built-in query) All Alerts.xml",
				"(Built-in query) All File Alerts.xml",
				"(Built-in query) Blocked Devices.xml",
				"(Built-in query) Blocked Read Files.xml",
				"(Built-in query) Blocked Storage Devices.xml",
				"(Built-in query) Blocked Written Files.xml",
				"(Built-in query) Internal Port Events.xml",
				"(Built-in query) Offline Events.xml",
				"(Built-in query) Sensitive Content Inspection Results.xml",
				"(Built-in query) Suspension Events.xml",
				"(Built-in query) Tampering Events.xml",
				"(Built-in query) WiFi Events.xml"
			};

			// see whether an additional (user-configurable)...
            string externalBinPathValueString = ConfigurationManager.AppSettings.Get(ConfigItems.ExternalBinPath);
			// An empty ExternalBinPath value is still taken as the base folder, because only a
			// missing key (a null from AppSettings) falls back to the assembly location. With an
			// empty base, every derived path below becomes relative to the process's current
			// directory, for example "..\logs" on its own.
			if (null != externalBinPathValueString)
			{
                // ...use it as a baseline for the use to determine other paths
				BinDirectory = externalBinPathValueString;
			}
			else
			{
                // ...otherwise use the program executable's location as the baseline for the use to determine other paths
                BinDirectory = FileUtils.ExtractDirectoryPathFromFileUri(Assembly.GetExecutingAssembly().CodeBase);
			}
		}
	}
}
