using System;
using System.Collections.Generic;
using System.Net;

namespace Caltavex.Utils.Proxy
{
    /// <summary>
    /// Reads proxy configurations.
    /// </summary>
    public static class ProxyUtils
    {
        private class Configuration_ : IProxyConfiguration
        {
            public NetworkCredential Credential;

            public ICredentials GetCredential()
            {
                return Credential;
            }
        }

        /// <summary>
        /// Reads a configuration written as "user=...;password=...;domain=..." (names ignore
        /// case); null when it names no user.
        /// </summary>
        public static IProxyConfiguration ParseConfiguration(string configuration)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string item in configuration.Split(';'))
            {
                int equals = item.IndexOf('=');
                if (equals > 0) values[item.Substring(0, equals).Trim()] = item.Substring(equals + 1);
            }
            string user, password, domain;
            if (!values.TryGetValue("user", out user) || user.Length == 0) return null;
            values.TryGetValue("password", out password);
            values.TryGetValue("domain", out domain);
            Configuration_ result = new Configuration_();
            result.Credential = new NetworkCredential(user, password ?? string.Empty, domain ?? string.Empty);
            return result;
        }
    }
}
