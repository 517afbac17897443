/*
 * Provides a configuration store whose "consoleInstallationWebSiteUrl" entry is computed on every
 * read from the "serverMachineName" and "consolePort" entries and the virtual directory given to
 * the constructor. All other reads and all writes go to the base store.
 */
using System;
using Caltavex.Utils.Config;

namespace Caltavex.Protector.Admin.App.ManagementServer
{
    [Serializable]
    public class ServerConfig: ReadWriteMemoryConfiguration
    {
        private string _consoleInstallVirtualDirectory;
        public ServerConfig(string consoleInstallVirtualDirectory) : base()
        {
            _consoleInstallVirtualDirectory = consoleInstallVirtualDirectory;
            AcquireModificationLock();
            this["consoleInstallationWebSiteUrl"] = 
                null;
            ReleaseModificationLock();
        }

        public override object this[string itemName]
        {
            get
            {
                if (itemName == "consoleInstallationWebSiteUrl")
                {
                    return string.Format(
                        "https://{0}:{1}/{2}/consoleInstall.aspx", 
                        this["serverMachineName"],
                        this["consolePort"],
                        _consoleInstallVirtualDirectory);
                
                }
                return base[itemName];
            }
            set {
                base[itemName] = value;
            }
        }
     
    }
}
