using System;

namespace Caltavex.Utils.Platform.Features
{
    /// <summary>
    /// Marks a method as a feature that other worlds can invoke by name through the FeatureManager.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class FeatureAttribute : Attribute
    {
        private readonly string name_;

        /// <summary>
        /// Creates the attribute with the feature name the method is registered under.
        /// </summary>
        public FeatureAttribute(string name)
        {
            name_ = name;
        }

        /// <summary>
        /// The feature name.
        /// </summary>
        public string Name
        {
            get { return name_; }
        }
    }
}
