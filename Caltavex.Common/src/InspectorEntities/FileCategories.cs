namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// The categories of inspected file types; a file type definition names its category by
    /// member name.
    /// </summary>
    public enum FileCategories
    {
        /// <summary>Word processing documents.</summary>
        Documents,
        /// <summary>Spreadsheets.</summary>
        Spreadsheets,
        /// <summary>Presentations.</summary>
        Presentations,
        /// <summary>Text and markup.</summary>
        Text,
        /// <summary>Archives and containers.</summary>
        Archives,
        /// <summary>Mail messages and stores.</summary>
        Mail,
        /// <summary>Images.</summary>
        Images,
        /// <summary>Audio and video.</summary>
        Multimedia,
        /// <summary>Databases.</summary>
        Databases,
        /// <summary>Programs and source code.</summary>
        Programs,
        /// <summary>Anything else.</summary>
        Other,
    }
}
