namespace Caltavex.Common.Events
{
    /// <summary>The tables (and groups of tables) the server keeps events in; each name is the table name.</summary>
    public enum LogTables
    {
        ServerEvents,
        Events,
        FileEvents,
        ClientEvents,
        AdminEvents,
        AdminTable,
        HardDiskEvents,
        UserClassificationEvent,
        DeviceTable,
        HDETable,
        DeviceEvents,
        DataEvents,
        FileLogDetails,
        InspectorEvents,
        Data,
        HardDisk,
        MachineStartStop,
        HdeEvents
    }
}
