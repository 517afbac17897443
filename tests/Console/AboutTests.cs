using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Caltavex.Common.Encryptor;
using Caltavex.Protector.Admin.App.ManagementConsole;
using Caltavex.UI.Common;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Resources;
using Xunit;

namespace Caltavex.Tests.Console
{
    /// <summary>
    /// Help, About: the console's name and version; only addresses in its text are links, so a
    /// click on the text opens nothing (and does not fail). A key sent by email from the console.
    /// </summary>
    public class AboutTests
    {
        [Fact]
        public void AboutShowsTheConsolesVersionWithoutLinkingItsText()
        {
            string text = null;
            int links = -1;
            // The console's brand (its icon), as the console program sets it.
            BrandingUtils.BrandAssembly = Assembly.Load("ManagementConsole");
            using (DLPManagementConsole console = new DLPManagementConsole())
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        if (open is AboutForm)
                        {
                            LinkLabel label = (LinkLabel)open.Controls[0];
                            text = label.Text;
                            links = label.Links.Count;
                            open.Close();
                            break;
                        }
                    }
                };
                timer.Start();
                console.ShowAboutForm();
            }
            Assert.EndsWith("3.4 (Build 9726.0)", text);
            Assert.Equal(0, links);
        }

        /// <summary>
        /// A key sent by email: the mail program opens a message whose subject and body are the
        /// replacements the console's config file gives, the body with the computer and key filled in.
        /// </summary>
        [Fact]
        public void AKeyByEmailTakesTheConfiguredSubjectAndBody()
        {
            string config = Path.Combine(Path.GetDirectoryName(typeof(DLPManagementConsole).Assembly.Location), "consoleconfig.xml");
            string shipped = File.ReadAllText(config);
            // Mono opens a mailto: link as the program of that name on the PATH: a script named
            // as the expected link stands for the mail program and notes that it was opened.
            string dir = Path.Combine(Path.GetTempPath(), "AboutTests-mail");
            Directory.CreateDirectory(dir);
            string opened = Path.Combine(dir, "opened");
            File.Delete(opened);
            string mailer = Path.Combine(dir, "mailto:?subject=Heron%20key&body=PC-7%3A%201234");
            File.WriteAllText(mailer, "#!/bin/sh\ntouch " + opened + "\n");
            Process.Start("chmod", "+x \"" + mailer + "\"").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                File.WriteAllText(config, "<consoleconfig><item name='OTAKeyMailSubjectReplace'>Heron key</item>"
                    + "<item name='OTAKeyMailBodyReplace'>{0}: {2}</item></consoleconfig>");
                using (DLPManagementConsole console = new DLPManagementConsole())
                {
                    typeof(DLPManagementConsole).GetField("mailLauncher_", BindingFlags.NonPublic | BindingFlags.Instance)
                        .SetValue(console, new MailLauncher(TracerFactory.GetTracer(typeof(AboutTests)), false));
                    console.SendEmail(EncryptionKeyType.RecoveryKey, "PC-7", "lost", "1234");
                }
                for (int i = 0; i < 100 && !File.Exists(opened); i++)
                {
                    System.Threading.Thread.Sleep(50);
                }

                Assert.True(File.Exists(opened));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                File.WriteAllText(config, shipped);
            }
        }
    }
}
