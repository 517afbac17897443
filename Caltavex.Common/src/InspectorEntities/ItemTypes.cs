namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// The kinds of items an incident is made of; the "ItemType" context value of an item holds the member name.
    /// </summary>
    public enum ItemTypes
    {
        /// <summary>Data.</summary>
        Data,
        /// <summary>Title.</summary>
        Title,
        /// <summary>Body.</summary>
        Body,
        /// <summary>URL.</summary>
        URL,
        /// <summary>URLNotification.</summary>
        URLNotification,
        /// <summary>FileShadowingNotification.</summary>
        FileShadowingNotification,
        /// <summary>EncryptionNotification.</summary>
        EncryptionNotification,
        /// <summary>DeviceNotification.</summary>
        DeviceNotification,
        /// <summary>DeviceActivityNotification.</summary>
        DeviceActivityNotification,
        /// <summary>InnerFile.</summary>
        InnerFile,
        /// <summary>MetadataPart.</summary>
        MetadataPart,
        /// <summary>Directory.</summary>
        Directory,
        /// <summary>Container.</summary>
        Container,
        /// <summary>ContainerData.</summary>
        ContainerData,
        /// <summary>EmbeddedContainer.</summary>
        EmbeddedContainer,
        /// <summary>EmbeddedObject.</summary>
        EmbeddedObject,
        /// <summary>Embedded.</summary>
        Embedded,
        /// <summary>EmailBody.</summary>
        EmailBody,
        /// <summary>EmailHeaders.</summary>
        EmailHeaders,
        /// <summary>WebPostBody.</summary>
        WebPostBody,
        /// <summary>WebPostDetails.</summary>
        WebPostDetails,
        /// <summary>WebPostMetaData.</summary>
        WebPostMetaData,
        /// <summary>ItemTypeBodyHtml.</summary>
        ItemTypeBodyHtml,
        /// <summary>ItemTypeBodyRtf.</summary>
        ItemTypeBodyRtf,
        /// <summary>ItemTypeBodyText.</summary>
        ItemTypeBodyText,
        /// <summary>ItemTypeRecipient.</summary>
        ItemTypeRecipient,
        /// <summary>Action.</summary>
        Action,
        /// <summary>ArchiveDescriptor.</summary>
        ArchiveDescriptor,
        /// <summary>Layer.</summary>
        Layer,
        /// <summary>ProductMetadata.</summary>
        ProductMetadata,
        /// <summary>Rule.</summary>
        Rule,
    }
}
