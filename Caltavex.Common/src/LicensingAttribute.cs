using System;

namespace Caltavex.Common
{
    /// <summary>
    /// Marks an enumeration value as usable only when the licence enables the given feature
    /// (for example a column or value a feature brings).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class LicensingAttribute : Attribute
    {
        /// <summary>Creates the attribute for the feature the value needs.</summary>
        public LicensingAttribute(ApplicationFeatures feature)
        {
            Feature = feature;
        }

        /// <summary>The feature (or features) the value needs; any one of them suffices.</summary>
        public ApplicationFeatures Feature { get; private set; }
    }
}
