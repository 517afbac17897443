using System;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Xunit;

namespace Caltavex.Tests.Utils
{
    /// <summary>
    /// No license key can be validated here, so every key is refused.
    /// </summary>
    public class LicensingTests
    {
        [Fact]
        public void UnknownKeyIsRefused()
        {
            string key = Convert.ToBase64String(new byte[64]);
            string fingerprint = LicensingUtils.GetMachineFingerprint(AlgorithmId.Sha2);

            Assert.Equal(LicenseKeyStatus.Invalid,
                LicensingUtils.ValidateLicenseKey(key, DateTime.Now, fingerprint, "user", "user@example.com", "<RSAKeyValue/>", AlgorithmId.Sha2));
            Assert.Equal(Errors.E_INVALID_LICENSE_KEY, Assert.Throws<SOperationAbortedException>(() =>
                LicensingUtils.GetLicensingInfoIfValid(key, DateTime.Now, fingerprint, "user", "user@example.com", "<RSAKeyValue/>", AlgorithmId.Sha2)).Error);
            Assert.False(new LicensingInfo().IsFeatureEnabled("Reporting"));

            // The server's data source refuses to install the key and stores nothing.
            ReadWriteMemoryConfiguration config = new ReadWriteMemoryConfiguration();
            DBLicensingDataSource source = new DBLicensingDataSource(config, "date", "key", "algorithm", "toggled", new[] { "Reporting" });
            Assert.Throws<SOperationAbortedException>(() =>
                source.InstallKey(key, fingerprint, "user", "user@example.com", "<RSAKeyValue/>", AlgorithmId.Sha2));
            Assert.False(config.HasItem("key"));
            Assert.False(source.GetLicensingInfo().IsFeatureEnabled("Reporting"));
        }
    }
}
