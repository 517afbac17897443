using System;

using Caltavex.Utils.Platform.Features;

namespace Caltavex.UI.Common.Features
{
    /// <summary>
    /// Calls features that worlds and the console register by name in the FeatureManager, so a
    /// world can use another one without referencing it.
    /// </summary>
    public abstract class BaseFeaturesInvoker
    {
        /// <summary>
        /// Invokes the named feature with the arguments and returns its result.
        /// </summary>
        /// <exception cref="InvalidOperationException">No feature of that name is registered, or it is not available.</exception>
        protected object InvokeFeature(string name, params object[] args)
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
