namespace Caltavex.Common.Events
{
    /// <summary>The file events of the logs.</summary>
    public static class FileEvent
    {
        /// <summary>The file operations a file event reports, by the numbers of <see cref="Event.FileOperations"/>.</summary>
        public enum FileOperations
        {
            Read = Event.FileOperations.Read,
            Write = Event.FileOperations.Write,
            DecryptOffline = Event.FileOperations.DecryptOffline
        }
    }
}
