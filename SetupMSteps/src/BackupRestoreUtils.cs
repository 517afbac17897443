/*
 * Backs up and restores Management Server files below an install directory by copying each file to
 * a sibling with ".bak" appended and later copying the .bak files back to names derived from them;
 * client install files are renamed rather than copied. Domain credentials are read from the server
 * configuration in the database into static fields and written back later, so
 * ReadDomainCredentialsFromDB has to run before UpdateDomainCredentialsToDB in the same process.
 * Every public method first stores its tracer in the static tracer_ that the private helpers and
 * the configuration lookup use. DeleteBackupFiles removes the server configuration, client and
 * policy .bak files afterwards.
 */
using System.Collections;
using System.IO;
using Caltavex.Utils.Trace;
using Caltavex.Utils.DB;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
	public class BackupRestoreUtils
	{      
        /// <summary>
        /// These paths are relative to the targetDir passed to each public method and are joined to
        /// it with Path.Combine.
        /// </summary>
        private static readonly string SERVER_CONFIG_XML_PATH = "Management Server\\" + ManagementServerConstants.ServerConfigurationFileName;
        private static readonly string CLIENT_PATH = "Management Server\\" + ManagementServerConstants.ClientInstallDirectoryName;
        private static readonly string BIN_PATH = "Management Server\\bin\\";
        private static readonly string REPORTING_DLL_PATH = BIN_PATH + "Backend.Server.Reporting.dll"; 
        /// <summary>
        /// Only the part before the extension is used, as a prefix in a wildcard search, so every
        /// file whose name starts with "defaultpolicy" or "upgradeagentpolicy" is matched.
        /// </summary>
        private static readonly string[] PolicyNamesForBackup = new string[] { "upgradeagentpolicy.xml", "defaultpolicy.xml" };
        private static Caltavex.Utils.Trace.Tracer tracer_;
        /// <summary>
        /// The three credential fields stay null until ReadDomainCredentialsFromDB fills them, and
        /// UpdateDomainCredentialsToDB writes whatever they hold at that moment.
        /// </summary>
        private static string domainUserName_;
        private static string domainUserDomain_;
        private static string domainUserPassword_;

        #region Backup
		/// <summary>
		/// Unlike the other backups this moves the files, so after it runs the client directory
		/// holds only .bak names. Any exception is logged, not rethrown.
		/// </summary>
		public static void RenameClientInstallFiles(Tracer tracer, string targetDir)
		{            
            try
            {
                tracer_ = tracer;
                string path = Path.Combine(targetDir, CLIENT_PATH);
                tracer.Info("Renaming client installation files from: {0}", path);
                // Uses "*.*" to take every file in the client directory.
                IList files = Caltavex.Utils.FileUtils.GetFileNames(path, "*.*");
                RenameFiles_(files);
            }
            catch (System.Exception e)
            {
                tracer_.Error(e, "falied to rename client install files");
            }
        }

		/// <summary>
		/// Copies the file, so the original stays in place; a missing file is skipped without error
		/// by BackupFiles_.
		/// </summary>
		public static void BackupServerConfigXml(Tracer tracer, string targetDir)
		{
            tracer_ = tracer;
            string file = Path.Combine(targetDir, SERVER_CONFIG_XML_PATH);
            tracer.Info("server config file: {0}", file);
            BackupFiles_(new string[] { file });
        }

        public static void BackupReportingDll(Tracer tracer, string targetDir)
        {
            tracer_ = tracer;
            string file = Path.Combine(targetDir, REPORTING_DLL_PATH);
            tracer.Info("reporting dll file: {0}", file);
            BackupFiles_(new string[] { file });
        }
        
        public static void BackupDefaultPolicies(Tracer tracer, string targetDir)
		{
            tracer_ = tracer;
            string binFolderPath = Path.Combine(targetDir, BIN_PATH);
            IList policyFiles = null;
            string fileNameWOExt;

            foreach (string fileName in PolicyNamesForBackup)
            {
                fileNameWOExt = Path.GetFileNameWithoutExtension(fileName);
                // For "upgradeagentpolicy.xml" the pattern is "upgradeagentpolicy*".
                policyFiles = Caltavex.Utils.FileUtils.GetFileNames(binFolderPath, string.Format("{0}{1}", fileNameWOExt, "*"));
                BackupFiles_(policyFiles);
            }
        }

        public static void BackupDataSourceConfig(Tracer tracer, string targetDir)
        {
            tracer_ = tracer;
            string file = Path.Combine(targetDir, Path.Combine("Management Server\\", ManagementServerConstants.DatasourceConfigurationFileName));
            tracer.Info("server config file: {0}", file);
            BackupFiles_(new string[] { file });
        }

        public static void ReadDomainCredentialsFromDB(Tracer tracer, DBInfo dbInfo)
        {
            tracer_ = tracer;
            IDBProvider db = Caltavex.Utils.DB.DBProviderFactory.GetDBProvider(tracer, dbInfo);
            // Both the manager and the configuration are disposed when the using blocks end, so
            // the values must be copied out inside them.
            using (DBManager dbMgr = new DBManager(db, tracer))
            {
                dbMgr.Connect();
                using (IConfiguration config = GetEncryptedServerconfig_(dbMgr))
                {
                    // Values are cast to string, so a stored value of another type throws
                    // InvalidCastException here.
                    domainUserName_ = (string)config["domainUserName"];
                    domainUserPassword_ = (string)config["domainUserPassword"];
                    domainUserDomain_ = (string)config["domainUserDomain"];
                }
            }
        }
        #endregion Backup

        #region Restore
        /// <summary>
        /// Restores by copying each *.bak file, so the .bak copies remain until DeleteBackupFiles
        /// runs. Errors are logged, not rethrown.
        /// </summary>
        public static void RestoreClientInstallFiles(Tracer tracer, string targetDir)
        {
            try
            {
                tracer_ = tracer;
                string path = Path.Combine(targetDir, CLIENT_PATH);
                tracer.Info("Restore client installation files from: {0}", path);
                IList files = Caltavex.Utils.FileUtils.GetFileNames(path, "*.bak");
                RestoreFiles_(files);
            }
            catch (System.Exception e)
            {
                tracer_.Error(e, " failed to restore client install files");
            }
        }

		public static void RestoreServerConfigXml(Tracer tracer, string targetDir)
		{
            tracer_ = tracer;
            // ".bak" is appended to the full path, e.g. the configuration file name plus ".bak" in
            // the same folder.
            string file = Path.Combine(targetDir, SERVER_CONFIG_XML_PATH) + ".bak";
            tracer_.Info("restore server config file: {0}", file);
            RestoreFiles_(new string[] { file });
        }

        public static void RestoreReportingDll(Tracer tracer, string targetDir)
        {
            tracer_ = tracer;
            string file = Path.Combine(targetDir, REPORTING_DLL_PATH) + ".bak";
            tracer_.Info("restore server config file: {0}", file);
            RestoreFiles_(new string[] { file });
        }

        public static void RestoreDefaultPolicies(Tracer tracer, string targetDir)
		{
            tracer_ = tracer;
            string binFolderPath = Path.Combine(targetDir, BIN_PATH);
            IList policyFiles = null;
            string fileNameWOExt;

            foreach (string fileName in PolicyNamesForBackup)
            {
                fileNameWOExt = Path.GetFileNameWithoutExtension(fileName);
                // Pattern "defaultpolicy*.bak" matches the copies made by BackupDefaultPolicies.
                policyFiles = Caltavex.Utils.FileUtils.GetFileNames(binFolderPath, string.Format("{0}{1}", fileNameWOExt, "*.bak"));
                RestoreFiles_(policyFiles);
            }
		}

        public static void RestoreDataSourceConfig(Tracer tracer, string targetDir)
        {
            tracer_ = tracer;
            // The ".bak" suffix is added inside the inner Combine; the result equals appending it
            // to the full path.
            string file = Path.Combine(targetDir, Path.Combine("Management Server\\", ManagementServerConstants.DatasourceConfigurationFileName) + ".bak");
            tracer_.Info("restore Data Source Config file: {0}", file);
            RestoreFiles_(new string[] { file });
        }

        /// <summary>
        /// Writes the three stored credentials under the configuration's modification lock. Any
        /// failure, including the connect, is rethrown wrapped in SOperationAbortedException with
        /// ACTION_ERR.
        /// </summary>
        public static void UpdateDomainCredentialsToDB(Tracer tracer, DBInfo dbInfo)
        {
            try
            {
                tracer_ = tracer;
                IDBProvider db = Caltavex.Utils.DB.DBProviderFactory.GetDBProvider(tracer, dbInfo);
                DBManager dbMgr = new DBManager(db, tracer);
                try
                {
                    dbMgr.Connect();
                    using (IConfiguration config = GetEncryptedServerconfig_(dbMgr))
                    {
                        config.AcquireModificationLock();
                        config["domainUserName"] = domainUserName_;
                        config["domainUserDomain"] = domainUserDomain_;
                        config["domainUserPassword"] = domainUserPassword_;
                        config.ReleaseModificationLock();
                    }
                }
                finally
                {
                    // Errors from Disconnect are swallowed so they neither replace an exception
                    // already in flight nor turn a successful update into a failure.
                    try 
                    {
                        dbMgr.Disconnect(); 
                    }
                    catch
                    {
                    }
                }
            }
            catch (System.Exception e)
            {
                throw new SOperationAbortedException(e, Caltavex.Utils.Exceptions.Errors.ACTION_ERR, new object[] { });
            }
        }
        #endregion Restore

        /// <summary>
        /// Covers the server configuration, client and policy backups; the reporting DLL and data
        /// source configuration .bak files are not included here.
        /// </summary>
        public static void DeleteBackupFiles(Tracer tracer, string targetDir)
        {
            tracer_ = tracer;

            IList files = new ArrayList();
            files.Add(Path.Combine(targetDir, SERVER_CONFIG_XML_PATH + ".bak"));
            DeleteFiles_(files);

            string path = Path.Combine(targetDir, CLIENT_PATH);
            DeleteFiles_(Caltavex.Utils.FileUtils.GetFileNames(path, "*.bak"));

            string binFolderPath = Path.Combine(targetDir, BIN_PATH);
            string fileNameWOExt;

            foreach (string fileName in PolicyNamesForBackup)
            {
                fileNameWOExt = Path.GetFileNameWithoutExtension(fileName);
                files = Caltavex.Utils.FileUtils.GetFileNames(binFolderPath, string.Format("{0}{1}", fileNameWOExt, "*.bak"));
                DeleteFiles_(files);
            }
        }

        #region Private

        #region Backup
        /// <summary>
        /// Returns at once for a null or empty list and skips files that do not exist. For example
        /// "defaultpolicy.xml" is copied to "defaultpolicy.xml.bak".
        /// </summary>
        private static void BackupFiles_(IList files)
        {
            if (files == null || files.Count == 0)
            {
                return;
            }
            foreach (string file in files)
            {
                if (File.Exists(file))
                {
                    tracer_.Info("backup file- {0}", file);
                    Caltavex.Utils.FileUtils.CopyFile(file, string.Format("{0}.bak",file));
                }
            }

        }


        /// <summary>
        /// No existence check is made here, since the list comes from a directory listing.
        /// </summary>
        private static void RenameFiles_(IList files)
        {
            if (files == null || files.Count == 0)
            {
                return;
            }

            foreach (string file in files)
            {
                tracer_.Info("Rename file- {0}", file);
                Utils.FileUtils.RenameFile(file, string.Format("{0}.bak", file));
            }
        }
        #endregion Backup

        #region Restore
        private static void RestoreFiles_(IList files)
        {
            if (files == null || files.Count == 0)
            {
                return;
            }
            string newFileName;

            foreach (string file in files)
            {
                if (File.Exists(file))
                {
                    // The destination keeps the .bak file's directory and uses the name
                    // FileUtils.GetFileNameWithoutExtension returns for it.
                    newFileName = Path.Combine(Path.GetDirectoryName(file), Caltavex.Utils.FileUtils.GetFileNameWithoutExtension(file));
                    tracer_.Info("restore file: source {0} dest {1}", file, newFileName);
                    Caltavex.Utils.FileUtils.CopyFile(file, newFileName);
                }
            }

        }

        private static void DeleteFiles_(IList files)
        {
            if (files == null || files.Count == 0)
            {
                return;
            }

            foreach (string file in files)
            {
                if (File.Exists(file))
                {
                    tracer_.Info("delete file: {0} ", file);
                    // A failed delete is logged as a warning and the loop goes on with the next
                    // file.
                    try { File.Delete(file); }
                    catch (System.Exception ex) { tracer_.Warning(ex, "Failed to delete file"); }
                }
            }
        }
        #endregion Restore
        #endregion Private

        private static IConfiguration GetEncryptedServerconfig_(DBManager dbMgr)
        {
            // Relies on tracer_ having been set by the calling public method; the unwrapped result
            // is cast to IConfiguration.
            return (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbMgr, null).Unwrap();
        }
    }
}
