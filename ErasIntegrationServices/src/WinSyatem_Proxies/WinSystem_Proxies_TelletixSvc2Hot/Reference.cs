namespace WinSyatem_Proxies.WinSystem_Proxies_TelletixSvc2Hot {
    using System;
    using Wave.Eras;
    using Admin.App.ErasIntegration.ErasService;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    public class FdeDrive : Device {
        
        private bool initializedField;
        
        private bool securityEnabledField;
        
        private bool ataSecurityEnabledField;
        
        private bool lockedField;
        
        private string hostNameField;
        
        private int supportedPasswordEncodingSchemeField;
        
        private int usedPasswordEncodingSchemeField;
        
        private string volumeLablesField;
        
        private string securityBlobUidField;
        
        private bool primaryField;
        
        private int mbrUpdateField;
        
        private string mbrVersionField;
        
        private int percentageCompleteField;
        
        private int driveTypeField;
        
        private int maxUsersField;
        
        private global::User[] usersField;
        
        private Partition[] partitionsField;
        
        private System.Nullable<FailureCode> updateResultField;
        
        private string tdmMofVersionField;
        
        private string authenticationFactorsField;
        
        private int recoveryCheckBitsField;
        
        private int recoveryKeyLengthField;
        
        private int allowedLoginBeforeEnrollmentNumberField;
        
        private bool extendedUserAccountField;
        
        private bool smartCardEnabledField;
        
        private bool smartCardRequiredField;
        
        private bool enableFullMbrMeasurementField;
        
        private bool autoProvisioningField;
        
        private bool supportCRRP2Field;
        
        private bool cRRP2InitializedField;
        
        private string tagField;
        
        private string pendingDeviceIdField;
        
        private string pendingSecurityUidField;
        
        private bool allowTempUserPasswordField;
        
        private RecoveryMethod recoveryMethodField;
        
        private RecoveryMethod preferredRecoveryMethodField;
        
        private RecoveryMethod preferredUserRecoveryMethodField;
        
        private RecoveryMethod userRecoveryMethodField;
        
        private int userRecoveryKeyLengthField;
        
        private string recoverySerialNumberField;
        
        private bool asyncOpInProgressField;
        
        private string driveLayoutField;
        
        private bool remotelyManagedField;
        
        private bool ataSecurityIsSetField;
        
        private bool cachesLastUserField;
        
        private bool sSOPolicyEnabledField;
        
        private string pdConnectorVersionField;
        
        private PasswordEncodingRules passwordEncodingRulesField;
        
        private PasswordEncodingRules asciiPasswordEncodingRulesField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Initialized {
            get {
                return this.initializedField;
            }
            set {
                this.initializedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool SecurityEnabled {
            get {
                return this.securityEnabledField;
            }
            set {
                this.securityEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool AtaSecurityEnabled {
            get {
                return this.ataSecurityEnabledField;
            }
            set {
                this.ataSecurityEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool Locked {
            get {
                return this.lockedField;
            }
            set {
                this.lockedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string HostName {
            get {
                return this.hostNameField;
            }
            set {
                this.hostNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int SupportedPasswordEncodingScheme {
            get {
                return this.supportedPasswordEncodingSchemeField;
            }
            set {
                this.supportedPasswordEncodingSchemeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int UsedPasswordEncodingScheme {
            get {
                return this.usedPasswordEncodingSchemeField;
            }
            set {
                this.usedPasswordEncodingSchemeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string VolumeLables {
            get {
                return this.volumeLablesField;
            }
            set {
                this.volumeLablesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string SecurityBlobUid {
            get {
                return this.securityBlobUidField;
            }
            set {
                this.securityBlobUidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public bool Primary {
            get {
                return this.primaryField;
            }
            set {
                this.primaryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public int MbrUpdate {
            get {
                return this.mbrUpdateField;
            }
            set {
                this.mbrUpdateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string MbrVersion {
            get {
                return this.mbrVersionField;
            }
            set {
                this.mbrVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public int PercentageComplete {
            get {
                return this.percentageCompleteField;
            }
            set {
                this.percentageCompleteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public int DriveType {
            get {
                return this.driveTypeField;
            }
            set {
                this.driveTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public int MaxUsers {
            get {
                return this.maxUsersField;
            }
            set {
                this.maxUsersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=15)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public global::User[] Users {
            get {
                return this.usersField;
            }
            set {
                this.usersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=16)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Partition[] Partitions {
            get {
                return this.partitionsField;
            }
            set {
                this.partitionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=17)]
        public System.Nullable<FailureCode> UpdateResult {
            get {
                return this.updateResultField;
            }
            set {
                this.updateResultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string TdmMofVersion {
            get {
                return this.tdmMofVersionField;
            }
            set {
                this.tdmMofVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string AuthenticationFactors {
            get {
                return this.authenticationFactorsField;
            }
            set {
                this.authenticationFactorsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public int RecoveryCheckBits {
            get {
                return this.recoveryCheckBitsField;
            }
            set {
                this.recoveryCheckBitsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public int RecoveryKeyLength {
            get {
                return this.recoveryKeyLengthField;
            }
            set {
                this.recoveryKeyLengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public int AllowedLoginBeforeEnrollmentNumber {
            get {
                return this.allowedLoginBeforeEnrollmentNumberField;
            }
            set {
                this.allowedLoginBeforeEnrollmentNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public bool ExtendedUserAccount {
            get {
                return this.extendedUserAccountField;
            }
            set {
                this.extendedUserAccountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public bool SmartCardEnabled {
            get {
                return this.smartCardEnabledField;
            }
            set {
                this.smartCardEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public bool SmartCardRequired {
            get {
                return this.smartCardRequiredField;
            }
            set {
                this.smartCardRequiredField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=26)]
        public bool EnableFullMbrMeasurement {
            get {
                return this.enableFullMbrMeasurementField;
            }
            set {
                this.enableFullMbrMeasurementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=27)]
        public bool AutoProvisioning {
            get {
                return this.autoProvisioningField;
            }
            set {
                this.autoProvisioningField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=28)]
        public bool SupportCRRP2 {
            get {
                return this.supportCRRP2Field;
            }
            set {
                this.supportCRRP2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=29)]
        public bool CRRP2Initialized {
            get {
                return this.cRRP2InitializedField;
            }
            set {
                this.cRRP2InitializedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=30)]
        public string Tag {
            get {
                return this.tagField;
            }
            set {
                this.tagField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=31)]
        public string PendingDeviceId {
            get {
                return this.pendingDeviceIdField;
            }
            set {
                this.pendingDeviceIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=32)]
        public string PendingSecurityUid {
            get {
                return this.pendingSecurityUidField;
            }
            set {
                this.pendingSecurityUidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=33)]
        public bool AllowTempUserPassword {
            get {
                return this.allowTempUserPasswordField;
            }
            set {
                this.allowTempUserPasswordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=34)]
        public RecoveryMethod RecoveryMethod {
            get {
                return this.recoveryMethodField;
            }
            set {
                this.recoveryMethodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=35)]
        public RecoveryMethod PreferredRecoveryMethod {
            get {
                return this.preferredRecoveryMethodField;
            }
            set {
                this.preferredRecoveryMethodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=36)]
        public RecoveryMethod PreferredUserRecoveryMethod {
            get {
                return this.preferredUserRecoveryMethodField;
            }
            set {
                this.preferredUserRecoveryMethodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=37)]
        public RecoveryMethod UserRecoveryMethod {
            get {
                return this.userRecoveryMethodField;
            }
            set {
                this.userRecoveryMethodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=38)]
        public int UserRecoveryKeyLength {
            get {
                return this.userRecoveryKeyLengthField;
            }
            set {
                this.userRecoveryKeyLengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=39)]
        public string RecoverySerialNumber {
            get {
                return this.recoverySerialNumberField;
            }
            set {
                this.recoverySerialNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=40)]
        public bool AsyncOpInProgress {
            get {
                return this.asyncOpInProgressField;
            }
            set {
                this.asyncOpInProgressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=41)]
        public string DriveLayout {
            get {
                return this.driveLayoutField;
            }
            set {
                this.driveLayoutField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=42)]
        public bool RemotelyManaged {
            get {
                return this.remotelyManagedField;
            }
            set {
                this.remotelyManagedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=43)]
        public bool AtaSecurityIsSet {
            get {
                return this.ataSecurityIsSetField;
            }
            set {
                this.ataSecurityIsSetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=44)]
        public bool CachesLastUser {
            get {
                return this.cachesLastUserField;
            }
            set {
                this.cachesLastUserField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=45)]
        public bool SSOPolicyEnabled {
            get {
                return this.sSOPolicyEnabledField;
            }
            set {
                this.sSOPolicyEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=46)]
        public string PdConnectorVersion {
            get {
                return this.pdConnectorVersionField;
            }
            set {
                this.pdConnectorVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=47)]
        public PasswordEncodingRules PasswordEncodingRules {
            get {
                return this.passwordEncodingRulesField;
            }
            set {
                this.passwordEncodingRulesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=48)]
        public PasswordEncodingRules AsciiPasswordEncodingRules {
            get {
                return this.asciiPasswordEncodingRulesField;
            }
            set {
                this.asciiPasswordEncodingRulesField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class FdeInitializeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=0)]
        public string hostName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=1)]
        public string deviceId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=2)]
        public string adminUsername;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] adminAuth;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=4)]
        public int passwordEncodingScheme;
        
        public FdeInitializeRequest() {
        }
        
        public FdeInitializeRequest(string hostName, string deviceId, string adminUsername, byte[] adminAuth, int passwordEncodingScheme) {
            this.hostName = hostName;
            this.deviceId = deviceId;
            this.adminUsername = adminUsername;
            this.adminAuth = adminAuth;
            this.passwordEncodingScheme = passwordEncodingScheme;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class FdeInitializeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=0)]
        public WinSyatem_Proxies.WinSystem_Proxies_TelletixSvc2Hot.FdeDrive FdeDrive;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=1)]
        public int licenseStatus;
        
        public FdeInitializeResponse() {
        }
        
        public FdeInitializeResponse(WinSyatem_Proxies.WinSystem_Proxies_TelletixSvc2Hot.FdeDrive FdeDrive, int licenseStatus) {
            this.FdeDrive = FdeDrive;
            this.licenseStatus = licenseStatus;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatistics", WrapperNamespace="http://www.galnotix.com/2006/XMLSchema/ErasService", 
        IsWrapped=true)]
    public class GetStatisticsRequest {
        
        public GetStatisticsRequest() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatisticsResponse", WrapperNamespace="http://www.galnotix.com/2006/XMLSchema/ErasService", 
        IsWrapped=true)]
    public class GetStatisticsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Wave.Eras.Data.ErasStatistics Stat;
        
        public GetStatisticsResponse() {
        }
        
        public GetStatisticsResponse(Wave.Eras.Data.ErasStatistics Stat) {
            this.Stat = Stat;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Search100PlatformsByHostNameRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=0)]
        public string ldapPath;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=1)]
        public string hostNameSearchTerm;
        
        public Search100PlatformsByHostNameRequest() {
        }
        
        public Search100PlatformsByHostNameRequest(string ldapPath, string hostNameSearchTerm) {
            this.ldapPath = ldapPath;
            this.hostNameSearchTerm = hostNameSearchTerm;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Search100PlatformsByHostNameResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=0)]
        public WinSyatem_Proxies.WinSystem_Proxies_TelletixSvc2Hot.ErasHostSet Hosts;
        
        public Search100PlatformsByHostNameResponse() {
        }
        
        public Search100PlatformsByHostNameResponse(WinSyatem_Proxies.WinSystem_Proxies_TelletixSvc2Hot.ErasHostSet Hosts) {
            this.Hosts = Hosts;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SearchPlatformsByHostNameRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=0)]
        public string ldapPath;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=1)]
        public string hostNameSearchTerm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=2)]
        public int maxRecordCount;
        
        public SearchPlatformsByHostNameRequest() {
        }
        
        public SearchPlatformsByHostNameRequest(string ldapPath, string hostNameSearchTerm, int maxRecordCount) {
            this.ldapPath = ldapPath;
            this.hostNameSearchTerm = hostNameSearchTerm;
            this.maxRecordCount = maxRecordCount;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SearchPlatformsByHostNameResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=0)]
        public WinSyatem_Proxies.WinSystem_Proxies_TelletixSvc2Hot.ErasHostSet Hosts;
        
        public SearchPlatformsByHostNameResponse() {
        }
        
        public SearchPlatformsByHostNameResponse(WinSyatem_Proxies.WinSystem_Proxies_TelletixSvc2Hot.ErasHostSet Hosts) {
            this.Hosts = Hosts;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SearchPlatformsByTDSerialNumberRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=0)]
        public string ldapPath;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=1)]
        public string serialNumberSearchTerm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=2)]
        public int maxRecords;
        
        public SearchPlatformsByTDSerialNumberRequest() {
        }
        
        public SearchPlatformsByTDSerialNumberRequest(string ldapPath, string serialNumberSearchTerm, int maxRecords) {
            this.ldapPath = ldapPath;
            this.serialNumberSearchTerm = serialNumberSearchTerm;
            this.maxRecords = maxRecords;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SearchPlatformsByTDSerialNumberResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=0)]
        public WinSyatem_Proxies.WinSystem_Proxies_TelletixSvc2Hot.ErasHostSet Hosts;
        
        public SearchPlatformsByTDSerialNumberResponse() {
        }
        
        public SearchPlatformsByTDSerialNumberResponse(WinSyatem_Proxies.WinSystem_Proxies_TelletixSvc2Hot.ErasHostSet Hosts) {
            this.Hosts = Hosts;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SearchPlatformsByUserLoginRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=0)]
        public string ldapPath;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=1)]
        public string userLoginSearchTerm;
        
        public SearchPlatformsByUserLoginRequest() {
        }
        
        public SearchPlatformsByUserLoginRequest(string ldapPath, string userLoginSearchTerm) {
            this.ldapPath = ldapPath;
            this.userLoginSearchTerm = userLoginSearchTerm;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SearchPlatformsByUserLoginResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", Order=0)]
        public WinSyatem_Proxies.WinSystem_Proxies_TelletixSvc2Hot.ErasHostSet Hosts;
        
        public SearchPlatformsByUserLoginResponse() {
        }
        
        public SearchPlatformsByUserLoginResponse(WinSyatem_Proxies.WinSystem_Proxies_TelletixSvc2Hot.ErasHostSet Hosts) {
            this.Hosts = Hosts;
        }
    }
}
