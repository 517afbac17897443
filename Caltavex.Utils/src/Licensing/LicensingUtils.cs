using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Utils.Licensing
{
    /// <summary>
    /// Machine fingerprints and license key checks. The format of the keys the product was sold
    /// with is not known here, so no key can be read: every key given is refused.
    /// </summary>
    public static class LicensingUtils
    {
        /// <summary>
        /// The machine's fingerprint: the hash (SHA-1, or SHA-256 for <see cref="AlgorithmId.Sha2"/>)
        /// of its name and network adapter addresses, as upper-case hex.
        /// </summary>
        public static string GetMachineFingerprint(AlgorithmId algorithm)
        {
            List<string> parts = new List<string>();
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                string address = adapter.GetPhysicalAddress().ToString();
                if (address.Length > 0 && !parts.Contains(address)) parts.Add(address);
            }
            parts.Sort(StringComparer.Ordinal);
            parts.Insert(0, Environment.MachineName.ToUpperInvariant());
            byte[] identity = Encoding.UTF8.GetBytes(string.Join("|", parts.ToArray()));
            using (HashAlgorithm hash = algorithm == AlgorithmId.Sha2 ? (HashAlgorithm)SHA256.Create() : SHA1.Create())
            {
                return HexEncoding.ToString(hash.ComputeHash(identity));
            }
        }

        /// <summary>
        /// Checks a Base64 license key against the machine fingerprint, the user and e-mail it must
        /// name and the licensing public key: <see cref="LicenseKeyStatus.LicenseDoesntExist"/>
        /// without a key, else <see cref="LicenseKeyStatus.Invalid"/>, since no key format is known
        /// that could be read and verified.
        /// </summary>
        public static LicenseKeyStatus ValidateLicenseKey(string licenseKey64, DateTime installationDate, string machineFingerprint,
            string userName, string email, string licensingPublicKey, AlgorithmId signatureAlgorithm)
        {
            if (string.IsNullOrEmpty(licenseKey64)) return LicenseKeyStatus.LicenseDoesntExist;
            return LicenseKeyStatus.Invalid;
        }

        /// <summary>
        /// The license a valid key grants.
        /// </summary>
        /// <exception cref="SOperationAbortedException">The key is not valid (E_INVALID_LICENSE_KEY with the
        /// <see cref="LicenseKeyStatus"/>; see <see cref="ValidateLicenseKey"/>).</exception>
        public static ILicensingInfo GetLicensingInfoIfValid(string licenseKey64, DateTime installationDate, string machineFingerprint,
            string userName, string email, string licensingPublicKey, AlgorithmId signatureAlgorithm)
        {
            LicenseKeyStatus status = ValidateLicenseKey(licenseKey64, installationDate, machineFingerprint, userName, email,
                licensingPublicKey, signatureAlgorithm);
            throw Refused_(status);
        }

        /// <summary>
        /// The license a key grants, read without checking its signature.
        /// </summary>
        /// <exception cref="SOperationAbortedException">The key cannot be read (E_INVALID_LICENSE_KEY with the
        /// <see cref="LicenseKeyStatus"/>): no key format is known.</exception>
        public static ILicensingInfo GetLicensingInfo(string licenseKey64, DateTime installationDate, string machineFingerprint)
        {
            LicenseKeyStatus status = string.IsNullOrEmpty(licenseKey64) ? LicenseKeyStatus.LicenseDoesntExist : LicenseKeyStatus.Invalid;
            throw Refused_(status);
        }

        private static SOperationAbortedException Refused_(LicenseKeyStatus status)
        {
            return SOperationAbortedException.WithFormat(Errors.E_INVALID_LICENSE_KEY, "The license key is refused ({0})", status);
        }
    }
}
