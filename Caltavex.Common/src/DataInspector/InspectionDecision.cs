namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// Whether an application's data on a channel is inspected.
    /// </summary>
    public enum InspectionDecision
    {
        /// <summary>No rule decides.</summary>
        Unknown,
        /// <summary>No rule decides.</summary>
        UNDEFINED = Unknown,
        /// <summary>Not inspected.</summary>
        Allow,
        /// <summary>Not inspected.</summary>
        DO_NOT_INSPECT = Allow,
        /// <summary>Inspected.</summary>
        Inspect,
    }
}
