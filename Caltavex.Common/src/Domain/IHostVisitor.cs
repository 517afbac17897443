namespace Caltavex.Common.Domain
{
    /// <summary>Acts on a host of each kind (notifies it, updates its information...).</summary>
    public interface IHostVisitor
    {
        /// <summary>Acts on a Windows computer; false when it failed (<see cref="Error"/> tells why).</summary>
        bool VisitWinHost(WinHost windowsHost);

        /// <summary>The error of the last visit that failed.</summary>
        string Error { get; }
    }
}
