using Caltavex.Common.Events;
using Xunit;

namespace Caltavex.Tests.Common
{
    /// <summary>An agent writes each event as its XML element; the server reads the event back from it.</summary>
    public class EventTests
    {
        [Fact]
        public void AnEventReadsBackFromItsXml()
        {
            Event written = new Event(Event.Ids.FileWriteBlocked, Event.Types.Alert, Event.Scopes.Storage, "ann");
            written[Event.Attributes.FileName] = "a&b.txt";

            Event read = new Event(written.ToXml());

            Assert.Equal(Event.Ids.FileWriteBlocked, read.Id);
            Assert.Equal(Event.Types.Alert, read.Type);
            Assert.Equal(Event.Scopes.Storage, read.Scope);
            Assert.Equal("a&b.txt", read[Event.Attributes.FileName]);
            Assert.Equal(written.GMTTime, read.GMTTime);
        }
    }
}
