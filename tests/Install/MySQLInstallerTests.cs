using System.IO;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Install
{
    public class MySQLInstallerTests
    {
        [Fact]
        public void WritesMyIniWithTheInstallationAndDataFolders()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "my.ini"), "old");
                MySQLInstaller.SetInstallationDir(dir);
                MySQLInstaller.ConfigureIniFile(true, new Tracer(new NullTraceWriter()));

                string ini = File.ReadAllText(Path.Combine(dir, "my.ini"));
                Assert.Contains("basedir=\"" + dir + "\"", ini);
                Assert.Contains("datadir=\"" + Path.Combine(dir, "data\\").Replace("\\", "\\\\") + "\"", ini);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
