namespace Caltavex.Common.Domain
{
    /// <summary>
    /// Where a computer's data-discovery scan stands, as its host row gives it.
    /// </summary>
    public enum DiscoveryStatus
    {
        NotScanned = 0,
        Scanning = 1,
        Success = 2,
        Error = 3
    }
}
