/*
 * Defines plain data-contract classes that carry a drive recovery record, a directory computer
 * record, and a device profile with its attached devices, agent details and archive entries.
 * Profile is the root of the object graph: it holds a Bios, a ControlVault, HardDrive and
 * SecureDevice arrays, ArchiveStore arrays and one ActiveAgentInfo. SecureDevice is the base for
 * Bios, ControlVault and HardDrive, and its KnownType list lets any of its seven subtypes travel
 * where the base type is declared. Every class keeps unknown XML in ExtensionData, either directly
 * or through SecureDevice. No class has logic beyond property accessors, so no call order is
 * needed.
 */
namespace Wave.Eras
{

    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="TrustedDriveRecoveryInfo", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    public partial class TrustedDriveRecoveryInfo : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// Filled by the serializer with any elements it reads but cannot bind to a member of this
        /// contract. It writes them back out on the next serialize, so a newer peer's extra data
        /// survives a read, modify and write cycle through this class.
        /// </summary>
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private uint CTRField;
        
        private uint CheckBitsField;
        
        private string LastChallengeField;
        
        /// <summary>
        /// Typed by the RecoveryMethod contract, so its wire form and allowed values come from that
        /// type, not from this class.
        /// </summary>
        private RecoveryMethod RecoveryMethodField;
        
        private string RecoverySerialNumberField;
        
        /// <summary>
        /// A plain int with no range check here, so any value written by a peer round-trips
        /// unchanged.
        /// </summary>
        private int SuperModeField;
        
        private string UserIdentificationNumberField;
        
        private uint VersionMajorField;
        
        private uint VersionMinorField;
        
        /// <summary>
        /// The serializer reads and writes this property itself. Replacing or clearing it drops the
        /// preserved unknown elements from the next serialized copy.
        /// </summary>
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// None of this class's members sets an Order, so all nine are written in ordinal name
        /// order. For example, CTR comes before CheckBits because the uppercase 'T' (0x54) sorts
        /// before the lowercase 'h' (0x68). The declaration order here happens to match.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public uint CTR {
            get {
                return this.CTRField;
            }
            set {
                this.CTRField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public uint CheckBits {
            get {
                return this.CheckBitsField;
            }
            set {
                this.CheckBitsField = value;
            }
        }
        
        /// <summary>
        /// EmitDefaultValue keeps its default of true, so a null string is still written, as a nil
        /// element. On reading, a missing element leaves the field null.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string LastChallenge {
            get {
                return this.LastChallengeField;
            }
            set {
                this.LastChallengeField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public RecoveryMethod RecoveryMethod {
            get {
                return this.RecoveryMethodField;
            }
            set {
                this.RecoveryMethodField = value;
            }
        }
        
        /// <summary>
        /// Carried as an opaque string. Nothing in this class checks its format or length.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string RecoverySerialNumber {
            get {
                return this.RecoverySerialNumberField;
            }
            set {
                this.RecoverySerialNumberField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int SuperMode {
            get {
                return this.SuperModeField;
            }
            set {
                this.SuperModeField = value;
            }
        }
        
        /// <summary>
        /// Carried as an opaque string. Nothing in this class checks its format or length.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string UserIdentificationNumber {
            get {
                return this.UserIdentificationNumberField;
            }
            set {
                this.UserIdentificationNumberField = value;
            }
        }
        
        /// <summary>
        /// VersionMajor and VersionMinor are independent uints. Nothing here orders or relates
        /// them, and either can be any value from 0 to 4294967295.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public uint VersionMajor {
            get {
                return this.VersionMajorField;
            }
            set {
                this.VersionMajorField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public uint VersionMinor {
            get {
                return this.VersionMinorField;
            }
            set {
                this.VersionMinorField = value;
            }
        }
    }
}


namespace Wave.Server.DirectoryServices.ActiveDirectory {
    
    
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ComputerFacet", Namespace="http://schemas.datacontract.org/2004/07/Wave.Server.DirectoryServices.ActiveD" +
        "irectory")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ComputerFacet : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// Holds elements from the incoming XML that match no member below, so they can be written
        /// back unchanged.
        /// </summary>
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string ADsPathField;
        
        private string CommonNameField;
        
        private string DistinguishedNameField;
        
        private string DomainNameField;
        
        private string NetBIOSField;
        
        private string OUPathField;
        
        private System.Nullable<System.Guid> ObjectGuidField;
        
        private string ObjectSidField;
        
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// These members have no Order, so they are written in ordinal name order. For example,
        /// OUPath comes before ObjectGuid because 'U' (0x55) sorts before 'b' (0x62). A reader that
        /// gets the elements in a different sequence does not bind the out-of-place ones to their
        /// members.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ADsPath {
            get {
                return this.ADsPathField;
            }
            set {
                this.ADsPathField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CommonName {
            get {
                return this.CommonNameField;
            }
            set {
                this.CommonNameField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DistinguishedName {
            get {
                return this.DistinguishedNameField;
            }
            set {
                this.DistinguishedNameField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DomainName {
            get {
                return this.DomainNameField;
            }
            set {
                this.DomainNameField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string NetBIOS {
            get {
                return this.NetBIOSField;
            }
            set {
                this.NetBIOSField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string OUPath {
            get {
                return this.OUPathField;
            }
            set {
                this.OUPathField = value;
            }
        }
        
        /// <summary>
        /// Being nullable, a missing value is written as a nil element rather than as a zeroed
        /// Guid. This lets a reader tell "no GUID" apart from an actual value.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> ObjectGuid {
            get {
                return this.ObjectGuidField;
            }
            set {
                this.ObjectGuidField = value;
            }
        }
        
        /// <summary>
        /// Kept as text. No SID parsing or validation happens in this class.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ObjectSid {
            get {
                return this.ObjectSidField;
            }
            set {
                this.ObjectSidField = value;
            }
        }
    }
}


namespace Wave.Eras.Data {
    
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="Profile", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class Profile : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// Holds unrecognised elements from a Profile payload so they survive being deserialized
        /// and then sent back.
        /// </summary>
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Bios BiosField;
        
        private ControlVault ControlVaultField;
        
        /// <summary>
        /// Declared as HardDrive[], so because of HardDrive's KnownType list, each entry may arrive
        /// as DiskDrive, AccessControlDrive, ProtectDrive or TrustedDrive.
        /// </summary>
        private HardDrive[] DrivesField;

        private int IdField;

        private System.Guid GuidField;

        /// <summary>
        /// Raw XML carried as-is. Its content is not validated or mapped to members here.
        /// </summary>
        private System.Xml.XmlElement DataField;

        private string FullHostNameField;

        private System.DateTime CreationTimeField;

        private System.DateTime LastUpdateTimeField;

        private bool ActiveField;

        private bool DeletedField;

        private System.Xml.XmlElement SoftInventoryField;

        private System.Nullable<System.Guid> NetBootGuidField;

        private string IPAddressField;

        private string ConnectionSpecificDnsSuffixField;

        private string AADnsHostNameField;

        private string ForeignHostNameField;

        private string IPAddressListField;

        private string ConnectionSpecificDnsSuffixListField;

        private System.Nullable<System.DateTime> LastConnectTimeField;

        private System.Nullable<bool> IsWEMConsumedField;

        private System.Nullable<bool> IsTPMConsumedField;

        private System.Nullable<bool> IsVProConsumedField;

        private System.Xml.XmlElement PendingTpmDataField;

        private bool ConflictedField;

        private SecureDevice[] SecureDevicesField;

        private ArchiveStore[] ArchiveStoresField;

        private PCRData[] PCRDatasField;

        private ActiveAgentInfo ActiveAgentInfoField;

        private TpmUser[] TpmUsersField;

        private ExtendedProfile[] ExtendedProfilesField;

        private Amt[] AmtsField;

        private BusinessProfile[] BusinessProfilesField;
        
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Bios, ControlVault, Drives and Id have no Order, so they are written first, in that
        /// alphabetical order. They are followed by the ordered members from 4 to 32 in ascending
        /// order. Reordering or renumbering any member changes the element sequence that peers
        /// expect.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Bios Bios {
            get {
                return this.BiosField;
            }
            set {
                this.BiosField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ControlVault ControlVault {
            get {
                return this.ControlVaultField;
            }
            set {
                this.ControlVaultField = value;
            }
        }
        
        /// <summary>
        /// A null array is written as a nil element and an empty array as an empty element. Both
        /// read back as they were sent, so consumers must handle null as well as zero length.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public HardDrive[] Drives {
            get {
                return this.DrivesField;
            }
            set {
                this.DrivesField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }

        /// <summary>
        /// Not nullable, so it is always emitted, even if never assigned.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public System.Guid Guid {
            get {
                return this.GuidField;
            }
            set {
                this.GuidField = value;
            }
        }

        /// <summary>
        /// Arbitrary XML passed through untouched. Callers must read and write its structure
        /// themselves.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public System.Xml.XmlElement Data {
            get {
                return this.DataField;
            }
            set {
                this.DataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public string FullHostName {
            get {
                return this.FullHostNameField;
            }
            set {
                this.FullHostNameField = value;
            }
        }

        /// <summary>
        /// Not nullable, so an unassigned value is serialized as DateTime.MinValue rather than
        /// omitted. The serializer's text form also keeps the value's DateTimeKind.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public System.DateTime CreationTime {
            get {
                return this.CreationTimeField;
            }
            set {
                this.CreationTimeField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public System.DateTime LastUpdateTime {
            get {
                return this.LastUpdateTimeField;
            }
            set {
                this.LastUpdateTimeField = value;
            }
        }

        /// <summary>
        /// Active and Deleted are independent flags. Nothing in this class stops both from being
        /// true or both false.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public bool Active {
            get {
                return this.ActiveField;
            }
            set {
                this.ActiveField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=10)]
        public bool Deleted {
            get {
                return this.DeletedField;
            }
            set {
                this.DeletedField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=11)]
        public System.Xml.XmlElement SoftInventory {
            get {
                return this.SoftInventoryField;
            }
            set {
                this.SoftInventoryField = value;
            }
        }

        /// <summary>
        /// Nullable, so an absent value goes out as a nil element instead of a zeroed Guid.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=12)]
        public System.Nullable<System.Guid> NetBootGuid {
            get {
                return this.NetBootGuidField;
            }
            set {
                this.NetBootGuidField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=13)]
        public string IPAddress {
            get {
                return this.IPAddressField;
            }
            set {
                this.IPAddressField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=14)]
        public string ConnectionSpecificDnsSuffix {
            get {
                return this.ConnectionSpecificDnsSuffixField;
            }
            set {
                this.ConnectionSpecificDnsSuffixField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=15)]
        public string AADnsHostName {
            get {
                return this.AADnsHostNameField;
            }
            set {
                this.AADnsHostNameField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=16)]
        public string ForeignHostName {
            get {
                return this.ForeignHostNameField;
            }
            set {
                this.ForeignHostNameField = value;
            }
        }

        /// <summary>
        /// A single string rather than a collection. This class imposes no separator or format on
        /// the entries it may hold.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=17)]
        public string IPAddressList {
            get {
                return this.IPAddressListField;
            }
            set {
                this.IPAddressListField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=18)]
        public string ConnectionSpecificDnsSuffixList {
            get {
                return this.ConnectionSpecificDnsSuffixListField;
            }
            set {
                this.ConnectionSpecificDnsSuffixListField = value;
            }
        }

        /// <summary>
        /// Unlike CreationTime and LastUpdateTime, this one is nullable. A profile with no recorded
        /// connection can therefore be sent without a placeholder date.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=19)]
        public System.Nullable<System.DateTime> LastConnectTime {
            get {
                return this.LastConnectTimeField;
            }
            set {
                this.LastConnectTimeField = value;
            }
        }

        /// <summary>
        /// IsWEMConsumed, IsTPMConsumed and IsVProConsumed are three-state. Null is sent as nil and
        /// stays distinct from false after a round trip.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=20)]
        public System.Nullable<bool> IsWEMConsumed {
            get {
                return this.IsWEMConsumedField;
            }
            set {
                this.IsWEMConsumedField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=21)]
        public System.Nullable<bool> IsTPMConsumed {
            get {
                return this.IsTPMConsumedField;
            }
            set {
                this.IsTPMConsumedField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=22)]
        public System.Nullable<bool> IsVProConsumed {
            get {
                return this.IsVProConsumedField;
            }
            set {
                this.IsVProConsumedField = value;
            }
        }
        
        /// <summary>
        /// Raw XML passed through without interpretation, like Data and SoftInventory.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=23)]
        public System.Xml.XmlElement PendingTpmData {
            get {
                return this.PendingTpmDataField;
            }
            set {
                this.PendingTpmDataField = value;
            }
        }

        /// <summary>
        /// A plain flag with no logic attached here. Its default of false is always emitted.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=24)]
        public bool Conflicted {
            get {
                return this.ConflictedField;
            }
            set {
                this.ConflictedField = value;
            }
        }

        /// <summary>
        /// With EmitDefaultValue false, a null array is left out of the XML entirely and reads back
        /// as null. Because the element type is SecureDevice, entries can be any of its KnownType
        /// subtypes and are tagged with their contract type.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=25)]
        public SecureDevice[] SecureDevices {
            get {
                return this.SecureDevicesField;
            }
            set {
                this.SecureDevicesField = value;
            }
        }

        /// <summary>
        /// Omitted from the output when null, so readers get null, not an empty array, when no
        /// stores were set.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=26)]
        public ArchiveStore[] ArchiveStores {
            get {
                return this.ArchiveStoresField;
            }
            set {
                this.ArchiveStoresField = value;
            }
        }

        /// <summary>
        /// Omitted from the output when null. Readers must check for null before iterating.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=27)]
        public PCRData[] PCRDatas {
            get {
                return this.PCRDatasField;
            }
            set {
                this.PCRDatasField = value;
            }
        }

        /// <summary>
        /// Omitted when null, so a profile without agent details serializes without this element at
        /// all.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=28)]
        public ActiveAgentInfo ActiveAgentInfo {
            get {
                return this.ActiveAgentInfoField;
            }
            set {
                this.ActiveAgentInfoField = value;
            }
        }

        /// <summary>
        /// Omitted when null, like the other collections from Order 25 onward.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=29)]
        public TpmUser[] TpmUsers {
            get {
                return this.TpmUsersField;
            }
            set {
                this.TpmUsersField = value;
            }
        }

        /// <summary>
        /// Omitted when null. Its entries are typed ExtendedProfile, whose contract governs their
        /// content.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=30)]
        public ExtendedProfile[] ExtendedProfiles {
            get {
                return this.ExtendedProfilesField;
            }
            set {
                this.ExtendedProfilesField = value;
            }
        }

        /// <summary>
        /// Omitted when null. Readers must treat a missing element and a null array the same way.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=31)]
        public Amt[] Amts {
            get {
                return this.AmtsField;
            }
            set {
                this.AmtsField = value;
            }
        }

        /// <summary>
        /// Omitted when null. It is the last element in the Profile sequence at Order 32.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=32)]
        public BusinessProfile[] BusinessProfiles {
            get {
                return this.BusinessProfilesField;
            }
            set {
                this.BusinessProfilesField = value;
            }
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="SecureDevice", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(ControlVault))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(Bios))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(HardDrive))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(DiskDrive))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(AccessControlDrive))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(ProtectDrive))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(TrustedDrive))]
    public partial class SecureDevice : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// Preserves unknown elements for every subtype too, since Bios, ControlVault and HardDrive
        /// inherit it rather than declaring their own.
        /// </summary>
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int DeviceIdField;
        
        /// <summary>
        /// Nullable, so a device can be serialized with no profile id at all; null goes out as a
        /// nil element.
        /// </summary>
        private System.Nullable<int> ProfileIdField;
        
        private string WinDeviceIdField;

        private string UidField;

        /// <summary>
        /// Typed by DeviceType and set independently of the runtime class. Nothing here keeps Type
        /// consistent with whether the instance is a Bios, ControlVault or HardDrive.
        /// </summary>
        private DeviceType TypeField;

        private System.DateTime CreationTimeField;

        private System.DateTime LastUpdateTimeField;

        private System.Xml.XmlElement DataField;

        private bool ActiveField;

        private bool DeletedField;

        private System.Nullable<bool> IsNetworkAwarePreBootField;

        private System.Nullable<bool> EnableEasyBootField;

        private System.Nullable<bool> EnableUserSelfServiceRecoveryField;

        private System.Nullable<bool> EnableSEDMaintenanceModeField;

        private int DeviceStateIdField;

        private ArchiveStore[] ArchiveStoresField;

        private BusinessDevice[] BusinessDevicesField;

        private TrustedDriveUser[] TrustedDriveUsersField;
        
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// DeviceId, ProfileId and WinDeviceId have no Order and are written first, alphabetically.
        /// Then come Uid through TrustedDriveUsers at Orders 3 to 17. Members that subclasses add,
        /// such as ControlVault's flags, follow after all of these.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int DeviceId {
            get {
                return this.DeviceIdField;
            }
            set {
                this.DeviceIdField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ProfileId {
            get {
                return this.ProfileIdField;
            }
            set {
                this.ProfileIdField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string WinDeviceId {
            get {
                return this.WinDeviceIdField;
            }
            set {
                this.WinDeviceIdField = value;
            }
        }

        /// <summary>
        /// Free-form text. No uniqueness or format is enforced in this class.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string Uid {
            get {
                return this.UidField;
            }
            set {
                this.UidField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public DeviceType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }

        /// <summary>
        /// Both timestamps are non-nullable, so each is always written, as DateTime.MinValue if
        /// never set.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public System.DateTime CreationTime {
            get {
                return this.CreationTimeField;
            }
            set {
                this.CreationTimeField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public System.DateTime LastUpdateTime {
            get {
                return this.LastUpdateTimeField;
            }
            set {
                this.LastUpdateTimeField = value;
            }
        }

        /// <summary>
        /// Raw XML carried unchanged. Interpreting it is left to the code that reads the device.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public System.Xml.XmlElement Data {
            get {
                return this.DataField;
            }
            set {
                this.DataField = value;
            }
        }

        /// <summary>
        /// Active and Deleted are separate flags. No rule in this class relates them.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public bool Active {
            get {
                return this.ActiveField;
            }
            set {
                this.ActiveField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public bool Deleted {
            get {
                return this.DeletedField;
            }
            set {
                this.DeletedField = value;
            }
        }

        /// <summary>
        /// These four nullable flags distinguish "not set" (nil) from an explicit false, and that
        /// difference survives a round trip.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=10)]
        public System.Nullable<bool> IsNetworkAwarePreBoot {
            get {
                return this.IsNetworkAwarePreBootField;
            }
            set {
                this.IsNetworkAwarePreBootField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=11)]
        public System.Nullable<bool> EnableEasyBoot {
            get {
                return this.EnableEasyBootField;
            }
            set {
                this.EnableEasyBootField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=12)]
        public System.Nullable<bool> EnableUserSelfServiceRecovery {
            get {
                return this.EnableUserSelfServiceRecoveryField;
            }
            set {
                this.EnableUserSelfServiceRecoveryField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Order=13)]
        public System.Nullable<bool> EnableSEDMaintenanceMode {
            get {
                return this.EnableSEDMaintenanceModeField;
            }
            set {
                this.EnableSEDMaintenanceModeField = value;
            }
        }
        
        /// <summary>
        /// A plain int, always emitted. Its allowed values are not checked here.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=14)]
        public int DeviceStateId {
            get {
                return this.DeviceStateIdField;
            }
            set {
                this.DeviceStateIdField = value;
            }
        }

        /// <summary>
        /// Omitted when null. A device with no stores therefore serializes without the element and
        /// reads back with a null array.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=15)]
        public ArchiveStore[] ArchiveStores {
            get {
                return this.ArchiveStoresField;
            }
            set {
                this.ArchiveStoresField = value;
            }
        }

        /// <summary>
        /// Omitted when null, so callers must not assume an empty array after deserializing.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=16)]
        public BusinessDevice[] BusinessDevices {
            get {
                return this.BusinessDevicesField;
            }
            set {
                this.BusinessDevicesField = value;
            }
        }

        /// <summary>
        /// Omitted when null. It is the last base-class element before any subclass members.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=17)]
        public TrustedDriveUser[] TrustedDriveUsers {
            get {
                return this.TrustedDriveUsersField;
            }
            set {
                this.TrustedDriveUsersField = value;
            }
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="Bios", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class Bios : SecureDevice {
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ControlVault", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class ControlVault : SecureDevice {
        
        /// <summary>
        /// The flag's default false is always emitted, since EmitDefaultValue is not turned off.
        /// </summary>
        private bool IsAdminPasswordPendingField;
        
        private bool IsBiosFirmwarePasswordPendingField;
        
        /// <summary>
        /// As subclass members without Order, IsAdminPasswordPending and then
        /// IsBiosFirmwarePasswordPending are written after every SecureDevice member, in
        /// alphabetical order.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsAdminPasswordPending {
            get {
                return this.IsAdminPasswordPendingField;
            }
            set {
                this.IsAdminPasswordPendingField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsBiosFirmwarePasswordPending {
            get {
                return this.IsBiosFirmwarePasswordPendingField;
            }
            set {
                this.IsBiosFirmwarePasswordPendingField = value;
            }
        }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ActiveAgentInfo", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class ActiveAgentInfo : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// Holds unrecognised agent-info elements so they are written back unchanged.
        /// </summary>
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int IdField;
        
        private System.DateTime LastConnectionTimeField;
        
        /// <summary>
        /// Stored and sent as given. Nothing here recomputes it or keeps it consistent with
        /// AverageConnectionPeriod.
        /// </summary>
        private int ConnectionCountField;
        
        /// <summary>
        /// Nullable, so a missing average is sent as nil rather than as zero. This lets readers
        /// tell "no data" from a real 0.0.
        /// </summary>
        private System.Nullable<double> AverageConnectionPeriodField;
        
        private string ActiveAgentVersionField;
        
        private string UpdaterVersionField;
        
        private string PlatformField;
        
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Id and LastConnectionTime have no Order and are written first, alphabetically.
        /// ConnectionCount through Platform follow at Orders 2 to 6.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        /// <summary>
        /// Non-nullable, so it is always emitted and is DateTime.MinValue if never set.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LastConnectionTime {
            get {
                return this.LastConnectionTimeField;
            }
            set {
                this.LastConnectionTimeField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int ConnectionCount {
            get {
                return this.ConnectionCountField;
            }
            set {
                this.ConnectionCountField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.Nullable<double> AverageConnectionPeriod {
            get {
                return this.AverageConnectionPeriodField;
            }
            set {
                this.AverageConnectionPeriodField = value;
            }
        }
        
        /// <summary>
        /// ActiveAgentVersion, UpdaterVersion and Platform are opaque strings. No version parsing
        /// or comparison happens in this class.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string ActiveAgentVersion {
            get {
                return this.ActiveAgentVersionField;
            }
            set {
                this.ActiveAgentVersionField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string UpdaterVersion {
            get {
                return this.UpdaterVersionField;
            }
            set {
                this.UpdaterVersionField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public string Platform {
            get {
                return this.PlatformField;
            }
            set {
                this.PlatformField = value;
            }
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="HardDrive", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(DiskDrive))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(AccessControlDrive))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(ProtectDrive))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(TrustedDrive))]
    public partial class HardDrive : SecureDevice {
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ArchiveStore", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public partial class ArchiveStore : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// Keeps unknown archive elements so a round trip does not lose them.
        /// </summary>
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int ArchiveStoreIdField;
        
        /// <summary>
        /// Carried as a string payload. This class does not check its encoding or size.
        /// </summary>
        private string ArchiveBlobField;
        
        /// <summary>
        /// ProfileId and DeviceId are both nullable. An archive entry may carry either one, both or
        /// neither, since nothing here requires one to be set.
        /// </summary>
        private System.Nullable<int> ProfileIdField;
        
        private System.Nullable<int> DeviceIdField;
        
        private System.Guid ArchiveBlobGuidField;
        
        private System.Nullable<System.DateTime> CreationDateTimeField;
        
        private System.Nullable<System.DateTime> LastUpdatedDateTimeField;
        
        private string ArchiveTagField;
        
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// ArchiveStoreId has no Order and is written first. ArchiveBlob through ArchiveTag follow
        /// at Orders 1 to 7, so their element sequence is fixed by these numbers.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ArchiveStoreId {
            get {
                return this.ArchiveStoreIdField;
            }
            set {
                this.ArchiveStoreIdField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string ArchiveBlob {
            get {
                return this.ArchiveBlobField;
            }
            set {
                this.ArchiveBlobField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.Nullable<int> ProfileId {
            get {
                return this.ProfileIdField;
            }
            set {
                this.ProfileIdField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.Nullable<int> DeviceId {
            get {
                return this.DeviceIdField;
            }
            set {
                this.DeviceIdField = value;
            }
        }
        
        /// <summary>
        /// Not nullable, so it is always emitted, unlike the nullable ids around it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public System.Guid ArchiveBlobGuid {
            get {
                return this.ArchiveBlobGuidField;
            }
            set {
                this.ArchiveBlobGuidField = value;
            }
        }
        
        /// <summary>
        /// Both dates are nullable here, unlike Profile's timestamps, so an entry can be sent with
        /// no creation or update time.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public System.Nullable<System.DateTime> CreationDateTime {
            get {
                return this.CreationDateTimeField;
            }
            set {
                this.CreationDateTimeField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public System.Nullable<System.DateTime> LastUpdatedDateTime {
            get {
                return this.LastUpdatedDateTimeField;
            }
            set {
                this.LastUpdatedDateTimeField = value;
            }
        }
        
        /// <summary>
        /// Free-form text. Nothing in this class restricts its values.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public string ArchiveTag {
            get {
                return this.ArchiveTagField;
            }
            set {
                this.ArchiveTagField = value;
            }
        }
    }
}
