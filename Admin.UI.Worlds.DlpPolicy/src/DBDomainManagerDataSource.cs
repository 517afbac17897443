using System.Collections.Generic;
using Caltavex.Common;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    /// <summary>
    /// The console's side of the domain manager data source: the names of licence feature flags.
    /// </summary>
    internal static class DBDomainManagerDataSource
    {
        /// <summary>The name of each feature set in the flags, in flag order.</summary>
        public static IList<string> FeatureFlagsToNameList(ApplicationFeatures features)
        {
            List<string> names = new List<string>();
            foreach (ApplicationFeatures feature in ApplicationFeaturesFactory.GetAllFeatures())
            {
                if ((features & feature) == feature)
                {
                    names.Add(feature.ToString());
                }
            }
            return names;
        }
    }
}
