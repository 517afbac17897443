/*
 * Serves the console updater install page: on load it asks the management server over remoting for
 * its culture, falling back to en-US, then fills labels and links with localized strings and with
 * URLs derived from the request URL, gives them one font and sets a cookie holding the manifests
 * URL. Page_Load relies on the constructor having already loaded configuration, tracing,
 * localization, branding and the resource manager. Render wraps the controls' output in an
 * html/body frame built from embedded, localized text templates. A static constructor installs a
 * process-wide certificate check.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Resources;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Drawing;
using System.IO;
using Caltavex.Utils.Config;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Resources;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
    public class ConsoleUpdaterInstallPage : System.Web.UI.Page
    {
        #region Resources

        /// <summary>
        /// Keys for LocalizationUtils.GetString in Page_Load; each value equals its name and must
        /// match a resource entry of that name.
        /// </summary>
        public abstract class ResourceKeys
        {
            public const string TITLE_LABEL_TEXT = "TITLE_LABEL_TEXT";
            
            public const string MANAGEMENT_CONSOLE = "MANAGEMENT_CONSOLE";
            
            public const string DOTNET_LABEL_TEXT = "DOTNET_LABEL_TEXT";

            public const string DOTNET_LINK_LABEL_TEXT = "DOTNET_LINK_LABEL_TEXT";

            public const string DOTNET_LINK_URL = "DOTNET_LINK_URL";

            public const string DOTNET35_LINK_LABEL_TEXT = "DOTNET35_LINK_LABEL_TEXT";

            public const string DOTNET35_LINK_URL = "DOTNET35_LINK_URL";

            public const string DOWNLOAD_LABEL = "DOWNLOAD_LABEL";
            public const string DOWNLOAD_LINK_LABEL = "DOWNLOAD_LINK_LABEL";
            public const string CONNECTION_LABEL = "CONNECTION_LABEL";
       
            public const string INSTALLATION_BULLET = "INSTALLATION_BULLET";
            public const string PREREQUISITE_BULLET = "PREREQUISITE_BULLET";
            public const string SERVER_DETAILS_BULLET = "SERVER_DETAILS_BULLET";
            
            public const string SERVER_HOST_LABEL = "SERVER_HOST_LABEL";
            public const string SERVER_PORT_LABEL = "SERVER_PORT_LABEL";
        }

        public abstract class BrandingKeys
        {
            public const string INSTALLATION_SITE_BACK_IMAGE = "INSTALLATION_SITE_BACK_IMAGE";
            public const string INSTALLATION_SITE_TOP_BANNER = "INSTALLATION_SITE_TOP_BANNER";
        }

        #endregion

        #region Constants and enums

        /// <summary>
        /// CSS style keys that SetWebControlFont_ passes to control.Style.Add.
        /// </summary>
        public abstract class StyleProperties
        {
            public const string FontName = "Font-Names";
            public const string FontSize = "Font-Size";
        }

        #endregion

        #region Static Members

        /// <summary>
        /// Runs once per AppDomain before the first page instance; ServicePointManager's callback
        /// is global, so it applies to every SSL connection the process makes through it, not only
        /// this page's.
        /// </summary>
        static ConsoleUpdaterInstallPage()
        {
            // used to enable SSL connections
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate_);
        }


        /// <summary>
        /// Accepts a certificate only when no policy error (name mismatch, chain error or missing
        /// certificate) was reported; any error makes the SSL handshake fail.
        /// </summary>
        static bool ValidateServerCertificate_(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Opened in the constructor from the "&lt;assembly name&gt;.Strings" resource; supplies
        /// every label text and localizes the HTML templates in Render.
        /// </summary>
        private ResourceManager resourceManager_;
        private Tracer tracer_;
        /// <summary>
        /// Server configuration section "consoleUpdaterSite"; Page_Load reads its callbackPort
        /// entry.
        /// </summary>
        IConfiguration config_;

        /// <summary>
        /// ASP.NET binds these protected fields to the markup controls of the same ID; the Label
        /// and HyperLink ones get text in Page_Load and a font in SetFont_.
        /// </summary>
        protected System.Web.UI.WebControls.Image titleImage_;
        protected System.Web.UI.WebControls.Image installationBulletImage_;
        protected System.Web.UI.WebControls.Image prerequisiteBulletImage_;
        protected System.Web.UI.WebControls.Image serverDetailsImage_;
        protected Label installationBulletLabel_;
        protected Label prerequisiteBulletLabel_;
        protected Label downloadLabel_;
        protected Label downloadLinkLabel_;
        protected HyperLink downloadLink_;
        protected Label dotNetLabel_;
        protected Label dotNetLinkLabel_;
        protected HyperLink dotNetLink_;
        protected Label dotNet35LinkLabel_;
        protected HyperLink dotNet35Link_;
        protected Label connectionLabel_;
        protected Label serverHostLabel_;
        protected Label serverHost_;
        protected Label serverPortLabel_;
        protected Label serverPort_;
        protected Label serverDetailsBulletLabel_;

        #endregion

        #region Constructor

        /// <summary>
        /// Localization and branding are configured from the backend server assembly before the
        /// page's own resource manager is opened, and SetAppFonts takes resourceManager_, so it
        /// must follow OpenResource. An exception here, such as Assembly.LoadFrom not finding the
        /// DLL in BinDirectory, propagates out of the constructor and fails the request.
        /// </summary>
        public ConsoleUpdaterInstallPage()
		{
            config_ = ServerConfigurationUtils.GetServerConfig("consoleUpdaterSite");
            tracer_ = TracerFactory.GetTracer(typeof(ConsoleUpdaterInstallPage));
            Assembly webServerAssembly = Assembly.LoadFrom(Path.Combine(ManagementServerConstants.BinDirectory, "Caltavex.Backend.Server.dll"));
            
            ServerConfigurationUtils.ConfigureLocalizationUtils(tracer_, webServerAssembly);
            ServerConfigurationUtils.ConfigureAppBranding(tracer_, webServerAssembly);

            // Create assembly resource manager and set it to the localization utils
            resourceManager_ = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");

            ServerConfigurationUtils.SetAppFonts(resourceManager_, tracer_);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gives all sixteen labels and links the same font; the four image controls are left out.
        /// Called at the end of Page_Load, after the texts are set.
        /// </summary>
        private void SetFont_()
        {
            Font font = LocalizationUtils.HugeFont;
            
            SetWebControlFont_(installationBulletLabel_, font);
            SetWebControlFont_(prerequisiteBulletLabel_, font);
            SetWebControlFont_(downloadLabel_, font);
            SetWebControlFont_(downloadLinkLabel_, font);
            SetWebControlFont_(downloadLink_, font);

            SetWebControlFont_(dotNetLabel_, font);
            SetWebControlFont_(dotNetLink_, font);
            SetWebControlFont_(dotNet35Link_, font);
            SetWebControlFont_(dotNet35LinkLabel_, font);
            SetWebControlFont_(dotNetLinkLabel_, font);

            SetWebControlFont_(connectionLabel_, font);
            SetWebControlFont_(serverHostLabel_, font);
            SetWebControlFont_(serverHost_, font);
            SetWebControlFont_(serverPortLabel_, font);
            SetWebControlFont_(serverPort_, font);
            

            SetWebControlFont_(serverDetailsBulletLabel_, font);

        }

        private void Page_Load(object sender, EventArgs e)
        {
            // Gets the request
            tracer_.Info("Handling {0} request from {1}", Request.RequestType, Request.UserHostAddress);

            string localizationCultureName = null;
            try
            {
                // The unboxing cast throws if the configured value is not a boxed int; that, or
                // any remoting failure in the next calls, reaches the catch, and the page falls
                // back to en-US instead of failing.
                int callbackPort = (int)config_["callbackPort"];
                ServerRemotingUtils.RegisterPublisherClientChannel(tracer_, callbackPort);
                ILocalServicePublisher publisher = ServerRemotingUtils.GetLocalServicePublisher(tracer_);
                RemotingUtils.AssignNetworkCredentialToChannel(publisher, null);

                // Get the Management Server Culture name
                localizationCultureName = publisher.CultureName;
                tracer_.Info("Management Server culture is {0}", localizationCultureName);
                
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to obtain server culture. Using 'en-US'");
                localizationCultureName = "en-US";
            }

            
            // CreateSpecificCulture maps a neutral name to a specific one, e.g. "fr" to "fr-FR";
            // an unrecognized name from the server throws here, outside the try, and fails the
            // page. The culture set here drives every later GetString call and the cookie's
            // language.
            LocalizationUtils.CultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture(localizationCultureName);

            string consoleUpdaterUrl;
            string manifestsUrl;
            string consoleMsiUrl;
            string serverHost;
            int serverPort;

            GetUrls_(out consoleUpdaterUrl, out manifestsUrl, out consoleMsiUrl, out serverHost, out serverPort);

            tracer_.Info("Update manifests URL is '{0}'", manifestsUrl);

            // productDotNetName is passed as the extra argument to GetString for the
            // DOTNET_LABEL_TEXT and DOWNLOAD_LABEL strings.
            string productName = BrandingUtils.GetText("PRODUCT_NAME");
            string consoleName = LocalizationUtils.GetString(resourceManager_, ResourceKeys.MANAGEMENT_CONSOLE);
            string productDotNetName = productName + " " + consoleName;


            installationBulletLabel_.Text = LocalizationUtils.GetString(resourceManager_, ResourceKeys.INSTALLATION_BULLET, productName);
            prerequisiteBulletLabel_.Text = LocalizationUtils.GetString(resourceManager_, ResourceKeys.PREREQUISITE_BULLET);
            serverDetailsBulletLabel_.Text = LocalizationUtils.GetString(resourceManager_, ResourceKeys.SERVER_DETAILS_BULLET);

            dotNetLabel_.Text = LocalizationUtils.GetString(resourceManager_, ResourceKeys.DOTNET_LABEL_TEXT, productDotNetName);
            dotNetLinkLabel_.Text = LocalizationUtils.GetString(resourceManager_, ResourceKeys.DOTNET_LINK_LABEL_TEXT);

            string dotNetlinkUrl = LocalizationUtils.GetString(resourceManager_, ResourceKeys.DOTNET_LINK_URL);
            dotNetLink_.Text = dotNetlinkUrl;
            dotNetLink_.NavigateUrl = dotNetlinkUrl;

            dotNet35LinkLabel_.Text = LocalizationUtils.GetString(resourceManager_, ResourceKeys.DOTNET35_LINK_LABEL_TEXT);
            string dotNet35linkUrl = LocalizationUtils.GetString(resourceManager_, ResourceKeys.DOTNET35_LINK_URL);
            dotNet35Link_.Text = dotNet35linkUrl;
            dotNet35Link_.NavigateUrl = dotNet35linkUrl;

            downloadLabel_.Text = LocalizationUtils.GetString(resourceManager_, ResourceKeys.DOWNLOAD_LABEL, productDotNetName);
            downloadLinkLabel_.Text = LocalizationUtils.GetString(resourceManager_, ResourceKeys.DOWNLOAD_LINK_LABEL);
            // HyperLink renders Text without encoding, so the request-derived URL is HTML-encoded
            // for display while NavigateUrl keeps the raw form.
            downloadLink_.Text = HttpUtility.HtmlEncode(consoleMsiUrl);
            downloadLink_.NavigateUrl = consoleMsiUrl;

            connectionLabel_.Text = LocalizationUtils.GetString(resourceManager_, ResourceKeys.CONNECTION_LABEL);
            serverHostLabel_.Text = LocalizationUtils.GetString(resourceManager_, ResourceKeys.SERVER_HOST_LABEL);
            serverHost_.Text = serverHost;
            serverPortLabel_.Text = LocalizationUtils.GetString(resourceManager_, ResourceKeys.SERVER_PORT_LABEL);
            serverPort_.Text = serverPort.ToString();

            SetFont_();

            // Save the manifests URL so its possible to start system tray with this URL
            // from the Console MSI Custom Action
            HttpCookie manifestsUrlCookie = new HttpCookie("ManagementServerManifestUri", ConsoleInitUtils.SetUriLangAttribute(manifestsUrl, LocalizationUtils.CultureInfo.Name));
            // Seven days from server local time; without Expires this would be a session cookie,
            // dropped when the browser closes.
            manifestsUrlCookie.Expires = DateTime.Now.AddDays(7);
            Response.AppendCookie(manifestsUrlCookie);
        }

        /// <summary>
        /// E.g. a font whose SizeInPoints is 14 gets the Font-Size value "14pt".
        /// </summary>
        private void SetWebControlFont_(WebControl control, Font font)
        {
            control.Style.Add(StyleProperties.FontName, font.Name);
            control.Style.Add(StyleProperties.FontSize, String.Format("{0}pt", font.SizeInPoints.ToString()));
        }

        private void GetUrls_(out string consoleUpdaterUrl, out string manifestsUrl, out string consoleMsiUrl, out string hostName, out int port)
        {
            Uri uri = new Uri(Request.Url.ToString());

            consoleUpdaterUrl = uri.ToString();


            string urlPath = String.Empty;
            int lastPagePathIndex = consoleUpdaterUrl.LastIndexOf(@"/");
            // With no slash urlPath stays empty and the results become root-relative, such as "/"
            // plus the manifests page name.
            if (-1 != lastPagePathIndex)
            {
                urlPath = consoleUpdaterUrl.Substring(0, lastPagePathIndex);
            }
            manifestsUrl = urlPath + @"/" + ManagementServerConstants.ConsoleUpdaterManifestsGeneratorPageName;

            consoleMsiUrl = urlPath + @"/" + ManagementServerConstants.ConsoleInstallDirectoryName + @"/" + LocalizationUtils.GetLocalizedFileName(ManagementServerConstants.ConsoleMsiName);
            
            hostName = uri.Host;
            port = uri.Port;
        }

        /// <summary>
        /// Writes the html and body tags itself, with the head.txt and style.txt templates between
        /// them and the page's own control output inside body; both templates pass through Localize
        /// with resourceManager_ first.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            const string HTML_SUB_DIR = "HTML.";
            string rootHtmlScript = typeof(ConsoleUpdaterInstallPage).Namespace + "." + HTML_SUB_DIR;

            StreamReader headStream = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(rootHtmlScript + "head.txt"));
            string htmlHead = LocalizationUtils.Localize(headStream.ReadToEnd(), resourceManager_);

            StreamReader styleStream = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(rootHtmlScript + "style.txt"));
            string htmlStyle = LocalizationUtils.Localize(styleStream.ReadToEnd(), resourceManager_);

            writer.WriteFullBeginTag("html");
            writer.Write(htmlHead);
            writer.Write(htmlStyle);
            writer.WriteFullBeginTag("body");
            writer.WriteLine("");

            base.Render(writer);

            writer.WriteEndTag("body");
            writer.WriteEndTag("html");
        }
		
		#endregion

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent subscribes Page_Load to Load; it is the only place in this code
        /// where that handler is attached.
        /// </summary>
        override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
    }
}
