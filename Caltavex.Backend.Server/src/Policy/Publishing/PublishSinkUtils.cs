using Caltavex.Common.Policy;
using Caltavex.Utils.Config;

namespace Caltavex.Backend.Server.Policy.Publishing
{
    /// <summary>Helpers the publish sinks share.</summary>
    public static class PublishSinkUtils
    {
        /// <summary>
        /// A formatter over the policy's security (protector) body, or null when the policy has
        /// none. Changes made through it reach the policy only when the body is set back.
        /// </summary>
        public static SecurityPolicyFormatter GetPolicyBody(DlpPolicy policy)
        {
            return policy.HasBody(PolicyFeatures.Protector)
                ? new SecurityPolicyFormatter(policy.GetBody(PolicyFeatures.Protector).GetLegacyBody())
                : null;
        }

        /// <summary>
        /// Whether the policy is to be published as registry (.reg) files: the publish
        /// configuration's "publishPolicyRegFiles" flag, which the pre-publish sink sets along
        /// with the file names.
        /// </summary>
        public static bool RegistryPublishingEnabled(DlpPolicy master, IConfiguration config)
        {
            return master != null && config.HasItem("publishPolicyRegFiles") && (bool)config["publishPolicyRegFiles"];
        }
    }
}
