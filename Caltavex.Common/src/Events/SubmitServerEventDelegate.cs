namespace Caltavex.Common.Events
{
    /// <summary>Raises an event of the server itself.</summary>
    public delegate void SubmitServerEventDelegate(Event.Scopes eventScope, Event.Ids eventId, string details);
}
