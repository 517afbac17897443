/*
 * Collects fixed names and limits for installation: the settings file and its section count, log
 * and folder paths, database info file names, and a default install folder that joins the branded
 * company and product names.
 */
#region

using System;
using System.IO;
using Caltavex.Utils.Resources;

#endregion

namespace Caltavex
{
    public static class InstallationConstants
    {
        public const string IniFileName = "install.ini";
        public const int IniSectionNumber = 5;

        public const string DefaultErrorLog = "ErrorLog.log";
        public const string DefaultErrorLogPath = @"logs\" + DefaultErrorLog;
        public const string LogDirectory = "logs";

        /// <summary>
        /// Folder constants end in a backslash so they join by plain concatenation; TempPath, for
        /// example, gives "Management Server\temp\".
        /// </summary>
        public const string ManagementServer = "Management Server" + @"\";
        public const string ManagementConsole = "Management Console" + @"\";

        public const string BinDirectory = "bin" + @"\";
        public const string ConsoleUpdaterDir = "ConsoleUpdater" + @"\";
        
        public const string TempDirectory = "temp" + @"\";
        public const string TempPath = ManagementServer + TempDirectory;

        public const string DatabaseDirectory = "database";
        public const string DataTunnelDirectory = "DataTunnel";

        public const string DbInfoFile = "dbinfo.xml";
        public const string DbInfoFileCopy = "dbinfo.copy.xml";

        public const string ExtraFileSeparator = ";";
        
        public const int QueueLimitForWS = 1000;
        public const int RootPasswordLength = 5;

        public const uint DefaultClusterActive = 5;

        public static readonly string DefaultInstallFolder = Path.Combine(
            BrandingUtils.GetText("FILE_SYSTEM_COMPANY_NAME"), BrandingUtils.GetText("PRODUCT_NAME"));
      
    }
}
