using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;
using Caltavex.Protector.Admin.App.ManagementConsole;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Microsoft.ApplicationBlocks.Updater;
using Xunit;

namespace Caltavex.Tests.Console
{
    /// <summary>
    /// ManagementConsoleUpdater.exe looks for the server's manifest at the URI it cached
    /// (manifestsuri.txt beside it), then in IE cookies, then at defaultManifestUri; it starts the
    /// console its appStart section names, which looks for them as well.
    /// </summary>
    public class UpdaterManifestUriTests : IDisposable
    {
        private static readonly string cacheFile_ = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "manifestsuri.txt");
        private readonly string folder_ = Path.Combine(Path.GetTempPath(), "updater-uri-" + Guid.NewGuid().ToString("N"));
        private readonly string savedCache_ = File.Exists(cacheFile_) ? File.ReadAllText(cacheFile_) : null;

        public UpdaterManifestUriTests()
        {
            Directory.CreateDirectory(folder_);
        }

        public void Dispose()
        {
            Directory.Delete(folder_, true);
            if (savedCache_ != null)
            {
                File.WriteAllText(cacheFile_, savedCache_);
            }
            else
            {
                File.Delete(cacheFile_);
            }
        }

        private string Manifest_(string name, bool exists)
        {
            string path = Path.Combine(folder_, name);
            if (exists)
            {
                File.WriteAllText(path, "<manifest manifestId=\"{" + Guid.NewGuid() + "}\" xmlns=\"urn:schemas-microsoft-com:PAG:updater-application-block:v2:manifest\" />");
            }
            return new Uri(path).ToString();
        }

        private static string FindManifestUri_(string cachedUri, string defaultUri)
        {
            File.WriteAllText(cacheFile_, cachedUri);
            Set_("tracer_", TracerFactory.GetTracer(typeof(AppStart)));
            Set_("config_", new ReadWriteMemoryConfiguration(new Hashtable { { "defaultManifestUri", defaultUri } }));
            Set_("updaterManager_", ApplicationUpdaterManager.GetUpdater("{" + Guid.NewGuid() + "}"));
            object[] args = { null };
            Assert.True((bool)typeof(AppStart).GetMethod("AreUpdatesAvailable_", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args));
            return (string)args[0];
        }

        private static void Set_(string field, object value)
        {
            typeof(AppStart).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        [Fact]
        public void CachedUriComesBeforeTheDefault()
        {
            string cached = Manifest_("cached.xml", true);

            Assert.Equal(cached, FindManifestUri_(cached, Manifest_("default.xml", true)));
        }

        [Fact]
        public void WithoutTheCachedServerTheDefaultIsFoundAndCached()
        {
            string defaultUri = Manifest_("default.xml", true);

            Assert.Equal(defaultUri, FindManifestUri_(Manifest_("gone.xml", false), defaultUri));
            Assert.Equal(defaultUri, File.ReadAllText(cacheFile_));
        }

        [Fact]
        public void TheConsoleOfARelativeFolderLiesUnderTheUpdatersFolder()
        {
            XmlDocument section = new XmlDocument();
            section.LoadXml("<appStart applicationId=\"{x}\" folderName=\"ManagementConsole\" executableName=\"ManagementConsole.exe\" />");
            object config = new AppStartConfigurationHandler().Create(null, null, section.DocumentElement);

            string updater = typeof(AppStart).Assembly.Location;
            Assert.Equal(Path.Combine(Path.GetDirectoryName(updater), "ManagementConsole", "ManagementConsole.exe"), config.GetType().GetProperty("ExecutablePath").GetValue(config));
        }

        [Fact]
        public void TheConsoleFindsNoManifestCookieWhereThereIsNoCookieFolder()
        {
            Type runner = Assembly.Load("ManagementConsole").GetType("Caltavex.Protector.Admin.App.WinForm.Runner");
            runner.GetField("tracer_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, TracerFactory.GetTracer(runner));

            Assert.True(string.IsNullOrEmpty(Environment.GetFolderPath(Environment.SpecialFolder.Cookies)));
            Assert.Null(runner.GetMethod("GetManifestUriFromCookie_", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
        }
    }
}
