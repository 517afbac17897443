using System.Collections.Generic;
using Caltavex.Utils.Services;

namespace Caltavex.Utils.Licensing
{
    /// <summary>
    /// What the installed license allows: the features, their seats and their expiry. Features are
    /// named by their ApplicationFeatures names.
    /// </summary>
    [Service("LicensingInfo")]
    public interface ILicensingInfo
    {
        /// <summary>True when the key was issued for this machine.</summary>
        bool IsMachineFingerprintValid { get; }

        /// <summary>The fingerprint of the machine the key was issued for.</summary>
        string MachineFingerprint { get; }

        /// <summary>True for a trial license.</summary>
        bool IsTrialLicense { get; }

        /// <summary>True when the feature is licensed, not expired and switched on.</summary>
        bool IsFeatureEnabled(string feature);

        /// <summary>True when the license covers the feature at all.</summary>
        bool IsFeatureSupported(string feature);

        /// <summary>The names of the features the license covers.</summary>
        ICollection<string> GetSupportedFeatures();

        /// <summary>The names of the enabled features.</summary>
        ICollection<string> GetEnabledFeatures();

        /// <summary>True when the feature is licensed per seat.</summary>
        bool IsFeatureWithSeats(string feature);

        /// <summary>The licensed seats of the feature; 0 means unlimited.</summary>
        int GetFeatureSeatsCount(string feature);

        /// <summary>The seats of the feature in use.</summary>
        int GetFeatureActiveSeatsCount(string feature);

        /// <summary>True when the feature never expires.</summary>
        bool IsFeaturePermanent(string feature);

        /// <summary>True when the feature's license has expired.</summary>
        bool IsFeatureExpired(string feature);

        /// <summary>The licensed term of the feature, in days.</summary>
        int GetFeatureExpiry(string feature);

        /// <summary>Days until the feature expires; negative once expired.</summary>
        int GetFeatureDaysLeft(string feature);

        /// <summary>The user, e-mail address and company the key was issued to.</summary>
        void GetLicenseKeyRestrictions(out string userName, out string email, out string company);
    }
}
