namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The built-in groups of storage devices a policy sets a security action for.
    /// </summary>
    public enum BuiltinStorageDeviceGroups
    {
        NoDevice = 0,
        AllStorage = 1,
        RemovableStorage = 2,
        RemovableDisk = 3,
        InternalStorage = 4,
        Hard_Disk = 5,
        ExternalStorage = 6,
        ExtFixed = 7,
        Encrypted = 8,
        CDROM = 9,
        CdDvd = 10,
        PhysicalCdDvd = 11,
        OpticalDisk = 12,
        DiskOnKey = 13,
        Dok = 14,
        UsbStorageDevices = 15,
        FloppyDiskette = 16,
        FloppyDisk = 17,
        Windows2000Volume = 18,
        Scsi = 19,
        WirelessUsbNonStorage = 20,
        ExternalHardDrives = 21
    }
}
