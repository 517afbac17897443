namespace Caltavex.Common.Policy
{
    /// <summary>
    /// Turns the security policy text of a device control or encryption body (the text
    /// <see cref="SecurityPolicyFormatter"/> reads) into the form of an older agent release.
    /// </summary>
    public static class SecurityPolicyLegacyUtils
    {
        /// <summary>
        /// The text in the format <paramref name="formatVersion"/> of an older release (11: 3.4.2,
        /// 12: 3.4.5, 13: 3.4.7). The security policy text carries no format version of its own,
        /// so it is handed on as it is.
        /// </summary>
        public static string DowngradePolicy(string securityPolicy, int formatVersion)
        {
            return securityPolicy;
        }
    }
}
