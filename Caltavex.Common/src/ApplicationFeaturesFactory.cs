using System;
using System.Collections.Generic;

namespace Caltavex.Common
{
    /// <summary>Lists the licensed features.</summary>
    public static class ApplicationFeaturesFactory
    {
        private static readonly ApplicationFeatures[] togglable_ =
        {
            ApplicationFeatures.DLP_ENHANCE_7_2, ApplicationFeatures.BusinessTransitionsEnabled,
            ApplicationFeatures.DomainSecurityGroupPartition, ApplicationFeatures.DeviceReintroduction
        };

        /// <summary>Every feature once (aliases left out), None excluded.</summary>
        public static IEnumerable<ApplicationFeatures> GetAllFeatures()
        {
            List<ApplicationFeatures> features = new List<ApplicationFeatures>();
            foreach (ApplicationFeatures feature in Enum.GetValues(typeof(ApplicationFeatures)))
            {
                if (feature != ApplicationFeatures.None && !features.Contains(feature))
                {
                    features.Add(feature);
                }
            }
            return features;
        }

        /// <summary>The names of the features an administrator may switch on and off within the licence.</summary>
        public static string[] GetTogglableFeatureNames()
        {
            return Array.ConvertAll(togglable_, f => f.ToString());
        }
    }
}
