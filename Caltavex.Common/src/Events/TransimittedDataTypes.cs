namespace Caltavex.Common.Events
{
    /// <summary>What a data tunnel request carries.</summary>
    public enum TransimittedDataTypes
    {
        EVENT,
        SHADOW,
        EventsRequest = EVENT,
        ShadowsRequest = SHADOW
    }
}
