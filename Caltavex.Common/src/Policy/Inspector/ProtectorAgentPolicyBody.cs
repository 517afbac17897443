using System;
using System.Collections.Generic;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>The agent protection body of a policy: the settings text that protects the agent itself.</summary>
    [Serializable]
    public class ProtectorAgentPolicyBody : BasePolicyBody
    {
        /// <summary>The current version of the body.</summary>
        public const int Version = 1;

        /// <summary>A body holding the given settings text.</summary>
        public ProtectorAgentPolicyBody(string legacyBody)
            : this(legacyBody, null, null)
        {
        }

        /// <summary>A body holding the given settings text and definitions.</summary>
        public ProtectorAgentPolicyBody(string legacyBody, IDictionary<string, PolicyDefinition> definitions, IList<PolicyDefinition> inlineDefinitions)
            : base(PolicyFeatures.ProtectorAgent, legacyBody, definitions, inlineDefinitions)
        {
        }
    }
}
