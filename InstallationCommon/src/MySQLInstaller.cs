/*
 * Configures, starts, stops and removes the MySQL Windows service for the management server, all
 * through static methods sharing static state. Most entry points store the tracer, and those
 * taking a service prefix store the name "<prefix> DB", in static fields the private helpers read.
 * StartDB and UpdateLocalRootPassword use whatever an earlier call left there. ConfigureAndStart
 * writes my.ini from an embedded template, starts the service and sets the root password with
 * mysqladmin. Tools run from the bin folder under the installation path, which SetInstallationDir
 * can move.
 */
#region

using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Deployment.WindowsInstaller;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Protector.Admin.App.ManagementServer;

#endregion

namespace Caltavex
{
    public class MySQLInstaller
    {
        private const string BIN_FOLDER = @"bin\";

        private const string INI_FILE_NAME = "my.ini";
        private const string MYSQL_EXE_FILE_NAME = "mysqld-nt.exe";

        private static readonly string DATA_FOLDER = ManagementServerConstants.DatabaseDataFolder.ToLower() + @"\";
        /// <summary>
        /// Name of the embedded my.ini template, built from this class's namespace, so the resource
        /// must be embedded under that namespace.
        /// </summary>
        private static readonly string RESOURCE_INI_FULL_NAME = typeof(MySQLInstaller).Namespace + ".DB.ini";

        private static string serviceName_ = "";
        private static Tracer tracer_;

        /// <summary>
        /// Defaults to the database directory resolved against the current directory at type
        /// initialisation. SetInstallationDir replaces it and the bin folder together.
        /// </summary>
        private static string installtionPath_ = Path.GetFullPath(ManagementServerConstants.DatabaseDirectory);
        private static string binFolder_ = Path.Combine(installtionPath_, BIN_FOLDER);
        private const int SUCCESS = 0;

        private static DBInfo dbinfo_;

        public static string ServiceName
        {
            get { return serviceName_; }
        }

        /// <summary>
        /// The ini file must exist before the service starts, and the service must run before
        /// mysqladmin can set the root password.
        /// </summary>
        public static void ConfigureAndStart(DBInfo dbinfo, string servicePrefixName, Tracer tracer)
        {
            tracer.Info(">>Install MySQL");
            tracer_ = tracer;
            dbinfo_ = dbinfo;
            serviceName_ = servicePrefixName + " DB";

            ConfigureNewIniFile_();

            StartServiceAndUpdatePassword_();

            tracer_.Info("<<Install MySQL");
        }

        /// <summary>
        /// Stops the service first, then asks mysqld-nt.exe to remove its service registration. The
        /// removal's exit code is only logged.
        /// </summary>
        public static void Uninstall(string servicePrefixName, Tracer tracer)
        {
            tracer.Info(">>Uninstall MySQL");
            serviceName_ = servicePrefixName + " DB";
            tracer_ = tracer;
            StopDBService_();
            ExecuteCommandLine_(MYSQL_EXE_FILE_NAME, string.Format("--remove \"{0}\"", serviceName_), true);
            tracer_.Info("<<Uninstall MySQL");
        }

        public static void StopDBService(string servicePrefixName, Tracer tracer)
        {
            tracer.Info(">>Stop MySQL service");
            serviceName_ = servicePrefixName + " DB";
            tracer_ = tracer;
            StopDBService_();
            tracer_.Info("<<Stop MySQL service");
        }

        public static bool IsServiceStopped(string servicePrefixName, Tracer tracer, bool throwExc)
        {
            tracer_ = tracer;
            serviceName_ = servicePrefixName + " DB";
            return IsServiceStopped_(throwExc);
        }

        public static bool IsServiceStopped(string servicePrefixName, Tracer tracer)
        {
            return IsServiceStopped(servicePrefixName, tracer, false);
        }

        public static void StartDB(Tracer tracer)
        {
            tracer_ = tracer;
            tracer_.Info(">>Start MySQL service {0}", serviceName_);
            if (!ServiceUtils.StartService(serviceName_))
            {
                tracer_.Error("Failed to start DB service");
                throw new SOperationAbortedException(Errors.DBServiceOperationFailed, "Failed to start DB service");
            }

            tracer_.Info("<<Start MySQL service");
        }

        /// <summary>
        /// A failed delete is only logged. ConfigureNewIniFile_ opens the file without append, so
        /// the file is replaced either way.
        /// </summary>
        public static void ConfigureIniFile(bool overwriteExisting, Tracer tracer)
        {
            tracer_ = tracer;

            string iniFile = Path.Combine(installtionPath_, INI_FILE_NAME);

             // delete old ini file
             if (overwriteExisting && File.Exists(iniFile))
             {
                 try
                 {
                     tracer_.Info("Delete file {0}", iniFile);
                     File.Delete(iniFile);
                 }
                 catch (Exception ex)
                 {
                     tracer_.Error(ex, "Failed deleting file {0}", iniFile);
                 }
             }

             ConfigureNewIniFile_();
        }

        /// <summary>
        /// Must come before other calls to take effect, since tool launching and process matching
        /// use the bin folder derived here.
        /// </summary>
        public static void SetInstallationDir(string installDir)
        {
            installtionPath_ = installDir;
            binFolder_ = Path.Combine(installtionPath_, BIN_FOLDER);
        }

        #region private

        /// <summary>
        /// Runs on a worker thread so StopDBService_ can bound how long NET STOP may take. A
        /// non-zero exit code is only logged.
        /// </summary>
        private static void NetStopDB_()
        {
            try
            {
                if (ExecuteCommandLine_("NET", string.Format("STOP \"{0}\"", serviceName_), true) != SUCCESS)
                {
                    tracer_.Info("Faile to stop DB service");
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
            }
        }

        /// <summary>
        /// Escalates in three stages. NET STOP runs on a thread checked every 30 seconds for up to
        /// five checks, about 150 seconds in all. Then comes a status check after one more second.
        /// If the service is still not stopped, the process whose image is mysqld-nt.exe in the bin
        /// folder is killed. Failures are logged, not thrown.
        /// </summary>
        private static void StopDBService_()
        {
            try
            {
                if (ServiceUtils.IsServiceExist(serviceName_))
                {
                    Thread NetStopThread = new Thread(new ThreadStart(NetStopDB_));
                    NetStopThread.Start();

                    int maxLoop = 5;
                    while (maxLoop-- > 0)
                    {
                        Thread.Sleep(30000);
                        if (!NetStopThread.IsAlive)
                        {
                            break;
                        }
                    }

                    if (NetStopThread.IsAlive)
                    {
                        NetStopThread.Abort();
                    }

                    Thread.Sleep(1000);

                    if (!IsServiceStopped_())
                    {
                        tracer_.Info("Service is up kill process");
                        Process[] Processes = Process.GetProcesses();
                        foreach (Process p in Processes)
                        {
                            try
                            {
                                // Reading MainModule throws for processes this one cannot inspect,
                                // and the empty catch skips them. Both sides are lower-cased, so
                                // the match ignores case.
                                if (p.MainModule.FileName.ToLower() == Path.Combine(binFolder_.ToLower(), MYSQL_EXE_FILE_NAME))
                                {
                                    tracer_.Info("Killing Process");
                                    p.Kill();
                                    // The predecrement gives at most four one-second waits for a
                                    // stopped status. The kill is logged whatever the final status
                                    // is.
                                    int killWaitings = 5;
                                    while (--killWaitings > 0 && (IsServiceStopped_() == false))
                                    {
                                        tracer_.Info("Service is up wait...");
                                        Thread.Sleep(1000);
                                    }
                                    tracer_.Info("Process: {0} was killed", Path.Combine(binFolder_.ToLower(), MYSQL_EXE_FILE_NAME));
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                else
                {
                    tracer_.Info("Service not exist: '{0}'", serviceName_);
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to stop DB service");
            }
        }

        private static bool IsServiceStopped_()
        {
            return IsServiceStopped_(false);
        }

        /// <summary>
        /// Anything but Stopped, including StopPending or an unreadable status, counts as not
        /// stopped.
        /// </summary>
        private static bool IsServiceStopped_(bool throwExc)
        {
            bool isStopped = true;

            try
            {
                ServiceControllerStatus serviceStatus;
                if (!ServiceUtils.GetServiceStatus(serviceName_, out serviceStatus) ||
                    serviceStatus != ServiceControllerStatus.Stopped)
                {
                    isStopped = false;
                }
            }
            catch (Exception)
            {
                isStopped = false;

                if (throwExc)
                {
                    throw;
                }
            }

            return isStopped;
        }

        /// <summary>
        /// Fills {0} with the installation path and {1} with the data path, backslashes doubled for
        /// the ini syntax, so C:\Db becomes C:\\Db. Because string.Format is used, literal braces
        /// in the template must be doubled. A missing resource or a write failure aborts with
        /// DatabaseIniCreationFailed.
        /// </summary>
        private static void ConfigureNewIniFile_()
        {
            Stream stream = typeof(MySQLInstaller).Module.Assembly.GetManifestResourceStream(RESOURCE_INI_FULL_NAME);

            if (stream != null)
            {
                try
                {
                    StreamReader streamReader = new StreamReader(stream);
                    string databaseFile = streamReader.ReadToEnd();

                    // replace the place holders with actual data
                    string iniDir = installtionPath_.Replace(@"\", @"\\");

                    // the lower is because mysql complain about upper directrory :(
                    string dataPath = Path.Combine(installtionPath_, DATA_FOLDER).Replace(@"\", @"\\");
                    databaseFile = string.Format(databaseFile, iniDir, dataPath);

                    StreamWriter streamWriter = new StreamWriter(Path.Combine(installtionPath_, INI_FILE_NAME), false);

                    streamWriter.Write(databaseFile);
                    streamWriter.Flush();
                    streamWriter.Close();
                    streamReader.Close();
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex, "Failed to create INI file");
                    throw new SOperationAbortedException(ex, Errors.DatabaseIniCreationFailed);
                }
            }
            else
            {
                tracer_.Error("Failed to create INI file");
                throw new SOperationAbortedException(Errors.DatabaseIniCreationFailed);
            }
        }

        /// <summary>
        /// The pause gives the started service time before mysqladmin connects.
        /// UpdateLocalRootPassword still retries once.
        /// </summary>
        private static void StartServiceAndUpdatePassword_()
        {
            StartDB(tracer_);

            Thread.Sleep(2000);

            // update root password
            UpdateLocalRootPassword(dbinfo_.Password);
        }

        /// <summary>
        /// Tries mysqladmin twice, two seconds apart, and throws DatabaseRootPasswordFailed after
        /// the second failure. Command logging is off, so the password stays out of the trace,
        /// though the exit code is still logged.
        /// </summary>
        public static void UpdateLocalRootPassword(string password)
        {
            string quotedPassword = EscapeArgument_(password);
            if (ExecuteCommandLine_("mysqladmin.exe", string.Format("-u root password \"{0}\"", quotedPassword), false) !=
                SUCCESS)
            {
                Thread.Sleep(2000);
                if (ExecuteCommandLine_("mysqladmin.exe", string.Format("-u root password \"{0}\"", quotedPassword), false) !=
                    SUCCESS)
                {
                    tracer_.Error("Failed to configure root password");
                    throw new SOperationAbortedException(Errors.DatabaseRootPasswordFailed, string.Empty);
                }
            }
        }

        /// <summary>
        /// Prepares a value for a double-quoted command-line argument. Backslashes before a quote
        /// are doubled and the quote is escaped, and trailing backslashes are doubled so they
        /// cannot escape the closing quote. For example a\"b becomes a\\\"b and pass\ becomes
        /// pass\\. Null yields an empty string.
        /// </summary>
        private static string EscapeArgument_(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            return Regex.Replace(escaped, @"(\\+)$", "$1$1");
        }

        /// <summary>
        /// Returns the process exit code, or -1 if the process fails to start or throws.
        /// </summary>
        private static int ExecuteCommandLine_(string command, string arguments, bool writeLog)
        {
            int exitCode = 0;

            try
            {
                if (writeLog)
                {
                    try
                    {
                        // Tracing is wrapped so that a null or failing tracer cannot break the
                        // command itself.
                        tracer_.Info("ExecuteCommandLine: {0} {1} {2}", binFolder_, command, arguments);
                    }
                    catch
                    {
                    }
                }

                ProcessStartInfo startInfo = new ProcessStartInfo();

                startInfo.Arguments = arguments;
                // With UseShellExecute true, WorkingDirectory is where the executable is looked
                // for, so mysqld-nt.exe and mysqladmin.exe resolve in the bin folder. Output is
                // not captured, and the call waits without a timeout.
                startInfo.UseShellExecute = true;
                startInfo.CreateNoWindow = true;
                startInfo.FileName = command;
                startInfo.WorkingDirectory = binFolder_;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;

                Process Proc = new Process();
                Proc.StartInfo = startInfo;

                Proc.Start();
                Proc.WaitForExit();

                exitCode = Proc.ExitCode;

                try
                {
                    tracer_.Info("Exit code: {0}", exitCode.ToString());
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                exitCode = -1;
                try
                {
                    tracer_.Error(ex);
                }
                catch
                {
                }
            }

            return exitCode;
        }

        #endregion
    }
}
