#pragma warning disable 1591
using Admin.App.ErasIntegration.Service.ProxyLayer.ErasService;

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class ErasServiceClient : System.ServiceModel.ClientBase<IErasService>, IErasService {

    public ErasServiceClient() {
    }

    public ErasServiceClient(string endpointConfigurationName) :
            base(endpointConfigurationName) {
    }

    public ErasServiceClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress) {
    }

    public ErasServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress) {
    }

    public ErasServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
            base(binding, remoteAddress) {
    }

    public void ProfileADSyncEx() {
        base.Channel.ProfileADSyncEx();
    }

    public Wave.Eras.Data.ConfigurationProperty[] GetConfigurationProperties() {
        return base.Channel.GetConfigurationProperties();
    }

    public System.Collections.Generic.Dictionary<string, Wave.Eras.Data.ConfigurationProperty> GetConfigurationPropertyDictionary() {
        return base.Channel.GetConfigurationPropertyDictionary();
    }

    public void SetConfigurationProperties(Wave.Eras.Data.ConfigurationProperty[] properties) {
        base.Channel.SetConfigurationProperties(properties);
    }

    public Wave.Eras.Data.ConfigurationProperty[] ResetConfigurationProperties() {
        return base.Channel.ResetConfigurationProperties();
    }

    public string GetInstalledDisplayNameById(int id) {
        return base.Channel.GetInstalledDisplayNameById(id);
    }

    public bool GetWSKSEnabledGroupPolicy(string fullHostName) {
        return base.Channel.GetWSKSEnabledGroupPolicy(fullHostName);
    }

    public Wave.Eras.Data.SearchTrustedDriveResult[] SearchTDbyHostMnSn(string hostName, string modelName, string serialNumber) {
        return base.Channel.SearchTDbyHostMnSn(hostName, modelName, serialNumber);
    }

    public bool CreateErasSignCert(bool bRenew) {
        return base.Channel.CreateErasSignCert(bRenew);
    }

    public bool CreateErasEncryptionCert(bool bRenew) {
        return base.Channel.CreateErasEncryptionCert(bRenew);
    }

    public bool ServerLicenseIsTrial(string featureName, string license) {
        return base.Channel.ServerLicenseIsTrial(featureName, license);
    }

    public long InstallServerDemoLicense(string InstalledProductName, string RegPath) {
        return base.Channel.InstallServerDemoLicense(InstalledProductName, RegPath);
    }

    public bool IsShowLicenseUI(string featureName, string regPath, ref bool bLicenseExist, ref long licenseExistAndValid, ref bool bLicenseIsTrial, ref bool bLicenseIsEvalExpired, bool bFirstRun) {
        return base.Channel.IsShowLicenseUI(featureName, regPath, ref bLicenseExist, ref licenseExistAndValid, ref bLicenseIsTrial, ref bLicenseIsEvalExpired, bFirstRun);
    }

    public bool ServerLicenseIsExpired(out int numDays, string featureName, string license) {
        return base.Channel.ServerLicenseIsExpired(out numDays, featureName, license);
    }

    public long ServerLicenseReadRegistry(out string licenseStr, string regPath) {
        return base.Channel.ServerLicenseReadRegistry(out licenseStr, regPath);
    }

    public long ServerLicenseFulfillMerge(out string errStr, string featureName, string regPath, string gtlURL, string lac, bool overWrite) {
        return base.Channel.ServerLicenseFulfillMerge(out errStr, featureName, regPath, gtlURL, lac, overWrite);
    }

    public long ServerLicenseGetVersion(out string version, string featureName) {
        return base.Channel.ServerLicenseGetVersion(out version, featureName);
    }

    public Wave.Eras.Data.SearchTrustedDriveResult[] SearchTrustedDrive(string serialNumberSearchText, Wave.Eras.TrustedDriveStates criteria) {
        return base.Channel.SearchTrustedDrive(serialNumberSearchText, criteria);
    }

    public Wave.Eras.Data.SearchBitLockerDriveResult[] SearchBitLockerDrive(Wave.Eras.Data.BitLockerStates criteria) {
        return base.Channel.SearchBitLockerDrive(criteria);
    }

    public Wave.Eras.Data.TrustedDriveEraseCertificate GetLastEraseLog(string modelNumber, string serialNumber) {
        return base.Channel.GetLastEraseLog(modelNumber, serialNumber);
    }

    public int GetDisplayedPOCountByHostName(string SearchHostNameText) {
        return base.Channel.GetDisplayedPOCountByHostName(SearchHostNameText);
    }

    public Wave.Eras.Data.PostponedOperation[] GetAllDisplayedPOsByHostName(string SearchHostNameText) {
        return base.Channel.GetAllDisplayedPOsByHostName(SearchHostNameText);
    }

    public Wave.Eras.Data.PostponedOperation[] GetDisplayedPOsByHostName(string SearchHostNameText, int resultsPerPage, int pageNumber) {
        return base.Channel.GetDisplayedPOsByHostName(SearchHostNameText, resultsPerPage, pageNumber);
    }

    public int GetDisplayedPOCountByHostNameAndDeviceType(string SearchHostNameText, Wave.Eras.DeviceType SearchDeviceType) {
        return base.Channel.GetDisplayedPOCountByHostNameAndDeviceType(SearchHostNameText, SearchDeviceType);
    }

    public Wave.Eras.Data.PostponedOperation[] GetAllDisplayedPOsByHostNameAndDeviceType(string SearchHostNameText, Wave.Eras.DeviceType SearchDeviceType) {
        return base.Channel.GetAllDisplayedPOsByHostNameAndDeviceType(SearchHostNameText, SearchDeviceType);
    }

    public Wave.Eras.Data.PostponedOperation[] GetDisplayedPOsByHostNameAndDeviceType(string SearchHostNameText, Wave.Eras.DeviceType SearchDeviceType, int resultsPerPage, int pageNumber) {
        return base.Channel.GetDisplayedPOsByHostNameAndDeviceType(SearchHostNameText, SearchDeviceType, resultsPerPage, pageNumber);
    }

    public Wave.Eras.Data.PostponedOperation[] GetAllDisplayedPOsByHostNameAndDeviceId(string SearchHostNameText, string winDeviceId) {
        return base.Channel.GetAllDisplayedPOsByHostNameAndDeviceId(SearchHostNameText, winDeviceId);
    }

    public void CancelPostponedOperations(int[] OperationIDs) {
        base.Channel.CancelPostponedOperations(OperationIDs);
    }

    public void PausePostponedOperations(int[] OperationIDs) {
        base.Channel.PausePostponedOperations(OperationIDs);
    }

    public void ResumePostponedOperations(int[] OperationIDs) {
        base.Channel.ResumePostponedOperations(OperationIDs);
    }

    public bool IsPostponedOperationCompleted(out Wave.Eras.PostponedOperationStatus status, int operationId) {
        return base.Channel.IsPostponedOperationCompleted(out status, operationId);
    }

    public void GetPostponedOperationException(int operationId) {
        base.Channel.GetPostponedOperationException(operationId);
    }

    public void EnrollForeignClient(Wave.Eras.Data.EnrollingHost enrollingHost) {
        base.Channel.EnrollForeignClient(enrollingHost);
    }

    public Wave.Eras.Data.BiosLog[] SearchBiosLog(string operations, string logOperators, string targetComputers, string sourceComputers, string domainName, System.DateTime fromDate, System.DateTime toDate) {
        return base.Channel.SearchBiosLog(operations, logOperators, targetComputers, sourceComputers, domainName, fromDate, toDate);
    }

    public Wave.Eras.Data.BitLockerLog[] SearchBitLockerLog(string operations, string logOperators, int filterType, string filterValue, string sourceComputers, string domainName, System.DateTime fromDate, System.DateTime toDate) {
        return base.Channel.SearchBitLockerLog(operations, logOperators, filterType, filterValue, sourceComputers, domainName, fromDate, toDate);
    }

    public Wave.Eras.Data.V_EventLogReport[] SearchTDLog(string operations, string logOperators, int filterType, string filterValue, string sourceComputers, string domainName, System.DateTime fromDate, System.DateTime toDate) {
        return base.Channel.SearchTDLog(operations, logOperators, filterType, filterValue, sourceComputers, domainName, fromDate, toDate);
    }

    public Wave.Eras.Data.ControlVaultLog[] SearchControlVaultLog(string operations, string logOperators, string targetComputers, string sourceComputers, string domainName, System.DateTime fromDate, System.DateTime toDate) {
        return base.Channel.SearchControlVaultLog(operations, logOperators, targetComputers, sourceComputers, domainName, fromDate, toDate);
    }

    public Wave.Eras.Data.TPMLog[] SearchTPMLog(string operations, string logOperators, string targetComputers, string sourceComputers, string domainName, System.DateTime fromDate, System.DateTime toDate) {
        return base.Channel.SearchTPMLog(operations, logOperators, targetComputers, sourceComputers, domainName, fromDate, toDate);
    }

    public Wave.Eras.Data.DBServerLog[] SearchAllLog(string logOperators, string targetComputers, string sourceComputers, string domainName, System.DateTime fromDate, System.DateTime toDate, int pageNumber, int pageSize) {
        return base.Channel.SearchAllLog(logOperators, targetComputers, sourceComputers, domainName, fromDate, toDate, pageNumber, pageSize);
    }

    public void CheckinLicense(string productCode, string version, int seats) {
        base.Channel.CheckinLicense(productCode, version, seats);
    }

    public Wave.Eras.ErrorCode GetLicenseStatus() {
        return base.Channel.GetLicenseStatus();
    }

    public Wave.Eras.Data.GetLicenseCountResult GetLicenseUseDetails() {
        return base.Channel.GetLicenseUseDetails();
    }

    public void AddManagedDomain(string domainName) {
        base.Channel.AddManagedDomain(domainName);
    }

    public void RemoveManagedDomain(string domainName) {
        base.Channel.RemoveManagedDomain(domainName);
    }

    public int GetErasMaxLicenseCount() {
        return base.Channel.GetErasMaxLicenseCount();
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
public class IsERASRequest {

    public IsERASRequest() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
public class IsERASResponse {

    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=0)]
    public bool IsERASResult;

    public IsERASResponse() {
    }

    public IsERASResponse(bool IsERASResult) {
        this.IsERASResult = IsERASResult;
    }
}

namespace Wave.Eras.Data {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
    public class WindowsDomain {
        #pragma warning disable 1591

        [System.Xml.Serialization.XmlElementAttribute("Container", Order=0)]
        public AdContainer[] Container
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Path
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DN
        {
            get;
            set;
        }

        #pragma warning restore 1591
    }
}

#pragma warning restore 1591
