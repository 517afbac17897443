namespace Caltavex.Utils.IIS
{
    /// <summary>
    /// IIS versions, in increasing order.
    /// </summary>
    public enum IISVersion
    {
        /// <summary>IIS 3.0.</summary>
        IIS_30 = 3,
        /// <summary>IIS 6.0 (application pools).</summary>
        Version6 = 6
    }

    /// <summary>
    /// The state of a web site.
    /// </summary>
    public enum IISWebSiteState
    {
        /// <summary>Starting.</summary>
        starting = 1,
        /// <summary>Running.</summary>
        started = 2,
        /// <summary>Running (the name other versions use).</summary>
        Running = started,
        /// <summary>Stopping.</summary>
        stopping = 3,
        /// <summary>Stopped.</summary>
        stopped = 4
    }

    /// <summary>
    /// What a virtual directory does with client certificates.
    /// </summary>
    public enum ClientCertificatesOptions
    {
        /// <summary>Client certificates are ignored.</summary>
        ignore
    }
}
