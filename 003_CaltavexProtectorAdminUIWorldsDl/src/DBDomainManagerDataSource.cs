using System.Collections.Generic;
using System.Reflection;
using Caltavex.Common;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    /// <summary>
    /// The console's side of the domain manager data source: the names of licence feature flags.
    /// </summary>
    internal static class DBDomainManagerDataSource
    {
        /// <summary>
        /// The name of each single feature set in the flags, in declaration order; of aliases the
        /// first declared name (Enum.ToString may give another alias, or several joined).
        /// </summary>
        public static IList<string> FeatureFlagsToNameList(ApplicationFeatures features)
        {
            List<string> names = new List<string>();
            List<long> seen = new List<long>();
            foreach (FieldInfo field in typeof(ApplicationFeatures).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                long flag = System.Convert.ToInt64(field.GetValue(null));
                if (flag != 0 && (flag & (flag - 1)) == 0 && ((long)features & flag) == flag && !seen.Contains(flag))
                {
                    seen.Add(flag);
                    names.Add(field.Name);
                }
            }
            return names;
        }
    }
}
