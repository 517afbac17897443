namespace Caltavex.Common.Events
{
    /// <summary>The legacy device event ids that name the machine (combined with <see cref="CompoundEventsIDs.USB_MachineName"/>).</summary>
    public enum DeviceMachineNameEventsIDs : uint
    {
        DevicePluggedInMachine = 0x100,
        FormatDevice = 0x200,
        CreateDevicePartition = 0x300,
        EncryptDevice = 0x400,
        FileToDeviceMachineName = 0x500,
        RenameFileOnDeviceMachineName = 0x600,
        DeleteFileFromDeviceMachineName = 0x700
    }
}
