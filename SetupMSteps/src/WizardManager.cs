using System.IO;

namespace Caltavex
{
    /// <summary>
    /// What the setup wizard's host gives its steps: the application settings' keys, the address
    /// the server is to bind to and the folder of the setup logs.
    /// </summary>
    public static class WizardManager
    {
        /// <summary>
        /// Keys of the setup's application settings (appSettings of its .config file).
        /// </summary>
        public enum ConfigKeys
        {
            freeSpaceInMega,
            databaseFreeSpaceInMega,
            passwordRestrictionsConfig,
            availableCultures,
            resourcesDirectory,
            upgradeableVersionPrefixes,
            externalDBProvider
        }

        /// <summary>
        /// The IP address the server is to use, as the setup was given it; null when none was.
        /// </summary>
        public static string IPAddress { get; set; }

        /// <summary>
        /// The folder where the setup and the installer packages write their logs.
        /// </summary>
        public static readonly string TRACE_DIR = Path.GetTempPath();
    }
}
