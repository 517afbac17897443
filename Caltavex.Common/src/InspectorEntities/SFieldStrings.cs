namespace Caltavex.Common.InspectorEntities
{
    /// <summary>Names of the context fields of an incident's items that the incident viewer reads.</summary>
    public static class SFieldStrings
    {
        /// <summary>The channel of the incident, a <see cref="Policy.Inspector.Channels"/> name.</summary>
        public const string Channel = "Channel";
        /// <summary>The format of the item's data, a <see cref="FileFormats"/> name.</summary>
        public const string DataFormat = "DataFormat";
        /// <summary>Where the item's data was found (a path or address).</summary>
        public const string DataLocation = "DataLocation";
        /// <summary>The size of the item's data in bytes.</summary>
        public const string DataSize = "DataSize";
        /// <summary>When the item's file was last modified.</summary>
        public const string FileModificationTime = "FileModificationTime";
        /// <summary>"True" when the item holds inner items.</summary>
        public const string IsContainer = "IsContainer";
        /// <summary>The kind of item, an <see cref="ItemTypes"/> name.</summary>
        public const string ItemType = "ItemType";
    }
}
