namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// The kinds of entries of a web destination group.
    /// </summary>
    public enum WebDestinationTypes
    {
        /// <summary>A domain name.</summary>
        DomainName,
        /// <summary>A regular expression.</summary>
        RegularExpression,
    }
}
