using System.IO;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Utils.Config;
using Xunit;

namespace Caltavex.Tests.Host
{
    public class ServerPatchTests
    {
        /// <summary>
        /// The patch's version handler on the installed server's database (the version the patch
        /// applies to), with the installer's built-in items folders (temp/ beside bin/) present.
        /// </summary>
        [Fact]
        public void TheUpdaterHandlerReadsTheServerConfigurationAndRefreshesTheBuiltinItems()
        {
            string temp = ManagementServerConstants.TempDirectory;
            bool madeTemp = !Directory.Exists(temp);
            try
            {
                foreach (string folder in new[] { "definitions", "dlppolicies", "queries", "reports" })
                {
                    Directory.CreateDirectory(Path.Combine(temp, folder));
                }
                using (InstalledServerDB server = new InstalledServerDB())
                {
                    server.Execute("UPDATE containers SET Name = 'Renamed' WHERE PK = 1");
                    UpdaterVersionHandler handler = new UpdaterVersionHandler();
                    handler.Init(server.Tracer);
                    using (IConfiguration config = handler.GetDBConfig())
                    {
                        Assert.Equal("3.4.9726.0", config["serverVersion"]);
                    }
                    handler.FillRestoredItems();
                    Assert.Equal("My Company", server.Execute("SELECT Name FROM containers WHERE PK = 1").Rows[0][0]);
                }
            }
            finally
            {
                if (madeTemp)
                {
                    Directory.Delete(temp, true);
                }
            }
        }
    }
}
