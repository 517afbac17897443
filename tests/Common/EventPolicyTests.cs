using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Utils.Xml;
using Xunit;

namespace Caltavex.Tests.Common
{
    /// <summary>The server handles each of its events by the action its event policy sets.</summary>
    public class EventPolicyTests
    {
        [Fact]
        public void AListedEventTakesItsActionOthersTheDefault()
        {
            EventPolicy policy = new EventPolicy(EventActions.Log, XmlUtils.LoadXml(
                "<eventPolicy><event id='ClientResetStatusSucceeded' action='Ignore'/><event id='17' action='Alert'/></eventPolicy>").DocumentElement);

            Assert.Equal(EventActions.Ignore, policy.GetAction(Event.Ids.ClientResetStatusSucceeded));
            Assert.Equal(EventActions.Alert, policy.GetAction(Event.Ids.BUSE_MASSAGE));
            Assert.Equal(EventActions.Log, policy.GetAction(Event.Ids.FileWriteBlocked));
        }
    }
}
