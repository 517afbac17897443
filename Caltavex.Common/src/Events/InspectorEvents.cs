namespace Caltavex.Common.Events
{
    /// <summary>
    /// The inspector's events that the console filters logs by; the values are their
    /// <see cref="Event.Ids"/>.
    /// </summary>
    public enum InspectorEvents
    {
        DriverClientTamperingDetected = (int)Event.Ids.TamperingDetected
    }
}
