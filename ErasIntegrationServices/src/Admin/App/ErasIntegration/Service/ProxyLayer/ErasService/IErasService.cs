namespace Admin.App.ErasIntegration.Service.ProxyLayer.ErasService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="IErasService")]
    public interface IErasService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/ProfileADSyncEx", ReplyAction="http://tempuri.org/IErasService/ProfileADSyncExResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/ProfileADSyncExErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/ProfileADSyncExErasFatalExceptionFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        void ProfileADSyncEx();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetConfigurationProperties", ReplyAction="http://tempuri.org/IErasService/GetConfigurationPropertiesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/GetConfigurationPropertiesErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/GetConfigurationPropertiesErasFatalExceptionFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        Wave.Eras.Data.ConfigurationProperty[] GetConfigurationProperties();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetConfigurationPropertyDictionary", ReplyAction="http://tempuri.org/IErasService/GetConfigurationPropertyDictionaryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/GetConfigurationPropertyDictionaryErasExceptionF" +
            "ault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/GetConfigurationPropertyDictionaryErasFatalException" +
            "Fault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        System.Collections.Generic.Dictionary<string, Wave.Eras.Data.ConfigurationProperty> GetConfigurationPropertyDictionary();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/SetConfigurationProperties", ReplyAction="http://tempuri.org/IErasService/SetConfigurationPropertiesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/SetConfigurationPropertiesErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/SetConfigurationPropertiesErasFatalExceptionFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        void SetConfigurationProperties(Wave.Eras.Data.ConfigurationProperty[] properties);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/ResetConfigurationProperties", ReplyAction="http://tempuri.org/IErasService/ResetConfigurationPropertiesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/ResetConfigurationPropertiesErasExceptionFa" +
            "ult", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/ResetConfigurationPropertiesErasFatalExceptio" +
            "nFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        Wave.Eras.Data.ConfigurationProperty[] ResetConfigurationProperties();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetInstalledDisplayNameById", ReplyAction="http://tempuri.org/IErasService/GetInstalledDisplayNameByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/GetInstalledDisplayNameByIdErasExceptionFaul" +
            "t", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/GetInstalledDisplayNameByIdErasFatalExceptio" +
            "nFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        string GetInstalledDisplayNameById(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetWSKSEnabledGroupPolicy", ReplyAction="http://tempuri.org/IErasService/GetWSKSEnabledGroupPolicyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/GetWSKSEnabledGroupPolicyErasExceptionFaul" +
            "t", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/GetWSKSEnabledGroupPolicyErasFatalExceptio" +
            "nFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        bool GetWSKSEnabledGroupPolicy(string fullHostName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/SearchTDbyHostMnSn", ReplyAction="http://tempuri.org/IErasService/SearchTDbyHostMnSnResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/SearchTDbyHostMnSnErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/SearchTDbyHostMnSnErasFatalExceptionFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        Wave.Eras.Data.SearchTrustedDriveResult[] SearchTDbyHostMnSn(string hostName, string modelName, string serialNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/CreateErasSignCert", ReplyAction="http://tempuri.org/IErasService/CreateErasSignCertResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/CreateErasSignCertErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/CreateErasSignCertErasFatalExceptionFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        bool CreateErasSignCert(bool bRenew);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/CreateErasEncryptionCert", ReplyAction="http://tempuri.org/IErasService/CreateErasEncryptionCertResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/CreateErasEncryptionCertErasExceptionFa" +
            "ult", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/CreateErasEncryptionCertErasFatalExceptio" +
            "nFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        bool CreateErasEncryptionCert(bool bRenew);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/ServerLicenseIsTrial", ReplyAction="http://tempuri.org/IErasService/ServerLicenseIsTrialResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/ServerLicenseIsTrialErasExceptionFault" +
            "", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/ServerLicenseIsTrialErasFatalExceptionFau" +
            "lt", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        bool ServerLicenseIsTrial(string featureName, string license);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/InstallServerDemoLicense", ReplyAction="http://tempuri.org/IErasService/InstallServerDemoLicenseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/InstallServerDemoLicenseErasException" +
            "Fault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/InstallServerDemoLicenseErasFatalExcept" +
            "ionFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        long InstallServerDemoLicense(string InstalledProductName, string RegPath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/IsShowLicenseUI", ReplyAction="http://tempuri.org/IErasService/IsShowLicenseUIResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/IsShowLicenseUIErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/IsShowLicenseUIErasFatalExceptionFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        bool IsShowLicenseUI(string featureName, string regPath, ref bool bLicenseExist, ref long licenseExistAndValid, ref bool bLicenseIsTrial, ref bool bLicenseIsEvalExpired, bool bFirstRun);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/ServerLicenseIsExpired", ReplyAction="http://tempuri.org/IErasService/ServerLicenseIsExpiredResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/ServerLicenseIsExpiredErasExceptionFault" +
            "", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/ServerLicenseIsExpiredErasFatalExceptio" +
            "nFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        bool ServerLicenseIsExpired(out int numDays, string featureName, string license);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/ServerLicenseReadRegistry", ReplyAction="http://tempuri.org/IErasService/ServerLicenseReadRegistryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/ServerLicenseReadRegistryErasExceptionFau" +
            "lt", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/ServerLicenseReadRegistryErasFatalExcepti" +
            "onFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        long ServerLicenseReadRegistry(out string licenseStr, string regPath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/ServerLicenseFulfillMerge", ReplyAction="http://tempuri.org/IErasService/ServerLicenseFulfillMergeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/ServerLicenseFulfillMergeErasExceptionFa" +
            "ult", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/ServerLicenseFulfillMergeErasFatalExcepti" +
            "onFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        long ServerLicenseFulfillMerge(out string errStr, string featureName, string regPath, string gtlURL, string lac, bool overWrite);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/ServerLicenseGetVersion", ReplyAction="http://tempuri.org/IErasService/ServerLicenseGetVersionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/ServerLicenseGetVersionErasException" +
            "Fault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/ServerLicenseGetVersionErasFatalExcept" +
            "ionFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        long ServerLicenseGetVersion(out string version, string featureName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/SearchTrustedDrive", ReplyAction="http://tempuri.org/IErasService/SearchTrustedDriveResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/SearchTrustedDriveErasException" +
            "Fault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/SearchTrustedDriveErasFatalExcept" +
            "ionFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        Wave.Eras.Data.SearchTrustedDriveResult[] SearchTrustedDrive(string serialNumberSearchText, Wave.Eras.TrustedDriveStates criteria);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/SearchBitLockerDrive", ReplyAction="http://tempuri.org/IErasService/SearchBitLockerDriveResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/SearchBitLockerDriveErasException" +
            "Fault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/SearchBitLockerDriveErasFatalExcept" +
            "ionFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        Wave.Eras.Data.SearchBitLockerDriveResult[] SearchBitLockerDrive(Wave.Eras.Data.BitLockerStates criteria);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetLastEraseLog", ReplyAction="http://tempuri.org/IErasService/GetLastEraseLogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/GetLastEraseLogErasExceptionFault" +
            "", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/GetLastEraseLogErasFatalException" +
            "Fault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        Wave.Eras.Data.TrustedDriveEraseCertificate GetLastEraseLog(string modelNumber, string serialNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetDisplayedPOCountByHostName", ReplyAction="http://tempuri.org/IErasService/GetDisplayedPOCountByHostNameResponse")]
        int GetDisplayedPOCountByHostName(string SearchHostNameText);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetAllDisplayedPOsByHostName", ReplyAction="http://tempuri.org/IErasService/GetAllDisplayedPOsByHostNameResponse")]
        Wave.Eras.Data.PostponedOperation[] GetAllDisplayedPOsByHostName(string SearchHostNameText);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetDisplayedPOsByHostName", ReplyAction="http://tempuri.org/IErasService/GetDisplayedPOsByHostNameResponse")]
        Wave.Eras.Data.PostponedOperation[] GetDisplayedPOsByHostName(string SearchHostNameText, int resultsPerPage, int pageNumber);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetDisplayedPOCountByHostNameAndDeviceType", ReplyAction="http://tempuri.org/IErasService/GetDisplayedPOCountByHostNameAndDeviceTypeResponse")]
        int GetDisplayedPOCountByHostNameAndDeviceType(string SearchHostNameText, Wave.Eras.DeviceType SearchDeviceType);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetAllDisplayedPOsByHostNameAndDeviceType", ReplyAction="http://tempuri.org/IErasService/GetAllDisplayedPOsByHostNameAndDeviceTypeResponse")]
        Wave.Eras.Data.PostponedOperation[] GetAllDisplayedPOsByHostNameAndDeviceType(string SearchHostNameText, Wave.Eras.DeviceType SearchDeviceType);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetDisplayedPOsByHostNameAndDeviceType", ReplyAction="http://tempuri.org/IErasService/GetDisplayedPOsByHostNameAndDeviceTypeResponse")]
        Wave.Eras.Data.PostponedOperation[] GetDisplayedPOsByHostNameAndDeviceType(string SearchHostNameText, Wave.Eras.DeviceType SearchDeviceType, int resultsPerPage, int pageNumber);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetAllDisplayedPOsByHostNameAndDeviceId", ReplyAction="http://tempuri.org/IErasService/GetAllDisplayedPOsByHostNameAndDeviceIdResponse")]
        Wave.Eras.Data.PostponedOperation[] GetAllDisplayedPOsByHostNameAndDeviceId(string SearchHostNameText, string winDeviceId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/CancelPostponedOperations", ReplyAction="http://tempuri.org/IErasService/CancelPostponedOperationsResponse")]
        void CancelPostponedOperations(int[] OperationIDs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/PausePostponedOperations", ReplyAction="http://tempuri.org/IErasService/PausePostponedOperationsResponse")]
        void PausePostponedOperations(int[] OperationIDs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/ResumePostponedOperations", ReplyAction="http://tempuri.org/IErasService/ResumePostponedOperationsResponse")]
        void ResumePostponedOperations(int[] OperationIDs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/IsPostponedOperationCompleted", ReplyAction="http://tempuri.org/IErasService/IsPostponedOperationCompletedResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IErasService/IsPostponedOperationCompletedInvalidO" +
            "perationExceptionFault", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        bool IsPostponedOperationCompleted(out Wave.Eras.PostponedOperationStatus status, int operationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetPostponedOperationException", ReplyAction="http://tempuri.org/IErasService/GetPostponedOperationExceptionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/GetPostponedOperationExceptionErasExc" +
            "eptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        void GetPostponedOperationException(int operationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/EnrollForeignClient", ReplyAction="http://tempuri.org/IErasService/EnrollForeignClientResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/EnrollForeignClientErasExceptionFaul" +
            "t", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/EnrollForeignClientErasFatalExceptio" +
            "nFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        void EnrollForeignClient(Wave.Eras.Data.EnrollingHost enrollingHost);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/SearchBiosLog", ReplyAction="http://tempuri.org/IErasService/SearchBiosLogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/SearchBiosLogErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/SearchBiosLogErasFatalExceptionFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        Wave.Eras.Data.BiosLog[] SearchBiosLog(string operations, string logOperators, string targetComputers, string sourceComputers, string domainName, System.DateTime fromDate, System.DateTime toDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/SearchBitLockerLog", ReplyAction="http://tempuri.org/IErasService/SearchBitLockerLogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/SearchBitLockerLogErasExceptionFaul" +
            "t", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/SearchBitLockerLogErasFatalExceptio" +
            "nFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        Wave.Eras.Data.BitLockerLog[] SearchBitLockerLog(string operations, string logOperators, int filterType, string filterValue, string sourceComputers, string domainName, System.DateTime fromDate, System.DateTime toDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/SearchTDLog", ReplyAction="http://tempuri.org/IErasService/SearchTDLogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/SearchTDLogErasExceptionFault" +
            "", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/SearchTDLogErasFatalExceptionFa" +
            "ult", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        Wave.Eras.Data.V_EventLogReport[] SearchTDLog(string operations, string logOperators, int filterType, string filterValue, string sourceComputers, string domainName, System.DateTime fromDate, System.DateTime toDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/SearchControlVaultLog", ReplyAction="http://tempuri.org/IErasService/SearchControlVaultLogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/SearchControlVaultLogErasExceptionFau" +
            "lt", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/SearchControlVaultLogErasFatalExcepti" +
            "onFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        Wave.Eras.Data.ControlVaultLog[] SearchControlVaultLog(string operations, string logOperators, string targetComputers, string sourceComputers, string domainName, System.DateTime fromDate, System.DateTime toDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/SearchTPMLog", ReplyAction="http://tempuri.org/IErasService/SearchTPMLogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/SearchTPMLogErasExceptionFault" +
            "", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/SearchTPMLogErasFatalExceptionFa" +
            "ult", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        Wave.Eras.Data.TPMLog[] SearchTPMLog(string operations, string logOperators, string targetComputers, string sourceComputers, string domainName, System.DateTime fromDate, System.DateTime toDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/SearchAllLog", ReplyAction="http://tempuri.org/IErasService/SearchAllLogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/SearchAllLogErasExceptionFaul" +
            "t", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/SearchAllLogErasFatalExceptio" +
            "nFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        Wave.Eras.Data.DBServerLog[] SearchAllLog(string logOperators, string targetComputers, string sourceComputers, string domainName, System.DateTime fromDate, System.DateTime toDate, int pageNumber, int pageSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/CheckinLicense", ReplyAction="http://tempuri.org/IErasService/CheckinLicenseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/CheckinLicenseErasExceptionFault" +
            "", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/CheckinLicenseErasFatalExceptionF" +
            "ault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        void CheckinLicense(string productCode, string version, int seats);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetLicenseStatus", ReplyAction="http://tempuri.org/IErasService/GetLicenseStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/GetLicenseStatusErasExceptionFault" +
            "", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/GetLicenseStatusErasFatalExceptio" +
            "nFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        Wave.Eras.ErrorCode GetLicenseStatus();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetLicenseUseDetails", ReplyAction="http://tempuri.org/IErasService/GetLicenseUseDetailsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/GetLicenseUseDetailsErasExceptionF" +
            "ault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/GetLicenseUseDetailsErasFatalExcep" +
            "tionFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        Wave.Eras.Data.GetLicenseCountResult GetLicenseUseDetails();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/AddManagedDomain", ReplyAction="http://tempuri.org/IErasService/AddManagedDomainResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/AddManagedDomainErasExceptionFaul" +
            "t", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/AddManagedDomainErasFatalExceptio" +
            "nFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        void AddManagedDomain(string domainName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/RemoveManagedDomain", ReplyAction="http://tempuri.org/IErasService/RemoveManagedDomainResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/RemoveManagedDomainErasExceptionF" +
            "ault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/RemoveManagedDomainErasFatalExcep" +
            "tionFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        void RemoveManagedDomain(string domainName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErasService/GetErasMaxLicenseCount", ReplyAction="http://tempuri.org/IErasService/GetErasMaxLicenseCountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IErasService/GetErasMaxLicenseCountErasExceptio" +
            "nFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasFatalException), Action="http://tempuri.org/IErasService/GetErasMaxLicenseCountErasFatalE" +
            "xceptionFault", Name="ErasFatalException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
        int GetErasMaxLicenseCount();
    }
}
