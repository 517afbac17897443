/*
 * Declares the installer's shared vocabulary: numbered error codes, installation modes, ini
 * section and key names, and target locations for extra files. Nothing here runs, and each value
 * is fixed by member order or by explicit assignment. InstallErrors, InstallationMode and
 * ExtraFilesPath each end with a second set of names, but only InstallationMode makes some of them
 * aliases of earlier members, so whether two names compare equal must be checked per enum.
 */
#region

using System;
using Caltavex.Utils.Crypto;

#endregion

namespace Caltavex
{
    /// <summary>
    /// Stored or compared by ordinal value, so new members belong at the end. Inserting a member in
    /// the middle shifts every later code.
    /// </summary>
    public enum InstallErrors
    {
        /// <summary>
        /// Implicitly 0, so this is also the value of an InstallErrors field that was never
        /// assigned; each later member counts up by one.
        /// </summary>
        ServiceNotRunning,
        DatabaseInitFailed,
        DatabaseDeletionFailed,
        DatabaseServiceFailed,
        DatabaseRootUserFailed,
        DatabaseSchemaFailed,
        DatabaseScriptFailed,
        DatabaseInternalError,
        DatabaseUpdateFailed,
        IniValidateFailed,
        IniDeletionFailed,
        CryptoUpdateFailed,
        SMCFileFailure,
        SKBFileFailure,
        BackupConfigFailure,
        RestoreBackupFailure,
        CryptoGenerationFailed,
        VirtualDirCreationFailed,
        AppPoolCreationFailed,
        SSLPortConfigurationFailed,
        CertificateUpdateFailed,
        ServerConfigUpdateFailed,
        ServiceInstallationFailed,
        ServiceCredentialsFailed,
        TempFileDeletionFailed,
        SettingReadAccessFailed,
        CopyExtraFileFailed,
        ReadDomainInfoFailed,
        DefaultBackupParams,
        RulesGroupsDefaultNames,
        SaveDBInfoError,
        CanceledByUser,
        /// <summary>
        /// Thirty-three members from ServiceNotRunning to here give this one the code 32, and the
        /// names below continue at 33.
        /// </summary>
        StartWebSiteFailed,
        // Names the setup steps (SetupMSteps) use.
        E_DLP_POLICY_DEPLOY_SCEME_MISTMATCH,
        E_AUTO_PUB_ADD_EVENT,
        /// <summary>
        /// Being last, this is 35, and appending after it keeps every earlier code intact.
        /// </summary>
        E_GENERIC_AUDIT_ERROR
    };

    /// <summary>
    /// Callers branch on these modes. IllegalVersion, NonUpgradableVersion and
    /// ServerConfigNotSupported describe states that cannot be upgraded rather than actions.
    /// </summary>
    public enum InstallationMode
    {
        /// <summary>
        /// Install is 0, the default for an unassigned mode, and New below has the same value.
        /// </summary>
        Install,
        MigrateFromFile,
        MigrateFromDB,
        UpgradeV3,
        Uninstall,
        IllegalVersion,
        NonUpgradableVersion,
        /// <summary>
        /// JoinToCluster is 7, while Cluster and its alias JoinCluster are 16, so a check for one
        /// misses the other.
        /// </summary>
        JoinToCluster,
        ServerConfigNotSupported,
        // Names the setup steps (SetupMSteps) use; a mode one step sets under one name and
        // another reads under another is one member under both names.
        Upgrade,
        /// <summary>
        /// Upgrade is 9 and this alias is 9 too, so ToString of that value may give either name;
        /// compare values, not names.
        /// </summary>
        UPGRADE = Upgrade,
        /// <summary>
        /// An unassigned member after an alias takes the alias value plus one, so UPGRADE_DB is 10.
        /// </summary>
        UPGRADE_DB,
        UpgradeOldCaltavexProduct,
        UpgradeOldVersionInternalDB,
        NotUpgradeable,
        /// <summary>
        /// NotUpgradeable (13), NonUpgradeable (14) and NonUpgradableVersion (6) are three distinct
        /// values.
        /// </summary>
        NonUpgradeable,
        Reinstall,
        Cluster,
        RestoreFromFile,
        RestoreFromInternalDB,
        RESTORE_FULL,
        RESTORE_COMPLETE,
        BackupRestore_RestoreOnOldDB,
        BackupRestore_RestoreOnNewDB,
        New = Install,
        JoinCluster = Cluster,
        /// <summary>
        /// RestoreDB is 21 and RestoreFile is 22, the values of the two BackupRestore members.
        /// </summary>
        RestoreDB = BackupRestore_RestoreOnOldDB,
        RestoreFile = BackupRestore_RestoreOnNewDB
    }

    /// <summary>
    /// Section and key names as they appear in install.ini. Reading is exact-key lookup in a
    /// dictionary, so casing must match the file.
    /// </summary>
    public static class IniConstants
    {
        public static class OldVersion
        {
            public const string USER_MANUAL_PATH = "userManual";
            public const string USER_HELP_PATH = "userHelp";
            public const string CLIENT_MSI = "clientMsi";
            public const string CLIENT_EXE = "clientExe";
        }

        public static class Sections
        {
            public const string DATABASE = "DataBase";
            public const string DOMAIN = "Domain";
            public const string IIS = "IIS";
            /// <summary>
            /// IIS and IIS_UPGRADE are separate sections, so a key read from one is not found in
            /// the other.
            /// </summary>
            public const string IIS_UPGRADE = "IIS_UPGRADE";
            public const string IMPORT = "Import";
            public const string LOCALIZATION = "Localization";
            public const string BACKUP = "Backup";
            public const string MODE = "Mode";
            public const string EXTRA_FILES = "ExtraFiles";
            public const string HELP = "Help";
        };

        public static class Values
        {
            public const string PREFIX = "prefix";
            public const string DB_INFO = "dbInfo";
            public const string DELETE_EXIST_DB = "deleteExistDB";

            public const string USER = "user";
            /// <summary>
            /// This key "domain" and the section name "Domain" differ only in case, and exact
            /// lookup treats them as different strings.
            /// </summary>
            public const string DOMAIN = "domain";
            public const string WEB_SITE_NAME = "webSiteName";
            public const string WEB_SITE_SSL_PORT = "webSiteSslPort";
            public const string CONSOLE_WEB_SITE_SSL_PORT = "consoleWebSiteSslPort";
            public const string VD_CONSOLE_NAME = "vdConsoleName";
            public const string VD_CLIENT_NAME = "vdClientName";
            public const string APP_POOL_NAME = "applicationPoolName";
            public const string APP_POOL_NAME_WS = "applicationPoolNameWS";
            public const string USE_IP = "useIp";

            /// <summary>
            /// Each OLD_ key is a separate entry from its counterpart above, for example
            /// oldWebSiteName beside webSiteName.
            /// </summary>
            public const string OLD_WEB_SITE_NAME = "oldWebSiteName";
            public const string OLD_VD_CONSOLE_NAME = "oldVDConsoleName";
            public const string OLD_VD_CLIENT_NAME = "oldVDClientName";
            public const string OLD_APP_POOL_NAME = "oldApplicationPoolName";
            public const string OLD_APP_POOL_NAME_WS = "oldApplicationPoolNameWS";

            public const string SCHEDULED_BACKUP_CONFIG = "scheduledBackupConfig";

        	public const string FILE_PATH = "filePath";

			public const string DB_FILE_PATH = "dbFilePath";
            public const string DEFAULT_LOCAL = "defaultLocal";
            public const string DICTIONARY = "dictionary";
            public const string BRANDING = "branding";

            public const string INSTALL_MODE = "installMode";
            public const string UPGRADE_VERSION = "upgradeVersion";

            public const string CONSOLE_UPDATER_PATH = "consoleUpdaterPath";
            public const string CONSOLE_PATH = "consolePath";
            public const string INSTALLATION_PATH = "installationPath";
            public const string CLIENT_PATH = "clientPath";
            public const string BIN_PATH = "binPath";
            public const string BUILTIN_POLICY_PATH = "builtinPolicyPath";
            public const string BUILTIN_DLP_POLICY_PATH = "builtinDlpPolicyPath";
            public const string BUILTIN_QUERY_PATH = "builtinQueryPath";
            public const string TOOLS_PATH = "toolsPath";
            public const string REPORTS_PATH = "reportsPath";
            public const string DEFINITIONS_PATH = "definitionsPath";

            public const string HELP_FILE = "helpFile";

        }

    }

    /// <summary>
    /// Target locations for extra files. The entries listed in an ini value are separated by
    /// InstallationConstants.ExtraFileSeparator.
    /// </summary>
    public enum ExtraFilesPath
    {
        ConsoleUpdater,
        Console,
        InstallDir,
        Client,
        Bin,
        BuiltinDlpPolicies,
        BuiltinQueries,
        Tools,
        Reports,
        Definitions,
        // Names the setup steps (SetupMSteps) use.
        CONSOLE_UPDATER_PATH,
        /// <summary>
        /// These upper-case names are new members, not aliases: CONSOLE_UPDATER_PATH is 10 and this
        /// one is 11, while Console is 1, so the two groups never compare equal.
        /// </summary>
        CONSOLE_PATH,
        INSTALLATION_PATH,
        CLIENT_PATH,
        BIN_PATH,
        BUILT_IN_DLP_POLICY_PATH,
        BUILT_IN_QUERY_PATH,
        TOOLS_PATH,
        REPORTS_PATH,
        DEFINITIION_PATH,
        /// <summary>
        /// Licensing is 20 and has no counterpart in the first group.
        /// </summary>
        Licensing
    }
}
