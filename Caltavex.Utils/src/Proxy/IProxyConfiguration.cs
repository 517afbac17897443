using System.Net;

namespace Caltavex.Utils.Proxy
{
    /// <summary>
    /// How to pass the web proxy.
    /// </summary>
    public interface IProxyConfiguration
    {
        /// <summary>
        /// The credentials the proxy asks for.
        /// </summary>
        ICredentials GetCredential();
    }
}
