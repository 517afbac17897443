/*
 * Provides static helpers for the agent controller: settings stored under HKLM, folder paths under
 * the application data folder, tracers built from app settings, policy summaries as XML, and
 * first-run setup. A static constructor builds the registry key paths and the data folder once,
 * and every registry and path helper reads those cached fields. First-run setup follows a fixed
 * order. It first installs and encrypts the initial policy database from a single SCC file when no
 * current database of the supported version exists. Then, only when the policy crypto service has
 * no keys, it creates fresh policy keys and moves the event, policy and metadata keys into the
 * security layer.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Win32;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.Policy.Publishing;
using Caltavex.Backend.Agent.Controller.SecurityLayer;
using Caltavex.Common;
using Caltavex.Common.Agent;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.DB;
using Caltavex.Utils.DB.SQLite;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using ErrorsAlias = Caltavex.Utils.Exceptions.Errors;
using Caltavex.Common.Events;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
    public static partial class AgentUtils
    {
        public const string ALL_DATA_CLASSIFICATION_NAME = "All Data";
        public const int ALL_DATA_CLASSIFICATION_ID = 0;

        private const string LOGS_FOLDER_NAME = "Logs";
        private const string CLIENT_FOLDER_NAME = "info";
        private const string QUARANTINE_FOLDER_NAME = "Caltavex Quarantine";
        private const string DATA_PROTECTION_AGENT_FOLDER_NAME = "Data Protection Agent";
        private const string POLICIES_FOLDER_NAME = "Policies";
        private const string SDPAGENT_REG_NAME = "DebugSDPAgent";
        private const string RESOLVE_APPS_REG_NAME = "ResolveNewApplications";
        private const string CURRENT_FILE_SCANNED_NAME = "DiscoveryCurrentFileScanned";
        private const string DISCOVERER_ACTIVE_NAME = "DA";
        private const string DUPLICATE_MESSAGE_LIFE_DURATION_REG_NAME = "DuplicateMessageLifeDuration";
        private const string DB_PASSWORD_REG_NAME = "dbKey";
        private const string PROTECTOR_REG_KEY = "Protector";
        private const string INPUT_REG_KEY = "Input";
        private const string DUMP_POLICY_REG_NAME = "DumpPolicy";

        private const int DBPasswordLength = 24;
        private const int DEFAULT_DUPLICATE_MESSAGE_LIFE_DURATION = 30;

        /// <summary>
        /// Registry key path under HKLM for the agent's own settings, built once in the static
        /// constructor; the flag readers, the discovery state and the DB password helpers all use
        /// it.
        /// </summary>
        private static readonly string dataProtectionAgentRegKey_;
        /// <summary>
        /// Cached application data folder; every folder helper below combines its subfolder name
        /// with this value.
        /// </summary>
        private static readonly string appDataPath_;
        /// <summary>
        /// Separate key path under the company's Protector\Input key, read only by
        /// IsOutputPolicies.
        /// </summary>
        private static readonly string protectorInputRegKey_;

        #region ctor

        /// <summary>
        /// Runs once before the class is first used; each key path is SOFTWARE, then the branded
        /// company name, then the agent key or Protector\Input, joined by Path.Combine and passed
        /// through AdaptPath. If any lookup here throws, the type fails to initialize and every
        /// later call throws TypeInitializationException.
        /// </summary>
        static AgentUtils()
        {
            dataProtectionAgentRegKey_ = AgentEnvironmentUtils.AdaptPath(Path.Combine("SOFTWARE",
                                    Path.Combine(BrandingUtils.GetText("COMPANY_NAME"),
                                                ClientConstants.DataProtectionAgentKey)));

            appDataPath_ = AgentEnvironmentUtils.AdaptPath(BrandingUtils.GetApplicationDataFolder());

            protectorInputRegKey_ = AgentEnvironmentUtils.AdaptPath(Path.Combine("SOFTWARE",
                                                                                  Path.Combine(BrandingUtils.GetText("COMPANY_NAME"),
                                                                                    Path.Combine(PROTECTOR_REG_KEY, INPUT_REG_KEY))));
        }


        #endregion

        #region public methods
        /// <summary>
        /// Converts 4-digit revision number to Major.Minor and Build (x.xx and AA.BB.YYWW) CS238-928
        /// </summary>
        public static void GetAgentBuildInfo(out string majorMinor, out string build)
        {
            // ParseVersion fills both out values from this fixed four-part version string, so
            // every call returns the same pair.
            AssemblyVersions.ParseVersion("3.4.6514.17616", out majorMinor, out build);
        }

        /// <summary>
        /// Determines which type of agent this instance of the Controller is (OS + DP/EP)
        /// </summary>
        /// <returns>The AgentTypes of this instance of the Controller</returns>
        public static AgentTypes GetAgentType()
        {
            // Any exception from the OS family lookup is swallowed and reported as
            // AgentType_Unknown, so this method never throws to its caller.
            try
            {
                switch (EnvironmentUtils.GetOSFamily())
                {
                    case OSFamilies.OSFamily_Windows:
                        return AgentTypes.AgentType_WindowsEx;
                    case OSFamilies.OSFamily_Linux:
                        return AgentTypes.AgentType_LinuxEx;
                    default:
                        // Shouldn't reach means new OS :)
                        return AgentTypes.AgentType_Unknown;
                }
            }
            catch
            {
                return AgentTypes.AgentType_Unknown;
            }
        }

        // 1. repository can't be null all the time
        // 2. the calling function don't have to pass false (that's implicit)
        public static string GetMachinePoliciesString(IReadOnlyPolicyDataSource repository)
        {
            // Passing true skips the user lookup, so only Internal-storage policies are listed and
            // every entry is tagged Machine.
            return GetPoliciesString_(repository, true);
        }

        // 1. repository can't be null all the time
        // 2. the calling function don't have to pass false (that's implicit)
        public static string GetEffectivePoliciesString(IReadOnlyPolicyDataSource repository)
        {
            // Passing false makes each feature try Permanent-storage policies first as User
            // entries, falling back to Internal-storage ones as Machine entries.
            return GetPoliciesString_(repository, false);
        }

        /// <summary>
        /// Same config checks and settings as CreateTracer(name), but the tracer comes from
        /// GetAsyncFileExTracer rather than the rolling file tracer and always writes into the Logs
        /// folder.
        /// </summary>
        public static Tracer CreateTracerEx(string tracerName)
        {
            // All five ConfigKeys names must exist in appSettings before any is parsed; the first
            // missing one throws with its name in the message.
            foreach (string key in Enum.GetNames(typeof(ConfigKeys)))
            {
                if (ConfigurationManager.AppSettings[key] == null)
                {
                    throw new Exception(string.Format("Apllication configuration parameter {0} is missing", key));
                }
            }

            string traceFilePrefix = ConfigurationManager.AppSettings[ConfigKeys.TraceFilePrefix.ToString()];
            // Convert.ToInt32 throws FormatException on non-numeric text; the Enum.Parse calls
            // below ignore case and throw ArgumentException for a level name TraceLevels does not
            // define.
            int traceFileCount = Convert.ToInt32(ConfigurationManager.AppSettings[ConfigKeys.TraceFileCount.ToString()]);
            int traceFileMaxSize = Convert.ToInt32(ConfigurationManager.AppSettings[ConfigKeys.TraceFileMaxSize.ToString()]);
            TraceLevels traceLevel = (TraceLevels)Enum.Parse(typeof(TraceLevels), ConfigurationManager.AppSettings[ConfigKeys.TraceLevel.ToString()], true);
            TraceLevels syncLevel = (TraceLevels)Enum.Parse(typeof(TraceLevels), ConfigurationManager.AppSettings[ConfigKeys.SynchedTraceLevel.ToString()], true);

            string path = GetLogsFolderPath();
            // syncLevel goes to the factory, while traceLevel is set on the tracer afterwards as
            // its minimum output level.
            Tracer tracer = TracerFactory.GetAsyncFileExTracer(tracerName,
                                           path,
                                           traceFilePrefix,
                                           traceFileCount,
                                           traceFileMaxSize,
                                           syncLevel);

            tracer.TraceLevel = traceLevel;
            return tracer;
        }

        /// <summary>
        /// Creates a tracer with default parameters from the Controller config file and logs into the application data Logs folder
        /// </summary>
        /// <param name="tracerName">The name of the tracer</param>
        /// <returns>A default tracer</returns>
        public static Tracer CreateTracer(string tracerName)
        {
            // Routes the no-folder overload into the Logs folder under the application data
            // folder.
            string traceDir = GetLogsFolderPath();

            return CreateTracer(tracerName, traceDir);
        }

        /// <summary>
        /// Creates a tracer with default parameters from the Controller config file
        /// </summary>
        /// <param name="tracerName">The name of the tracer</param>
        /// <param name="traceDir">The folder to store the trace files in</param>
        /// <returns>A default tracer</returns>
        public static Tracer CreateTracer(string tracerName, string traceDir)
        {
            // Repeats the presence check so this overload also fails early on a missing setting,
            // even when a custom folder is given.
            foreach (string key in Enum.GetNames(typeof(ConfigKeys)))
            {
                if (ConfigurationManager.AppSettings[key] == null)
                {
                    throw new Exception(string.Format("Apllication configuration parameter {0} is missing", key));
                }
            }

            string traceFilePrefix = ConfigurationManager.AppSettings[ConfigKeys.TraceFilePrefix.ToString()];
            int traceFileCount = Convert.ToInt32(ConfigurationManager.AppSettings[ConfigKeys.TraceFileCount.ToString()]);
            int traceFileMaxSize = Convert.ToInt32(ConfigurationManager.AppSettings[ConfigKeys.TraceFileMaxSize.ToString()]);
            TraceLevels traceLevel = (TraceLevels)Enum.Parse(typeof(TraceLevels), ConfigurationManager.AppSettings[ConfigKeys.TraceLevel.ToString()], true);
            TraceLevels syncLevel = (TraceLevels)Enum.Parse(typeof(TraceLevels), ConfigurationManager.AppSettings[ConfigKeys.SynchedTraceLevel.ToString()], true);

            // Passes the parsed settings to the fully explicit overload, which does the actual
            // construction.
            return CreateTracer(tracerName, traceFilePrefix, traceFileCount, traceFileMaxSize, traceLevel, syncLevel, traceDir);
        }

        /// <summary>
        /// Creates a tracer.
        /// </summary>
        /// <param name="tracerName">The name of the tracer</param>
        /// <param name="fileNamePrefix">Trace file name prefix</param>
        /// <param name="traceFileCount">Number of trace files to create</param>
        /// <param name="traceFileMaxSize">The maximum size of a trace file in KB</param>
        /// <param name="traceLevel">The minimum level to output to a trace file</param>
        /// <param name="syncLevel">The minimum level that if reached, will sync the trace with the file</param>
        /// <param name="traceDir">The folder to store the trace files in</param>
        /// <returns>A new Tracer object</returns>
        public static Tracer CreateTracer(string tracerName, string fileNamePrefix, int traceFileCount, int traceFileMaxSize, TraceLevels traceLevel, TraceLevels syncLevel, string traceDir)
        {
            // syncLevel is fixed at construction, whereas the output level is applied through the
            // property afterwards.
            Tracer tracer = TracerFactory.GetAsyncRollingFileTracer(tracerName, traceDir, fileNamePrefix, traceFileCount, traceFileMaxSize, syncLevel);
            tracer.TraceLevel = traceLevel;

            return tracer;
        }

        /// <summary>
        /// %%APPLICATIONDATAFOLDER%%\Logs
        /// </summary>
        public static string GetLogsFolderPath()
        {
            // For example, a data folder of C:\Data gives C:\Data\Logs; the folder is only named
            // here, not created.
            return Path.Combine(GetApplicationDataFolder(), LOGS_FOLDER_NAME);
        }

        /// <summary>
        /// %%APPLICATIONDATAFOLDER%%\info
        /// </summary>
        public static string GetFileBasedClientPath()
        {
            return Path.Combine(GetApplicationDataFolder(), CLIENT_FOLDER_NAME);
        }

        /// <summary>
        /// %%APPLICATIONDATAFOLDER%%\Caltavex Quarantine
        /// </summary>
        public static string GetQuarantinePath()
        {
            return Path.Combine(GetApplicationDataFolder(), QUARANTINE_FOLDER_NAME);
        }

        /// <summary>
        /// %%APPLICATIONDATAFOLDER%%\Data Protection Agent
        /// </summary>
        public static string GetDataProtectionAgentFolder()
        {
            return Path.Combine(GetApplicationDataFolder(), DATA_PROTECTION_AGENT_FOLDER_NAME);
        }

        /// <summary>
        /// %%APPLICATIONDATAFOLDER%%\Policies
        /// </summary>
        public static string GetPoliciesFolder()
        {
            return Path.Combine(GetApplicationDataFolder(),POLICIES_FOLDER_NAME);
        }

        /// <summary>
        /// Called for first-run setup; each step logs before it runs, and an exception from any
        /// step stops the remaining ones.
        /// </summary>
        public static void DoFirstRunInitialization(Tracer tracer)
        {
            // SCC processing runs before the key check, so the initial policy database is
            // installed even when keys already exist.
            ProcessInitialSCC_(tracer);

            SecuredPolicyCryptoService polCryptoService = new SecuredPolicyCryptoService(tracer.Clone("SecuredPolicyCryptoService"));
            // Existing keys mean setup already completed, so no key is regenerated or overwritten.
            if (polCryptoService.HasKeys)
            {
                // Keys exist, we shouldn't do anything
                tracer.Info("Keys already exist, skipping initialization");
                return;
            }
            else
            {
                tracer.Info("Keys are not found, initializing");
            }

            // Create random keys
            string rsaPrivateString;
            string symmetricKey;
            // Creates a new symmetric key and RSA key pair and stores both in the policy crypto
            // service.
            RandomSecrets_(tracer, out rsaPrivateString, out symmetricKey);

            ModulesInitializer initializer = new ModulesInitializer(tracer);

            tracer.Info("Running _SetEventsKeyInStorage");
            // Moves the events public key from the data source into the security layer.
            SetEventsKeyInStorage_(initializer, tracer);

            tracer.Info("Running _SetPolicyKeyInStorage");
            // Moves the policy server symmetric key the same way; a missing value aborts setup
            // here.
            SetPolicyKeyInStorage_(initializer, tracer);

            tracer.Info("Running _GenerateFileRepositoryMetadataEncryptionKey");
            // Last step: creates the file repository metadata key directly in the security layer.
            GenerateFileRepositoryMetadataEncryptionKey_();
        }

        /// <summary>
        ///  //used by the the running controller
        /// </summary>
        /// <returns></returns>
        public static bool IsDebugSDPAgentSet()
        {
            // A missing key or value reads as null and Convert.ToInt32(null) gives 0, so the flag
            // is off; only exactly 1 turns it on, so a stored 2 counts as off.
            return 1 == Convert.ToInt32(GetRegValue_(dataProtectionAgentRegKey_, SDPAGENT_REG_NAME));
        }

        /// <summary>
        ///  //used by the the running controller
        /// </summary>
        public static bool IsResolveNewApplicationsSet()
        {
            // Same rule as IsDebugSDPAgentSet: only a stored 1 returns true, and a missing value
            // returns false.
            return 1 == Convert.ToInt32(GetRegValue_(dataProtectionAgentRegKey_, RESOLVE_APPS_REG_NAME));
        }

        /// <summary>
        /// Whether the policies should be dumped
        /// </summary>
        public static bool IsOutputPolicies()
        {
            // Unlike the flags above, any non-zero value turns this on, so a stored 2 returns
            // true; a missing key or value reads as 0 and returns false.
            return 0 != Convert.ToInt32(GetRegValue_(protectorInputRegKey_, DUMP_POLICY_REG_NAME));
        }

        /// <summary>
        ///  //used by the the running controller
        /// </summary>
        public static uint GetDuplicateMessageLifeDuration()
        {
            // The default of 30 is returned when the key or value is absent; a stored DWORD that
            // reads back as a negative int makes Convert.ToUInt32 throw OverflowException.
            return Convert.ToUInt32(
                GetRegValue_(
                    dataProtectionAgentRegKey_, DUPLICATE_MESSAGE_LIFE_DURATION_REG_NAME,
                    (object)DEFAULT_DUPLICATE_MESSAGE_LIFE_DURATION
                    )
                );
        }

        public static string GetCurrentDiscoveryFileScanned()
        {
            // Convert.ToString turns a missing value (null) into String.Empty, so callers never
            // get null back.
            return Convert.ToString(GetRegValue_(dataProtectionAgentRegKey_, CURRENT_FILE_SCANNED_NAME));
        }

        public static void SetCurrentDiscoveryFileScanned(string path)
        {
            // Creates the key when needed and overwrites the previous path on every call.
            SetRegValue_(dataProtectionAgentRegKey_, CURRENT_FILE_SCANNED_NAME, RegistryValueKind.String, path);
        }

        public static void SetDiscovererActive(bool active)
        {
            // Convert.ToInt32 on a bool stores DWORD 1 for true and 0 for false.
            SetRegValue_(dataProtectionAgentRegKey_, DISCOVERER_ACTIVE_NAME, RegistryValueKind.DWord, Convert.ToInt32(active));
        }

        public static byte[] GetDbPasswordFromRegistry()
        {
            // Returns null when the key or value is missing; a stored value that is not binary
            // data throws InvalidCastException on the cast.
            return (byte[])GetRegValue_(dataProtectionAgentRegKey_, DB_PASSWORD_REG_NAME);
        }

        /// <summary>
        /// Used at the initialization process to store the password in the registry
        /// </summary>
        public static void SetDbPasswordToRegistry(byte[] password)
        {
            // The only write that passes flush, so the key's data is committed to disk before the
            // method returns.
            SetRegValue_(dataProtectionAgentRegKey_, DB_PASSWORD_REG_NAME, RegistryValueKind.Binary, password, true);
        }

        /// <summary>
        /// Gets the application data folder
        /// </summary>
        public static string GetApplicationDataFolder()
        {
            return appDataPath_;
        }

        /// <summary>
        /// Gets registry key to the port and device policies folder
        /// </summary>
        public static string GetPortAndDevicePoliciesRegKey()
        {
           string regKey = PublishConstants.RegistryKeys.AgentWritePoliciesSubKeyPath;

           // The publishing subkey path goes through the same AdaptPath step as the keys built in
           // the static constructor.
           return AgentEnvironmentUtils.AdaptPath(regKey);
        }

        /// <summary>
        /// Gets registry key to the PluginManager
        /// </summary>
        public static string GetPluginManagerRegKey()
        {
            // Appends to the already adapted agent key, so AdaptPath is not applied a second time.
            return Path.Combine(dataProtectionAgentRegKey_, "PluginManager");
        }

        public static bool IsNovell(IConfiguration config)
        {
            if (!config.HasItem(AgentConfigurationKeys.DirectoryProvider))
            {
                return false;// no key => AD only domain, or new agent so it's ok
            }

            string confDirectoryProvider = Convert.ToString(config[AgentConfigurationKeys.DirectoryProvider]);
            // Ordinal, case-sensitive comparison against the enum member's name; a null setting
            // becomes an empty string and returns false.
            return DirectoryProviders.Novell.ToString() == confDirectoryProvider;
        }

        #endregion


        #region private methods


        /// <summary>
        /// Reads the events public key from the storage
        /// </summary>      
        private static void SetEventsKeyInStorage_(ModulesInitializer initializer, Tracer tracer)
        {
            // Opens a short-lived data source only to move the key out; deleting the value after
            // SetKey leaves the key in the security layer alone.
            IDataRepository tempRepository = initializer.CreateDataSource(tracer);

            string keyValue = tempRepository.GetData("eventDispatcherRsaConfig", true);

            ISecurityLayer securityLayer = SecurityLayerFactory.GetInstance();
            securityLayer.SetKey(keyValue, ClientConstants.SSLKeyTypes.Internal, EncryptionKeyIndexes.EventsPublicKey);

            tempRepository.DeleteData("eventDispatcherRsaConfig");
            tempRepository.Dispose();
        }

        private static void SetPolicyKeyInStorage_(ModulesInitializer initializer, Tracer tracer)
        {
            IDataRepository tempRepository = initializer.CreateDataSource(tracer);
            string keyValue = tempRepository.GetData("policySymmetricKey", false);
            // Unlike the events key, a missing value here aborts first-run setup with
            // SOperationAbortedException before anything is deleted.
            if (keyValue == null)
            {
                throw SOperationAbortedException.WithFormat(ErrorsAlias.Software,
                    "Policy Symmetric Key doesn't exist!");
            }

            ISecurityLayer securityLayer = SecurityLayerFactory.GetInstance();
            securityLayer.SetKey(keyValue, ClientConstants.SSLKeyTypes.BackendClient, EncryptionKeyIndexes.PolicyServerSymmetricKey);

            tempRepository.DeleteData("policySymmetricKey");
            tempRepository.Dispose();
        }

        /// <summary>
        /// Generates random string for the Rsa private key and for the symmetric key
        /// </summary>
        private static void RandomSecrets_(Tracer tracer, out string rsaPrivateString, out string symmetricKey)
        {
            // Writes both new secrets into this crypto service; the out values hand the same
            // strings back to the caller.
            IPolicyCryptoService cryptoService = new SecuredPolicyCryptoService(tracer.Clone("SecuredPolicyCryptoService"));

            // Symmetric
            SymmetricAlgorithm algo;
            algo = CryptoUtils.GetPolicySymmetricAlgorithmProvider();
            // GenerateKey replaces the provider's key with a new random one, whose Base64 text
            // becomes symmetricKey below.
            algo.GenerateKey();

            // RSA
            RSACryptoServiceProvider rsaProvider = CryptoUtils.GetPolicyRsaCryptoProvider();
            // Passing true includes the private parameters, so the whole key pair is serialized as
            // XML.
            rsaPrivateString = rsaProvider.ToXmlString(true);
            symmetricKey = Convert.ToBase64String(algo.Key);

            cryptoService.SetSignatureKey(rsaPrivateString);
            cryptoService.SetEncryptionKey(symmetricKey);
        }

        [Throws(ErrorsAlias.AgentFolderNotFound, "The path directory doesn't exist!")]
        [Throws(ErrorsAlias.ScanExternalMessage, "Destination SCC file already exists, SCC file will not be generated!")]
        private static void ProcessInitialSCC_(Tracer tracer)
        {
            try
            {
                // Opens the current data-storage DB; a supported stored version means the database
                // is already installed, and the SCC step is skipped.
                using (var repository = new DBDataRepository(ModulesInitializer.CreateDataStorageDBFactory(tracer), tracer))
                {
                    if (VerifyDbVersion_(repository, tracer))
                    {
                        // DB already exists - don't overwrite it
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure here is only logged, so a DB that cannot be opened counts as not
                // installed, and the SCC install below still runs.
                tracer.Warning(ex, "Failed to retrieve DB password - this might be a first time run.");
            }

            tracer.Info("Running PrepareInitialPolicyDB");
            PrepareInitialPolicyDB_(tracer);

            tracer.Info("Running EncryptInitialPolicyDB");
            EncryptInitialPolicyDB_(tracer);
        }

        private static void PrepareInitialPolicyDB_(Tracer tracer)
        {
            // Throws unless exactly one .scc file exists in the policy repository folder.
            string sccPath = GetSccPath_();

            // Opens the SCC file itself as an SQLite database so its stored version can be checked
            // before it is put in place.
            using (var repository = new DBDataRepository(new PooledDBManagerFactory(new SQLiteDBProvider(tracer.Clone("ClientConfigSCC"),
                                            new DBInfo(string.Empty, sccPath, DBProviders.SQLite))), tracer))
            {
                // A missing or unsupported version stops the install before any file is moved.
                if (!VerifyDbVersion_(repository, tracer))
                {
                    throw new NotSupportedException("SCC version is not supported!");
                }
            }

            // Target path is the application base folder combined with the repository DB location.
            var dbPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, ModulesInitializer.PolicyUpdaterConsts.RepositoryDbLocation);

            // Refuses to replace an existing DB file, giving a specific Security error before the
            // move is attempted.
            if (File.Exists(dbPath))
            {
                throw new SOperationAbortedException(ErrorsAlias.Security, "Existing policydb.db file already exists - SCC processing aborted!");
            }

            // Moving rather than copying consumes the SCC file, so a later run finds none, and
            // GetSccPath_ throws.
            File.Move(sccPath, dbPath);
        }

        private static void EncryptInitialPolicyDB_(Tracer tracer)
        {
            try
            {
                string dbPassword;
                // Starts true so both fallback paths, Mono and a newly generated password, report
                // a generated password; only reading an existing one clears it.
                bool isPasswordGenerated = true;

                try
                {
                    // If no stored password can be read, this throws and the catch below picks a
                    // fallback password.
                    dbPassword = ModulesInitializer.GetDbPassword();
                    isPasswordGenerated = false;

                    tracer.Info("Using existing DB password");
                }
                catch
                {
                    if (EnvironmentUtils.IsMonoRuntime())
                    {
                        // no password (no encryption) on Unix
                        dbPassword = string.Empty;
                    }
                    else
                    {
                        tracer.Info("Generating new DB password");
                        // A new random password of DBPasswordLength, which is 24 characters.
                        dbPassword = BasicCryptoUtils.GenerateRandomPassword(DBPasswordLength);
                    }
                }

                var dbPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, ModulesInitializer.PolicyUpdaterConsts.RepositoryDbLocation);

                // Applies dbPassword to the moved DB file, then hands the password and the
                // generated flag to SaveDbPassword.
                SQLiteDBProvider.SetDBPassword(dbPath, null, dbPassword);
                ModulesInitializer.SaveDbPassword(dbPassword, isPasswordGenerated);
            }
            catch (Exception ex)
            {
                // Any failure in this step, including one from SaveDbPassword, is rethrown as
                // OperationCanceledException, with the original as the inner exception.
                throw new OperationCanceledException("Couldn't encrypt database file.", ex);
            }
        }

        private static string GetSccPath_()
        {
            // The repository folder sits under the application base folder, like the DB target
            // path.
            var policyRepoFolder = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, ModulesInitializer.PolicyUpdaterConsts.RepositoryDirName);

            if (!Directory.Exists(policyRepoFolder))
            {
                throw new SOperationAbortedException(ErrorsAlias.Security, "The folder {0} does not exist, SCC file will not be generated!", policyRepoFolder);
            }

            // Only the folder's top level is searched; under Directory.GetFiles pattern rules, a
            // three-letter extension pattern also matches longer extensions that begin with scc.
            var sccFiles = Directory.GetFiles(policyRepoFolder, "*.scc");

            // Exactly one file is required: none gives AgentFolderNotFound, and two or more give a
            // Security error, so one extra file blocks setup.
            if (sccFiles.Length == 0)
            {
                throw new SOperationAbortedException(ErrorsAlias.AgentFolderNotFound, "Could not find initial SCC file, SCC file will not be generated!");
            }

            if (sccFiles.Length > 1)
            {
                throw new SOperationAbortedException(ErrorsAlias.Security, "Found more than one SCC file, SCC file will not be generated!");
            }

            return sccFiles[0];
        }

        private static bool VerifyDbVersion_(DBDataRepository repository, Tracer tracer)
        {
            // Used both for the live DB and for the SCC file, so both are held to the same version
            // rule.
            var sccVersion = repository.GetData("version", false);

            int dbSccVersion = 0;
            // TryParse fails on null or non-numeric text, so a missing value or "abc" returns
            // false; "12" returns true only if SccVersion is 12.
            if (!int.TryParse(sccVersion, out dbSccVersion))
            {
                tracer.Warning("SCC/DB version does not exist or is invalid: '{0}'", sccVersion);
                return false;
            }

            if (dbSccVersion != DataRepositoryConsts.SccVersion)
            {
                tracer.Warning("SCC/DB version {0} is different than the supported version, {1}", dbSccVersion, DataRepositoryConsts.SccVersion);
                return false;
            }

            return true;
        }

        private static void GenerateFileRepositoryMetadataEncryptionKey_()
        {
            ISecurityLayer securityLayer = SecurityLayerFactory.GetInstance();
            // Creates the file repository metadata key directly in the security layer, with
            // nothing read from a data source.
            securityLayer.GenerateKey(ClientConstants.SSLKeyTypes.BackendClient, EncryptionKeyIndexes.FileRepositoryMetadataSymmetricKey);
        }

        private static object GetRegValue_(string key, string name)
        {
            // Passes null as the default, so a missing key or value yields null.
            return GetRegValue_(key, name, null);
        }

        private static object GetRegValue_(string key, string name, object defaultValue)
        {
            // OpenSubKey opens the key read-only and returns null for a missing key, which yields
            // defaultValue; GetValue likewise returns defaultValue for a missing value name.
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(key))
            {
                return (regKey == null) ? defaultValue : regKey.GetValue(name, defaultValue);
            }
        }

        private static void SetRegValue_(string key, string name, RegistryValueKind type, object value)
        {
            SetRegValue_(key, name, type, value, false);
        }

        private static void SetRegValue_(string key, string name, RegistryValueKind type, object value, bool flush)
        {
            // CreateSubKey opens the key for writing and creates any missing parts of the path, so
            // the first write sets up the agent key.
            using (RegistryKey regKey = Registry.LocalMachine.CreateSubKey(key))
            {
                if (regKey == null)
                    throw new Exception("Failed to create subkey: " + key);

                regKey.SetValue(name, value, type);

                if (flush)
                {
                    regKey.Flush();
                }
            }
        }

        /// <summary>
        /// Builds the XML summary one feature at a time, so each feature's entries come from a
        /// single storage type.
        /// </summary>
        private static string GetPoliciesString_(IReadOnlyPolicyDataSource repository, bool onlyMachinePolicies)
        {
            PoliciesManager policiesManager = new PoliciesManager();

            string[] features = SecurityFeatures.GetAllNamesToDisplay();

            foreach (string featureName in features)
            {
                PolicyTypes policyType = PolicyTypes.Machine;
                IList<DlpPolicy> policies = null;

                // User policies come from Permanent storage; the skip flag leaves policies null,
                // so the fallback below runs.
                if (!onlyMachinePolicies)
                {
                //try to get user policy
                policyType = PolicyTypes.User;
                policies = repository.GetPolicies(StorageType.Permanent, featureName, false);
                }

                //if I didn't get any user policy, try to get machine policy
                if (policies == null || policies.Count == 0)
                {
                    policies = repository.GetPolicies(StorageType.Internal, featureName, false);
                    policyType = PolicyTypes.Machine;
                }

                if (policies != null && policies.Count > 0)
                {
                    foreach (DlpPolicy policy in policies)
                    {
                        //on port-device, we also have hard coded policies. We shouldn't display these faked policies.
                        if (DlpPolicyUtils.CompareIds(policy.Id, ReservedPolicyIds.ReservedIds.IdFifoPort))
                        {
                            continue;
                        }

                        policiesManager.AddPolicy(featureName, policy.Name, policy.Revision, policyType);
                    }
                }
            }

            return policiesManager.ToXml();
        }

        /// <summary>
        /// Each member name is an appSettings key that the tracer factory methods require; adding a
        /// member makes that setting mandatory.
        /// </summary>
        private enum ConfigKeys
        {
            TraceFileCount,
            TraceFileMaxSize,
            TraceLevel,
            SynchedTraceLevel,
            TraceFilePrefix
        }
        #endregion
    }

}
