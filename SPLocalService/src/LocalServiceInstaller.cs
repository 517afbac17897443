/*
 * Registers the Windows service with the installer tooling. The constructor builds a process
 * installer that runs the service as LocalSystem and a service installer that starts it
 * automatically under a fixed service name, then hooks an after-install handler. Branding is
 * configured first because both the display name and the later description read the product name
 * through BrandingUtils.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;

namespace Caltavex
{
	[RunInstaller(true)]
	public class LocalServiceInstaller : System.Configuration.Install.Installer
	{
		/// <summary>
		/// Used both as the installed service name and to look the service up when setting its
		/// description, so the two uses must stay equal.
		/// </summary>
		private const string _SERVICE_NAME = "Caltavex.LocalService";

		public LocalServiceInstaller()
		{
			// Obtain logger
			Tracer logger = TracerFactory.GetTracer(typeof(LocalServiceInstaller));

			// Init resource manager
			ServerConfigurationUtils.ConfigureAppBranding(logger, System.Reflection.Assembly.GetExecutingAssembly());

			// install process
			ServiceProcessInstaller processInstaller = new ServiceProcessInstaller();
			processInstaller.Account = ServiceAccount.LocalSystem;

			ServiceInstaller serviceInstaller = new ServiceInstaller();
			serviceInstaller.StartType = ServiceStartMode.Automatic;
			serviceInstaller.ServiceName = _SERVICE_NAME;
			serviceInstaller.DisplayName = BrandingUtils.GetText("PRODUCT_NAME") + " local service";

			Installers.Add(processInstaller);
			Installers.Add(serviceInstaller);

			// install event handler
			AfterInstall += new InstallEventHandler(_AfterInstall);
		}

		/// <summary>
		/// Handles the after install event - we're setting the description for the service we've just installed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _AfterInstall(object sender, InstallEventArgs e)
		{
			// Any failure here is written to standard error and swallowed, including one from the
			// branding lookup, so the installation itself still completes without a description.
			try
			{
				// We want to use this in multiple places
				string productName = BrandingUtils.GetText("PRODUCT_NAME");

				// Set the description of service
				string description = string.Format("Handles local operations on behalf of the {0} Management Server",
					productName);

				ServiceUtils.SetServiceDescription(_SERVICE_NAME, description);
			}
			catch (Exception exc)
			{
				// Otherwise - simply print the reason
				Console.Error.WriteLine("Failed to set service description: {0}", exc.Message);
			}
		}
	}
}
