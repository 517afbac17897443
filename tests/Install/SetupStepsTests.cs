using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Policy;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Tests.Host;
using Caltavex.Tests.Server;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.DB;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Install
{
    public class SetupStepsTests
    {
        [Fact]
        public void UpgradeIsRefusedWhenTheServerRolesAreInAnotherLanguage()
        {
            LanguageValidator validator = new LanguageValidator(LocalizationUtils.OpenResource(BaseStep.RESOURCE_NAME),
                new Tracer(new NullTraceWriter()));
            using (IConfiguration config = new ReadWriteMemoryConfiguration())
            {
                config.AcquireModificationLock();
                config["userRoleManagerXml"] = "<roles><group name='Super Administrators'/></roles>";
                Assert.True(validator.Validate(config));
                Assert.Equal(string.Empty, validator.MessageString);

                config["userRoleManagerXml"] = "<roles><group name='Super-Administrateurs'/></roles>";
                Assert.False(validator.Validate(config));
                Assert.StartsWith("The installed server uses another language", validator.MessageString);
            }
        }

        /// <summary>
        /// The database credentials step, joining the server database of this version in
        /// caltavex_test on MariaDB (tests/App.config sets the setup's externalDBProvider): a wrong password
        /// shows an error and keeps the wizard there, the right one moves on.
        /// </summary>
        [Fact]
        public void DatabaseCredentialsStepRefusesAWrongPasswordAndAcceptsTheRightOne()
        {
            using (IDBManagerFactory factory = ServerDB.Open("DROP TABLE IF EXISTS serverconfig",
                "CREATE TABLE serverconfig (name VARCHAR(255) NOT NULL PRIMARY KEY, type VARCHAR(255), value LONGTEXT)"))
            {
                DBManager db = factory.AcquireConnectedDBManager();
                using (IConfiguration config = new ReadWriteDBConfiguration(new Tracer(new NullTraceWriter()), db, "serverconfig"))
                {
                    config.AcquireModificationLock();
                    config["serverVersion"] = typeof(BaseStep).Assembly.GetName().Version.ToString();
                    config["cryptoPasswordHash"] = CryptoUtils.GetHashedValue("caltavex_test");
                    config.ReleaseModificationLock();
                }
                factory.ReleaseDBManager(db);
            }
            string brand = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(brand);
            using (ResourceWriter writer = new ResourceWriter(Path.Combine(brand, "Branding.resources")))
            {
                writer.AddResource("DatabaseName", "caltavex_test");
            }
            BrandingUtils.BrandDirectory = brand;
            try
            {
                using (Form form = new Form())
                {
                    DatabaseCredentialsStep step = new DatabaseCredentialsStep(new RestoreStep());
                    step.OnGetInstallMode += delegate(out InstallationMode mode) { mode = InstallationMode.JoinCluster; };
                    form.Controls.Add(step);
                    form.Show();
                    step.Init(new LayoutXPButton(), new LayoutXPButton(), new LayoutXPButton());
                    step.Activate();
                    step.Controls["_dbServerTxtBox"].Text = "127.0.0.1";
                    step.Controls["_userNameTxtBox"].Text = "caltavex_test";

                    step.Controls["_passwordTxtBox"].Text = "wrong";
                    Assert.Equal(new[] { "Database" }, MessageBoxesClosed_(() => Assert.False(step.ValidateBeforeMovingNext())));

                    step.Controls["_passwordTxtBox"].Text = "caltavex_test";
                    Assert.Empty(MessageBoxesClosed_(() => Assert.True(step.ValidateBeforeMovingNext())));
                }
            }
            finally
            {
                BrandingUtils.BrandDirectory = null;
                Directory.Delete(brand, true);
            }
        }

        /// <summary>
        /// The restore on a new database, chosen in the database credentials step, stays the
        /// install mode step's result when the user comes back to that step.
        /// </summary>
        [Fact]
        public void InstallModeStepKeepsTheRestoreOnANewDatabaseWhenShownAgain()
        {
            DatabaseCredentialsStep databaseCredentials = new DatabaseCredentialsStep(new RestoreStep());
            InstallModeStep installMode = new InstallModeStep(new RestoreModeStep(new DatabaseTypeStep(databaseCredentials)), databaseCredentials);
            installMode.Init(new LayoutXPButton(), new LayoutXPButton(), new LayoutXPButton());
            Invoke_(installMode, "OnInstallModeChange_", InstallationMode.BackupRestore_RestoreOnNewDB);

            installMode.Activate();

            Assert.Equal(InstallationMode.BackupRestore_RestoreOnNewDB, (InstallationMode)installMode.Result);
        }

        /// <summary>
        /// The install progress step's upgrade, through its own code, of caltavex_test holding the
        /// schema of the version before this one (as its installer made it, with bin/dbinfo.xml
        /// pointing at it and the server's serverconfig.xml): the upgrade is needed, and afterwards the database is of this version.
        /// When the MSI then fails, the rollback gives back the previous version's database from the backup made before.
        /// </summary>
        [Fact]
        public void InstallProgressStepUpgradesADatabaseOfThePreviousVersionAndRollsItBack()
        {
            Tracer tracer = new Tracer(new NullTraceWriter());
            string serverConfig = ManagementServerConstants.ServerConfigurationFile;
            string savedServerConfig = File.Exists(serverConfig) ? File.ReadAllText(serverConfig) : null;
            Version previous = PreviousVersion_();
            // The folders the setup copies the built-in items to before the upgrade adds them.
            string builtins = Path.GetDirectoryName(ManagementServerConstants.BuiltinQueriesDirectory.Replace('\\', '/'));
            bool madeBuiltins = !Directory.Exists(builtins);
            foreach (string folder in new[] { ManagementServerConstants.BuiltinQueriesDirectory, ManagementServerConstants.BuiltinDefinitionsDirectory,
                ManagementServerConstants.BuiltinDefItemsDirectory, ManagementServerConstants.BuiltinDlpPoliciesDirectory })
            {
                Directory.CreateDirectory(folder);
            }
            // The previous installation's folder and the step's folder for the database backup.
            string install = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(Path.Combine(install, "Management Server"), "bin"));
            string backup = DBUtils.GetTempFolder();
            using (InstalledServerDB server = new InstalledServerDB(previous))
            try
            {
                DBInfo dbInfo = ServerConfigurationUtils.GetDBInfo();
                using (Stream template = typeof(DBMaintenanceManagerFactory).Assembly.GetManifestResourceStream("Caltavex.Configuration.serverconfig.xml"))
                using (Stream file = File.Create(serverConfig))
                {
                    template.CopyTo(file);
                }
                ServerInstallUtils.SetServerVersion(tracer, dbInfo, previous.ToString());

                DatabaseCredentialsStep databaseCredentials = new DatabaseCredentialsStep(new RestoreStep());
                InstallModeStep installMode = new InstallModeStep(new RestoreModeStep(new DatabaseTypeStep(databaseCredentials)), databaseCredentials);
                InstallProgressStep progress = new InstallProgressStep(installMode, null, null, null, null, null, null, null,
                    new PreviousInstallation_(previous, dbInfo, install), string.Empty);
                Assert.True((bool)Invoke_(progress, "DatabseUpgradeIsNeeded_"));
                server.Execute("UPDATE policies SET Name = 'Before upgrade'");
                Invoke_(progress, "BackupFilesAndDB_", backup);
                Invoke_(progress, "UpgradeDatabase_");

                Assert.Equal(typeof(InstallProgressStep).Assembly.GetName().Version.ToString(),
                    server.Execute("SELECT value FROM serverconfig WHERE name = 'serverVersion'").Rows[0][0]);
                Assert.False((bool)Invoke_(progress, "DatabseUpgradeIsNeeded_"));

                Invoke_(progress, "RollbackDB_", new Exception("The server MSI failed"), backup);
                Assert.Equal(previous.ToString(), server.Execute("SELECT value FROM serverconfig WHERE name = 'serverVersion'").Rows[0][0]);
                Assert.Equal("Before upgrade", server.Execute("SELECT Name FROM policies").Rows[0][0]);
            }
            finally
            {
                Directory.Delete(install, true);
                if (Directory.Exists(backup))
                {
                    Directory.Delete(backup, true);
                }
                if (madeBuiltins)
                {
                    Directory.Delete(builtins, true);
                }
                Restore_(serverConfig, savedServerConfig);
            }
        }

        /// <summary>
        /// The welcome step over an installed server of the version before this one (under the
        /// service's second name) that it cannot read, its executable lying outside a "Management
        /// Server" folder: the server counts as not found, as when any other look at it fails.
        /// </summary>
        [Fact]
        public void WelcomeStepTakesAnInstalledServerItCannotReadAsNotFound()
        {
            const string service = @"SYSTEM\CurrentControlSet\Services\Caltavex.Protector.Admin.App.ManagementServer.LocalService";
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                AssemblyBuilder server = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PreviousLocalService"), AssemblyBuilderAccess.Save, folder);
                server.SetCustomAttribute(new CustomAttributeBuilder(typeof(AssemblyFileVersionAttribute).GetConstructor(new[] { typeof(string) }),
                    new object[] { PreviousVersion_().ToString() }));
                server.DefineVersionInfoResource();
                server.DefineDynamicModule("LocalService.exe", "LocalService.exe");
                server.Save("LocalService.exe");
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(service))
                {
                    key.SetValue("ImagePath", Path.Combine(folder, "LocalService.exe"));
                }
                WithWelcomeStep_(step => Assert.Equal(InstallationMode.Install, step.UpgradeMode));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(service, false);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The welcome step's upgrade of a server whose custom policy encrypts what goes to
        /// external recipients, with UAC on and the user going on with the setup (No): the
        /// encryption-policy check still blocks the upgrade.
        /// </summary>
        [Fact]
        public void WelcomeStepBlocksAnUpgradeWithEncryptionPoliciesWhenTheUserGoesOnUnderUAC()
        {
            const string uac = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System";
            using (InstalledServerDB db = new InstalledServerDB())
            try
            {
                IPolicyManager manager = new PolicyManagerServer(db.Tracer, new ReadWriteMemoryConfiguration(new Hashtable { { "defaultPolicyId", 1000000002u }, { "builtinPolicySettingsName", "Settings" } }),
                    new DBPolicyDataSource(db.Tracer, db.Factory, "<exportImportPlugIns/>"), new PolicyPublisher(db.Tracer, new PublishChainProvider()),
                    new DBPolicyServerDataSource(db.Tracer, db.Factory));
                DataSecurityRule rule = ChannelsProperties.GenerateChannelDsr(new[] { Channels.ExternalRecipient }, manager)[0];
                rule.Action = SecurityActions.Scramble;
                DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
                policy.SetBody("$$$inspector", new InspectorPolicyBody(), InspectorPolicyBody.Version);
                policy.Name = "Finance";
                policy = manager.CreatePolicy(policy, false);
                new DefItemRef(policy.GetPolicyDefinition("$$$inspector", "$7-^$SecRules")).TargetItem = rule.ToDefItem();
                manager.CommitPolicy(policy, false, true);
                WithWelcomeStep_(step =>
                {
                    // The installed server's upgrade as the step found it, then UAC turned on.
                    typeof(WelcomeStep).GetField("upgradeMode_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(step, InstallationMode.Upgrade);
                    typeof(WelcomeStep).GetField("dbInfo_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(step, ServerConfigurationUtils.GetDBInfo());
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(uac))
                    {
                        key.SetValue("EnableLUA", 1);
                        key.SetValue("ConsentPromptBehaviorAdmin", 5);
                    }
                    Assert.Equal(new[] { "User Account Control", "Upgrade" },
                        MessageBoxesClosed_(() => Invoke_(step, "ValidateInstallation_"), DialogResult.No));
                    Assert.Equal(InstallationMode.NotUpgradeable, step.UpgradeMode);
                });
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(uac, false);
            }
        }

        /// <summary>Runs <paramref name="action"/> on a welcome step made under a brand that has its pictures.</summary>
        private static void WithWelcomeStep_(Action<WelcomeStep> action)
        {
            string brand = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(brand);
            using (ResourceWriter writer = new ResourceWriter(Path.Combine(brand, "Branding.resources")))
            using (Bitmap picture = new Bitmap(8, 8))
            using (MemoryStream png = new MemoryStream())
            {
                picture.Save(png, ImageFormat.Png);
                foreach (string key in new[] { "INSTALLATION_LEFT_BANNER", "INSTALLATION_LOGO", "INSTALLATION_RIGHT_BANNER" })
                {
                    writer.AddResource(key, png.ToArray());
                }
            }
            BrandingUtils.BrandDirectory = brand;
            try
            {
                using (WelcomeStep step = new WelcomeStep(new Tracer(new NullTraceWriter())))
                {
                    action(step);
                }
            }
            finally
            {
                BrandingUtils.BrandDirectory = null;
                Directory.Delete(brand, true);
            }
        }

        /// <summary>Puts back the file's content as it was, or deletes it when there was none.</summary>
        private static void Restore_(string path, string content)
        {
            if (content == null)
            {
                File.Delete(path);
            }
            else
            {
                File.WriteAllText(path, content);
            }
        }

        /// <summary>
        /// The product version of the schema before this one (the newest but one in Versions.xml).
        /// </summary>
        private static Version PreviousVersion_()
        {
            System.Xml.XmlDocument versions = new System.Xml.XmlDocument();
            using (Stream stream = typeof(VersionManager).Assembly.GetManifestResourceStream("Caltavex.DB.Versions.xml"))
            {
                versions.Load(stream);
            }
            System.Xml.XmlNodeList handlers = versions.SelectNodes("/versions/handler");
            return new Version(((System.Xml.XmlElement)handlers[handlers.Count - 2]).GetAttribute("assemblyVersion"));
        }

        private static object Invoke_(object target, string method, params object[] arguments)
        {
            try
            {
                return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>The installed server of the previous version, as the welcome step finds it.</summary>
        private class PreviousInstallation_ : IUpgrade
        {
            private readonly Version version_;
            private readonly DBInfo dbInfo_;
            private readonly string directory_;

            public PreviousInstallation_(Version version, DBInfo dbInfo, string directory)
            {
                version_ = version;
                dbInfo_ = dbInfo;
                directory_ = directory;
            }

            public InstallationMode UpgradeMode { get { return InstallationMode.Upgrade; } }
            public string InstallationDir { get { return directory_; } }
            public string UpgradeVersion { get { return version_.ToString(); } }
            public string DBInfoString { get { return dbInfo_.ToXml(true).DocumentElement.OuterXml; } }
            public LicensingUpgradeData LicensingData { get { return null; } }
            public void ReloadDBInfo() { }
        }

        /// <summary>
        /// Runs the action and returns the captions of the message boxes it showed, each closed as
        /// it came up, with <paramref name="answer"/> when one is given.
        /// </summary>
        private static string[] MessageBoxesClosed_(Action action, DialogResult answer = DialogResult.None)
        {
            System.Collections.Generic.List<string> captions = new System.Collections.Generic.List<string>();
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        if (open.GetType().Name == "MessageBoxForm")
                        {
                            captions.Add(open.Text);
                            if (answer == DialogResult.None)
                            {
                                open.Close();
                            }
                            else
                            {
                                open.DialogResult = answer;
                            }
                            break;
                        }
                    }
                };
                timer.Start();
                action();
            }
            return captions.ToArray();
        }
    }
}
