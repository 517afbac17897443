using System;

using Caltavex.Backend.Agent.Controller.AgentMain;
using Xunit;

namespace Caltavex.Tests.Agent
{
    /// <summary>
    /// The messages the agent exchanges with its device controller: the type attribute of the
    /// envelope picks the message class; a message without a type is nothing and an unknown type
    /// is refused.
    /// </summary>
    public class SimonMessageTests
    {
        [Fact]
        public void EnvelopeTypePicksTheMessageClass()
        {
            string xml = new EncryptionMessage((EncryptionActionTypes)2, (EncryptionMethods)1, 3, 99).ToXml();

            EncryptionMessage read = Assert.IsType<EncryptionMessage>(SimonMessage.FromXml(xml));
            Assert.Equal((EncryptionActionTypes)2, read.ActionType);
            Assert.Equal(3, read.DiskNumber);
            Assert.Null(SimonMessage.FromXml("<message/>"));
            Assert.Throws<ArgumentException>(() => SimonMessage.FromXml("<message type=\"bogus\"/>"));
        }

        [Fact]
        public void UserNameChangedMessageIsReadBack()
        {
            string xml = new UserNameChangedMessage("alice").ToXml();

            Assert.Equal("alice", Assert.IsType<UserNameChangedMessage>(SimonMessage.FromXml(xml)).UserName);
        }
    }
}
