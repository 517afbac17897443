/*
 * Restores log tables into the local MySQL database from a zip backup made for the same build.
 * Main configures tracing, parses the command line against an embedded XML spec, and then either
 * prints the assembly version or calls Restore_ with the backup path. Restore_ extracts the zip to
 * a temporary folder and checks that its version line matches the executing assembly. After an
 * optional confirmation it drops the existing log views and tables, pipes the dump into mysql.exe,
 * stamps the log creation times in the configuration and rebuilds the views. Main sets the static
 * fields tracer_, silent_ and verbose_ before any helper reads them, and every failure that
 * reaches Main ends with exit code 1.
 */
namespace Caltavex {
    using System;
    using System.IO;
    using System.Diagnostics;
    using System.Reflection;
    using System.Text;
    using System.Collections;
    using System.Xml;
    using Caltavex.Utils;
    using Caltavex.Utils.DB;
    using Caltavex.Utils.Trace;
    using Caltavex.Utils.CmdLine;
    using Caltavex.Utils.Exceptions;
    using Caltavex.Utils.Resources;
    using Caltavex.Utils.Config;
    using Caltavex.Backend.Server;
    using Caltavex.Backend.Server.DB;
    using Caltavex.Common.Events;
    using Caltavex.Protector.Admin.App.ManagementServer;
    using Caltavex.Utils.Broadcast;

    internal class RestoreTool {

        private static Tracer tracer_;

        /// <summary>
        /// The mysql.exe client under the database directory. ExecuteFile_ also uses its folder as
        /// the child process's working directory.
        /// </summary>
        private static readonly string MySQLUtilityPath = Path.Combine(ManagementServerConstants.DatabaseDirectory, @"bin\mysql.exe");

        [STAThread]
        public static int Main() {
            try {
                // Tracing is configured first because Info_, Warning_, Error_ and GetDBManager_
                // all use tracer_.
                TracerFactory.Configure(ManagementServerConstants.ServerConfigurationFile, false);
                tracer_ = TracerFactory.GetTracer(typeof(RestoreTool));

                CmdLineParser p;
                // The option spec is an embedded resource whose name is the namespace plus
                // ".cmdlineconf.xml", which gives "Caltavex.cmdlineconf.xml".
                using(Stream stream = ResourceUtils.GetResourceStream(Assembly.GetExecutingAssembly(),
                    typeof(RestoreTool).Namespace + ".cmdlineconf.xml")) {

                    XmlTextReader reader = new XmlTextReader(stream);
                    p = new CmdLineParser(reader, Environment.GetCommandLineArgs(), true);
                }

                // Help is checked before Validate runs, so asking for help prints the usage text
                // and returns 0 without validating the other options.
                if(p.IsOptionEnabled(OPT_HELP)) {
                    Console.WriteLine(p.GetDefaultHelpString());
                    return 0;
                }

                p.Validate();

                // If neither command is enabled, nothing runs and Main still returns 0.
                if(p.GetEnabledCommand() == CMD_VERSION) {
                    Console.WriteLine("Restore Tool {0}", Assembly.GetExecutingAssembly().GetName().Version);
                } else if(p.GetEnabledCommand() == CMD_RESTORE) {
                    string backupFile = p.GetOption(OPT_BCKFILE).GetArgument(0);
                    silent_ = p.IsOptionEnabled(OPT_SILENT);
                    verbose_ = p.IsOptionEnabled(OPT_VERBOSE);

                    Restore_(backupFile);
                }
            } catch(Exception ex) {
                // Every failure ends here, including the wrapped exceptions that Error_ rethrows
                // from Restore_.
                Console.Error.WriteLine("Error: {0}", ExceptionUtils.GetMessage(ex));
                return 1;
            }
            return 0;
        }

        private const string CMD_VERSION = "version";
        private const string CMD_RESTORE = "restore";
        private const string OPT_HELP = "help";
        private const string OPT_SILENT = "silent";
        private const string OPT_VERBOSE = "verbose";
        private const string OPT_BCKFILE = "backupFile";

        /// <summary>
        /// When true, Info_ progress messages are echoed to the console as well as traced.
        /// </summary>
        private static bool verbose_ = false;
        /// <summary>
        /// When true, Restore_ skips the Y/N confirmation before overwriting tables.
        /// </summary>
        private static bool silent_ = false;

        private static void Restore_(string backupFile) {
            string tempFolder = null;

            try {
                #region sanity checks and temporary extraction

                if(!File.Exists(backupFile)) {
                    throw new Exception(string.Format("Invalid backup file specified: {0}", backupFile));
                }

                try {
                    // If GetTempFolder itself throws, tempFolder is still null and the error
                    // message shows an empty name.
                    tempFolder = DBUtils.GetTempFolder();
                    Directory.CreateDirectory(tempFolder);
                } catch(Exception ex) {
                    throw new Exception(string.Format("Failed creating temporary folder: {0}", tempFolder), ex);
                }

                try {
                     CompressionUtils.ExtractZip64(backupFile, tempFolder);
                } catch(Exception ex) {
                    throw new Exception(string.Format("Failed extracting files from backup file: {0}", backupFile), ex);
                }

                // A valid backup must contain both the version file and the database dump.
                if(!File.Exists(Path.Combine(tempFolder, DBConstants.VersionFileName))) {
                    throw new Exception(string.Format("Invalid or corrupted backup file: {0}", backupFile));
                }

                if(!File.Exists(Path.Combine(tempFolder, DBConstants.DBDumpFileName))) {
                    throw new Exception(string.Format("Invalid or corrupted backup file: {0}", backupFile));
                }

                Version versionFile;

                try {
                    using(StreamReader reader = new StreamReader(Path.Combine(tempFolder, DBConstants.VersionFileName))) {
                        // The first line holds the database version and is skipped. The second
                        // line must hold the backup's four-part version. If that line is missing,
                        // ReadLine returns null, Trim throws, and the error is wrapped as "Failed
                        // loading version info".
                        reader.ReadLine(); // skip db version
                        versionFile = new Version(reader.ReadLine().Trim());
                    }
                } catch(Exception ex) {
                    throw new Exception("Failed loading version info", ex);
                }

                Version versionAssembly = Assembly.GetExecutingAssembly().GetName().Version;
                if(!versionFile.Equals(versionAssembly)) {
                    throw new Exception(string.Format("Invalid backup file version: {0} (assembly version: {1})", versionFile,
                        versionAssembly));
                }

                #endregion

                using(DBManager dbManager = GetDBManager_()) {

                    // Only a MySql database that is not external can be restored, because the
                    // restore runs the local mysql.exe.
                    if(dbManager.DBInfo.DBProvider != DBProviders.MySql) {
                        throw new Exception(String.Format("DB provider not supported: {0}", dbManager.DBInfo.DBProvider));
                    }

                    if(dbManager.DBInfo.External) {
                        throw new Exception("Operation not supported for external database");
                    }

                    // confirm to overwrite existing tables

                    if(!silent_) {
                        Console.Write("Existing log tables will be overwritten, do you wish to proceed [Y/N] ? ");

                        // Console.Read returns one character at a time, so the newline and any
                        // other keys are skipped and the loop keeps reading. Only y or Y proceeds,
                        // n or N aborts, and end of input (-1) cancels.
                        while(true) {
                            int input = Console.Read();
                            if(input == -1) {
                                throw new Exception("Cancelled");
                            }
                            char key = Char.ToLower((char) input);
                            if(key == 'y') {
                                break;
                            } else if(key == 'n') {
                                throw new Exception("Operation aborted by user");
                            }
                        }
                    }

                    // Old views and tables are dropped before the dump is loaded. The views are
                    // rebuilt last, so ShowTables can find the tables the restore created.
                    Info_("Deleting existing log tables...");
                    DeleteTables_(dbManager);

                    Info_("Restoring log tables from backup...");
                    RestoreLogs_(dbManager, tempFolder);

                    Info_("Updating configuration...");
                    UpdatingConfiguration_(dbManager);

                    Info_("Recreating log views...");
                    RecreateViews_(dbManager);

                    Info_("Done !");
                }
            } catch(Exception ex) {
                // Error_ logs the failure and rethrows it wrapped, so the finally block still runs
                // and Main reports the error.
                Error_(ex, ExceptionUtils.GetMessage(ex));
            } finally {
                // Directory.Exists(null) returns false, so this also covers failures that happen
                // before tempFolder is assigned. Errors while deleting the folder are ignored.
                if(Directory.Exists(tempFolder)) {
                    try {
                        Directory.Delete(tempFolder, true);
                    } catch { }
                }
            }
        }

        /// <summary>
        /// For each LogTables member, the tables found by using the member name as the ShowTables
        /// filter are combined into a view named after the member plus "view". Members with no
        /// matching tables get no view.
        /// </summary>
        private static void RecreateViews_(DBManager dbManager) {
            foreach(LogTables tableType in Enum.GetValues(typeof(LogTables))) {
                IList tables = dbManager.ShowTables(string.Format("{0}", tableType.ToString()), false);

                if(tables.Count > 0) {
                    dbManager.CreateView(tableType.ToString() + "view", tables);
                }
            }
        }

        private static void UpdatingConfiguration_(DBManager dbManager) {
            // The six timestamps are written under the modification lock. Each one reads
            // DateTime.Now separately, so the values can differ by a few ticks.
            using(IConfiguration conf = (IConfiguration)ServerConfigurationUtils.GetDBAdminConfiguration(tracer_, dbManager, null).Unwrap()) {
                conf.AcquireModificationLock();
                conf["dataLogsCreationTime"] = DateTime.Now;
                conf["deviceLogsCreationTime"] = DateTime.Now;
                conf["hDELogsCreationTime"] = DateTime.Now;
                conf["adminLogsCreationTime"] = DateTime.Now;
                conf["serverLogsCreationTime"] = DateTime.Now;
                conf["userClassificationLogsCreationTime"] = DateTime.Now;
                conf.ReleaseModificationLock();
            }
        }

        private static void RestoreLogs_(DBManager dbManager, string tempFolder) {
            int ret;

            try {
                // Each value is quoted by QuoteArgument_, so a password containing spaces or
                // quotes stays a single argument.
                string args = string.Format("-u{0} -p{1} -D{2}", QuoteArgument_(dbManager.DBInfo.User),
                    QuoteArgument_(dbManager.DBInfo.Password), QuoteArgument_(dbManager.DBInfo.DBName));
                ret = ExecuteFile_(MySQLUtilityPath, args, Path.Combine(tempFolder, DBConstants.DBDumpFileName));
            } catch(Exception ex) {
                throw new Exception(string.Format("Failed executing utility: {0} ", MySQLUtilityPath), ex);
            }

            // A nonzero exit code from mysql counts as a failed restore.
            if(ret != 0) {
                throw new Exception(string.Format("{0} completed with error: {1} ", MySQLUtilityPath, ret.ToString()));
            }

            Info_("Restore process completed");
        }

        /// <summary>
        /// Wraps a value in double quotes following the Windows argument rules, where backslashes
        /// matter only before a quote. For a\"b, the backslash before the quote becomes three,
        /// giving "a\\\"b". For c:\, the trailing backslash is doubled to "c:\\" so it cannot
        /// escape the closing quote. A null value becomes "".
        /// </summary>
        private static string QuoteArgument_(string value) {
            StringBuilder result = new StringBuilder("\"");
            int backslashes = 0;
            foreach(char ch in value ?? string.Empty) {
                if(ch == '\\') {
                    backslashes++;
                    continue;
                }
                if(ch == '"') {
                    result.Append('\\', backslashes * 2 + 1);
                } else {
                    result.Append('\\', backslashes);
                }
                backslashes = 0;
                result.Append(ch);
            }
            result.Append('\\', backslashes * 2);
            result.Append('"');
            return result.ToString();
        }

        /// <summary>
        /// Returns a new manager on every call, and the caller disposes it, as the using block in
        /// Restore_ does.
        /// </summary>
        private static DBManager GetDBManager_() {
            IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer_, ServerConfigurationUtils.GetDBInfo());
            return new DBManager(dbProvider, tracer_);
        }

        /// <summary>
        /// Failures are caught per table type inside the overload, so one failing type does not
        /// stop the others.
        /// </summary>
        private static void DeleteTables_(DBManager dbManager) {
            foreach(LogTables tableType in Enum.GetValues(typeof(LogTables))) {
                DeleteTables_(dbManager, tableType);
            }
        }

        private static void DeleteTables_(DBManager dbManager, LogTables tableType) {
            try {
                IQueryBuilder builder = dbManager.QueryBuilder;
                // The view over this type's tables is dropped before the tables themselves.
                dbManager.ExecuteNonQuery(builder.DropView(builder.TableName(tableType.ToString() + "view")).ToString());

                IList tables = dbManager.ShowTables(string.Format("{0}", tableType.ToString()), false);
                StringBuilder sqlQuery = new StringBuilder();

                // Builds a list such as `a`, `b`, `c`: every table except the last gets a trailing
                // comma, and the last is appended on its own.
                for(int i = 0; i < tables.Count - 1; i++) {
                    sqlQuery.AppendFormat("`{0}`, ", EscapeIdentifier_(tables[i]));
                }
                sqlQuery.AppendFormat("`{0}`", EscapeIdentifier_(tables[tables.Count - 1]));

                dbManager.ExecuteNonQuery(string.Format("drop tables {0}", sqlQuery));
            } catch(Exception ex) {
                Warning_(ex, string.Format("Failed deleting tables of type: {0}", tableType.ToString()));
            }
        }

        private static string EscapeIdentifier_(object name) {
            // Doubles each backtick so the name can sit inside backtick quotes, so my`t becomes
            // my``t.
            return Convert.ToString(name).Replace("`", "``");
        }

        /// <summary>
        /// Starts the program with its standard streams redirected, copies the input file into its
        /// standard input, waits for it to exit and returns its exit code.
        /// </summary>
        private static int ExecuteFile_(string fullPathFileName, string args, string inputFile) {
            ProcessStartInfo processInfo = new ProcessStartInfo();
            processInfo.FileName = fullPathFileName;
            processInfo.WorkingDirectory = Path.GetDirectoryName(fullPathFileName);
            processInfo.Arguments = args;
            processInfo.UseShellExecute = false;
            processInfo.RedirectStandardError = true;
            processInfo.RedirectStandardInput = true;
            processInfo.RedirectStandardOutput = true;

            using(Process proc = new Process()) {
                proc.StartInfo = processInfo;
                proc.Start();

                // The copy goes between base streams, so the dump's bytes are passed on without
                // being decoded as text by the reader.
                using(StreamReader reader = new StreamReader(inputFile, true))
                using(StreamWriter writer = proc.StandardInput) {
                    FileUtils.Copy(reader.BaseStream, writer.BaseStream);
                }

                proc.WaitForExit();
                int exitCode = proc.ExitCode;
                proc.Close();
                return exitCode;
            }
        }

        /// <summary>
        /// The message is always traced and is printed only in verbose mode.
        /// </summary>
        private static void Info_(string message) {
            tracer_.Info(message);
            if(verbose_) {
                Console.WriteLine(message);
            }
        }

        /// <summary>
        /// Warnings are always printed, whether verbose or silent is set or not.
        /// </summary>
        private static void Warning_(Exception ex, string message) {
            tracer_.Warning(ex, message);
            Console.WriteLine("Warning: {0}", message);
        }

        /// <summary>
        /// Never returns normally: it always traces the error and throws a new exception that wraps
        /// ex.
        /// </summary>
        private static void Error_(Exception ex, string message) {
            tracer_.Error(ex, message);
            throw new Exception(message, ex);
        }
    }
}
