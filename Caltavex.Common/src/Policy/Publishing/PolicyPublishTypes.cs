namespace Caltavex.Common.Policy.Publishing
{
    /// <summary>
    /// How a policy is published: to clients, into a file, as an update...
    /// </summary>
    public enum PolicyPublishTypes
    {
        Default = 0,
        Client = 1,
        PushAlways = 2,
        Update = 3,
        Cached = 4,
        File = 5,
        Protection = 6
    }
}
