namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The categories of policies and policy panels the console shows. Names of the same
    /// category from other releases (DeviceControl for Protector, HardDiskEncryption for
    /// Encryptor...) have the same value.
    /// </summary>
    public enum PolicyCategory
    {
        Protector = 0,
        DeviceControl = Protector,
        Encryptor = 1,
        Encryption = Encryptor,
        HardDiskEncryption = Encryptor,
        Inspector = 2,
        DataHandling = Inspector,
        DataLossPrevention = Inspector,
        DiscoveryPolicy = 3,
        DataDiscoverer = DiscoveryPolicy,
        MobileManager = 4,
        Mobile = MobileManager,
        Mobility = MobileManager,
        Classification = 5,
        CLASSIFICATION = Classification,
        Settings = 6,
        General = Settings,
        eCategoryApplicationGroups = 7,
        AdministrativeSettings = 8,
        Antivirus = 9,
        ApprovedDevices = 10,
        DataStorage = 11
    }
}
