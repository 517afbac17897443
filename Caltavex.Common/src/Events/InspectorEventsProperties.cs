namespace Caltavex.Common.Events
{
    /// <summary>The columns of the inspection incident tables; each name is the column name.</summary>
    public enum InspectorEventsProperties
    {
        intSecurityAction,
        intChannel,
        txtJustification,
        intUser,
        EventType,
        ReleaseVersion,
        IncidentId,
        AdditionalData,
        ClientVersion,
        FILE_NAME1,
        fileExtensions,
        LogTime
    }
}
