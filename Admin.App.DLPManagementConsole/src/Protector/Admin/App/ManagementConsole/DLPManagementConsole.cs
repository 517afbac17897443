/*
 * Hosts the DLP management console inside a shell application as a single user control. The
 * constructor registers every method marked with FeatureAttribute with the feature manager. Init
 * must then run once: it gets the settings, policy and licensing services and builds the status
 * bar and the main menu from an embedded XML resource. It then creates the worlds from a second
 * embedded XML resource, filtered by licensing, and adds each one as a card of a card layout and
 * as a button on the button panel. Menu features open dialogs for administration, global policy,
 * data labeling, about, help and key granting, which do their work through the settings and policy
 * managers. Closing or logging out first lets every world veto, then disposes the worlds and
 * raises Exit or Restart so the host can act.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Text;
using System.Resources;
using System.Drawing.Design;

using Qios.DevSuite.Components;
using Syncfusion.Windows.Forms.Tools;

using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Platform.Features;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Async;

using Caltavex.Common;
using Caltavex.Common.Cluster;
using Caltavex.Common.Mail;
using Caltavex.Common.Encryptor;
using Caltavex.Common.Login;
using Caltavex.Common.Policy;

using Caltavex.UI.Common;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Utils.Platform.Menus;
using Caltavex.UI.Common.Utils.Platform.Worlds;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Help;
using Caltavex.UI.Common.Features;

using Caltavex.Protector.Admin.App.UI;
using Caltavex.Protector.Admin.App.UI.GlobalPolicy;
using Caltavex.Protector.Admin.App.UI.GlobalPolicy.Interfaces;
using Caltavex.Protector.Admin.App.UI.Controls;

using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;

using Xceed.SmartUI.Controls.StatusBar;
using Xceed.SmartUI;

using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Protector.Admin.UI.Worlds.Controls;
using Caltavex.Utils.DependencyInjection;
using HelpTopics = Caltavex.Protector.Admin.App.UI.Controls.HelpTopics;

namespace Caltavex.Protector.Admin.App.ManagementConsole
{
    /// <summary>
    /// This is the main management console application control class, 
    /// it is an embedded control inside another application (that provides a skeleton for 
    /// all management console applications).
    /// </summary>
    [ServiceAttribute("EncryptionKeysProvider")]
    public class DLPManagementConsole : UserControl, IEncryptionKeysProvider, IConsoleExit
    {
        /// <summary>
        /// Border colour shared by the four status bar panels; CreateStatusBar_ assigns it to each
        /// of them.
        /// </summary>
        private static readonly Color STATUSBAR_BORDER_COLOR = Color.FromArgb(192, 192, 192);

        #region Constants

        /// <summary>
        /// Manifest resource names inside this assembly. GetXmlMenuConfig_ and GetXmlWorldsConfig_
        /// load the resources by exactly these names, so renaming an embedded file means changing
        /// these constants too.
        /// </summary>
        private const string MENU_CONFIG_FILE_NAME = @"Admin.App.DLPManagementConsole.MenuConfig.xml";
        private const string WORLDS_CONFIG_FILE_NAME = @"Admin.App.DLPManagementConsole.WorldsConfig.xml";

        /// <summary>
        /// Horizontal DPI the layout is checked against. CheckDisplaySettings_ shows a warning when
        /// the screen reports anything else, for example 120 on a display scaled to 125%.
        /// </summary>
        private const int SUPPORTED_DPI = 96;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the user intends to exit the console
        /// </summary>
        public event EventHandler Exit;

        /// <summary>
        /// Occurs when a the user's role has changed
        /// </summary>
        public event EventHandler RoleChanged;

        /// <summary>
        /// Indicates that the current role should be restarted
        /// </summary>
        public event EventHandler Restart;

        /// <summary>
        /// Occurs when the worlds are created for first time
        /// </summary>
        public event EventHandler WorldsCreated;

        #endregion

        #region Fields

        /// <summary>
        /// Designer container. The image list and card layout are created against it, and so is the
        /// status bar in CreateStatusBar_, so Dispose releases them together.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Built in code by CreateStatusBar_ during Init rather than by the designer, because its
        /// panel texts need the connection and resource manager.
        /// </summary>
        protected SmartStatusBar statusBar_;

        /// <summary>
        /// Supplies the user name, user domain and host shown in the status bar; Init must assign
        /// it before it calls CreateStatusBar_.
        /// </summary>
        private Connection connection_;
        private Tracer tracer_;
        /// <summary>
        /// Created on the first call to ShowAboutForm and then reused for every later call, so its
        /// texts are computed only once.
        /// </summary>
        private AboutForm aboutForm_ = null;
        /// <summary>
        /// Builds the main menu from the embedded menu configuration in Init.
        /// </summary>
        private IMenuManager menuMgr_;

        // Manages all the worlds controllers.
        private WorldsManager worldsMgr_;

        // Holds the menu bar control
        private QMainMenu menu_;
        /// <summary>
        /// Opened in the constructor from the resource named "&lt;assembly name&gt;.Strings"; every
        /// localized text in this class is read through it using the keys in Strings.
        /// </summary>
        private readonly ResourceManager resourceManager_;

        /// <summary>
        /// The string currRoleName_ is the name of the current role, before change role. 
        /// Mainly used for saving pole name before role name to help the 
        /// support team analyze Policy UI caching problems (GlobalPolicy cached for 
        /// Role A is used for Role B).
        /// </summary>
        private readonly string currRoleName_ = string.Empty;
        /// <summary>
        /// Empty until the first successful ChangeRole, which sets it to the role the user picked.
        /// </summary>
        private string roleName_ = string.Empty;
        private readonly string resourceName_ = string.Empty;
        /// <summary>
        /// Worlds keyed by button name. Button clicks index it by button name, while AddWorlds_ and
        /// currWorld_ShowWorld index it by card name and WorldName, so each key has to equal its
        /// world's WorldName.
        /// </summary>
        private Dictionary<string, IWorld> consoleWorlds_;
        private Font applicationFont_;
        /// <summary>
        /// The current login. It is handed to the administration dialog and updated with the new
        /// principal whenever the role changes.
        /// </summary>
        private ManagementServerLogin login_;
        /// <summary>
        /// Server settings service, fetched from the service registry in Init and used by most
        /// features for role, key, cluster and mail operations.
        /// </summary>
        private ISettingsManager settingsManager_;
        private IPolicyManager policyManager_;

        /// <summary>
        /// Administration dialog, created on first use and kept for the life of the console;
        /// ChangeRole pushes the new login into it when it exists.
        /// </summary>
        private AdministrationSettings adminSettings_ = null;
        /// <summary>
        /// The world whose card is shown. It stays null until AddWorlds_ runs, and until then
        /// currWorld_ShowWorld ignores ShowWorld events.
        /// </summary>
        private IWorld currentWorld_ = null;

        private ILicensingInfo licensingInfo_;
        private IServiceRegistry serviceReg_;
        /// <summary>
        /// Created in the constructor with its own tracer; Init later replaces that tracer with the
        /// console's tracer.
        /// </summary>
        private readonly HelpTopicsDisplayer helpTopicsDisplayer_;

        /// <summary>
        /// Opens the default mail client for the key e-mails; created in Init with the console's
        /// tracer.
        /// </summary>
        private MailLauncher mailLauncher_;

        #endregion

        #region Feature Names

        /// <summary>
        /// Member of FeatureNames must be equal to the Feature names registered via the Attribute method of this class.
        /// In this way we make sure that we won't need to register Features using an Attribute factoryMethod if they are
        /// already defined in FeatureNames.
        /// NOTE ! if you change a featureName you must edit the following :
        /// FeatureNames, factoryMethod, and div Config-file.  
        /// </summary>
        private static class FeatureNames
        {
            /// <summary>
            /// Feature names used in the FeatureAttribute markers below. Several other features in
            /// this class use string literals instead of these constants.
            /// </summary>
            public const string SHOW_ABOUT = "ShowAbout";
            public const string SHOW_HELP_TOPICS = "ShowHelpTopics";
            public const string CLOSE_CONSOLE = "CloseConsole";
            public const string LOGOUT_CONSOLE = "LogoutConsole";
            public const string GRANT_DATA_RECOVERY_KEY = "GrantDataRecoveryKey";
            public const string GRANT_DEVICE_ACCESS_KEY = "GrantDeviceAccessKey";
        }

        #endregion

        #region Strings

        /// <summary>
        /// Resource keys looked up in resourceManager_; each constant's value is the key itself.
        /// </summary>
        private static class Strings
        {
            #region Common

            public const string ManagementConsole_Build = "ManagementConsole_Build";
            #endregion

            #region Worlds

            /// <summary>
            /// Messages for the role-change paths in ChangeRole: the one-role case and the two
            /// compartmentalization errors reported by the server.
            /// </summary>
            public const string ManagementConsole_SingleRoleMode = "ManagementConsole_SingleRoleMode";
            public const string ManagementConsole_ChangeRoleErrorTitle =
                "ManagementConsole_ChangeRoleErrorTitle";
            public const string ManagementConsole_CompartmentalizationOff =
                "ManagementConsole_CompartmentalizationOff";
            public const string ManagementConsole_OneRole = "ManagementConsole_OneRole";

            /// <summary>
            /// Second-line texts of the startup wait form, shown by CreateWorlds_ only when it runs
            /// at startup.
            /// </summary>
            public const string StartupWaitForm_CreatingWorlds = "StartupWaitForm_CreatingWorlds";
            public const string StartupWaitForm_AddingWorlds = "StartupWaitForm_AddingWorlds";

            /// <summary>
            /// Status bar format strings; the user name entry is formatted with the user name and
            /// domain, and the server entry with the host.
            /// </summary>
            public const string StatusBar_UserName = "StatusBar_UserName";
            public const string StatusBar_ServerName = "StatusBar_ServerName";
            public const string StatusBar_ClientTasks = "StatusBar_ClientTasks";

            #endregion

            #region About

            /// <summary>
            /// About dialog keys; ShowAboutForm passes literal strings with these same values.
            /// </summary>
            public const string AboutWindowCaption = "ABOUT_WINDOW_CAPTION";
            public const string AboutApplicationString = "ABOUT_APPLICATION_STRING";
            public const string AboutApplicationVersionPrefix = "ABOUT_APPLICATION_VERSION_PREFIX";

            #endregion

            #region Mail

            /// <summary>
            /// Labels, subject and date settings for the OTA key e-mail that SendEmail builds when
            /// no body template is configured.
            /// </summary>
            public const string OTAKeyEmail_ComputerLbl = "OTAKeyEmail_ComputerLbl";
            public const string OTAKeyEmail_NotesLbl = "OTAKeyEmail_NotesLbl";
            public const string OTAKeyEmail_OTAKeyLbl = "OTAKeyEmail_OTAKeyLbl";
            public const string OTAKeyEmail_DateLbl = "OTAKeyEmail_DateLbl";
            public const string OTAKeyEmail_DateFormat = "OTAKeyEmail_DateFormat";
            public const string OTAKeyEmail_Subject = "OTAKeyEmail_Subject";
            public const string OTAKeyEmail_DateSeparator = "OTAKeyEmail_DateSeparator";
            public const string OTAKeyEmail_TimeSeparator = "OTAKeyEmail_TimeSeparator";

            /// <summary>
            /// Labels, subject and date settings for the device access key e-mail built by
            /// SendDeviceAccessKeyByEmail_.
            /// </summary>
            public const string GrantDeviceAccessKey_MailSubject = "GrantDeviceAccessKey_MailSubject";
            public const string GrantDeviceAccessKey_MailDescription = "GrantDeviceAccessKey_MailDescription";
            public const string GrantDeviceAccessKey_DateFormat = "GrantDeviceAccessKey_DateFormat";
            public const string GrantDeviceAccessKey_GrantedAtLabel = "GrantDeviceAccessKey_GrantedAtLabel";

            public const string GrantDeviceAccessKey_DateSeperator = "GrantDeviceAccessKey_DateSeperator";
            public const string GrantDeviceAccessKey_TimeSeperator = "GrantDeviceAccessKey_TimeSeperator";
            public const string GrantDeviceAccessKey_NotesLabel = "GrantDeviceAccessKey_NotesLabel";
            public const string GrantDeviceAccessKey_DeviceAccessKeyLabel = "GrantDeviceAccessKey_DeviceAccessKeyLabel";
            /// <summary>
            /// Text for the DPI warning; the message is formatted with SUPPORTED_DPI as its only
            /// argument.
            /// </summary>
            public const string ManagementConsole_UnsupportedDPIMessage = "ManagementConsole_UnsupportedDPIMessage";
            public const string ManagementConsole_UnsupportedDPITitle = "ManagementConsole_UnsupportedDPITitle";

            #endregion
        }

        #endregion

        #region Contructors

        /// <summary>
        /// Ctor
        /// </summary>
        public DLPManagementConsole()
        {
            // Must run first so the designer panels, the card layout and the button panel exist
            // before Init adds worlds to them.
            InitializeComponent();

            // The same resource name is later passed to the menu manager, so the menu texts come
            // from the same string table.
            resourceName_ = Assembly.GetExecutingAssembly().GetName().Name + ".Strings";
            resourceManager_ = LocalizationUtils.OpenResource(resourceName_);

            // The help displayer starts with a tracer of its own because the console's tracer only
            // exists after Init.
            helpTopicsDisplayer_ = new HelpTopicsDisplayer(resourceManager_,
                                                           TracerFactory.GetTracer(
                                                               typeof (HelpTopicsDisplayer)));
            // Register this object's methods registered via the Attribute method, with the
            // FeatureManager facilitator.
            FeatureManager.AddFeatureRange(Feature.CreateFeatures(this));
        } // ctor

        #endregion

        #region Public Methods

        /// <summary>
        /// Must be called once after construction. The order matters: services first, then the
        /// connection and tracer, which the status bar and mail launcher need. The menu must exist
        /// before UpdateBrandedFeatures_ changes its items, and the DPI check runs last, once the
        /// UI is built.
        /// </summary>
        public void Init(Tracer tracer,
                         Connection connection,
                         Font font,
                         ManagementServerLogin login)
        {
            // keep references while in init only
            serviceReg_ = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            // Registered as IConsoleExit so other components can reach the close logic through the
            // registry.
            serviceReg_.RegisterService<IConsoleExit>(this);
            // The settings, policy and licensing services are resolved once here and kept in
            // fields for every later feature call.
            settingsManager_ = serviceReg_.GetService<ISettingsManager>("SettingsManager");
            policyManager_ = serviceReg_.GetService<IPolicyManager>("PolicyManager");
            licensingInfo_ = serviceReg_.GetService<ILicensingInfo>();

            connection_ = connection;
            // A clone of the host's tracer under this class's name, so entries from the console
            // can be told apart.
            tracer_ = tracer.Clone(typeof(DLPManagementConsole).Name);

            applicationFont_ = font;
            login_ = login;

            mailLauncher_ = new MailLauncher(tracer_, true);

            helpTopicsDisplayer_.Tracer = tracer_;

            // The control's font is set before the status bar and menu are created, so they start
            // with the application font.
            Font = applicationFont_;
            // CreateStatusBar_ reads connection_ and resourceManager_, both of which are already
            // set by this point.
            CreateStatusBar_();

            // Set main menu.
            IMenuConfigurationSource menuConfigSource =
                new XmlMenuConfigurationSource(GetXmlMenuConfig_());

            // The menu manager gets the parsed menu XML together with the licensing info and the
            // string resource name.
            menuMgr_ = new QiosMenuManager(menuConfigSource,
                                           licensingInfo_,
                                           resourceName_);

            // Cast to the concrete menu bar type so UpdateBrandedFeatures_ can later index its
            // items by name.
            menu_ = (QMainMenu) menuMgr_.GetMenu();
            menu_.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            Controls.Add(menu_);

            // There's no need to unregister a service - this object's lifetime is as long as the application
            serviceReg_.RegisterService(this);

            // Create the worlds
            CreateWorlds_(true);
            // Needs both the menu built above and the features registered in the constructor,
            // because it updates both.
            UpdateBrandedFeatures_();

            // Only shows a warning; start-up continues whatever the DPI is.
            CheckDisplaySettings_();
        } // Init

        /// <summary>
        /// Compares only DpiX with SUPPORTED_DPI. The Graphics object exists just for this reading
        /// and is disposed at once.
        /// </summary>
        private void CheckDisplaySettings_()
        {
            using (Graphics graphics = CreateGraphics())
            {
                if (graphics.DpiX != SUPPORTED_DPI)
                {
                    string message = string.
                        Format(LocalizationUtils.GetString(resourceManager_, "ManagementConsole_UnsupportedDPIMessage"), SUPPORTED_DPI);
                    string caption = LocalizationUtils.GetString(resourceManager_, "ManagementConsole_UnsupportedDPITitle");

                    MessageBox.Show(message, caption,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Builds the world set from the embedded worlds XML. When isStartup is true it updates the
        /// wait form, sets up the button panel and subscribes to its clicks exactly once. Otherwise
        /// it only clears the old buttons, so the handler is not subscribed twice and buttons are
        /// not duplicated.
        /// </summary>
        private void CreateWorlds_(bool isStartup)
        {
            IWorldsConfigurationSource worldsConfigSource =
                new XmlWorldsConfiguration(GetXmlWorldsConfig_());

            if (isStartup) 
            {
                StartupWaitForm.SetSecondLabel(LocalizationUtils.GetString(resourceManager_, Strings.StartupWaitForm_CreatingWorlds));
            }
            // A new WorldsManager replaces any earlier one on each call.
            worldsMgr_ = new WorldsManager(worldsConfigSource);

            // The licensing info is passed along so the manager decides which configured worlds
            // are returned.
            consoleWorlds_ = worldsMgr_.GetWorlds(licensingInfo_);
            
            if (isStartup)
            {
                StartupWaitForm.SetSecondLabel(LocalizationUtils.GetString(resourceManager_, Strings.StartupWaitForm_AddingWorlds));
                // Font and colours for the world buttons are set here, once, before any button is
                // added.
                worldsButtonsPanel_.Init(new Font(LocalizationUtils.LargeFont.FontFamily,
                                              LocalizationUtils.LargeFont.Size, FontStyle.Bold),
                                     Color.White, Color.Black, Color.Gray, Color.White,
                                     Color.FromArgb(87, 87, 87));

                // Setting events for changing worlds
                worldsButtonsPanel_.ButtonClicked += worldsButtonsPanel_ButtonClicked_;
            }
            else
            {
                // Re-creation path: removes the previous buttons before AddWorlds_ adds buttons
                // for the new world set.
                worldsButtonsPanel_.ClearButtons();
            }
            AddWorlds_();
            // Raised only after AddWorlds_ has selected and activated the first world, so
            // subscribers see a complete set of worlds.
            OnWorldsCreated_();
        }

        private void OnWorldsCreated_()
        {
            if (WorldsCreated != null)
            {
                // Raised with a null sender and null arguments.
                WorldsCreated(null, null);
            }
        }

        private void worldsButtonsPanel_ButtonClicked_(string buttonName)
        {
            // The button name indexes consoleWorlds_, and a name with no entry throws
            // KeyNotFoundException. The actual switch happens in currWorld_ShowWorld once the
            // world raises ShowWorld.
            consoleWorlds_[buttonName].Activate();
        }

        /// <summary>
        /// Gets the current role name.
        /// </summary>
        public string RoleName
        {
            get
            {
                // Returns an empty string until ChangeRole has succeeded at least once.
                return roleName_;
            }
        }

        /// <summary>
        /// Show the device access key dialog
        /// </summary>
        [FeatureAttribute(FeatureNames.GRANT_DEVICE_ACCESS_KEY)]
        public void GrantDeviceAccessKey()
        {
            // The form gets two callbacks: one that mails the generated key and one that asks the
            // server for the response. The using block disposes the form after the modal dialog
            // closes.
            using (DeviceAccessKeyChallengeResponseForm grantDeviceAccessKey = new DeviceAccessKeyChallengeResponseForm())
            {
                grantDeviceAccessKey.SetSendByEmailHandler(SendDeviceAccessKeyByEmail_);
                grantDeviceAccessKey.SetGenerateResponseHandler(GrantDeviceAccessKey_);
                grantDeviceAccessKey.StartPosition = FormStartPosition.CenterScreen;
                grantDeviceAccessKey.Icon = ControlUtils.CompanyIcon;

                grantDeviceAccessKey.ShowDialog();
            }
        }
        #endregion

        #region Features

        /// <summary>
        /// Shows the data recovery key dialog; the server answers the client's recovery challenge.
        /// </summary>
        [FeatureAttribute(FeatureNames.GRANT_DATA_RECOVERY_KEY)]
        public void GrantDataRecoveryKey()
        {
            // The recovery form gets this control as its key provider, an empty string argument
            // and the settings manager's ComputeRecoveryResponse as the function that turns a
            // client challenge into a response.
            EncryptionKeysFormFactory.ShowEncryptionForm(EncryptionKeyType.GeneralRecovery, "", this, null, null,
                settingsManager_.ComputeRecoveryResponse, tracer_);
        }

        /// <summary>
        /// Shows ProtectorOnline's Help content
        /// </summary>
        [FeatureAttribute(FeatureNames.SHOW_HELP_TOPICS)]
        public void ShowHelpTopics()
        {
            // Opens the help at the base topic for the common application controls through
            // ShowHelp.
            ShowHelp(HelpTopics.CommonAppControls.Base);
        }

        /// <summary>
        /// Builds the about dialog once. Its caption and text come from resources, its version line
        /// from VersionFormat_, and its link colours from branding, with blue and purple passed as
        /// fallbacks.
        /// </summary>
        [FeatureAttribute(FeatureNames.SHOW_ABOUT)]
        public void ShowAboutForm()
        {
            if (aboutForm_ == null)
            {
                // Compose the dialog window's caption
                string aboutTitle = LocalizationUtils.GetString(resourceManager_, "ABOUT_WINDOW_CAPTION");
                string aboutString = LocalizationUtils.GetString(resourceManager_, "ABOUT_APPLICATION_STRING");

                // Create a version string
                string aboutVersion = LocalizationUtils.GetString(resourceManager_, "ABOUT_APPLICATION_VERSION_PREFIX");
                // For example, assembly version 5.2.1234.7 with no APP_VERSION branding and a
                // build label of "Build" appends "5.2 (Build 1234.7)" to the prefix.
                aboutVersion += VersionFormat_(Assembly.GetExecutingAssembly().GetName().Version);

                Color linkColor = ControlUtils.ColorFromString(BrandingUtils.GetText("LinkColor"), Color.Blue);
                Color visitedLinkColor = ControlUtils.ColorFromString(BrandingUtils.GetText("VisitedLinkColor"), Color.Purple);

                aboutForm_ = new AboutForm(aboutTitle, aboutString, aboutVersion);
                aboutForm_.LinkColor = linkColor;
                aboutForm_.VisitedLinkColor = visitedLinkColor;
                aboutForm_.Font = Font;
                // The window icon is read from the branding image bytes through a memory stream.
                aboutForm_.Icon = new Icon(new MemoryStream(BrandingUtils.GetImage("MANAGEMENT_CONSOLE_ICON")));
            }
            // The same cached form is shown modally on every call and is not disposed afterwards.
            aboutForm_.ShowDialog();
        }

        /// <summary>
        /// Retrieve all configured cluster nodes 
        /// </summary>
        /// <returns>A collection of cluster nodes</returns>
        [FeatureAttribute("GetAllClusterNodes")]
        public ClusterNode[] GetAllClusterNodes()
        {
            // Passes straight through to the settings manager.
            return settingsManager_.GetAllClusterNodes();
        }


        /// <summary>
        /// Close all initialized worlds
        /// </summary>
        /// <returns>false - if at least one world refused to close. true - if all worlds were closed</returns>
        public bool CloseAllWorlds()
        {
            // First pass only asks. If any world reports that it cannot close, the method returns
            // false before anything is removed or disposed, so the console stays fully usable.
            tracer_.Info("Iterating through worlds to call \"CanClose?\"");
            foreach (IWorld world in consoleWorlds_.Values)
            {
                if (!world.CanClose)
                {
                    return false;
                }
            }

            try
            {
                // Remove all the worlds from the worlds container
                tracer_.Info("Calling WorldsContainer.Controls.Clear()");
                // World controls are taken out of the container before they are disposed.
                pnlWorldsContainer_.Controls.Clear();

                // Dispose all the worlds
                tracer_.Info("Iterating through worlds to dispose them");
                foreach (IWorld world in consoleWorlds_.Values)
                {
                    tracer_.Info("Disposing world- {0}", world.Title);
                    // Disposes each world's control; the world objects themselves stay referenced
                    // until the dictionary is cleared.
                    world.Control.Dispose();
                }

                tracer_.Info("Clearing worlds dictionary");
                // After this the dictionary is empty, so a second call finds no world to veto and
                // returns true straight away.
                consoleWorlds_.Clear();
            }
            catch (Exception e)
            {
                // Any failure while removing or disposing is logged as a warning, and the method
                // still reports that all worlds were closed.
                tracer_.Warning(e, "Warning during Worlds close- Ignore");
            }
            return true;
        }

        /// <summary>
        /// Close the console
        /// </summary>
        [FeatureAttribute("CloseConsole")]
        public void CloseConsole()
        {
            // A veto from any world stops the exit completely and Exit is not raised.
            if (!CloseAllWorlds())
            {
                return;
            }
            if (Exit != null)
            {
                // The console does not close itself; it raises Exit with itself as sender and the
                // host acts on it.
                Exit(this, null);
            }
        }

        /// <summary>
        /// Restart console
        /// </summary>
        [FeatureAttribute("LogoutConsole")]
        public void RestartConsole()
        {
            // The logout feature. After all worlds have closed it raises Restart and leaves the
            // restart itself to the host.
            try
            {
                if (!CloseAllWorlds())
                {
                    return;
                }
                if (Restart != null)
                {
                    Restart(this, null);
                }
            }
            catch (SOperationAbortedException e)
            {
                // A user-not-administrator abort is rethrown to the caller. Any other abort, and
                // any other exception, is logged and swallowed.
                if (e.Error.Equals(Errors.UserNotAdministratorException))
                {
                    throw;
                }

                tracer_.Error(e, "Failed to restart console");
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to restart console");
            }
        }

        /// <summary>
        /// Change role
        /// </summary>
        [FeatureAttribute("ChangeRole")]
        public void ChangeRole()
        {
            try
            {
                // Asks the server for the roles linked to the logged-in user.
                string[] roleNames = settingsManager_.GetAssociatedRoles();
                // With exactly one role there is nothing to switch to, so the user gets an
                // information box instead of the dialog.
                if (roleNames.Length == 1)
                {
                    string messageBoxText = LocalizationUtils.GetString(resourceManager_, Strings.ManagementConsole_OneRole);
                    string messageBoxCaption = LocalizationUtils.GetString(resourceManager_, Strings.ManagementConsole_ChangeRoleErrorTitle);

                    MessageBoxUtils.ShowInformation(messageBoxText, messageBoxCaption);
                    return;
                }

                // The dialog lists the role names returned by the server; the change only happens
                // when it closes with OK.
                ChangeRoleDialog dlg = new ChangeRoleDialog(roleNames);

                // Now show the change role dialog
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Change the role
                    login_.SetLoggedInPrincipal(settingsManager_.ChangeRole(dlg.SelectedRole));
                    // roleName_ is updated only after the server has accepted the change, and the
                    // same name is then written as the role backup.
                    roleName_ = dlg.SelectedRole;
                    CompartmentalizationUtils.WriteRoleBackup(roleName_);

                    // Alert that the role has changed
                    RoleChanged(null, null);

                    // Alert the administrationSettings to update (might be closed at that time)
                    if (adminSettings_ != null)
                    {
                        // The cached administration dialog still holds the old login, so it gets
                        // the new one here; if it was never created there is nothing to update.
                        adminSettings_.Login = login_;
                    }
                }
            }
            catch (SOperationAbortedException operationAbortedException)
            {
                // The two compartmentalization errors become information boxes. Any other abort is
                // rethrown. The settings manager's adapter wraps the server's error.
                Errors error = (operationAbortedException.InnerException as SOperationAbortedException ?? operationAbortedException).Error;
                // The error is taken from the inner abort when there is one, otherwise from the
                // outer abort. Only these two error codes become information boxes.
                if (error == Errors.ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED)
                {
                    string messageBoxText = LocalizationUtils.GetString(resourceManager_, Strings.ManagementConsole_SingleRoleMode); ;
                    string messageBoxCaption = LocalizationUtils.GetString(resourceManager_, Strings.ManagementConsole_ChangeRoleErrorTitle);

                    MessageBoxUtils.ShowInformation(messageBoxText, messageBoxCaption);
                    return;
                }
                if (error == Errors.FILE_ERROR_SERVER_NOT_COMPARTMENTALIZED)
                {
                    string messageBoxText = LocalizationUtils.GetString(resourceManager_, Strings.ManagementConsole_CompartmentalizationOff); ;
                    string messageBoxCaption = LocalizationUtils.GetString(resourceManager_, Strings.ManagementConsole_ChangeRoleErrorTitle);

                    MessageBoxUtils.ShowInformation(messageBoxText, messageBoxCaption);
                    return;
                }
                // Any other abort is rethrown with its stack trace intact.
                throw;
            }
        }


        /// <summary>
        /// Shows the Console administration dialog with a given page selected
        /// </summary>
        /// <param name="initialPageId">Initial selected page</param>
        [FeatureAttribute("ShowAdministrationWithInitialPage")]
        public void ShowAdministration(int initialPageId)
        {
            // Check the login user has administration privileges
            if (!AdministrationSettings.HasAdministrationPrivileges(login_, tracer_))
            {
                // Without administration privileges an error message is shown and no dialog is
                // created.
                AdministrationSettings.ShowPrivilegesErrorMessage();
                return;
            }
            
            // Note: 
            // ------
            // It would have been perfrect if we could just create the dialog when we needed it and disposed it when we were done with it.
            // This way we wouldn't have to fire init the users list every time role changed.
            // The problem is that using the dialog when disposed after use, simply causes the whole Admin.UI to crash.

            if (adminSettings_ == null) // create the dlg
            {
                // Created once and kept; colours, font and login are set only at creation, and
                // ChangeRole keeps the login current afterwards.
                adminSettings_ = new AdministrationSettings();
                adminSettings_.BackColor =  ControlUtils.CommonBackgroundColor;
                adminSettings_.Font = applicationFont_;
                adminSettings_.Login = login_;
            }

            // The integer is cast straight to the page enum; the parameterless overload passes 0.
            AdministrationSettingsPages page = (AdministrationSettingsPages) initialPageId;
            // Init runs again on every call with the current login and page. When it returns false
            // the dialog is not shown.
            bool isInitiated = adminSettings_.Init(login_,
                                                  true,
                                                  page);
            if (isInitiated)
            {
                if (DialogResult.OK == adminSettings_.ShowDialog())
                {
                    // The domain tree is refreshed only when the dialog closed with OK and the
                    // domain provider was changed in it.
                    if (adminSettings_.DomainProviderChanged)
                    {
                        DomainTreeLogic domainTreeLogic = serviceReg_.GetService<DomainTreeLogic>("DomainTreeLogic");
                        domainTreeLogic.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the Console administration dialog
        /// </summary>
        [FeatureAttribute("ShowAdministration")]
        public void ShowAdministration()
        {
            // Opens the administration dialog at page 0.
            ShowAdministration(0);
        }

        /// <summary>
        /// Shows the Global Policy form 
        /// </summary>
        [FeatureAttribute("ShowGlobalPolicy")]
        public void OpenGlobalPolicy()
        {
            // A server abort while fetching the global policy is logged and the editor is not
            // opened.
            DlpPolicy globalPolicy;
            try
            {
                // Get the Global Policy body from the server
                globalPolicy = policyManager_.GetReservedPolicy(ReservedPolicyIds.ReservedIds.Global);
            }
            catch (SOperationAbortedException e)
            {
                tracer_.Error(e, "Unable to get the global policy body from the server.");
                return;
            }

            // The presenter gets the fetched policy and the services it needs to edit and save it.
            ClientSettingsPresenter presenter = 
                new ClientSettingsPresenter(tracer_, licensingInfo_, policyManager_, globalPolicy);
            // The general and alerts tabs are always added to the presenter's UnlicensedTabs list.
            presenter.UnlicensedTabs.Add(new GeneralSettingsTab(settingsManager_));
            presenter.UnlicensedTabs.Add(new AlertsSettingsTab());
            
            using (SettingsPolicyEditorForm settingsPolicyForm = new SettingsPolicyEditorForm())
            {
                settingsPolicyForm.Size = new Size(1000, 700);
                settingsPolicyForm.ShowInTaskbar = false;
                settingsPolicyForm.Icon = ControlUtils.CompanyIcon;
                settingsPolicyForm.BackColor = ControlUtils.CommonBackgroundColor;

                // The presenter is bound to the form before the dialog is shown, so the tabs are
                // in place when it opens.
                presenter.Initialize(settingsPolicyForm);

                // Store the policy in the form's tag
                settingsPolicyForm.Tag = presenter;
                // The closing handler reads the presenter from Tag, so Tag has to be set before
                // the dialog can close.
                settingsPolicyForm.FormClosing += SettingsPolicyEditorForm_FormClosing;

                // The dialog stays modal until the closing handler allows it to close; the form is
                // disposed afterwards.
                settingsPolicyForm.ShowDialog();
            }
        }

        [FeatureAttribute("ShowDataLabeling")]
        public void ShowDataLabeling()
        {
            // Data labeling dialog, initialized with the policy manager and disposed when it
            // closes.
            using (DataLabelTemplatesForm dlg = new DataLabelTemplatesForm(tracer_))
            {
                dlg.Icon = ControlUtils.CompanyIcon;
                dlg.BackColor = ControlUtils.CommonBackgroundColor;
                dlg.Initialize(policyManager_);
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Show Help using a HTML page
        /// </summary>
        /// <param name="helpTopic">
        /// Help topic to display
        /// </param>
        [FeatureAttribute("ShowHelp")]
        public void ShowHelp(string helpTopic)
        {
            // Passes the topic to the help displayer, which uses the console's tracer once Init
            // has run.
            helpTopicsDisplayer_.ShowHelp(helpTopic);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Saves only when the form closes with OK. A failed save cancels the close so the user can
        /// correct the settings, while any other result closes the form without saving.
        /// </summary>
        private void SettingsPolicyEditorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            SettingsPolicyEditorForm form = (SettingsPolicyEditorForm)sender;
            ClientSettingsPresenter presenter = (ClientSettingsPresenter)form.Tag;

            if (DialogResult.OK == form.DialogResult) // only save changes from OK
            {
                if (presenter.Save(policyManager_) == false)
                {
                    e.Cancel = true; // do not close the form
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Stores the mail manager's ToString output as the "mailSendersXmlList" server setting and
        /// commits the configuration. A server abort is logged and reported as false.
        /// </summary>
        [FeatureAttribute("UpdateMailManager")]
        public bool UpdateMailManager(MailManager mailManager)
        {
            try
            {
                IConfiguration config = settingsManager_.ServerConfig;
                // The item is written under the configuration's modification lock; see
                // SetConfigItem_.
                SetConfigItem_(config, "mailSendersXmlList", mailManager.ToString());
                
                settingsManager_.Commit(config, false);
            }
            catch (SOperationAbortedException)
            {
                tracer_.Error("Cannot update list of senders");
                return false;
            }

            return true;
        }

        [FeatureAttribute("ValidateMailSender")]
        public Exception ValidateMailSender(MailSender tempSender)
        {
            // Returns null when the test dispatch finishes without throwing, and otherwise returns
            // the exception instead of throwing it.
            Exception result = null;
            
            try
            {
                IAsyncOperation asyncOperation = settingsManager_.BeginTestMailSenderDispatching(tempSender);
                
                RemotingUtils.AssignNetworkCredentialToChannel(asyncOperation, null);
                
                // Blocks the calling thread until the test dispatch finishes.
                SingletonAsyncManager.Manager.BlockUntilDone(asyncOperation);

                // The result value is not used; only whether an exception is thrown decides the
                // outcome.
                object mailResult = asyncOperation.Result;
            }
            catch (Exception exception)
            {
                result = exception;
            }
            
            return result;
        }

        /// <summary>
        /// Generate a response for Device Access Key (DAK) or a master key. 
        /// </summary>
        /// <param name="keyType">Encryption key type - DAK or master key</param>
        /// <param name="clientVersion">
        /// Client version. We need to seperate between client versions that used
        /// Advanced Device Protection Password (ADPP) and those that don't
        /// </param>
        /// <param name="hostName">Computer name of the computer from which a key is being used</param>
        /// <param name="note">
        /// Note explaining the need for an encryption key. This note is saved in
        /// the server and appears in the DAK or master key history dialog
        /// </param>
        /// <param name="challenge">String array representing the encrypted challenge</param>
        /// <returns>Response</returns>
        public string[] GenerateResponse(EncryptionKeyType keyType,
                                         AgentVersion clientVersion,
                                         string hostName,
                                         string note,
                                         string[] challenge)
        {
            try
            {
                // The server computes the response. On an abort the host name is logged and the
                // same exception is rethrown.
                return settingsManager_.ComputeResponse(keyType,
                                                        clientVersion,
                                                        hostName,
                                                        note,
                                                        challenge);
            }
            catch (SOperationAbortedException e)
            {
                tracer_.Error(e, "Failed to generate a response key for computer {0} due to the following error",
                              hostName);

                throw;
            }
        }

        /// <summary>
        /// Sends e-mail using the user default e-mail client launcher
        /// </summary>
        /// <param name="keyType"></param>
        /// <param name="hostName"></param>
        /// <param name="note"></param>
        /// <param name="response"></param>
        public void SendEmail(EncryptionKeyType keyType, string hostName, string note, string response)
        {
            // Load e-mail components from config file
            const string CONFIG_FILE_SECTION = null; // no needed

            // Reads the optional subject and body templates from consoleconfig.xml next to the
            // assembly; the configuration is disposed at the end of the block.
            using (IConfiguration config = new ReadOnlyXmlFileBasedConfiguration(GetConfigFileName_(), CONFIG_FILE_SECTION))
            {
                StringBuilder EMailBody = new StringBuilder();

                string subjectStr = Convert.ToString(config["OTAKeyMailSubjectReplace"]);
                string bodyStr = Convert.ToString(config["OTAKeyMailBodyReplace"]);

                // Date format and separators come from resources, so the UTC timestamp in the mail
                // follows the localized pattern.
                DateTimeFormatInfo dateTimeFormatInfo = new DateTimeFormatInfo();
                dateTimeFormatInfo.FullDateTimePattern = LocalizationUtils.GetString(resourceManager_, Strings.OTAKeyEmail_DateFormat);
                dateTimeFormatInfo.DateSeparator = LocalizationUtils.GetString(resourceManager_, Strings.OTAKeyEmail_DateSeparator);
                dateTimeFormatInfo.TimeSeparator = LocalizationUtils.GetString(resourceManager_, Strings.OTAKeyEmail_TimeSeparator);

                // When a body template is configured, it is formatted with {0} as host, {1} as
                // note, {2} as response and {3} as the UTC time.
                if (bodyStr != string.Empty)
                {
                    EMailBody.Append(string.Format(bodyStr,
                            hostName,
                            note,
                            response,
                            DateTime.Now.ToUniversalTime().ToString(dateTimeFormatInfo.FullDateTimePattern, dateTimeFormatInfo)));
                }
                else
                {
                    // Create the OTA email message
                    string partialStr = string.Format("{0}   {1}{2}",
                                                      LocalizationUtils.GetString(resourceManager_, Strings.OTAKeyEmail_ComputerLbl),
                                                      hostName,
                                                      "%0A%0A");

                    EMailBody.Append(partialStr);

                    partialStr = string.Format("{0}   {1}{2}",
                                               LocalizationUtils.GetString(resourceManager_, Strings.OTAKeyEmail_NotesLbl),
                                               note,
                                               "%0A%0A");
                    EMailBody.Append(partialStr);

                    partialStr = string.Format("{0}   {1}{2}",
                                               LocalizationUtils.GetString(resourceManager_, Strings.OTAKeyEmail_OTAKeyLbl),
                                               response,
                                               "%0A%0A");
                    EMailBody.Append(partialStr);

                    // The date line is last and has no line breaks after it.
                    partialStr = string.Format("{0}   {1}",
                                               LocalizationUtils.GetString(resourceManager_, Strings.OTAKeyEmail_DateLbl),
                                               DateTime.Now.ToUniversalTime().ToString(dateTimeFormatInfo.FullDateTimePattern, dateTimeFormatInfo));
                    EMailBody.Append(partialStr);
                }

                string stringToSet = subjectStr;
                // An empty configured subject falls back to the localized default subject.
                if (subjectStr == string.Empty)
                {
                    stringToSet = LocalizationUtils.GetString(resourceManager_, Strings.OTAKeyEmail_Subject);
                }

                // Passes null as the first argument of SendEMail, together with the subject and
                // the built body.
                mailLauncher_.SendEMail(null, stringToSet, EMailBody.ToString());
            }
        }

        /// <summary>
        /// Get config file name
        /// </summary>
        /// <returns>Config file name</returns>
        private static string GetConfigFileName_()
        {
            // The config file is found in the folder of the executing assembly, not in the working
            // directory.
            string configFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(configFilePath, @"consoleconfig.xml");
        }

        /// <summary>
        /// Adds all worlds to the container.</summary>
        private void AddWorlds_()
        {
            ((ISupportInitialize)worldsLayout_).BeginInit();

            // All cards are added between BeginInit and EndInit. Each world's control becomes a
            // card named after its WorldName, and each world gets a button with its title and
            // images.
            foreach (string worldButtonName in consoleWorlds_.Keys)
            {
                IWorld iworld = consoleWorlds_[worldButtonName];
                Control worldControl = iworld.Control;
                pnlWorldsContainer_.Controls.Add(worldControl);
                // The card name must equal WorldName, because worldsLayout_.Show and SelectedCard
                // work with these names.
                worldsLayout_.SetCardName(worldControl, iworld.WorldName);

                // when the world is ready to be shown the world will raise the ShowWorld event
                iworld.ShowWorld += currWorld_ShowWorld;

                worldsButtonsPanel_.AddButton(worldButtonName,
                                              iworld.Title,
                                              iworld.Image,
                                              iworld.ImageHover,
                                              iworld.ImagePressed);
            }

            ((ISupportInitialize)worldsLayout_).EndInit();

            // The card the layout selects after EndInit becomes the current world, looked up by
            // its card name.
            currentWorld_ = consoleWorlds_[worldsLayout_.SelectedCard];
            worldsButtonsPanel_.ReDrawButtons();
            // The first world is activated only after all buttons have been redrawn.
            currentWorld_.Activate();
        }

        private void currWorld_ShowWorld(string worldName)
        {
            // Ignores events before AddWorlds_ has set a current world, and events for the world
            // that is already shown.
            if (currentWorld_ == null || currentWorld_.WorldName == worldName)
            {
                return;
            }

            // The old world is deactivated before the current-world reference moves to the new
            // one.
            currentWorld_.Deactivate();

            // Swtich the current world with the one whose world button was clicked
            currentWorld_ = consoleWorlds_[worldName];

            // Show only the clicked world control
            worldsLayout_.Show(worldName);

            worldsButtonsPanel_.SelectButton(worldName);
        }

        /// <summary>
        /// A helper method used for formatting the sub product version.
        /// </summary>
        /// <param name="version"> The version to be formatted.</param>
        /// <returns>The formatted version. </returns>
        private string VersionFormat_(Version version)
        {
            // A non-blank APP_VERSION branding text replaces the major.minor part; build and
            // revision always come from the assembly version.
            string subversion = BrandingUtils.GetText("APP_VERSION");
            if (subversion == null || subversion.Trim().Length == 0)
            {
                // ToString(2) keeps only major and minor, for example "5.2" from 5.2.1234.7.
                subversion = version.ToString(2);
            }

            string build = LocalizationUtils.GetString(resourceManager_, Strings.ManagementConsole_Build);
            return String.Format("{0} ({1} {2}.{3})",
                                 subversion, build,
                                 version.Build.ToString(), version.Revision.ToString());
        }

        /// <summary>
        /// Retrieve the XML menu configuration
        /// </summary>
        /// <returns>XML menu configuration</returns>
        private static XmlDocument GetXmlMenuConfig_()
        {
            // With XmlResolver set to null, external resources referenced by the XML are not
            // resolved while it is loaded.
            Stream menuConfigXmlDataStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(MENU_CONFIG_FILE_NAME);
            XmlTextReader xmlDataReader = new XmlTextReader(menuConfigXmlDataStream);
            xmlDataReader.XmlResolver = null;
            XmlDocument configurationXmlDocument = new XmlDocument();
            configurationXmlDocument.Load(xmlDataReader);
            return configurationXmlDocument;
        }

        /// <summary>
        /// Retrieve the XML worlds configuration
        /// </summary>
        /// <returns>XML worlds configuration</returns>
        private static XmlDocument GetXmlWorldsConfig_()
        {
            // Same loading steps as the menu configuration, but for the embedded worlds XML.
            Stream menuConfigXmlDataStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(WORLDS_CONFIG_FILE_NAME);
            XmlTextReader xmlDataReader = new XmlTextReader(menuConfigXmlDataStream);
            xmlDataReader.XmlResolver = null;
            XmlDocument configurationXmlDocument = new XmlDocument();
            configurationXmlDocument.Load(xmlDataReader);
            return configurationXmlDocument;
        }

        private void CreateStatusBar_()
        {
            // Built against the components container so it is disposed with the control.
            statusBar_ = new SmartStatusBar(components);

            Xceed.SmartUI.Controls.StatusBar.Panel userPanel_ = new Xceed.SmartUI.Controls.StatusBar.Panel("_sbpUsername");
            // The placeholder sits between the user panel and the client-tasks panel.
            Xceed.SmartUI.Controls.StatusBar.Panel placeholderPanel_ = new SpringPanel();
            Xceed.SmartUI.Controls.StatusBar.Panel clientTasksPanel_ = new Xceed.SmartUI.Controls.StatusBar.Panel("_sbpClientTasks");
            Xceed.SmartUI.Controls.StatusBar.Panel serverPanel_ = new Xceed.SmartUI.Controls.StatusBar.Panel("_sbpServerName");

            // 
            // statusBar_
            // 
            statusBar_.Name = "_statusBar";
            statusBar_.UIStyle = Xceed.SmartUI.UIStyle.UIStyle.Office2007Blue;
            
            // 
            // userPanel_
            // 
            userPanel_.FitWidthToLayout = true;
            userPanel_.Name = "_sbpUsername";
            userPanel_.Text = "_sbpUsername";

            // 
            // placeholderPanel_
            // 
            placeholderPanel_.Name = "_sbpPlaceholder";
            
            // 
            // ClientTasksPanel
            // 

            clientTasksPanel_.FitWidthToLayout = true;
            clientTasksPanel_.Name = "_sbpClientTasks";
            clientTasksPanel_.Text = "_sbpClientTasks";

            // 
            // serverPanel
            // 
            serverPanel_.FitWidthToLayout = true;
            serverPanel_.Name = "_sbpServerName";
            serverPanel_.Text = "_sbpServerName";

            //
            // smartStatusBar1
            //
            statusBar_.Dock = DockStyle.Bottom;
            // Panels are added in display order: user, placeholder, client tasks, server.
            statusBar_.Items.AddRange(new object[] {userPanel_,
                                      placeholderPanel_,
                                      clientTasksPanel_,
                                      serverPanel_});
            statusBar_.BackColor = ControlUtils.CommonBackgroundColor;

            userPanel_.BorderColor = STATUSBAR_BORDER_COLOR;
            placeholderPanel_.BorderColor = STATUSBAR_BORDER_COLOR;
            clientTasksPanel_.BorderColor = STATUSBAR_BORDER_COLOR;
            serverPanel_.BorderColor = STATUSBAR_BORDER_COLOR;

            // The user panel shows the connection's userName and userDomain attributes formatted
            // into the localized text; the server panel shows the host.
            userPanel_.Text= LocalizationUtils.GetString(resourceManager_,Strings.StatusBar_UserName,
                                  connection_.GetCustomAttribute("userName"),
                                  connection_.GetCustomAttribute("userDomain"));
            serverPanel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.StatusBar_ServerName, connection_.Host);

            // The client-tasks panel shows only an image and a tooltip, with no text.
            clientTasksPanel_.Text = string.Empty;
            clientTasksPanel_.Image = GetResourceImage_("ClientTasks.gif");
            clientTasksPanel_.ToolTipText = LocalizationUtils.GetString(resourceManager_, Strings.StatusBar_ClientTasks);
            // Both a click and a double-click run the ShowClientTasks feature by name through the
            // feature registry.
            clientTasksPanel_.Click += (sender, e) => {FeatureUtils.Execute("ShowClientTasks"); };
            clientTasksPanel_.DoubleClick += (sender, e) => { FeatureUtils.Execute("ShowClientTasks"); };

            // Added to this control's Controls and docked to the bottom.
            Controls.Add(statusBar_);
        }

        /// <summary>
        /// Retrieve an image embedded in the resource
        /// </summary>
        /// <param name="name"> Image name</param>
        /// <returns> Image embedded in the resource</returns>
        private static Image GetResourceImage_(string name)
        {
            // Images are embedded under the "Admin.App.DLPManagementConsole.Images." prefix
            // followed by the file name.
            return Image.FromStream(
                Assembly.GetExecutingAssembly().GetManifestResourceStream("Admin.App.DLPManagementConsole.Images." + name));
        }

        /// <summary>
        /// Writes the item only when the modification lock is acquired, and releases the lock in
        /// finally only if it was taken. When the lock is not acquired, nothing is written and no
        /// error is raised.
        /// </summary>
        private static void SetConfigItem_(IConfiguration config, string itemName, object newVal)
        {
            bool isLocked = false;

            try
            {
                isLocked = config.AcquireModificationLock();
                if (isLocked)
                {
                    config[itemName] = newVal;
                }
            }
            finally
            {
                if (isLocked)
                {
                    config.ReleaseModificationLock();
                }
            }
        }

        /// <summary>
        /// Builds the device access key mail: description, then notes only when they are not empty,
        /// then the key, then the UTC grant time. Lines are separated by percent-encoded line
        /// breaks.
        /// </summary>
        private void SendDeviceAccessKeyByEmail_(string response, string notes)
        {
            StringBuilder EMailBody = new StringBuilder();
            DateTimeFormatInfo dateTimeFormatInfo = new DateTimeFormatInfo();
            dateTimeFormatInfo.FullDateTimePattern = LocalizationUtils.GetString(resourceManager_, Strings.GrantDeviceAccessKey_DateFormat);
            dateTimeFormatInfo.DateSeparator = LocalizationUtils.GetString(resourceManager_, Strings.GrantDeviceAccessKey_DateSeperator);
            dateTimeFormatInfo.TimeSeparator = LocalizationUtils.GetString(resourceManager_, Strings.GrantDeviceAccessKey_TimeSeperator);

            EMailBody.AppendFormat("{0}{1}", LocalizationUtils.GetString(resourceManager_, Strings.GrantDeviceAccessKey_MailDescription), "%0A%0A");
            
            if (notes != string.Empty)
            {
                EMailBody.AppendFormat("{0}   {1}{2}", LocalizationUtils.GetString(resourceManager_, Strings.GrantDeviceAccessKey_NotesLabel), notes, "%0A%0A");
            }
            
            EMailBody.AppendFormat("{0}   {1}{2}", LocalizationUtils.GetString(resourceManager_, Strings.GrantDeviceAccessKey_DeviceAccessKeyLabel), response, "%0A%0A");
            EMailBody.AppendFormat("{0}   {1}", LocalizationUtils.GetString(resourceManager_, Strings.GrantDeviceAccessKey_GrantedAtLabel), DateTime.Now.ToUniversalTime().ToString(dateTimeFormatInfo.FullDateTimePattern, dateTimeFormatInfo));
           
            string subject = LocalizationUtils.GetString(resourceManager_, Strings.GrantDeviceAccessKey_MailSubject);

            mailLauncher_.SendEMail(null, subject, EMailBody.ToString());
        }

        /// <summary>
        /// Response callback for the device access key form; the server computes the key from the
        /// challenge and the notes.
        /// </summary>
        private string[] GrantDeviceAccessKey_(string[] challenge, string notes)
        {
            return settingsManager_.ComputeDeviceAccessKey(challenge, notes);
        }
        #endregion

        #region Branding

        private void UpdateBrandedFeatures_()
        {
            // Convert.ToBoolean treats a null branding text as false and accepts "true" or "false"
            // in any case; any other text throws FormatException.
            bool showAuditor = Convert.ToBoolean(BrandingUtils.GetText("ShowAuditor"));
            Feature auditorFeature = FeatureManager.GetFeature("AuditDevices");
            // The auditor feature is changed only when it is registered.
            if (auditorFeature != null)
            {
                auditorFeature.Available = showAuditor;
            }

            // The menu item is looked up by the names Tools and AuditDevices from the menu
            // configuration and hidden or shown to match the branding setting.
            menu_.MenuItems["Tools"].MenuItems["AuditDevices"].Visible = showAuditor;
        }

        #endregion

        #region Designer


        // required designer variable
        private System.Windows.Forms.Panel pnlWorldButtons_;
        /// <summary>
        /// Holds every world control; the card layout shows one of them at a time.
        /// </summary>
        private System.Windows.Forms.Panel pnlWorldsContainer_;
        /// <summary>
        /// Shows one world control at a time, filling pnlWorldsContainer_; its card names are the
        /// worlds' WorldName values.
        /// </summary>
        private CardLayout worldsLayout_;
        private ImageList tabsImageList_;

        /// <summary>
        /// Holds one button per world; clicks arrive in worldsButtonsPanel_ButtonClicked_ with the
        /// button name.
        /// </summary>
        private WorldsButtonsPanel worldsButtonsPanel_;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer container is released here; the world controls are disposed by
            // CloseAllWorlds.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.pnlWorldButtons_ = new System.Windows.Forms.Panel();
            this.tabsImageList_ = new System.Windows.Forms.ImageList(this.components);
            this.pnlWorldsContainer_ = new System.Windows.Forms.Panel();
            this.worldsLayout_ = new Syncfusion.Windows.Forms.Tools.CardLayout(this.components);
            this.worldsButtonsPanel_ = new Caltavex.Protector.Admin.UI.Worlds.Controls.WorldsButtonsPanel();
            this.pnlWorldButtons_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.worldsLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlWorldButtons_
            // 
            this.pnlWorldButtons_.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.pnlWorldButtons_.Controls.Add(this.worldsButtonsPanel_);
            this.pnlWorldButtons_.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlWorldButtons_.Location = new System.Drawing.Point(0, 0);
            this.pnlWorldButtons_.Name = "_pnlWorldButtons";
            this.pnlWorldButtons_.Size = new System.Drawing.Size(644, 46);
            this.pnlWorldButtons_.TabIndex = 0;
            // 
            // tabsImageList_
            // 
            this.tabsImageList_.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.tabsImageList_.ImageSize = new System.Drawing.Size(26, 26);
            this.tabsImageList_.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // pnlWorldsContainer_
            // 
            this.pnlWorldsContainer_.BackColor = System.Drawing.SystemColors.Control;
            this.pnlWorldsContainer_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWorldsContainer_.Location = new System.Drawing.Point(0, 46);
            this.pnlWorldsContainer_.Name = "_pnlWorldsContainer";
            this.pnlWorldsContainer_.Size = new System.Drawing.Size(644, 366);
            this.pnlWorldsContainer_.TabIndex = 1;
            // 
            // worldsLayout_
            // 
            this.worldsLayout_.ContainerControl = this.pnlWorldsContainer_;
            this.worldsLayout_.LayoutMode = Syncfusion.Windows.Forms.Tools.CardLayoutMode.Fill;
            // 
            // worldsButtonsPanel_
            // 
            this.worldsButtonsPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.worldsButtonsPanel_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.worldsButtonsPanel_.Location = new System.Drawing.Point(0, 0);
            this.worldsButtonsPanel_.Name = "_worldsButtonsPanel";
            this.worldsButtonsPanel_.Size = new System.Drawing.Size(644, 46);
            this.worldsButtonsPanel_.TabIndex = 0;
            // 
            // DLPManagementConsole
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlWorldsContainer_);
            this.Controls.Add(this.pnlWorldButtons_);
            this.Name = "DLPManagementConsole";
            this.Size = new System.Drawing.Size(644, 412);
            this.pnlWorldButtons_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.worldsLayout_)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
    }
}
