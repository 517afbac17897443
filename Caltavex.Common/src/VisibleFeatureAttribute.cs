using System;

namespace Caltavex.Common
{
    /// <summary>Tells whether a licensed feature is shown in the console's licence status.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class VisibleFeatureAttribute : Attribute
    {
        /// <summary>Creates the attribute.</summary>
        public VisibleFeatureAttribute(bool isVisibleFeature)
        {
            IsVisibleFeature = isVisibleFeature;
        }

        /// <summary>Whether the feature is shown.</summary>
        public bool IsVisibleFeature { get; private set; }
    }
}
