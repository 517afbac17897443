namespace Caltavex.Common.Constants
{
    /// <summary>
    /// Whether every feature an agent uses is licensed; stored by value.
    /// </summary>
    public enum AgentStatus
    {
        /// <summary>Every feature the agent uses is licensed.</summary>
        Paid = 0,
        /// <summary>The agent uses a feature that is not licensed.</summary>
        Unpaid = 1,
    }
}
