using System;

using Caltavex.Utils.Platform.Features;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The names of the policy features (the bodies a policy may hold) and the running of the
    /// application's named features.
    /// </summary>
    public static class FeatureUtils
    {
        /// <summary>Device control.</summary>
        public const string FEATURE_NAME_PROTECTOR = PolicyFeatures.Protector;
        /// <summary>The agent side of device control.</summary>
        public const string FEATURE_NAME_AGENT_PROTECTOR = PolicyFeatures.ProtectorAgent;
        /// <summary>Encryption.</summary>
        public const string FEATURE_NAME_ENCRYPTOR = PolicyFeatures.Encryptor;
        /// <summary>Content inspection.</summary>
        public const string FEATURE_NAME_INSPECTOR = PolicyFeatures.Inspector;
        /// <summary>Data discovery.</summary>
        public const string FEATURE_NAME_DISCOVERY = PolicyFeatures.Discovery;
        /// <summary>Client settings.</summary>
        public const string FEATURE_NAME_GENERAL_SETTINGS = PolicyFeatures.Settings;
        /// <summary>Mobile devices.</summary>
        public const string FEATURE_NAME_MOBILE = PolicyFeatures.Mobile;

        /// <summary>Runs the application feature registered under the name.</summary>
        /// <exception cref="ArgumentException">No feature has the name.</exception>
        public static object Execute(string featureName)
        {
            Feature feature = FeatureManager.GetFeature(featureName);
            if (feature == null)
            {
                throw new ArgumentException("No feature is named " + featureName, "featureName");
            }
            return feature.Invoke();
        }
    }
}
