using System.Configuration;
using System.Xml;

namespace Caltavex.Protector.Admin.App.ManagementConsole {
    /// <summary>
    /// Reads the "appStart" section of the updater's application configuration: the updater's
    /// application id and where the console it starts lies, e.g.
    /// <c>&lt;appStart applicationId="{...}" folderName="ManagementConsole" executableName="ManagementConsole.exe" /&gt;</c>;
    /// a relative folder is taken from the updater's folder.
    /// </summary>
    public class AppStartConfigurationHandler : IConfigurationSectionHandler {
        /// <summary>Creates the section's AppStartConfiguration.</summary>
        public object Create(object parent, object configContext, XmlNode section) {
            XmlElement element = (XmlElement)section;
            AppStartConfiguration config = new AppStartConfiguration();
            config.ApplicationID = element.GetAttribute("applicationId");
            config.FolderName = element.GetAttribute("folderName");
            config.ExecutableName = element.GetAttribute("executableName");
            return config;
        }
    }
}
