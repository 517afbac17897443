/*
 * Blocks the upgrade when content inspection is enabled in the stored configuration. It traces the
 * flag and, when the check fails, sets a localized not-supported message.
 */
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using System.Resources;
using Caltavex.Utils.Config;

namespace Caltavex
{
    public class CAIntegrationValidator : BaseUpgradeValidator
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CAIntegrationValidator(ResourceManager resourceManager, Tracer tracer)
            : base(resourceManager, tracer)
        {
        }

        protected override bool Validate_(IConfiguration dbConfig)
        {
            // The key is read without a HasItem check, and the cast needs the stored value to be a
            // boolean.
            bool caIntAdded = (bool)dbConfig["contentInspectionEnabled"];
            tracer_.Info("CA Integration- {0}", caIntAdded.ToString());
            if (caIntAdded)
            {
                messageString_ = LocalizationUtils.GetString(resourceManager_, Strings.CAIntegrationValidator_CAIntegrationNotSupported);
            }
            // The flag is inverted: enabled (true) gives a failure (false) with the message set,
            // and disabled passes with MessageString left as it was.
            return (!caIntAdded);
        }


        #region Strings
        private abstract class Strings
        {
            public const string CAIntegrationValidator_CAIntegrationNotSupported = "CAIntegrationValidator_CAIntegrationNotSupported";
        }
        #endregion

    }
}
