using Caltavex.Utils.Crypto;

namespace Caltavex.Utils.Licensing
{
    /// <summary>
    /// Where the installed license key is kept.
    /// </summary>
    public interface ILicensingDataSource
    {
        /// <summary>
        /// The license the stored key grants; without a valid key, a license granting nothing.
        /// </summary>
        ILicensingInfo GetLicensingInfo();

        /// <summary>
        /// Checks the key against this machine, the user, e-mail and the licensing public key, stores
        /// it and returns what it grants.
        /// </summary>
        ILicensingInfo InstallKey(string key, string machineFingerprint, string userName, string email,
            string licensingPublicKey, AlgorithmId signatureAlgorithm);

        /// <summary>
        /// Switches a togglable licensed feature on or off.
        /// </summary>
        void ToggleFeature(string feature, bool enable);
    }
}
