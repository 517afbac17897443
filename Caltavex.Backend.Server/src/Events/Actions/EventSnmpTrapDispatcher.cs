/*
 * Sends event notifications as SNMP traps to the server and port named in each action. The
 * constructor loads flat body formats through Localize and registers Localize for localization
 * config changes. It also records the start time used as trap uptime and parses the enterprise and
 * message OIDs once. Dispatch renders the event with the shared formatter, under a lock on that
 * formatter, and hands the text to Dispatch_. Dispatch_ resolves the server to an IPv4 address,
 * starts the WinSNMP layer on first use and sends the trap. Dispose or the finalizer runs
 * SnmpCleanup if startup had succeeded.
 */
using System;
using System.Resources;
using System.Net;
using Caltavex.Common.Events;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;

namespace Caltavex.Backend.Server.Events.Actions
{
    public class EventSnmpTrapDispatcher : IEventActionDispatcher, IDisposable, ILocalized
    {
        #region Resource keys + messages
        public new abstract class ResourceKeys
        {
            public const string BODY_CLIENT_FLAT = "BODY_CLIENT_FLAT";
            public const string BODY_FILE_LOGGING_FLAT = "BODY_FILE_LOGGING_FLAT";
            public const string BODY_SERVER_FLAT = "BODY_SERVER_FLAT";
            public const string BODY_TEST = "BODY_TEST";
        }
        #endregion

        /// <summary>
        /// msgFormatter_ must be created before Localize, which locks it. The two OIDs are parsed
        /// here once and reused by every trap.
        /// </summary>
        public EventSnmpTrapDispatcher(EventLocalizer eventLocalizer, string enterpriseOid, string messageOid)
        {
            // Each trap carries DateTime.Now minus this moment as its elapsed time, so uptime
            // counts from the construction of this dispatcher.
            sysInitTime_ = DateTime.Now;
            msgFormatter_ = new EventMessageFormatter(eventLocalizer, true);
            Localize();

            localizationConfigChangeHandler_ = new LocalizationUtils.DefaultConfigurationChangeHandler(Localize);
            LocalizationUtils.AddDefaultConfigurationChangeHandler(localizationConfigChangeHandler_);

            snmpStarted_ = false;
            messageOid_ = WinSnmpWrapper.ParseOid(messageOid);
            enterpriseOid_ = WinSnmpWrapper.ParseOid(enterpriseOid);
        }


        ~EventSnmpTrapDispatcher()
        {
            Dispose_(false);
        }

        public void Localize()
        {
            lock (msgFormatter_)
            {
                var resourceClassName = GetType().Namespace + ".Strings";
                resourceManager_ = LocalizationUtils.OpenResource(resourceClassName);
                // Only _FLAT variants are loaded for event bodies, so every trap carries the
                // single-line form. BODY_TEST is read as is.
                fileBodyFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_FILE_LOGGING_FLAT);
                clientBodyFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_CLIENT_FLAT);
                serverBodyFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_SERVER_FLAT);
                testMessageFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_TEST);
            }
		}

		#region IEventActionDispatcher methods/properties


        public string[] ActionTypes
        {
            get
            {
                return new string[] { "SnmpTrap" };
            }
        }

        [Throws(Errors.Operational, "Failed to send message")]
        public void Dispatch(EventAction eventAction, ushort eventId, Event formattedEvent, Event ev, EventSource eventSource)
        {
            // The formatter doubles as the lock object. Its MessageFormat is set and read in one
            // critical section, and that section also covers the snmpStarted_ check and update
            // inside Dispatch_.
            lock (msgFormatter_)
            {
                if (eventAction.Type != "SnmpTrap")
                {
                    throw new ArgumentException(String.Format("Unsupported event action type '{0}'", eventAction.Type));
                }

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
                if (eventAction.Type != "SnmpTrap")
                {
                    throw new ArgumentException(String.Format("Unsupported event action type '{0}'", eventAction.Type));
                }

                // The action name fills {0} of the test format.
                var testMessage = String.Format(testMessageFormat_, eventAction.Name);

                Dispatch_(eventAction, eventId, testMessage);
            }
        }

		public void Dispose()
		{
            Dispose_(true);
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
            string snmpServer = eventAction.GetProperty("snmpServer");
            try
            {
                IPHostEntry he = Dns.GetHostEntry(snmpServer);
                IPAddress[] ips = he.AddressList;
                if (ips.Length > 0)
                {
                    foreach (IPAddress ip in ips)
                    {
                        if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            snmpServer = ip.ToString();
                            break;
                        }
                    }
                }
            }
            catch
            {
            }

            // int.Parse throws on a non-numeric port or one beyond Int32 range, and nothing in
            // this method catches it.
            int snmpServerPort = int.Parse(eventAction.GetProperty("snmpServerPort"));

            // Startup runs once per instance, on the first send. A zero return throws with the
            // WinSNMP last error and leaves snmpStarted_ false, so the next send tries startup
            // again.
            if (!this.snmpStarted_)
            {
                int majorVersion, minorVersion, level, translateMode, retransmitMode;
                if (WinSnmpWrapper.SnmpStartup(out majorVersion, out minorVersion, out level, out translateMode, out retransmitMode) == 0)
                {
                    throw SOperationAbortedException.WithFormat(Errors.Operational, "Failed to initialize SNMP implementation ({0})", WinSnmpWrapper.SnmpGetLastError(IntPtr.Zero));
                }
                this.snmpStarted_ = true;
            }

            // The elapsed time since construction, the enterprise OID, the event ID, the message
            // OID and the text are all handed to the wrapper in one call.
            WinSnmpWrapper.SendSnmpTrap(snmpServer, snmpServerPort, DateTime.Now.Subtract(sysInitTime_), enterpriseOid_, eventId, messageOid_, message);
        }

        /// <summary>
        /// The dispose flag is not consulted, so Dispose and the finalizer behave the same.
        /// Failures in SnmpCleanup are swallowed, so neither of them throws.
        /// </summary>
        void Dispose_(bool dispose)
        {
            if (this.snmpStarted_)
            {
                try
                {
                    WinSnmpWrapper.SnmpCleanup();
                }
                catch
                {
                }
            }
        }

        private string GetMessageFormat_(EventSource eventSource, Event ev)
        {
            // Client events in Admin or ClientFileLog scope use the file body and other client
            // events use the client body. Server events use the server body, and any other source
            // throws ArgumentException.
            if (eventSource is ClientEventSource)
	        {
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
        /// <summary>
        /// Set only after SnmpStartup succeeds. It decides whether Dispatch_ starts SNMP and
        /// whether Dispose_ cleans it up.
        /// </summary>
        private Boolean snmpStarted_;
        private DateTime sysInitTime_;
        private int[] enterpriseOid_;
        private int[] messageOid_;

		#endregion
	}
}
