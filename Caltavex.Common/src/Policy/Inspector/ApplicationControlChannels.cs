namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The data-access channels of an application that application control may inspect; the
    /// names are sent to the hooks as they are.
    /// </summary>
    public enum ApplicationControlChannels
    {
        LaunchChannel,
        FileChannel,
        PrintChannel,
        WebChannel,
        WPDTransferChannel,
        WPDStorageChannel,
        NetworkShareLaunchChannel,
        NetworkShareFileChannel,
        FTPStoreChannel,
        FTPTransferChannel,
        ReadReportedExecutable,
        ReadActualExecutable,
        Print,
        WebUploadDownload,
        WPDRead,
        WPDWrite,
        ReadMessage,
        WriteMessage,
        ReadFTP,
        WriteFTP
    }
}
