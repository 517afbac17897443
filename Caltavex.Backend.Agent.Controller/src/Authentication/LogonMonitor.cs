/*
 * Listens on a named pipe for XML logon messages from the Sesami side and turns them into logon
 * and logoff notifications for subscribers. Start opens the pipe server and then signals a global
 * named event, so the waiting process knows it can send. Each incoming message goes through
 * ParseLogonMessage_, which picks HandleLogon_ or HandleLogoff_ by its Status, and every message
 * gets a success reply. currentUser_ holds the last reported user name and suppresses repeated
 * logons. UserChanged handlers run asynchronously through BeginInvoke.
 */
using System;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Xml;

using Caltavex.Utils.WinOS;
using Caltavex.Utils.NamedPipes;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Agent.Controller.Authentication
{
    public class LogonMonitor : ILogonMonitor
    {
        const string PIPE_NAME = "SUM_SDPAgentLogonPipe";
        const string SESAMI_ASK_CREDENTIALS_EVENT = @"Global\SesamiEvent";
        /// <summary>
        /// The DACL grants access only to Local System and Builtin Administrators, so a client must
        /// run under one of those accounts to open the pipe.
        /// </summary>
        const string PIPE_SECURITY_DESCRIPTOR_STRING =
            "D:"
            + "(A;OICI;GA;;;SY)" // Generic all (full control) for Local System
            + "(A;OICI;GA;;;BA)"; // Generic all (full control) for Builtin Administrators

        /// <summary>
        /// The int cast sign-extends when widened to long, so these constants hold negative values.
        /// The Status attribute must carry the signed decimal form for a comparison to succeed.
        /// </summary>
        const long STATUS_USER_SESSION_DELETED = unchecked((int)0xC0000203);
        const long STATUS_SUCCESS = 0;
        const long STATUS_LOGON_FAILURE = unchecked((int)0xC000006D);

        NamedPipeServer pipeServer_;
        Tracer tracer_;
        /// <summary>
        /// Name of the user from the last accepted logon. It is null before any logon and empty
        /// after a logoff.
        /// </summary>
        string currentUser_;

        public LogonMonitor(Tracer tracer)
        {
            tracer_ = tracer.Clone(GetType().Name);
            pipeServer_ = new NamedPipeServer(
                PIPE_NAME, false,
                PIPE_SECURITY_DESCRIPTOR_STRING,
                tracer_.Clone("LogonPipeServer"));
            pipeServer_.Error += pipeServer_Error_;
            pipeServer_.ProcessMessageAndGetResponse += pipeServer_ProcessMessageAndGetResponse_;
        }

        public void Start()
        {
            // Calling Start again while listening does nothing, so the event is signalled only on
            // the first start or after Stop.
            if (pipeServer_.Listening)
                return;

            pipeServer_.Start();
            // The signal comes after the pipe server has started and a short pause, so a waiter
            // that reacts by connecting finds the pipe already in place.
            Thread.Sleep(300);

            try
            {
                // Constructing the handle opens the named auto-reset event, or creates it if it
                // does not exist. Set then releases one thread waiting on it.
                using (EventWaitHandle askCredEvent = new EventWaitHandle(false, EventResetMode.AutoReset, SESAMI_ASK_CREDENTIALS_EVENT))
                {
                    askCredEvent.Set();
                }
            }
            // Don't treat
            catch (Exception ex)
            {
                // A failure here is only logged, and the pipe server stays started.
                tracer_.Warning(ex, "Failed to create sesami event");
            }
        }

        public void Stop()
        {
            if (!pipeServer_.Listening)
                return;

            tracer_.Info("Stopping pipe server");
            pipeServer_.Stop();
        }

        public event LogonTypes.UserChangedEventHandler UserChanged;
        /// <summary>
        /// Values match the Type attribute of a logon message. A number outside this list still
        /// casts and is logged as that number.
        /// </summary>
        enum LogonSubmitType
        {
            InteractiveLogon = 2,
            Lm20Logon = 3,
            NetworkLogon = 4,
            SubAuthLogon = 5,
            SmartCardLogon = 6,
            WorkstationUnlockLogon = 7,
            SmartCardUnlockLogon = 8,
            ProxyLogon = 9,
            TicketLogon = 10,
            TicketUnlockLogon = 11,
            S4ULogon = 12,
            CertificateLogon = 13,
            CertificateS4ULogon = 14,
            CertificateUnlockLogon = 15,
        };

        public delegate void UserChangedEventHandler(LogonTypes.EventTypes type, LogonTypes.UserData userData);

        /// <summary>
        /// The reply is always STATUS_SUCCESS, even when parsing failed, because ParseLogonMessage_
        /// logs and swallows its own errors.
        /// </summary>
        byte[] pipeServer_ProcessMessageAndGetResponse_(byte[] data)
        {
            ParseLogonMessage_(data);
            return CreateReplyMessage_(STATUS_SUCCESS);
        }

        void pipeServer_Error_(string details)
        {
            tracer_.Error("NamesPipeServer error: " + details);
        }

        void ParseLogonMessage_(byte[] dataBuffer)
        {
            try
            {
                // Messages are read as UTF-16 text. Setting XmlResolver to null stops LoadXml from
                // fetching external entities or DTDs.
                string msgStr = Encoding.Unicode.GetString(dataBuffer);
                tracer_.Info("Received SUM Message: {0}", msgStr);

                XmlDocument msgXmlDoc = new XmlDocument();
                msgXmlDoc.XmlResolver = null;
                msgXmlDoc.LoadXml(msgStr);

                if (msgXmlDoc["SumMessage"] == null)
                {
                    tracer_.Error("_ParseLogonMessage - Given SumMessage is in bad format, missing root node: " + msgStr);
                    return;
                }

                XmlElement logonNode = msgXmlDoc["SumMessage"]["Logon"];

                if (logonNode == null)
                {
                    tracer_.Error("_ParseLogonMessage - Given SumMessage is in bad format, missing \"Logon\" node: " + msgStr);
                    return;
                }

                // A missing or non-numeric Status makes long.Parse throw, and the catch below logs
                // it.
                long status = long.Parse(XmlUtils.GetAttributeValue(logonNode, "Status", true));
                string userSidStr = XmlUtils.GetAttributeValue(logonNode, "Sid", false);

                tracer_.Info("user SID string: " + userSidStr);

                // A success status with a SID counts as a logon. STATUS_USER_SESSION_DELETED
                // counts as a logoff even without a SID. A success status with no SID falls
                // through to the unknown-format warning.
                if (status == STATUS_SUCCESS && !String.IsNullOrEmpty(userSidStr))
                {
                    HandleLogon_(logonNode, userSidStr);
                }
                else if (status == STATUS_LOGON_FAILURE)
                    tracer_.Warning("Got logon failure message.");
                else if (status == STATUS_USER_SESSION_DELETED)
                    HandleLogoff_(userSidStr);
                else
                    tracer_.Warning("Unknown Sesami message format: {0}", msgStr);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
            }
        }

        private void HandleLogon_(XmlElement logonEle, string userSid)
        {
            string userName = Win32PrincipalUtils.GetUserOrGroupNameFromSid(userSid);
            // int.Parse throws on a non-numeric Type. The exception reaches the catch in
            // ParseLogonMessage_, and no event is raised.
            LogonSubmitType logonType = (LogonSubmitType)int.Parse(XmlUtils.GetAttributeValue(logonEle, "Type", true));

            tracer_.Info("New user logon {0}, previous user {1}, logonType {2}", userName, currentUser_, logonType);

            // The check compares names, not SIDs, and runs before currentUser_ is updated, so a
            // repeated logon of the same user raises no event.
            if (currentUser_ == userName)
            {
                tracer_.Debug("User is the same user as before {0}, probably unlock", userName);
                return;
            }

            // If Sid is not provided by SUM (RDP does not provide Sid)
            try
            {
                // The SID is looked up from the account name only when none came with the message.
                // If translation fails, the error is logged and the event still fires with the SID
                // as received.
                if (!String.IsNullOrEmpty(userName) && String.IsNullOrEmpty(userSid))
                {
                    NTAccount f = new NTAccount(userName);
                    SecurityIdentifier s = (SecurityIdentifier)f.Translate(typeof(SecurityIdentifier));
                    userSid = s.Value;
                    tracer_.Info("Got user SID from user account: " + userSid);
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to translate user name to SID");
            }
            currentUser_ = userName;
            OnUserChanged_(LogonTypes.EventTypes.Logon, new LogonTypes.UserData(userName, userSid));
        }

        private void HandleLogoff_(string userSid)
        {
            // The SID here is used only for the trace. A logoff always clears currentUser_ and
            // raises Logoff with null user data, so the next logon of any user, even the previous
            // one, raises Logon again.
            if (!String.IsNullOrEmpty(userSid))
            {
                string loggedOffUserName = Win32PrincipalUtils.GetUserOrGroupNameFromSid(userSid);
                tracer_.Info("User logoff: previous user: {0}, Sesami reported user: {1}", currentUser_, loggedOffUserName);
            }
            currentUser_ = string.Empty;
            OnUserChanged_(LogonTypes.EventTypes.Logoff, null);
        }

        byte[] CreateReplyMessage_(long errorStatus)
        {
            tracer_.Info("Sending response message to Sesami with error code: " + errorStatus);

            // For status 0 this builds a SumMessage root with Type set to Logon and one Error
            // child whose Number is 0. The element is serialized through OuterXml without being
            // added to the document.
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement messageEle = xmlDoc.CreateElement(SumMessageXml.ROOT_TAG);
            messageEle.SetAttribute(SumMessageXml.TYPE_ATTR, SumMessageXml.LOGON_VALUE);

            XmlElement errorEle = xmlDoc.CreateElement(SumMessageXml.ERROR_TAG);
            errorEle.SetAttribute(SumMessageXml.ERROR_ATTR, errorStatus.ToString());
            messageEle.AppendChild(errorEle);

            return Encoding.Unicode.GetBytes(messageEle.OuterXml);
        }
        private void OnUserChanged_(LogonTypes.EventTypes eventTypes, LogonTypes.UserData userData)
        {
            // BeginInvoke runs the handlers on a thread pool thread, so the pipe reply does not
            // wait for subscribers.
            if (UserChanged != null)
                UserChanged.BeginInvoke(eventTypes, userData, UserChangedAsyncCallback_, null);
        }

        private void UserChangedAsyncCallback_(IAsyncResult ar)
        {
            // EndInvoke completes the call and rethrows any handler exception on this callback
            // thread.
            UserChanged.EndInvoke(ar);
        }

        /// <summary>
        /// These names are used to build the reply. The parser reads the same element names as
        /// literal strings, so changing a value here does not change what is accepted.
        /// </summary>
        abstract class SumMessageXml
        {
            public const string ROOT_TAG = "SumMessage";

            public const string TYPE_ATTR = "Type";

            public const string LOGON_VALUE = "Logon";

            public const string LOGON_TAG = "Logon";

            public const string ERROR_TAG = "Error";
            public const string ERROR_ATTR = "Number";

            public const string SID_ATTR = "Sid";
            public const string STATUS_ATTR = "Status";

        }
    }
}
