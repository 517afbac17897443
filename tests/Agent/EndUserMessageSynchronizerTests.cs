using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Caltavex.Backend.Agent.Controller.AgentMain.MessageCenter;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Agent
{
    /// <summary>
    /// A message sent to the users' sessions: the caller gets the first session's reply, on every
    /// call, and gets its own message back when no session could be reached.
    /// </summary>
    public class EndUserMessageSynchronizerTests
    {
        static MessageContext SendWithin(EndUserMessageSynchronizer synchronizer, List<uint> sessions, MessageContext message)
        {
            Task<MessageContext> send = Task.Run(() => synchronizer.SendMessageToUsers(sessions, message));
            Assert.True(send.Wait(TimeSpan.FromSeconds(10)), "the send never returned");
            return send.Result;
        }

        [Fact]
        public void EachCallReturnsTheReplyOfASession()
        {
            MessageContext reply = new MessageContext();
            EndUserMessageSynchronizer synchronizer = new EndUserMessageSynchronizer((session, message) => reply, new Tracer(new NullTraceWriter()));

            Assert.Same(reply, SendWithin(synchronizer, new List<uint> { 1 }, new MessageContext()));
            Assert.Same(reply, SendWithin(synchronizer, new List<uint> { 1 }, new MessageContext()));
        }

        [Fact]
        public void ASessionThatCannotBeReachedGivesTheMessageBack()
        {
            MessageContext message = new MessageContext();
            EndUserMessageSynchronizer synchronizer = new EndUserMessageSynchronizer(
                (session, sent) => { throw new InvalidOperationException("the session is gone"); }, new Tracer(new NullTraceWriter()));

            Assert.Same(message, SendWithin(synchronizer, new List<uint> { 1 }, message));
        }
    }
}
