using Admin.App.ErasIntegration;
using Wave.Eras.ClientIntegration.Backend;
using Wave.Eras.Data;
using WinSyatem_Proxies.WinSystem_Proxies_TelletixSvc2Hot;

/// <remarks/>
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class ErasWebServiceSoapClient : System.ServiceModel.ClientBase<ErasWebServiceSoap>, ErasWebServiceSoap {
    
    public ErasWebServiceSoapClient() {
    }
    
    public ErasWebServiceSoapClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    public ErasWebServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public ErasWebServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public ErasWebServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    IsERASResponse ErasWebServiceSoap.IsERAS(IsERASRequest request) {
        return base.Channel.IsERAS(request);
    }
    
    public bool IsERAS() {
        IsERASRequest inValue = new IsERASRequest();
        IsERASResponse retVal = ((ErasWebServiceSoap)(this)).IsERAS(inValue);
        return retVal.IsERASResult;
    }
    
    public string GetCurrentUser() {
        return base.Channel.GetCurrentUser();
    }
    
    public bool CheckAccessByTaskTypeAndUserName(ERASTask task, string name, string domain) {
        return base.Channel.CheckAccessByTaskTypeAndUserName(task, name, domain);
    }
    
    public bool CheckAccessByTaskTypeAndUpn(ERASTask task, string upn) {
        return base.Channel.CheckAccessByTaskTypeAndUpn(task, upn);
    }
    
    public bool CheckAccessByOperationAndUpn(ERASOperation operation, string upn) {
        return base.Channel.CheckAccessByOperationAndUpn(operation, upn);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    DeserializeWindowsDomainResponse ErasWebServiceSoap.DeserializeWindowsDomain(DeserializeWindowsDomainRequest request) {
        return base.Channel.DeserializeWindowsDomain(request);
    }
    
    public WindowsDomain DeserializeWindowsDomain(string path) {
        DeserializeWindowsDomainRequest inValue = new DeserializeWindowsDomainRequest();
        inValue.path = path;
        DeserializeWindowsDomainResponse retVal = ((ErasWebServiceSoap)(this)).DeserializeWindowsDomain(inValue);
        return retVal.Domain;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetPlatformsResponse ErasWebServiceSoap.GetPlatforms(GetPlatformsRequest request) {
        return base.Channel.GetPlatforms(request);
    }
    
    public ErasHostSet GetPlatforms(int scope) {
        GetPlatformsRequest inValue = new GetPlatformsRequest();
        inValue.scope = scope;
        GetPlatformsResponse retVal = ((ErasWebServiceSoap)(this)).GetPlatforms(inValue);
        return retVal.Hosts;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetPlatformsByPathResponse ErasWebServiceSoap.GetPlatformsByPath(GetPlatformsByPathRequest request) {
        return base.Channel.GetPlatformsByPath(request);
    }
    
    public ErasHostSet GetPlatformsByPath(string name, string path, SearchFilter filter) {
        GetPlatformsByPathRequest inValue = new GetPlatformsByPathRequest();
        inValue.name = name;
        inValue.path = path;
        inValue.filter = filter;
        GetPlatformsByPathResponse retVal = ((ErasWebServiceSoap)(this)).GetPlatformsByPath(inValue);
        return retVal.Hosts;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetPlatformsByPathForListViewResponse ErasWebServiceSoap.GetPlatformsByPathForListView(GetPlatformsByPathForListViewRequest request) {
        return base.Channel.GetPlatformsByPathForListView(request);
    }
    
    public ErasHostSet GetPlatformsByPathForListView(string name, string path, SearchFilter filter) {
        GetPlatformsByPathForListViewRequest inValue = new GetPlatformsByPathForListViewRequest();
        inValue.name = name;
        inValue.path = path;
        inValue.filter = filter;
        GetPlatformsByPathForListViewResponse retVal = ((ErasWebServiceSoap)(this)).GetPlatformsByPathForListView(inValue);
        return retVal.Hosts;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetPlatformByHostNameResponse ErasWebServiceSoap.GetPlatformByHostName(GetPlatformByHostNameRequest request) {
        return base.Channel.GetPlatformByHostName(request);
    }
    
    public ErasHostSet GetPlatformByHostName(string ldapDN, string hostNameSearchTerm) {
        GetPlatformByHostNameRequest inValue = new GetPlatformByHostNameRequest();
        inValue.ldapDN = ldapDN;
        inValue.hostNameSearchTerm = hostNameSearchTerm;
        GetPlatformByHostNameResponse retVal = ((ErasWebServiceSoap)(this)).GetPlatformByHostName(inValue);
        return retVal.Hosts;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetPlatformWithMaxCountByHostNameResponse ErasWebServiceSoap.GetPlatformWithMaxCountByHostName(GetPlatformWithMaxCountByHostNameRequest request) {
        return base.Channel.GetPlatformWithMaxCountByHostName(request);
    }
    
    public ErasHostSet GetPlatformWithMaxCountByHostName(string ldapDN, string hostNameSearchTerm, int maxRecordCount) {
        GetPlatformWithMaxCountByHostNameRequest inValue = new GetPlatformWithMaxCountByHostNameRequest();
        inValue.ldapDN = ldapDN;
        inValue.hostNameSearchTerm = hostNameSearchTerm;
        inValue.maxRecordCount = maxRecordCount;
        GetPlatformWithMaxCountByHostNameResponse retVal = ((ErasWebServiceSoap)(this)).GetPlatformWithMaxCountByHostName(inValue);
        return retVal.Hosts;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetPlatformsByTDSerialNumberResponse ErasWebServiceSoap.GetPlatformsByTDSerialNumber(GetPlatformsByTDSerialNumberRequest request) {
        return base.Channel.GetPlatformsByTDSerialNumber(request);
    }
    
    public ErasHostSet GetPlatformsByTDSerialNumber(string ldapDN, string serialNumber) {
        GetPlatformsByTDSerialNumberRequest inValue = new GetPlatformsByTDSerialNumberRequest();
        inValue.ldapDN = ldapDN;
        inValue.serialNumber = serialNumber;
        GetPlatformsByTDSerialNumberResponse retVal = ((ErasWebServiceSoap)(this)).GetPlatformsByTDSerialNumber(inValue);
        return retVal.Hosts;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetPlatformsByRecoverySerialNumberResponse ErasWebServiceSoap.GetPlatformsByRecoverySerialNumber(GetPlatformsByRecoverySerialNumberRequest request) {
        return base.Channel.GetPlatformsByRecoverySerialNumber(request);
    }
    
    public ErasHostSet GetPlatformsByRecoverySerialNumber(string ldapDN, string serialNumber) {
        GetPlatformsByRecoverySerialNumberRequest inValue = new GetPlatformsByRecoverySerialNumberRequest();
        inValue.ldapDN = ldapDN;
        inValue.serialNumber = serialNumber;
        GetPlatformsByRecoverySerialNumberResponse retVal = ((ErasWebServiceSoap)(this)).GetPlatformsByRecoverySerialNumber(inValue);
        return retVal.Hosts;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetPlatformsByUserLoginResponse ErasWebServiceSoap.GetPlatformsByUserLogin(GetPlatformsByUserLoginRequest request) {
        return base.Channel.GetPlatformsByUserLogin(request);
    }
    
    public ErasHostSet GetPlatformsByUserLogin(string ldapDN, string userLogin) {
        GetPlatformsByUserLoginRequest inValue = new GetPlatformsByUserLoginRequest();
        inValue.ldapDN = ldapDN;
        inValue.userLogin = userLogin;
        GetPlatformsByUserLoginResponse retVal = ((ErasWebServiceSoap)(this)).GetPlatformsByUserLogin(inValue);
        return retVal.Hosts;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetUnknownHostRecoveryPasswordResponse ErasWebServiceSoap.GetUnknownHostRecoveryPassword(GetUnknownHostRecoveryPasswordRequest request) {
        return base.Channel.GetUnknownHostRecoveryPassword(request);
    }
    
    public string GetUnknownHostRecoveryPassword(string uid) {
        GetUnknownHostRecoveryPasswordRequest inValue = new GetUnknownHostRecoveryPasswordRequest();
        inValue.uid = uid;
        GetUnknownHostRecoveryPasswordResponse retVal = ((ErasWebServiceSoap)(this)).GetUnknownHostRecoveryPassword(inValue);
        return retVal.GetUnknownHostRecoveryPasswordResult;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetPlatformResponse ErasWebServiceSoap.GetPlatform(GetPlatformRequest request) {
        return base.Channel.GetPlatform(request);
    }
    
    public ErasHost GetPlatform(string hostName) {
        GetPlatformRequest inValue = new GetPlatformRequest();
        inValue.hostName = hostName;
        GetPlatformResponse retVal = ((ErasWebServiceSoap)(this)).GetPlatform(inValue);
        return retVal.Host;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetCkeCertBlobResponse ErasWebServiceSoap.GetCkeCertBlob(GetCkeCertBlobRequest request) {
        return base.Channel.GetCkeCertBlob(request);
    }
    
    public byte[] GetCkeCertBlob(string hostName) {
        GetCkeCertBlobRequest inValue = new GetCkeCertBlobRequest();
        inValue.hostName = hostName;
        GetCkeCertBlobResponse retVal = ((ErasWebServiceSoap)(this)).GetCkeCertBlob(inValue);
        return retVal.GetCkeCertBlobResult;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetComputerManagementConfigResponse ErasWebServiceSoap.GetComputerManagementConfig(GetComputerManagementConfigRequest request) {
        return base.Channel.GetComputerManagementConfig(request);
    }
    
    public ComputerManagementConfig GetComputerManagementConfig() {
        GetComputerManagementConfigRequest inValue = new GetComputerManagementConfigRequest();
        GetComputerManagementConfigResponse retVal = ((ErasWebServiceSoap)(this)).GetComputerManagementConfig(inValue);
        return retVal.GetComputerManagementConfigResult;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    FdeInitializeResponse ErasWebServiceSoap.FdeInitialize(FdeInitializeRequest request) {
        return base.Channel.FdeInitialize(request);
    }
    
    public FdeDrive FdeInitialize(string hostName, string deviceId, string adminUsername, byte[] adminAuth, int passwordEncodingScheme, out int licenseStatus) {
        FdeInitializeRequest inValue = new FdeInitializeRequest();
        inValue.hostName = hostName;
        inValue.deviceId = deviceId;
        inValue.adminUsername = adminUsername;
        inValue.adminAuth = adminAuth;
        inValue.passwordEncodingScheme = passwordEncodingScheme;
        FdeInitializeResponse retVal = ((ErasWebServiceSoap)(this)).FdeInitialize(inValue);
        licenseStatus = retVal.licenseStatus;
        return retVal.FdeDrive;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetStatisticsResponse ErasWebServiceSoap.GetStatistics(GetStatisticsRequest request) {
        return base.Channel.GetStatistics(request);
    }
    
    public ErasStatistics GetStatistics() {
        GetStatisticsRequest inValue = new GetStatisticsRequest();
        GetStatisticsResponse retVal = ((ErasWebServiceSoap)(this)).GetStatistics(inValue);
        return retVal.Stat;
    }
    
    public void SynchroizeDatabase() {
        base.Channel.SynchroizeDatabase();
    }
    
    public void FreeLicenses() {
        base.Channel.FreeLicenses();
    }
    
    public void CheckLicenses() {
        base.Channel.CheckLicenses();
    }
    
    public void ResetLicensesStatus() {
        base.Channel.ResetLicensesStatus();
    }

    public void ProfileADFix() {
        base.Channel.ProfileADFix();
    }

    public void ProfileADFixEx() {
        base.Channel.ProfileADFixEx();
    }

    public ErasServiceInfo GetInfo() {
        return base.Channel.GetInfo();
    }
    
    public string GetCheckingName() {
        return base.Channel.GetCheckingName();
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    Search100PlatformsByHostNameResponse ErasWebServiceSoap.Search100PlatformsByHostName(Search100PlatformsByHostNameRequest request) {
        return base.Channel.Search100PlatformsByHostName(request);
    }
    
    public ErasHostSet Search100PlatformsByHostName(string ldapPath, string hostNameSearchTerm) {
        Search100PlatformsByHostNameRequest inValue = new Search100PlatformsByHostNameRequest();
        inValue.ldapPath = ldapPath;
        inValue.hostNameSearchTerm = hostNameSearchTerm;
        Search100PlatformsByHostNameResponse retVal = ((ErasWebServiceSoap)(this)).Search100PlatformsByHostName(inValue);
        return retVal.Hosts;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    SearchPlatformsByHostNameResponse ErasWebServiceSoap.SearchPlatformsByHostName(SearchPlatformsByHostNameRequest request) {
        return base.Channel.SearchPlatformsByHostName(request);
    }
    
    public ErasHostSet SearchPlatformsByHostName(string ldapPath, string hostNameSearchTerm, int maxRecordCount) {
        SearchPlatformsByHostNameRequest inValue = new SearchPlatformsByHostNameRequest();
        inValue.ldapPath = ldapPath;
        inValue.hostNameSearchTerm = hostNameSearchTerm;
        inValue.maxRecordCount = maxRecordCount;
        SearchPlatformsByHostNameResponse retVal = ((ErasWebServiceSoap)(this)).SearchPlatformsByHostName(inValue);
        return retVal.Hosts;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    SearchPlatformsByTDSerialNumberResponse ErasWebServiceSoap.SearchPlatformsByTDSerialNumber(SearchPlatformsByTDSerialNumberRequest request) {
        return base.Channel.SearchPlatformsByTDSerialNumber(request);
    }
    
    public ErasHostSet SearchPlatformsByTDSerialNumber(string ldapPath, string serialNumberSearchTerm, int maxRecords) {
        SearchPlatformsByTDSerialNumberRequest inValue = new SearchPlatformsByTDSerialNumberRequest();
        inValue.ldapPath = ldapPath;
        inValue.serialNumberSearchTerm = serialNumberSearchTerm;
        inValue.maxRecords = maxRecords;
        SearchPlatformsByTDSerialNumberResponse retVal = ((ErasWebServiceSoap)(this)).SearchPlatformsByTDSerialNumber(inValue);
        return retVal.Hosts;
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    SearchPlatformsByUserLoginResponse ErasWebServiceSoap.SearchPlatformsByUserLogin(SearchPlatformsByUserLoginRequest request) {
        return base.Channel.SearchPlatformsByUserLogin(request);
    }
    
    public ErasHostSet SearchPlatformsByUserLogin(string ldapPath, string userLoginSearchTerm) {
        SearchPlatformsByUserLoginRequest inValue = new SearchPlatformsByUserLoginRequest();
        inValue.ldapPath = ldapPath;
        inValue.userLoginSearchTerm = userLoginSearchTerm;
        SearchPlatformsByUserLoginResponse retVal = ((ErasWebServiceSoap)(this)).SearchPlatformsByUserLogin(inValue);
        return retVal.Hosts;
    }
}
namespace Caltavex.ErasIntegration {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Security.Principal;
    using System.Xml;

    using Caltavex.Common;
    using Caltavex.Common.Domain;
    using Caltavex.Utils.Config;
    using Caltavex.Utils.DB;
    using Caltavex.Utils.Licensing;
    using Caltavex.Utils.Scheduler;
    using Caltavex.Utils.Trace;
    using Caltavex.Utils.WinOS;
    using Caltavex.Utils.Xml;

    /// <summary>
    /// <para>
    /// A scheduled task for synchronizing ERAS platform information with the local database.
    /// Required init parameters (all are required):
    /// -impersonatorKey (Caltavex.Utils.WinOS.WindowsUserImpersonator Object): 
    ///		The impersonator object to use while synchronizing. The object is
    ///		added to the configuration with this key.
    /// -dbManagerFactoryKey (Caltavex.Utils.DB.IDBManagerFactory Object): 
    ///		The database manager factory to use to access the database. The object is
    ///		added to the configuration with this key.
    /// -syncRetriesIntervalMinutesKey (int): 
    ///		The sync retries interval in minutes. The value is
    ///		added to the configuration with this key.
    /// -licensingDSKey (Caltavex.Utils.Licensing.ILicensingDataSource Object): 
    ///		The licensing data source to use to check license. The object is
    ///		added to the configuration with this key.
    /// -dbConfigKey (Caltavex.Utils.Config.IConfiguration Object): 
    ///		The database configuration holding the ERAS integration settings. The object is
    ///		added to the configuration with this key.
    /// </para>
    /// </summary>
    public class ErasWebSyncTask : IInitializableScheduledTask {
        #region Member Declarations

        private const string ERAS_INTEGRATION_CONFIG_KEY_ = "erasIntegration";

        #region Consts

        private enum ConfigKeys_ {
            impersonatorKey,
            dbManagerFactoryKey,
            syncRetriesIntervalMinutesKey,
            licensingDSKey,
            dbConfigKey,
        };

        #endregion

        private int syncRetriesIntervalMinutes_;

        private WindowsUserImpersonator impersonator_;
        private IDBManagerFactory factory_;
        private Tracer tracer_;
        private IConfiguration dbConfig_;
        private ILicensingDataSource licenseDS_;

        #endregion

        #region Properties

        public string Name { get; private set; }

        #endregion

        #region Interface Implementation

        public void Init(string friendlyName, XmlElement initElement, IDictionary<string, Object> config) {
            Name = friendlyName;
            tracer_ = TracerFactory.GetTracer(typeof(ErasWebSyncTask));

            // Get the init parameters.
            string impersonatorKeyName = XmlUtils.GetAttributeValue(initElement, ConfigKeys_.impersonatorKey.ToString(), true);
            string factoryKeyName = XmlUtils.GetAttributeValue(initElement, ConfigKeys_.dbManagerFactoryKey.ToString(), true);
            string syncRetriesIntervalMinutesKeyName = XmlUtils.GetAttributeValue(initElement, ConfigKeys_.syncRetriesIntervalMinutesKey.ToString(), true);
            string licensingDSKeyName = XmlUtils.GetAttributeValue(initElement, ConfigKeys_.licensingDSKey.ToString(), true);
            string dbConfigKey = XmlUtils.GetAttributeValue(initElement, ConfigKeys_.dbConfigKey.ToString(), true);

            impersonator_ = (WindowsUserImpersonator)config[impersonatorKeyName];
            syncRetriesIntervalMinutes_ = (int)config[syncRetriesIntervalMinutesKeyName];
            factory_ = (IDBManagerFactory)config[factoryKeyName];
            licenseDS_ = (ILicensingDataSource)config[licensingDSKeyName];
            dbConfig_ = (IConfiguration)config[dbConfigKey];
        }

        public void Execute(bool scheduled, Object oldState, out Object newState) {
            tracer_.Debug("Starting ERAS Sync. Old state: {0}, Scheduled: {1}", oldState, scheduled.ToString());

            XmlElement previousState = (oldState != null) ? XmlUtils.LoadXml(oldState as string, false).DocumentElement : XmlUtils.LoadXml("<ErasWebSync/>", false).DocumentElement;

            tracer_.Info("Checking for ERAS license");
            ILicensingInfo licenseInfo = licenseDS_.GetLicensingInfo();

            tracer_.Info("Reading ERAS configuration");
            var erasConfig = default(ErasIntegrationConfig);

            if(licenseInfo.IsFeatureEnabled(ApplicationFeatures.ERAS.ToString()) && dbConfig_.HasItem(ERAS_INTEGRATION_CONFIG_KEY_)) {
                try {
                    erasConfig = new ErasIntegrationConfig(
                        (string) dbConfig_[ERAS_INTEGRATION_CONFIG_KEY_]
                    );
                }
                catch(Exception ex) {
                    tracer_.Error(ex, "Invalid ERAS configuration!");
                }
            }

            if(erasConfig != null) {
                using(WindowsUserImpersonator useImp = impersonator_) {
                    impersonator_.Impersonate();

                    var logic = new ErasWebSyncLogic(
                        new ErasDBWriter(factory_),
                        factory_,
                        previousState,
                        syncRetriesIntervalMinutes_,
                        dbConfig_,
                        erasConfig
                    );

                    logic.Execute(scheduled);
                }
            }

            newState = previousState.OuterXml;
        }

        #endregion
    }


    /// <summary>
    /// Synchronizes Eras platform information with local database.
    /// </summary>
    internal class ErasWebSyncLogic {
        #region Member Declarations
        private const string ERAS_INTEGRATION_CONFIG_KEY_ = "erasIntegration";

        private Tracer tracer_;
        private XmlElement config_;
        private IErasProfilePersist dataStore_;
        private IDBManagerFactory factory_;
        private ErasIntegrationConfig erasConfig_;

        private IConfiguration dbConfig_;

        private int syncRetriesIntervalMinutes_;

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes the synchronizer.
        /// </summary>
        public ErasWebSyncLogic(IErasProfilePersist dataStore, IDBManagerFactory factory, XmlElement config, int syncRetriesIntervalMinutes, IConfiguration dbConfig, ErasIntegrationConfig erasConfig) {
            tracer_ = TracerFactory.GetTracer(typeof(ErasWebSyncLogic));

            syncRetriesIntervalMinutes_ = syncRetriesIntervalMinutes;
            config_ = config;
            factory_ = factory;
            dataStore_ = dataStore;
            dbConfig_ = dbConfig;
            erasConfig_ = erasConfig;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Performs the Sync
        /// </summary>
        public void Execute(bool scheduled) {
            try {
                using(WindowsIdentity identity = WindowsIdentity.GetCurrent()) {
                    tracer_.Info("Synchronizing ERAS info using '{0}' credentials", identity.Name);
                }

                //Start a synchronization session.
                tracer_.Info("Marking ERAS DS for begin sync");
                dataStore_.BeginSync(false);

                bool bGotErasInfo = false;

                //Get all computer names in database.
                tracer_.Info("Getting all names from computers table");
                using(DataTable computers = GetComputerNames_()) {
                    tracer_.Info("Creating ERASDataFetcher");
                    ErasDataFetcher erasDataFetcher = new ErasDataFetcher(dbConfig_, erasConfig_);

                    foreach(DataRow computer in computers.Rows) {
                        //Query Eras server for information about the current computer.
                        ErasProfile erasProfile = erasDataFetcher.GetErasDetails(Convert.ToString(computer[0]));

                        //If we got a valid reply save the updated details.
                        if(erasProfile != null) {
                            bGotErasInfo = true;
                            dataStore_.StoreErasProfile(erasProfile);
                        }
                    }
                }

                //Tell the sync client that we're done syncing using this sync client.
                tracer_.Info("Marking ERAS DS for end sync");
                dataStore_.EndSync();

                if(bGotErasInfo) {
                    tracer_.Info("Setting last handshake with eras server");
                    erasConfig_.LastHandshake = DateTime.UtcNow;

                    try {
                        dbConfig_.AcquireModificationLock();
                        dbConfig_[ERAS_INTEGRATION_CONFIG_KEY_] = erasConfig_.ToString();
                    }
                    finally {
                        if(dbConfig_.HasModificationLock)
                            dbConfig_.ReleaseModificationLock();
                    }
                }
            }
            catch(Exception ex) {
                tracer_.Error(ex, "Eras Sync failed");
                throw;
            }
        }
        #endregion

        private DataTable GetComputerNames_() {
            DBManager dbManager = null;

            try {
                dbManager = factory_.AcquireConnectedDBManager();

                // Get the computer names from the computer models table
                var builder = dbManager.QueryBuilder;
                var statement = builder.Select(
                    new[] { builder.ColumnName("Name") },
                    new[] { builder.FromClause(Tables.COMPUTERMODEL.ToString()) },
                    null, null, null);

                return dbManager.Select(statement);
            }
            catch(Exception ex) {
                tracer_.Error(ex, "Failed getting computer names");
                throw;
            }
            finally {
                if(dbManager != null)
                    factory_.ReleaseDBManager(dbManager);
            }
        }

    }
}


[System.Diagnostics.DebuggerStepThrough]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class ProfileServiceClient : System.ServiceModel.ClientBase<IProfileService>, IProfileService {
    
    public ProfileServiceClient() {
    }
    
    public ProfileServiceClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    public ProfileServiceClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public ProfileServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public ProfileServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public void UpdateIPAddress(Wave.Server.DirectoryServices.ActiveDirectory.ComputerFacet computer, string ipAddress) {
        base.Channel.UpdateIPAddress(computer, ipAddress);
    }
    
    public void UpdateDnsHostName(Wave.Server.DirectoryServices.ActiveDirectory.ComputerFacet computer, string dnsHostName) {
        base.Channel.UpdateDnsHostName(computer, dnsHostName);
    }
    
    public string[] GetIPAddresses(Wave.Server.DirectoryServices.ActiveDirectory.ComputerFacet computer) {
        return base.Channel.GetIPAddresses(computer);
    }
    
    public Wave.Eras.Data.Profile GetProfileByNetBootGuid(System.Guid netBootGuid) {
        return base.Channel.GetProfileByNetBootGuid(netBootGuid);
    }
    
    public Wave.Eras.Data.Profile GetProfile(string fullHostName) {
        return base.Channel.GetProfile(fullHostName);
    }
    
    public int RefreshProfile(string fullHostName) {
        return base.Channel.RefreshProfile(fullHostName);
    }
    
    public void SubmitRefreshProfile(string fullHostName) {
        base.Channel.SubmitRefreshProfile(fullHostName);
    }
    
    public int GetSoftwareInventory(string fullHostName) {
        return base.Channel.GetSoftwareInventory(fullHostName);
    }
    
    public bool IsClientOnline(string fullHostName) {
        return base.Channel.IsClientOnline(fullHostName);
    }
    
    public string GetFullHostName(string hostName) {
        return base.Channel.GetFullHostName(hostName);
    }
    
    public bool RemoteUnlock(out string dispInfo, string fullHostName) {
        return base.Channel.RemoteUnlock(out dispInfo, fullHostName);
    }
    
    public bool RemotePowerControl(out string dispInfo, string fullHostName, Wave.Eras.RemotePowerOperation powerOperation) {
        return base.Channel.RemotePowerControl(out dispInfo, fullHostName, powerOperation);
    }
    
    public bool WaitForUnlock(out string dispInfo, string fullHostName) {
        return base.Channel.WaitForUnlock(out dispInfo, fullHostName);
    }
    
    public bool SubscribeWsEvent(out string dispInfo, string fullHostName) {
        return base.Channel.SubscribeWsEvent(out dispInfo, fullHostName);
    }
    
    public bool UnsubscribeWsEvent(out string dispInfo, string fullHostName) {
        return base.Channel.UnsubscribeWsEvent(out dispInfo, fullHostName);
    }
    
    public bool ListWsEventSubscription(out string dispInfo, string fullHostName) {
        return base.Channel.ListWsEventSubscription(out dispInfo, fullHostName);
    }
    
    public string GetPowerState(out string dispInfo, string fullHostName) {
        return base.Channel.GetPowerState(out dispInfo, fullHostName);
    }
    
    public Wave.Eras.Wcf.AmtInfo GetAmtInfo(out string dispInfo, string fullHostName) {
        return base.Channel.GetAmtInfo(out dispInfo, fullHostName);
    }
    
    public bool RefreshAmt(out string dispInfo, string fullHostName) {
        return base.Channel.RefreshAmt(out dispInfo, fullHostName);
    }
}
namespace Wave.Eras.Data {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfigurationProperty", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public class ConfigurationProperty : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string CategoryField;
        
        private string DisplayNameField;
        
        private string ExplainTextField;
        
        private bool IsUserAccessibleField;
        
        private string NameField;
        
        private string TypeNameField;
        
        private string ValueField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Category {
            get {
                return this.CategoryField;
            }
            set {
                this.CategoryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayName {
            get {
                return this.DisplayNameField;
            }
            set {
                this.DisplayNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExplainText {
            get {
                return this.ExplainTextField;
            }
            set {
                this.ExplainTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsUserAccessible {
            get {
                return this.IsUserAccessibleField;
            }
            set {
                this.IsUserAccessibleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TypeName {
            get {
                return this.TypeNameField;
            }
            set {
                this.TypeNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Value {
            get {
                return this.ValueField;
            }
            set {
                this.ValueField = value;
            }
        }
    }
}
