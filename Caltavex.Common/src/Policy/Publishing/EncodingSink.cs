using System.Collections.Generic;
using System.Globalization;
using System.Text;

using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;

namespace Caltavex.Common.Policy.Publishing
{
    /// <summary>
    /// Encodes the published text of each policy: the UTF-16 text, gzip-compressed, becomes the
    /// payload, and its hash (taken before compression) the encoding hash. A policy without a
    /// published text is encoded from its XML text with its id.
    /// </summary>
    public class EncodingSink : IPublishSink
    {
        private readonly bool encodeDefinitions_;

        /// <summary>A sink that encodes the policies only.</summary>
        public EncodingSink()
            : this(false)
        {
        }

        /// <summary>A sink that also encodes the definitions text when <paramref name="encodeDefinitions"/>.</summary>
        public EncodingSink(bool encodeDefinitions)
        {
            encodeDefinitions_ = encodeDefinitions;
        }

        /// <summary>The name of the sink.</summary>
        public string Name
        {
            get { return GetType().Name; }
        }

        /// <summary>Always true: nothing can be sent without its payload.</summary>
        public bool IsMandatory
        {
            get { return true; }
        }

        /// <summary>Encodes the published policies.</summary>
        public void Publish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies,
            CultureInfo targetCulture, IConfiguration persist)
        {
            foreach (PublishedPolicy policy in policies.Values)
            {
                byte[] text = Encoding.Unicode.GetBytes(policy.PlainText ?? policy.Policy.ToString(false, true));
                policy.EncodindHash = BasicCryptoUtils.ComputeHash(text);
                policy.Payload = CompressionUtils.CreateGZip(text);
                if (encodeDefinitions_ && policy.DefinitionsPlainText != null)
                {
                    policy.DefinitionsPayload = CompressionUtils.CreateGZip(Encoding.Unicode.GetBytes(policy.DefinitionsPlainText));
                }
            }
        }

        /// <summary>Nothing to withdraw.</summary>
        public void Unpublish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies,
            IConfiguration persist)
        {
        }

        /// <summary>Nothing to release.</summary>
        public void Dispose()
        {
        }
    }
}
