using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using System.ServiceModel;
using Backend.Server;
using Admin.App.ErasIntegration.ErasService;

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
public partial class BiosStatus
{
    
    private bool hasMetaDataField;
    
    private bool isSupportedField;
    
    private bool systemPasswordExistsField;
    
    private bool adminPasswordExistsField;
    
    private bool hardDiskPasswordExistsField;
    
    [System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public bool HasMetaData
    {
        get
        {
            return this.hasMetaDataField;
        }
        set
        {
            this.hasMetaDataField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=1)]
    public bool IsSupported
    {
        get
        {
            return this.isSupportedField;
        }
        set
        {
            this.isSupportedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=2)]
    public bool SystemPasswordExists
    {
        get
        {
            return this.systemPasswordExistsField;
        }
        set
        {
            this.systemPasswordExistsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=3)]
    public bool AdminPasswordExists
    {
        get
        {
            return this.adminPasswordExistsField;
        }
        set
        {
            this.adminPasswordExistsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=4)]
    public bool HardDiskPasswordExists
    {
        get
        {
            return this.hardDiskPasswordExistsField;
        }
        set
        {
            this.hardDiskPasswordExistsField = value;
        }
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
public partial class PasswordEncodingRules
{
    
    private int upperCaseRequiredField;
    
    private int numeralsRequiredField;
    
    private int specialCharactersRequiredField;
    
    private bool upperCaseAllowedField;
    
    private bool numeralsAllowedField;
    
    private bool specialCharactersAllowedField;
    
    private int minPasswordLengthField;
    
    private int maxPasswordLengthField;
    
    [System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public int UpperCaseRequired
    {
        get
        {
            return this.upperCaseRequiredField;
        }
        set
        {
            this.upperCaseRequiredField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=1)]
    public int NumeralsRequired
    {
        get
        {
            return this.numeralsRequiredField;
        }
        set
        {
            this.numeralsRequiredField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=2)]
    public int SpecialCharactersRequired
    {
        get
        {
            return this.specialCharactersRequiredField;
        }
        set
        {
            this.specialCharactersRequiredField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=3)]
    public bool UpperCaseAllowed
    {
        get
        {
            return this.upperCaseAllowedField;
        }
        set
        {
            this.upperCaseAllowedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=4)]
    public bool NumeralsAllowed
    {
        get
        {
            return this.numeralsAllowedField;
        }
        set
        {
            this.numeralsAllowedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=5)]
    public bool SpecialCharactersAllowed
    {
        get
        {
            return this.specialCharactersAllowedField;
        }
        set
        {
            this.specialCharactersAllowedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=6)]
    public int MinPasswordLength
    {
        get
        {
            return this.minPasswordLengthField;
        }
        set
        {
            this.minPasswordLengthField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=7)]
    public int MaxPasswordLength
    {
        get
        {
            return this.maxPasswordLengthField;
        }
        set
        {
            this.maxPasswordLengthField = value;
        }
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
public partial class Partition
{
    
    private string volumeIDField;
    
    private string partitionLabelField;
    
    private string driveLetterField;
    
    private bool securityEnabledField;
    
    private int encryptionStatusField;
    
    private bool encryptionStatusFieldSpecified;
    
    private bool smartCardEnabledField;
    
    private int encryptionPercentageField;
    
    private bool encryptionPercentageFieldSpecified;
    
    private long capacityField;
    
    private bool capacityFieldSpecified;
    
    private long freeSpaceField;
    
    private bool freeSpaceFieldSpecified;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string VolumeID
    {
        get
        {
            return this.volumeIDField;
        }
        set
        {
            this.volumeIDField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string PartitionLabel
    {
        get
        {
            return this.partitionLabelField;
        }
        set
        {
            this.partitionLabelField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string DriveLetter
    {
        get
        {
            return this.driveLetterField;
        }
        set
        {
            this.driveLetterField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool SecurityEnabled
    {
        get
        {
            return this.securityEnabledField;
        }
        set
        {
            this.securityEnabledField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int EncryptionStatus
    {
        get
        {
            return this.encryptionStatusField;
        }
        set
        {
            this.encryptionStatusField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool EncryptionStatusSpecified
    {
        get
        {
            return this.encryptionStatusFieldSpecified;
        }
        set
        {
            this.encryptionStatusFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool SmartCardEnabled
    {
        get
        {
            return this.smartCardEnabledField;
        }
        set
        {
            this.smartCardEnabledField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int EncryptionPercentage
    {
        get
        {
            return this.encryptionPercentageField;
        }
        set
        {
            this.encryptionPercentageField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool EncryptionPercentageSpecified
    {
        get
        {
            return this.encryptionPercentageFieldSpecified;
        }
        set
        {
            this.encryptionPercentageFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public long Capacity
    {
        get
        {
            return this.capacityField;
        }
        set
        {
            this.capacityField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool CapacitySpecified
    {
        get
        {
            return this.capacityFieldSpecified;
        }
        set
        {
            this.capacityFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public long FreeSpace
    {
        get
        {
            return this.freeSpaceField;
        }
        set
        {
            this.freeSpaceField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool FreeSpaceSpecified
    {
        get
        {
            return this.freeSpaceFieldSpecified;
        }
        set
        {
            this.freeSpaceFieldSpecified = value;
        }
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
public abstract partial class Device
{
    
    private string deviceIdField;
    
    private string serialNumberField;
    
    private string modelField;
    
    private string firmwareRevisionField;
    
    private string securityFirmwareRevisionField;
    
    private bool isOwnedByErasField;
    
    private string ownerSidField;
    
    private int typeField;
    
    private string linkedDeviceIdField;
    
    private bool pendingField;
    
    public Device()
    {
        pendingField = false;
    }

    [System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public string DeviceId
    {
        get
        {
            return this.deviceIdField;
        }
        set
        {
            this.deviceIdField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=1)]
    public string SerialNumber
    {
        get
        {
            return this.serialNumberField;
        }
        set
        {
            this.serialNumberField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=2)]
    public string Model
    {
        get
        {
            return this.modelField;
        }
        set
        {
            this.modelField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=3)]
    public string FirmwareRevision
    {
        get
        {
            return this.firmwareRevisionField;
        }
        set
        {
            this.firmwareRevisionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=4)]
    public string SecurityFirmwareRevision
    {
        get
        {
            return this.securityFirmwareRevisionField;
        }
        set
        {
            this.securityFirmwareRevisionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=5)]
    public bool IsOwnedByEras
    {
        get
        {
            return this.isOwnedByErasField;
        }
        set
        {
            this.isOwnedByErasField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=6)]
    public string OwnerSid
    {
        get
        {
            return this.ownerSidField;
        }
        set
        {
            this.ownerSidField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=7)]
    public int Type
    {
        get
        {
            return this.typeField;
        }
        set
        {
            this.typeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=8)]
    public string LinkedDeviceId
    {
        get
        {
            return this.linkedDeviceIdField;
        }
        set
        {
            this.linkedDeviceIdField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool Pending
    {
        get
        {
            return this.pendingField;
        }
        set
        {
            this.pendingField = value;
        }
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
public partial class ErasError
{
    
    private FailureCode errorCodeField;
    
    private System.Nullable<TbsErrorCode> tbsErrorCodeField;
    
    private System.Nullable<long> tbsErrorCodeNumberField;
    
    private System.Nullable<TcgTpmErrorCode> tcgTpmErrorCodeField;
    
    private System.Nullable<long> tcgTpmErrorCodeNumberField;
    
    [System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public FailureCode ErrorCode
    {
        get
        {
            return this.errorCodeField;
        }
        set
        {
            this.errorCodeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
    public System.Nullable<TbsErrorCode> TbsErrorCode
    {
        get
        {
            return this.tbsErrorCodeField;
        }
        set
        {
            this.tbsErrorCodeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
    public System.Nullable<long> TbsErrorCodeNumber
    {
        get
        {
            return this.tbsErrorCodeNumberField;
        }
        set
        {
            this.tbsErrorCodeNumberField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
    public System.Nullable<TcgTpmErrorCode> TcgTpmErrorCode
    {
        get
        {
            return this.tcgTpmErrorCodeField;
        }
        set
        {
            this.tcgTpmErrorCodeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
    public System.Nullable<long> TcgTpmErrorCodeNumber
    {
        get
        {
            return this.tcgTpmErrorCodeNumberField;
        }
        set
        {
            this.tcgTpmErrorCodeNumberField = value;
        }
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
public partial class PhysicalPresenceRequest
{
    
    private PhysicalPresenceOperation operationField;
    
    private System.Nullable<System.DateTime> dateRequestedField;
    
    private bool completedField;
    
    private System.Nullable<System.DateTime> dateCompletedField;
    
    private ErasError errorField;
    
    private ErasError errorOfGetRequestField;
    
    private ErasError errorOfGetResponseField;
    
    [System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public PhysicalPresenceOperation Operation
    {
        get
        {
            return this.operationField;
        }
        set
        {
            this.operationField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
    public System.Nullable<System.DateTime> DateRequested
    {
        get
        {
            return this.dateRequestedField;
        }
        set
        {
            this.dateRequestedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=2)]
    public bool Completed
    {
        get
        {
            return this.completedField;
        }
        set
        {
            this.completedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
    public System.Nullable<System.DateTime> DateCompleted
    {
        get
        {
            return this.dateCompletedField;
        }
        set
        {
            this.dateCompletedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=4)]
    public ErasError Error
    {
        get
        {
            return this.errorField;
        }
        set
        {
            this.errorField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=5)]
    public ErasError ErrorOfGetRequest
    {
        get
        {
            return this.errorOfGetRequestField;
        }
        set
        {
            this.errorOfGetRequestField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=6)]
    public ErasError ErrorOfGetResponse
    {
        get
        {
            return this.errorOfGetResponseField;
        }
        set
        {
            this.errorOfGetResponseField = value;
        }
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
public partial class ForeignUser
{
    
    private string clientUserNameField;
    
    private string clientNetBIOSDomainNameField;
    
    private string clientUserSidField;
    
    private string objectGuidField;
    
    private string removedFromComputerField;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string ClientUserName
    {
        get
        {
            return this.clientUserNameField;
        }
        set
        {
            this.clientUserNameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string ClientNetBIOSDomainName
    {
        get
        {
            return this.clientNetBIOSDomainNameField;
        }
        set
        {
            this.clientNetBIOSDomainNameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string ClientUserSid
    {
        get
        {
            return this.clientUserSidField;
        }
        set
        {
            this.clientUserSidField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string ObjectGuid
    {
        get
        {
            return this.objectGuidField;
        }
        set
        {
            this.objectGuidField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string RemovedFromComputer
    {
        get
        {
            return this.removedFromComputerField;
        }
        set
        {
            this.removedFromComputerField = value;
        }
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
public partial class WaveKeySet
{
    
    private byte[] waikCertBlobField;
    
    private byte[] cksCertBlobField;
    
    private byte[] ckeCertBlobField;
    
    private byte[] gAIKCertBlobField;
    
    private int statusField;
    
    private bool statusFieldSpecified;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=0)]
    public byte[] WaikCertBlob
    {
        get
        {
            return this.waikCertBlobField;
        }
        set
        {
            this.waikCertBlobField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=1)]
    public byte[] CksCertBlob
    {
        get
        {
            return this.cksCertBlobField;
        }
        set
        {
            this.cksCertBlobField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=2)]
    public byte[] CkeCertBlob
    {
        get
        {
            return this.ckeCertBlobField;
        }
        set
        {
            this.ckeCertBlobField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=3)]
    public byte[] GAIKCertBlob
    {
        get
        {
            return this.gAIKCertBlobField;
        }
        set
        {
            this.gAIKCertBlobField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int Status
    {
        get
        {
            return this.statusField;
        }
        set
        {
            this.statusField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool StatusSpecified
    {
        get
        {
            return this.statusFieldSpecified;
        }
        set
        {
            this.statusFieldSpecified = value;
        }
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
public partial class User
{
    
    private string uuidField;
    
    private string superBlobUuidField;
    
    private string sidField;
    
    private System.DateTime timeStampField;
    
    private string userNameField;
    
    private string domainNameField;
    
    private int rightsField;
    
    private bool rightsFieldSpecified;
    
    private bool passwordExpiredField;
    
    private string logonNameField;
    
    [System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public string Uuid
    {
        get
        {
            return this.uuidField;
        }
        set
        {
            this.uuidField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=1)]
    public string SuperBlobUuid
    {
        get
        {
            return this.superBlobUuidField;
        }
        set
        {
            this.superBlobUuidField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=2)]
    public string Sid
    {
        get
        {
            return this.sidField;
        }
        set
        {
            this.sidField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=3)]
    public System.DateTime TimeStamp
    {
        get
        {
            return this.timeStampField;
        }
        set
        {
            this.timeStampField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=4)]
    public string UserName
    {
        get
        {
            return this.userNameField;
        }
        set
        {
            this.userNameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=5)]
    public string DomainName
    {
        get
        {
            return this.domainNameField;
        }
        set
        {
            this.domainNameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=6)]
    public int Rights
    {
        get
        {
            return this.rightsField;
        }
        set
        {
            this.rightsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool RightsSpecified
    {
        get
        {
            return this.rightsFieldSpecified;
        }
        set
        {
            this.rightsFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=7)]
    public bool PasswordExpired
    {
        get
        {
            return this.passwordExpiredField;
        }
        set
        {
            this.passwordExpiredField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string LogonName
    {
        get
        {
            return this.logonNameField;
        }
        set
        {
            this.logonNameField = value;
        }
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(TssProfile))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(TpmProfile))]
public abstract partial class BaseProfile
{
    
    private string specVersionField;
    
    private string manufacturerVersionField;
    
    private string manufacturerVersionInfoField;
    
    private string manufacturerIdField;
    
    private System.DateTime timeStampField;
    
    private string descriptionField;
    
    [System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public string SpecVersion
    {
        get
        {
            return this.specVersionField;
        }
        set
        {
            this.specVersionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=1)]
    public string ManufacturerVersion
    {
        get
        {
            return this.manufacturerVersionField;
        }
        set
        {
            this.manufacturerVersionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=2)]
    public string ManufacturerVersionInfo
    {
        get
        {
            return this.manufacturerVersionInfoField;
        }
        set
        {
            this.manufacturerVersionInfoField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=3)]
    public string ManufacturerId
    {
        get
        {
            return this.manufacturerIdField;
        }
        set
        {
            this.manufacturerIdField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public System.DateTime TimeStamp
    {
        get
        {
            return this.timeStampField;
        }
        set
        {
            this.timeStampField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Description
    {
        get
        {
            return this.descriptionField;
        }
        set
        {
            this.descriptionField = value;
        }
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
public partial class TssProfile : BaseProfile
{
    
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
public partial class TpmProfile : BaseProfile
{
    
    private byte[] endorsementPubKeyField;
    
    private byte[] srkPubKeyField;
    
    private bool isEnabledField;
    
    private bool isOwnedField;
    
    private bool isActivatedField;
    
    private bool isPhysicalClearDisabledField;
    
    private bool isOwnerClearDisabledField;
    
    private bool isPhysicalPresenceHardwareEnabledField;
    
    private bool isOwnershipAllowedField;
    
    private bool isSrkAuthCompatibleField;
    
    private bool isLockedField;
    
    private string toolkitVersionField;
    
    private string providerVersionField;
    
    private string mOFVersionField;
    
    private bool isWSKSPresentField;
    
    private int encryptionSettingField;
    
    private int signatureSettingField;
    
    private int signatureTimeoutField;
    
    private int lockDurationField;
    
    private bool isAuthLockOutField;
    
    private bool isWsksPendingField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=0)]
    public byte[] EndorsementPubKey
    {
        get
        {
            return this.endorsementPubKeyField;
        }
        set
        {
            this.endorsementPubKeyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=1)]
    public byte[] SrkPubKey
    {
        get
        {
            return this.srkPubKeyField;
        }
        set
        {
            this.srkPubKeyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=2)]
    public bool IsEnabled
    {
        get
        {
            return this.isEnabledField;
        }
        set
        {
            this.isEnabledField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=3)]
    public bool IsOwned
    {
        get
        {
            return this.isOwnedField;
        }
        set
        {
            this.isOwnedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=4)]
    public bool IsActivated
    {
        get
        {
            return this.isActivatedField;
        }
        set
        {
            this.isActivatedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=5)]
    public bool IsPhysicalClearDisabled
    {
        get
        {
            return this.isPhysicalClearDisabledField;
        }
        set
        {
            this.isPhysicalClearDisabledField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=6)]
    public bool IsOwnerClearDisabled
    {
        get
        {
            return this.isOwnerClearDisabledField;
        }
        set
        {
            this.isOwnerClearDisabledField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=7)]
    public bool IsPhysicalPresenceHardwareEnabled
    {
        get
        {
            return this.isPhysicalPresenceHardwareEnabledField;
        }
        set
        {
            this.isPhysicalPresenceHardwareEnabledField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=8)]
    public bool IsOwnershipAllowed
    {
        get
        {
            return this.isOwnershipAllowedField;
        }
        set
        {
            this.isOwnershipAllowedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=9)]
    public bool IsSrkAuthCompatible
    {
        get
        {
            return this.isSrkAuthCompatibleField;
        }
        set
        {
            this.isSrkAuthCompatibleField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=10)]
    public bool IsLocked
    {
        get
        {
            return this.isLockedField;
        }
        set
        {
            this.isLockedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=11)]
    public string ToolkitVersion
    {
        get
        {
            return this.toolkitVersionField;
        }
        set
        {
            this.toolkitVersionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=12)]
    public string ProviderVersion
    {
        get
        {
            return this.providerVersionField;
        }
        set
        {
            this.providerVersionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=13)]
    public string MOFVersion
    {
        get
        {
            return this.mOFVersionField;
        }
        set
        {
            this.mOFVersionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=14)]
    public bool IsWSKSPresent
    {
        get
        {
            return this.isWSKSPresentField;
        }
        set
        {
            this.isWSKSPresentField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=15)]
    public int EncryptionSetting
    {
        get
        {
            return this.encryptionSettingField;
        }
        set
        {
            this.encryptionSettingField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=16)]
    public int SignatureSetting
    {
        get
        {
            return this.signatureSettingField;
        }
        set
        {
            this.signatureSettingField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=17)]
    public int SignatureTimeout
    {
        get
        {
            return this.signatureTimeoutField;
        }
        set
        {
            this.signatureTimeoutField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=18)]
    public int LockDuration
    {
        get
        {
            return this.lockDurationField;
        }
        set
        {
            this.lockDurationField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=19)]
    public bool IsAuthLockOut
    {
        get
        {
            return this.isAuthLockOutField;
        }
        set
        {
            this.isAuthLockOutField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=20)]
    public bool IsWsksPending
    {
        get
        {
            return this.isWsksPendingField;
        }
        set
        {
            this.isWsksPendingField = value;
        }
    }
}
