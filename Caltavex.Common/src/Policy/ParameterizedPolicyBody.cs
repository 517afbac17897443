using System;
using System.Collections.Generic;

using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// A body of any feature that only keeps the feature name and its settings text, used where
    /// the body's content is not needed (feature lists, policy metadata caches) or is replaced
    /// by an already formatted text.
    /// </summary>
    [Serializable]
    public class ParameterizedPolicyBody : BasePolicyBody
    {
        /// <summary>An empty body of the feature.</summary>
        public ParameterizedPolicyBody(string featureName)
            : this(featureName, string.Empty)
        {
        }

        /// <summary>A body of the feature holding the given settings text.</summary>
        public ParameterizedPolicyBody(string featureName, string legacyBody)
            : base(featureName, legacyBody, null, null)
        {
        }

        internal ParameterizedPolicyBody(string featureName, string legacyBody,
            IDictionary<string, PolicyDefinition> definitions, IList<PolicyDefinition> inlineDefinitions)
            : base(featureName, legacyBody, definitions, inlineDefinitions)
        {
        }
    }
}
