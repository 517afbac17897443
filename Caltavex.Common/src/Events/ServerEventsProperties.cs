namespace Caltavex.Common.Events
{
    /// <summary>The columns of the server event table; each name is the column name.</summary>
    public enum ServerEventsProperties
    {
        EventID,
        UID,
        TimeStamp,
        EventType,
        ServerIP,
        Severity,
        AdditionalInfo
    }
}
