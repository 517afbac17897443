namespace Caltavex.Common.Domain
{
    /// <summary>
    /// The data discovery state of a computer as the console shows it (the
    /// <see cref="ClientInformation.ClientInformationItems.DiscoveryStatus"/> item); the values
    /// are those of <see cref="DiscoveryStatusTypes"/> the server stores.
    /// </summary>
    public enum DiscoveryStatus
    {
        NotScanned = 0,
        Scanning = 1,
        Success = 2,
        Error = 3
    }

    /// <summary>
    /// The data discovery state the server stores for a computer from its agent's scan events.
    /// </summary>
    public enum DiscoveryStatusTypes
    {
        /// <summary>A scan started.</summary>
        ScanInProgress = DiscoveryStatus.Scanning,
        /// <summary>The last scan completed.</summary>
        ScanCompleted = DiscoveryStatus.Success,
        /// <summary>The user started the agent during a scan: the scan is held and goes on later, so it counts as scanning.</summary>
        ScanPaused = DiscoveryStatus.Scanning
    }
}
