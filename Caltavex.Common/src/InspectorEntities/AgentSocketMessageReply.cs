namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// The reply byte of the agent to a request on its control socket.
    /// </summary>
    public enum AgentSocketMessageReply
    {
        /// <summary>The request was carried out.</summary>
        Success,
        /// <summary>The request failed.</summary>
        Failure,
    }
}
