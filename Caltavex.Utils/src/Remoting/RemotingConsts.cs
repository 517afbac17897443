namespace Caltavex.Utils.Remoting
{
    /// <summary>
    /// Names shared by the remoting clients and servers.
    /// </summary>
    public static class RemotingConsts
    {
        /// <summary>
        /// The call-context slot holding the server address as the console sees it; object
        /// references handed out during the call are rewritten to that address.
        /// </summary>
        public const string OBSERVED_SERVER_IP_DATA_VAR = "observedIp";

        /// <summary>
        /// The name the management server goes by as a broadcast client.
        /// </summary>
        public const string MANAGEMENT_SERVER_NAME = "ManagementServer";
    }
}
