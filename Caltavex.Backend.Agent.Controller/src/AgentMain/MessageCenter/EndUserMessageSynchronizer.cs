using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.AgentMain.MessageCenter
{
    /// <summary>
    /// Sends one message to every given user session, each on its own background thread, and
    /// returns the first reply received; later replies are dropped.
    /// </summary>
    public class EndUserMessageSynchronizer
    {
        #region Internal Classes

        private class SendMessageArguments
        {
            public uint SessionId;
            public MessageContext MsgContext;
            public AutoResetEvent AutoEvent;

            public SendMessageArguments(uint sessionId, MessageContext msgContext, AutoResetEvent autoEvent)
            {
                this.SessionId = sessionId;
                this.MsgContext = msgContext;
                this.AutoEvent = autoEvent;
            }

        };

        #endregion
        MessageContext returnValue_;
        int returnValueSet_;
        int sendsLeft_;

        #region Delegates and Events

        public delegate MessageContext SendMessageDelegate(uint userSessionId, MessageContext msgContext);
        Tracer tracer_;
        SendMessageDelegate sendMessage_;

        #endregion

        #region Constructor

        public EndUserMessageSynchronizer(SendMessageDelegate sendMessageCallback, Tracer tracer)
        {
            this.tracer_ = tracer;
            this.sendMessage_ = sendMessageCallback;
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Blocks until some session replies, or until every send has thrown, which returns
        /// msgContext unchanged. An empty list returns msgContext unchanged.
        /// </summary>
        public MessageContext SendMessageToUsers(List<uint> userSessions, MessageContext msgContext)
        {
            // Starts as the outgoing message so a caller whose send fails still gets a non-null
            // value back.
            returnValue_ = msgContext;
            returnValueSet_ = 0;

            try
            {
                // Validate that there are active sessions.
                if (userSessions.Count == 0)
                {
                    tracer_.Info("No sessions exist, returning without sending to any user");
                    return  returnValue_;
                }

                tracer_.Info("SendMessageToAllUsers to " + userSessions.Count + " User's Sessions");
                sendsLeft_ = userSessions.Count;
                AutoResetEvent autoEvent = new AutoResetEvent(false);
                Thread[] sendThreadArray = new Thread[userSessions.Count];
                for (int index = 0; index < userSessions.Count; index++)
                {
                    tracer_.Debug("SendMessage to Session #" + userSessions[index]);
                    sendThreadArray[index] = new Thread(new ParameterizedThreadStart(SendThreadMessage_));
                    sendThreadArray[index].IsBackground = true;
                    sendThreadArray[index].Name = "SendThreadMessage";
                    sendThreadArray[index].Start(new SendMessageArguments(userSessions[index], msgContext, autoEvent));
                }

                // Only the first thread to reply sets this event, or the last one to fail, so the
                // wait ends on the first answer rather than on all of them.
                autoEvent.WaitOne();
                foreach (Thread thread in sendThreadArray)
                {
                    if (thread != null && thread.IsAlive)
                    {
                        // Threads still waiting on slower sessions are aborted because their
                        // replies would be ignored anyway.
                        thread.Abort();
                    }
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Messages are not sent to user because of the error");
            }

            return returnValue_;
        }

        #endregion

        #region Private Functions

        void SendThreadMessage_(object o)
        {
            SendMessageArguments input = (SendMessageArguments)o;
            MessageContext retVal = null;

            // Call the call back function
            try
            {
                retVal = sendMessage_(input.SessionId, input.MsgContext);
                tracer_.Debug("Got Reply from Session #" + input.SessionId);
                // The flag goes from 0 to 1 only once per call, so only one reply is stored and
                // later replies from other threads are ignored.
                if (Interlocked.CompareExchange(ref returnValueSet_, 1, 0) == 0)
                {
                    returnValue_ = retVal;
                    input.AutoEvent.Set();
                }
            }
            catch (Exception ex)
            {
                // A failing session is logged and skipped so that the other sessions can still
                // answer; when none is left, the caller is released.
                tracer_.Warning(ex, "Message not sent to user, continuing.");
                if (Interlocked.Decrement(ref sendsLeft_) == 0)
                {
                    input.AutoEvent.Set();
                }
            }

            return;
        }

        #endregion

    }
}
