namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// The kinds of entries of a file share destination group.
    /// </summary>
    public enum FileShareTypes
    {
        /// <summary>A share name.</summary>
        Name,
        /// <summary>A share path.</summary>
        UNC,
        /// <summary>A regular expression.</summary>
        RegularExpression,
    }
}
