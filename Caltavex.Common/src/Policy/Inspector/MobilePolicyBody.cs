using System;
using System.Collections.Generic;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The mobile devices body of a policy: the mobile device settings.
    /// </summary>
    [Serializable]
    public class MobilePolicyBody : BasePolicyBody
    {
        /// <summary>The current version of the body.</summary>
        public const int Version = 1;

        /// <summary>A body with default settings, its security rules definition named.</summary>
        public MobilePolicyBody()
            : this(new MobilePolicySettings().ToString(), null, null)
        {
            AddSecurityRulesDefinition_();
        }

        /// <summary>A body holding the given settings text and definitions.</summary>
        public MobilePolicyBody(string legacyBody, IDictionary<string, PolicyDefinition> definitions, IList<PolicyDefinition> inlineDefinitions)
            : base(PolicyFeatures.Mobile, legacyBody, definitions, inlineDefinitions)
        {
        }

        /// <summary>The settings of the body (a copy: set them back to change the body).</summary>
        public MobilePolicySettings Settings
        {
            get { return MobilePolicySettings.Parse(GetLegacyBody()); }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                SetLegacyBody_(value.ToString());
            }
        }
    }
}
