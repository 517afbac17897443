using System;
using System.Collections.Generic;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The data loss prevention (content inspection) body of a policy; its rules are in its definitions.
    /// </summary>
    [Serializable]
    public class InspectorPolicyBody : BasePolicyBody
    {
        /// <summary>The current version of the body.</summary>
        public const int Version = 4;

        /// <summary>An empty body, with its security rules definition named.</summary>
        public InspectorPolicyBody()
            : this(string.Empty)
        {
            AddSecurityRulesDefinition_();
        }

        /// <summary>A body holding the given settings text.</summary>
        public InspectorPolicyBody(string legacyBody)
            : this(legacyBody, null, null)
        {
        }

        /// <summary>A body holding the given settings text and definitions.</summary>
        public InspectorPolicyBody(string legacyBody, IDictionary<string, PolicyDefinition> definitions, IList<PolicyDefinition> inlineDefinitions)
            : base(PolicyFeatures.Inspector, legacyBody, definitions, inlineDefinitions)
        {
        }
    }
}
