namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The channels data leaves by (and the other sources of an inspection). The values are the
    /// ids of the channel items of the channels definition; a context's "Channel" parameter holds
    /// the name. Several names stand for one channel: the fullest name comes first.
    /// </summary>
    public enum Channels : ulong
    {
        NONE = 0,

        Email = 1,
        Mail = Email,
        EMAIL = Email,
        SMTP = Email,

        Web = 2,
        WEB = Web,
        HTTP = Web,
        Http = Web,
        CHANNEL_WEB = Web,
        WebPosting = Web,
        WebPost = Web,
        Webupload = Web,
        InternetBrowserUpload = Web,
        POST = Web,

        FTP = 3,
        Ftp = FTP,
        FtpSend = FTP,
        CHANNEL_FTP = FTP,

        ExternalStorage = 4,
        EXTERNAL_STORAGE = ExternalStorage,
        EXTERNAL = ExternalStorage,
        External = ExternalStorage,
        ExternalMedia = ExternalStorage,
        RemovableDrives = ExternalStorage,
        RemovableDevices = ExternalStorage,
        USB = ExternalStorage,

        LocalPrinter = 5,
        LocalPrinterChannel = LocalPrinter,
        LocalPrinting = LocalPrinter,
        LocalPrint = LocalPrinter,
        PRINTERLOCAL = LocalPrinter,
        CHANNEL_LOCAL_PRINTERS = LocalPrinter,
        Printer = LocalPrinter,
        Print = LocalPrinter,
        PRINT = LocalPrinter,

        Ports = 6,

        NetworkPrinter = 7,
        NetworkPrinterChannel = NetworkPrinter,
        NetworkPrinting = NetworkPrinter,
        NetworkPrint = NetworkPrinter,
        PRINTERNETWORK = NetworkPrinter,
        CHANNEL_NETWORK_PRINTERS = NetworkPrinter,

        NetworkShare = 8,
        NetworkShares = NetworkShare,
        NETWORKSHARE = NetworkShare,
        NETWORK_SHARE = NetworkShare,
        CHANNEL_NETWORK_SHARE = NetworkShare,
        NetworkSharing = NetworkShare,
        NetworkDrive = NetworkShare,

        Clipboard = 9,
        CLIPBOARD = Clipboard,
        Paste = Clipboard,

        WPD = 10,
        WpdChannel = WPD,
        CHANNEL_WPD = WPD,
        WPDRead = WPD,

        Discovery = 11,
        DISCOVER = Discovery,
        OnDemandScanner = Discovery,

        ApplicationGroup = 12,
        AppGroup = ApplicationGroup,
        APPGROUP = ApplicationGroup,
        Applications = ApplicationGroup,
        Application = ApplicationGroup,
        APPLICATION = ApplicationGroup,
        AppControl = ApplicationGroup,
        CHANNEL_APP_CONTROL = ApplicationGroup,

        CloudStorage = 13,
        CLOUD_STORAGE = CloudStorage,
        CLOUDSTORAGE = CloudStorage,
        Cloud = CloudStorage,

        Webmail = 14,
        WEBMAIL = Webmail,

        Wifi = 15,
        WiFi = Wifi,

        Device = 16,
        DeviceConnection = Device,

        CdDvd = 17,
        DISC = CdDvd,
        Optical = CdDvd,

        Bluetooth = 18,
        BLUETOOTH = Bluetooth,

        Screenshot = 19,
        ScreenCopy = Screenshot,

        WebBrowsing = 20,
        Browser = WebBrowsing,

        Instant_Messaging = 21,
        IM = Instant_Messaging,
        Messenger = Instant_Messaging,

        Peer_To_Peer = 22,
        SocialNetworks = 23,
        InternetSearch = 24,
        Office_365 = 25,
        File = 26,
        FileSystem = 27,
        Network = 28,
        WIA = 29,
        CDRomApp = 30,
        NetworkApp = 31,
        NetworkPrinterApp = 32,
        OutgoingWebTraffic = 33,
        OutgoingWebTrafficHTTPS = 34,
        HttpPostBody = 35,
        SecureHttpPostBody = 36,
        UrlAccessHTTP = 37,
        UrlAccessHTTPS = 38,
        ApplicationStartup = 39,
        ApplicationHandler = 40,
        FileHandlerData = 41,
        MetaData = 42,
        ADVANCED_FILE_SHARE = 43,
        BIOMETRIC = 44,
        Remote = 45,
        OpenCacheScan = 46,
        Desktop = 47,
        CorporateDataTransferApplications = 48,
        FileCopyingEncryption = 49,
        FileEncryption = 50,
        TransparentEncryption = 51,
        Outlook = 52,
        OutlookDetection = 53,
        Shadow = 54,
        ChannelCrossApplication = 55,
        ChannelOleStorage = 56,
        FileShares_email = 57,
        Fax = 58,
        Telephony = 59,
        SMS = 60,
        MMS = 61,
        PrivateRecipient = 62,
        ExternalRecipient = 63,
        FileCopy = 64,
        FileWrite = 65,
        FileWriteToVirtualDrive = 66,
        Modify = 67,
        ShellCopyPaste = 68,
        ShellCopyPaste_MailSoftware = 69,
        VeritasCopyPaste = 70,
        VeritasCopyPaste_MailSoftware = 71,
        DragAndDrop = 72,
        DragAndDropAndClipboard = 73,
        DragAndDropAndClipboard_MailSoftware = 74,
        DataLabel = 75,

        /// <summary>A channel the agent does not know.</summary>
        UnknownChannel = 0xFFFF,

        /// <summary>Every channel.</summary>
        All_Channels = 0x7FFFFFFF
    }
}
