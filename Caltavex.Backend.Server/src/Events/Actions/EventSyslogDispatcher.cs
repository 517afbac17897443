/*
 * Sends event notifications to a syslog server as single UDP datagrams. The constructor stores the
 * facility and severity level used for every message, loads syslog-specific flat body formats
 * through Localize and registers Localize for localization config changes. Dispatch picks a format
 * by event source and scope, renders the event with the shared formatter and passes the text to
 * Dispatch_. Dispatch_ prefixes the syslog priority and sends the message, UTF-8 encoded, to the
 * host and port given by the action. Localize, Dispatch and Test all lock the formatter, so
 * reloads and renders do not interleave.
 */
using System;
using System.Resources;
using System.Net.Sockets;
using System.Text;
using Caltavex.Utils.Resources;
using Caltavex.Common.Events;
using Caltavex.Utils.Exceptions;
using System.Security.Principal;

namespace Caltavex.Backend.Server.Events.Actions
{
	public class EventSyslogDispatcher : IEventActionDispatcher, ILocalized
	{
		#region Resource keys + messages
		public new abstract class ResourceKeys
		{
			public const string BODY_CLIENT_SYSLOG_FLAT = "BODY_CLIENT_SYSLOG_FLAT";
			public const string BODY_FILE_SYSLOG_FLAT = "BODY_FILE_SYSLOG_FLAT";
			public const string BODY_SERVER_SYSLOG_FLAT = "BODY_SERVER_SYSLOG_FLAT";
			public const string BODY_TEST_SYSLOG = "BODY_TEST_SYSLOG";
		}
		#endregion

		public EventSyslogDispatcher(EventLocalizer eventLocalizer, Facility facility, Level level)
		{
			// msgFormatter_ must exist before Localize, which locks it.
			msgFormatter_ = new EventMessageFormatter(eventLocalizer, true);
            facility_ = facility;
            level_ = level;
			Localize();

			localizationConfigChangeHandler_ = new LocalizationUtils.DefaultConfigurationChangeHandler(Localize);
			LocalizationUtils.AddDefaultConfigurationChangeHandler(localizationConfigChangeHandler_);
		}

        public void Localize()
        {
            lock (msgFormatter_)
            {
                var resourceClassName = GetType().Namespace + ".Strings";
                resourceManager_ = LocalizationUtils.OpenResource(resourceClassName);
                fileBodyFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_FILE_SYSLOG_FLAT);
                clientBodyFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_CLIENT_SYSLOG_FLAT);
                serverBodyFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_SERVER_SYSLOG_FLAT);
                // The test format comes from its own syslog key, which has no flat variant.
                testMessageFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_TEST_SYSLOG);
            }
		}

		#region IEventActionDispatcher methods/properties


        public string[] ActionTypes
        {
            get
            {
                return new string[] { "Syslog" };
            }
        }

        [Throws(Errors.Operational, "Failed to send message")]
        public void Dispatch(EventAction eventAction, ushort eventId, Event formattedEvent, Event ev, EventSource eventSource)
        {
            lock (msgFormatter_)
            {
                if (eventAction.Type != "Syslog")
                {
                    throw new ArgumentException(String.Format("Unsupported event action type '{0}'", eventAction.Type));
                }

                // MessageFormat is set and read under the same lock because one formatter is
                // shared across all calls.
                var msgFormat = GetMessageFormat_(eventSource, ev);
                msgFormatter_.MessageFormat = msgFormat;
                var message = msgFormatter_.GetMessage(formattedEvent);

                Dispatch_(eventAction, eventId, message);
            }
        }

        public void Test(EventAction eventAction, ushort eventId)
        {
            lock (msgFormatter_)
            {
                if (eventAction.Type != "Syslog")
                {
                    throw new ArgumentException(String.Format("Unsupported event action type '{0}'", eventAction.Type));
                }

                // The action name fills {0} of the test format.
                var testMessage = String.Format(testMessageFormat_, eventAction.Name);

                Dispatch_(eventAction, eventId, testMessage);
            }
        }

		#endregion

        public string ProductName
        {
            get { return productName_; }
            set { productName_ = value; }
        }
		#region private methods

        private void Dispatch_(EventAction eventAction, ushort eventId, string message)
        {
            string syslogServer = eventAction.GetProperty("syslogServer");
            // int.Parse throws on a non-numeric port before any socket is opened.
            int syslogServerPort = int.Parse(eventAction.GetProperty("syslogServerPort"));
            // This UdpClient constructor resolves the host and fixes the default remote endpoint,
            // so Send needs no address. A client is created and disposed for each message.
            using (var client = new UdpClient(syslogServer, syslogServerPort))
            {
                // Members below Local0 already hold their standard codes and pass through
                // unchanged; for example, Mail stays 2 while Local3, which is 13, becomes 19.
                var facilityCode = facility_ >= Facility.Local0 ? (int)facility_ + 6 : (int)facility_;
                // For example, Local0 with Warning gives 16*8+4 = 132, sent as "<132>" followed by
                // the message, and Kernel with Emergency gives "<0>". No timestamp or host name
                // header is added.
                var msg = string.Format("<{0}>{1}", facilityCode * 8 + (int)level_, message);
                var msgByteItems = Encoding.UTF8.GetBytes(msg);
                client.Send(msgByteItems, msgByteItems.Length);
            }
        }

        private string GetMessageFormat_(EventSource eventSource, Event ev)
        {
            if (eventSource is ClientEventSource)
	        {
                // Here ClientMail and ClientWebFile scopes also take the file body, alongside
                // Admin and ClientFileLog. Other client scopes take the client body, server events
                // take the server body, and any other source throws.
                if (ev.Scope == Event.Scopes.Admin ||
                    ev.Scope == Event.Scopes.ClientFileLog ||
                    ev.Scope == Event.Scopes.ClientMail ||
                    ev.Scope == Event.Scopes.ClientWebFile)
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
            throw new ArgumentException(string.Format("Unknown event source: {0}", eventSource.GetType()));
        }
		#endregion

		#region fields

        private EventMessageFormatter msgFormatter_;

        private ResourceManager resourceManager_;
		private string clientBodyFormat_;
		private string serverBodyFormat_;
		private string fileBodyFormat_;
		private string testMessageFormat_;

        private LocalizationUtils.DefaultConfigurationChangeHandler localizationConfigChangeHandler_;

        private string productName_;
        private Facility facility_;
        private Level level_;

        /// <summary>
        /// Values 0 to 7 are added directly into the priority as the syslog severity.
        /// </summary>
        public enum Level
        {
            Emergency = 0,
            Alert = 1,
            Critical = 2,
            Error = 3,
            Warning = 4,
            Notice = 5,
            Information = 6,
            Debug = 7
        }

        /// <summary>
        /// The numeric value of each member is multiplied by 8 in the priority; Local0 to Local7 are
        /// first shifted to the standard codes 16 to 23. Changing a value
        /// changes the prefix sent on the wire.
        /// </summary>
        public enum Facility
        {
            Kernel = 0,
            User = 1,
            Mail = 2,
            Daemon = 3,
            Auth = 4,
            Syslog = 5,
            Lpr = 6,
            News = 7,
            UUCP = 8,
            Cron = 9,
            Local0 = 10,
            Local1 = 11,
            Local2 = 12,
            Local3 = 13,
            Local4 = 14,
            Local5 = 15,
            Local6 = 16,
            Local7 = 17
        }

		#endregion
	}
}
