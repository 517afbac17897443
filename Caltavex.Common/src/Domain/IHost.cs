namespace Caltavex.Common.Domain
{
    /// <summary>A host the server reaches (to notify it, to update its information).</summary>
    public interface IHost
    {
        /// <summary>The host's name in the server's tables.</summary>
        string HostName { get; }

        /// <summary>The name the host is reached by on the network.</summary>
        string AccessibleName { get; }

        /// <summary>Lets the visitor act on the host; false when it failed.</summary>
        bool Visit(IHostVisitor visitor);
    }
}
