/*
 * Carries licensing data across an upgrade: a public key, a key string, an installation date and
 * the signature algorithm id. They are plain settable properties with no checks. A new instance
 * leaves the strings null, the date at DateTime.MinValue and the algorithm id at its type's
 * default.
 */
using System;
using Caltavex.Utils.Crypto;

namespace Caltavex
{
    public class LicensingUpgradeData
    {
        private string licensingPublicKey_;
        private string licensingKey64_;
        private DateTime LicensingInstallationDateTime_;
        
        private AlgorithmId algorithmId_;

        public LicensingUpgradeData()
        {
        }

        public string LicensingPublicKey
        {
            get { return licensingPublicKey_; }
            set { licensingPublicKey_ = value; }
        }

        public string LicensingKey64
        {
            get { return licensingKey64_; }
            set { licensingKey64_ = value; }
        }

        public DateTime LicensingInstallationDate
        {
            get { return LicensingInstallationDateTime_; }
            set { LicensingInstallationDateTime_ = value; }
        }

        public AlgorithmId SignatureAlgorithmId
        {
            get { return algorithmId_; }
            set { algorithmId_ = value; }
        }
    }
}
