/*
 * Keeps mail-client plugins in place through one Lotus Notes and one Outlook handler, starting and
 * stopping their monitoring together. When the configured UserId changes to a new non-empty value,
 * a background thread polls the user registry hive until the profile can be read, then passes it
 * to every handler. A tampering report from a handler reinstalls its plugin and refreshes
 * monitoring, or removes the plugin when the application is no longer installed; PluginTampered
 * listeners hear of every reinstall attempt but not of a removal.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Win32;
using Caltavex.Backend.Agent.Controller.ApplicationManagement;
using Caltavex.Backend.Agent.Controller.ApplicationManagement.ApplcationResolver;
using Caltavex.Common.Policy;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Users;


namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins
{
	public class PluginInstallManager
	{
		public delegate bool CanInstallDelegate(BasePluginHandler handler);
		public delegate void PluginTamperedEventHandler(string applicationName);
		public event PluginTamperedEventHandler PluginTampered;

		/// <summary>
		/// The profile wait polls once per second for up to ten minutes, about 600 attempts.
		/// </summary>
		private static readonly TimeSpan USER_PROFILE_MAX_WAIT = new TimeSpan(0, 10, 0);
		private const int USER_PROFILE_WAIT_STEP = 1000; // millis

		public PluginInstallManager(Tracer tracer, IConfiguration config, ApplicationResolver resolver, CanInstallDelegate canInstallMethod)
		{
			tracer_ = tracer.Clone(typeof(PluginInstallManager).Name);
			config_ = config;
			config_.OnConfigurationChange += OnConfigurationChange_;
			handlers_ = new List<BasePluginHandler>();
			handlers_.Add(new LotusNotesPluginHandler(tracer_, resolver, canInstallMethod));
            handlers_.Add(new OutlookPluginHandler(tracer_, resolver, canInstallMethod));

			// Handlers are wired by index, so this relies on the order in which they were added
			// above.
			handlers_[0].PluginTampered += HandlerSignalled_;
            handlers_[1].PluginTampered += HandlerSignalled_;
		}

		void OnConfigurationChange_()
		{
			if (!config_.HasItem("UserId"))
			{
				return;
			}

			string newUserSid = (string)config_["UserId"];
			if (string.IsNullOrEmpty(newUserSid)) // no one logged on
			{
				return;
			}

			// A repeated notification for the same SID starts no new thread; the SID is recorded
			// before the thread starts, so a switch to another SID starts another thread.
			if (newUserSid == currentUserSid_) // already handled
			{
				return;
			}

			currentUserSid_ = newUserSid;
			Thread work = new Thread(WaitForUserProfile_) { IsBackground = true };
			work.Start(newUserSid);
		}

		private void WaitForUserProfile_(object threadParam)
		{
			string userString = threadParam as string;
			UserProfile profile = null;

			DateTime waitBegin = DateTime.Now;

			try
			{
				while ((DateTime.Now - waitBegin) < USER_PROFILE_MAX_WAIT)
				{
					using (RegistryKey k = Registry.Users.OpenSubKey(userString))
					{
						if (k != null) // user registry loaded
						{
							profile = UserUtils.GetUserProfile(userString);
							if (profile != null)
							{
								break;
							}
						}					
					}

					// The sleep runs only after a failed check, because a found profile breaks out
					// of the loop first.
					Thread.Sleep(USER_PROFILE_WAIT_STEP); // wait a while
				}

				// After the timeout, one more lookup runs without the registry check; success here
				// only logs a warning and the handlers are still notified.
				if (profile == null)
				{
					// try one last try
					profile = UserUtils.GetUserProfile(userString);
					if (profile == null)
					{
						tracer_.Error("Timeout retrieving user profile information for {0}", userString);
						return;
					}

					tracer_.Warning("Got user's profile information, but user registry is N/A");
				}

				foreach (BasePluginHandler handler in handlers_)
				{
					tracer_.Info("Notifying handler {0} about user profile {1}", handler.Application, userString);
					handler.SetCurrentUserProfile(profile);
				}
			}
			catch (Exception e)
			{
				tracer_.Error(e,"Error retrieving user profile information for {0}", userString);
			}
		}

		public void Start()
		{
			foreach (BasePluginHandler handler in handlers_)
			{
				handler.StartMonitoring();
			}
		}

		public void Stop()
		{
			foreach (BasePluginHandler handler in handlers_)
			{
				handler.StopMonitoring();
			}
		}

		void HandlerSignalled_(BasePluginHandler sender)
		{
			tracer_.Info("Got a tampering event from plugin handler {0}", sender.GetType().Name);
			
			if (!sender.IsApplicationInstalled())
			{
				tracer_.Warning("Application {0} is no longer installed - removing plugin", sender.Application);
				sender.StopMonitoring();
				sender.Uninstall();
				return;
			}

			try
			{
				sender.Install();
			}
			catch (Exception e)
			{
				tracer_.Error(e, "Failed to install plugin for application {0}", sender.Application);
				if (PluginTampered != null)
				{
					PluginTampered(sender.Application);
				}

				return;
			}

			sender.RefreshMonitoring();

			if (PluginTampered != null)
			{
				PluginTampered(sender.Application);
			}
		}

		private readonly List<BasePluginHandler> handlers_;
		private readonly Tracer tracer_;
		private readonly IConfiguration config_;
		/// <summary>
		/// Last SID for which a profile wait was started, written from the configuration-change
		/// callback.
		/// </summary>
		private string currentUserSid_;
	}
}
