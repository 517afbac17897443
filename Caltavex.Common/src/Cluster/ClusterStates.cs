namespace Caltavex.Common.Cluster
{
    /// <summary>
    /// The states of a cluster server.
    /// </summary>
    public enum ClusterStates
    {
        /// <summary>The server works.</summary>
        Working,
    }
}
