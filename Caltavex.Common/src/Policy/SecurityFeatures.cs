namespace Caltavex.Common.Policy
{
    /// <summary>The security features (policy body features) and their names.</summary>
    public static class SecurityFeatures
    {
        private const string Prefix_ = "$$$";

        /// <summary>Every feature a policy body can have.</summary>
        public static string[] GetAllNames()
        {
            return new string[] { PolicyFeatures.Protector, PolicyFeatures.ProtectorAgent, PolicyFeatures.Encryptor,
                PolicyFeatures.Inspector, PolicyFeatures.Discovery, PolicyFeatures.Settings, PolicyFeatures.Mobile };
        }

        /// <summary>The features whose effective policies are shown to users and administrators.</summary>
        public static string[] GetAllNamesToDisplay()
        {
            return new string[] { PolicyFeatures.Protector, PolicyFeatures.Encryptor, PolicyFeatures.Inspector,
                PolicyFeatures.Discovery, PolicyFeatures.Settings, PolicyFeatures.Mobile };
        }

        /// <summary>The features whose bodies use definitions.</summary>
        public static string[] GetAllDefinitionRelatedFeatures()
        {
            return new string[] { PolicyFeatures.Protector, PolicyFeatures.Inspector, PolicyFeatures.Discovery };
        }

        /// <summary>The body feature of a licence feature (e.g. "$$$inspector" for Inspector); null when no body has it.</summary>
        public static string GetSecurityFeature(ApplicationFeatures feature)
        {
            switch (feature)
            {
                case ApplicationFeatures.Protector:
                    return PolicyFeatures.Protector;
                case ApplicationFeatures.Encryptor:
                    return PolicyFeatures.Encryptor;
                case ApplicationFeatures.Inspector:
                    return PolicyFeatures.Inspector;
                case ApplicationFeatures.Discovery:
                    return PolicyFeatures.Discovery;
                case ApplicationFeatures.Mobile:
                    return PolicyFeatures.Mobile;
                default:
                    return null;
            }
        }

        /// <summary>The feature name without its "$$$" prefix, e.g. "settings" for "$$$settings".</summary>
        public static string CleanFeaturePrefix(string featureName)
        {
            return featureName != null && featureName.StartsWith(Prefix_) ? featureName.Substring(Prefix_.Length) : featureName;
        }
    }
}
