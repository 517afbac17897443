using System;
using System.Collections.Generic;
using System.Globalization;

using Caltavex.Utils.Config;

namespace Caltavex.Common.Policy.Publishing
{
    /// <summary>
    /// Encrypts and signs the encoded payloads: the payload becomes | IV | encrypted payload |
    /// and the signature is that of the new payload (the same for the definitions payload).
    /// Policies downgraded to an earlier agent release (a release flag in their policy type), or
    /// all when there is no current service, use the legacy crypto service.
    /// </summary>
    public class EncryptionSink : IPublishSink
    {
        private const PolicyTypes Releases_ = PolicyTypes.Version_3_SP3 | PolicyTypes.Version_3_SP4 | PolicyTypes.Version_4
            | PolicyTypes.Version_4_SP1 | PolicyTypes.Version_4_SP2 | PolicyTypes.Version_4_SP3 | PolicyTypes.Version_4_SP4
            | PolicyTypes.Version_4_SP5;

        private readonly IPolicyCryptoService cryptoService_;
        private readonly IPolicyCryptoService legacyCryptoService_;

        /// <summary>A sink that uses one crypto service for every policy.</summary>
        public EncryptionSink(IPolicyCryptoService cryptoService)
            : this(cryptoService, null)
        {
        }

        /// <summary>A sink with a current and a legacy crypto service (either may be null, not both).</summary>
        public EncryptionSink(IPolicyCryptoService cryptoService, IPolicyCryptoService legacyCryptoService)
        {
            if (cryptoService == null && legacyCryptoService == null)
            {
                throw new ArgumentNullException("cryptoService");
            }
            cryptoService_ = cryptoService;
            legacyCryptoService_ = legacyCryptoService;
        }

        /// <summary>The name of the sink.</summary>
        public string Name
        {
            get { return GetType().Name; }
        }

        /// <summary>Always true: nothing is sent unencrypted.</summary>
        public bool IsMandatory
        {
            get { return true; }
        }

        /// <summary>Encrypts and signs the payloads.</summary>
        public void Publish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies,
            CultureInfo targetCulture, IConfiguration persist)
        {
            foreach (KeyValuePair<PolicyTypes, PublishedPolicy> pair in policies)
            {
                IPolicyCryptoService service = ((pair.Key & Releases_) != 0 || cryptoService_ == null)
                    && legacyCryptoService_ != null ? legacyCryptoService_ : cryptoService_;
                PublishedPolicy policy = pair.Value;
                if (policy.Payload == null)
                {
                    throw new InvalidOperationException("The policy " + policy.Policy.Name + " was not encoded");
                }
                policy.Payload = Encrypt_(service, policy.Payload);
                policy.Signature = service.SignMessage(policy.Payload);
                if (policy.DefinitionsPayload != null)
                {
                    policy.DefinitionsPayload = Encrypt_(service, policy.DefinitionsPayload);
                    policy.DefinitionsSignature = service.SignMessage(policy.DefinitionsPayload);
                }
            }
        }

        /// <summary>Nothing to withdraw.</summary>
        public void Unpublish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies,
            IConfiguration persist)
        {
        }

        /// <summary>Releases the crypto services that hold resources.</summary>
        public void Dispose()
        {
            foreach (IPolicyCryptoService service in new[] { cryptoService_, legacyCryptoService_ })
            {
                IDisposable disposable = service as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        private static byte[] Encrypt_(IPolicyCryptoService service, byte[] data)
        {
            byte[] iv;
            byte[] encrypted = service.EncryptMessage(data, out iv);
            byte[] result = new byte[iv.Length + encrypted.Length];
            Buffer.BlockCopy(iv, 0, result, 0, iv.Length);
            Buffer.BlockCopy(encrypted, 0, result, iv.Length, encrypted.Length);
            return result;
        }
    }
}
