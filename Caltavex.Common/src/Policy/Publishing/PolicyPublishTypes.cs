namespace Caltavex.Common.Policy.Publishing
{
    /// <summary>
    /// The publishing chains: the console publishing a policy to clients, the agent publishing
    /// what it received, the web service pushing policies to agents (cached, or for protection
    /// operations of earlier agents). Names of the same chain from other releases have the same
    /// value.
    /// </summary>
    public enum PolicyPublishTypes
    {
        Default = 0,
        Update = Default,
        Client = 1,
        Policy = Client,
        PushAlways = 2,
        Cached = PushAlways,
        Protection = 3,
        File = Protection
    }
}
