using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Principal;

using Caltavex.Backend.Console.Device;
using Caltavex.Backend.Console.Reporting;
using Caltavex.Common.Device;
using Caltavex.Common.Domain;
using Caltavex.Common.Login;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Queries;
using Caltavex.Common.Reporting;
using Caltavex.Protector.Admin.App.UI.Controls;
using Caltavex.UI.Common.Controls.Login;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;

namespace Caltavex.Protector.Admin.App.ManagementConsole
{
    /// <summary>
    /// Joins the console program to its management server, step by step as the program starts:
    /// tracing and the configuration (consoleconfig.xml beside the program), resources, branding
    /// and fonts, the connection (managementserver.txt beside the program), the user's login, the
    /// session's services in the container's "commonServiceRegistry", the console control's
    /// initialization and, at the end, the logout.
    /// </summary>
    public static partial class ConsoleUtilizer
    {
        /// <summary>How a login ended.</summary>
        public enum LoginStatus
        {
            /// <summary>The console may start.</summary>
            Success,
            /// <summary>The login failed; the failure was shown.</summary>
            Failed,
            /// <summary>The user cancelled the login.</summary>
            Cancel
        }

        /// <summary>How the console's initialization ended.</summary>
        public enum InitStatus
        {
            /// <summary>The console is ready to show.</summary>
            Success,
            /// <summary>The initialization failed; the failure was shown.</summary>
            Failed
        }

        private const string CONFIG_FILE_NAME_ = "consoleconfig.xml";
        private const string DEFAULT_CULTURE_NAME_ = "en-US";
        private const string SERVICE_REGISTRY_KEY_ = "commonServiceRegistry";

        private delegate SecuredObject ManagerGetter_(IIdentity identity, out KeepAliveSponsor keepAliveSponsor);

        private static Tracer tracer_;
        private static IConfiguration config_;
        private static ResourceManager resourceManager_;
        private static Connection connection_;
        private static IManagementServer managementServer_;
        private static ManagementServerLogin login_;
        private static IIdentity identity_;
        private static readonly List<KeepAliveTrigger> keepAlives_ = new List<KeepAliveTrigger>();

        #region Start steps

        /// <summary>
        /// The assembly holding the brand resources (the program's).
        /// </summary>
        public static Assembly BrandAssembly { get; set; }

        /// <summary>
        /// The assembly holding the program's string resources.
        /// </summary>
        public static Assembly ResourceAssembly { get; set; }

        /// <summary>
        /// Sets up tracing from the console's configuration file (its &lt;tracer&gt; element),
        /// watching the file for changes; tracers handed out before write to the new log too.
        /// </summary>
        public static void ObtainTracer()
        {
            TracerFactory.Configure(ConsoleFile_(CONFIG_FILE_NAME_), true);
            tracer_ = TracerFactory.GetTracer(typeof(ConsoleUtilizer));
        }

        /// <summary>
        /// Reads the console's configuration and sets up localization, branding, the application
        /// fonts (from this assembly's strings), the certificate policy and the remoting channel.
        /// </summary>
        public static void ConfigureIntialConsoleResources()
        {
            config_ = new ReadOnlyXmlFileBasedConfiguration(ConsoleFile_(CONFIG_FILE_NAME_));
            ConsoleInitUtils.ConfigureLocalizationUtils(tracer_, config_, ResourceAssembly);
            ConsoleInitUtils.ConfigureBrandingUtils(tracer_, config_, BrandAssembly);
            resourceManager_ = LocalizationUtils.OpenResource(typeof(ConsoleUtilizer).Assembly.GetName().Name + ".Strings");
            ConsoleInitUtils.SetAppFonts(resourceManager_, tracer_);
            ConsoleInitUtils.SetCertificateApprovalPolicy(tracer_, config_);
            if ((bool)config_[ConsoleInitConstants.ConfigItems.UseBinaryFormatterBoolean])
            {
                ConsoleInitUtils.RegisterBinaryChannel(tracer_);
            }
        }

        /// <summary>
        /// The culture of the console: the server's, as the connection file holds it, else en-US.
        /// </summary>
        public static string CultureInfoName
        {
            get
            {
                return Connection.GetCustomAttribute(ConsoleInitConstants.CustomConnectionAttributes.CultureName) ?? DEFAULT_CULTURE_NAME_;
            }
        }

        /// <summary>
        /// Where the management server is: the connection file beside the program, or, without
        /// one, http on port 80 of a host still to be asked for.
        /// </summary>
        public static Connection Connection
        {
            get
            {
                if (connection_ == null)
                {
                    Connection connection = new Connection();
                    connection.Protocol = "http";
                    connection.Port = 80;
                    connection.AppName = BrandingUtils.BrandingConstants.IIS_CONSOLE_APPLICATION_NAME;
                    string file = ConsoleFile_(ConsoleInitConstants.ConnectionFileName);
                    if (File.Exists(file))
                    {
                        connection.Load(file);
                    }
                    connection_ = connection;
                }
                return connection_;
            }
        }

        /// <summary>
        /// The role the user logged in with; empty when the server chose it or nobody logged in.
        /// </summary>
        public static string RoleName
        {
            get { return login_ == null ? string.Empty : login_.RoleName; }
        }

        /// <summary>
        /// Logs the user in to the management server and registers the session's services. An
        /// interactive login asks for the server when no connection file names one, then shows the
        /// login dialog; a login that is not interactive starts the console without a login: each
        /// server service is then there but refuses every call for want of a logged-in user.
        /// </summary>
        public static LoginStatus Login(bool interactive)
        {
            try
            {
                Connection connection = Connection;
                if (interactive)
                {
                    StartupWaitForm.CloseWaitForm();
                }
                if (string.IsNullOrEmpty(connection.Host))
                {
                    connection.Host = Dns.GetHostName();
                    if (interactive && !AskConnection_(connection))
                    {
                        return LoginStatus.Cancel;
                    }
                }

                string observedServerAddress;
                managementServer_ = ConsoleInitUtils.GetManagementServer(tracer_, (string)config_[ConsoleConfigItems.ManagementServerUriString],
                                                                         connection, out observedServerAddress, config_);
                login_ = new ManagementServerLogin(tracer_, config_, managementServer_, Dns.GetHostName(), connection);

                IServiceRegistry registry = new BasicServiceRegistry();
                DIUtils.AddDependencyInstance<IServiceRegistry>(SERVICE_REGISTRY_KEY_, registry);
                DIUtils.AddDependencyInstance(typeof(AccessRightsValidator).Name, new AccessRightsValidator(login_));
                DIUtils.AddDependencyInstance(typeof(Tracer).Name, tracer_);

                if (!interactive)
                {
                    tracer_.Info("Starting the console without a login to {0}", observedServerAddress);
                }
                else
                {
                    if (!ShowLoginForm_(connection))
                    {
                        return LoginStatus.Cancel;
                    }
                    login_.ApplyLoggedInIdentityToThread();
                    identity_ = login_.GetLoggedInPrincipal().Identity;
                    tracer_.Info("Logged in to {0} as {1}", observedServerAddress, identity_.Name);
                }
                RegisterServices_(registry);
                return LoginStatus.Success;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to log in to the management server");
                MessageBoxUtils.ShowError(resourceManager_, e, ExceptionUtils.GetMessage(e));
                return LoginStatus.Failed;
            }
        }

        /// <summary>
        /// Logs the user out of the management server and stops keeping the session's services
        /// alive.
        /// </summary>
        public static void Disconnect()
        {
            foreach (KeepAliveTrigger keepAlive in keepAlives_)
            {
                keepAlive.Dispose();
            }
            keepAlives_.Clear();
            IIdentity identity = identity_;
            identity_ = null;
            if (identity != null)
            {
                managementServer_.Logout(identity);
            }
        }

        #endregion

        #region Services

        /// <summary>
        /// Registers the services of the session: each manager of the server behind the adapter
        /// that reports its failures, the licence, the data sources of queries and the inspection
        /// configurations of the policy world.
        /// </summary>
        private static void RegisterServices_(IServiceRegistry registry)
        {
            ISettingsManager settingsManager = new SettingsManagerErrorsAdapter(Manager_<ISettingsManager>(managementServer_.GetSettingsManager), tracer_);
            registry.RegisterService(settingsManager);
            registry.RegisterService<ILicensingInfo>(identity_ == null ? new LicensingInfo() : settingsManager.LicensingInfo);
            registry.RegisterService(new SecureDeviceManagerErrorsAdapter(tracer_, Manager_<ISecureDeviceManager>(managementServer_.GetSecureDeviceManager)));
            registry.RegisterService(new SecureDeviceProviderManagerErrorsAdapter(tracer_, Manager_<ISecureDeviceProviderManager>(managementServer_.GetSecureDeviceProviderManager)));
            // The reports the server sends (zipped) are extracted for the report windows into the console's Reports folder.
            registry.RegisterService(new ReportingManagerErrorsAdapter(tracer_, new ReportingManagerClient(Manager_<IReportingManager>(managementServer_.GetReportingManager),
                tracer_, Path.GetTempPath(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConsoleInitConstants.ReportsDirectoryName))));
            if (identity_ != null)
            {
                Query.DatasourceConfig = settingsManager.DataSourceConfig;
                IConfiguration serverConfig = settingsManager.ServerConfig;
                DIUtils.AddDependencyInstance("ChannelsConfig", new ChannelsConfig((string)serverConfig[ServerConfigItems.ChannelsConfig]));
                DIUtils.AddDependencyInstance("DataFingerprintsConfig", new FingerPrintsConfig((string)serverConfig[ServerConfigItems.DataFingerPrintsConfigString]));
            }
            else
            {
                // Without a login the server's data sources are unknown: the logs world has none.
                Query.DatasourceConfig = new DataSourceConfig(new Dictionary<DataSource.Types, DataSource>());
            }
            RegisterWorldServices_(registry, settingsManager);
        }

        /// <summary>
        /// Registers the services of policies, domains and logs and what the worlds are built with.
        /// </summary>
        static partial void RegisterWorldServices_(IServiceRegistry registry, ISettingsManager settingsManager);

        /// <summary>
        /// The manager of the session, kept alive as long as the session; without a login, one that
        /// refuses every call.
        /// </summary>
        private static T Manager_<T>(ManagerGetter_ getter)
        {
            if (identity_ == null)
            {
                return (T)new NoLoginProxy_(typeof(T)).GetTransparentProxy();
            }
            KeepAliveSponsor sponsor;
            T manager = (T)getter(identity_, out sponsor).Unwrap();
            RemotingUtils.AssignNetworkCredentialToChannel(manager, null);
            RemotingUtils.AssignNetworkCredentialToChannel(sponsor, null);
            keepAlives_.Add(new KeepAliveTrigger(sponsor, typeof(T).Name, (int)config_[ConsoleConfigItems.KeepAliveTimeoutRatioInt32]));
            return manager;
        }

        /// <summary>
        /// A server manager of a console started without a login: every call fails with
        /// Errors.NO_LOGGED_ON_PRINCIPAL_FOUND.
        /// </summary>
        private class NoLoginProxy_ : RealProxy
        {
            public NoLoginProxy_(Type type) : base(type)
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                if (call.MethodName == "GetOrganizationHierarchy")
                {
                    // No directory is known without a login: the domain trees get an empty organization.
                    return new ReturnMessage(new DirectoryObject[0], new object[] { call.Args[0], new uint[0] }, 2, call.LogicalCallContext, call);
                }
                return new ReturnMessage(new SOperationAbortedException(Errors.NO_LOGGED_ON_PRINCIPAL_FOUND), call);
            }
        }

        #endregion

        #region Dialogs

        /// <summary>
        /// Asks for the server's host and port and keeps them in the connection file.
        /// </summary>
        private static bool AskConnection_(Connection connection)
        {
            using (ConnectionForm form = new ConnectionForm())
            {
                form.Font = LocalizationUtils.NormalFont;
                form.Localize();
                form.Host = connection.Host;
                form.Port = connection.Port;
                form.ShowInTaskbar = true;
                if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }
                connection.Host = form.Host;
                connection.Port = form.Port;
            }
            SaveConnection_(connection);
            return true;
        }

        /// <summary>
        /// Shows the login dialog until the user logs in (true) or cancels (false); the user's
        /// name and domain are kept in the connection file for the next start.
        /// </summary>
        private static bool ShowLoginForm_(Connection connection)
        {
            using (LoginForm form = new LoginForm())
            {
                form.Font = LocalizationUtils.NormalFont;
                form.Text = BrandingUtils.GetText("PRODUCT_NAME");
                form.BackgroundImage = Image.FromStream(new MemoryStream(BrandingUtils.GetImage("WAIT_FORM_BACKGROUND")));
                form.ServerLabelText = LocalizationUtils.GetString(resourceManager_, "LoginForm_Server");
                form.UserNameText = LocalizationUtils.GetString(resourceManager_, "LoginForm_UserName");
                form.UserPasswordText = LocalizationUtils.GetString(resourceManager_, "LoginForm_Password");
                form.UserDomainText = LocalizationUtils.GetString(resourceManager_, "LoginForm_Domain");
                form.LoginButtonText = LocalizationUtils.GetString(resourceManager_, "LoginForm_Login");
                form.CancelButtonText = LocalizationUtils.GetString(resourceManager_, "LoginForm_Cancel");
                form.ServerNameLabelText = connection.Host;
                form.UserNameTextBoxText = connection.GetCustomAttribute(ConsoleInitConstants.CustomConnectionAttributes.UserName) ?? Environment.UserName;
                form.DomainTextBoxText = connection.GetCustomAttribute(ConsoleInitConstants.CustomConnectionAttributes.UserDomain) ?? Environment.UserDomainName;
                form.Login = login_;
                form.OnLoginError += LoginForm_OnLoginError_;

                string userName, userDomain, password;
                if (!form.Execute(out userName, out userDomain, out password))
                {
                    return false;
                }
                connection.SetCustomAttribute(ConsoleInitConstants.CustomConnectionAttributes.UserName, userName.Trim());
                connection.SetCustomAttribute(ConsoleInitConstants.CustomConnectionAttributes.UserDomain, userDomain.Trim());
            }
            SaveConnection_(connection);
            return true;
        }

        /// <summary>
        /// Shows why the login failed; the dialog stays open for another try.
        /// </summary>
        private static void LoginForm_OnLoginError_(object sender, Exception ex, string domain, string user, string password, out bool tryAgain)
        {
            tracer_.Warning(ex, "Login of {0}\\{1} failed", domain, user);
            MessageBoxUtils.ShowError(resourceManager_, ex, ExceptionUtils.GetMessage(ex));
            tryAgain = false;
        }

        #endregion

        private static void SaveConnection_(Connection connection)
        {
            try
            {
                connection.Save(ConsoleFile_(ConsoleInitConstants.ConnectionFileName));
            }
            catch (Exception e)
            {
                tracer_.Warning(e, "Failed to write the connection file");
            }
        }

        private static string ConsoleFile_(string fileName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }
    }
}
