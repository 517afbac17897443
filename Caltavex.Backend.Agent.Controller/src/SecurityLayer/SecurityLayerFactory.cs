/*
 * Lazily creates and caches one ISecurityLayer for the process. It uses an UnsecureSecurityLayer
 * in dev mode or under Mono. Otherwise it uses a SecurityLayerWrapper initialized with the adapted
 * application-data folder and the storage name "SecurityLayer".
 */
using Caltavex.Common.Agent;
using Caltavex.Utils.Resources;

namespace Caltavex.Backend.Agent.Controller.SecurityLayer
{
    public abstract class SecurityLayerFactory
    {

        private static readonly string SECURITY_LAYER_STORAGE_NAME = "SecurityLayer";

        private static ISecurityLayer singletonInstance_ = null;

        /// <summary>
        /// Creates an instance of the neseccary security layer
        /// </summary>
        public static ISecurityLayer GetInstance()
        {
            if (singletonInstance_ == null)
            {
                if (AgentEnvironmentUtils.DevMode || Utils.EnvironmentUtils.IsMonoRuntime())
                {
                    singletonInstance_ = new UnsecureSecurityLayer();
                }
                else
                {
                    ISecurityLayer layer = new SecurityLayerWrapper();
					// Init runs before the layer is stored in the field, so later callers get the
					// already-initialized instance.
					layer.Init(AgentEnvironmentUtils.AdaptPath(BrandingUtils.GetApplicationDataFolder()), SECURITY_LAYER_STORAGE_NAME);
                    singletonInstance_ = layer;
                }
            }
            return singletonInstance_;
        }
    }
}
