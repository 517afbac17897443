using System.Collections;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.Device;
using Caltavex.Common.Device;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>The server's secure device provider, as the console's secure device panel sets it.</summary>
    public class SecureDeviceProviderManagerTests
    {
        /// <summary>
        /// A provider whose handshake fails (no management node is active) does not become current: the
        /// stored provider stays the one device updates go through.
        /// </summary>
        [Fact]
        public void AProviderThatFailsItsHandshakeLeavesTheStoredOneCurrent()
        {
            Tracer tracer = new Tracer(new NullTraceWriter());
            using (IDBManagerFactory factory = ServerDB.Open("DROP TABLE IF EXISTS clusternodes",
                "CREATE TABLE clusternodes (ServerName VARCHAR(255), ServerID INT AUTO_INCREMENT PRIMARY KEY, " +
                "Timestamp DATETIME, BroadcastSequence BIGINT, Info TEXT)"))
            {
                IConfiguration serverConfig = new ReadWriteMemoryConfiguration();
                SecureDeviceProviderManager providers = new SecureDeviceProviderManager(serverConfig, new ClusterNodeDataSource(tracer, factory, 5), tracer);
                // The provider is kept for the whole process: none before the test, and none after it.
                Assert.True(providers.RemoveExistingProvider());
                try
                {
                    serverConfig[SecureDeviceProviderManager.ConfigItems.SecureDeviceProviderConfigString] = ConfigurationUtils.WriteToString(Server_("https://old.test/"));
                    ISecureDeviceProvider stored = providers.GetCurrentProvider();
                    Assert.NotNull(stored);

                    Assert.False(providers.CreateProvider(Server_("https://new.test/")));
                    Assert.Same(stored, providers.GetCurrentProvider());
                }
                finally
                {
                    providers.RemoveExistingProvider();
                }
            }
        }

        private static IConfiguration Server_(string url)
        {
            return new ReadWriteMemoryConfiguration(new Hashtable { { "serverUrl", url } });
        }
    }
}
