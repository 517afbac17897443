namespace Caltavex.Common.Domain
{
    /// <summary>The directory the server synchronises with.</summary>
    public enum DirectoryProviderType
    {
        StandAlone = 0,
        ActiveDirectory = 1,
        eDirectory = 2,
        None = StandAlone,
        NoDirectoryService = StandAlone,
        ActiveDirectroyProvider = ActiveDirectory,
        AD = ActiveDirectory,
        EDirectoryProvider = eDirectory,
        ED = eDirectory
    }
}
