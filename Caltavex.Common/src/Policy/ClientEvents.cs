using Caltavex.Common.Events;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The client events whose action the settings policy sets (item
    /// <see cref="Inspector.SettingsPolicyBody.ClientEventsValueFormat"/> of the name); the values
    /// are their <see cref="Event.Ids"/>.
    /// </summary>
    public enum ClientEvents
    {
        ProcessingMissingEvents = Event.Ids.ProcessingMissingEvents,
        OptionalNotificationShown = Event.Ids.OptionalNotificationShown,
        DataControlReportEvents = Event.Ids.DataControlReportEvents
    }
}
