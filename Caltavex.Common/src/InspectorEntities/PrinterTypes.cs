namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// The kinds of entries of a printer destination group.
    /// </summary>
    public enum PrinterTypes
    {
        /// <summary>A printer name.</summary>
        Name,
        /// <summary>A printer address.</summary>
        IP,
        /// <summary>A shared printer path.</summary>
        UNC,
        /// <summary>A regular expression.</summary>
        RegularExpression,
    }
}
