namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The built-in file type groups, by the raw numbers the agent and the events use.
    /// </summary>
    public enum RawBuiltinFileTypeGroups
    {
        Default = 0,
        Arbitrary_Type_Files = 1,
        NotClassified = 2,
        OtherRecognized = 3,
        AllOthers = 4,
        MicrosoftOffice = 5,
        MicrosoftOutlook = 6,
        PublishedDocuments = 7,
        Images = 8,
        WebPages = 9,
        TextProgramCode = 10,
        Multimedia = 11,
        Compressed = 12,
        CdDvdImageFiles = 13,
        Executables = 14,
        PgpEncrypted = 15,
        CAD = 16,
        AutoCAD = 17,
        Databases = 18,
        FrameMaker = 19,
        AzureRightsManagement = 20,
        BackupFiles = 21,
        StoreAndForward = 22,
        CloudStorage = 23,
        GoogleDrive = 24,
    }
}
