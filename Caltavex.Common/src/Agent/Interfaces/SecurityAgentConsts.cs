namespace Caltavex.Common.Agent.Interfaces
{
    /// <summary>
    /// Fixed names of the security agent's remoting endpoint.
    /// </summary>
    public static class SecurityAgentConsts
    {
        /// <summary>The IPC port name the security agent listens on.</summary>
        public const string IPCRemotingServicePort = "CaltavexSecurityAgent";
    }
}
