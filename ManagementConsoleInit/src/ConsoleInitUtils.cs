/*
 * Prepares the process-wide state a console application needs before it works with the management
 * server. It registers a binary HTTP remoting channel, sets certificate validation, picks a folder
 * or assembly as the localization and branding resource source, loads shared fonts and creates a
 * remote server proxy. Each method reads an IConfiguration or a ResourceManager and writes into
 * static holders (ChannelServices, ServicePointManager, LocalizationUtils, BrandingUtils) instead
 * of returning state. The one resourcesDirectory setting decides the resource source for both
 * localization and branding.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Resources;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization.Formatters;
using System.Security.Cryptography.X509Certificates;

using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;

namespace Caltavex
{
	/// <summary>
	/// Utility class for console applications.
	/// Contains static functions shared between the different console
	/// applications.
	/// </summary>
	public abstract class ConsoleInitUtils
	{
		/// <summary>
		/// Registers binary channel with the low deserialization type filter level.
		/// </summary>
		/// <param name="tracer">The tracer.</param>
		public static void RegisterBinaryChannel(Tracer tracer)
		{
			tracer.Info("Registering binary channel");
			BinaryServerFormatterSinkProvider serverControllerSink = new BinaryServerFormatterSinkProvider();
			// TypeFilterLevel.Low limits which types the server-side formatter will deserialize
			// from incoming binary messages.
			serverControllerSink.TypeFilterLevel = TypeFilterLevel.Low;
			BinaryClientFormatterSinkProvider clientControllerSink = new BinaryClientFormatterSinkProvider();
			// Outgoing calls pass through the binary formatter and then
			// ResponseReadingSinkProvider before reaching the HTTP transport.
			clientControllerSink.Next = new ResponseReadingSinkProvider(); // Mono's HTTP channel leaves responses open

			// Remoting refuses to register two channels with the same name, so a second call to
			// this method throws because 'HttpBinary' is already registered.
			IDictionary props = new Hashtable(1);
			props.Add("name", "HttpBinary");
			IChannel httpBinaryChannel = new HttpChannel(props, clientControllerSink, serverControllerSink);
			ChannelServices.RegisterChannel(httpBinaryChannel, false);
			tracer.Info("Registered binary channel");
		}

		/// <summary>
		/// Configures the application with respect to its acceptance of untrusted SSL certificates.
		/// </summary>
		/// <param name="tracer">The tracer.</param>
		/// <param name="config">The configuration.</param>
		public static void SetCertificateApprovalPolicy(Tracer tracer, IConfiguration config)
		{
			// The cast needs the stored value to be a boxed bool. Any other type makes the
			// unboxing throw before anything is logged.
			if ((bool)config[ConsoleInitConstants.ConfigItems.AllowUntrustedCertificatesBoolean])
			{
				tracer.Info("Configuring application to accept untrusted SSL certificates");
				// The callback is stored on ServicePointManager, so it covers every later HTTPS
				// request in the process, not only those to the management server.
				ServicePointManager.ServerCertificateValidationCallback = _AllowAllCertificates;
			}
			else
			{
				// Nothing is assigned in this branch, so whatever callback ServicePointManager
				// already holds stays in effect.
				tracer.Info("Configuring application to accept only trusted SSL certificates");
			}
		}

		/// <summary>
		/// Allow all certificates validation callback.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="certificate">The certificate.</param>
		/// <param name="chain">The chain.</param>
		/// <param name="sslPolicyErrors">The SSL policy errors.</param>
		/// <returns>Always true.</returns>
		private static bool _AllowAllCertificates(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			return true;
		}

		/// <summary>
		/// Configures the localization utilities for the use of the console application.
		/// </summary>
		/// <param name="tracer">The tracer.</param>
		/// <param name="config">The configuration.</param>
		/// <param name="resourceAssembly">The resource assembly.</param>
		public static void ConfigureLocalizationUtils(Tracer tracer, IConfiguration config, Assembly resourceAssembly)
		{
			// Trim makes a value of only spaces count as empty. A null value throws here because
			// Trim is called on it.
			string resourceDirectory = ((string)config[ConsoleInitConstants.ConfigItems.ResourcesDirectoryString]).Trim();
			// A non-empty folder takes precedence. The assembly is used only when no folder is
			// configured, and this method sets only one of the two properties.
			if (resourceDirectory.Length > 0)
			{
				tracer.Info("Configuring LocalizationUtils to search resources in resource folder '{0}'", resourceDirectory);
				LocalizationUtils.ResourceDirectory = resourceDirectory;
			}
			else
			{
				tracer.Info("Configuring LocalizationUtils to search resources in resource assembly '{0}'", resourceAssembly.FullName);
				LocalizationUtils.ResourceAssembly = resourceAssembly;
			}
			// The event is raised after the new source is set, so subscribers see the updated
			// configuration when notified.
			LocalizationUtils.FireDefaultConfigurationChanged();
		}

		/// <summary>
		/// Configures the localization utilities for the use of the console application (use calling assembly for as resource assembly).
		/// </summary>
		/// <param name="tracer">The tracer.</param>
		/// <param name="config">The configuration.</param>
		/// <remarks>Assumes that the <c>Assembly.GetCallingAssembly()</c> is the localization resource assembly.</remarks>
		public static void ConfigureLocalizationUtils(Tracer tracer, IConfiguration config)
		{
			// GetCallingAssembly runs inside this overload, so it yields the assembly of the code
			// that called this overload.
			ConfigureLocalizationUtils(tracer, config, Assembly.GetCallingAssembly());
		}

		/// <summary>
		/// Configures the branding utilities for the use of the console application.
		/// </summary>
		/// <param name="tracer">The tracer.</param>
		/// <param name="config">The config.</param>
		/// <param name="brandAssembly">The brand assembly.</param>
		public static void ConfigureBrandingUtils(Tracer tracer, IConfiguration config, Assembly brandAssembly)
		{
			// This is the same setting ConfigureLocalizationUtils reads, so one configured folder
			// switches both localization and branding to folder lookup.
			string resourceDirectory = ((string)config[ConsoleInitConstants.ConfigItems.ResourcesDirectoryString]).Trim();
			if (resourceDirectory.Length > 0)
			{
				tracer.Info("Configuring BrandingUtils to search resources in resource folder '{0}'", resourceDirectory);
				BrandingUtils.BrandDirectory = resourceDirectory;
			}
			else
			{
				tracer.Info("Configuring BrandingUtils to search resources in resource assembly '{0}'", brandAssembly.FullName);
				BrandingUtils.BrandAssembly = brandAssembly;
			}
			LocalizationUtils.FireDefaultConfigurationChanged(); //firing the configuration-changed event includes firing the children-events (the branding change)
		}

		/// <summary>
		/// Configures the branding utilities for the use of the console application (use calling assembly for as brand assembly).
		/// </summary>
		/// <param name="tracer">The tracer.</param>
		/// <param name="config">The configuration.</param>
		/// <remarks>Assumes that the <c>Assembly.GetCallingAssembly()</c> is the brand resource assembly.</remarks>
		public static void ConfigureBrandingUtils(Tracer tracer, IConfiguration config)
		{
			// As in the localization overload, the assembly used is that of the code calling this
			// overload.
			ConfigureBrandingUtils(tracer, config, Assembly.GetCallingAssembly());
		}

		/// <summary>
		/// Gets the management server.
		/// </summary>
		/// <param name="tracer">The tracer object.</param>
		/// <param name="managementServerUri">The management server URI.</param>
		/// <param name="connectionInfo">the connection information (protocol(secured/unsecured), hostname, port, application name).</param>
		/// <param name="observedServerAddress">The server address as observed by input info and management host's configurations.</param>
		/// <param name="config">The configuration.</param>
		public static IManagementServer GetManagementServer(Tracer tracer, string managementServerUri, Connection connectionInfo, out string observedServerAddress, IConfiguration config)
		{
			string hostName = connectionInfo.Host;
			int port = connectionInfo.Port;
			// Only the application name passes through BrandText. Host, port and protocol are used
			// exactly as given.
			string appName = BrandingUtils.BrandText(connectionInfo.AppName);
			string prot = connectionInfo.Protocol;
			string serverAddr = string.Format("{0}://{1}:{2}", prot, hostName, port);
			string serverUriPath = string.Format("{0}/{1}", serverAddr, appName);
			tracer.Info("Management Server URL is {0}", serverUriPath);

			//Get reference to management server from its connection URI
			string serverUri = string.Format("{0}/{1}", serverUriPath, managementServerUri);
			// Activator.GetObject only builds a proxy and does not contact the server. Connection
			// failures show up on the first call made through the returned object.
			IManagementServer managementServer = (IManagementServer)Activator.GetObject(typeof(IManagementServer), serverUri);
			// Both credential calls pass null. This one targets the proxy object, and the next one
			// targets the bare server address without the application path.
			RemotingUtils.AssignNetworkCredentialToChannel(managementServer, null);

			RemotingUtils.AssignNetworkCredentialToCaoChannel(serverAddr, null);
			// The out value holds only protocol, host and port, without the application name or
			// object URI.
			observedServerAddress = serverAddr; //Set the output observed address
			return managementServer;
		}

		/// <summary>
		/// Sets lang attribute in a given uri and returns the generated uri.
		/// </summary>
		/// <param name="uri">uri to add Uri attribute to.</param>
		/// <param name="cultureName">Culture name to add</param>
		/// <returns>The modified uri.</returns>
		public static string SetUriLangAttribute(string uri, string cultureName)
		{
			UriBuilder builder = new UriBuilder(uri);
			builder.Query = "lang=" + cultureName;
			return builder.Uri.ToString();
		}

		/// <summary>
		/// Sets the application fonts in the global repository.
		/// </summary>
		/// <param name="_mgr"><c>ResourceManager</c> object.</param>
		/// <param name="tracer">The tracer object.</param>
		public static void SetAppFonts(ResourceManager _mgr, Tracer tracer)
		{
			tracer.Info("Setting application font");
			// All five fonts are read and built before SetFonts is called. One bad value in any
			// size therefore means SetFonts is never reached, and LocalizationUtils keeps whatever
			// fonts it already had. Failures in resource lookup are caught here too, not only
			// parse errors.
			try
			{
				//font tiny
				string tinyFontFamily  = LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.TinyFontFamilyString);
				// Sizes parse with the invariant culture, so '8.25' works whatever the current
				// culture is. bool.Parse accepts only 'true' or 'false', ignoring case and
				// surrounding whitespace, and throws on anything else or on null.
				float tinyFontSize     = float.Parse(LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.TinyFontSizeFloat), CultureInfo.InvariantCulture);
				bool tinyFontBold      = bool.Parse(LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.TinyFontBoldBool));

				Font tinyFont          = _CreateFont(tinyFontFamily, tinyFontSize, tinyFontBold);

				//font small
				string smallFontFamily = LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.SmallFontFamilyString);
				float smallFontSize    = float.Parse(LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.SmallFontSizeFloat), CultureInfo.InvariantCulture);
				bool smallFontBold     = bool.Parse(LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.SmallFontBoldBool));

				Font smallFont         = _CreateFont(smallFontFamily, smallFontSize, smallFontBold);

				//font normal
				string normalFontFamily = LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.NormalFontFamilyString);
				float normalFontSize    = float.Parse(LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.NormalFontSizeFloat), CultureInfo.InvariantCulture);
				bool normalFontBold     = bool.Parse(LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.NormalFontBoldBool));

				Font normalFont         = _CreateFont(normalFontFamily, normalFontSize, normalFontBold);

				//font large
				string largeFontFamily = LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.LargeFontFamilyString);
				float largeFontSize    = float.Parse(LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.LargeFontSizeFloat), CultureInfo.InvariantCulture);
				bool largeFontBold     = bool.Parse(LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.LargeFontBoldBool));

				Font largeFont         = _CreateFont(largeFontFamily, largeFontSize, largeFontBold);

				//font huge
				string hugeFontFamily = LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.HugeFontFamilyString);
				float hugeFontSize    = float.Parse(LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.HugeFontSizeFloat), CultureInfo.InvariantCulture);
				bool hugeFontBold     = bool.Parse(LocalizationUtils.GetString(_mgr, ConsoleInitConstants.FontItems.HugeFontBoldBool));

				Font hugeFont         = _CreateFont(hugeFontFamily, hugeFontSize, hugeFontBold);

				// The fonts are passed by position as tiny, small, normal, large and huge, so this
				// order must match the parameters of SetFonts.
				LocalizationUtils.SetFonts(tinyFont, smallFont, normalFont, largeFont, hugeFont);
			}
			catch (Exception e)
			{
				tracer.Warning(e, "Exception caught while parsing font information. Using defaults");
			}
		}

		/// <summary>
		/// Creates a font by its family, size, and bold availability.
		/// </summary>
		/// <param name="family">The font's family.</param>
		/// <param name="size">The font's size.</param>
		/// <param name="bold">The font's bold availability.</param>
		/// <returns>The requested font.</returns>
		private static Font _CreateFont(string family, float size, bool bold)
		{
			// A size of zero or less, or a non-finite size, makes the Font constructor throw
			// ArgumentException, which SetAppFonts catches. An unknown family name does not throw,
			// because GDI+ substitutes another family.
			return new Font(family, size, bold ? FontStyle.Bold : FontStyle.Regular);
		}
	}
}
