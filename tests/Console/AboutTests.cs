using System.Reflection;
using System.Windows.Forms;
using Caltavex.Protector.Admin.App.ManagementConsole;
using Caltavex.UI.Common;
using Caltavex.Utils.Resources;
using Xunit;

namespace Caltavex.Tests.Console
{
    /// <summary>
    /// Help, About: the console's name and version; only addresses in its text are links, so a
    /// click on the text opens nothing (and does not fail).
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
    }
}
