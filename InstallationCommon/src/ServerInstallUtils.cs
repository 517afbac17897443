/*
 * Performs post-install server updates: storing the server version, writing dbinfo.xml, and
 * turning scheduled system backup off or on with new settings. Each database update opens a
 * DBManager from the given DBInfo and unwraps a configuration object from
 * ServerConfigurationUtils. It then changes values between AcquireModificationLock and
 * ReleaseModificationLock, and disposes the configuration and the manager at the end.
 */
#region

using System;
using System.IO;
using System.Reflection;
using System.Text;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using Caltavex.Utils.Broadcast;

#endregion

namespace Caltavex
{
    public class ServerInstallUtils
    {
        /// <summary>
        /// Uses this assembly's version, so the stored value follows the installer build in
        /// major.minor.build.revision form.
        /// </summary>
        public static void SetServerVersion(Tracer tracer, DBInfo dbInfo)
        {
            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            SetServerVersion(tracer, dbInfo, version);
        }

        public static void SetServerVersion(Tracer tracer, DBInfo dbInfo, string version)
        {
            // Access configuration table using DB manager
            using (DBManager dbMgr = new DBManager(DBProviderFactory.GetDBProvider(tracer, dbInfo), tracer))
            using (IConfiguration serverConfig = GetEncryptedServerconfig_(tracer, dbMgr))
            {
                serverConfig.AcquireModificationLock();
                serverConfig["serverVersion"] = version;
                serverConfig.ReleaseModificationLock();
            }
        }

        public static void SaveDBInfoToDisk(Tracer tracer, DBInfo dbInfo, String targetDir)
        {
            // Resolves to <targetDir>\Management Server\bin\dbinfo.xml. The file is written as
            // UTF-16 with Encoding.Unicode, replacing any existing file, and File.WriteAllText
            // needs that folder to exist already.
            string dbInfoPath = Path.Combine(Path.Combine(Path.Combine(targetDir, InstallationConstants.ManagementServer), InstallationConstants.BinDirectory), InstallationConstants.DbInfoFile);
            tracer.Info("Save dbInfo to disk. Path- {0}", dbInfoPath);
            String xmlData = XmlUtils.ToString(dbInfo.ToXml(true).DocumentElement, true);
            File.WriteAllText(dbInfoPath, xmlData, Encoding.Unicode);
        }

        /// <summary>
        /// Unlike the update method below, this one does not call Connect and lets exceptions
        /// propagate unwrapped.
        /// </summary>
        public static void DisableScheduledSystemBackup(Tracer tracer, DBInfo dbInfo)
        {
            using (DBManager dbMgr = new DBManager(DBProviderFactory.GetDBProvider(tracer, dbInfo), tracer))
            using (IConfiguration dbAdminConfig = GetDbAdminConfig_(tracer, dbMgr))
            {
                dbAdminConfig.AcquireModificationLock();
                dbAdminConfig["enableSystemBackup"] = false;
                dbAdminConfig.ReleaseModificationLock();
            }
            tracer.Info("Scheduled System Backup - disabled");
        }

        /// <summary>
        /// Connects explicitly and disconnects in finally, ignoring disconnect errors. Any failure,
        /// including from Connect, is rethrown as SOperationAbortedException with
        /// ScheduledBackupConfiguration. The backup settings are stored as their outer XML string
        /// next to the enable flag.
        /// </summary>
        public static void UpdateScheduledSystemBackupConfiguration(Tracer tracer, DBInfo dbInfo, ScheduledBackupConfiguration backupConfig)
        {
            try
            {
                tracer.Info("Scheduled System Backup - updating configuration");
                DBManager dbMgr = new DBManager(DBProviderFactory.GetDBProvider(tracer, dbInfo), tracer);
                try
                {
                    dbMgr.Connect();

                    using (IConfiguration dbAdminConfig = GetDbAdminConfig_(tracer, dbMgr))
                    {
                        dbAdminConfig.AcquireModificationLock();
                        dbAdminConfig["enableSystemBackup"] = true;
                        dbAdminConfig["systemBackupConfig"] = backupConfig.ToXml().OuterXml;
                        dbAdminConfig.ReleaseModificationLock();

                        tracer.Info("Scheduled System Backup - update finished");
                    }
                }
                finally
                {
                    try
                    {
                        dbMgr.Disconnect();
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                throw new SOperationAbortedException(ex, Errors.ScheduledBackupConfiguration);
            }
        }

        #region privates    //========================================

        /// <summary>
        /// Both helpers pass null as the third argument and cast the unwrapped result to
        /// IConfiguration. They differ only in which configuration they fetch.
        /// </summary>
        private static IConfiguration GetEncryptedServerconfig_(Tracer tracer, DBManager dbMgr)
        {
            return (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer, dbMgr, null).Unwrap();
        }

        private static IConfiguration GetDbAdminConfig_(Tracer tracer, DBManager dbMgr)
        {
            return (IConfiguration)ServerConfigurationUtils.GetDBAdminConfiguration(tracer, dbMgr, null).Unwrap();
        }

        #endregion
    }
}
