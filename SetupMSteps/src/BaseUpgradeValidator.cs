/*
 * Base for upgrade checks that read a configuration object and return pass or fail. The public
 * Validate hands off to the subclass's Validate_, which may fill messageString_ with localized
 * text that callers then read through MessageString.
 */
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using System.Resources;

namespace Caltavex
{
    public abstract class BaseUpgradeValidator : IUpgradeValidator
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BaseUpgradeValidator(ResourceManager resourceManager, Tracer tracer)
        {
            resourceManager_ = resourceManager;
            tracer_ = tracer;
        }

        public bool Validate(IConfiguration dbConfig)
        {
            return Validate_(dbConfig);
        }

        public string MessageString
        {
            get { return messageString_; }
        }

        #region Internal members

        protected abstract bool Validate_(IConfiguration dbConfig);
        #endregion

        #region Data Members

        protected ResourceManager resourceManager_;

        /// <summary>
        /// Starts empty. Nothing here clears it, so it keeps the last text a subclass set.
        /// </summary>
        protected string messageString_ = string.Empty;

        protected Tracer tracer_;

        #endregion
    }
}
