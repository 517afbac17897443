using System;
using System.Security.Principal;

namespace Caltavex.Common.Login
{
    /// <summary>A console user as the server knows him: his identity, the host he works on and his culture.</summary>
    [Serializable]
    public class RemoteIdentity : IIdentity
    {
        /// <summary>Creates the identity.</summary>
        public RemoteIdentity(IIdentity identity, string host, string cultureName)
        {
            Name = identity.Name;
            AuthenticationType = identity.AuthenticationType;
            IsAuthenticated = identity.IsAuthenticated;
            Host = host;
            CultureName = cultureName;
        }

        /// <inheritdoc/>
        public string Name { get; private set; }

        /// <inheritdoc/>
        public string AuthenticationType { get; private set; }

        /// <inheritdoc/>
        public bool IsAuthenticated { get; private set; }

        /// <summary>The host the console runs on.</summary>
        public string Host { get; private set; }

        /// <summary>The culture of the console.</summary>
        public string CultureName { get; private set; }
    }
}
