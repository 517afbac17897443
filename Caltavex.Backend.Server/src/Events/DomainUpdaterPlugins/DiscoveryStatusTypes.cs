namespace Caltavex.Backend.Server.Events.DomainUpdaterPlugins
{
    /// <summary>
    /// The Discovery scan state kept on a client's record.
    /// </summary>
    public enum DiscoveryStatusTypes
    {
        ScanInProgress = 1,
        ScanCompleted = 2,
        ScanPaused = 3
    }
}
