namespace Caltavex.Backend.Server.Cluster
{
    /// <summary>
    /// Occurs when the Cluster Data Nodes list is updated
    /// </summary>
    public delegate void NodesDataUpdatedHandler();

    /// <summary>
    /// Occurs when cluster requests for the server to be restarted
    /// </summary>
    public delegate void RestartServerHandler();
}
