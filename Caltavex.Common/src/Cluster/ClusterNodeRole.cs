using System;

namespace Caltavex.Common.Cluster
{
    /// <summary>
    /// The roles of the servers of a cluster; stored by value. A management server is both web
    /// server and database server.
    /// </summary>
    [Flags]
    public enum ClusterNodeRole
    {
        /// <summary>No role.</summary>
        None = 0,
        /// <summary>Serves the web services.</summary>
        WebServer = 1,
        /// <summary>Works on the database.</summary>
        DatabaseServer = 2,
        /// <summary>A management server.</summary>
        Management = WebServer | DatabaseServer,
        /// <summary>A management server.</summary>
        MANAGEMENT = Management,
        /// <summary>A management server.</summary>
        ManagementNode = Management,
        /// <summary>A management server.</summary>
        ManagementNodeRole = Management,
        /// <summary>A management server.</summary>
        Server = Management,
        /// <summary>A gateway serving mobile devices.</summary>
        Gateway = 4,
        /// <summary>A gateway serving mobile devices.</summary>
        MobileNodeRole = Gateway,
    }
}
