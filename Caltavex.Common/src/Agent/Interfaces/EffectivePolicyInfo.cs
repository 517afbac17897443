using System;

namespace Caltavex.Common.Agent.Interfaces
{
    /// <summary>
    /// The policy in force for one security feature, as the agent reports it to its clients.
    /// </summary>
    [Serializable]
    public class EffectivePolicyInfo
    {
        /// <summary>
        /// Where the policy in force comes from.
        /// </summary>
        public enum PolicyType
        {
            /// <summary>Received from the server.</summary>
            Local,
            /// <summary>The agent's default policy.</summary>
            Default,
        }

        /// <summary>
        /// Creates the information of the policy <paramref name="name"/> of a feature.
        /// </summary>
        public EffectivePolicyInfo(string feature, string name, uint revision, PolicyType type)
        {
            Feature = feature;
            Name = name;
            Revision = revision;
            Type = type;
        }

        /// <summary>The security feature.</summary>
        public string Feature { get; private set; }

        /// <summary>The policy name.</summary>
        public string Name { get; private set; }

        /// <summary>The policy revision.</summary>
        public uint Revision { get; private set; }

        /// <summary>Where the policy comes from.</summary>
        public PolicyType Type { get; private set; }
    }
}
