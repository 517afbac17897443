using System;

using Caltavex.Common.Login;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Platform.Features;

namespace Caltavex.UI.Common.Features
{
    /// <summary>
    /// Told that the user lacks the rights a feature needs: the feature, the resource and the rights.
    /// </summary>
    public delegate void AccessDeniedHandler(string feature, string permission, AccessRights.Rights rights);

    /// <summary>
    /// Calls features that worlds and the console register by name in the FeatureManager, so a
    /// world can use another one without referencing it.
    /// </summary>
    public abstract class BaseFeaturesInvoker
    {
        /// <summary>
        /// Told when a feature refuses the user for lack of rights; the feature then returns null.
        /// Without it, the refusal is thrown.
        /// </summary>
        public AccessDeniedHandler AccessDeniedFunction { get; set; }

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
            try
            {
                return feature.Invoke(args);
            }
            catch (SOperationAbortedException ex)
            {
                if (AccessDeniedFunction == null || ex.Error != Errors.INSUFFICIENT_ACCESS_RIGHTS)
                {
                    throw;
                }
                // LoginUtils.GetException's details: the message format, the rights, the resources.
                object[] details = ex.Details;
                AccessDeniedFunction(name, details.Length > 2 ? details[2] as string : null,
                    details.Length > 1 && details[1] is AccessRights.Rights ? (AccessRights.Rights)details[1] : AccessRights.Rights.None);
                return null;
            }
        }
    }
}
