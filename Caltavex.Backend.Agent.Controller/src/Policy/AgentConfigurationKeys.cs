/*
 * Holds the string keys for agent identity, user, policy key and policy update settings, with each
 * constant equal to its own member name.
 */
using Caltavex.Common.Policy;

namespace Caltavex.Backend.Agent.Controller.Policy
{
    public static class AgentConfigurationKeys
    {
        public const string AgentType = "AgentType";
        public const string AgentVersion = "AgentVersion";
        public const string AgentVersionMajorMinor = "AgentVersionMajorMinor";
        public const string AgentVersionBuild = "AgentVersionBuild";
        public const string AgentId = "AgentId";
        public const string ComputerName = "ComputerName";
        public const string OSName = "OSName";
        public const string OSServicePack = "OSServicePack";
        public const string MachineToken = "MachineToken";
        public const string UserName = "UserName";
        public const string UserId = "UserId";
        public const string UserToken = "UserToken";
        public const string DlpPolicyDecryptKey = "DlpPolicyDecryptKey";
        public const string DlpPolicyAuthKey = "DlpPolicyAuthKey";
        public const string PolicyUpdaterTimeOut = "PolicyUpdaterTimeOut";
        public const string EncryptorPolicyRevisions = "EncryptorPolicyRevisions";
        public const string PublishedServerConfiguration = "PublishedServerConfiguration";
        public const string PolicyDistributionProvider = "PolicyDistributionProvider";

        /// <summary>
        /// This value comes from the default value of DirectoryProviderProperties, converted to
        /// text with ToString when the class is first initialized. Because it is computed at run
        /// time, it is static readonly rather than const, and its text is whatever that type's
        /// ToString gives.
        /// </summary>
        public static readonly string DirectoryProvider = default(SettingsPolicyProperties.DirectoryProviderProperties).ToString();
    }
}
