/*
 * Launches a desktop updater that finds a management server's update manifest, downloads and
 * activates any newer console binaries, and then starts the installed console executable. Main
 * sets up tracing, configuration and localization, takes a named mutex so only one updater runs,
 * and calls AreUpdatesAvailable_. That method tries a cached manifest URI, then browser cookie
 * files, then a configured default, and finally a connection dialog. The URI that works is cached
 * in a text file, and later runs reuse it both as the manifest location and for its lang culture.
 * When manifests are found, the AppStart form is shown and its Load handler starts the download,
 * whose events drive progress, activation and relaunch; otherwise the existing console is started
 * directly. Nearly every ending path leaves the process through Environment.Exit.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

using Microsoft.ApplicationBlocks.Updater;

using Caltavex.Protector.Admin.App.ManagementConsoleInit;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Login;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;

namespace Caltavex.Protector.Admin.App.ManagementConsole {
    /// <summary>
    /// Form shown only while updates download. Most of its state is static because Main fills it
    /// before the form exists, and the updater events reach back into it.
    /// </summary>
    public class AppStart : Form {
        private static readonly string APP_BASE = AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar;
        /// <summary>
        /// The tracer, the read-only configuration and the update check all read this one file,
        /// which sits next to the executable.
        /// </summary>
        private static readonly string CONFIG_FILE = APP_BASE + "updaterconfig.xml";
        /// <summary>
        /// Holds the last working manifest URI as plain text. CacheManifestUri_ writes it, and it
        /// is read both for update checks and to choose the startup culture.
        /// </summary>
        private static readonly string MANIFESTS_URI_FILE_NAME = APP_BASE + "manifestsuri.txt";
        /// <summary>
        /// Only .txt files in the user's Cookies folder are scanned for the manifest URI entry.
        /// </summary>
        private const string COOKIE_FILES_PATTERN = "*.txt";
        /// <summary>
        /// Name of the system-wide mutex Main uses to refuse a second concurrent updater.
        /// </summary>
        private const string MUTEX_NAME = "ConsoleUpdaterMutex";
        private const string CONSOLE_DIRECTORY_NAME = "ManagementConsole";
        private const string CONSOLE_EXECUTABLE_NAME = "ManagementConsole.exe";
        private const string CONSOLE_ICON_NAME = "ManagementConsole.ico";
        private const string CONSOLE_SHORTCUT_NAME = "Management Console.lnk";
        private static IConfiguration config_;
        private static Tracer tracer_;
        private static ResourceManager resourceManager_;
        private static AppStartConfiguration appStartConfig_;
        private static ApplicationUpdaterManager updaterManager_;
        /// <summary>
        /// Result of the last successful CheckForUpdates_. It starts empty, so AreUpdatesAvailable_
        /// reports no updates when no check succeeded.
        /// </summary>
        private static Manifest[] manifests_ = new Manifest[0];
        /// <summary>
        /// Counts DownloadCompleted events; activation begins when the count equals
        /// manifests_.Length.
        /// </summary>
        private int completedManifests_ = 0;
        /// <summary>
        /// Lets CheckForUpdates_ retry a WebException once per URI. It is reset after every final
        /// success or failure.
        /// </summary>
        private static bool alreadyRetriedCheckUpdate_ = false;
        /// <summary>
        /// The updater's own command line, rebuilt as one string and passed unchanged to whatever
        /// process StartAppProcess_ launches.
        /// </summary>
        private static string args_;
        private ProgressBar downloadProgressBar_;
        private Label statusLbl_;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Requires Main to have set updaterManager_ and resourceManager_ first, because the title
        /// is read through the static resource manager and the handlers attach to the static
        /// updater. The progress and error handlers marshal to the UI thread themselves.
        /// </summary>
        public AppStart() {
            InitializeComponent();
            Text = LocalizationUtils.GetString(resourceManager_, ResourceKeys.TITLE);
            Icon = new Icon(new MemoryStream(BrandingUtils.GetImage("MANAGEMENT_CONSOLE_ICON")));

            updaterManager_.DownloadError += new DownloadErrorEventHandler(updaterManager_DownloadError);
            updaterManager_.DownloadCompleted += new DownloadCompletedEventHandler(updaterManger_DownloadCompleted_);
            updaterManager_.DownloadProgress += new DownloadProgressEventHandler(updaterManger_DownloadProgress_);
            updaterManager_.ActivationError += new ActivationErrorEventHandler(updaterManager_ActivationError_);
        }

        [STAThread]
        public static void Main(string[] argv) {
            System.Windows.Forms.Application.EnableVisualStyles();
            ControlUtils.SetXceedLicenseKeys();
            try {
                TracerFactory.Configure(CONFIG_FILE);
                tracer_ = TracerFactory.GetTracer(typeof(AppStart));
                config_ = new ReadOnlyXmlFileBasedConfiguration(CONFIG_FILE, string.Empty);
                ObtainConfiguration_();
                tracer_.Info("Starting...");
                args_ = ExecUtils.GetArgsCmdLineString(argv);
                tracer_.Info("Command line args: {0}", args_);
                UpdateLocalizationCulture_();
                ConsoleInitUtils.ConfigureLocalizationUtils(tracer_, config_);
                resourceManager_ = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().
                                                                      Name + ".Strings");
                ConsoleInitUtils.ConfigureBrandingUtils(tracer_, config_);
                ConsoleInitUtils.SetAppFonts(resourceManager_, tracer_);

                WaitScreen waitScreen = new WaitScreen(resourceManager_, LocalizationUtils.NormalFont);
                waitScreen.Show();
                // Pumps pending messages once so the wait screen paints before the blocking checks
                // that follow.
                System.Windows.Forms.Application.DoEvents();

                bool createdNew;
                // Requests initial ownership. If another process already created the mutex,
                // createdNew is false, and this run only shows a warning and returns.
                Mutex m = new Mutex(true, MUTEX_NAME, out createdNew);
                if (!createdNew) {
                    tracer_.Info("Another instance is running");
                    MessageBoxUtils.ShowWarning(
                        LocalizationUtils.GetString(resourceManager_, ResourceKeys.ANOTHER_INSTANCE_IS_RUNNING),
                        LocalizationUtils.GetString(resourceManager_, ResourceKeys.TITLE));
                    return;
                }

                ConsoleInitUtils.SetCertificateApprovalPolicy(tracer_, config_);

                // Must run before AreUpdatesAvailable_, which calls CheckForUpdates_ on this
                // manager.
                updaterManager_ = ApplicationUpdaterManager.GetUpdater(appStartConfig_.ApplicationID);

                bool updatesAvailable = false;
                string currentManifestUri = null;
                try {
                    updatesAvailable = AreUpdatesAvailable_(out currentManifestUri);
                } catch (Exception e) {
                    string caption = LocalizationUtils.GetString(resourceManager_, ResourceKeys.ERROR_TITLE);
                    string errorText;
                    if (!IsPreviouslyInstalled_()) {
                        tracer_.Fatal(e, "Console update check failed. No version exists locally");
                        errorText = LocalizationUtils.GetString(resourceManager_, ResourceKeys.ERROR_DOWNLOAD_FIRST_TEXT,
                                                                ExceptionUtils.GetMessage(e));
                        MessageBoxUtils.ShowError(errorText, caption);
                        Environment.Exit(1);
                    }
                    tracer_.Error(e, "Console update check failed.");
                    errorText = LocalizationUtils.GetString(resourceManager_, ResourceKeys.ERROR_CHECK_UPDATE_TEXT,
                                                            ExceptionUtils.GetMessage(e));
                    MessageBoxUtils.ShowError(errorText, caption);
                }
                // Runs again because AreUpdatesAvailable_ may have just written a new cached
                // manifest URI with a different lang value.
                UpdateLocalizationCulture_();

                Connection connection = null;
                try {
                    // The server's own culture overrides the URI's lang. After it is applied, the
                    // cache is rewritten with that culture so the next start uses it from its
                    // first message. Any failure here, including a null URI, is only logged.
                    connection = GetConnectionFromURI_(currentManifestUri);
                    IManagementServer managementServer = ConsoleInitUtils.GetManagementServer(
                            tracer_,
                            (string)config_["managementServerUri"],
                            connection,
                            out _,
                            config_);
                    string cultureName = managementServer.CultureName;
                    tracer_.Info("Server's culture is {0}", cultureName);
                    connection.SetCustomAttribute("cultureName", cultureName);
                    UpdateLocalizationCulture_(cultureName);
                    CacheManifestUri_(currentManifestUri, overwriteLang: true);
                } catch (Exception e) {
                    tracer_.Error(e, "Failed to obtain server's localization culture");
                }

                if (connection != null) {
                    try {
                        // Writes the connection into the configured console folder, merged with
                        // any existing file there. A failure is logged and startup continues.
                        WriteConsoleConnectionFile_(connection, Path.Combine(APP_BASE, appStartConfig_.FolderName));
                    } catch (Exception e) {
                        tracer_.Error(e, "Failed to cache manifest URI");
                    }
                }

                waitScreen.Close();

                if (updatesAvailable) {
                    // Blocks until the form's download handlers end the process or the form is
                    // closed.
                    System.Windows.Forms.Application.Run(new AppStart());
                } else {
                    tracer_.Info("Path = " + appStartConfig_.ExecutablePath);
                    StartAppProcess_(appStartConfig_.ExecutablePath);
                }
                // Keeps the mutex object reachable until this point, so the lock stays held for
                // the whole run.
                GC.KeepAlive(m);
            } catch (Exception e) {
                tracer_.Error(e, "Failed to execute console updater");
                string caption = LocalizationUtils.GetString(resourceManager_, ResourceKeys.ERROR_TITLE);
                string errorText = LocalizationUtils.GetString(resourceManager_, ResourceKeys.ERROR_START_APP_TEXT,
                                                               ExceptionUtils.GetMessage(e));
                MessageBoxUtils.ShowError(errorText, caption);
                Environment.Exit(1);
            } finally {
                TracerFactory.Shutdown();
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The constructor overwrites the title and icon set here with localized
        /// and branded values, and DownloadAndDeployManagementConsole_ replaces the status label
        /// text.
        /// </summary>
        private void InitializeComponent() {
            ResourceManager resources = new ResourceManager(typeof(AppStart));
            downloadProgressBar_ = new ProgressBar();
            statusLbl_ = new Label();
            SuspendLayout();
            // 
            // downloadProgressBar_
            // 
            downloadProgressBar_.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            downloadProgressBar_.Location = new Point(22, 52);
            downloadProgressBar_.Name = "_downloadProgressBar";
            downloadProgressBar_.Size = new Size(370, 26);
            downloadProgressBar_.TabIndex = 0;
            // 
            // statusLbl_
            // 
            statusLbl_.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            statusLbl_.Location = new Point(22, 17);
            statusLbl_.Name = "_statusLbl";
            statusLbl_.Size = new Size(370, 26);
            statusLbl_.TabIndex = 1;
            statusLbl_.Text = "Searching for updates...";
            // 
            // AppStart
            // 
            AutoScaleBaseSize = new Size(7, 14);
            ClientSize = new Size(408, 101);
            Controls.Add(statusLbl_);
            Controls.Add(downloadProgressBar_);
            Font = new Font("Verdana", 8.25f, FontStyle.Bold);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "AppStart";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Management Console Updater";
            Load += new EventHandler(AppStart_Load);
            ResumeLayout(false);
        }

        /// <summary>
        /// Names of configuration entries. DefaultManifestUriString matches the key that
        /// AreUpdatesAvailable_ reads.
        /// </summary>
        public abstract class ConfigItems {
            public const string DefaultManifestUriString = "defaultManifestUri";

            protected ConfigItems() {}
        }

        /// <summary>
        /// Keys into the localized Strings resource that Main opens.
        /// </summary>
        public abstract class ResourceKeys {
            public const string TITLE = "TITLE";
            public const string ERROR_TITLE = "ERROR_TITLE";
            public const string ERROR_CHECK_UPDATE_TEXT = "ERROR_CHECK_UPDATE_TEXT";
            public const string ERROR_DOWNLOAD_TEXT = "ERROR_DOWNLOAD_TEXT";
            public const string ERROR_DOWNLOAD_FIRST_TEXT = "ERROR_DOWNLOAD_FIRST_TEXT";
            public const string DOWNLOAD_FORM_STATUS_LABEL_DOWNLOAD_TEXT = "DOWNLOAD_FORM_STATUS_LABEL_DOWNLOAD_TEXT";
            public const string DOWNLOAD_FORM_STATUS_LABEL_DEPLOY_TEXT = "DOWNLOAD_FORM_STATUS_LABEL_DEPLOY_TEXT";
            public const string ERROR_START_APP_TITLE = "ERROR_START_APP_TITLE";
            public const string ERROR_START_APP_TEXT = "ERROR_START_APP_TEXT";
            public const string ANOTHER_INSTANCE_IS_RUNNING = "ANOTHER_INSTANCE_IS_RUNNING";

            protected ResourceKeys() {}
        }

        /// <summary>
        /// Reads the appStart section of the application configuration and requires tracer_ to
        /// exist already. A missing section is only logged, which leaves appStartConfig_ null for
        /// the later steps that read it.
        /// </summary>
        private static void ObtainConfiguration_() {
            appStartConfig_ = (AppStartConfiguration)ConfigurationManager.GetSection("appStart");
            try {
                if (appStartConfig_ == null) {
                    tracer_.Info("_appStartConfig is null");
                } else {
                    tracer_.Info("Path = " + appStartConfig_.ExecutablePath);
                    tracer_.Info("Folder = " + appStartConfig_.FolderName);
                }
            } catch (Exception exception) {
                tracer_.Error(exception, "Error");
            }
        }

        /// <summary>
        /// Returns the whole text of the cached file, or null when no file exists yet.
        /// </summary>
        private static string GetCachedManifestUri_() {
            if (File.Exists(MANIFESTS_URI_FILE_NAME)) {
                return File.ReadAllText(MANIFESTS_URI_FILE_NAME);
            }
            return null;
        }

        /// <summary>
        /// Splits each cookie file on '*' into entries whose first line is a name and whose second
        /// line is a value. The first file holding a ManagementServerManifestUri entry is deleted
        /// before its value is returned. Repeated calls therefore yield successive matching files
        /// and finally null.
        /// </summary>
        private static string GetManifestUriFromCookie_() {
            string cookiesFolderName = Environment.GetFolderPath(Environment.SpecialFolder.Cookies);
            if (!Directory.Exists(cookiesFolderName)) {
                return null;
            }
            DirectoryInfo cookiesFolder = new DirectoryInfo(cookiesFolderName);

            foreach (FileInfo cookieFile in cookiesFolder.GetFiles(COOKIE_FILES_PATTERN)) {
                string[] cookieEntries = File.ReadAllText(cookieFile.FullName).Split('*');
                foreach (string entry in cookieEntries) {
                    string[] nameValue = entry.TrimStart('\n').Split('\n');
                    if (nameValue.Length >= 2) {
                        string name = nameValue[0];
                        if (name == "ManagementServerManifestUri") {
                            FileUtils.Delete(cookieFile.FullName);
                            string uri = nameValue[1];
                            return uri;
                        }
                    }
                }
            }
            return null;
        }

        private static Connection GetConnectionFromURI_(string uri) {
            if (uri == null) {
                return null;
            }
            Connection res = null;
            try {
                Uri parsedUri = new Uri(uri);
                res = new Connection();
                res.Protocol = parsedUri.Scheme;
                res.Host = parsedUri.Host;
                res.Port = parsedUri.Port;
                res.AppName = parsedUri.Segments[1].TrimEnd('/');
                res.SetCustomAttribute("cultureName", ExtractCultureNameFromManifestURI_(uri));
            } catch (Exception e) {
                tracer_.Error(e, "Failed to extract connection info from URI '{0}'", uri);
            }
            return res;
        }

        /// <summary>
        /// Falls back to en-US. The query must start with ?lang= because Uri.Query includes its
        /// leading '?'. Exactly as many characters are taken as en-US has, which is five, so
        /// ?lang=de-DE&amp;x=1 gives de-DE. A shorter value makes Substring throw; that is logged
        /// and the result stays en-US.
        /// </summary>
        private static string ExtractCultureNameFromManifestURI_(string manifestUri) {
            string res = "en-US";
            if (manifestUri != null) {
                string logLineOnError = string.Format("Failed to extract culture info from manifest URI '{0}'",
                                                      manifestUri);
                try {
                    Uri parsedUri = new Uri(manifestUri);
                    string query = parsedUri.Query;
                    int langIndex = query.IndexOf("?lang=");
                    if (langIndex < 0) {
                        tracer_.Error(logLineOnError);
                    } else {
                        res = query.Substring(langIndex + "?lang=".Length, res.Length);
                    }
                } catch (Exception ex) {
                    tracer_.Error(ex, logLineOnError);
                }
            }
            return res;
        }

        /// <summary>
        /// Updater event handlers. Progress and errors go to methods that re-enter the form's
        /// thread themselves.
        /// </summary>
        private void updaterManger_DownloadCompleted_(object sender, ManifestEventArgs e) {
            ManifestCompleted_();
        }

        private void updaterManger_DownloadProgress_(object sender, DownloadProgressEventArgs args) {
            UpdateProgress_(args.FilesTransferred, args.FilesTotal);
        }

        private void updaterManager_DownloadError(object sender, ManifestErrorEventArgs args) {
            tracer_.Error(args.Exception, "Error occurred during download");
            HandleDownloadError_(args.Exception);
        }

        private void updaterManager_ActivationError_(object sender, ManifestErrorEventArgs args) {
            tracer_.Error(args.Exception, "Error occurred during activation");
            HandleDownloadError_(args.Exception);
        }

        /// <summary>
        /// The download starts only once the form has loaded, so the status label and progress bar
        /// already exist.
        /// </summary>
        private void AppStart_Load(object sender, EventArgs e) {
            DownloadAndDeployManagementConsole_();
        }

        /// <summary>
        /// Tries sources in this order: the cached URI file, then each cookie entry until one
        /// succeeds, then the branded default from configuration, then a connection dialog. The
        /// dialog rebuilds the URI from the user's host and port and repeats until a check
        /// succeeds; cancelling it exits the process with code 0. The URI that worked is cached
        /// with its lang left as is. The result reflects manifests_, so a server that answers but
        /// has nothing new gives false.
        /// </summary>
        private static bool AreUpdatesAvailable_(out string manifestUri) {
            string argManifestUri = (string)config_["defaultManifestUri"];
            argManifestUri = BrandingUtils.BrandText(argManifestUri);

            string cachedManifestUri = GetCachedManifestUri_();
            // First, check if we have cached manifest uri to look for updates
            manifestUri = cachedManifestUri;
            // If we didn't find updates, try identifying the server from browser cookie
            if (
                    manifestUri == null ||
                        !CheckForUpdates_(manifestUri)
                ) {
                do {
                    // If we didn't find updates using connection file, look for it in browser cookie
                    manifestUri = GetManifestUriFromCookie_();
                } while (manifestUri != null && !CheckForUpdates_(manifestUri)); // loop over all eligible cookie files
                // If we didn't find updates using connection file or browser cookie, check default manifest uri
                if (
                        manifestUri == null &&
                            CheckForUpdates_(argManifestUri)
                    ) {
                    manifestUri = argManifestUri;
                }
                // If we *still* didn't find updates, ask the user for connection details
                if (manifestUri == null) {
                    // The dialog starts from the host and port of the cached URI, or of the
                    // default if nothing is cached. A failed attempt keeps the user's entries as
                    // the next default. UriBuilder carries the path and query, including lang,
                    // over unchanged.
                    Uri connectionDetailsDefaultUri = new Uri(cachedManifestUri ?? argManifestUri);
                    while (true) {
                        ConnectionForm connectionForm = new ConnectionForm();
                        connectionForm.Font = LocalizationUtils.NormalFont;
                        connectionForm.Localize();
                        connectionForm.Host = connectionDetailsDefaultUri.Host;
                        connectionForm.Port = connectionDetailsDefaultUri.Port;
                        connectionForm.ShowInTaskbar = true;
                        if (connectionForm.ShowDialog(null) == DialogResult.OK) {
                            UriBuilder builder = new UriBuilder(connectionDetailsDefaultUri);
                            builder.Host = connectionForm.Host;
                            builder.Port = connectionForm.Port;
                            if (!CheckForUpdates_(builder.Uri.ToString())) {
                                connectionDetailsDefaultUri = builder.Uri;
                            } else {
                                manifestUri = builder.Uri.ToString();
                                break;
                            }
                        } else {
                            tracer_.Info("User canceled console update. Aborting.");
                            Environment.Exit(0);
                        }
                    }
                }
            }
            // We've found updates, write the manifest URI file
            CacheManifestUri_(manifestUri, overwriteLang: false);
            return manifests_.Length > 0;
        }

        /// <summary>
        /// With overwriteLang set, the URI's lang is first replaced by the current localization
        /// culture. Write failures are only logged, so caching never stops startup.
        /// </summary>
        private static void CacheManifestUri_(string manifestUri, bool overwriteLang) {
            try {
                if (overwriteLang) {
                    manifestUri = ConsoleInitUtils.SetUriLangAttribute(
                        manifestUri, LocalizationUtils.CultureInfo.Name);
                }                
                File.WriteAllText(MANIFESTS_URI_FILE_NAME, manifestUri);
            } catch (Exception e) {
                tracer_.Warning(e, "Failed to write manifests URI file '{0}'", MANIFESTS_URI_FILE_NAME);
            }
        }

        /// <summary>
        /// A success stores the returned manifests in manifests_ for the download step. A
        /// WebException gets exactly one recursive retry, guarded by alreadyRetriedCheckUpdate_: a
        /// timeout followed by a success returns true, while two timeouts return false. Any other
        /// exception fails at once.
        /// </summary>
        private static bool CheckForUpdates_(string manifestUri) {
            try {
                manifests_ = updaterManager_.CheckForUpdates(new Uri(manifestUri));
                tracer_.Info("Successfully downloaded manifest from URI '{0}", manifestUri);
                alreadyRetriedCheckUpdate_ = false;
                return true;
            } catch (Exception e) {
                tracer_.Warning(e, "Failed to check for console updates using uri '{0}'", manifestUri);
                if (!alreadyRetriedCheckUpdate_ && e is System.Net.WebException) {
                    tracer_.Info("Retry check for update");
                    alreadyRetriedCheckUpdate_ = true;
                    return CheckForUpdates_(manifestUri);
                } else {
                    alreadyRetriedCheckUpdate_ = false;
                    return false;
                }
            }
        }

        /// <summary>
        /// Points each manifest at the folder of the configured console executable and marks it to
        /// be applied before the download begins. Shortcut creation runs as soon as BeginDownload
        /// returns, without waiting for completion events. Failures go to the same handler as
        /// updater errors.
        /// </summary>
        private void DownloadAndDeployManagementConsole_() {
            try {
                statusLbl_.Text = LocalizationUtils.GetString(resourceManager_, ResourceKeys.DOWNLOAD_FORM_STATUS_LABEL_DOWNLOAD_TEXT);
                foreach (Manifest manifest in manifests_) {
                    manifest.Application.Location = System.IO.Path.GetDirectoryName(appStartConfig_.ExecutablePath);
                    manifest.Apply = true;
                }
                updaterManager_.BeginDownload(manifests_);
                CreateLinkToNewConsole_();
            } catch (Exception e) {
                tracer_.Error(e, "Failed to download management console binaries");
                HandleDownloadError_(e);
            }
        }

        /// <summary>
        /// Recreates the desktop and program-menu shortcuts to the console in the updater's own
        /// ManagementConsole subfolder. The branded product name names the program group, and
        /// errors are only logged.
        /// </summary>
        private static void CreateLinkToNewConsole_() {
            try {
                string actualFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                                   CONSOLE_DIRECTORY_NAME);
                string exePath = Path.Combine(actualFolder, CONSOLE_EXECUTABLE_NAME);
                string iconPath = Path.Combine(actualFolder, CONSOLE_ICON_NAME);

                string productName = BrandingUtils.GetText("PRODUCT_NAME");

                LinkUtils.RecreateDesktopShortcut(CONSOLE_SHORTCUT_NAME, CONSOLE_SHORTCUT_NAME, exePath, iconPath);
                LinkUtils.RecreateProgramFilesShortcut(CONSOLE_SHORTCUT_NAME, CONSOLE_SHORTCUT_NAME, productName, exePath, iconPath);
                WinEnvUtils.RefreshDesktopIcons();
            }
                // Just an extra, do not fail on exception
            catch (Exception ex) {
                tracer_.Error(ex, "Error during CreateLinkToNewConsole_");
            }
            tracer_.Info("Link created for the console");
        }

        /// <summary>
        /// Passes the updater's arguments to the started process and then ends this one with code
        /// 0. On any failure it shows an error and exits with code 1, so it never returns to its
        /// caller.
        /// </summary>
        private static void StartAppProcess_(string exePath) {
            try { 
                ProcessStartInfo start = new ProcessStartInfo(exePath);
                start.WorkingDirectory = Path.GetDirectoryName(exePath);
                start.Arguments = args_;
                Process.Start(start);
                tracer_.Info("Started '{0}'", exePath);
                Environment.Exit(0);
            } catch (Exception ex) {
                tracer_.Error(ex, "Failed to start '{0}'", exePath);
                string errorCaption = LocalizationUtils.GetString(resourceManager_, ResourceKeys.ERROR_START_APP_TITLE);
                string errorMessage = LocalizationUtils.GetString(resourceManager_, ResourceKeys.ERROR_START_APP_TEXT,
                                                                  ExceptionUtils.GetMessage(ex));
                MessageBoxUtils.ShowError(errorMessage, errorCaption);
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// An unknown culture name leaves the previous culture in place and is only logged.
        /// </summary>
        private static void UpdateLocalizationCulture_(string cultureName) {
            try {
                LocalizationUtils.CultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture(cultureName);
                tracer_.Info("Successfully updated LocalizationUtils default culture to {0}", cultureName);
            } catch (Exception e) {
                tracer_.Error(e, "Failed to update LocalizationUtils default culture to {0}", cultureName);
            }
        }

        /// <summary>
        /// With no cached file, this resolves to en-US through the default in
        /// ExtractCultureNameFromManifestURI_.
        /// </summary>
        private static void UpdateLocalizationCulture_() {
            UpdateLocalizationCulture_(ExtractCultureNameFromManifestURI_(GetCachedManifestUri_()));
        }

        /// <summary>
        /// Loads the existing managementserver.txt first, so fields missing from the new connection
        /// survive the CopyFrom merge. A missing or unreadable file means the merge starts from an
        /// empty connection. A failed save is only logged, but creating the folder can still throw
        /// to the caller.
        /// </summary>
        private static void WriteConsoleConnectionFile_(Connection connection, string appFolder) {
            if (!Directory.Exists(appFolder)) {
                Directory.CreateDirectory(appFolder);
            }
            string connFile = Path.Combine(appFolder, "managementserver.txt");
            tracer_.Info("Writing console connection file '{0}'", connFile);
            Connection currentConn = new Connection();
            try {
                currentConn.Load(connFile);
            } catch (Exception e) {
                tracer_.Warning(e, "Could not read console connection file");
                // Console connection file is possibly corrupt, but we will continue anyway to try
                // updating it with the good data
            }
            currentConn.CopyFrom(connection);
            try {
                currentConn.Save(connFile);
            } catch (Exception e) {
                tracer_.Error(e, "Failed to write console connection file '{0}'", connFile);
            }
        }

        /// <summary>
        /// Delegate types used to re-enter the methods below on the form's thread.
        /// </summary>
        private delegate void ExceptionDelegate_(Exception ex);

        private delegate void UpdateProgressDelegate_(int completedFiles, int totalFiles);

        /// <summary>
        /// Runs once per DownloadCompleted event. Only the event that brings the count to
        /// manifests_.Length activates all manifests and starts the console, which ends the
        /// process. An activation error goes to HandleDownloadError_ first.
        /// </summary>
        private void ManifestCompleted_() {
            completedManifests_++;
            if (manifests_.Length == completedManifests_) {
                statusLbl_.Text = LocalizationUtils.GetString(resourceManager_, ResourceKeys.DOWNLOAD_FORM_STATUS_LABEL_DEPLOY_TEXT);
                try {
                    updaterManager_.Activate(manifests_);
                } catch (Exception ex) {
                    HandleDownloadError_(ex);
                }
                StartAppProcess_(appStartConfig_.ExecutablePath);
            }
        }

        /// <summary>
        /// Progress events may arrive on another thread, so the call is sent again through Invoke.
        /// The bar's maximum is reset to the file total each time; for example, 3 of 12 files shows
        /// the bar a quarter full.
        /// </summary>
        private void UpdateProgress_(int completedFiles, int totalFiles) {
            if (InvokeRequired) {
                UpdateProgressDelegate_ d = UpdateProgress_;
                Invoke(d, new object[] {completedFiles, totalFiles});
                return;
            }
            downloadProgressBar_.Minimum = 0;
            downloadProgressBar_.Maximum = totalFiles;
            downloadProgressBar_.Value = completedFiles;
        }

        /// <summary>
        /// Marshals to the UI thread, then offers Retry or Cancel, with message text that depends
        /// on whether a console is installed. Retry starts this updater again from its own assembly
        /// CodeBase and exits. Cancel starts the installed console, or, when none is installed,
        /// closes the form and exits with code 1.
        /// </summary>
        private void HandleDownloadError_(Exception ex) {
            if (InvokeRequired) {
                ExceptionDelegate_ d = HandleDownloadError_;
                Invoke(d, new object[] {ex});
                return;
            }

            string caption = LocalizationUtils.GetString(resourceManager_, ResourceKeys.ERROR_TITLE);
            string errorMessage;
            bool wasPreviouslyInstalled = false;
            if (IsPreviouslyInstalled_()) {
                wasPreviouslyInstalled = true;
                errorMessage = LocalizationUtils.GetString(resourceManager_, ResourceKeys.ERROR_DOWNLOAD_TEXT,
                                                           ExceptionUtils.GetMessage(ex));
            } else {
                errorMessage = LocalizationUtils.GetString(resourceManager_, ResourceKeys.ERROR_DOWNLOAD_FIRST_TEXT,
                                                           ExceptionUtils.GetMessage(ex));
            }
            if (DialogResult.Retry ==
                MessageBoxUtils.ShowError(errorMessage, caption, MessageBoxButtons.RetryCancel)) {
                StartAppProcess_(Assembly.GetExecutingAssembly().CodeBase);
            } else if (wasPreviouslyInstalled) {
                StartAppProcess_(appStartConfig_.ExecutablePath);
            } else {
                Close();
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// A console counts as installed when the configured executable file exists.
        /// </summary>
        private static bool IsPreviouslyInstalled_() {
            return File.Exists(appStartConfig_.ExecutablePath);
        }
    }

    /// <summary>
    /// Settings from the appStart configuration section that describe where the console executable
    /// lives.
    /// </summary>
    internal class AppStartConfiguration {
        private string _applicationID;
        private string _applicationExecutableName = string.Empty;
        private string _applicationFolderName = string.Empty;
        private string _applicationExecutablePath = string.Empty;

        public string ApplicationID {
            get { return _applicationID; }
            set { _applicationID = value; }
        }

        public string ExecutableName {
            get { return _applicationExecutableName; }
            set { _applicationExecutableName = value; }
        }

        public string FolderName {
            get { return _applicationFolderName; }
            set { _applicationFolderName = value; }
        }

        /// <summary>
        /// Turns the assembly CodeBase, which is a file URI, into a local path and returns its
        /// directory.
        /// </summary>
        private string _GetActualPath() {
            String sCodeBase = Assembly.GetExecutingAssembly().CodeBase;
            sCodeBase = new Uri(sCodeBase).LocalPath;
            sCodeBase = Path.GetDirectoryName(sCodeBase);

            return sCodeBase;
        }

        /// <summary>
        /// Computed once and cached, with the empty string meaning not yet computed, so later
        /// changes to FolderName or ExecutableName are not seen. A rooted folder is combined
        /// directly with the executable name. A relative one is resolved against the assembly
        /// directory: folder ManagementConsole, executable ManagementConsole.exe and assembly in
        /// C:\App give C:\App\ManagementConsole\ManagementConsole.exe.
        /// </summary>
        public string ExecutablePath {
            get {
                if (_applicationExecutablePath == string.Empty) {
                    if (Path.IsPathRooted(FolderName)) {
                        _applicationExecutablePath =
                            Path.Combine(FolderName, ExecutableName);
                    } else {
                        _applicationExecutablePath =
                            Path.Combine(_GetActualPath(), FolderName);
                        _applicationExecutablePath =
                            Path.GetFullPath(Path.Combine(_applicationExecutablePath, ExecutableName));
                    }
                }
                return _applicationExecutablePath;
            }
        }
    }
}
