namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The directory service the clients use.
    /// </summary>
    public enum DirectoryProviders
    {
        NoDirectoryService = 0,
        ActiveDirectory = 1,
        Novell = 2
    }
}
