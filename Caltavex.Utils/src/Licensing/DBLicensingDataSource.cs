using System;
using System.Collections.Generic;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Utils.Licensing
{
    /// <summary>
    /// Keeps the installed license key in items of a configuration (the server's DB
    /// configuration): the key, its installation date and signature algorithm, and the togglable
    /// features switched off ('|' separated).
    /// </summary>
    public class DBLicensingDataSource : ILicensingDataSource
    {
        private readonly IConfiguration config_;
        private readonly string installationDateItem_;
        private readonly string licenseKeyItem_;
        private readonly string signatureAlgorithmItem_;
        private readonly string toggledFeaturesItem_;
        private readonly List<string> togglableFeatures_;

        /// <summary>
        /// A data source of the configuration, the items named by the given names; only the
        /// togglable features can be switched off.
        /// </summary>
        public DBLicensingDataSource(IConfiguration config, string installationDateItem, string licenseKeyItem,
            string signatureAlgorithmItem, string toggledFeaturesItem, IEnumerable<string> togglableFeatures)
        {
            if (config == null) throw new ArgumentNullException("config");
            config_ = config;
            installationDateItem_ = installationDateItem;
            licenseKeyItem_ = licenseKeyItem;
            signatureAlgorithmItem_ = signatureAlgorithmItem;
            toggledFeaturesItem_ = toggledFeaturesItem;
            togglableFeatures_ = new List<string>(togglableFeatures ?? new string[0]);
        }

        /// <summary>
        /// The license the stored key grants on this machine; without a key that can be read, the
        /// license granting nothing.
        /// </summary>
        public ILicensingInfo GetLicensingInfo()
        {
            string key = config_[licenseKeyItem_] as string;
            object date = config_[installationDateItem_];
            object algorithm = config_[signatureAlgorithmItem_];
            AlgorithmId algorithmId = algorithm == null ? AlgorithmId.RSA_sha1 : (AlgorithmId)Enum.Parse(typeof(AlgorithmId), algorithm.ToString());
            try
            {
                return LicensingUtils.GetLicensingInfo(key, date == null ? DateTime.Now : Convert.ToDateTime(date),
                    LicensingUtils.GetMachineFingerprint(algorithmId));
            }
            catch (SOperationAbortedException)
            {
                return new LicensingInfo();
            }
        }

        /// <summary>
        /// Checks the key (see <see cref="LicensingUtils.GetLicensingInfoIfValid"/>), then stores it
        /// with the date and algorithm and returns what it grants.
        /// </summary>
        /// <exception cref="SOperationAbortedException">The key is refused (E_INVALID_LICENSE_KEY).</exception>
        public ILicensingInfo InstallKey(string key, string machineFingerprint, string userName, string email,
            string licensingPublicKey, AlgorithmId signatureAlgorithm)
        {
            DateTime now = DateTime.Now;
            ILicensingInfo info = LicensingUtils.GetLicensingInfoIfValid(key, now, machineFingerprint, userName, email,
                licensingPublicKey, signatureAlgorithm);
            Modify_(() =>
            {
                config_[licenseKeyItem_] = key;
                config_[installationDateItem_] = now;
                config_[signatureAlgorithmItem_] = signatureAlgorithm;
            });
            return info;
        }

        /// <summary>
        /// Switches a togglable feature on or off.
        /// </summary>
        /// <exception cref="ArgumentException">The feature is not togglable.</exception>
        public void ToggleFeature(string feature, bool enable)
        {
            if (!togglableFeatures_.Contains(feature))
            {
                throw new ArgumentException(string.Format("The feature '{0}' can't be switched on or off", feature), "feature");
            }
            Modify_(() =>
            {
                List<string> off = new List<string>(((config_[toggledFeaturesItem_] as string) ?? string.Empty)
                    .Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                off.Remove(feature);
                if (!enable) off.Add(feature);
                config_[toggledFeaturesItem_] = string.Join("|", off.ToArray());
            });
        }

        private void Modify_(Action change)
        {
            if (!config_.AcquireModificationLock())
            {
                throw new TimeoutException("The configuration modification lock could not be acquired.");
            }
            try
            {
                change();
            }
            finally
            {
                config_.ReleaseModificationLock();
            }
        }
    }
}
