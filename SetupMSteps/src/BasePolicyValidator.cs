/*
 * Gives an upgrade notice without ever blocking it: when the stored configuration marks the agent
 * policy as changed, it sets a localized message, and Validate_ returns true either way. Callers
 * go through the base class's Validate and then read MessageString.
 */
using System;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Config;
using System.Resources;

namespace Caltavex
{
    public class BasePolicyValidator : BaseUpgradeValidator
    {
        #region Ctors
        /// <summary>
        /// Constructor
        /// </summary>
        public BasePolicyValidator(ResourceManager resourceManager, Tracer tracer)
            : base(resourceManager, tracer)
        {
        }
        #endregion

        #region Internal members


        protected override bool Validate_(IConfiguration dbConfig)
        {
            // HasItem guards the lookup, so a missing key gives no message. Convert.ToBoolean
            // accepts the value whether it is stored as a bool or as text.
            if (dbConfig.HasItem("agentPolicyChanged") &&
                Convert.ToBoolean(dbConfig["agentPolicyChanged"]))
            {
                messageString_ = LocalizationUtils.GetString(resourceManager_, Strings.BasePolicyValidator_AgentPolicyChanged);
            }

            return true;
        }
        #endregion

        #region Strings

        private abstract class Strings
        {
            public const string BasePolicyValidator_AgentPolicyChanged = "BasePolicyValidator_AgentPolicyChanged";

        }
        #endregion
    }
}
