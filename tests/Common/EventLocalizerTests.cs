using System.Globalization;
using Caltavex.Common.Events;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Queries;
using Xunit;

namespace Caltavex.Tests.Common
{
    /// <summary>The log viewer and the alert texts show an event's values and the log columns in the user's language.</summary>
    public class EventLocalizerTests
    {
        [Fact]
        public void AnEventReadsInTheUsersLanguage()
        {
            EventLocalizer localizer = new EventLocalizer(CultureInfo.InvariantCulture);

            Event shown = localizer.Localize(new Event(Event.Ids.FileWriteBlocked, Event.Types.Alert, Event.Scopes.Device, "ann"));

            Assert.Equal("File Write Blocked", shown[Event.Attributes.Id]);
            Assert.Equal("Device", shown[Event.Attributes.Scope]);
            Assert.Equal("Time", localizer.GetLocalizedColumnName(DataSource.Types.Device, "TIME"));
        }

        [Fact]
        public void AValueOfSeveralNamesWithoutAStringShowsItsFirstName()
        {
            EventLocalizer localizer = new EventLocalizer(CultureInfo.InvariantCulture);

            Assert.Equal("Email", localizer.ToString(Channels.SMTP));
            Assert.Equal("Email", localizer.ToString(Channels.Email));
        }
    }
}
