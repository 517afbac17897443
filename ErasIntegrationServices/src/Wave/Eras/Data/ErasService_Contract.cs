#pragma warning disable 1591
using Backend.Server;

namespace Wave.Eras.Data {
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
    public class ErasServiceHeader : System.Runtime.Serialization.IExtensibleDataObject {
        #pragma warning disable 1591

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string HostName
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string DomainName
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string OriginateCaller
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Nullable<System.Guid> BusinessID
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string OrignateCallerSid
        {
            get;
            set;
        }

        System.Runtime.Serialization.ExtensionDataObject System.Runtime.Serialization.IExtensibleDataObject.ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        #pragma warning restore 1591
    }
}

namespace Wave.Eras.Data {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
    public class AdContainer {
        #pragma warning disable 1591

        [System.Xml.Serialization.XmlElementAttribute("Container", Order=0)]
        public AdContainer[] Container
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string cn
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Type
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FullPath
        {
            get;
            set;
        }

        #pragma warning restore 1591
    }
}

namespace Wave.Eras.Data {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
    public class ErasServiceInfo {
        #pragma warning disable 1591

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Version
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ServiceAccountName
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string DomainName
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string DatabaseInstanceName
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string DatabaseServerName
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool DemoLicense
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int TotalLicenseCount
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public int RemainingLicenseCount
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string ErasPcaUrl
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string ErasCcaUrl
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=10)]
        public byte[] EncryptionCertificate
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=11)]
        public byte[] SigningCertificate
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public bool WsksDebugEnabled
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string LicenseEndDate
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public RecoveryMethod RecoveryMethod
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public int RsnShowBytes
        {
            get;
            set;
        }

        #pragma warning restore 1591
    }
}

namespace Wave.Eras.Data {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
    public class ErasStatistics {
        #pragma warning disable 1591

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.Xml.XmlElement DbStat
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.Xml.XmlElement EventStat
        {
            get;
            set;
        }

        #pragma warning restore 1591
    }
}

namespace Wave.Eras.Data {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
    public class DeviceManagementConfig {
        #pragma warning disable 1591

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool TDInitializeByErasField
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool TPMInitializeByErasField
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool BIOSInitializeByErasField
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool CVAdminInitializeByErasField
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool CVBiosFirmwareInitializeByErasField
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string AdminUsername
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string AdminPasswordId
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string AdminPassword
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public bool AddUsers
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public int PasswordEncodingScheme
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public bool InitializeAllTDDrives
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public bool InitFirstDrive
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string SystemBiosPassword
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string CVAdminPasswordField
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string CVBiosFirmwarePasswordField
        {
            get;
            set;
        }

        #pragma warning restore 1591
    }
}

namespace Wave.Eras.Data {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
    public class ComputerManagementConfig {
        #pragma warning disable 1591

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public DeviceManagementConfig TpmManagementConfig
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public DeviceManagementConfig FdeManagementConfig
        {
            get;
            set;
        }

        #pragma warning restore 1591
    }
}

namespace Wave.Eras.Data {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
    public class SearchFilter {
        #pragma warning disable 1591

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public TPMStates? tpmState
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public TrustedDriveStates? tdmState
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public BiosStates? biosState
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public ControlVaultStates? cvState
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public BitLockerStates? blState
        {
            get;
            set;
        }

        #pragma warning restore 1591
    }
}

namespace Wave.Eras.Data {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
    public class BitLockerStatus {
        #pragma warning disable 1591

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool IsLocked
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool IsReady
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool IsInitialized
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool ProtectionStatus
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool AutoUnlockStatus
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool Suspended
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool UsingPassword
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public bool UsingStartupKey
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public bool UsingTPM
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public bool UsingStartupPINTPM
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public bool UsingStartupKeyTPM
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public bool UsingStartupKeyPINTPM
        {
            get;
            set;
        }

        #pragma warning restore 1591
    }
}

namespace Wave.Eras.Data {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
    public class ControlVaultStatus {
        #pragma warning disable 1591

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool IsSupported
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool IsOwned
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool IsLocked
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ManagedState IsManaged
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool AdminPasswordExists
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool BiosFirmwarePasswordExists
        {
            get;
            set;
        }

        #pragma warning restore 1591
    }
}

#pragma warning restore 1591
