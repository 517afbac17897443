using System;

using Caltavex.Utils.Collections;
using Caltavex.Utils.Config;

namespace Caltavex
{
    /// <summary>
    /// The server's configuration.
    /// Contains read only values which are in the server's configuration file, and
    /// writable values (during runtime) which are calculated according to the configuration file.
    /// </summary>
    [Serializable]
	public class ServerConfig : ReadWriteMemoryConfiguration
	{
		# region Data Members

        /// <summary>Identifies the console installation virtual directory at the server's web server.</summary>
		string _consoleInstallVirtualDirectory;

		# endregion

        #region Ctors

        public ServerConfig(string consoleInstallVirtualDirectory)
            : base()
        {
            _consoleInstallVirtualDirectory = consoleInstallVirtualDirectory;

            // The base value is set under the modification lock so the key exists, while its value
            // is always computed in the getter.
            AcquireModificationLock();
            this["consoleInstallationWebSiteUrl"] = null;
            ReleaseModificationLock();
        }
        #endregion

        #region IConfig - Public Methods

        /// <summary>Indexer for getting/setting configuration values.</summary>
        /// <param name="itemName">The name of the configuration value to get or set.</param>
		public override object this[string itemName]
		{
			set
			{
                base[itemName] = value;
			}

			get
			{
                switch (itemName)
                {
                    case "consoleInstallationWebSiteUrl":
                        // ConsoleInstallationWebSiteUrl is calculated on the spot and is not written
                        // in the config file
                        // It is formed like this:
                        // https://<serverMachineName>:<consolePort>/<consoleInstallVirtualDirectory>/consoleInstall.aspx
                        return string.Format("https://{0}:{1}/{2}/consoleInstall.aspx",
                            this["serverMachineName"], this["consolePort"],
                            _consoleInstallVirtualDirectory);

                    default:
                        return base[itemName];
                }
			}
		}
		#endregion        
    }
}
