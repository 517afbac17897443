/*
 * Reacts to events by running an executable named in the action and handing it the rendered event
 * text through a temporary file. Dispatch checks the action type, picks a body format by event
 * source and scope, renders the event with the shared formatter and passes the text to Dispatch_.
 * Dispatch_ impersonates for non-local paths and calls the replaceable EventExeRunner delegate.
 * The default runner writes the text to a uniquely named file next to the executable, runs the
 * executable with that file's path as its only argument under the static ExeTimeout, and deletes
 * the file afterwards. Localize, Dispatch and Test all hold lock_, so format reloads and formatter
 * use do not interleave.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Text;
using Caltavex.Common.Events;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using System.Security.Principal;

using Caltavex.Utils.WinOS;

namespace Caltavex.Backend.Server.Events.Actions
{
	public class EventExeDispatcher : IEventActionDispatcher, ILocalized
	{
		#region Resource keys 
		public new static class ResourceKeys
		{
			public const string BODY_CLIENT = "BODY_CLIENT";
			public const string BODY_FILE_LOGGING = "BODY_FILE_LOGGING";
			public const string BODY_SERVER = "BODY_SERVER";
			public const string BODY_TEST = "BODY_TEST";
		}
		#endregion
		/// <summary>
		/// Receives the executable path and the rendered message. Dispatch_ calls it while
		/// impersonation, if any, is active.
		/// </summary>
		public delegate void EventExeRunnerHandler(string exeFileName, string eventBody);

        static EventExeDispatcher()
		{
			// ExeTimeout is static, so the 15 second default and any later change apply to every
			// instance at once.
			ExeTimeout = TimeSpan.FromSeconds(15);
		}

		public EventExeDispatcher(WindowsUserImpersonator impersonator, EventLocalizer eventLocalizer)
		{
			if (impersonator == null)
			{
				throw new ArgumentNullException("impersonator");
			}
			// lock_ must exist before Localize runs below, because Localize locks it.
			lock_ = new object(); 
			impersonator_ = impersonator;
			msgFormatter_ = new EventMessageFormatter(eventLocalizer, true);
			// Assigning another handler replaces the default write-file-and-run behaviour for this
			// instance only.
			EventExeRunner = DefaultEventExeRunner;

			Localize();

			localizationConfigChangeHandler_ = new LocalizationUtils.DefaultConfigurationChangeHandler(Localize);
			LocalizationUtils.AddDefaultConfigurationChangeHandler(localizationConfigChangeHandler_);
		}

		public static TimeSpan ExeTimeout { get; set; }

		public EventExeRunnerHandler EventExeRunner {get; set; }
		#region IEventActionDispatcher methods/properties

	    public string[] ActionTypes
		{
			get
			{
				return new string[] { "Exe" };
			}
		}

        public void Localize()
        {
            lock (lock_) 
            { 
                var resourceClassName = GetType().Namespace + ".Strings";
                resourceManager_ = LocalizationUtils.OpenResource(resourceClassName);
                // Keys are used exactly as given; no _FLAT variants are looked up here.
                fileBodyFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_FILE_LOGGING);
                clientBodyFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_CLIENT);
                serverBodyFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_SERVER);
                testMessageFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_TEST);
            }
            
		}

		public void Dispatch(EventAction eventAction, ushort eventId, Event formattedEvent, Event ev, EventSource eventSource)
		{
		    lock (lock_) 
		    { 
		        if (eventAction.Type != "Exe")
		        {
		            throw new ArgumentException(String.Format("Unsupported event action type '{0}'", eventAction.Type));
		        }
		        var msgFormat = GetMessageFormat_(eventSource, ev);
		        msgFormatter_.MessageFormat = msgFormat;
		        Dispatch_(eventAction, msgFormatter_.GetMessage(formattedEvent));
		    }
		}

        public void Test(EventAction eventAction, ushort eventId)
        {
		    lock (lock_) 
		    { 
		        if (eventAction.Type != "Exe")
		        {
		            throw new ArgumentException(String.Format("Unsupported event action type '{0}'", eventAction.Type));
		        }

		        // The action name fills {0} of the test format.
		        var testMessage = String.Format(testMessageFormat_, eventAction.Name);

		        Dispatch_(eventAction, testMessage);
		    }
        }
        public static void DefaultEventExeRunner(string exePath, string eventBody)
        {
			string tempFileName;

			string exePathFolder = Path.GetDirectoryName(exePath);

			// A bare name such as "notify.exe" yields an empty directory, and a root such as "C:\"
			// yields null. Both cases end here, since the temporary file must be placed beside the
			// executable.
			if (string.IsNullOrEmpty(exePathFolder))
			{
				throw new IOException(String.Format("Could not locate file: '{0}'", exePath));
			}


			using (FileStream file = FileUtils.CreateFileOfUniqueName(exePathFolder, "Event", FileAccess.Write, FileShare.None, out tempFileName))
			{
				// The UTF-16 little-endian byte order mark is written first, so a reader can
				// detect the encoding of the body bytes that follow.
				Byte[] info = System.Text.Encoding.Unicode.GetPreamble();
				file.Write(info, 0, info.Length);
				info = System.Text.Encoding.Unicode.GetBytes(eventBody);
				file.Write(info, 0, info.Length);
			}

			// The out value is combined with the folder, so it is treated as a name relative to
			// exePathFolder.
			string fullPathLocenFileName = Path.Combine(exePathFolder, tempFileName);

			try
			{
				// The temporary file's full path is the process's single argument, and ExeTimeout
				// is passed as the limit for the run.
				ProcessUtils.RunProcessAsJob(exePath, ExeTimeout, new string[] { fullPathLocenFileName });
			}
			finally
			{
				// The finally deletes the temporary file even when starting or running the process
				// throws.
				FileUtils.Delete(fullPathLocenFileName);
			}
		}
		#endregion

		public string ProductName{get; set; }

        #region private methods

        private void Dispatch_(EventAction eventAction, string message)
		{
			string exePath = eventAction.GetProperty("exePath");
			
			// The shared impersonator is disposed at the end of each call, whether or not
			// Impersonate ran.
			using (impersonator_)
			{
				// Windows 2000 issue:
				// A bug in Windows 2000 causes impersonation to fail when the Process.Start 
				// method uses a username/password. 
				// To avoid getting ERROR_ACCESS_DENIED for local changes, ignore impersonation for local machine.
				if (!WinEnvUtils.IsLocalPath(exePath))
				{
					impersonator_.Impersonate();
				}

				EventExeRunner(exePath, message);


			}
		}

	    private string GetMessageFormat_(EventSource eventSource, Event ev)
	    {
	        if (eventSource is ClientEventSource)
	        {
                // Client events in Admin or ClientFileLog scope use the file-logging body and
                // other client events use the client body. Server events use the server body, and
                // any other source throws.
                if (ev.Scope == Event.Scopes.Admin || ev.Scope == Event.Scopes.ClientFileLog)
	            {
	                return fileBodyFormat_;
	            }
	            else
	            {
	                return clientBodyFormat_;
	            }
	        }
	        else if (eventSource is ServerEventSource)
	        {
	            return serverBodyFormat_;
	        }
	        throw new ArgumentException(String.Format("Unknown event source: {0}", eventSource.GetType()));
	    }

		#endregion

		#region fields

		private readonly object lock_;
		private readonly WindowsUserImpersonator impersonator_;
		private readonly EventMessageFormatter msgFormatter_;
		private ResourceManager resourceManager_;
		private readonly LocalizationUtils.DefaultConfigurationChangeHandler localizationConfigChangeHandler_;
		private string clientBodyFormat_;
		private string serverBodyFormat_;
		private string fileBodyFormat_;
		private string testMessageFormat_;

		#endregion
	}
}
