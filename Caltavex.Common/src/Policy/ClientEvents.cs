using Caltavex.Common.Events;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The client events whose action the settings policy sets (item
    /// <see cref="Inspector.SettingsPolicyBody.ClientEventsValueFormat"/> of the name, which the
    /// console writes and the agent reads); names and values are those of <see cref="Event.Ids"/>.
    /// </summary>
    public enum ClientEvents
    {
        FileAccessToRemovable = Event.Ids.FileAccessToRemovable,
        MachineBlocked = Event.Ids.MachineBlocked,
        BLACKLIST = Event.Ids.BLACKLIST,
        BUSE_MASSAGE = Event.Ids.BUSE_MASSAGE,
        ClipboardCopy = Event.Ids.ClipboardCopy,
        ClipboardPaste = Event.Ids.ClipboardPaste,
        FileAccess = Event.Ids.FileAccess,
        Maintenance = Event.Ids.Maintenance,
        NetworkFileAccess = Event.Ids.NetworkFileAccess,
        STORAGE_ACCESS = Event.Ids.STORAGE_ACCESS,
        PORTABLE_STORAGE = Event.Ids.PORTABLE_STORAGE,
        STORAGE_DRIVE = Event.Ids.STORAGE_DRIVE,
        FileEncryptionKeyRecover = Event.Ids.FileEncryptionKeyRecover,
        LocalDrive = Event.Ids.LocalDrive,
        RemovableDrive = Event.Ids.RemovableDrive,
        StorageExists = Event.Ids.StorageExists,
        UserEventLogging = Event.Ids.UserEventLogging,
        ReaderConnected = Event.Ids.ReaderConnected,
        ReaderDisconnected = Event.Ids.ReaderDisconnected,
        HardDiskEncrypted = Event.Ids.HardDiskEncrypted,
        HardDiskUnencrypted = Event.Ids.HardDiskUnencrypted,
        HardDiskEncryptKeyRecover = Event.Ids.HardDiskEncryptKeyRecover,
        ClearedCacheEventLog = Event.Ids.ClearedCacheEventLog,
        CentrallyManagedDeviceConnected = Event.Ids.CentrallyManagedDeviceConnected,
        CentrallyManagedDeviceDisconnected = Event.Ids.CentrallyManagedDeviceDisconnected,
        CentrallyManagedDeviceBlackListed = Event.Ids.CentrallyManagedDeviceBlackListed,
        ProcessingMissingEvents = Event.Ids.ProcessingMissingEvents,
        OptionalNotificationShown = Event.Ids.OptionalNotificationShown,
        DataControlReportEvents = Event.Ids.DataControlReportEvents,
        /// <summary>A machine the server blocked (the event id the server's authentication configuration submits under the global policy).</summary>
        FailedLoadMachineDataFromDB = Event.Ids.SystemRelatedEvents | Event.Ids.FailedLoadMachineDataFromDB
    }
}
