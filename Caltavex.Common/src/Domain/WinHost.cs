using System;

namespace Caltavex.Common.Domain
{
    /// <summary>A Windows computer the server reaches.</summary>
    [Serializable]
    public class WinHost : IHost
    {
        /// <summary>Creates the host.</summary>
        public WinHost(string hostName, string accessibleName)
        {
            HostName = hostName;
            AccessibleName = accessibleName;
        }

        /// <inheritdoc/>
        public string HostName { get; private set; }

        /// <inheritdoc/>
        public string AccessibleName { get; private set; }

        /// <inheritdoc/>
        public bool Visit(IHostVisitor visitor)
        {
            return visitor.VisitWinHost(this);
        }

        /// <summary>The host name.</summary>
        public override string ToString()
        {
            return HostName;
        }
    }
}
