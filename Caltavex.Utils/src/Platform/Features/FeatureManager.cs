using System;
using System.Collections.Generic;

namespace Caltavex.Utils.Platform.Features
{
    /// <summary>
    /// The registry of the application's features by name.
    /// </summary>
    public static class FeatureManager
    {
        private static readonly Dictionary<string, Feature> features_ = new Dictionary<string, Feature>();

        /// <summary>
        /// Registers the features; a feature replaces an earlier one of the same name.
        /// </summary>
        public static void AddFeatureRange(IEnumerable<Feature> features)
        {
            if (features == null) throw new ArgumentNullException("features");
            lock (features_)
            {
                foreach (Feature feature in features)
                {
                    features_[feature.Name] = feature;
                }
            }
        }

        /// <summary>
        /// Returns the feature of that name, or null when none is registered.
        /// </summary>
        public static Feature GetFeature(string name)
        {
            lock (features_)
            {
                Feature feature;
                return features_.TryGetValue(name, out feature) ? feature : null;
            }
        }
    }
}
