using System;

namespace Caltavex.Common
{
    /// <summary>
    /// The features a licence enables, by the names the licence gives them. A flag set, so a
    /// requirement may name several features (any one of them suffices). Each feature has one
    /// name, so its text is the name the licence gives it.
    /// </summary>
    [Flags]
    public enum ApplicationFeatures : long
    {
        [VisibleFeature(false)]
        None = 0,
        [VisibleFeature(true)]
        Protector = 1L << 0,
        [VisibleFeature(true)]
        Encryptor = 1L << 1,
        [VisibleFeature(true)]
        Discovery = 1L << 2,
        [VisibleFeature(true)]
        Inspector = 1L << 3,
        [VisibleFeature(true)]
        ERAS = 1L << 4,
        [VisibleFeature(true)]
        Mobile = 1L << 5,
        [VisibleFeature(false)]
        EncryptionForPC = 1L << 6,
        [VisibleFeature(true)]
        Reporting = 1L << 7,
        [VisibleFeature(false)]
        FeatureHardwareEncryption = 1L << 8,
        [VisibleFeature(false)]
        _ActionManager = 1L << 9,
        [VisibleFeature(false)]
        DataSecurity = 1L << 10,
        [VisibleFeature(false)]
        DeviceConfiguration = 1L << 11,
        [VisibleFeature(true)]
        MediaEncryption = 1L << 12,
        [VisibleFeature(false)]
        DevicesTypes = 1L << 13,
        [VisibleFeature(false)]
        DeviceAntiVirus = 1L << 14,
        [VisibleFeature(true)]
        FileShadowing = 1L << 15,
        [VisibleFeature(false)]
        Optical = 1L << 16,
        [VisibleFeature(false)]
        DLP_ENHANCE_7_2 = 1L << 17,
        [VisibleFeature(false)]
        CDSyncAgentApplication = 1L << 18,
        [VisibleFeature(false)]
        General = 1L << 19,
        [VisibleFeature(false)]
        PortScan = 1L << 20,
        [VisibleFeature(false)]
        SafePort = 1L << 21,
        [VisibleFeature(false)]
        BaseClient = 1L << 22,
        [VisibleFeature(false)]
        AgentProtectorBackwardsCompatibilityWave1RevisionA = 1L << 23,
        [VisibleFeature(true)]
        HardDiskEncryption = 1L << 24,
        [VisibleFeature(true)]
        ApplicationControl = 1L << 25,
        [VisibleFeature(false)]
        SDD = 1L << 26,
        [VisibleFeature(false)]
        ScoutDifferentialBackup = 1L << 27,
        [VisibleFeature(false)]
        ScoutDriversBackup = 1L << 28,
        [VisibleFeature(false)]
        VerifyAgentActivation = 1L << 29,
        [VisibleFeature(false)]
        FirstLayer = 1L << 30,
        [VisibleFeature(false)]
        AgentProtection = 1L << 31,
        [VisibleFeature(false)]
        Licensing = 1L << 32,
        [VisibleFeature(false)]
        MobileClient = 1L << 33,
        [VisibleFeature(false)]
        Endpoint = 1L << 34,
        [VisibleFeature(false)]
        AgentProtector = 1L << 35,
        [VisibleFeature(false)]
        MobilePolicy = 1L << 36,
        [VisibleFeature(false)]
        DomainSecurityGroupPartition = 1L << 37,
        [VisibleFeature(false)]
        BusinessTransitionsEnabled = 1L << 38,
        [VisibleFeature(true)]
        SecureDeviceProvider = 1L << 39,
        [VisibleFeature(false)]
        Port = 1L << 40,
        [VisibleFeature(false)]
        ConfigurationData = 1L << 41,
        [VisibleFeature(true)]
        Antivirus = 1L << 42,
        [VisibleFeature(false)]
        EXTENSION_DEVICE_CONTROL = 1L << 43,
        [VisibleFeature(false)]
        SECURITY_AUDIT = 1L << 44,
        [VisibleFeature(false)]
        FeatureSecureDevice = 1L << 45,
        [VisibleFeature(false)]
        Media_Optical_Tray = 1L << 46,
        [VisibleFeature(false)]
        Port_Device = 1L << 47,
        [VisibleFeature(false)]
        EndPointSecurity = 1L << 48,
        [VisibleFeature(false)]
        DeviceReintroduction = 1L << 49,
        [VisibleFeature(true)]
        DeviceControl = 1L << 50,
        [VisibleFeature(true)]
        CentrallyManagedDevices = 1L << 51,
        [VisibleFeature(false)]
        FLASH = 1L << 52,
        [VisibleFeature(false)]
        MobileSparc = 1L << 53,
        [VisibleFeature(false)]
        PolicyWorldEndUserMessagesGeneralTab = 1L << 54,
        [VisibleFeature(false)]
        PolicyWorldEndUserMessagesPortDeviceControlTab = 1L << 55,
        [VisibleFeature(false)]
        PolicyWorldEndUserMessagesMediaEncyptionTab = 1L << 56,
        [VisibleFeature(false)]
        PolicyWorldEndUserMessagesHDEncryptionTab = 1L << 57,
        [VisibleFeature(false)]
        PolicyWorldEndUserMessagesApplicationControlTab = 1L << 58
    }
}
