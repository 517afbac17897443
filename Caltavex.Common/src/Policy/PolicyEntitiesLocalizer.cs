using System;
using System.Globalization;
using System.Resources;
using System.Text.RegularExpressions;

using Caltavex.Utils.Resources;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// Localizes the names of built-in policy entities (policies, definitions, groups) in a
    /// culture, from the resource "Caltavex.Common.Policy.PolicyEntitiesLocalizer.Strings": the
    /// "$$KEY$$" tokens of exported or built-in files, and single keys.
    /// </summary>
    public class PolicyEntitiesLocalizer : ILocalizer
    {
        /// <summary>The name of the string resource.</summary>
        public const string ResourceName = "Caltavex.Common.Policy.PolicyEntitiesLocalizer.Strings";

        private static readonly Regex TOKEN_ = new Regex(@"\$\$([A-Za-z0-9_]+)\$\$");

        private readonly CultureInfo culture_;
        private readonly ResourceManager resourceManager_;

        /// <summary>A localizer for the culture.</summary>
        public PolicyEntitiesLocalizer(CultureInfo culture)
        {
            if (culture == null) throw new ArgumentNullException("culture");
            culture_ = culture;
            resourceManager_ = LocalizationUtils.OpenResource(ResourceName);
        }

        /// <summary>The string of the key in the localizer's culture.</summary>
        public string GetString(string key)
        {
            return LocalizationUtils.GetString(resourceManager_, culture_, key);
        }

        /// <summary>Replaces every "$$KEY$$" token of the text by the string of KEY; unknown tokens stay.</summary>
        public string Localize(string text)
        {
            if (text == null)
            {
                return null;
            }
            return TOKEN_.Replace(text, match => resourceManager_.GetString(match.Groups[1].Value, culture_) ?? match.Value);
        }
    }
}
