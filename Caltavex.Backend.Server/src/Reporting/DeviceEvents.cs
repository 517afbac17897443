namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// The device events table (deviceevents), as the data source configuration
    /// (datasourceconfig.xml, data source Device) names it.
    /// </summary>
    public static class DeviceEvents
    {
        /// <summary>The table's columns, in the configuration's order.</summary>
        public enum Columns
        {
            Id,
            EventId,
            EventType,
            Scope,
            EventTimeGMT,
            EventTimeLocal,
            User,
            ClientHost,
            Details,
            DeviceDescription,
            DriveLetter,
            Port,
            /// <summary>The computer the event came from.</summary>
            Comp = ClientHost
        }
    }
}
