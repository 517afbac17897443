using System;
using System.Collections.Generic;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The encryption body of a policy: its settings text is the encryption security policy.
    /// </summary>
    [Serializable]
    public class EncryptorPolicyBody : BasePolicyBody
    {
        /// <summary>The current version of the body.</summary>
        public const int Version = 4;

        /// <summary>An empty body.</summary>
        public EncryptorPolicyBody()
            : this(string.Empty)
        {
        }

        /// <summary>A body holding the given settings text.</summary>
        public EncryptorPolicyBody(string legacyBody)
            : this(legacyBody, null, null)
        {
        }

        /// <summary>A body holding the given settings text and definitions.</summary>
        public EncryptorPolicyBody(string legacyBody, IDictionary<string, PolicyDefinition> definitions, IList<PolicyDefinition> inlineDefinitions)
            : base(PolicyFeatures.Encryptor, legacyBody, definitions, inlineDefinitions)
        {
        }
    }
}
