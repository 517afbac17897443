namespace Caltavex.Common.Events
{
    /// <summary>The legacy device event ids (combined with <see cref="CompoundEventsIDs.USB"/>).</summary>
    public enum DeviceEventsIDs : uint
    {
        FileTransferToDevice = 0x100,
        DevicePluggedIn = 0x200,
        FormatDevice = 0x300,
        CreateDevicePartition = 0x400,
        EncryptDevice = 0x500,
        RenameFileOnDevice = 0x600,
        DeleteFileFromDevice = 0x700
    }
}
