using System;

namespace Caltavex.Common.Policy.Publishing
{
    /// <summary>
    /// A policy on its way through the publishing sinks: the policy, its published text and
    /// the encoded (compressed, encrypted) payload with its signature and hash, and the same for
    /// the definitions it carries.
    /// </summary>
    [Serializable]
    public class PublishedPolicy
    {
        private DlpPolicy policy_;

        /// <summary>Starts publishing the policy.</summary>
        public PublishedPolicy(DlpPolicy policy)
        {
            if (policy == null) throw new ArgumentNullException("policy");
            policy_ = policy;
        }

        /// <summary>Starts publishing a policy given as its published text alone (no policy object).</summary>
        public PublishedPolicy(string plainText)
        {
            if (plainText == null) throw new ArgumentNullException("plainText");
            PlainText = plainText;
        }

        /// <summary>The policy being published (null when only its text was given).</summary>
        public DlpPolicy Policy
        {
            get { return policy_; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                policy_ = value;
            }
        }

        /// <summary>The published text of the policy.</summary>
        public string PlainText { get; set; }

        /// <summary>The encoded policy text.</summary>
        public byte[] Payload { get; set; }

        /// <summary>The signature of <see cref="Payload"/>.</summary>
        public byte[] Signature { get; set; }

        /// <summary>The hash of the policy text before encryption.</summary>
        public byte[] EncodindHash { get; set; }

        /// <summary>The published text of the definitions the policy needs.</summary>
        public string DefinitionsPlainText { get; set; }

        /// <summary>The encoded definitions text.</summary>
        public byte[] DefinitionsPayload { get; set; }

        /// <summary>The signature of <see cref="DefinitionsPayload"/>.</summary>
        public byte[] DefinitionsSignature { get; set; }
    }
}
