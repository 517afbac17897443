using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;
using Wave.Eras.Data;
using WinSyatem_Proxies.WinSystem_Proxies_TelletixSvc2Hot;

[GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[Serializable()]
[XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
[Flags()]
public enum ControlVaultStates {
    
    Managed = 1,
    
    Unmanaged = 2,
    
    None = 4,
}


[GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[Serializable()]
[XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
[Flags()]
public enum BiosStates {
    
    SystemPasswordManaged = 1,
    
    AdminPasswordManaged = 2,
    
    HardDiskPasswordManaged = 4,
    
    Unmanaged = 8,
    
    None = 16,
}


[GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[Serializable()]
[XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
[Flags()]
public enum BitLockerStates {
    
    None = 1,
    
    Ready = 2,
    
    Initialized = 4,
    
    ProtectionOn = 8,
    
    ProtectionOff = 16,
    
    AutoUnlockEnabled = 32,
    
    AutoUnlockDisabled = 64,
    
    Suspended = 128,
    
    UsingPassword = 256,
    
    UsingStartupKey = 512,
    
    UsingTPM = 1024,
    
    UsingStartupPINTPM = 2048,
    
    UsingStartupKeyTPM = 4096,
    
    UsingStartupKeyPINTPM = 8192,
}


[GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[Serializable()]
[XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
public enum ERASTask {
    
    TDMUserManagement,
    
    TPMUserManagement,
    
    TDMPasswordReset,
    
    TPMPasswordReset,
    
    TPMReset,
    
    TDErase,
    
    TDMRecovery,
    
    TPMUnlock,
    
    General,
    
    TPMOwnership,
    
    ManipulateTPM,
    
    ManipulateTDM,
    
    ViewReport,
    
    ViewBiosPasswords,
    
    ManageBiosPasswords,
    
    ViewCVPasswords,
    
    ManageCVPasswords,
    
    ManageCVUsers,
    
    ERASAdministration,
    
    RegenerateTDRecoveryPassword,
    
    ManageTPMPCRs,
}


[GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[Serializable()]
[XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
public enum ERASOperation {
    
    AddRemoveTDMUser,
    
    AddRemoveTPMUser,
    
    ResetTDMUserPW,
    
    ResetTDMAdminPW,
    
    ResetTPMUserPW,
    
    ResetTPMOwnerPW,
    
    ClearTPMOwnership,
    
    EraseTD,
    
    ViewTDMRecoveryPW,
    
    ResetTPMAuthLockOut,
    
    RefreshPlatform,
    
    SearchPlatform,
    
    TakeTPMOwnership,
    
    ChangeTPMOwnership,
    
    ViewTPMSRK,
    
    EnableDisableTPM,
    
    RunTPMSelfTest,
    
    TPMPhysicalPresence,
    
    TDInitialization,
    
    ChangeTDAdministrator,
    
    EnableDisableTD,
    
    UpdateMBR,
    
    RegenerateTDRecoveryPW,
    
    ViewReport,
    
    ViewBiosAdminPassword,
    
    ViewBiosSystemPassword,
    
    ViewBiosHardDrivePassword,
    
    ManageBiosAdminPassword,
    
    ManageBiosSystemPassword,
    
    ManageBiosHardDrivePassword,
    
    ViewCVAdminPassword,
    
    ViewCVBiosFirmwarePassword,
    
    InitializeCV,
    
    UninitializeCV,
    
    ChangeCVAdminPassword,
    
    ChangeCVBiosFirmwarePassword,
    
    AddUserToCV,
    
    RemoveUserFromCV,
    
    ArchiveUserCV,
    
    RestoreUserCV,
    
    ChangeServerSettings,
    
    CollectTPMPCRs,
    
    WSKSCreation,
    
    ChangeTDProperty,
    
    ViewTDProperty,
}

[GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[ServiceContract(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService", ConfigurationName="ErasWebServiceSoap")]
public interface ErasWebServiceSoap {
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/IsERAS", ReplyAction="*")]
    [XmlSerializerFormat]
    IsERASResponse IsERAS(IsERASRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetCurrentUser", ReplyAction="*")]
    [XmlSerializerFormat]
    string GetCurrentUser();
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/CheckAccessByTaskTypeAndUserName", ReplyAction="*")]
    [XmlSerializerFormat]
    bool CheckAccessByTaskTypeAndUserName(ERASTask task, string name, string domain);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/CheckAccessByTaskTypeAndUpn", ReplyAction="*")]
    [XmlSerializerFormat]
    bool CheckAccessByTaskTypeAndUpn(ERASTask task, string upn);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/CheckAccessByOperationAndUpn", ReplyAction="*")]
    [XmlSerializerFormat]
    bool CheckAccessByOperationAndUpn(ERASOperation operation, string upn);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/DeserializeWindowsDomain", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    DeserializeWindowsDomainResponse DeserializeWindowsDomain(DeserializeWindowsDomainRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetPlatforms", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    GetPlatformsResponse GetPlatforms(GetPlatformsRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetPlatformsByPath", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    GetPlatformsByPathResponse GetPlatformsByPath(GetPlatformsByPathRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetPlatformsByPathForListView", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    GetPlatformsByPathForListViewResponse GetPlatformsByPathForListView(GetPlatformsByPathForListViewRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetPlatformByHostName", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    GetPlatformByHostNameResponse GetPlatformByHostName(GetPlatformByHostNameRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetPlatformWithMaxCountByHostName", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    GetPlatformWithMaxCountByHostNameResponse GetPlatformWithMaxCountByHostName(GetPlatformWithMaxCountByHostNameRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetPlatformsByTDSerialNumber", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    GetPlatformsByTDSerialNumberResponse GetPlatformsByTDSerialNumber(GetPlatformsByTDSerialNumberRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetPlatformsByRecoverySerialNumber", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    GetPlatformsByRecoverySerialNumberResponse GetPlatformsByRecoverySerialNumber(GetPlatformsByRecoverySerialNumberRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetPlatformsByUserLogin", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    GetPlatformsByUserLoginResponse GetPlatformsByUserLogin(GetPlatformsByUserLoginRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetUnknownHostRecoveryPassword", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    GetUnknownHostRecoveryPasswordResponse GetUnknownHostRecoveryPassword(GetUnknownHostRecoveryPasswordRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetPlatform", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    GetPlatformResponse GetPlatform(GetPlatformRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetCkeCertBlob", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    GetCkeCertBlobResponse GetCkeCertBlob(GetCkeCertBlobRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetComputerManagementConfig", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    GetComputerManagementConfigResponse GetComputerManagementConfig(GetComputerManagementConfigRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/FdeInitialize", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    FdeInitializeResponse FdeInitialize(FdeInitializeRequest request);

    [OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/GetStatistics", ReplyAction = "*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    [return: MessageParameter(Name = "Stat")]
    GetStatisticsResponse GetStatistics(GetStatisticsRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/SynchroizeDatabase", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    void SynchroizeDatabase();
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/FreeLicenses", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    void FreeLicenses();
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/CheckLicenses", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    void CheckLicenses();
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/ResetLicensesStatus", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    void ResetLicensesStatus();
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/ProfileADFix", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    void ProfileADFix();
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/ProfileADFixEx", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    void ProfileADFixEx();
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetInfo", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    ErasServiceInfo GetInfo();
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/GetCheckingName", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    string GetCheckingName();
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/Search100PlatformsByHostName", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    Search100PlatformsByHostNameResponse Search100PlatformsByHostName(Search100PlatformsByHostNameRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/SearchPlatformsByHostName", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    SearchPlatformsByHostNameResponse SearchPlatformsByHostName(SearchPlatformsByHostNameRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/SearchPlatformsByTDSerialNumber", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    SearchPlatformsByTDSerialNumberResponse SearchPlatformsByTDSerialNumber(SearchPlatformsByTDSerialNumberRequest request);
    
    [OperationContract(Action="http://www.galnotix.com/2006/XMLSchema/ErasService/SearchPlatformsByUserLogin", ReplyAction="*")]
    [XmlSerializerFormat]
    [ServiceKnownType(typeof(BaseProfile))]
    [ServiceKnownType(typeof(Device))]
    SearchPlatformsByUserLoginResponse SearchPlatformsByUserLogin(SearchPlatformsByUserLoginRequest request);
}
