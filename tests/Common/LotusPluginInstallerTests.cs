using System;
using System.IO;
using System.Text.RegularExpressions;
using Caltavex.Common.Agent.Plugins;
using Caltavex.Utils.WinOS;
using Xunit;

namespace Caltavex.Tests.Common
{
    /// <summary>
    /// The agent's Lotus Notes add-in goes first in the client's add-in list, where its tamper
    /// monitor looks for it, and leaves the other add-ins in place.
    /// </summary>
    public class LotusPluginInstallerTests
    {
        [Fact]
        public void AddInIsPutFirstAndRemovedAlone()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string ini = Path.Combine(dir, "notes.ini");
            File.WriteAllLines(ini, new[] { "[Notes]", "Directory=c:\\notes\\data", "ExtMgr_AddIns=other.dll" });
            try
            {
                Assert.Equal(InstallResults.Success, LotusPluginInstaller.Install(LotusPluginInstaller.GetExistingIniPaths(dir)));
                string dll = Path.Combine(Path.GetDirectoryName(typeof(LotusPluginInstaller).Assembly.Location), "LotusNotesSDPPlugin.dll");
                string value = IniFileUtils.GetSection(ini, "Notes")["ExtMgr_AddIns"];
                Assert.Matches(new Regex(string.Format("^{0}(,?$|,.*)", Regex.Escape(dll))), value);
                Assert.EndsWith(",other.dll", value);

                LotusPluginInstaller.Uninstall(dir);
                Assert.Equal("other.dll", IniFileUtils.GetSection(ini, "Notes")["ExtMgr_AddIns"]);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
