namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// The ids of the search providers a tokenization rule names.
    /// </summary>
    public enum SearchProvidersIds
    {
        /// <summary>Keyword list search.</summary>
        Keyword = 1,
        /// <summary>Pattern search.</summary>
        Pattern = 2,
        /// <summary>Fingerprint search against source documents.</summary>
        Source = 3,
        /// <summary>User-defined pattern search.</summary>
        User = 5,
    }
}
