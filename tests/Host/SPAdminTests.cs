using System.Data;
using Caltavex.Tests.Server;
using Caltavex.Utils.DB;
using Xunit;

namespace Caltavex.Tests.Host
{
    public class SPAdminTests
    {
        [Fact]
        public void UpdateconfigSetvalStoresTheValueGetvalReadsAndTheServerIsTold()
        {
            IDBManagerFactory factory = ServerDB.Open("DROP TABLE IF EXISTS serverconfig, clusterbroadcast",
                "CREATE TABLE serverconfig (name VARCHAR(255) NOT NULL PRIMARY KEY, type VARCHAR(255), value LONGTEXT)",
                "INSERT INTO serverconfig VALUES ('cultureName', 'System.String', 'en-US')",
                "INSERT INTO serverconfig VALUES ('serverId', 'System.String', '')",
                "CREATE TABLE clusterbroadcast (SequenceID BIGINT AUTO_INCREMENT PRIMARY KEY, ServerNode VARCHAR(255), Message VARCHAR(255), Argument TEXT)");
            using (InstalledTool tool = new InstalledTool("SPAdmin.exe"))
            {
                string output;
                Assert.Equal(0, tool.Run(out output, "-updateconfig", "-setval", "cultureName", "fr-FR"));
                Assert.Equal(0, tool.Run(out output, "-updateconfig", "-getval", "cultureName"));
                Assert.Contains("cultureName = fr-FR", output);
                // A value with braces is shown as stored, not taken as a format string.
                Assert.Equal(0, tool.Run(out output, "-updateconfig", "-setval", "serverId", "{6F9619FF-8B86-D011-B42D-00C04FC964FF}"));
                Assert.Equal(0, tool.Run(out output, "-updateconfig", "-getval", "serverId"));
                Assert.Contains("serverId = {6F9619FF-8B86-D011-B42D-00C04FC964FF}", output);
            }
            DBManager db = factory.AcquireConnectedDBManager();
            DataTable broadcast = db.Execute("SELECT Message FROM clusterbroadcast");
            factory.ReleaseDBManager(db);
            Assert.Equal("dbConfigUpdated", broadcast.Rows[0][0]);
        }

        [Fact]
        public void AnUnknownCommandFailsWithTheHelp()
        {
            using (InstalledTool tool = new InstalledTool("SPAdmin.exe"))
            {
                string output;
                Assert.Equal(255, tool.Run(out output, "-nosuchcommand"));
                Assert.Contains("Wrong command name, displaying help.", output);
                Assert.Contains("/restart", output);
            }
        }
    }
}
