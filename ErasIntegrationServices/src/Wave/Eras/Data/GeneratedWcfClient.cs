namespace Wave.Eras.Data {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PCRData", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class PCRData : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int PCRDataIdField;
        
        private System.Nullable<int> ProfileIdField;
        
        private System.Nullable<System.Guid> ProfileNetBootGUIDField;
        
        private string FullHostNameField;
        
        private System.Nullable<bool> SEDSecurityEnabledField;
        
        private string BIOSAdminHashField;
        
        private int DataSequenceNumberField;
        
        private System.Xml.XmlElement DataField;
        
        private System.DateTime CreationDateTimeField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PCRDataId {
            get {
                return this.PCRDataIdField;
            }
            set {
                this.PCRDataIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ProfileId {
            get {
                return this.ProfileIdField;
            }
            set {
                this.ProfileIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> ProfileNetBootGUID {
            get {
                return this.ProfileNetBootGUIDField;
            }
            set {
                this.ProfileNetBootGUIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string FullHostName {
            get {
                return this.FullHostNameField;
            }
            set {
                this.FullHostNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public System.Nullable<bool> SEDSecurityEnabled {
            get {
                return this.SEDSecurityEnabledField;
            }
            set {
                this.SEDSecurityEnabledField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string BIOSAdminHash {
            get {
                return this.BIOSAdminHashField;
            }
            set {
                this.BIOSAdminHashField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public int DataSequenceNumber {
            get {
                return this.DataSequenceNumberField;
            }
            set {
                this.DataSequenceNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public System.Xml.XmlElement Data {
            get {
                return this.DataField;
            }
            set {
                this.DataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public System.DateTime CreationDateTime {
            get {
                return this.CreationDateTimeField;
            }
            set {
                this.CreationDateTimeField = value;
            }
        }
    }

    /// <summary>
    /// Tpm Users Data Contract
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TpmUser", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class TpmUser : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int TpmUserIDField;
        
        private int ProfileIDField;
        
        private string UserSidField;
        
        private System.Nullable<System.Guid> SuperBlobUuidField;
        
        private System.DateTime TimeStampField;
        
        private System.Nullable<int> RightsField;
        
        private bool PasswordExpiredField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TpmUserID {
            get {
                return this.TpmUserIDField;
            }
            set {
                this.TpmUserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int ProfileID {
            get {
                return this.ProfileIDField;
            }
            set {
                this.ProfileIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string UserSid {
            get {
                return this.UserSidField;
            }
            set {
                this.UserSidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.Nullable<System.Guid> SuperBlobUuid {
            get {
                return this.SuperBlobUuidField;
            }
            set {
                this.SuperBlobUuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public System.DateTime TimeStamp {
            get {
                return this.TimeStampField;
            }
            set {
                this.TimeStampField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public System.Nullable<int> Rights {
            get {
                return this.RightsField;
            }
            set {
                this.RightsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public bool PasswordExpired {
            get {
                return this.PasswordExpiredField;
            }
            set {
                this.PasswordExpiredField = value;
            }
        }
    }

    /// <summary>
    /// Extended Profile Data Contract
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExtendedProfile", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class ExtendedProfile : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int IdField;
        
        private int ProfileIdField;
        
        private string ERASConnectorPathField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProfileId {
            get {
                return this.ProfileIdField;
            }
            set {
                this.ProfileIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string ERASConnectorPath {
            get {
                return this.ERASConnectorPathField;
            }
            set {
                this.ERASConnectorPathField = value;
            }
        }
    }

    /// <summary>
    /// AMT Data Contract.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Amt", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class Amt : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int AmtIdField;
        
        private int ProfileIdField;
        
        private string MEVersionField;
        
        private string CoreVersionField;
        
        private System.Nullable<byte> StatusField;
        
        private System.Nullable<byte> SubscriptionStatusField;
        
        private int AmtAuthModeIdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AmtId {
            get {
                return this.AmtIdField;
            }
            set {
                this.AmtIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProfileId {
            get {
                return this.ProfileIdField;
            }
            set {
                this.ProfileIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string MEVersion {
            get {
                return this.MEVersionField;
            }
            set {
                this.MEVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string CoreVersion {
            get {
                return this.CoreVersionField;
            }
            set {
                this.CoreVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public System.Nullable<byte> Status {
            get {
                return this.StatusField;
            }
            set {
                this.StatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public System.Nullable<byte> SubscriptionStatus {
            get {
                return this.SubscriptionStatusField;
            }
            set {
                this.SubscriptionStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public int AmtAuthModeId {
            get {
                return this.AmtAuthModeIdField;
            }
            set {
                this.AmtAuthModeIdField = value;
            }
        }
    }

    /// <summary>
    /// Business profiles mapping data object.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BusinessProfile", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class BusinessProfile : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid BusinessIdField;
        
        private int ProfileIdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid BusinessId {
            get {
                return this.BusinessIdField;
            }
            set {
                this.BusinessIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProfileId {
            get {
                return this.ProfileIdField;
            }
            set {
                this.ProfileIdField = value;
            }
        }
    }

    /// <summary>
    /// Hard Drive Data Object.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccessControlDrive", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Wave.Eras.Data.ProtectDrive))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Wave.Eras.Data.TrustedDrive))]
    public partial class AccessControlDrive : Wave.Eras.Data.HardDrive {
    }

    /// <summary>
    /// Trusted Drive Data Object.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TrustedDrive", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Wave.Eras.Data.ProtectDrive))]
    public partial class TrustedDrive : Wave.Eras.Data.AccessControlDrive {
    }

    /// <summary>
    /// Protect Drive Data Object.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProtectDrive", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class ProtectDrive : Wave.Eras.Data.TrustedDrive {
    }

    /// <summary>
    /// Disk drive data object
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DiskDrive", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class DiskDrive : Wave.Eras.Data.HardDrive {
    }

    /// <summary>
    /// Trusted Drive Users Data object.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TrustedDriveUser", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class TrustedDriveUser : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string ReportLogonNameField;
        
        private int TrustedDriveUserIDField;
        
        private int DeviceIDField;
        
        private string UserSidField;
        
        private System.Nullable<System.Guid> SuperBlobUuidField;
        
        private System.DateTime TimeStampField;
        
        private System.Nullable<int> RightsField;
        
        private bool PasswordExpiredField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReportLogonName {
            get {
                return this.ReportLogonNameField;
            }
            set {
                this.ReportLogonNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TrustedDriveUserID {
            get {
                return this.TrustedDriveUserIDField;
            }
            set {
                this.TrustedDriveUserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int DeviceID {
            get {
                return this.DeviceIDField;
            }
            set {
                this.DeviceIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string UserSid {
            get {
                return this.UserSidField;
            }
            set {
                this.UserSidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public System.Nullable<System.Guid> SuperBlobUuid {
            get {
                return this.SuperBlobUuidField;
            }
            set {
                this.SuperBlobUuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public System.DateTime TimeStamp {
            get {
                return this.TimeStampField;
            }
            set {
                this.TimeStampField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public System.Nullable<int> Rights {
            get {
                return this.RightsField;
            }
            set {
                this.RightsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public bool PasswordExpired {
            get {
                return this.PasswordExpiredField;
            }
            set {
                this.PasswordExpiredField = value;
            }
        }
    }

    /// <summary>
    /// Business devices mapping data object.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BusinessDevice", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class BusinessDevice : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid BusinessIdField;
        
        private int DeviceIDField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid BusinessId {
            get {
                return this.BusinessIdField;
            }
            set {
                this.BusinessIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DeviceID {
            get {
                return this.DeviceIDField;
            }
            set {
                this.DeviceIDField = value;
            }
        }
    }

    /// <summary>
    /// Bitlocker Volume Drive Data Object.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BitLockerVolume", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class BitLockerVolume : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Xml.XmlElement DataField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Xml.XmlElement Data {
            get {
                return this.DataField;
            }
            set {
                this.DataField = value;
            }
        }
    }
}


namespace Wave.Eras.Wcf {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SuperChallengeResult", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Wcf")]
    public partial class SuperChallengeResult : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string RecoveryPasswordField;
        
        private string RecoveryPasswordCrcField;
        
        private Wave.Eras.SuperChallengeResultStatus ResultField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecoveryPassword {
            get {
                return this.RecoveryPasswordField;
            }
            set {
                this.RecoveryPasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecoveryPasswordCrc {
            get {
                return this.RecoveryPasswordCrcField;
            }
            set {
                this.RecoveryPasswordCrcField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Wave.Eras.SuperChallengeResultStatus Result {
            get {
                return this.ResultField;
            }
            set {
                this.ResultField = value;
            }
        }
    }
    
    /// <summary>
    /// Contains AMT data from ERAS
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AmtInfo", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Wcf")]
    public partial class AmtInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Wave.Eras.Data.Amt AmtField;
        
        private string PowerStateField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Wave.Eras.Data.Amt Amt {
            get {
                return this.AmtField;
            }
            set {
                this.AmtField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PowerState {
            get {
                return this.PowerStateField;
            }
            set {
                this.PowerStateField = value;
            }
        }
    }
}
