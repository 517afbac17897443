/*
 * Rejects an upgrade whose stored policy publishing method includes GPOs. All three publish flags
 * are read and traced, but only the GPO flag decides the result. The registry file and policy
 * server flags are only logged.
 */
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using System.Resources;

namespace Caltavex
{
    public class PolicyServerValidator : BaseUpgradeValidator
    {
        #region Ctors
        /// <summary>
        /// Constructor
        /// </summary>
        public PolicyServerValidator(ResourceManager resourceManager, Tracer tracer)
            : base(resourceManager, tracer)
        {
        }
        #endregion

        #region Internal members


        protected override bool Validate_(IConfiguration dbConfig)
        {
            // Each flag is cast straight to bool, so all three keys must hold booleans even though
            // two of them only feed the trace.
            bool publishGPOs = (bool)dbConfig["publishPolicyGPOs"];
            bool publishRegFiles = (bool)dbConfig["publishPolicyRegFiles"];
            bool publishPolicyServer = (bool)dbConfig["publishPolicyServer"];
            tracer_.Info("Publish method- GPO: {0}, Reg file: {1}, Policy Server: {2}", publishGPOs.ToString(), publishRegFiles.ToString(), publishPolicyServer.ToString());

            if (publishGPOs)
            {
                messageString_ = LocalizationUtils.GetString(resourceManager_, Strings.PolicyServerValidator_PublishMethodNotSupported);
            }

            // For example, GPO true with policy server true still fails, because the other flags
            // are never consulted.
            return (!publishGPOs);
        }
        #endregion

        #region Strings

        private abstract class Strings
        {
            public const string PolicyServerValidator_PublishMethodNotSupported = "PolicyServerValidator_PublishMethodNotSupported";

        }
        #endregion
    }
}
