using System;
using System.IO;
using System.Resources;
using System.Windows.Forms;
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
        /// Runs the action and returns the captions of the message boxes it showed, each closed as
        /// it came up.
        /// </summary>
        private static string[] MessageBoxesClosed_(Action action)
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
                            open.Close();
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
