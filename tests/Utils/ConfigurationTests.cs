using System;
using System.IO;
using Caltavex.Utils.Config;
using Xunit;

namespace Caltavex.Tests.Utils
{
    public class ConfigurationTests
    {
        [Fact]
        public void ValuesWrittenAndSavedAreReadBackFromTheXmlFile()
        {
            string path = Path.GetTempFileName();
            DateTime installed = new DateTime(2020, 5, 1, 10, 30, 0, DateTimeKind.Utc);
            try
            {
                using (IConfiguration config = new ReadWriteMemoryConfiguration())
                {
                    Assert.True(config.AcquireModificationLock());
                    config["port"] = 8443;
                    config["installDateTime"] = installed;
                    config["serverName"] = "server1";
                    config.ReleaseModificationLock();
                    ConfigurationUtils.ToXml(config).Save(path);
                }

                using (IConfiguration saved = new ReadOnlyXmlFileBasedConfiguration(path))
                {
                    Assert.Equal(8443, (int)saved["port"]);
                    Assert.Equal(installed, (DateTime)saved["installDateTime"]);
                    Assert.Equal("server1", saved["serverName"]);
                    Assert.False(saved.AcquireModificationLock());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
