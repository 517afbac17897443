/*
 * Installs a Lotus Notes add-in into notes.ini files and keeps tamper monitors on it. The install
 * folder is found from the registry first, then from the resolver's file list for the MSI by
 * locating nlnotes.exe. CreateMonitors_ builds a FileExistsMonitor for the add-in DLL plus one
 * IniFileMonitor per installed ini, checking the ExtMgr_AddIns key of the Notes section against a
 * path regex. While running, each user profile either gets its existing notes.ini installed and
 * monitored through AddIniLocation_ at once, or gets a FileSystemWatcher that waits for the file
 * and then goes through AddIniLocation_. The ini list, the watcher map and monitors_ are shared
 * between these paths, and lock_ guards them in SetCurrentUserProfile and AddIniLocation_.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Caltavex.ApplicationManagement;
using Caltavex.Backend.Agent.Controller.ApplicationManagement.ApplcationResolver;
using Caltavex.Common;
using Caltavex.Common.Agent.Plugins;
using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Users;
using Caltavex.Utils.WinOS;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins
{
	public class LotusNotesPluginHandler : BasePluginHandler
	{
		private const string SECTION_NAME = "Notes";
		private const string EXE_NAME = "nlnotes.exe";
		private const string PLUGIN_DLL_NAME_IN_FS = "nLotusNotesSDPPlugin.dll";

		/// <summary>
		/// Empty until set from product properties or by GetInstallationPath_; CreateMonitors_,
		/// Install_ and Uninstall_ each look it up when empty.
		/// </summary>
		private string installPath_;
		/// <summary>
		/// Each path listed here gets its own IniFileMonitor; Install_ replaces the list, and
		/// AddIniLocation_ appends to it.
		/// </summary>
		private List<string> installedIniFiles_;
		/// <summary>
		/// Maps each pending watcher to the full notes.ini path it waits for; the entry is removed
		/// and the watcher disposed once that file exists.
		/// </summary>
		private Dictionary<FileSystemWatcher, string> iniFileWatchers_ = new Dictionary<FileSystemWatcher, string>();

		public LotusNotesPluginHandler(Tracer tracer, ApplicationResolver resolver,
			PluginInstallManager.CanInstallDelegate canInstallMethod)
			: base(tracer, resolver, canInstallMethod)
		{
			installedIniFiles_ = new List<string>();
		}

		public override string Application
		{
			get { return "Lotus Notes"; } 
		}

		public override void SetCurrentUserProfile(UserProfile userProfile)
		{
			// Profiles that arrive while the handler is stopped are ignored, so no watchers or
			// installs happen then.
			if (!running_)
			{
				return;
			}

			try
			{
				if (string.IsNullOrEmpty(userProfile.LocalAppData))
				{
					return;
				}

				string iniFilePath = Path.Combine(userProfile.LocalAppData, @"Lotus\Notes\data\notes.ini");
				if (File.Exists(iniFilePath))
				{
					lock (lock_)
					{
						foreach (string ini in installedIniFiles_)
						{
							// Case-insensitive, so a path differing only in letter case is not
							// installed twice.
							if (string.Compare(ini, iniFilePath, true) == 0)
							{
								tracer_.Info("Already monitoring {0}", ini);
								return;
							}
						}

						// AddIniLocation_ takes lock_ again, which is allowed because C# lock is
						// re-entrant on the same thread.
						AddIniLocation_(iniFilePath);
					}
					return;
				}

				lock (lock_)
				{
					foreach (string path in iniFileWatchers_.Values)
					{
						// This check is case-sensitive, unlike the one against installed files
						// above.
						if (iniFilePath == path)
						{
							// We are already waiting for this file
							return;
						}
					}

					tracer_.Info("Waiting for {0} to be created under {1}", "notes.ini", userProfile.LocalAppData);
					// The filter matches any notes.ini in any subfolder, so events can come from
					// other files; the handler checks the expected path itself.
					var watcher = new FileSystemWatcher(userProfile.LocalAppData, "notes.ini");
					watcher.IncludeSubdirectories = true;
					watcher.Changed += OnIniFileChanged_;
					watcher.Created += OnIniFileChanged_;
					watcher.Renamed += OnIniFileChanged_;
					// Registered before raising is enabled, so the first event already finds its
					// path in the map.
					iniFileWatchers_.Add(watcher, iniFilePath);
					watcher.EnableRaisingEvents = true;
				}
			}
			catch (Exception ex)
			{
				tracer_.Error(ex, "Error handling current user profile for {0}", userProfile.SID);
			}
		}

		protected override string ApplicationMsiName_
		{
			// This should be the name of the Lotus Notes MSI
			get { return "Lotus Notes 8.5"; }
		}

		protected override void UpdateApplicationProperties_(Product properties)
		{
			installPath_ = properties.InstallLocation;
			InitX86Location_(properties);
		}

		protected override void CreateMonitors_()
		{
			// The ini list is read again only when the install path is unknown; otherwise the
			// current list, including paths added per user, is kept.
			if (string.IsNullOrEmpty(installPath_))
			{
				GetInstallationPath_();
				installedIniFiles_ = LotusPluginInstaller.GetExistingIniPaths(installPath_);
			}

			// Cleared so that repeated calls do not stack duplicate monitors.
			monitors_.Clear();
			var assemblyFileDir = GetPluginAssemblyDir_();

			monitors_.Add(new FileExistsMonitor(tracer_, Application, Path.Combine(assemblyFileDir, PLUGIN_DLL_NAME_IN_FS)));
			tracer_.Info("Added FileExistsMonitor for path {0}", assemblyFileDir);

			var pattern = GetPluginDllPathRegex_(assemblyFileDir);
			foreach (string iniPath in installedIniFiles_)
			{
				monitors_.Add(new IniFileMonitor(tracer_, Application, iniPath, SECTION_NAME, "ExtMgr_AddIns", pattern));
				tracer_.Info("Added IniFileMonitor for path {0}", iniPath);
			}
		}

		protected override InstallResults Install_(out string config)
		{
			if (string.IsNullOrEmpty(installPath_))
			{
				GetInstallationPath_();
			}

			// May be null or empty if the lookup failed, since GetInstallationPath_ only logs
			// errors.
			config = installPath_;
			var iniFilePath = LotusPluginInstaller.GetExistingIniPaths(installPath_);
			foreach (var iniFile in iniFilePath)
			{
				tracer_.Info("Found notes.ini in: {0}", iniFile);
			}

			var result = LotusPluginInstaller.Install(iniFilePath);
			installedIniFiles_ = iniFilePath;
			return result;
		}

		protected override void Uninstall_()
		{
			if (string.IsNullOrEmpty(installPath_))
			{
				GetInstallationPath_();
			}

			LotusPluginInstaller.Uninstall(installPath_);
		}

		private void GetInstallationPath_()
		{
			try
			{
				// The registry path wins; the resolver's file list is only searched when the
				// registry yields nothing.
				var path = LotusPluginInstaller.GetRegistryInstallPath();
				if (!string.IsNullOrEmpty(path))
				{
					installPath_ = path;
					tracer_.Info("Install path is set from registry to {0}", installPath_);
					return;
				}
				
				var files = resolver_.GetApplicationFiles(ApplicationMsiName_);

				foreach (var file in files)
				{
					// The first nlnotes.exe with a non-empty folder decides the install path.
					if (string.Compare(Path.GetFileName(file), EXE_NAME, true) == 0)
					{
						path = Path.GetDirectoryName(file);
						
						if (!string.IsNullOrEmpty(path))
						{
							installPath_ = path;
							tracer_.Info("Install path is set from resolver to {0}", installPath_);
							return;
						}
					}
				}

				// Caught just below and only logged, so installPath_ keeps its previous value.
				throw new DirectoryNotFoundException(ApplicationMsiName_ + " not found in list of MSI files");
			}
			catch (Exception ex)
			{
				tracer_.Error(ex, "Failed getting Lotus Notes installation path");
			}
		}

		/// <summary>
		/// The folder of the add-in: the agent's own, or its x86 copy when a 64-bit agent serves an
		/// x86 client.
		/// </summary>
		private string GetPluginAssemblyDir_()
		{
			var assemblyFileDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			if (ProcessUtils.Is64BitProcess() && isX86Location_)
			{
				assemblyFileDir = PluginsUtils.ChangeToX86Location(assemblyFileDir);
			}
			return assemblyFileDir;
		}

		private static string GetPluginDllPathRegex_(string assemblyPath)
		{
			// With short path C:\AGENT the value must start with the escaped
			// C:\AGENT\LotusNotesSDPPlugin.dll, then end, end after a comma, or go on after a
			// comma; so the DLL must be the first entry.
			return String.Format("^{0}(,?$|,.*)", Regex.Escape(Path.Combine(
				FileUtils.GetShortPathName(assemblyPath),
				"LotusNotesSDPPlugin.dll")));
		}

		private void OnIniFileChanged_(object sender, FileSystemEventArgs e)
		{
			try
			{
				var watcher = (FileSystemWatcher) sender;

				string iniLocation;
				// Events for other notes.ini files, or for a file that does not exist yet, leave
				// the watcher running.
				if (!iniFileWatchers_.TryGetValue(watcher, out iniLocation) ||
				    !File.Exists(iniLocation))
				{
					return;
				}

				// Raising is turned off before disposal so no further events install the same file
				// again.
				watcher.EnableRaisingEvents = false;
				watcher.Dispose();
				iniFileWatchers_.Remove(watcher);
				AddIniLocation_(iniLocation);
			}
			catch (Exception ex)
			{
				tracer_.Error(ex, "Error while installing plugin in new ini file: {0}", e.FullPath);
			}
		}

		private void AddIniLocation_(string iniFilePath)
		{
			lock (lock_)
			{
				tracer_.Info("Installing Lotus Notes plugin in new ini file: {0}", iniFilePath);
				var result = LotusPluginInstaller.Install(new[] {iniFilePath});
				tracer_.Info("Plugin install result = {0}", result.ToString());
				// Added before the monitor is built so the list matches the monitors, as
				// CreateMonitors_ would rebuild them.
				installedIniFiles_.Add(iniFilePath);
				// As in CreateMonitors_, this directory gets the x86 adjustment.
				var assemblyFileDir = GetPluginAssemblyDir_();
				var monitor = new IniFileMonitor(tracer_, Application, iniFilePath, SECTION_NAME, "ExtMgr_AddIns",
				                                 GetPluginDllPathRegex_(assemblyFileDir));
				monitors_.Add(monitor);
				// When the handler is not running, the monitor is only added to monitors_ and is
				// not started here.
				if (running_)
				{
					tracer_.Info("Starting tampering monitor for {0}", iniFilePath);
					StartMonitor_(monitor);
					lastEventDateTime_ = DateTime.Now;
				}
			}
		}
	}
}
