using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml;
using Caltavex.Common.Login;
using Caltavex.Protector.Admin.UI.Worlds.Home.Controls;
using Caltavex.UI.Common.Utils.Platform.Worlds;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Xunit;

namespace Caltavex.Tests.Worlds
{
    /// <summary>
    /// The home world, built from its worlds XML element, shows the nuggets of its homeconfig.xml
    /// that the licence and the user's rights allow.
    /// </summary>
    public class HomeWorldTests
    {
        private class Login_ : ILogin
        {
            private readonly IPrincipal principal_;
            public Login_(IPrincipal principal) { principal_ = principal; }
            public void Login(string userDomain, string userName, string password) { }
            public IPrincipal GetLoggedInPrincipal() { return principal_; }
            public bool IsInRole(string roleName) { return false; }
        }

        [Fact]
        public void HomeWorldShowsTheNuggetsLicenceAndRightsAllow()
        {
            string brand = Path.Combine(Path.GetTempPath(), "HomeWorldTests");
            Directory.CreateDirectory(brand);
            using (ResourceWriter writer = new ResourceWriter(Path.Combine(brand, "Branding.resources")))
            {
                MemoryStream background = new MemoryStream();
                new Bitmap(4, 4).Save(background, ImageFormat.Png);
                writer.AddResource("WORLDS_BACKGROUND", background.ToArray());
                writer.AddResource("ShowAuditor", "False");
            }
            BrandingUtils.BrandDirectory = brand;
            DIUtils.InitializeContainer();
            try
            {
                BasicServiceRegistry registry = new BasicServiceRegistry();
                registry.RegisterService<ILicensingInfo>(new LicensingInfo());
                DIUtils.AddDependencyInstance<IServiceRegistry>("commonServiceRegistry", registry);
                AccessRights rights = new AccessRights();
                rights.AddRights("policies", AccessRights.Rights.View);
                rights.AddRights("logs", AccessRights.Rights.View);
                PrivilegedPrincipal user = new PrivilegedPrincipal(new GenericIdentity("admin"), rights, new List<uint>(), new List<uint>(), "Viewer");
                DIUtils.AddDependencyInstance("AccessRightsValidator", new AccessRightsValidator(new Login_(user)));
                XmlDocument xml = new XmlDocument();
                xml.LoadXml("<worlds><world type='Caltavex.Protector.Admin.UI.Worlds.Home.HomeWorld, Admin.UI'/></worlds>");

                IWorld home = new WorldsManager(new XmlWorldsConfiguration(xml)).GetWorlds(new LicensingInfo())["HomeWorld"];

                List<string> shown = new List<string>();
                Collect_(home.Control, shown);
                // Clients lacks the right, Reports the licence feature; the tasks region comes first.
                Assert.Equal(new[] { "Policies", "More", "Logs" }, shown);
            }
            finally
            {
                DIUtils.CloseContainer();
                BrandingUtils.BrandDirectory = null;
            }
        }

        private static void Collect_(Control parent, List<string> shown)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is BaseNugget)
                {
                    shown.Add(((TaskTitle)control.Controls.Find("_nuggetTitle", false)[0]).Caption);
                }
                Collect_(control, shown);
            }
        }
    }
}
