/*
 * Patches an installed server in place. It finds the install folder in the Windows uninstall
 * registry, checks that SPAdmin.exe carries exactly the SDK version this patch targets, stops the
 * service, replaces files from resources embedded in this executable, and starts the service
 * again. The static constructor derives every path once from the install location, so Main and the
 * update steps share those static fields. The update backs up bin, unzips the server package over
 * it, replaces the console updater package, writes a new manifest id and restores built-in items
 * through the version handler. Any failure in those steps sets exit code 1 and copies bin back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Resources;
using System.Configuration;

namespace Caltavex
{
	internal class Program
	{
            #region Consts

            private const string DPSProductName = "Caltavex Data Protection Management Server";
		private const string ResourceFolder = "Resources";
		
		private abstract class UpdateResources
		{
			public const string ServerFileName = "server.zip";
			public const string ConsoleFileName = "console.zip";
			public const string ManifestIdFileName = "manifest.id";
			
			/// <summary>
			/// Resource names are the namespace, the folder and the file joined by dots, so
			/// ServerZip becomes '&lt;namespace&gt;.Resources.server.zip'. These must match the
			/// embedded names exactly, or GetManifestResourceStream returns null.
			/// </summary>
			public static string ServerZip = string.Format("{0}.{1}.{2}", typeof(Program).Namespace, ResourceFolder, ServerFileName);
			public static string ConsoleZip = string.Format("{0}.{1}.{2}", typeof(Program).Namespace, ResourceFolder, ConsoleFileName);
			public static string ManifestId = string.Format("{0}.{1}.{2}", typeof(Program).Namespace, ResourceFolder, ManifestIdFileName);
		}

		private static string InstallLocation;
		private static string ServerTempFolder;
		private static string DefinitionsFolder;
		private static string BinFolder;
		private static string SpAdminPath;
		private static string ConsoleUpdaterPath;
		private static string ManifestsFilePath;

		#endregion
		
		#region Ctor

		/// <summary>
		/// Runs before Main. With no install found, every path falls back to a bare relative folder
		/// name. ServerBinFolder must be set before AssemblyResolve is registered, because that
		/// handler combines the folder with each requested assembly name.
		/// </summary>
		static Program()
		{
			InstallLocation = GetDPSInstallLocation_();
			ServerTempFolder = InstallLocation != null ? Path.Combine (InstallLocation, "temp" ) : "temp";
			DefinitionsFolder = Path.Combine(ServerTempFolder, "definitions");
			BinFolder = InstallLocation != null ? Path.Combine(InstallLocation, "bin") : "bin";
			SpAdminPath = Path.Combine(BinFolder, "SPAdmin.exe");
			ConsoleUpdaterPath = InstallLocation != null ? Path.Combine(InstallLocation, "consoleUpdater") : "consoleUpdater";
			ManifestsFilePath = Path.Combine(ConsoleUpdaterPath, "manifests.xml");

            UpdaterUtils.ServerBinFolder = BinFolder;
            AppDomain.CurrentDomain.AssemblyResolve += UpdaterUtils.AssemblyResolve;
            // Mono's AppSettings are read-only: the value goes through this program's config file
            // (as the setup sets it) and the section is read again.
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Removing the key first lets the new value replace any earlier one. This write
            // happens on every run, even when Main then finds no install.
            config.AppSettings.Settings.Remove("ExternalBinPath");
            config.AppSettings.Settings.Add("ExternalBinPath", BinFolder);
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
		}

		#endregion
		
		static void Main(string[] args)
		{
			Tracer tracer = TracerFactory.GetDefaultTracer();
			
			Console.WriteLine("Applying '{0}' update:\n [{1}] {2}\n", DPSProductName, AssemblyVersions.SDK, AssemblyVersions.Description);

			if (String.IsNullOrEmpty(InstallLocation))
			{
				tracer.Info("Couldn't find '{0}' installation", DPSProductName);
				return;
			}
			
			tracer.Info("Found '{0}' installation at {1}", DPSProductName, InstallLocation);
			
			// check server version and prime version
			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(SpAdminPath);
			// This is plain string equality on the four-part version, so the patch applies to one
			// server build only. A mismatch returns without touching the service and leaves the
			// exit code at 0.
			if (versionInfo.FileVersion != AssemblyVersions.SDK)
			{
				tracer.Error("Server's version {0} doesn't match updater's {1}. Aborting update process.", versionInfo.FileVersion, AssemblyVersions.SDK);
				return;
			}

			// The service has to be stopped before bin is overwritten. Only an SPAdmin exit code
			// of 0 counts as stopped.
			if (!RunSPAdmin("/stop"))
			{
				tracer.Error("Failed stopping the service. Aborting update process.");
				Environment.ExitCode = 1;
				return;
			}
			Console.WriteLine();
			UpdateServer_(tracer);

            // Runs whether the update succeeded or was rolled back, and its result is not checked.
            RunSPAdmin("/start");
            Console.WriteLine();
		}

		/// <summary>
		/// Runs SPAdmin.exe directly, without the shell, with a single argument. It blocks until
		/// the process exits and returns true only for exit code 0.
		/// </summary>
		private static bool RunSPAdmin(string arg)
		{
			using (Process external = new Process())
			{
				external.StartInfo.UseShellExecute = false;
				external.StartInfo.FileName = SpAdminPath;
				external.StartInfo.Arguments = arg;
				external.Start();
				external.WaitForExit();
				return external.ExitCode == 0;
			}
		}

		/// <summary>
		/// Unzips and replaces the server files related to UI entities with the Personal Package
		/// </summary>
		private static void UpdateServer_(Tracer tracer)
		{
			string tempFolder = null;
			string binBackupFolder = null;
			// Set just before extraction, so any later failure, even one partway through the
			// unzip, restores bin. A failure while making the backup itself leaves bin untouched
			// and triggers no restore.
			bool binReplaced = false;
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			try
			{
				// backup server bin
				string timeStamp = DateTime.Now.ToString("yyyyMMdd_HHmm");
				// The backup sits beside bin as bin_<timeStamp>. The same minute-precision stamp
				// tags the console.zip and manifests.xml backups, so two runs in the same minute
				// reuse the same names.
				binBackupFolder = string.Format("{0}_{1}", BinFolder, timeStamp);
				FileUtils.CopyFolder(BinFolder, binBackupFolder, true);
				tracer.Info("Server binaries backed up to {0}", binBackupFolder);

				//extract update files
				binReplaced = true;
				using (Stream serverUpdateFile = executingAssembly.GetManifestResourceStream(UpdateResources.ServerZip))
					UpdaterUtils.Unzip(serverUpdateFile, BinFolder, null);
				tracer.Info("Update files extracted to {0}", BinFolder);

				string consoleZipPath = Path.Combine(ConsoleUpdaterPath, UpdateResources.ConsoleFileName);
				// For example, console.zip is backed up as console_<timeStamp>.zip in the same
				// folder.
				string backupConsoleZipPath = Path.Combine (ConsoleUpdaterPath, String.Format ("{0}_{1}{2}", Path.GetFileNameWithoutExtension (consoleZipPath), timeStamp, Path.GetExtension (consoleZipPath)));
				// This throws if console.zip is absent. The catch below then skips every later
				// step and restores bin from its backup.
				File.Copy(consoleZipPath, backupConsoleZipPath, true);
				tracer.Info("{0} backed up to {1}", consoleZipPath, backupConsoleZipPath);
				using (Stream consoleFile = executingAssembly.GetManifestResourceStream(UpdateResources.ConsoleZip))
				using (BinaryReader binaryReader = new BinaryReader(consoleFile))
				{
					// Overwrites console.zip with the whole embedded resource in a single write.
					File.WriteAllBytes(consoleZipPath, binaryReader.ReadBytes((int)consoleFile.Length));
				}
				tracer.Info("Console Updater updated successfully");

				Guid newIdGuid = Guid.Empty;
				string backupManifestsFilePath = Path.Combine (ConsoleUpdaterPath, string.Format ("{0}_{1}{2}", Path.GetFileNameWithoutExtension (ManifestsFilePath), timeStamp, Path.GetExtension (ManifestsFilePath)));
				File.Copy (ManifestsFilePath, backupManifestsFilePath, true);
				tracer.Info ("{0} backed up to {1}", ManifestsFilePath, backupManifestsFilePath);

				using (Stream manifestIdFile = executingAssembly.GetManifestResourceStream(UpdateResources.ManifestId))
				using (StreamReader reader = new StreamReader(manifestIdFile))
				{
					// The resource text must parse as a GUID, otherwise the constructor throws and
					// bin is rolled back.
					newIdGuid = new Guid(reader.ReadToEnd());
				}
				tracer.Info("New manifest id is {0}", newIdGuid.ToString("B"));
				
				XmlDocument manifestsXml = new XmlDocument();
				manifestsXml.Load(ManifestsFilePath);
				XmlNode manifestIdAttribute = 
					manifestsXml.SelectSingleNode("/*[local-name()='manifest']/@*[local-name()='manifestId']");
				// The XPath ignores namespaces. It takes the manifestId attribute of a root
				// element whose local name is manifest. If none exists, the node is null, the
				// assignment throws into the catch, and bin is restored. Format "B" writes the
				// GUID in braces.
				manifestIdAttribute.Value = newIdGuid.ToString(@"B");
				manifestsXml.Save(ManifestsFilePath);

				UpdateBuiltinResources(tracer);
                
				tracer.Info("Manifest was updated successfully");
				tracer.Info("Server update was finished successfully");
			}
			catch (Exception e)
			{
				tracer.Error("Failed updating server: {0}", e.Message);
				Environment.ExitCode = 1;
				// Only bin is restored. console.zip and manifests.xml keep whatever was already
				// written, with their timestamped backups left beside them.
				if (binReplaced)
				{
					try
					{
						FileUtils.CopyFolder(binBackupFolder, BinFolder, true);
						tracer.Info("Server binaries restored from {0}", binBackupFolder);
					}
					catch (Exception restoreError)
					{
						tracer.Error("Failed restoring server binaries: {0}", restoreError.Message);
					}
				}
			}
			finally
			{
				if (!String.IsNullOrEmpty(tempFolder))
				{
					tracer.Info("Removing temporary folder {0}", tempFolder);
					try
					{
						Directory.Delete(tempFolder, true);
					}
					catch (Exception e)
					{
						tracer.Warning("Failed removing temporary folder: ", e.Message);
					}
				}
			}
		}

		/// <summary>
		/// Writes each embedded definitions resource into the temp definitions folder. It then
		/// points localization at the server's resources in the culture stored in the database, and
		/// lets the version handler restore items. The definitions folder is deleted afterwards
		/// whether or not this succeeds, and any exception reaches the rollback in UpdateServer_.
		/// </summary>
		private static void UpdateBuiltinResources(Tracer tracer)
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			string[] resourceNames = executingAssembly.GetManifestResourceNames();
			// Prefix "Caltavex.Resources.Definitions.": the resource
			// "Caltavex.Resources.Definitions.a.xml" is written as "a.xml".
			string definitionsPrefix = string.Format("{0}.{1}.{2}.", typeof(Program).Namespace, ResourceFolder, "Definitions");
			IEnumerable<string> definitionsResourceNames = resourceNames.Where(name => name.StartsWith(definitionsPrefix));
			
			FileUtils.CreateDirectoryIfNotExists(DefinitionsFolder);
			try
			{
				foreach (string definitionsResourceName in definitionsResourceNames)
				{
					string destinationFile = Path.Combine(DefinitionsFolder, definitionsResourceName.Substring(definitionsPrefix.Length));
					// Deleting the old file first means each run writes fresh content.
					FileUtils.Delete(destinationFile);
					using (Stream manifestIdFile = executingAssembly.GetManifestResourceStream(definitionsResourceName))
						using (BinaryReader binaryReader = new BinaryReader(manifestIdFile))
					{
						File.WriteAllBytes(destinationFile, binaryReader.ReadBytes((int)manifestIdFile.Length));
					}
				}

				UpdaterVersionHandler versionHandler = new UpdaterVersionHandler();
				versionHandler.Init(tracer);
				using (IConfiguration dbConfig = versionHandler.GetDBConfig())
				{
					// Localized strings come from the server's own SPLocalService.exe in bin.
					Assembly resourceAssembly = Assembly.LoadFile(Path.Combine(BinFolder, "SPLocalService.exe"));
					LocalizationUtils.ResourceAssembly = resourceAssembly;
					string cultureName = (string)dbConfig["cultureName"];
					// CreateSpecificCulture throws when cultureName is null or unknown, which also
					// rolls bin back.
					CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture(cultureName);
					LocalizationUtils.CultureInfo = cultureInfo;
					versionHandler.Init(tracer);
					string executingAssemblyPath = Path.GetDirectoryName(executingAssembly.Location);
					// The satellite resources dll is copied into a culture-named folder next to
					// this updater. For a culture of de-DE, that is
					// de-DE\SPLocalService.resources.dll beside the exe.
					FileUtils.CreateDirectoryIfNotExists(Path.Combine(executingAssemblyPath, cultureName));
					FileUtils.CopyFile(Path.Combine(Path.Combine(BinFolder, cultureName),
													"SPLocalService.resources.dll"),
									   Path.Combine(Path.Combine(executingAssemblyPath, cultureName), "SPLocalService.resources.dll"));
                    versionHandler.FillRestoredItems();
				}
			}
			catch(Exception)
			{
				throw;
			}
			finally
			{
				FileUtils.DeleteDirectory(DefinitionsFolder);
			}
		}

		/// <summary>
		/// Scans every subkey of the HKLM uninstall list for a DisplayName exactly equal to
		/// DPSProductName, and returns that entry's InstallLocation. The first match wins. It
		/// returns null when no entry matches or when the matching entry has no InstallLocation
		/// value.
		/// </summary>
		private static string GetDPSInstallLocation_()
		{
			string installLocation = null;
			string regGroup = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
			using (RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(regGroup, false))
			{
				string[] installedGroups = uninstall.GetSubKeyNames();

				foreach (string installedGroup in installedGroups)
				{
					string installedGroupPath = String.Format(@"{0}\{1}", regGroup, installedGroup);
					using (RegistryKey installInfo = Registry.LocalMachine.OpenSubKey(installedGroupPath, false))
					{
						string displayName = (string)installInfo.GetValue("DisplayName");
						if (displayName == DPSProductName)
						{
							installLocation = (string)installInfo.GetValue("InstallLocation");
							break;
						}
					}
				}
			}
			
			return installLocation;
		}
	}
}
