namespace Caltavex.Utils.Licensing
{
    /// <summary>
    /// The outcome of checking a license key.
    /// </summary>
    public enum LicenseKeyStatus
    {
        /// <summary>The key is valid for this machine.</summary>
        Valid,
        /// <summary>The key is not a valid license key.</summary>
        Invalid,
        /// <summary>No key is installed.</summary>
        LicenseDoesntExist,
        /// <summary>The key was issued for another machine.</summary>
        MachineFingerprintInvalid
    }
}
