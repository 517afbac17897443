using System;
using System.Collections.Generic;
using System.Reflection;

namespace Caltavex.Utils.Platform.Features
{
    /// <summary>
    /// A named method of an object, found through its [Feature] attribute, that can be invoked by name.
    /// </summary>
    public class Feature
    {
        private readonly object target_;
        private readonly MethodInfo method_;

        /// <summary>
        /// Creates a feature that invokes the given method on the target (null for a static method).
        /// </summary>
        private Feature(string name, object target, MethodInfo method)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (method == null) throw new ArgumentNullException("method");
            Name = name;
            target_ = target;
            method_ = method;
            Available = true;
        }

        /// <summary>
        /// The feature name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Whether the feature may be used; an unavailable feature refuses to be invoked.
        /// </summary>
        public bool Available { get; set; }

        /// <summary>
        /// Invokes the feature's method with the given arguments and returns its result.
        /// An exception thrown by the method is rethrown as is.
        /// </summary>
        public object Invoke(params object[] args)
        {
            if (!Available)
            {
                throw new InvalidOperationException(string.Format("Feature '{0}' is not available", Name));
            }
            try
            {
                return method_.Invoke(target_, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Creates a feature for every method of the object (public or not, instance or static)
        /// that carries a FeatureAttribute.
        /// </summary>
        public static IList<Feature> CreateFeatures(object target)
        {
            if (target == null) throw new ArgumentNullException("target");
            List<Feature> features = new List<Feature>();
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    FeatureAttribute attribute = (FeatureAttribute)Attribute.GetCustomAttribute(method, typeof(FeatureAttribute));
                    if (attribute != null)
                    {
                        features.Add(new Feature(attribute.Name, method.IsStatic ? null : target, method));
                    }
                }
            }
            return features;
        }
    }
}
