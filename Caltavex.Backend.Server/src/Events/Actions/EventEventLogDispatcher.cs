/*
 * Writes event notifications into a Windows event log, either on the local machine or on the host
 * named by each action. The constructor binds one EventLog object to a fixed log and source. It
 * then loads the body formats through Localize and registers Localize for localization config
 * changes, so the formats are reloaded later. Dispatch picks a body format from the event's source
 * and scope, renders the event with the shared formatter and hands the text to Dispatch_, which
 * sets the target machine and writes the entry. Test sends a formatted test message by the same
 * path. Localize, Dispatch and Test all lock the EventLog object, so format reloads, formatter use
 * and writes never interleave.
 */
using System;
using System.Diagnostics;
using System.Resources;
using Caltavex.Common.Events;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.WinOS;

namespace Caltavex.Backend.Server.Events.Actions
{
	public class EventEventLogDispatcher : IEventActionDispatcher, ILocalized
	{
		#region Resource keys + messages
		public new abstract class ResourceKeys
		{
			public const string BODY_CLIENT = "BODY_CLIENT";
			public const string BODY_FILE_LOGGING = "BODY_FILE_LOGGING";
			public const string BODY_SERVER = "BODY_SERVER";
			public const string BODY_TEST = "BODY_TEST";
		}
		#endregion

		/// <summary>
		/// eventLocalizer is not checked here and goes straight to the formatter. The steps that
		/// set eventLog_ and showMultiLineMessages_ must run before Localize, because Localize
		/// locks eventLog_ and reads the flag through GetProperKey_.
		/// </summary>
		public EventEventLogDispatcher(WindowsUserImpersonator impersonator, EventLocalizer eventLocalizer, string logName, string sourceName, bool showMultiLineMessages)
		{
			if (impersonator == null)
			{
				throw new System.ArgumentNullException("impersonator");
			}
			if (logName == null)
			{
				throw new System.ArgumentNullException("logName");
			}
			if (sourceName == null)
			{
				throw new System.ArgumentNullException("sourceName");
			}
			msgFormatter_ = new EventMessageFormatter(eventLocalizer, true);
			eventLog_ = new EventLog(logName);
			eventLog_.Log = logName;
			eventLog_.Source = sourceName;
			eventLogEntryType_ = EventLogEntryType.Information;
			impersonator_ = impersonator;
			showMultiLineMessages_ = showMultiLineMessages;
			Localize();

			localizationConfigChangeHandler_ = new LocalizationUtils.DefaultConfigurationChangeHandler(Localize);
			LocalizationUtils.AddDefaultConfigurationChangeHandler(localizationConfigChangeHandler_);
		}

        public void Localize()
        {
            lock (eventLog_)
            {
                var resourceClassName = GetType().Namespace + ".Strings";
                this.resourceManager_ = LocalizationUtils.OpenResource(resourceClassName);
                // With showMultiLineMessages false, BODY_FILE_LOGGING is looked up as
                // BODY_FILE_LOGGING_FLAT. The test format below always uses the plain BODY_TEST
                // key.
                this.fileBodyFormat_ = LocalizationUtils.GetString(this.resourceManager_, GetProperKey_(ResourceKeys.BODY_FILE_LOGGING));
                this.clientBodyFormat_ = LocalizationUtils.GetString(this.resourceManager_, GetProperKey_(ResourceKeys.BODY_CLIENT));
                this.serverBodyFormat_ = LocalizationUtils.GetString(this.resourceManager_, GetProperKey_(ResourceKeys.BODY_SERVER));
                this.testMessageFormat_ = LocalizationUtils.GetString(this.resourceManager_, ResourceKeys.BODY_TEST);
            }
		}

		#region IEventActionDispatcher methods/properties

		public string[] ActionTypes
		{
			get
			{
				return new string[] { "EventLog" };
			}
		}

		public void Dispatch(EventAction eventAction, ushort eventId, Event formattedEvent, Event ev, EventSource eventSource)
		{
		    lock (eventLog_)
		    {
		        if (eventAction.Type != "EventLog")
		        {
		            throw new ArgumentException(String.Format("Unsupported event action type '{0}'", eventAction.Type));
		        }

		        var msgFormat = GetMessageFormat_(eventSource, ev);
		        // The formatter is shared, so its MessageFormat is set and used inside one lock.
		        // Otherwise a concurrent call could render this event with another call's format.
		        msgFormatter_.MessageFormat = msgFormat;
		        Dispatch_(eventAction, eventId, msgFormatter_.GetMessage(formattedEvent));
		    }
		}

        public void Test(EventAction eventAction, ushort eventId)
        {
		    lock (eventLog_)
		    {
		        if (eventAction.Type != "EventLog")
		        {
		            throw new ArgumentException(String.Format("Unsupported event action type '{0}'", eventAction.Type));
		        }

		        // The action name fills {0} of the test format.
		        var testMessage = String.Format(testMessageFormat_, eventAction.Name);

		        Dispatch_(eventAction, eventId, testMessage);
		    }
        }

		#endregion

		#region public interface

		public EventLogEntryType EventLogEntryType
		{
			get { return eventLogEntryType_; }
			set { eventLogEntryType_ = value; }
		}

		public string ProductName
		{
			get { return this.productName_; }
			set { this.productName_ = value; }
		}
		#endregion

		#region private methods


		private void Dispatch_(EventAction eventAction, ushort eventId, string message)
		{
			// The using block disposes the shared impersonator after each write, whether or not
			// Impersonate was called.
			using (impersonator_)
			{
				string machineName = eventAction.GetProperty("hostName");
				// Only the exact string "localhost" is mapped to ".", the local machine, and skips
				// impersonation. Any other value is written to under impersonation.
				if (machineName == "localhost")
				{
					machineName = ".";
				}
				else
				{
					impersonator_.Impersonate();
				}
				eventLog_.MachineName = machineName;
				// eventId becomes the entry's event ID. The entry type comes from
				// EventLogEntryType, which is Information unless a caller changes it.
				eventLog_.WriteEntry(message, eventLogEntryType_, eventId);
			}
		}


	    private string GetMessageFormat_(EventSource eventSource, Event ev)
	    {
	        // Client events in Admin or ClientFileLog scope get the file-logging body and other
	        // client events get the client body. Server events get the server body, and any other
	        // source type throws ArgumentException.
	        if (eventSource is ClientEventSource)
	        {
                if (ev.Scope == Event.Scopes.Admin || ev.Scope == Event.Scopes.ClientFileLog)
	            {
	                return this.fileBodyFormat_;
	            }

	            return this.clientBodyFormat_;
	        }
	        else if (eventSource is ServerEventSource)
	        {
	            return serverBodyFormat_;
	        }
	        throw new ArgumentException(String.Format("Unknown event source: {0}", eventSource.GetType()));
        }

	    private string GetProperKey_(string key)
	    {
	        return showMultiLineMessages_ ? key : key + "_FLAT";
	    }
		#endregion

		#region fields

	    private bool showMultiLineMessages_;
		private EventLog eventLog_;
		private EventMessageFormatter msgFormatter_;
		private EventLogEntryType eventLogEntryType_;
		private WindowsUserImpersonator impersonator_;
		
		private ResourceManager resourceManager_;
		private string clientBodyFormat_;
		private string serverBodyFormat_;
		private string fileBodyFormat_;
		private string testMessageFormat_;

		private LocalizationUtils.DefaultConfigurationChangeHandler localizationConfigChangeHandler_;

		private string productName_;

		#endregion
	}
}
