namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The built-in groups of plug and play devices a policy sets a security action for.
    /// </summary>
    public enum BuiltinPnpDeviceGroups
    {
        Unknown = 0,
        ValueNoneStrorage = 1,
        Cameras = 2,
        ValueSerial = 3,
        ValueParallel = 4,
        ValueInfra = 5,
        ValueBluetooth = 6,
        ValueModem = 7,
        ValuePrinter = 8,
        ValueKeyBoard = 9,
        ValueMouse = 10,
        ValueWPD = 11,
        ValueTransferable = 12,
        ValueMassStorageForCard = 13,
        ValueMassStorageForImage = 14,
        ValueMobile = 15,
        TerminalServices = 16,
        AllDrives = 17,
        HardDiskDrives = 18
    }
}
