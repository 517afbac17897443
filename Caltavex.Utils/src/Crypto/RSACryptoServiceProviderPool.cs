using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Caltavex.Utils.Crypto
{
    /// <summary>
    /// A pool of RSA providers loaded with one key, so threads can use the key at once without
    /// loading it per call. A caller takes a provider and must give it back.
    /// </summary>
    public class RSACryptoServiceProviderPool
    {
        private readonly Stack<RSACryptoServiceProvider> free_ = new Stack<RSACryptoServiceProvider>();
        private readonly string keyXml_;
        private readonly int maxSize_;

        /// <summary>
        /// Creates a pool keeping at most <paramref name="maxSize"/> idle providers of the RSA key
        /// given as XML.
        /// </summary>
        public RSACryptoServiceProviderPool(int maxSize, string keyXml)
        {
            if (keyXml == null) throw new ArgumentNullException("keyXml");
            maxSize_ = maxSize;
            keyXml_ = keyXml;
        }

        /// <summary>
        /// Takes an idle provider, or makes a new one when none is idle.
        /// </summary>
        public RSACryptoServiceProvider GetProvider()
        {
            lock (free_)
            {
                if (free_.Count > 0) return free_.Pop();
            }
            RSACryptoServiceProvider provider = CryptoUtils.CreateRsaProvider();
            provider.FromXmlString(keyXml_);
            return provider;
        }

        /// <summary>
        /// Gives a provider back; beyond the pool's size it is disposed.
        /// </summary>
        public void ReturnProvider(RSACryptoServiceProvider provider)
        {
            if (provider == null) return;
            lock (free_)
            {
                if (free_.Count < maxSize_)
                {
                    free_.Push(provider);
                    return;
                }
            }
            provider.Dispose();
        }
    }
}
