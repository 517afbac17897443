using System;
using System.Collections.Generic;

namespace Caltavex.Utils.Licensing
{
    /// <summary>
    /// The license of a machine without a valid key: it is bound to no machine and covers no
    /// feature, so every feature check fails.
    /// </summary>
    [Serializable]
    public class LicensingInfo : ILicensingInfo
    {
        /// <summary>Always false: no key binds the license to this machine.</summary>
        public bool IsMachineFingerprintValid
        {
            get { return false; }
        }

        /// <summary>Empty: no key names a machine.</summary>
        public string MachineFingerprint
        {
            get { return string.Empty; }
        }

        /// <summary>Always false.</summary>
        public bool IsTrialLicense
        {
            get { return false; }
        }

        /// <summary>Always false.</summary>
        public bool IsFeatureEnabled(string feature)
        {
            return false;
        }

        /// <summary>Always false.</summary>
        public bool IsFeatureSupported(string feature)
        {
            return false;
        }

        /// <summary>No feature.</summary>
        public ICollection<string> GetSupportedFeatures()
        {
            return new List<string>();
        }

        /// <summary>No feature.</summary>
        public ICollection<string> GetEnabledFeatures()
        {
            return new List<string>();
        }

        /// <summary>Always false.</summary>
        public bool IsFeatureWithSeats(string feature)
        {
            return false;
        }

        /// <summary>Always 0.</summary>
        public int GetFeatureSeatsCount(string feature)
        {
            return 0;
        }

        /// <summary>Always 0.</summary>
        public int GetFeatureActiveSeatsCount(string feature)
        {
            return 0;
        }

        /// <summary>Always false.</summary>
        public bool IsFeaturePermanent(string feature)
        {
            return false;
        }

        /// <summary>Always true: an unlicensed feature counts as expired.</summary>
        public bool IsFeatureExpired(string feature)
        {
            return true;
        }

        /// <summary>Always 0.</summary>
        public int GetFeatureExpiry(string feature)
        {
            return 0;
        }

        /// <summary>Always -1 (expired).</summary>
        public int GetFeatureDaysLeft(string feature)
        {
            return -1;
        }

        /// <summary>Empty: no key names anyone.</summary>
        public void GetLicenseKeyRestrictions(out string userName, out string email, out string company)
        {
            userName = string.Empty;
            email = string.Empty;
            company = string.Empty;
        }

        /// <summary>
        /// Describes the license for logs.
        /// </summary>
        public override string ToString()
        {
            return "No valid license installed";
        }
    }
}
