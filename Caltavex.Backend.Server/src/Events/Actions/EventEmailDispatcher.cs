/*
 * Sends an email for an action of type "Email". The construction step loads subject and body
 * format strings from a resource set and registers Localize to reload them when the configuration
 * changes. Dispatch chooses a format pair by event source and scope, fills it in through the
 * message formatter, and hands the result to Dispatch_. Dispatch_ copies SMTP server, port,
 * credentials, sender and recipients from the action's properties into one reused message object
 * and sends it while impersonating. All of this runs under lock_, because the formatter, the
 * message object and the format strings are shared between calls. Send failures are traced and
 * rethrown as an operation-aborted exception built from the innermost cause.
 */
using System;
using System.Resources;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Net.Mail;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Common.Events;
using Caltavex.Utils.WinOS;

namespace Caltavex.Backend.Server.Events.Actions {
    public class EventEmailDispatcher : IEventActionDispatcher, ILocalized {
        private static class ResourceKeys {
            public const string EMAIL_SUBJECT_CLIENT = "EMAIL_SUBJECT_CLIENT";
            public const string EMAIL_SUBJECT_FILE_LOGGING = "EMAIL_SUBJECT_FILE_LOGGING";
            public const string EMAIL_SUBJECT_SERVER = "EMAIL_SUBJECT_SERVER";
            public const string EMAIL_SUBJECT_TEST = "EMAIL_SUBJECT_TEST";
            public const string BODY_CLIENT = "BODY_CLIENT";
            public const string BODY_FILE_LOGGING = "BODY_FILE_LOGGING";
            public const string BODY_SERVER = "BODY_SERVER";
            public const string BODY_TEST = "BODY_TEST";
        }

        /// <summary>
        /// Guards the reused formatter, the message object and the format strings against
        /// concurrent dispatches and configuration-change reloads.
        /// </summary>
        private readonly object lock_;
        private readonly Tracer tracer_ = TracerFactory.GetTracer(typeof(EventEmailDispatcher));

        private readonly EventMessageFormatter msgFormatter_;
        private readonly EnhancedMailMessage smtpClient_;

        private ResourceManager resourceManager_;

        private readonly WindowsUserImpersonator impersonator_;

        private string clientSubjectFormat_;
        private string clientBodyFormat_;

        private string serverSubjectFormat_;
        private string serverBodyFormat_;

        private string fileSubjectFormat_;
        private string fileBodyFormat_;

        private string testSubjectFormat_;
        private string testBodyFormat_;

        public EventEmailDispatcher(WindowsUserImpersonator impersonator, EventLocalizer eventLocalizer, int sendTimeout)
        {
            if(impersonator == null) {
                throw new ArgumentNullException("impersonator");
            }

            lock_ = new object();
            impersonator_ = impersonator;
            msgFormatter_ = new EventMessageFormatter(eventLocalizer, true);

            smtpClient_ = new EnhancedMailMessage();
            smtpClient_.ConnectionTimeout = sendTimeout;

            // Called once here so the formats are filled before any dispatch; the handler
            // registered next keeps them current afterwards.
            Localize();
            LocalizationUtils.AddDefaultConfigurationChangeHandler(Localize);
        }

        public void Localize() {
            lock(lock_) {
                // The resource set name is derived from this class's namespace plus ".Strings", so
                // moving the class to another namespace changes which resources load.
                string resourceBaseName = GetType().Namespace + ".Strings";
                resourceManager_ = LocalizationUtils.OpenResource(resourceBaseName);

                fileSubjectFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.EMAIL_SUBJECT_FILE_LOGGING);
                fileBodyFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_FILE_LOGGING);

                clientSubjectFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.EMAIL_SUBJECT_CLIENT);
                clientBodyFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_CLIENT);

                serverSubjectFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.EMAIL_SUBJECT_SERVER);
                serverBodyFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_SERVER);

                testSubjectFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.EMAIL_SUBJECT_TEST);
                testBodyFormat_ = LocalizationUtils.GetString(resourceManager_, ResourceKeys.BODY_TEST);
            }
        }

        public string[] ActionTypes {
            get {
                return new string[] { "Email" };
            }
        }

        public void Dispatch(EventAction eventAction, UInt16 eventId, Event formattedEvent, Event ev, EventSource eventSource) {
            lock (lock_) {
                if (eventAction.Type != "Email") {
                    throw new ArgumentException("Unsupported event action type '{0}'", eventAction.Type);
                }

                string subjectFormat, bodyFormat;
                GetMessageFormat_(eventSource, ev, out subjectFormat, out bodyFormat);

                // The shared formatter's MessageFormat is switched twice per message, which is
                // only consistent because the whole method holds lock_.
                msgFormatter_.MessageFormat = subjectFormat;
                string subject = msgFormatter_.GetMessage(formattedEvent);

                msgFormatter_.MessageFormat = bodyFormat;
                string body = msgFormatter_.GetMessage(formattedEvent);

                Dispatch_(eventAction, subject, body);
            }
        }

        public void Test(EventAction eventAction, UInt16 eventId) {
            lock (lock_) {
                if (eventAction.Type != "Email") {
                    throw new ArgumentException("Unsupported event action type '{0}'", eventAction.Type);
                }

                // A test message does not use the formatter; the action name is the only value
                // substituted, as {0}.
                String subject = String.Format(testSubjectFormat_, eventAction.Name);
                String body = String.Format(testBodyFormat_, eventAction.Name);

                Dispatch_(eventAction, subject, body);
            }
        }

        public string ProductName { get; set; }

        private void Dispatch_(EventAction eventAction, string subject, string body) {
            smtpClient_.SMTPServerName = eventAction.GetProperty("smtpServer");
            // int.Parse sits outside the try below, so a missing or non-numeric port escapes as a
            // plain parse exception rather than the email error.
            smtpClient_.SMTPServerPort = int.Parse(eventAction.GetProperty("smtpServerPort"));
            smtpClient_.SMTPUserName = eventAction.GetProperty("user");
            smtpClient_.SMTPUserPassword = eventAction.GetProperty("password");

            smtpClient_.From = new System.Net.Mail.MailAddress(eventAction.GetProperty("from"));

            // The message object is reused between sends, so recipients from the previous action
            // must be cleared first.
            smtpClient_.To.Clear();
            string toEmailAdressesList = eventAction.GetProperty("to");
            // Recipients are separated by ';' and empty pieces are skipped: "a;;b;" splits into
            // "a", "", "b", "", and only "a" and "b" are added.
            string[] toEmailAdressesArray = toEmailAdressesList.Split(';');
            foreach(string toAddress in toEmailAdressesArray) {
                if (toAddress.Length > 0) {
                    smtpClient_.To.Add(toAddress);
                }
            }

            smtpClient_.Subject = subject;
            smtpClient_.Body = body;

            try {
                // The using block disposes the impersonator when Send returns or throws.
                using (impersonator_) {
                    impersonator_.Impersonate();
                    smtpClient_.Send();
                }
                tracer_.Debug("Successfully sent email to the following adresses: {0}", smtpClient_.To);
            }
            catch (Exception e) {
                // Only the innermost exception is traced and wrapped, since the outer layers from
                // the send call hide the actual cause.
                e = GetInnerException_(e);
                tracer_.Warning(e, "Failed to send email message to at least one of the following addresses: {0}", smtpClient_.To);
                throw SOperationAbortedException.FromException(e, Errors.ERROR_SENDING_EMAIL);
            }
        }

        private System.Exception GetInnerException_(System.Exception e) {
            // Empty loop body: the loop just follows InnerException links until the last one.
            for(; e.InnerException != null; e = e.InnerException);
            return e;
        }

        /// <summary>
        /// Client events from CD-ROM or removable-media scopes use the file formats, other client
        /// events use the client formats, server events use the server formats, and any other
        /// source type throws.
        /// </summary>
        private void GetMessageFormat_(EventSource eventSource, Event ev, out string subjectFormat, out string bodyFormat) {
            if (eventSource is ClientEventSource) {
                if (ev.Scope == Event.Scopes.CdromMediaType || ev.Scope == Event.Scopes.RemovableMediaType) {
                    subjectFormat = fileSubjectFormat_;
                    bodyFormat = fileBodyFormat_;
                }
                else {
                    subjectFormat = clientSubjectFormat_;
                    bodyFormat = clientBodyFormat_;
                }
            }
            else if (eventSource is ServerEventSource) {
                subjectFormat = serverSubjectFormat_;
                bodyFormat = serverBodyFormat_;
            }
            else {
                throw new ArgumentException(string.Format("Unknown event source: {0}", eventSource.GetType()));
            }
        }
    }
}
