/*
 * Sets up the IIS side of an installation through an IISProvider. CreateWebSiteComponents creates
 * or reuses a site, replaces its virtual directory and application pool, makes sure an SSL port
 * and certificate are present, and registers ASP.NET. Other entry points add the BITS data tunnel,
 * refresh pool settings and start or stop the console and client sites. Static properties and
 * delegates set by the caller supply database access, certificate options and the tracer, and
 * DbInfo plus OnGetDBConfiurationDelegate must be set before any path writes UseBITS.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.ServiceProcess;

using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.IIS;
using Caltavex.Utils.Trace;
using Microsoft.Deployment.WindowsInstaller;
using Caltavex.Utils;
using Caltavex.Utils.WinOS;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
    public class IISInstaller
    {
        /// <summary>
        /// Mutable settings for one site. ID is looked up with RetrieveID, set by the caller, or
        /// assigned by CreateWebSite_ when it is empty.
        /// </summary>
        public class WebSiteInfo
        {
            public bool LimitQueueSize
            { get; set; }
            public string ID
            { get; set; }
            public string AppPoolName
            { get; set; }
            public string VirtualDirName
            { get; set; }
            public string WebSiteName
            { get; set; }
            public int SSLPort
            { get; set; }

            /// <summary>
            /// When the provider throws SOperationAbortedException, ID keeps its previous value,
            /// e.g. null. That makes CreateWebSite_ create a new site if SSLPort is positive.
            /// </summary>
            public void RetrieveID(IISProvider provider)
            {
                try
                {
                    ID = provider.GetWebSiteId(WebSiteName);
                }
                catch (SOperationAbortedException)
                {
                }
            }

            public override string ToString()
            {
                return string.Format("ID: '{0}'  WebSite: '{1}'  VirtualDir: '{2}'  AppPool: '{3}'  SSL Port: {4}  LimitQueueSize: {5}",
                    ID, WebSiteName, VirtualDirName, AppPoolName, SSLPort, LimitQueueSize);
            }
        }

        public delegate IConfiguration GetDBConfiuration(DBManager dbMgr);

        /// <summary>
        /// Readable only inside this class; SetDbServerConfigItem_ opens its database connection
        /// with it.
        /// </summary>
        public static DBInfo DbInfo
        {
            private get;
            set;
        }

        public static string ManagementServerDir
        {
            get;
            set;
        }

        /// <summary>
        /// Empty by default, in which case InstallDefaultCertificate_ passes targetDir plus 'temp\'
        /// to CertificateUtils instead.
        /// </summary>
        public static string MakecertExePath
        {
            private get;
            set;
        }

        /// <summary>
        /// When non-empty, it replaces the full computer name as the issuer of a generated
        /// certificate.
        /// </summary>
        public static string CertificateIssuerIP
        {
            private get;
            set;
        }

        public delegate void IISError(ErrorType type, InstallErrors errorId, string desc, Exception e);
        public static IISError OnErrorDelegate;

        /// <summary>
        /// Invoked by SetDbServerConfigItem_ to obtain the configuration object; invoking it while
        /// it is still null throws NullReferenceException.
        /// </summary>
        public static GetDBConfiuration OnGetDBConfiurationDelegate;

        static IISInstaller()
        {
            MakecertExePath = string.Empty;
            CertificateIssuerIP = string.Empty;
            ManagementServerDir = @"Management Server\";
            Tracer = TracerFactory.GetTracer(typeof(IISInstaller));
        }

        /// <summary>
        /// Assigning another Tracer redirects the logging of every site-setup helper. StartWebSites
        /// and StopWebSites log to the tracer they receive instead.
        /// </summary>
        public static Tracer Tracer
        {
            private get;
            set;
        }

        /// <summary>
        /// Order matters: CreateWebSite_ may assign siteInfo.ID and creates the virtual directory
        /// that CreateApplicationPool_ attaches the pool to, and the SSL and certificate steps then
        /// act on that ID. Each step logs and rethrows, so a failure skips the remaining steps.
        /// </summary>
        public static void CreateWebSiteComponents(IISProvider provider, WebSiteInfo siteInfo, string targetDir, string certificateStr)
        {
            Tracer.Info("Create new web site:\n{0}", siteInfo.ToString());
            CreateWebSite_(provider, siteInfo, targetDir);
            CreateApplicationPool_(provider, siteInfo);
            SetSSLPort_(provider, siteInfo);
            InstallCertificate_(provider, siteInfo, targetDir, certificateStr);
        }

        public static void AddVirtualDirToExistingSite(IISProvider provider, WebSiteInfo siteInfo, string targetDir)
        {
            Tracer.Info("Create Virtual Directory '{0}' in site '{1}' using physical dir '{2}'",
                 siteInfo.VirtualDirName, siteInfo.WebSiteName, targetDir);
            provider.CreateVirtualDirectory(siteInfo.ID, siteInfo.VirtualDirName, targetDir);
            provider.SetAuthenticationForVD(siteInfo.ID, siteInfo.VirtualDirName, true, false, false, false, false, null, null, null, null);
            Tracer.Info("Set secure communications for VD");
            provider.SetSecureCommunicationsForVD(siteInfo.ID, siteInfo.VirtualDirName, true, false, ClientCertificatesOptions.ignore);

            Tracer.Info("Register new virtual directory with ASP.NET");
            string dotNetFolderPath = WinEnvUtils.GetPathToDotNetFramework();
            const string VD_SCRIPTMAPS_FORMAT = "-s W3SVC/{0}/ROOT/{1}";
            // Both aspnet_regiis runs go through ExecuteCommandLine_, which swallows failures and
            // ignores exit codes, so a failed registration does not stop installation. The second
            // run targets this VD's metabase path, e.g. ID '3' and VD 'Console' give '-s
            // W3SVC/3/ROOT/Console'.
            ExecuteCommandLine_("aspnet_regiis.exe", "-i -enable", dotNetFolderPath, true);
            ExecuteCommandLine_("aspnet_regiis.exe", string.Format(VD_SCRIPTMAPS_FORMAT, siteInfo.ID, siteInfo.VirtualDirName),
                dotNetFolderPath, true);
        }

        private static void CreateWebSite_(IISProvider provider, WebSiteInfo siteInfo, string targetDir)
        {
            try
            {
                // A site is created only when no ID is known and an SSL port is given, and its
                // plain HTTP port is whatever PortUtils.GetTcpPort returns. When an ID is already
                // known, the existing site is reused.
                if (String.IsNullOrEmpty(siteInfo.ID) && siteInfo.SSLPort > 0)
                {
                    Tracer.Info("Create Web Site '{0}':{1}", siteInfo.WebSiteName, siteInfo.SSLPort);
                    siteInfo.ID = provider.CreateWebSite(siteInfo.WebSiteName, (UInt32)PortUtils.GetTcpPort(), targetDir);
                    provider.SetWebSiteSSLPort(siteInfo.ID, siteInfo.SSLPort);
                }

                // remove the vd if it is already exist
                try
                {
                    // Any failure here is ignored, including a VD that does not exist yet, so a
                    // repeated install recreates the VD with the current settings.
                    provider.DeleteVirtualDirectory(siteInfo.ID, siteInfo.VirtualDirName);
                    Tracer.Info("Old Virtual Direcctory {0} was found and deleted", siteInfo.VirtualDirName);
                }
                catch
                {
                }

                AddVirtualDirToExistingSite(provider, siteInfo, targetDir);

                // The database and logs folders and the server configuration file lose read
                // access. These helpers only log a warning on failure, so site setup still
                // continues.
                RemoveReadAccessFromDir(provider, siteInfo, @"database");
                RemoveReadAccessFromDir(provider, siteInfo, @"logs");
                RemoveReadAccessFromFile(provider, siteInfo, ManagementServerConstants.ServerConfigurationFileName);
            }
            catch (Exception e)
            {
                Tracer.Error(e, "Failed to create Virtual Directories");
                throw;
            }
        }

        private static void SetSSLPort_(IISProvider provider, WebSiteInfo siteInfo)
        {
            // For a site that CreateWebSite_ just created, the SSL port is already set, so this
            // mainly fills in a port for a reused site that has none.
            if (provider.IsSSLPortConfigured(siteInfo.ID))
            {
                return;
            }

            try
            {
                Tracer.Info("SSL port was not configured. New SSL Port {0}.", siteInfo.SSLPort);
                provider.SetWebSiteSSLPort(siteInfo.ID, siteInfo.SSLPort);
            }
            catch (Exception e)
            {
                Tracer.Error(e, "Failed to configure SSL port");
                throw;
            }
        }

        private static void InstallCertificate_(IISProvider provider, WebSiteInfo siteInfo, string targetDir, string certificateStr)
        {
            // An installed certificate is left untouched; otherwise certificateStr decides between
            // generating a certificate and installing the given value.
            if (provider.IsCertificateInstalled(siteInfo.ID))
            { 
                return;
            }

            try
            {
                // There is no certificate - Call MakeCert util to create the Certificate
                if (String.IsNullOrEmpty(certificateStr))
                {
                    Tracer.Info("Install default certificate");
                    InstallDefaultCertificate_(targetDir, siteInfo.ID, provider);
                }
                else  //Certificate exists - no need to create new one
                {
                    Tracer.Info("Install saved certificate");
                    provider.InstallCertificate(siteInfo.ID, certificateStr);
                }
            }
            catch (Exception e)
            {
                Tracer.Error(e, "Failed to install certificate");
                throw;
            }
        }

        private static void InstallDefaultCertificate_(string targetDir, string webSiteID, IISProvider provider)
        {
            Tracer.Info(">> InstallDefaultCertificate");
            string certificateIssuer = EnvironmentUtils.GetFullComputerName();
            
            try
            {
                // overrides the certificate issuer in case it is configured
                if (!String.IsNullOrEmpty(CertificateIssuerIP))
                {
                    certificateIssuer = CertificateIssuerIP;
                }
            }
            catch (Exception e)
            {
                Tracer.Error(e, "Failed to read IIs Section");
            }
           
            // Read MakeCert created certificate Location
            string makecertExePath = String.IsNullOrEmpty(MakecertExePath) ? Path.Combine(targetDir, "temp\\") : MakecertExePath;

            Tracer.Info("Create certificate, exe- {0}, issuer- {1}", makecertExePath, certificateIssuer);
            // CreateDefaultCertificate returns a hash to bind, or null; null becomes an exception
            // that InstallCertificate_ logs and rethrows. Path example: targetDir 'C:\App' with no
            // MakecertExePath gives 'C:\App\temp\'.
            string certHash = CertificateUtils.CreateDefaultCertificate(makecertExePath, certificateIssuer, Tracer);
            if (certHash != null)
            {
                Tracer.Info("Install new Hash");
                provider.InstallCertificate(webSiteID, certHash);
            }
            else //No Certificate was found
            {
                Tracer.Info("No Certificate was found");
                throw new Exception("No Certificate was found in the Store");
            }

            Tracer.Info("<< InstallDefaultCertificate");
        }

        /// <summary>
        /// With UseShellExecute true, the working directory is where the executable is looked up,
        /// which is how the bare 'aspnet_regiis.exe' is found in the .NET folder. The call blocks
        /// until the process exits. The exit code is only logged, and any exception, such as a
        /// missing executable, is logged and swallowed.
        /// </summary>
        private static void ExecuteCommandLine_(string command, string arguments, string workingDirectory, bool writeLog)
        {
            try
            {
                if (writeLog)
                {
                    Tracer.Info("ExecuteCommandLine_: {0}>{1} {2}", workingDirectory, command, arguments);
                }
                ProcessStartInfo pi = new ProcessStartInfo
                    {
                        Arguments = arguments,
                        UseShellExecute=true,
                        CreateNoWindow = true,
                        FileName = command,
                        WorkingDirectory = workingDirectory,
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

                int exitCode;
                using (var p = Process.Start(pi))
                {
                    p.WaitForExit();
                    exitCode = p.ExitCode;
                }

                Tracer.Info("Exit code: {0}", exitCode);
            }
            catch (Exception e)
            {
                Tracer.Error(e);
            }
        }

        /// <summary>
        /// Both RemoveReadAccess helpers make the same provider call with read access false for a
        /// path relative to the VD, and turn any error into a warning.
        /// </summary>
        public static void RemoveReadAccessFromDir(IISProvider provider, WebSiteInfo siteInfo, string relPath)
        {
            try
            {
                Tracer.Info("Remove read access from dir - {0}/{1}", siteInfo.VirtualDirName, relPath);
                provider.SetReadAccess(siteInfo.ID, siteInfo.VirtualDirName, relPath, false);
            }
            catch (Exception e)
            {
                Tracer.Warning(e, "Failed to set read access from dir");
            }
        }

        public static void RemoveReadAccessFromFile(IISProvider provider, WebSiteInfo siteInfo, String relPath)
        {
            try
            {
                Tracer.Info("Remove read access from file - {0}/{1}", siteInfo.VirtualDirName, relPath);
                provider.SetReadAccess(siteInfo.ID, siteInfo.VirtualDirName, relPath, false); 
            }
            catch (Exception e)
            {
                Tracer.Warning(e, "Failed to set read access from file");
            }
        }
#region Application Pool

        /// <summary>
        /// Shared by CreateApplicationPool_ and UpgradeApplicationPool so new and upgraded pools
        /// get the same settings. Both time properties are zero, and AppPoolQueueLength 1000 is
        /// added only when LimitQueueSize is set; otherwise that property is not sent at all.
        /// </summary>
        private static AppPoolParams CreateApplicationPoolParams_(WebSiteInfo siteInfo)
        {
            //Retrieves the Application Pool Parameters
            AppPoolParams appPoolParams = new AppPoolParams();
            appPoolParams.AddProperty("IdleTimeout", 0);
            appPoolParams.AddProperty("PeriodicRestartTime", 0);

            // Limit the pool queue if requested to do so
            if (siteInfo.LimitQueueSize)
            {
                appPoolParams.AddProperty("AppPoolQueueLength", 1000);
            }
            
            return appPoolParams;
        }

        /// <summary>
        /// Deleting first, with errors ignored, yields a pool built fresh from
        /// CreateApplicationPoolParams_. The site and its VD must already exist, because the pool
        /// is attached to both through siteInfo.ID.
        /// </summary>
        private static void CreateApplicationPool_(IISProvider provider, WebSiteInfo siteInfo)
        {
            try
            {
                // remove the Application Pool if it is already exist
                try
                {
                    provider.DeleteAppPool(siteInfo.AppPoolName);
                    Tracer.Info("Old Application Pool {0} was found and deleted", siteInfo.AppPoolName);
                }
                catch
                {
                }
                Tracer.Info("Create Application Pool '{0}'", siteInfo.AppPoolName);
                provider.AddAppPool(siteInfo.AppPoolName, CreateApplicationPoolParams_(siteInfo));

                Tracer.Info("Attach Application Pool to VD '{0}'", siteInfo.VirtualDirName);
                provider.SetAppPoolForVD(siteInfo.ID, siteInfo.VirtualDirName, siteInfo.AppPoolName);
                
                Tracer.Info("Attach Application Pool to Website");
                provider.SetAppPoolForSite(siteInfo.ID, siteInfo.AppPoolName);
            }
            catch (Exception e)
            {
                Tracer.Error(e, "Failed to create Application Pool");
                throw;
            }
        }

        /// <summary>
        /// Changes the existing pool in place rather than recreating it; provider errors reach the
        /// caller without being logged here.
        /// </summary>
        public static void UpgradeApplicationPool(IISProvider provider, WebSiteInfo siteInfo)
        {
            Tracer.Info("Upgrading Application Pool parameters for '{0}'", siteInfo.AppPoolName);
            provider.SetExistingAppPoolParams(siteInfo.AppPoolName, CreateApplicationPoolParams_(siteInfo));
        }

#endregion

#region Data Tunnel

        /// <summary>
        /// Any failure to read or convert BITSUploadEnabled yields false. The finally releases the
        /// read lock on every path, including the return from the catch.
        /// </summary>
        private static bool GetBitsUploadEnabledFlag_(IConfiguration config)
        {
            config.AcquireReadLock();
            try
            {
                return Convert.ToBoolean(config["BITSUploadEnabled"]);
            }
            catch
            {
                Tracer.Error("Failed to find or convert BITSUploadEnabled configuration flag, assumes false!");
                return false;
            }
            finally
            {
                config.ReleaseReadLock();
            }
        }

        /// <summary>
        /// Opens a DBManager from DbInfo just for this write and holds the modification lock around
        /// the single assignment. Both the configuration and the DBManager are disposed on return.
        /// </summary>
        private static void SetDbServerConfigItem_(string configItem, object value)
        {
            using (DBManager dbMgr = new DBManager(DBProviderFactory.GetDBProvider(Tracer, DbInfo), Tracer))
            {
                using (IConfiguration config = OnGetDBConfiurationDelegate(dbMgr))
                {
                    config.AcquireModificationLock();
                    config[configItem] = value;
                    config.ReleaseModificationLock();
                }
            }
        }

        /// <summary>
        /// Every path that does not complete BITS setup records UseBITS=false in the database
        /// configuration. When installBits is false, no VD is created and a failed write is only a
        /// warning. In the outer catch the write is unguarded, so its failure reaches the caller.
        /// </summary>
        public static void AddDataTunnelConfiguration(IISProvider provider, string targetDir, string webSiteID, string appPoolName, bool installBits, IConfiguration bitsConfig)
        {
            try
            {
                // create the virtual directory
                string DataTunnelVDPath = Path.Combine(targetDir, "DataTunnel");
                if (!installBits)
                {
                    Tracer.Warning("There was a problem in installing BITS. Setting {0}=False in DbConfig", "UseBITS");
                    //There was a problem in installing BITS - insert False to the at DbConfig
                    try
                    {
                        SetDbServerConfigItem_("UseBITS", false);
                    }
                    catch(Exception e)
                    {
                        Tracer.Warning(e, "Failed setting DB configuration!");
                    }
                    return;
                }
                Tracer.Info("Create VD {0} and attach it to App Pool {1}", "DataTunnel", appPoolName);
                provider.CreateVirtualDirectory(webSiteID, "DataTunnel", DataTunnelVDPath);
                provider.SetAppPoolForVD(webSiteID, "DataTunnel", appPoolName);

                //Enable or disable BITS per flag in server config
                Tracer.Info("Enable the BITS option for the Data Tunnel folder");
                bool succeeded = false;
                // The site-root call with a null VD runs only if configuring the DataTunnel VD
                // returned true; a false from either call leaves succeeded false.
                if (provider.SetBITSUploadConfiguration(webSiteID, "DataTunnel", GetBitsUploadEnabledFlag_(bitsConfig), bitsConfig))
                {
                    // make sure that the whole web server is "open" for BITS.
                    // otherwise (if the web server is closed) we always get 401 - Unauthorized error no matter 
                    // what we do with the Write permissions
                    succeeded = provider.SetBITSUploadConfiguration(webSiteID, null, true, null);
                }
                if (!succeeded)
                {
                    SetDbServerConfigItem_("UseBITS", false);
                }
            }
            catch (Exception e)
            {
                Tracer.Error(e, "Insert false to the at DbConfig");
                SetDbServerConfigItem_("UseBITS", false);
            }
        }
#endregion

#region Services

        /// <summary>
        /// Takes site names and resolves each one to an ID. If starting the console site fails, the
        /// error is logged and rethrown, so the client site is not started.
        /// </summary>
        public static void StartWebSites(Tracer tracer, string consoleSite, string clientSite)
        {
            try
            {
                // Start the Web Sites
                IISProvider iisProvider = IISInfo.GetIISProviderForLocalhost();
                tracer.Info("Start Console WS ID {0}", consoleSite);
                iisProvider.StartWebSite(iisProvider.GetWebSiteId(consoleSite));
                tracer.Info("Start Client WS ID {0}", clientSite);
                iisProvider.StartWebSite(iisProvider.GetWebSiteId(clientSite));
            }
            catch (Exception e)
            {
                tracer.Error(e, "Start Web Site failed.");
                throw;
            }
        }

        private static void StopSite_(Tracer tracer, string webSiteID, IISProvider provider)
        {
            // Only sites that are started or starting get a stop call; a site in any other state
            // is just logged.
            IISWebSiteState siteState = provider.GetWebSiteState(webSiteID);
            tracer.Info("WS ID {0} is {1}", webSiteID, siteState.ToString());
            if (siteState == IISWebSiteState.started || siteState == IISWebSiteState.starting)
            {
                tracer.Info("Stop Console WS ID {0}", webSiteID);
                provider.StopWebSite(webSiteID);
            }
        }

        /// <summary>
        /// Reads both site names under a single read lock, then resolves their IDs after the lock
        /// is released.
        /// </summary>
        private static void GetWebSitesId_(Tracer tracer, IConfiguration serverConfig, IISProvider provider, out string consoleSiteId, out string clientSiteId)
        {
            serverConfig.AcquireReadLock();
            string consoleSiteName = serverConfig["webSiteName"].ToString();
            string clientSiteName = serverConfig["wsWebSiteName"].ToString();
            serverConfig.ReleaseReadLock();
            // Start the Web Sites        
            consoleSiteId = provider.GetWebSiteId(consoleSiteName);
            tracer.Info("Found ID {0} for site {1}", consoleSiteId, consoleSiteName);
            clientSiteId = provider.GetWebSiteId(clientSiteName);
            tracer.Info("Found ID {0} for site {1}", clientSiteId, clientSiteName);
        }

        public static void StopWebSites(Tracer tracer, IConfiguration serverConfig)
        {
            string consoleSiteId;
            string clientSiteId;
            IISProvider provider = IISInfo.GetIISProviderForLocalhost();
            // This lookup is outside the try, so a failed name or ID lookup propagates without the
            // 'Stop Web Site failed' log.
            GetWebSitesId_(tracer, serverConfig, provider, out consoleSiteId, out clientSiteId);

            try
            {
                StopSite_(tracer, consoleSiteId, provider);
                StopSite_(tracer, clientSiteId, provider);
            }
            catch (Exception e)
            {
                tracer.Error(e, "Stop Web Site failed.");
                throw;
            }
            tracer.Info("Web sites stopped, resetting IIS");

            //reset IIS: so we don't get sharing violation exceptions!
            try
            {
                // A failed reset is only a warning, whereas a failed stop is rethrown before the
                // reset is ever attempted.
                provider.ResetIIS();
            }
            catch(Exception e)
            {
                tracer.Warning(e, "IIS Reset failed. Confinue...");
            }
        }
#endregion
    }
}
