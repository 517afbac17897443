/*
 * Starts the management console and dispatches on the enabled command-line command. Main sets up
 * tracing, exception handlers and localization, then reads a parser definition from an embedded
 * XML resource. The default command logs in and runs the main form, sendLogs submits offline log
 * files to an event sink web service, and browseLogs either starts a console that opens a query or
 * hands the query to a console already running. A second instance hands over its query by writing
 * it as XML into the temp folder and setting a named event (or, under Mono, a signal file), which
 * a thread in the first console polls. Before login, an updater check may compare a remote
 * manifest id with local file names and launch the updater, which ends the process. Static fields
 * carry the shared state: tracer, resource manager, main form, restart flag, query data and the
 * stop flag for the waiting thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;
using System.Threading;
using System.Drawing;
using Microsoft.Win32;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Resources;
using Caltavex.Utils.CmdLine;
using Caltavex.Utils.Remoting;
using Caltavex.Backend.Console.Events;
using Caltavex.Common;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Protector.Admin.App.ManagementConsole;
using Caltavex.Protector.Admin.App.UI.Controls;

using SUIUM = Caltavex.UI.Common.Utils.MessageBoxUtils;

namespace Caltavex.Protector.Admin.App.WinForm
{
  /// <summary>
  /// Holds only static members; Main is the process entry point and every other method is reached
  /// from it or from the event handlers it registers.
  /// </summary>
  public class Runner
  {
    // Command line parameter constants
    private const string CMD_SEND_LOGS = "sendLogs";
    /// <summary>
    /// An enabled command equal to this empty string selects the interactive login path in Main.
    /// </summary>
    private const string CMD_DEFAULT = "";
    private const string CMD_BROWSE_LOGS = "browseLogs";

    // Command line option constants
    private const string OPT_HELP = "help";
    /// <summary>
    /// sendLogs reads this folder option first; slgFiles is consulted only when no folder option is
    /// enabled.
    /// </summary>
    private const string OPT_SLG_FOLDER = "slgFolder";
    private const string OPT_SLG_FILES = "slgFiles";
    /// <summary>
    /// When enabled, its first argument replaces the port of ConsoleUtilizer.Connection in the
    /// event sink URI.
    /// </summary>
    private const string OPT_PORT = "port";
    /// <summary>
    /// Checked before cmdLineParser.Validate, so this path runs without validating the rest of the
    /// command line.
    /// </summary>
    private const string OPT_NO_LOGIN = "noLogin";


    /// <summary>
    /// Separate tracer name handed to EventSinkProxy, so offline log import traces apart from this
    /// class's tracer.
    /// </summary>
    private const string OFFLINE_LOGS_TRACER_NAME = "OfflineLogsImport";

    /// <summary>
    /// Passed to the EventSinkProxy constructor along with ignoreFileNames.
    /// </summary>
    private const string OPT_LEAVE_FILES = "leaveFiles";

    private const string OPT_IGNORE_FILENAMES = "ignoreFileNames";

    /// <summary>
    /// Passed to SubmitEvents only on the folder path; a list of files takes no recursion flag.
    /// </summary>
    private const string OPT_RECURSIVE = "recursive";


    /// <summary>
    /// Trailing backslash lets UPDATER_PROTECTOR_FOLDER be formed by plain concatenation.
    /// </summary>
    private const string UPDATER_APPLICATIONS_FOLDER = @"UAB\applications\";
    private const string UPDATER_APPLICATION_GUID = "{9168E612-7FFC-49f6-B9E0-5CFFE78A28BD}";

    /// <summary>
    /// Resolved against the parent of the executable's directory in CheckForUpdates_, whose file
    /// names are searched for the remote manifest id.
    /// </summary>
    private const string UPDATER_PROTECTOR_FOLDER = UPDATER_APPLICATIONS_FOLDER + UPDATER_APPLICATION_GUID;


    /// <summary>
    /// Leading backslash because it is appended straight to a directory path that has no trailing
    /// separator.
    /// </summary>
    private const string UPDATER_EXE_NAME = @"\ManagementConsoleUpdater.exe";

    private const string COOKIE_FILES_PATTERN = "*.txt";

    /// <summary>
    /// Combined with the executable's directory, so the cached URI file sits one level above it.
    /// </summary>
    private const string MANIFESTS_URI_FILENAME = @"../manifestsuri.txt";

    /// <summary>
    /// Matched against the first line of a '*'-separated cookie record; the second line is taken as
    /// the URI.
    /// </summary>
    private const string MANIFEST_URI_COOKIE_NAME = "ManagementServerManifestUri";



    // Constants
    private const string CONSOLE_MUTEX_NAME = @"CaltavexManagementConsoleMutex";
    /// <summary>
    /// Auto-reset, so each Set wakes one WaitOne in WaitForBrowseLogs_ and then resets itself.
    /// </summary>
    private const string CONSOLE_EVENT_NAME = @"CaltavexManagementConsoleSyncEvent";

    /// <summary>
    /// Leading slash because it is appended to Path.GetTempPath(); the second instance writes this
    /// file and the running console reads it.
    /// </summary>
    private const string BROWSE_LOGS_FILE_NAME = @"/CaltavexLogsBrowse.xml";

    // Under Mono named mutexes and events stay within their process: there the running console's
    // process id in a lock file stands for the mutex, and a signal file beside the query file for the event.
    private static readonly bool processLocalHandles_ = Caltavex.Utils.EnvironmentUtils.IsMonoRuntime();
    /// <summary>
    /// Holds the running console's process id as decimal text.
    /// </summary>
    private const string CONSOLE_LOCK_FILE_NAME = @"/CaltavexManagementConsole.lock";
    /// <summary>
    /// Created empty by ConnectToExistingConsole_ and deleted by WaitForBrowseLogs_ once seen.
    /// </summary>
    private const string BROWSE_LOGS_SIGNAL_FILE_NAME = BROWSE_LOGS_FILE_NAME + ".set";

    // Static fields
    private static Image waitFormBackground_;
    private static Tracer tracer_;
    private static MainForm mainForm_;

    private static ResourceManager resourceManager_;
    /// <summary>
    /// Set by ThreadExceptionEventHandler_ or RestartHandler_; read after Application.Run returns
    /// to decide whether to restart.
    /// </summary>
    private static bool restart_;
    /// <summary>
    /// Non-null only on the browseLogs path; ManagementConsole_WorldsCreated uses it to choose
    /// between opening the query now and waiting for later instances.
    /// </summary>
    private static Caltavex.Common.Events.QueryData queryData_;
    /// <summary>
    /// Set in Main's finally; WaitForBrowseLogs_ checks it at most every five seconds and ends its
    /// loop once it is true.
    /// </summary>
    private static bool stopThreads_;
    /// <summary>
    /// Used by the WorldsCreated handler and the waiting thread to open event queries.
    /// </summary>
    private static Caltavex.UI.Common.Features.EventWorldFeaturesInvoker invoker_;

    private static class Consts
    {
      public const string RESOURCE_NAME = "Admin.App.WinForm.Strings";


      /// <summary>
      /// Process exit codes returned by Main and PerformInteractiveLogin_.
      /// </summary>
      public const int SUCCESS_CODE = 0;
      public const int FAILURE_CODE = 1;
    }

    private static class Strings
    {
      public const string WIN_FORM_ERROR_TITLE = "WinForm_Error_Title";
      public const string WIN_FORM_ERROR_START = "WinForm_Error_Start";
      public const string WIN_FORM_ERROR_REMOTING = "WinForm_Error_Remoting";
      public const string WIN_FORM_ERROR_TEXT = "WinForm_Error_Text";

      public const string MAIN_FORM_TITLE = "MainForm_Title";
    }

    /// <summary>
    /// Windows Forms and its COM-based dialogs need a single-threaded apartment on the UI thread.
    /// </summary>
    [STAThread]
    public static int Main(string[] argv)
    {
      // Declared outside the try so the finally block can reach it with GC.KeepAlive.
      Mutex mutex = null;
      try
      {
        bool firstRun;
        // initiallyOwned is true, so firstRun comes back true only when this call created the
        // mutex, which makes this process the first console.
        mutex = new Mutex(true, CONSOLE_MUTEX_NAME, out firstRun);
        if (processLocalHandles_)
        {
          // Under Mono the mutex answer is replaced by the lock-file check.
          firstRun = TakeConsoleLock_();
        }

        ConsoleUtilizer.ObtainTracer(); // As this is a hack it should be as early as possible (obtains another tracer after some parts were already initialized)

        // Setup UI error handling
        Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
        // Handler only logs; it is registered before tracer_ is assigned, which it relies on being
        // set by the time it fires.
        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

        tracer_ = TracerFactory.GetTracer(typeof(Runner));
        invoker_ = new Caltavex.UI.Common.Features.EventWorldFeaturesInvoker();

        Assembly exeAssembly = Assembly.GetExecutingAssembly();
        // Branding and localized resources are both looked up in the executing assembly.
        ConsoleUtilizer.BrandAssembly = exeAssembly;
        ConsoleUtilizer.ResourceAssembly = exeAssembly;
        LocalizationUtils.BrandAssembly = exeAssembly;
        LocalizationUtils.ResourceAssembly = exeAssembly;

        ConsoleUtilizer.ConfigureIntialConsoleResources();
        // Culture name comes from the console resources configured on the previous line, so the
        // order of these two calls matters.
        LocalizationUtils.CultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture(ConsoleUtilizer.CultureInfoName);

        // We have to initialize the resource manager here cause this code belongs to our assembly.
        // This way we'll use the right resource file.
        LocalizationUtils.DefaultConfigurationChangeHandler handler = new LocalizationUtils.DefaultConfigurationChangeHandler(CreateResourceManager_);
        // Called once now so resourceManager_ exists before any string lookup, then registered to
        // run again whenever the default configuration changes.
        CreateResourceManager_();
        LocalizationUtils.AddDefaultConfigurationChangeHandler(handler);

        // RefreshDesktopIcons on app upgrade.
        RefreshDesktopIcons_();

        // Get the command line parser
        CmdLineParser cmdLineParser;
        // Embedded resource name is derived from the Runner namespace plus ".cmdlineconf.xml".
        using (Stream cmdLineResourceStream = ResourceUtils.GetResourceStream(
          Assembly.GetExecutingAssembly(), typeof(Runner).Namespace + ".cmdlineconf.xml"))
        {
          System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(cmdLineResourceStream);
          // The parser receives Environment.GetCommandLineArgs, whose first element is the program
          // path, rather than argv.
          cmdLineParser = new CmdLineParser(reader, Environment.GetCommandLineArgs(), true);
        }

        if (cmdLineParser.IsOptionEnabled(OPT_HELP))
        {
          // Help returns success before validation, so it works even with an otherwise invalid
          // command line.
          SUIUM.ShowInformation(cmdLineParser.GetDefaultHelpString(), "Application usage syntax");
          return Consts.SUCCESS_CODE;
        }

        // noLogin is checked before Validate and runs the console with a non-interactive login.
        if (cmdLineParser.IsOptionEnabled(OPT_NO_LOGIN))
        {
          // To perform debugging on actual application code we have this option.
          // It runs the console without actually logging in the database behind.
          return PerformInteractiveLogin_(false);
        }

        // Validate command line
        cmdLineParser.Validate();

        // Call the requested command
        if (cmdLineParser.GetEnabledCommand() == CMD_DEFAULT)
        {
          // The login's result becomes the process exit code.
          return PerformInteractiveLogin_(true);
        }
        else if (cmdLineParser.GetEnabledCommand() == CMD_SEND_LOGS)
        {
          // Protocol, host and default port for the event sink all come from the stored
          // connection.
          Connection conn = ConsoleUtilizer.Connection;
          int port = conn.Port;

          bool leaveFiles = cmdLineParser.IsOptionEnabled(OPT_LEAVE_FILES);
          bool recursive = cmdLineParser.IsOptionEnabled(OPT_RECURSIVE);
          bool ignoreFileNames = cmdLineParser.IsOptionEnabled(OPT_IGNORE_FILENAMES);

          if (cmdLineParser.IsOptionEnabled(OPT_PORT))
          {
            // A non-numeric argument makes int.Parse throw; the outer catch logs it and Main
            // returns FAILURE_CODE.
            port = int.Parse(cmdLineParser.GetOption(OPT_PORT).GetArgument(0));
          }

          string uri = String.Format("{0}://{1}:{2}/{3}/{4}", conn.Protocol, conn.Host, port,
            BrandingUtils.BrandText(BrandingUtils.BrandingConstants.IIS_CLIENT_APPLICATION_NAME),
            CommonConstants.EventSinkWebServiceUri);
          EventSinkProxy proxy = new EventSinkProxy(TracerFactory.GetTracer(OFFLINE_LOGS_TRACER_NAME), uri, leaveFiles, ignoreFileNames);

          // With neither slgFolder nor slgFiles enabled nothing is submitted and Main still
          // returns SUCCESS_CODE.
          if (cmdLineParser.IsOptionEnabled(OPT_SLG_FOLDER))
          {
            string slgFolder = cmdLineParser.GetOption(OPT_SLG_FOLDER).GetArgument(0);
            proxy.SubmitEvents(slgFolder, recursive);
          }
          else if (cmdLineParser.IsOptionEnabled(OPT_SLG_FILES))
          {
            CmdLineParser.Option option = cmdLineParser.GetOption(OPT_SLG_FILES);
            // Every argument of the option is copied, so slgFiles accepts any number of file
            // paths.
            string[] files = new string[option.ArgumentCount];
            for (int i = 0; i < option.ArgumentCount; ++i)
            {
              files[i] = option.GetArgument(i);
            }
            proxy.SubmitEvents(files);
          }
        }
        else if (cmdLineParser.GetEnabledCommand() == CMD_BROWSE_LOGS)
        {
          // Must run before either branch: both the new console (through WorldsCreated) and the
          // handoff read queryData_.
          InitQueryData_(cmdLineParser);
          // The first console logs in non-interactively and opens the query itself; its exit code
          // is dropped, so Main returns SUCCESS_CODE here.
          if (firstRun)
          {
            PerformInteractiveLogin_(false);
          }
          else
          {
            // A later instance only hands the query to the running console and exits.
            ConnectToExistingConsole_();
          }
        }
      }
      catch (Exception ex)
      {
        // Any exception escaping the dispatch is logged and mapped to FAILURE_CODE.
        tracer_.Error(ex);
        return Consts.FAILURE_CODE;
      }
      finally
      {
        // Runs on every exit path and stops the browse-logs polling loop, which would otherwise
        // keep the process alive.
        stopThreads_ = true;
        TracerFactory.Shutdown();
        // Keeps the mutex object reachable until Main ends, so it is not collected and released
        // while the console runs.
        GC.KeepAlive(mutex);
      }

      return Consts.SUCCESS_CODE;
    }

    /// <summary>
    /// The query file is written before the event is set, so the waiting console never reads a
    /// partial or older query.
    /// </summary>
    private static void ConnectToExistingConsole_()
    {
      SerializeQueryData_(queryData_);
      // Opens the running console's event, or creates it if none exists.
      EventWaitHandle handle = new EventWaitHandle(false, EventResetMode.AutoReset, CONSOLE_EVENT_NAME);
      handle.Set();
      if (processLocalHandles_)
      {
        // Under Mono the named event does not cross processes, so this empty file carries the
        // signal instead.
        File.WriteAllText(Path.GetTempPath() + BROWSE_LOGS_SIGNAL_FILE_NAME, string.Empty);
      }
    }

    /// <summary>
    /// Takes the console's lock file unless it names a live process: true when this process holds it.
    /// </summary>
    private static bool TakeConsoleLock_()
    {
      // A live process id in this file means another console holds the lock.
      string lockFile = Path.GetTempPath() + CONSOLE_LOCK_FILE_NAME;
      try
      {
        // Reading a missing file throws an IOException, non-numeric text a FormatException, and an
        // id with no running process an ArgumentException; each falls through to taking the lock.
        if (!Process.GetProcessById(int.Parse(File.ReadAllText(lockFile))).HasExited)
        {
          return false;
        }
      }
      catch (Exception e) when (e is IOException || e is FormatException || e is ArgumentException)
      {
        // No lock file, or its process is gone.
      }
      // Overwrites any stale id, e.g. a file still holding 4120 for an exited process now holds
      // this process's id.
      File.WriteAllText(lockFile, Process.GetCurrentProcess().Id.ToString());
      return true;
    }

    /// <summary>
    /// Runs on its own foreground thread started from ManagementConsole_WorldsCreated, turning each
    /// signal from a later instance into an opened query.
    /// </summary>
    private static void WaitForBrowseLogs_()
    {
      EventWaitHandle handle = new EventWaitHandle(false, EventResetMode.AutoReset, CONSOLE_EVENT_NAME);
      string signalFile = Path.GetTempPath() + BROWSE_LOGS_SIGNAL_FILE_NAME;
      // A signal no console took is dropped, as the event ends with the last process holding it.
      File.Delete(signalFile);
      while (!stopThreads_)
      {
        // The five-second timeout lets the loop notice stopThreads_; a false result means no
        // signal arrived in that period.
        bool wait = handle.WaitOne(5000, false);
        // Under Mono a signal file counts as the event being set; it is deleted first so the same
        // request is not handled twice.
        if (processLocalHandles_ && File.Exists(signalFile))
        {
          File.Delete(signalFile);
          wait = true;
        }
        if (wait)
        {
          // Reads the query file anew on every signal, so only the latest query written is opened.
          Caltavex.Common.Events.QueryData data = DeserializeQueryData_();
          invoker_.OpenEventQueryWithQueryData(data);
        }
      }
    }

    /// <summary>
    /// FileMode.Create overwrites any earlier query file.
    /// </summary>
    private static void SerializeQueryData_(Caltavex.Common.Events.QueryData data)
    {
      System.Xml.Serialization.XmlSerializer xsl = new System.Xml.Serialization.XmlSerializer(typeof(Caltavex.Common.Events.QueryData));
      using (FileStream fs = new FileStream(Path.GetTempPath() + BROWSE_LOGS_FILE_NAME, FileMode.Create))
      {
        xsl.Serialize(fs, data);
      }
    }

    /// <summary>
    /// FileMode.Open throws when the file is missing; this is called only after a signal, which
    /// follows a write.
    /// </summary>
    private static Caltavex.Common.Events.QueryData DeserializeQueryData_()
    {
      System.Xml.Serialization.XmlSerializer xsl = new System.Xml.Serialization.XmlSerializer(typeof(Caltavex.Common.Events.QueryData));
      using (FileStream fs = new FileStream(Path.GetTempPath() + BROWSE_LOGS_FILE_NAME, FileMode.Open))
      {
        return (Caltavex.Common.Events.QueryData)xsl.Deserialize(fs);
      }
    }

    /// <summary>
    /// Each QueryData.Fields name doubles as an option name; only the first argument of an enabled
    /// option is stored, and absent options leave the field unset.
    /// </summary>
    private static void InitQueryData_(CmdLineParser cmdLineParser)
    {
      queryData_ = new Caltavex.Common.Events.QueryData();
      foreach (Caltavex.Common.Events.QueryData.Fields field in Enum.GetValues(typeof(Caltavex.Common.Events.QueryData.Fields)))
      {
        if (cmdLineParser.IsOptionEnabled(field.ToString()))
        {
          queryData_[field] = cmdLineParser.GetOption(field.ToString()).GetArgument(0);
        }
      }
    }

    /// <summary>
    /// Only logs; the domain's own handling of the unhandled exception continues afterwards.
    /// </summary>
    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      // Just so we won't have to worry later about initialization order.
      tracer_.Error("CurrentDomain_UnhandledException");
      tracer_.Error((Exception)e.ExceptionObject);
    }

    /// <summary>
    /// Shows the wait form, may run the updater check, logs in, builds and runs the main form, and
    /// disconnects on every exit path; the result is the exit code Main returns.
    /// </summary>
    private static int PerformInteractiveLogin_(bool interactive)
    {
      // Wait form background is built from branded image bytes and reused for the second wait
      // form.
      waitFormBackground_ = Image.FromStream(new MemoryStream(BrandingUtils.GetImage("WAIT_FORM_BACKGROUND")));
      StartupWaitForm.IsEnabled = true;
      StartupWaitForm.ShowWaitForm(
        7,
        LocalizationUtils.GetString(resourceManager_, "WaitForm_PleaseWait"), 
        LocalizationUtils.GetString(resourceManager_, "WaitForm_ConnectingToServer"), 
        LocalizationUtils.NormalFont, 
        waitFormBackground_);

      Connection connection = ConsoleUtilizer.Connection;

      // The update check runs only when the updater executable is present next to the console's
      // folder.
      if (File.Exists(GetConsoleUpdaterExePath_()))
      {
        string cachedUri = GetCachedManifestUri_();
        // Called even when a cached URI exists, and it deletes the cookie file in which it finds
        // the URI.
        string cookieUri = GetManifestUriFromCookie_();
        // When the built-URL branch runs, both sources are null or empty, so manifestFileName is
        // "/Manifests.aspx" there.
        string manifestFileName = cachedUri ?? cookieUri;
        if (string.IsNullOrEmpty(manifestFileName))
        {
          manifestFileName = "/Manifests.aspx";
        }

        string url;
        if (!string.IsNullOrEmpty(cachedUri))
        {
          tracer_.Info("Using cachedUri as URL '{0}'", cachedUri);
          url = cachedUri;
        }
        else if (!string.IsNullOrEmpty(cookieUri))
        {
          tracer_.Info("Using coockieUri as URL '{0}'", cookieUri);
          url = cookieUri;
        }
        else
        {
          url = String.Format("{0}://{1}:{2}/{3}{4}", connection.Protocol, connection.Host, connection.Port,
            BrandingUtils.BrandText(BrandingUtils.BrandingConstants.IIS_CONSOLE_APPLICATION_NAME), manifestFileName);
          tracer_.Info("Building URL from scratch '{0}'", url);
        }

        // May start the updater and end the process before login.
        CheckForUpdates_(url);
      }
      else
      {
        tracer_.Warning("Updater path {0} does not contain the updater file", GetConsoleUpdaterExePath_());
      }

      StartupWaitForm.AdvanceProgress(1);

      try
      {
        // Container is set up before login and closed in the finally block.
        DIUtils.InitializeContainer();

        ConsoleUtilizer.LoginStatus loginStatus = ConsoleUtilizer.Login(interactive);
        // Failed gives FAILURE_CODE and Cancel gives SUCCESS_CODE; the finally block still
        // disconnects in both cases.
        if (loginStatus == ConsoleUtilizer.LoginStatus.Failed)
        {
          return Consts.FAILURE_CODE;
        }
        else if (loginStatus == ConsoleUtilizer.LoginStatus.Cancel)
        {
          return Consts.SUCCESS_CODE;
        }

        tracer_.Info("successful login");

        StartupWaitForm.ShowWaitForm(
          4,
          LocalizationUtils.GetString(resourceManager_, "WaitForm_PleaseWait"), 
          LocalizationUtils.GetString(resourceManager_, "WaitForm_Preparing"),
          LocalizationUtils.NormalFont,
          waitFormBackground_);

        CreateMainForm_();

        // Gives the wait form the main form as owner once it exists.
        StartupWaitForm.SetOwner(mainForm_);

        // WorldsCreated either opens the browseLogs query at once or starts the thread that waits
        // for queries from later instances.
        mainForm_.ManagementConsole.WorldsCreated += new EventHandler(ManagementConsole_WorldsCreated);
        ConsoleUtilizer.InitStatus initStatus = ConsoleUtilizer.InitConsole(mainForm_.ManagementConsole);
        if (initStatus != ConsoleUtilizer.InitStatus.Success)
        {
          return Consts.FAILURE_CODE;
        }

        // Registered only after initialization succeeds; exceptions raised earlier reach the catch
        // block below.
        Application.ThreadException += new ThreadExceptionEventHandler(ThreadExceptionEventHandler_);

        // Cleared before the message loop so only a handler during this run can request a restart.
        restart_ = false;

        // Blocks until the main form closes or a handler calls Application.Exit.
        Application.Run(mainForm_);

        if (restart_)
        {
          tracer_.Info("Restarting application");
          // A handler set restart_ before exiting, so a new instance is launched; the finally
          // block still runs afterwards.
          Application.Restart();
        }

        return Consts.SUCCESS_CODE;
      }
      catch (Exception ex)
      {
        // Startup failures are traced as fatal and shown with the exception message before
        // returning FAILURE_CODE.
        tracer_.Fatal(ex, "Management Console failed to start");

        string title = LocalizationUtils.GetString(resourceManager_, Strings.WIN_FORM_ERROR_TITLE);
        string msg = LocalizationUtils.GetString(resourceManager_, Strings.WIN_FORM_ERROR_START, Caltavex.Utils.Exceptions.ExceptionUtils.GetMessage(ex));
        SUIUM.ShowError(msg, title);

        return Consts.FAILURE_CODE;
      }
      finally
      {
        try
        {
          // Disconnect failures are only logged so they cannot replace the method's return value.
          ConsoleUtilizer.Disconnect();
          tracer_.Info("Logout successfully performed");
        }
        catch (Exception ex)
        {
          tracer_.Warning(ex, "Failed to perform logout");
        }

        // For garbage collector
        DIUtils.CloseContainer();
      }
    }

    /// <summary>
    /// With a browseLogs query this console was started to open it; otherwise it serves later
    /// instances' queries on a separate thread.
    /// </summary>
    private static void ManagementConsole_WorldsCreated(object sender, EventArgs e)
    {
      if (queryData_ != null)
      {
        invoker_.OpenEventQueryWithQueryData(queryData_);
      }
      else
      {
        // The thread is not marked as background, so it ends only when its loop sees stopThreads_.
        Thread t = new Thread(WaitForBrowseLogs_);
        t.Name = "Browse Logs Thread";
        t.Start();
      }
    }


    private static void RunUpdater_(string updaterPath)
    {
      tracer_.Info("_RunUpdater: Update found, attempting to run the updater");
      // if the path does not exist the console was probably installed with the legacy console installer
      //  in that case it does not have the updater and we want to simply skip any updates
      if (File.Exists(updaterPath))
      {
        // Environment.Exit ends the whole process with code 0 right after starting the updater, so
        // login is never reached.
        Process.Start(updaterPath);
        Environment.Exit(0);
      }
      else
        tracer_.Warning("_RunUpdater: Could not find the Console updater, but an update was found");

    }

    /// <summary>
    /// Returns null for a missing file, otherwise the whole text.
    /// </summary>
    private static string ReadFile_(string filePath)
    {
      if (!File.Exists(filePath))
        return null;

      using (StreamReader sr = new StreamReader(filePath))
      {
        return sr.ReadToEnd();
      }
    }

    private static string GetManifestUriFromCookie_()
    {
      string cookiesDir = Environment.GetFolderPath(Environment.SpecialFolder.Cookies);
      if (!Directory.Exists(cookiesDir))
      {
        return null;
      }
      DirectoryInfo dir = new DirectoryInfo(cookiesDir);

      FileInfo[] cookieFiles = dir.GetFiles(COOKIE_FILES_PATTERN);
      foreach (FileInfo fi in cookieFiles)
      {
        string cookieContent = ReadFile_(fi.FullName);
        // Records are split on '*', and each record's leading newlines are trimmed before it is
        // split into lines.
        string[] splittedByAsterisk = cookieContent.Split('*');
        foreach (string currArr in splittedByAsterisk)
        {
          string trimmuh = currArr.TrimStart('\n');
          string[] splittedByNewLine = trimmuh.Split('\n');
          if (splittedByNewLine.Length >= 2 && MANIFEST_URI_COOKIE_NAME == splittedByNewLine[0])
          {
            // The first matching cookie file is deleted, so a later start no longer finds this URI
            // there.
            if (File.Exists(fi.FullName))
              File.Delete(fi.FullName);
            tracer_.Info("_GetManifestUriFromCookie returned " + splittedByNewLine[1]);
            return splittedByNewLine[1];
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Returns the whole text of the manifest URI file one level above the executable, or null when
    /// the file is missing.
    /// </summary>
    private static string GetCachedManifestUri_()
    {
      string exeDirWindowsForm;
      exeDirWindowsForm = Caltavex.Utils.FileUtils.ExtractDirectoryPathFromFileUri(Assembly.GetExecutingAssembly().CodeBase);
      exeDirWindowsForm = Path.Combine(exeDirWindowsForm, MANIFESTS_URI_FILENAME);
      tracer_.Info("_GetCachedManifestUri search for file " + exeDirWindowsForm);
      if (File.Exists(exeDirWindowsForm))
      {
        string uri = ReadFile_(exeDirWindowsForm);
        tracer_.Info("_GetCachedManifestUri returned " + uri);
        return uri;
      }

      return null;
    }

    /// <summary>
    /// Cuts the executable's directory at its last separator to get its parent; for
    /// "C:\App\Console" this gives "C:\App\ManagementConsoleUpdater.exe".
    /// </summary>
    private static string GetConsoleUpdaterExePath_()
    {
      string exeDirWindowsForm;
      string updaterExePath;
      exeDirWindowsForm = Caltavex.Utils.FileUtils.ExtractDirectoryPathFromFileUri(Assembly.GetExecutingAssembly().CodeBase);
      exeDirWindowsForm = exeDirWindowsForm.Substring(0, exeDirWindowsForm.LastIndexOf(Path.DirectorySeparatorChar));
      updaterExePath = exeDirWindowsForm + UPDATER_EXE_NAME;
      return updaterExePath;
    }

    /// <summary>
    /// Loads the XML at url, takes the manifestId attribute of its first node with braces trimmed,
    /// and runs the updater when no local file name contains that id; any error is logged and
    /// startup goes on.
    /// </summary>
    private static void CheckForUpdates_(string url)
    {
      try
      {
        tracer_.Info("_CheckForUpdates: Checking for updates with url - " + url);
        string updaterExePath = GetConsoleUpdaterExePath_();
        if (!File.Exists(updaterExePath))
        {
          tracer_.Info("_CheckForUpdates: Skipped the update check because no updater exe was found");
          return;
        }
        System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
        // DTDs in the downloaded manifest are ignored rather than processed.
        settings.DtdProcessing = System.Xml.DtdProcessing.Ignore;
        using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(url, settings))
        {
          document.Load(reader);
        }
        string remGuid = document.FirstChild.Attributes["manifestId"].Value;
        // Trimming braces lets a "{ABC-1}" id match a file name such as "abc-1.xml" once both
        // sides are upper-cased below.
        remGuid = remGuid.Trim('{').Trim('}');

        tracer_.Info("_CheckForUpdates: remGuid = {0}", remGuid);

        string exeDirWindowsForm = Caltavex.Utils.FileUtils.ExtractDirectoryPathFromFileUri(Assembly.GetExecutingAssembly().CodeBase);
        // A missing folder makes GetFiles throw, which the catch below logs, so no update is
        // started.
        string localPath = exeDirWindowsForm + @"\..\" + UPDATER_PROTECTOR_FOLDER;
        DirectoryInfo appDir = new DirectoryInfo(localPath);
        List<string> files = new List<string>();
        foreach (FileInfo appDirFile in appDir.GetFiles())
        {
          files.Add(appDirFile.Name);
        }

        // An empty folder leaves shouldUpdate true, so the updater runs.
        bool shouldUpdate = true;
        foreach (string file in files)
        {
          if (file.ToUpper().IndexOf(remGuid.ToUpper()) != -1)
          {
            tracer_.Info("_CheckForUpdates: Found the manifest " + file + " not updating");
            shouldUpdate = false;
            break;
          }
        }

        tracer_.Info("_CheckForUpdates: shouldUpdate = {0}", shouldUpdate);
        if (shouldUpdate)
        {
          RunUpdater_(updaterExePath);
        }
      }
      catch (Exception ex)
      {
        tracer_.Error(ex, "_CheckForUpdates: could not find the update manifest in the url {" + url + "}\r\n" + ex.ToString());
      }
    }

    /// <summary>
    /// Also the configuration-change handler, so resourceManager_ is reopened whenever the default
    /// configuration changes.
    /// </summary>
    private static void CreateResourceManager_()
    {
      resourceManager_ = LocalizationUtils.OpenResource(Consts.RESOURCE_NAME);
    }

    /// <summary>
    /// Logs the UI-thread exception, shows a localized message, and exits the message loop with
    /// restart_ set so PerformInteractiveLogin_ restarts the application.
    /// </summary>
    private static void ThreadExceptionEventHandler_(Object sender, ThreadExceptionEventArgs e)
    {
      Exception ex = e.Exception;
      
      tracer_.Fatal(ex, "Application execution error");

      // For some reason when we receive S_OperationAbortedException the InnerException is the real exception.
      Caltavex.Utils.Exceptions.SOperationAbortedException sex = ex.InnerException as Caltavex.Utils.Exceptions.SOperationAbortedException;
      if (sex != null)
      {
        // The inner exception is used when it carries ERR_REMOTING, or when it carries ERR_REFLECT
        // inside an outer exception that is not itself an SOperationAbortedException.
        if ((!(ex is Caltavex.Utils.Exceptions.SOperationAbortedException) &&
          sex.Error == Caltavex.Utils.Exceptions.Errors.ERR_REFLECT) ||
          sex.Error == Caltavex.Utils.Exceptions.Errors.ERR_REMOTING)
          ex = ex.InnerException;
      }

      string title = LocalizationUtils.GetString(resourceManager_, Strings.WIN_FORM_ERROR_TITLE);

      sex = ex as Caltavex.Utils.Exceptions.SOperationAbortedException;
      string text;
      if (sex != null)
      {
        // Remoting errors get a fixed message; others show the exception's own message.
        if (sex.Error != Caltavex.Utils.Exceptions.Errors.ERR_REMOTING)
          text = LocalizationUtils.GetString(resourceManager_, Strings.WIN_FORM_ERROR_TEXT, sex.GetMessage(true));
        else
          text = LocalizationUtils.GetString(resourceManager_, Strings.WIN_FORM_ERROR_REMOTING);
      }
      else
      {
        // Other exceptions are classified through FromException, so a remoting failure still gets
        // the remoting message.
        sex = Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(
          ex, Caltavex.Utils.Exceptions.Errors.ERR_UNKNOWN);
        if (sex.Error != Caltavex.Utils.Exceptions.Errors.ERR_REMOTING)
          text = LocalizationUtils.GetString(resourceManager_, Strings.WIN_FORM_ERROR_TEXT, ex.Message);
        else
          text = LocalizationUtils.GetString(resourceManager_, Strings.WIN_FORM_ERROR_REMOTING);
      }

      SUIUM.ShowError(text, title);

      // Every exception reaching this handler ends in a restart.
      restart_ = true;
      Application.Exit();
    }

    private static void CreateMainForm_()
    {
      string title = LocalizationUtils.GetString(resourceManager_, Strings.MAIN_FORM_TITLE);

      mainForm_ = new MainForm(
        LocalizationUtils.NormalFont, 
        title, 
        ConsoleUtilizer.RoleName);

      // A Restart request from the main form goes through the same restart_ flag as an unhandled
      // UI exception.
      mainForm_.Restart += new EventHandler(RestartHandler_);
    }

    private static void RestartHandler_(Object sender, EventArgs e)
    {
      restart_ = true;
      Application.Exit();
    }

    /// <summary>
    /// Zero in this value suppresses shortcut recreation; any other value or its absence triggers
    /// it.
    /// </summary>
    private const string REG_VALUE_REFRESH_ICONS = "RefreshIcons";
    private const string CONSOLE_EXECUTABLE_NAME = "ManagementConsole.exe";
    private const string CONSOLE_ICON_NAME = "ManagementConsole.ico";
    private const string CONSOLE_SHORTCUT_NAME = "Management Console.lnk";
    private const string CONSOLE_LEGACY_SHORTCUT_NAME = "Management Console.url";

    /// <summary>
    /// Recreates the desktop and program shortcuts when the per-user key under
    /// Software\company\product is missing, or its RefreshIcons value is missing or non-zero, then
    /// stores 0 so later starts skip it.
    /// </summary>
    private static void RefreshDesktopIcons_()
    {
      try
      {

        string regKeyPath = String.Format(@"Software\{0}\{1}", BrandingUtils.GetText("COMPANY_NAME"), BrandingUtils.GetText("PRODUCT_NAME"));
        bool shouldRefreshIcons = false;


        RegistryKey regKey = Registry.CurrentUser.OpenSubKey(regKeyPath, true);
        if (regKey == null)
        {
          regKey = Registry.CurrentUser.CreateSubKey(regKeyPath);
          shouldRefreshIcons = true;
        }
        else
        {
          Object regIconsResetFlagValue = regKey.GetValue(REG_VALUE_REFRESH_ICONS);
          if (regIconsResetFlagValue != null)
          {
            shouldRefreshIcons = (Convert.ToInt32(regIconsResetFlagValue) == 0 ? false : true);
          }
          else
          {
            shouldRefreshIcons = true;
          }
        }

        if (shouldRefreshIcons)
        {
          try
          {
            string iconFullPath, appBaseDir;

            appBaseDir = AppDomain.CurrentDomain.BaseDirectory;
            // The shortcut's icon path is the console executable in the application base
            // directory.
            iconFullPath = Path.Combine(appBaseDir, CONSOLE_EXECUTABLE_NAME);
            string productName = BrandingUtils.GetText("PRODUCT_NAME");

            Caltavex.Utils.LinkUtils.RecreateDesktopShortcut(CONSOLE_LEGACY_SHORTCUT_NAME, CONSOLE_SHORTCUT_NAME, iconFullPath, null);
            Caltavex.Utils.LinkUtils.RecreateProgramFilesShortcut(CONSOLE_LEGACY_SHORTCUT_NAME, CONSOLE_SHORTCUT_NAME, productName, iconFullPath, null);


            Caltavex.Utils.WinOS.WinEnvUtils.RefreshDesktopIcons();
          }
          catch (Exception error)
          {
            tracer_.Error(error, "Error occurred while recreating shortcut.");
          }
          tracer_.Info("Link created for the console");
        }

        // Written after the attempt even when shortcut creation failed, so the next start does not
        // retry.
        regKey.SetValue(REG_VALUE_REFRESH_ICONS, 0, RegistryValueKind.DWord);
      }
      catch (Exception error)
      {
        // Any registry failure is only logged, so startup continues without the refresh.
        tracer_.Error(error, "Error occurred while refreshing program i.");
      }
    }
  }
}
