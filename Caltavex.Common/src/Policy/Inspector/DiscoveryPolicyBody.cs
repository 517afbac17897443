using System;
using System.Collections.Generic;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The data discovery body of a policy: discovery settings, and the rules in its definitions.
    /// </summary>
    [Serializable]
    public class DiscoveryPolicyBody : BasePolicyBody
    {
        /// <summary>The current version of the body.</summary>
        public const int Version = 3;

        /// <summary>A body with default settings, its security rules definition named.</summary>
        public DiscoveryPolicyBody()
            : this(new DiscoveryPolicySettings().ToString(), null, null)
        {
            AddSecurityRulesDefinition_();
        }

        /// <summary>A body holding the given settings text and definitions.</summary>
        public DiscoveryPolicyBody(string legacyBody, IDictionary<string, PolicyDefinition> definitions, IList<PolicyDefinition> inlineDefinitions)
            : base(PolicyFeatures.Discovery, legacyBody, definitions, inlineDefinitions)
        {
        }

        /// <summary>The settings of the body (a copy: set them back to change the body).</summary>
        public DiscoveryPolicySettings Settings
        {
            get { return DiscoveryPolicySettings.Parse(GetLegacyBody()); }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                SetLegacyBody_(value.ToString());
            }
        }
    }
}
