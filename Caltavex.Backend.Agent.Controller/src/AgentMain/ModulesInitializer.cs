/*
 * Builds and wires the agent's runtime parts: encrypted SQLite database factories, the service
 * configuration, the policy publish chain, file and raw-byte repositories, data-tunnel clients,
 * event transmitters, the event dispatcher settings, the text extractor and the task scheduler.
 * The constructor opens five pooled database factories through GetDBProvider_, and each one calls
 * GetDbPassword, so the encrypted password must be available from the registry or the key file
 * before any instance can exist. The decrypted password is cached in a static field shared by
 * every instance and by the static factory methods. CreateEventDispatcherInfo reads keys that
 * FillServiceConfig writes into the service configuration, so FillServiceConfig has to run on that
 * configuration first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using static Caltavex.Common.ClientConstants;
using Caltavex.Backend.Agent.Controller.AgentMain.Plugins;
using Caltavex.Backend.Agent.Controller.AgentMain.ScheduledTasks;
using Caltavex.Backend.Agent.Controller.ApplicationManagement;
using Caltavex.Backend.Agent.Controller.ApplicationManagement.ApplcationResolver;
using Caltavex.Backend.Agent.Controller.ApplicationManagement.AutomaticWhiteLists;
using Caltavex.Backend.Agent.Controller.DataInspection;
using Caltavex.Backend.Agent.Controller.Incident;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.Policy.Publishing;
using Caltavex.Backend.Agent.Controller.SecurityLayer;
using Caltavex.Backend.Agent.Controller.TextExtraction;
using Caltavex.Backend.Agent.Controller.TextExtraction.WebTextExtractors;
using Caltavex.Common.Agent;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DataTunnel;
using Caltavex.Utils.DB;
using Caltavex.Utils.DB.SQLite;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Files;
using Caltavex.Utils.Plugins;
using Caltavex.Utils.Plugins.Implementations;
using Caltavex.Utils.Proxy;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
    /// <summary>
    /// This class initializes the inspector modules
    /// </summary>
    public class ModulesInitializer
    {
        /// <summary>
        /// Initialization vector used with the AES-256 database-info key in both GetDbPassword and
        /// SaveDbPassword. The two methods must use the same vector, or a stored password will not
        /// decrypt to what was saved.
        /// </summary>
        private static readonly byte[] DBInfoIV = new byte[] { 0xe3, 0x6f, 0x9b, 0xec, 0xe7, 0x8d, 0xb5, 0x53 };
        /// <summary>
        /// Decrypted database password, cached process-wide. It stays null until GetDbPassword
        /// first decrypts successfully. SaveDbPassword writes only the encrypted forms and leaves
        /// this field unchanged.
        /// </summary>
        private static string dbPassword_;

        /// <summary>
        /// Policy Updater consts.
        /// </summary>
        public static class PolicyUpdaterConsts
        {
            /// <summary>
            /// Passed into every DBInfo built in this class, so all databases opened here use the
            /// SQLite provider.
            /// </summary>
            public const DBProviders DbProvider = DBProviders.SQLite;
            public static readonly string RepositoryDirName = @"policy";
            public static readonly string DbFilesExtension = @".db";
            /// <summary>
            /// Resolved against the application base directory, unlike the database paths below.
            /// Those stay relative and are joined with appLocation_ only inside GetDBProvider_.
            /// </summary>
            public static readonly string DbPasswordFileLocation = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, Path.Combine(RepositoryDirName, "db.key"));
            /// <summary>
            /// Relative path made of the "policy" folder and "policydb.db". The other database
            /// locations follow the same pattern with their own file names.
            /// </summary>
            public static readonly string RepositoryDbLocation = Path.Combine(RepositoryDirName, @"policydb" + DbFilesExtension);
            public static readonly string AppResolverDbLocation = Path.Combine(RepositoryDirName, @"applications" + DbFilesExtension);
            public static readonly string ConfigurationDbLocation = Path.Combine(RepositoryDirName, @"agentconfig" + DbFilesExtension);
            public static readonly string DataStorageDbLocation = Path.Combine(RepositoryDirName, @"datastorage" + DbFilesExtension);
            public static readonly string AutoWhiteListDbLocation = Path.Combine(RepositoryDirName, @"autowhitelist" + DbFilesExtension);
        }

        /// <summary>
        /// General Tracer Consts.
        /// </summary>
        public static class TracerConsts
        {
            public const string TraceFileName = @"inspector_log.log";
            /// <summary>
            /// 5242880 = 5 * 1024 * 1024 bytes.
            /// </summary>
            public const int TraceMaxFileSize = 5242880; // 5 Mega Bytes
            public const int MaxMessageCapicity = 5000;
            public const int MaxCapicity = 5000;
        }

        /// <summary>
        /// ShadowsRepository related consts
        /// </summary>
        public static class ShadowsRepositoryConsts
        {
            /// <summary>
            /// CreateFileRepository_ places the metadata file and the repository folder directly
            /// under the application location. So the shadow files end up in a "shadows" folder
            /// next to "shadows.db".
            /// </summary>
            public const string TracerName = @"ShadowsRepository";
            public const string ShadowsFolder = @"shadows";
            public const string MetadataFileName = @"shadows.db";
        }

        /// <summary>
        /// EventsRepository related consts
        /// </summary>
        public static class EventsRepositoryConsts
        {
            public const string TracerName = @"EventsRepository";
            public const string EventsFolder = @"events";
            public const string MetadataFileName = @"events.db";
        }

        /// <summary>
        /// Installation state consts
        /// </summary>
        public static class InstallationStateConsts
        {
            public const string InstallationEventClientVersion = @"InstallationEventClientVersion";
        }

        /// <summary>
        /// The shared location of tags in incident files.
        /// </summary>
        public static class IncidentFileTags
        {
            /// <summary>
            /// Positions of the tag, info and session id entries within an incident file's tag
            /// list.
            /// </summary>
            public const int TAG_TAG = 0;
            public const int TAG_INFO = 1;
            public const int TAG_SESSION_UID = 2;
        }

        /// <summary>
        /// EventDispatcher related consts
        /// </summary>
        public static class EventDispatcherConsts
        {
            /// <summary>
            /// 512000 bytes = 500 * 1024, the memory limit copied into
            /// EventDispatcherInfo.EventSessionMaxMemorySize.
            /// </summary>
            public const int EventSessionMaxMemorySize = 512000;
            public const int RetransmissionLimit = 5;
            public const int RetransmissionTimeMinutes = 2;
            public const int EventSessionTransmitLimit = 2;
            public const EventActions DefaultAction = EventActions.Report;
            public const int EventSessionMaxSize = 10;
            /// <summary>
            /// CreateEventDispatcherInfo_ parses this XML and passes its eventProcessors element on
            /// as the processing chain. The tracerKey value "tracer" matches the only key that
            /// GetProcessingChainInitArgs_ supplies.
            /// </summary>
            public const string ProcessingChainXml = @"<eventProcessors><processor name=""ClientCommonProcessor"" assembly=""Backend.Agent.Controller"" type=""Caltavex.Backend.Agent.Controller.Incident.ClientCommonProcessor""><init tracerKey=""tracer"" userNameKey=""username"" policyKey=""policy"" idKey=""id""/></processor></eventProcessors>";
            /// <summary>
            /// 2 * 60 * 60 * 1000 = 7,200,000 milliseconds.
            /// </summary>
            public const int SessionTimeoutMilliseconds = 2 * 60 * 60 * 1000; //2 Hours
            /// <summary>
            /// Element and attribute names of an eventDispatcherConfig XML document.
            /// </summary>
            public static class Xml
            {
                public const string ROOT_TAG = @"eventDispatcherConfig";
                public const string SERVER_PUBLIC_KEY_TAG = @"serverPublicKey";
                public const string EVENT_ITEM_TAG = @"eventItem";
                public const string EVENT_ITEM_ID_ATTRIBUTE = @"id";
                public const string EVENT_ITEM_ACTION_ATTRIBUTE = @"action";
                public const string EVENT_SEND_INTERVAL = @"eventSendInterval";
                public const string EVENTS_OUTPUT_DIR_TAG = @"eventsOutputDir";
                public const string SHADOWS_OUTPUT_DIR_TAG = @"shadowsOutputDir";
                public const string TRANSMITTER_ROOT_TAG = @"transmitterConf";
                public const string WEB_SERVICE_NAME_TAG = @"wsName";
                public const string TRANSMIT_DICTIONARY_SIZE_TAG = @"transmitedDictionarySize";
            }
        }

        public static class RepositoriesConsts
        {
            public const string RawBytesTempDir = @"temp";
        }

        public static class DataTunnelConsts
        {
            /// <summary>
            /// Relative folders that are joined with the application folder. For example, an
            /// application folder C:\App gives C:\App\dt\ev_temp for event temp files.
            /// </summary>
            public const string EventsTempFolderName = @"dt\ev_temp";
            public const string EventsLargeFilesFolderName = @"dt\ev_large";
            public const string PoliciesTempFolderName = @"dt\pl_temp";
            public const string PoliciesLargeFilesFolderName = @"dt\pl_large";

            /// <summary>
            /// 7,200,000 milliseconds, passed to each HttpProvider that the data-tunnel factory
            /// methods create.
            /// </summary>
            public const int RequestTimeoutMilliseconds =
                2* 60 * 60 * 1000; //2* 60*60*1000 millis = 2 hours in millis
        }

        /// <summary>
        /// Consts for text extraction
        /// </summary>
        public static class TextExtractorConsts
        {
            /// <summary>
            /// Joined with the data protection agent folder, both when the text extractor is
            /// created and when DeleteTextExtractionFolder cleans it up.
            /// </summary>
            public const string ExtractionDir = "extrtemp";
            public const string KeyViewLibDir = "kv_lib";
        }

        /// <summary>
        /// Consts for MessageCenter
        /// </summary>
        public static class MessageCenterConsts
        {
            /// <summary>
            /// 1000 * 90 = 90,000 milliseconds.
            /// </summary>
            public const int KeepAliveTimeoutMilliSeconds = 1000 * 90; // 1.5 min
        }

        /// <summary>
        /// Base folder for the databases, repositories and data-tunnel folders built by instance
        /// methods.
        /// </summary>
        private readonly string appLocation_;
        private readonly Tracer tracer_;
        /// <summary>
        /// Pooled factories for the five encrypted databases, all created in the constructor and
        /// kept for the lifetime of this object.
        /// </summary>
        private readonly IDBManagerFactory policyDbfactory_;
        private readonly IDBManagerFactory dataStorageDbfactory_;
        private readonly IDBManagerFactory appDbfactory_;
        private readonly IDBManagerFactory dbConfigfactory_;
        private readonly IDBManagerFactory whiteListDbFactory_;

        /// <summary>
        /// Uses the application base directory as the location for every relative path.
        /// </summary>
        public ModulesInitializer(Tracer tracer)
            : this(tracer, AppDomain.CurrentDomain.SetupInformation.ApplicationBase)
        {}

        /// <summary>
        /// Each factory line calls GetDbPassword through GetDBProvider_. So the first line can
        /// throw FileNotFoundException when neither the registry nor the key file holds a password,
        /// and then no instance is created. After the first call succeeds, the remaining lines use
        /// the cached password.
        /// </summary>
        public ModulesInitializer(Tracer tracer, string applicationLocation)
        {
            appLocation_ = applicationLocation;
            tracer_ = tracer;
            policyDbfactory_ = new PooledDBManagerFactory(GetDBProvider_(tracer_.Clone("PolicyRepositoryDB"), PolicyUpdaterConsts.RepositoryDbLocation));
            appDbfactory_ = new PooledDBManagerFactory(GetDBProvider_(tracer_.Clone("ApplicationRepositoryDB"), PolicyUpdaterConsts.AppResolverDbLocation));
            dbConfigfactory_ = new PooledDBManagerFactory(GetDBProvider_(tracer_.Clone("AgentConfigDB"), PolicyUpdaterConsts.ConfigurationDbLocation));
            dataStorageDbfactory_ = new PooledDBManagerFactory(GetDBProvider_(tracer_.Clone("DataStorageDB"), PolicyUpdaterConsts.DataStorageDbLocation));
            whiteListDbFactory_ = new PooledDBManagerFactory(GetDBProvider_(tracer_.Clone("AutoWhiteListDB"), PolicyUpdaterConsts.AutoWhiteListDbLocation));
        }

        /// <summary>
        /// Returns the cached password when present. Otherwise it takes the encrypted bytes from
        /// the registry, or from the key file if the registry has none. It decrypts them with the
        /// AES-256 database-info key and the fixed IV, decodes them as UTF-16, and caches the
        /// result.
        /// </summary>
        [Throws(typeof(FileNotFoundException))]
        public static String GetDbPassword()
        {
            if (dbPassword_ != null)
            {
                return dbPassword_;
            }

            // Registry first. When the value is found there, the key file is not read at all.
            byte[] dbPassword = AgentUtils.GetDbPasswordFromRegistry();

            if (dbPassword == null)
            {
                if (!File.Exists(PolicyUpdaterConsts.DbPasswordFileLocation))
                {
                    throw new FileNotFoundException(@"Couldn't find DB password file");
                }

                dbPassword = File.ReadAllBytes(PolicyUpdaterConsts.DbPasswordFileLocation);
                // Copies the file bytes into the registry, so later lookups are served from the
                // registry.
                AgentUtils.SetDbPasswordToRegistry(dbPassword);
            }

            var ssl = SecurityLayerFactory.GetInstance();
            // The key handle must be released, so decryption runs inside try and CloseKeyHandle
            // runs in finally even when Decrypt throws.
            int handle = ssl.OpenKey(EncryptionKeyIndexes.DBInfoSymmetricKey, SSLEncryptionAlgorithms.SSL_EA_AES256);
            try
            {
                ssl.SetIV(handle, DBInfoIV);
                byte[] decryptedPw = ssl.Decrypt(handle, dbPassword);
                // Encoding.Unicode matches the encoding used by SaveDbPassword. The cache is set
                // only after decryption succeeds, so a failed attempt leaves the field null and
                // the next call tries again.
                dbPassword_ = Encoding.Unicode.GetString(decryptedPw);

                return dbPassword_;
            }
            finally
            {
                ssl.CloseKeyHandle(handle);
            }
        }

        /// <summary>
        /// Encrypts the UTF-16 bytes of the password with the database-info key and the fixed IV,
        /// then stores the same ciphertext in the registry and in the key file. When isNewPassword
        /// is true, a new symmetric key is generated at that key index first, so the password is
        /// encrypted under the fresh key.
        /// </summary>
        public static void SaveDbPassword(string password,bool isNewPassword)
        {
            var ssl = SecurityLayerFactory.GetInstance();

            if (isNewPassword)
            {
                ssl.GenerateKey(SSLKeyTypes.SSL_KT_SYMMETRIC_KEY, EncryptionKeyIndexes.DBInfoSymmetricKey);
            }

            int handle = ssl.OpenKey(EncryptionKeyIndexes.DBInfoSymmetricKey, SSLEncryptionAlgorithms.SSL_EA_AES256);
            try
            {
                ssl.SetIV(handle, DBInfoIV);

                byte[] encryptedPw = ssl.Encrypt(handle, Encoding.Unicode.GetBytes(password));

                AgentUtils.SetDbPasswordToRegistry(encryptedPw);
                // The key file is written after the registry. If the file write throws, the
                // registry already holds the new ciphertext.
                File.WriteAllBytes(PolicyUpdaterConsts.DbPasswordFileLocation, encryptedPw);
            }
            finally
            {
                ssl.CloseKeyHandle(handle);
            }
        }

        /// <summary>
        /// Acquires a connected manager for the agent configuration database and runs every SQL
        /// script embedded in this assembly against it. Scripts run in the order
        /// GetManifestResourceNames returns them. Then it wraps the same manager in a
        /// ReadWriteDBConfiguration named "agentconfig". Any failure is logged and rethrown as
        /// SOperationAbortedException, while one that is already of that type passes through
        /// unchanged.
        /// </summary>
        public ReadWriteDBConfiguration CreateDbConfiguration()
        {
            tracer_.Debug("CreateDbConfiguration started");

            DBManager dbProvider;
            try
            {
                dbProvider = dbConfigfactory_.AcquireConnectedDBManager();

                Assembly thisOne = Assembly.GetExecutingAssembly();
                string[] allResources = thisOne.GetManifestResourceNames();
                foreach (string resource in allResources)
                {
                    // Only resources whose names start with this class's namespace and end in
                    // ".sql" count. For example, a resource named
                    // Caltavex.Backend.Agent.Controller.AgentMain.Schema.sql would be executed.
                    if (resource.StartsWith(GetType().Namespace) && resource.EndsWith(".sql"))
                    {
                        using (Stream schemaResourceStream = thisOne.GetManifestResourceStream(resource))
                        using (var sr = new StreamReader(schemaResourceStream))
                        {
                            string schema = sr.ReadToEnd();
                            // The whole script text goes to the database as a single non-query
                            // command, so a script may hold several statements.
                            dbProvider.ExecuteNonQuery(schema);
                            sr.Close();
                        }
                    }
                }

                tracer_.Debug("CreateDbConfiguration completed");
            }
            catch (SOperationAbortedException)
            {
                // rethrow operation aborted exceptions
                throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "CreateDbConfiguration failed");
                throw SOperationAbortedException.FromException(ex);
            }

            return new ReadWriteDBConfiguration(tracer_.Clone("AgentDbConfig"), dbProvider, "agentconfig");
        }

        /// <summary>
        /// Registers one chain under PolicyPublishTypes.Default with the name "$$$protector". In
        /// dev mode the chain is empty. Otherwise five sinks are added in a fixed order: protector
        /// config, translation, encoding, encryption with the secured crypto service, and finally
        /// the registry write. So the registry sink receives the data that the earlier sinks
        /// produced.
        /// </summary>
        public IPublishChainProvider CreatePublishChainProvider()
        {
            IList<IPublishSink> defaultPublishChain = new List<IPublishSink>();
            SecuredPolicyCryptoService policyCryptoServices = new SecuredPolicyCryptoService(tracer_.Clone("SecuredPolicyCryptoService"));
            //Special case is dev mode which disable the cryptography
            if (!AgentEnvironmentUtils.DevMode)
            {
                defaultPublishChain.Add(new AgentProtectorConfigSink(tracer_));
                defaultPublishChain.Add(new TranslationSink(true));
                defaultPublishChain.Add(new EncodingSink());
                defaultPublishChain.Add(new EncryptionSink(policyCryptoServices));
                defaultPublishChain.Add(new RegistryPublishSink(tracer_));
            }

            PublishChainProvider publishChainProvider = new PublishChainProvider();
            publishChainProvider.AddChain(PolicyPublishTypes.Default, "$$$protector", defaultPublishChain);
            return publishChainProvider;
        }

        /// <summary>
        /// Dev mode returns a ControllerMock. Otherwise the real controller receives the
        /// duplicate-message lifetime read through AgentUtils.
        /// </summary>
        public IPortAndDeviceController CreateSimonController(IConfiguration serviceConfiguration, Tracer tracer)
        {
            if (AgentEnvironmentUtils.DevMode)
            {
                return new ControllerMock();
            }

            return new SimonController(serviceConfiguration, AgentUtils.GetDuplicateMessageLifeDuration(), tracer);
        }

        /// <summary>
        /// Collects OS, computer and build information outside the lock. Under the modification
        /// lock it then writes fixed keys, copies every item of sourceDbConfig, and writes the
        /// identity keys. The identity keys are written after the copy, so they always hold the
        /// values computed here whatever the source contains. CreateEventDispatcherInfo later
        /// depends on ComputerName, AgentType, AgentVersionMajorMinor, AgentVersionBuild, OSName
        /// and OSServicePack being present.
        /// </summary>
        public void FillServiceConfig(DataCentricRepositoryUtilizer utilizer, string userName, string userSid,
                                   IConfiguration sourceDbConfig, IConfiguration config)
        {
            OSNames osName;
            int osServicePack;
            OSFamilies osFamily;
            try
            {
                // If OS detection throws, the warning is logged and osName falls back to
                // OSNames.Unknown with service pack 0, so the config still receives integer
                // values.
                EnvironmentUtils.GetOSInfo(out osFamily, out osName, out osServicePack);
            }
            catch (Exception ex)
            {
                tracer_.Warning(ex, "Failed to obtain OS information");
                osName = OSNames.Unknown;
                osServicePack = 0;
            }

            // The Novell check reads sourceDbConfig and decides how GetFullComputerName builds the
            // name. The same name is stored as both AgentId and ComputerName.
            string fullComputerName = EnvironmentUtils.GetFullComputerName(AgentUtils.IsNovell(sourceDbConfig));

            string agentVersion;
            string agentVersionBuildNumber;
            AgentUtils.GetAgentBuildInfo(out agentVersion, out agentVersionBuildNumber);

            // Every write below happens under the modification lock, which is released at the
            // end even when one of the writes throws.
            config.AcquireModificationLock();
            try
            {
            config["AgentType"] = AgentUtils.GetAgentType();
            config["DlpPolicyAuthKey"] = utilizer.GetData("policyEncryptionKey", true);
            // 2 * 60 * 60 * 1000 = 7,200,000 milliseconds.
            config["PolicyUpdaterTimeOut"] = 2 * 60 * 60 * 1000; // 2 hours
            config["UserToken"] = "<USER_TOKEN>";
            config["MachineToken"] = "<MACHINE_TOKEN>";

            // An empty source is skipped, so its read lock is not taken.
            if (sourceDbConfig.ItemCount > 0)
            {
                sourceDbConfig.AcquireReadLock();
                config.AddAllItems(sourceDbConfig);
                sourceDbConfig.ReleaseReadLock();
            }

            config["AgentId"] = fullComputerName;
            config["AgentVersion"] = AgentVersion.Current;
            config["AgentVersionMajorMinor"] = agentVersion;
            config["AgentVersionBuild"] = agentVersionBuildNumber;
            config["ComputerName"] = fullComputerName;
            config["OSName"] = (int)osName;
            // OSName is stored as its integer value, which is why CreateEventDispatcherSlgHeader_
            // casts it back to int.
            config["OSServicePack"] = osServicePack;
            config["UserId"] = userSid;
            // ToLower uses the current culture. A null userName throws here, and the finally block
            // still releases the lock.
            config["UserName"] = userName.ToLower();
            }
            finally
            {
                config.ReleaseModificationLock();
            }
        }

        /// <summary>
        /// Builds a repository over the policy database and a backup repository over the
        /// data-storage database that receives the first one as its third argument. It then deletes
        /// all data in the policy-database repository before creating the policy data source over
        /// the policy factory and the backup store. The two repositories log through tracer_, and
        /// the data source logs through the tracer argument.
        /// </summary>
        public DLPPolicyDataSourceDB CreateDataSource(Tracer tracer)
        {
            DBDataRepository initialDataStore = new DBDataRepository(policyDbfactory_, tracer_.Clone("initialDataStore"));
            DBDataRepository backUpStore = new DBDataRepository(dataStorageDbfactory_, tracer_.Clone("DBDataRepository"), initialDataStore);
            initialDataStore.DeleteAllData(); // clean the initial policy development data

            return DLPPolicyDataSourceDB.CreateDLPPolicyDataSourceDB(policyDbfactory_, backUpStore, tracer.Clone(typeof(DLPPolicyDataSourceDB).Name));
        }

        internal IAppWhiteListProvider CreateWhiteListDataSource(Tracer tracer)
        {
            // The whitelist data source reads and writes the auto-whitelist database and receives
            // ApplicationManager.GenerateWhiteList as a delegate.
            var appWhiteListDataSource = new DBAppWhiteListDataSource(tracer.Clone(typeof(DBAppWhiteListDataSource)), whiteListDbFactory_,
                                    ApplicationManager.GenerateWhiteList, 2);

            return appWhiteListDataSource;
        }

        /// <summary>
        /// Sets credentials on the process-wide default web proxy. Credentials are cleared first,
        /// so a missing setting, an empty string or an unparsable configuration all leave the proxy
        /// without credentials, not with ones from an earlier call.
        /// </summary>
        public void ConfigureProxy(IConfiguration config)
        {
            WebRequest.DefaultWebProxy.Credentials = null;

            if (!config.HasItem(SettingsPolicyProperties.ConnectionProperties.ConnProxyConfig.ToString()))
            {
                return;
            }

            string proxyConfigStr = Convert.ToString(config[SettingsPolicyProperties.ConnectionProperties.ConnProxyConfig.ToString()]);
            if (string.IsNullOrEmpty(proxyConfigStr))
            {
                return;
            }

            tracer_.Info("Setting proxy configuration");
            // A null result is only logged as a warning, and the credentials stay cleared.
            IProxyConfiguration config1 = ProxyUtils.ParseConfiguration(proxyConfigStr);
            if (config1 == null)
            {
                tracer_.Warning("No proxy configuration object returned");
                return;
            }

            WebRequest.DefaultWebProxy.Credentials = config1.GetCredential();
        }

        /// <summary>
        /// Creates the shadow file repository. Its mutable configuration exposes only the
        /// compression level and the visited-sites inspection setting from the service
        /// configuration. Its file-modified handler re-encodes each changed shadow file with
        /// AES-256 through ShadowFileCryptor, reading from inPath and writing to outPath.
        /// </summary>
        public IFileRepository CreateShadowRepository(Tracer tracer, IConfiguration serviceConfig)
        {
            Tracer shadowsTracer = tracer.Clone(ShadowsRepositoryConsts.TracerName);
            ConfigurationAdapter mutableConfig =
                new ConfigurationAdapter(serviceConfig, new[] { DBFSFileRepository.MutableConfigKeys.compresstionLevel.ToString(),
                                                                SettingsPolicyProperties.ContentInspectionBuiltInProperties.InspectVisitedSites.ToString() });
            ShadowFileCryptor shadowEncoder = new ShadowFileCryptor(shadowsTracer);
            return CreateFileRepository_(shadowsTracer, ShadowsRepositoryConsts.MetadataFileName, ShadowsRepositoryConsts.ShadowsFolder,
                                         mutableConfig, (file, inPath, outPath) => shadowEncoder.EncodeShadow(file[1u], inPath, outPath, SSLEncryptionAlgorithms.Aes256));
        }

        /// <summary>
        /// Same repository setup as the shadow repository but on events.db and the events folder.
        /// The handler is null, so modified event files are not re-encoded.
        /// </summary>
        public IFileRepository CreateEventRepository(Tracer tracer, IConfiguration serviceConfig)
        {
            Tracer eventsTracer = tracer.Clone(EventsRepositoryConsts.TracerName);
            ConfigurationAdapter mutableConfig =
                new ConfigurationAdapter(serviceConfig, new[] { DBFSFileRepository.MutableConfigKeys.compresstionLevel.ToString(),
                                                                SettingsPolicyProperties.ContentInspectionBuiltInProperties.InspectVisitedSites.ToString() });
            return CreateFileRepository_(eventsTracer, EventsRepositoryConsts.MetadataFileName, EventsRepositoryConsts.EventsFolder,
                                         mutableConfig, null);
        }

        /// <summary>
        /// Every call also creates a new events repository through CreateEventDispatcherInfo_ and
        /// opens a new events public key handle.
        /// </summary>
        public EventDispatcherInfo CreateEventDispatcherInfo(Tracer tracer, DataCentricRepositoryUtilizer policyRep, IFileRepository shadowRepository, IConfiguration serviceConfig)
        {
            return CreateEventDispatcherInfo_(policyRep, tracer.Clone("EventDispatcher"), shadowRepository, serviceConfig);
        }

        public DataTunnelClientManager CreateEventsDataTunnelClientManager(CertificateStoreTamperedDelegate tamperedCallback, IConfiguration serviceConfig)
        {
            return CreateEventsDataTunnelClientManager(appLocation_, tracer_, tamperedCallback, serviceConfig);
        }

        /// <summary>
        /// Static form for callers without an instance: both local folders sit under appFolder, and
        /// the HTTP provider uses the two-hour timeout. The tamper callback is assigned right after
        /// construction through the object initializer.
        /// </summary>
        public static DataTunnelClientManager CreateEventsDataTunnelClientManager(string appFolder, Tracer tracer, 
            CertificateStoreTamperedDelegate tamperedCallback, IConfiguration serviceConfig)
        {
            RawBytesFSRepository tempLocalRepos = new RawBytesFSRepository(Path.Combine(appFolder, DataTunnelConsts.EventsTempFolderName));
            RawBytesFSRepository largeFilesLocalRepos = new RawBytesFSRepository(Path.Combine(appFolder, DataTunnelConsts.EventsLargeFilesFolderName));
            HttpProvider dt_httpProvider = new HttpProvider(DataTunnelConsts.RequestTimeoutMilliseconds);
            return new DataTunnelClientManager(tempLocalRepos, largeFilesLocalRepos, dt_httpProvider, serviceConfig, tracer.Clone("EventsDataTunnelClient"))
                       {
                           CertificateStoreTamperedCallback = tamperedCallback
                       };
        }

        public DataTunnelClientManager CreatePolicyDataTunnelClientManager(CertificateStoreTamperedDelegate tamperedCallback, IConfiguration serviceConfig)
        {
            return CreatePolicyDataTunnelClientManager(appLocation_, tracer_, tamperedCallback, serviceConfig);
        }

        /// <summary>
        /// Same construction as the events client but with the policy temp and large-file folders
        /// and its own tracer name.
        /// </summary>
        public static DataTunnelClientManager CreatePolicyDataTunnelClientManager(string appFolder, Tracer tracer,
            CertificateStoreTamperedDelegate tamperedCallback, IConfiguration serviceConfig)
        {
            RawBytesFSRepository tempLocalRepos = new RawBytesFSRepository(Path.Combine(appFolder, DataTunnelConsts.PoliciesTempFolderName));
            RawBytesFSRepository largeFilesLocalRepos = new RawBytesFSRepository(Path.Combine(appFolder, DataTunnelConsts.PoliciesLargeFilesFolderName));
            HttpProvider dt_httpProvider = new HttpProvider(DataTunnelConsts.RequestTimeoutMilliseconds);
            return new DataTunnelClientManager(tempLocalRepos, largeFilesLocalRepos, dt_httpProvider, serviceConfig, tracer.Clone("PolicyDataTunnelClient"))
                       {
                           CertificateStoreTamperedCallback = tamperedCallback
                       };
        }

        public DataInspector CreateDataInspector(Tracer tracer, DataCentricRepositoryUtilizer policyRep, EventDispatcher dispatcher,
            DataInspector.SendLogDelegate eventCallback, DataInspector.ExceptionDelegate errorCallback, DataInspector.UserMessageDelegate messageCallback,
            TextExtractor extractor, ApplicationManager appMgr, IConfiguration serviceConfig)
        {
            // The constructor takes messageCallback before errorCallback, the reverse of this
            // method's parameter order, so the arguments are swapped on purpose here.
            DataInspector inspector = new DataInspector(policyRep, tracer.Clone("DataInspector"), eventCallback, messageCallback, errorCallback, extractor, appMgr, serviceConfig);

            return inspector;
        }

        /// <summary>
        /// Creates the extractor over a working folder in the data protection agent directory. Init
        /// receives the remote KeyView parser config first and the web POST parser config second,
        /// together with the file-format extraction settings.
        /// </summary>
        public TextExtractor CreateAndInitTextExtractor(Tracer tracer, DataCentricRepositoryUtilizer policy, IRawBytesRepository repos, ILocalDataParserHelper helper)
        {
            string extractionFolder = Path.Combine(AgentUtils.GetDataProtectionAgentFolder(), TextExtractorConsts.ExtractionDir);
            TextExtractor txtExtractor = new TextExtractor(tracer, extractionFolder, repos, helper);
            List<ParserConfig> parserConfigs = new List<ParserConfig>();
            parserConfigs.Add(CreateRemoteKVConfig_());
            parserConfigs.Add(CreateWebParserConfig_());
            txtExtractor.Init(parserConfigs, FileFormatsExtraction.GetExtractionConfiguration());
            return txtExtractor;
        }

        public PipeDispatcherServer CreatePipeServer(Tracer tracer)
        {
            // Listens on the shared plugin pipe name from PluginManagerConsts.
            PipeDispatcherServer serverDispacher =
                new PipeDispatcherServer(PluginManagerConsts.PipeName, tracer);
            return serverDispacher;
        }

        public ApplicationResolver CreateApplicationResolver(Tracer tracer, int cacheValidationInterval)
        {
            // Uses the applications database factory, so all resolvers created here share one
            // connection pool.
            return new ApplicationResolver(tracer.Clone("Application Resolver"), appDbfactory_, cacheValidationInterval);
        }

        /// <summary>
        /// The plugin is initialized before it is registered with the plugin manager. Each call
        /// also adds a new pair of XML and binary input formatters.
        /// </summary>
        public void RegisterToPluginManager(DataControlPlugin dcPlugin)
        {
            dcPlugin.Init();
            // register to the engine
            PluginManager.AddPlugin(dcPlugin, dcPlugin.PluginName);
            // add the formatters
            CreateAndRegisterFormatters_();
        }

        public IRawBytesRepository CreateRawBytesRepository()
        {
            // Under appLocation_, while CreateTasksScheduler builds its temp path from the
            // executing assembly's directory. The two match only when both point to the same
            // folder.
            string tempPath = Path.Combine(appLocation_, RepositoriesConsts.RawBytesTempDir);
            return new RawBytesFSRepository(tempPath);
        }

        /// <summary>
        /// Static route to the data-storage database, always under the application base directory.
        /// It builds its own provider and pool, separate from the instance's dataStorageDbfactory_,
        /// and still needs GetDbPassword to succeed.
        /// </summary>
        public static IDBManagerFactory CreateDataStorageDBFactory(Tracer tracer)
        {
            string dataStorageDbPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase,
                                                    PolicyUpdaterConsts.DataStorageDbLocation);

            var dbProvider = new SQLiteDBProvider(tracer.Clone("DataStorageDB"),
                new DBInfo(GetDbPassword(), dataStorageDbPath, PolicyUpdaterConsts.DbProvider));
            return new PooledDBManagerFactory(dbProvider);
        }

        /// <summary>
        /// Fills the argument table that the scheduler passes to its tasks, loads the task
        /// definitions from the XML stored under "scheduledTasksConfig", and attaches a state
        /// manager that keeps task state in the same repository. LoadXml throws when that value is
        /// missing or is not well-formed XML.
        /// </summary>
        public TasksScheduler CreateTasksScheduler(IDataRepository repository, Tracer trace, ApplicationManager manager)
        {
            IDictionary driverArgs = new Hashtable();

            //------------------- FileSystemCleanUpTask -------------------
            driverArgs["FileSystemCleanUpTaskTracer"] = tracer_.Clone(typeof (FileSystemCleanUpTask).Name);
            // Two days = 2 * 864,000,000,000 = 1,728,000,000,000 ticks, stored under
            // DeleteOlderThanTicks.
            TimeSpan deleteOlderThan = TimeSpan.FromDays(2);
            driverArgs["DeleteOlderThanTicks"] = deleteOlderThan.Ticks;
            driverArgs["PathsDelimiter"] = ";";

            // Based on the executing assembly's directory, not on appLocation_.
            string tempPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), RepositoriesConsts.RawBytesTempDir);

            // For example, a quarantine path Q and a temp path T produce "Q;T" as PathsToClear,
            // split again by the same ";" delimiter.
            string quarantine = AgentUtils.GetQuarantinePath();

            // adding both QuarantineFolder and TempFolder to be deleted
            driverArgs["PathsToClear"] = string.Join(driverArgs["PathsDelimiter"] as string, new string[] { quarantine, tempPath });

            //------------------- ApplicationManagerCacheCleanUp -------------------
            driverArgs["ApplicationManager"] = manager;
            driverArgs["AppMgrCleanUpTaskTracer"] = tracer_.Clone(typeof(ApplicationManagerCacheCleanUpTask).Name);

            string tasksSchedulerConfig = repository.GetData("scheduledTasksConfig", true);

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the stored XML are not
            // fetched.
            doc.XmlResolver = null;
            doc.LoadXml(tasksSchedulerConfig);

            TasksScheduler scheduler = new TasksScheduler(tracer_.Clone(typeof(TasksScheduler).Name), doc.DocumentElement, driverArgs);

            scheduler.TasksStateManager = new DataStoreTasksStateManager(repository);
            return scheduler;
        }

        /// <summary>
        /// Relative database paths are joined with appLocation_. Every call goes through
        /// GetDbPassword, which can throw FileNotFoundException before a password is cached.
        /// </summary>
        private IDBProvider GetDBProvider_(Tracer tracer, string dbPath)
        {
            return new SQLiteDBProvider(tracer, new DBInfo(GetDbPassword(), Path.Combine(appLocation_, dbPath), PolicyUpdaterConsts.DbProvider));
        }

        /// <summary>
        /// Chooses the event transport from two boolean settings, read under the Email and
        /// SyslogServer logging property names. The web-service data tunnel wins when both are
        /// true, the file-system transmitter is used when only the second is true, and neither
        /// leads to an SOperationAbortedException with E_FAIL. The casts throw if a setting is
        /// missing or not a boolean.
        /// </summary>
        public IEventTransmitter GetEventTransmitter(IConfiguration serviceConfig, CertificateStoreTamperedDelegate tamperedCallback)
        {
            bool submitEventsToWebService = (bool)serviceConfig[SettingsPolicyProperties.LoggingProperties.Email.ToString()];
            bool submitEventsToSharedFolder = (bool)serviceConfig[SettingsPolicyProperties.LoggingProperties.SyslogServer.ToString()];

            tracer_.Info("submitEventsToWebService is {0} submitEventsToSharedFolder is {1}",
                    submitEventsToWebService.ToString(),
                    submitEventsToSharedFolder.ToString());

            if (submitEventsToWebService.Equals(true))
            {
                return CreateDataTunnelTransmitter_(serviceConfig, tamperedCallback);
            }
            
            if (submitEventsToSharedFolder.Equals(true))
            {
                return CreateFileSystemTransmitter_(serviceConfig);
            }
            
            throw new SOperationAbortedException(Errors.E_FAIL, "Submit events configuration is invalid, must be 'WebService' or 'SharedFolder'");
        }

        private IEventTransmitter CreateDataTunnelTransmitter_(IConfiguration serviceConfig, CertificateStoreTamperedDelegate tamperedCallback)
        {
            Tracer dtt_tracer = tracer_.Clone("DataTunnelTransmitter");
            tracer_.Info("Generate DataTunnel Transmitter");
            DataTunnelClientManager eventsDTClient = CreateEventsDataTunnelClientManager(tamperedCallback, serviceConfig);
            // The client is initialized here, before the transmitter wraps it.
            eventsDTClient.Init();
            return new DataTunnelTransmitter(eventsDTClient, serviceConfig, "[$$$DemoToken$$$]", dtt_tracer);
        }

        /// <summary>
        /// Reads four settings, each empty when missing. If either the second or the fourth is
        /// empty, the short constructor is used and the third is ignored. Shadows always go to a
        /// "Shadows" folder under the base path, so an empty base path yields the relative path
        /// "Shadows".
        /// </summary>
        private IEventTransmitter CreateFileSystemTransmitter_(IConfiguration serviceConfig)
        {
            Tracer fst_tracer = tracer_.Clone("FileSystemEventTransmitter");
            tracer_.Info("Generate File System Transmitter");

            string baseOutputPath = GetStringFromConfig_(serviceConfig, SettingsPolicyProperties.LoggingProperties.SyslogAddress.ToString());
            string userArgs = GetStringFromConfig_(serviceConfig, SettingsPolicyProperties.LoggingProperties.SyslogPort.ToString());
            string fileName = GetStringFromConfig_(serviceConfig, SettingsPolicyProperties.LoggingProperties.SyslogSource.ToString());
            string nameOfTransmittedFile = GetStringFromConfig_(serviceConfig, SettingsPolicyProperties.LoggingProperties.SyslogMessagesType.ToString());

            if (userArgs.Equals(string.Empty) || nameOfTransmittedFile.Equals(string.Empty))
            {
                return new FileSystemEventTransmitter(baseOutputPath, Path.Combine(baseOutputPath, @"Shadows"), fst_tracer);
            }

            return new FileSystemEventTransmitter(baseOutputPath, Path.Combine(baseOutputPath, @"Shadows"), fst_tracer, userArgs, fileName, nameOfTransmittedFile);
        }

        /// <summary>
        /// Missing items give string.Empty. Convert.ToString also turns a stored null into an empty
        /// string, so callers never get null.
        /// </summary>
        private static string GetStringFromConfig_(IConfiguration config, string itemName)
        {
            if (!config.HasItem(itemName))
            {
                return string.Empty;
            }

            return Convert.ToString(config[itemName]);
        }

        /// <summary>
        /// The thread is a foreground thread, so the process does not exit until the cleanup
        /// finishes. Lowest priority keeps it from competing with other agent work. Only files and
        /// folders created before the given time are removed.
        /// </summary>
        public void DeleteTextExtractionFolder(DateTime now)
        {
            Thread deleteExtractionFolder =
                new Thread(DeleteTextExtractorFolders_)
                    {
                        IsBackground = false,
                        Priority = ThreadPriority.Lowest,
                        Name = @"Delete text extractor thread"
                    };

            deleteExtractionFolder.Start(now);
        }

        private void DeleteTextExtractorFolders_(object timeObj)
        {
            // The thread start argument arrives as object and is unboxed here. Anything other than
            // a boxed DateTime would throw inside the thread.
            DateTime time = (DateTime) timeObj;
            string extractionFolder = Path.Combine(AgentUtils.GetDataProtectionAgentFolder(), TextExtractorConsts.ExtractionDir);
            DirectoryInfo di = new DirectoryInfo(extractionFolder);
            DeleteOldDirectory_(di, time);
        }

        /// <summary>
        /// Depth-first cleanup: first the files of this folder, then each subfolder is cleaned
        /// recursively and deleted if it was created before the time. The folder passed in is never
        /// deleted itself. Errors are logged and skipped, so one locked item does not stop the
        /// rest.
        /// </summary>
        private void DeleteOldDirectory_(DirectoryInfo di, DateTime time)
        {
            // starting by deleting the files
            DeleteOldDirectoryContent_(di, time);

            DirectoryInfo[] subDirs = null;
            // delete current directory sub directories
            try
            {
                if (di.Exists)
                {
                    subDirs = di.GetDirectories();
                }
            }
            catch (Exception ex)
            {
                tracer_.Warning(ex, "Could not get subdirectories of {0}", di.FullName);
            }

            if (subDirs == null)
            {
                return;
            }

            foreach (DirectoryInfo subDir in subDirs)
            {
                DeleteOldDirectory_(subDir, time);
                try
                {
                    // DirectoryInfo.Delete without the recursive flag fails on a folder that still
                    // holds newer files. That exception is caught, so such folders stay. For
                    // example, a folder created yesterday containing a file created after the
                    // cutoff remains.
                    if (subDir.CreationTime < time)
                    {
                        subDir.Delete();
                    }
                }
                catch (Exception ex)
                {
                    tracer_.Warning(ex, "Could not delete file {0}", subDir.FullName);
                }
            }
        }

        /// <summary>
        /// Deletes each file in the folder created before the time. A folder that does not exist,
        /// or cannot be listed, is skipped after logging.
        /// </summary>
        private void DeleteOldDirectoryContent_(DirectoryInfo di, DateTime time)
        {
            FileInfo[] files = null;

            try
            {
                // we have to check to have permissions to list directory files
                if (di.Exists)
                {
                    files = di.GetFiles();
                }
            }
            catch (Exception ex)
            {
                tracer_.Warning(ex, "Could not get files from directory {0}", di.FullName);
            }

            if (files == null)
            {
                return;
            }

            foreach (FileInfo file in files)
            {
                try
                {
                    if (file.CreationTime < time)
                    {
                        file.Delete();
                    }
                }
                catch (Exception ex)
                {
                    tracer_.Warning(ex, "Could not delete file {0}", file.FullName);
                }
            }
        }

        /// <summary>
        /// Called from RegisterToPluginManager, so a new XML and a new binary input formatter are
        /// registered each time a plugin is registered.
        /// </summary>
        private static void CreateAndRegisterFormatters_()
        {
            // create formatters
            XMLInFormatter xmlInFormatter = new XMLInFormatter();
            BinaryInFormatter binInFormatter = new BinaryInFormatter();
            // register the formatters
            PluginManager.AddFormatter(xmlInFormatter);
            PluginManager.AddFormatter(binInFormatter);
        }

        /// <summary>
        /// Fills dispatcher settings from EventDispatcherConsts. It creates a fresh events
        /// repository, reuses the given shadow repository, and parses the built-in processing chain
        /// XML. It also adds the header read from the service configuration, the effective policies
        /// from the policy repository, and an encryptor bound to the events public key.
        /// </summary>
        private EventDispatcherInfo CreateEventDispatcherInfo_(DataCentricRepositoryUtilizer policyRep, Tracer tracer, IFileRepository shadowRepository, IConfiguration serviceConfig)
        {
            EventDispatcherInfo info = new EventDispatcherInfo();
            info.DefaultAction = EventDispatcherConsts.DefaultAction;
            info.EventSessionMaxMemorySize = EventDispatcherConsts.EventSessionMaxMemorySize;
            info.EventSessionMaxSize = EventDispatcherConsts.EventSessionMaxSize;
            info.EventSessionsTransmitLimit = EventDispatcherConsts.EventSessionTransmitLimit;
            info.EventsRepository = CreateEventRepository(tracer, serviceConfig);
            info.ShadowRepository = shadowRepository;
            info.RetransmitLimit = EventDispatcherConsts.RetransmissionLimit;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(EventDispatcherConsts.ProcessingChainXml);
            // The indexer returns the root eventProcessors element, or null if the root had
            // another name.
            info.ProcessingChainInitXml = doc["eventProcessors"];
            info.ProcessingChainConf = GetProcessingChainInitArgs_(tracer);

            info.SlgHeaderInfo = CreateEventDispatcherSlgHeader_(serviceConfig);
            info.EffectivePolicies = AgentUtils.GetEffectivePoliciesString(policyRep);
            info.EventSessionEncryptor = CreateEventSessionEncryptor_(tracer);
            return info;
        }

        /// <summary>
        /// The only init argument is "tracer", the key the chain XML names in its tracerKey
        /// attribute.
        /// </summary>
        private static IDictionary<string, object> GetProcessingChainInitArgs_(Tracer tracer)
        {
            return new Dictionary<string, object> { { "tracer", tracer } };
        }

        /// <summary>
        /// Reads values that FillServiceConfig stores. The casts throw if a key is missing or holds
        /// a different type, which is why that method must run first. The hardware type is always
        /// 0.
        /// </summary>
        private static IDictionary CreateEventDispatcherSlgHeader_(IConfiguration serviceConfig)
        {
            string computerName = (string)serviceConfig["ComputerName"];

            IDictionary slgHeader = new Hashtable();
            slgHeader[Event.Attributes.HeaderClientHost] = computerName;
            slgHeader[Event.Attributes.HeaderClientId] = computerName;
            // The stored value is unboxed to AgentTypes and written as its integer text. For
            // example, an agent type whose value is 2 is sent as "2".
            slgHeader[Event.Attributes.HeaderAgentType] = ((int)(AgentTypes)serviceConfig["AgentType"]).ToString();
            slgHeader[Event.Attributes.HeaderClientVersion] = serviceConfig["AgentVersionMajorMinor"];
            slgHeader[Event.Attributes.HeaderClientBuildNumber] = serviceConfig["AgentVersionBuild"];
            slgHeader[Event.Attributes.HeaderOSName] = (int)serviceConfig["OSName"];
            slgHeader[Event.Attributes.HeaderOSServicePack] = (int)serviceConfig["OSServicePack"];
            slgHeader[Event.Attributes.HeaderHardwareType] = 0;
            return slgHeader;
        }

        private EventSessionEncryptor CreateEventSessionEncryptor_(Tracer tracer)
        {
            ISecurityLayer ssl = SecurityLayerFactory.GetInstance();
            tracer.Info("_FillDispatcherInfoFromPolicy - Calling OpenKey in Secure Storage for EventsPublicKey");
            // The handle is not closed here. It is handed to the encryptor, and each call opens
            // another one.
            int eventsPubKeyHandle = ssl.OpenKey(EncryptionKeyIndexes.EventsPublicKey, SSLEncryptionAlgorithms.SSL_EA_RSA2048);
            tracer.Info("_FillDispatcherInfoFromPolicy - Called OpenKey in Secure Storage successfully");

            return new EventSessionEncryptor(eventsPubKeyHandle, tracer_.Clone("EventSessionEncryptor"));
        }

        /// <summary>
        /// Recreates the SQLite metadata file with the database password when it is missing. A
        /// failure is logged as fatal and rethrown. The repository then stores files in reposFolder
        /// under appLocation_ with a "temp" subfolder, and it keeps metadata through a provider
        /// opened on the same metadata path.
        /// </summary>
        private IFileRepository CreateFileRepository_(Tracer tracer, string metadataFileName, string reposFolder, IConfiguration mutableConfig,
                                                      DBFSFileRepository.FileModifiedHandler fileModifiedHandler)
        {
            string metaPath = Path.Combine(appLocation_, metadataFileName);
            if (!File.Exists(metaPath))
            {
                tracer.Warning("Recreating missing repository metadata file: '{0}'", metaPath);
                try
                {
                    DBFSFileRepository.CreateSQLiteMetadataDB(metaPath, GetDbPassword());
                }
                catch (Exception ex)
                {
                    tracer.Fatal(ex, "Failed to create repository metadata file: '{0}'", metaPath);
                    throw;
                }

            }
            IDBProvider metaRepDB = GetDBProvider_(tracer.CloneForSubComponent(typeof(IDBProvider)), metaPath);
            return new DBFSFileRepository(tracer, Path.Combine(appLocation_, reposFolder), @"temp", metaRepDB, fileModifiedHandler, mutableConfig);
        }

        /// <summary>
        /// Matches the POST parser to two channels, plain and secure HTTP POST bodies. Each
        /// condition is a separate single-entry dictionary, so a new dictionary is created for the
        /// second one instead of adding another entry to the first.
        /// </summary>
        private static ParserConfig CreateWebParserConfig_()
        {
            ParserConfig webConfig = new ParserConfig();
            webConfig.ContextConditions = new List<Dictionary<string, string>>();
            Dictionary<string, string> contextCondition = new Dictionary<string, string>();
            //http post
            contextCondition.Add("Channel", Channels.HttpPostBody.ToString());
            webConfig.ContextConditions.Add(contextCondition);
            contextCondition = new Dictionary<string, string>();
            //https post
            contextCondition.Add("Channel", Channels.SecureHttpPostBody.ToString());
            webConfig.ContextConditions.Add(contextCondition);
            webConfig.ParserAssembly = typeof (PostParser).Assembly.FullName;
            webConfig.ParserName = @"PostParser";
            webConfig.ParserType = typeof (PostParser).FullName;
            return webConfig;
        }

        /// <summary>
        /// The remote parser gets an empty list of context conditions. Its name depends on whether
        /// the OS is Windows. Its init info sets the retry flag to the text "True".
        /// </summary>
        private static ParserConfig CreateRemoteKVConfig_()
        {
            ParserConfig rmtConfig = new ParserConfig();
            rmtConfig.ContextConditions = new List<Dictionary<string, string>>();
            rmtConfig.ParserAssembly = typeof (RemoteParser).Assembly.FullName;
            rmtConfig.ParserType = typeof (RemoteParser).FullName;
            rmtConfig.ParserName = EnvironmentUtils.IsWindows() ? "KeyViewFileParser" : "KeyViewParser";
            rmtConfig.ParserInitInfo = new Dictionary<string, string>();
            rmtConfig.ParserInitInfo.Add("RemoteParserRetryOnRemoteFailure", true.ToString());
            return rmtConfig;
        }

        /// <summary>
        /// Persists scheduler task state in the data repository under each task's name. Values are
        /// stored as strings, so Read returns the stored text, not the object originally written.
        /// </summary>
        private class DataStoreTasksStateManager : TasksScheduler.ITasksStateManager
        {
            private IDataRepository store_;

            public DataStoreTasksStateManager(IDataRepository store)
            {
                store_ = store;
            }

            #region ITasksStateManager Members

            public void Write(string taskName, object value)
            {
                // Null values are ignored, so a null write leaves the previously stored value in
                // place.
                if (value == null)
                    return;
                store_.StoreData(taskName, value.ToString(), true);
            }

            public object Read(string taskName)
            {
                return store_.GetData(taskName, false);
            }

            #endregion

            #region IDisposable Members

            /// <summary>
            /// The repository is supplied from outside, so there is nothing to release here.
            /// </summary>
            public void Dispose()
            {
                // not used
            }

            #endregion
        }
    }
}
