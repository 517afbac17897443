namespace Caltavex.Common.Events
{
    /// <summary>The legacy file transfer event ids that name the machine (their USB_MachineName bit is set).</summary>
    public enum MachineNameEventsIDs : uint
    {
        FileToDevice = 0x110,
        EncryptedFileToDevice = 0x210,
        CloudFileToDevice = 0x310
    }
}
