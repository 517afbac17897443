using System;
using System.IO;
using System.Resources;
using System.Xml;
using Caltavex.UI.Common.Utils.Platform.Menus;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Platform.Features;
using Caltavex.Utils.Resources;
using Qios.DevSuite.Components;
using Xunit;

namespace Caltavex.Tests.UIcommon
{
    /// <summary>
    /// The console's menu comes from the menu XML; choosing an item calls its feature by name.
    /// </summary>
    public class MenuTests
    {
        private class Console_
        {
            public int Closed;

            [Feature("Tests.Menu.CloseConsole")]
            private void CloseConsole_()
            {
                Closed++;
            }
        }

        [Fact]
        public void MenuItemInvokesItsFeatureByName()
        {
            Console_ console = new Console_();
            FeatureManager.AddFeatureRange(Feature.CreateFeatures(console));
            XmlDocument xml = new XmlDocument();
            xml.LoadXml("<menu><item name='File' title='Menu_File'>"
                        + "<item name='Exit' title='Menu_File_Exit' feature='Tests.Menu.CloseConsole'/><separator/>"
                        + "<item name='Missing' title='Menu_File_Missing' feature='Tests.Menu.NoSuchFeature'/></item>"
                        + "<item name='Tools' title='Menu_Tools'><item name='AuditDevices' feature='AuditDevices' license='Auditor'/></item></menu>");

            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            using (ResourceWriter writer = new ResourceWriter(Path.Combine(dir, "Tests.Menu.Strings.resources")))
            {
                writer.AddResource("Menu_File_Exit", "Exit");
            }
            LocalizationUtils.ResourceDirectory = dir;
            QMainMenu menu;
            try
            {
                menu = (QMainMenu)new QiosMenuManager(new XmlMenuConfigurationSource(xml), new LicensingInfo(), "Tests.Menu.Strings").GetMenu();
            }
            finally
            {
                LocalizationUtils.ResourceDirectory = null;
                Directory.Delete(dir, true);
            }

            Assert.Equal("Exit", menu.MenuItems["File"].MenuItems["Exit"].Title);
            menu.MenuItems["File"].MenuItems["Exit"].Activate();
            Assert.Equal(1, console.Closed);
            Assert.Equal(3, menu.MenuItems["File"].MenuItems.Count);
            Assert.False(menu.MenuItems["Tools"].MenuItems["AuditDevices"].Visible);
            Assert.Throws<InvalidOperationException>(() => menu.MenuItems["File"].MenuItems["Missing"].Activate());
        }
    }
}
