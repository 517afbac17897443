using System;
using Caltavex.Utils.Platform.Features;

namespace Caltavex.Utils
{
    /// <summary>Runs the application's features by name.</summary>
    public static class FeatureUtils
    {
        /// <summary>
        /// Invokes the feature of that name registered in the FeatureManager and returns its result.
        /// </summary>
        /// <exception cref="InvalidOperationException">No feature of that name is registered, or it is not available.</exception>
        public static object Execute(string name, params object[] args)
        {
            Feature feature = FeatureManager.GetFeature(name);
            if (feature == null)
            {
                throw new InvalidOperationException(string.Format("The feature '{0}' is not registered", name));
            }
            return feature.Invoke(args);
        }
    }
}
