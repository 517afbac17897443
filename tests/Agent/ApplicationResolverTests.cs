using System;
using System.IO;

using Caltavex.Backend.Agent.Controller.ApplicationManagement.ApplcationResolver;
using Caltavex.Utils.DB;
using Caltavex.Utils.DB.SQLite;
using Caltavex.Utils.Trace;
using Microsoft.Win32;
using Xunit;

namespace Caltavex.Tests.Agent
{
    /// <summary>
    /// The application resolver checks a cached executable again: a file whose cached rows are
    /// gone once the package cache is refreshed is resolved anew and cached once. A new
    /// executable is resolved to the uninstall entry of its folder.
    /// </summary>
    public class ApplicationResolverTests
    {
        /// <summary>Empties the file cache when the resolver refreshes its package cache, as another resolve may.</summary>
        private class RefreshTracer : Tracer
        {
            public IDBManagerFactory EmptiedOnRefresh;

            public override void Info(string message)
            {
                if (message == "RefreshMsiCache" && EmptiedOnRefresh != null)
                {
                    EmptiedOnRefresh.ExecuteDBMethod((db, qb) => db.ExecuteNonQuery("DELETE FROM " + ApplicationDB.FileTable));
                }
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AFileWhoseRowsAreGoneAfterTheRefreshIsCachedAnew(bool cachedByHash)
        {
            string folder = Path.Combine(Path.GetTempPath(), "app-resolver-" + Guid.NewGuid().ToString("N"));
            string exe = Path.Combine(folder, "tool.exe");
            Directory.CreateDirectory(folder);
            File.WriteAllText(exe, "MZ tool");
            RefreshTracer tracer = new RefreshTracer();
            IDBManagerFactory factory = new PooledDBManagerFactory(new SQLiteDBProvider(tracer, new DBInfo("", Path.Combine(folder, "apps.db"), DBProviders.SQLite)));
            ApplicationResolver resolver = new ApplicationResolver(tracer, factory, 0);
            if (cachedByHash)
            {
                resolver.Resolve(exe);
            }
            else
            {
                new ApplicationDB(tracer, factory).InsertFileWithMsi(exe, string.Empty, "Tool", "tool.msi", "{1}", "1.0", "Maker", "", "", 0L);
            }
            tracer.EmptiedOnRefresh = factory;

            Assert.Single(resolver.Resolve(exe).InstallerPropArray);
            Assert.Equal(1, factory.ExecuteDBMethod((db, qb) => db.Execute("SELECT * FROM " + ApplicationDB.FileTable).Rows.Count));
            factory.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AnExeIsResolvedToTheUninstallEntryOfItsFolderThatNamesNoUninstallCommandNorPublisher()
        {
            string folder = Path.Combine(Path.GetTempPath(), "app-resolver-" + Guid.NewGuid().ToString("N"));
            string exe = Path.Combine(folder, "tool.exe");
            string entry = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + Path.GetFileName(folder);
            Directory.CreateDirectory(folder);
            File.WriteAllText(exe, "MZ tool");
            Tracer tracer = TracerFactory.GetTracer(typeof(ApplicationResolverTests));
            IDBManagerFactory factory = new PooledDBManagerFactory(new SQLiteDBProvider(tracer, new DBInfo("", Path.Combine(folder, "apps.db"), DBProviders.SQLite)));
            ApplicationResolver resolver = new ApplicationResolver(tracer, factory, 0);
            try
            {
                // The entry is added once the startup pass has ended, so the resolve below meets it.
                Assert.Null(resolver.GetMsiOfInstalledApplication("Tool", "", ""));
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(entry))
                {
                    key.SetValue("DisplayName", "Tool");
                    key.SetValue("InstallLocation", folder);
                }

                Assert.Equal("Tool", Assert.Single(resolver.Resolve(exe).InstallerPropArray).ProductName);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(entry, false);
                factory.Dispose();
                Directory.Delete(folder, true);
            }
        }
    }
}
