namespace Caltavex.Backend.Server.Policy.Legacy
{
    /// <summary>
    /// The prefixes of the names of the definitions a policy body keeps its own items in; each
    /// such definition is named the prefix followed by a GUID (see PolicyUpgradeUtils).
    /// </summary>
    public static class LegacyDefinitionPrefixes
    {
        /// <summary>The body's security rules (references to data security rules).</summary>
        public const string SecurityRules = "$7-^$SecRules";

        /// <summary>The body's end user messages (references to admin messages).</summary>
        public const string EndUserMessages = "$7-^$EndUserMsgs";
    }
}
