namespace Caltavex.Common.Policy
{
    /// <summary>
    /// How much of the data a rule matches is recorded with its event (nothing, the text, the incident,
    /// a shadow copy...).
    /// </summary>
    public enum MonitoringLevels
    {
        NotDefined = 0,
        Undefined = 1,
        Null = 2,
        None = 3,
        Nothing = 4,
        NoMonitoring = 5,
        NotActive = 6,
        NoData = 7,
        OnlyEvents = 8,
        LogOnly = 9,
        Audit = 10,
        Basic = 11,
        Text = 12,
        TextOnly = 13,
        Incident = 14,
        IncidentsOnly = 15,
        Inspectors = 16,
        Typ = 17,
        Selective = 18,
        EntireRule = 19,
        Shadow = 20,
        FullData = 21,
        FullMonitoring = 22,
        ALLOW_LOGFULL = 23,
        Encruption = 24,
        SHADOW = Shadow
    }
}
