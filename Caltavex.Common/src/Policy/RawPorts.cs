namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The port states, by the raw numbers the agent and the events use.
    /// </summary>
    public enum RawPorts
    {
        Disabled = 0,
        ReadOnly = 1,
        USB = 2
    }
}
