using System;
using System.Collections.Generic;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The device control body of a policy: its settings text is the security policy of ports, devices and file types (see SecurityPolicyFormatter).
    /// </summary>
    [Serializable]
    public class ProtectorPolicyBody : BasePolicyBody
    {
        /// <summary>The current version of the body.</summary>
        public const int Version = 8;

        /// <summary>An empty body.</summary>
        public ProtectorPolicyBody()
            : this(string.Empty)
        {
        }

        /// <summary>A body holding the given settings text.</summary>
        public ProtectorPolicyBody(string legacyBody)
            : this(legacyBody, null, null)
        {
        }

        /// <summary>A body holding the given settings text and definitions.</summary>
        public ProtectorPolicyBody(string legacyBody, IDictionary<string, PolicyDefinition> definitions, IList<PolicyDefinition> inlineDefinitions)
            : base(PolicyFeatures.Protector, legacyBody, definitions, inlineDefinitions)
        {
        }

        /// <summary>A copy of <paramref name="body"/> (settings text and definitions).</summary>
        public static ProtectorPolicyBody CreateFromBody(ProtectorPolicyBody body)
        {
            if (body == null) throw new ArgumentNullException("body");
            return new ProtectorPolicyBody(body.GetLegacyBody(), body.Definitions, body.InlineDefinitions);
        }
    }
}
