/*
 * Turns a DataInspector's inspection-started and inspection-completed events into admin messages
 * shown through the SecurityAgent. Each event handler takes the context of the first incident in
 * the event arguments, plus the job id, and passes them to DisplayMessage_. DisplayMessage_ sends
 * a message only for the Email, IM and Desktop channels. The target Windows session is read from
 * the context; when the context has none, the sentinel 999 routes the message to all users
 * instead. Dispose(true) removes both subscriptions, while the finalizer path only marks the
 * object disposed.
 */
using System;
using System.IO;

using Caltavex.Common.Policy;
using Caltavex.Common.Agent;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Events;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Backend.Agent.Controller.DataInspection;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
    class NotificationHandler : IDisposable  
    {
        #region Constants
        /// <summary>
        /// Sentinel that GetSessionID_ returns when the context carries no session id; a context
        /// whose session id is actually 999 is broadcast the same way.
        /// </summary>
        private const UInt32 BROADCAST_SESSION_ID = 999; 
        #endregion
        #region Variables

        private Boolean disposed_;
        private SecurityAgent agent_;
        private DataInspector inspector_;
        #endregion

        #region ctor

        public NotificationHandler(SecurityAgent agent, DataInspector inspector)
        {
            this.agent_ = agent;
            this.inspector_ = inspector;

            // The inspector's events hold delegates to this instance, so it stays reachable from
            // the inspector until Dispose(true) unsubscribes.
            this.inspector_.InspectionStarted += new DataInspector.OnInspectionStarted(InspectionStarted);
            this.inspector_.InspectionCompleted += new DataInspector.OnInspectionCompleted(InspectionCompleted);
        }
        #endregion

        void InspectionCompleted(DataInspector.StatusChangedEventArgs args, object sender)
        {
            // Only the context of Incident[0] is consulted, so the incident list must be
            // non-empty.
            DisplayMessage_(args.IncidentInfo.Incident[0].Context, AdminMessageTypes.InspectionEnded, args.IncidentInfo.InspectionStatus.JobId);
        }

        void InspectionStarted(DataInspector.StatusChangedEventArgs args, object sender)
        {
            DisplayMessage_(args.IncidentInfo.Incident[0].Context, AdminMessageTypes.InspectionStarted, args.IncidentInfo.InspectionStatus.JobId);
        }
        private void DisplayMessage_(Context ctx, AdminMessageTypes messageType, string jobId)
        {
            if (ctx == null)
                return;
            // Uses the first value stored under "Channel". Enum.Parse throws if that value is not
            // a Channels name, and channels other than the three below get no message.
            Channels channel = (Channels)Enum.Parse(typeof(Channels), ctx["Channel"][0]);
            if (channel == Channels.Email || channel == Channels.IM || channel == Channels.Desktop)
            {                
                MessageContext messageContext = new MessageContext();
                messageContext[MessageContextItems.AdminMessageType] = messageType.ToString();
                messageContext[MessageContextItems.Scope] = Event.Scopes.File.ToString();
                messageContext[MessageContextItems.TransactionId] = jobId;
                UInt32 sessionID = GetSessionID_(ctx);
                // The session id is written into the message context only for a targeted message,
                // not for a broadcast.
                if (sessionID != BROADCAST_SESSION_ID)
                {   
                    messageContext[MessageContextItems.WindowsSessionId_Uint] = sessionID;
                    agent_.DisplayMessage(sessionID, messageContext);
                }
                else
                {
                    agent_.DisplayMessageToAllUsers(messageContext);
                }

            }
        }

        private UInt32 GetSessionID_(Context ctx)
        {
            UInt32 sessionID;
            if (ctx != null && ctx.Contains("WindowsSessionIdInt32"))
            {
                // The value is stored as Int32 and reinterpreted as UInt32, so a negative id
                // wraps, for example -1 becomes 4294967295.
                sessionID = (UInt32)(Int32)ctx.GetNonString("WindowsSessionIdInt32");
            }
            else
            {
                sessionID = BROADCAST_SESSION_ID;
            }
            return sessionID;
        }

        #region IDisposable Members
        ~NotificationHandler()
        {
            Dispose(false);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (!disposed_)
            {
                // Unsubscribing happens only on an explicit Dispose, because during finalization
                // the inspector may already be unusable. Removing with a new delegate works
                // because delegates compare equal by target and method.
                if (disposing)
                {
                    this.inspector_.InspectionStarted -= new DataInspector.OnInspectionStarted(InspectionStarted);
                    this.inspector_.InspectionCompleted -= new DataInspector.OnInspectionCompleted(InspectionCompleted);
                }
                disposed_ = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Everything is released by Dispose(true), so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
