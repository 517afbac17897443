namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// Keys of the values inspection and discovery keep in the agent's data repository.
    /// </summary>
    public enum DataRepositoryKeys
    {
        /// <summary>Discovery scans done while offline.</summary>
        OfflineDiscoveryScanCounter,
        /// <summary>Discovery scans allowed while offline.</summary>
        OfflineDiscoveryMaxScan,
        /// <summary>Id of the discovery policy of the last scan.</summary>
        POLICY_ID,
        /// <summary>Name of the discovery policy of the last scan.</summary>
        POLICY_NAME,
        /// <summary>Revision of the discovery policy of the last scan.</summary>
        POLICY_REVISION,
        /// <summary>Rescan revision of the last scan.</summary>
        RESCAN_REVISION,
        /// <summary>How much of the scan is done, in percent.</summary>
        SCAN_PERCENTAGE,
        /// <summary>Scan status.</summary>
        STATUS,
        /// <summary>Limit of logs sent per scan.</summary>
        LOG_LIMIT,
    }
}
