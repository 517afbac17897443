namespace Caltavex.Common.Events
{
    /// <summary>Events the server (or its console) raises.</summary>
    public class ServerEventSource : EventSource
    {
        /// <summary>Creates the source for the given host.</summary>
        public ServerEventSource(string hostName) : base(hostName)
        {
        }
    }
}
