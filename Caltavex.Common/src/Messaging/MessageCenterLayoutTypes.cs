namespace Caltavex.Common.Messaging
{
    /// <summary>
    /// The purposes of end-user message layouts; a layout names its purpose by member name.
    /// </summary>
    public enum MessageCenterLayoutTypes
    {
        /// <summary>Unknown layouts.</summary>
        Unknown,
        /// <summary>GENERAL USER layouts.</summary>
        GENERAL_USER,
        /// <summary>GENERAL MANAGER layouts.</summary>
        GENERAL_MANAGER,
        /// <summary>GENERAL MOBILE MANAGER layouts.</summary>
        GENERAL_MOBILE_MANAGER,
        /// <summary>GATEKEEPER MANAGER layouts.</summary>
        GATEKEEPER_MANAGER,
        /// <summary>INSPECTOR layouts.</summary>
        INSPECTOR,
        /// <summary>MOBILE layouts.</summary>
        MOBILE,
        /// <summary>Basic layouts.</summary>
        Basic,
        /// <summary>DLP layouts.</summary>
        DLP,
        /// <summary>DataControl layouts.</summary>
        DataControl,
        /// <summary>MobileDataControl layouts.</summary>
        MobileDataControl,
        /// <summary>DeviceControl layouts.</summary>
        DeviceControl,
        /// <summary>HardDiskEncryption layouts.</summary>
        HardDiskEncryption,
        /// <summary>MediaEncryption layouts.</summary>
        MediaEncryption,
        /// <summary>MobileMessages layouts.</summary>
        MobileMessages,
        /// <summary>Mobile layouts.</summary>
        Mobile,
        /// <summary>Administration layouts.</summary>
        Administration,
        /// <summary>AdminInformation layouts.</summary>
        AdminInformation,
        /// <summary>ServerUpgrade layouts.</summary>
        ServerUpgrade,
        /// <summary>NoActiveServer layouts.</summary>
        NoActiveServer,
        /// <summary>SystemTrayMessage layouts.</summary>
        SystemTrayMessage,
        /// <summary>SystemEvent layouts.</summary>
        SystemEvent,
        /// <summary>Notification layouts.</summary>
        Notification,
        /// <summary>ActionMessage layouts.</summary>
        ActionMessage,
        /// <summary>CustomMessage layouts.</summary>
        CustomMessage,
        /// <summary>UserResponse layouts.</summary>
        UserResponse,
        /// <summary>ViolatingFileCatch layouts.</summary>
        ViolatingFileCatch,
        /// <summary>EndUserProtectOnly layouts.</summary>
        EndUserProtectOnly,
        /// <summary>EndUserUnprotect layouts.</summary>
        EndUserUnprotect,
        /// <summary>EndUserProtectUnprotect layouts.</summary>
        EndUserProtectUnprotect,
        /// <summary>FsbUsb layouts.</summary>
        FsbUsb,
        /// <summary>WifiSsid layouts.</summary>
        WifiSsid,
        /// <summary>MessageCenter layouts.</summary>
        MessageCenter,
        /// <summary>MessageOptions layouts.</summary>
        MessageOptions,
        /// <summary>Template layouts.</summary>
        Template,
        /// <summary>Icon layouts.</summary>
        Icon,
    }
}
