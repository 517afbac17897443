namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The agent components that show end user messages through the tray icon.
    /// </summary>
    public enum TrayIconSources
    {
        None = 0,
        WifiLink = 1,
        AntiVirus = 2,
        PortsGeneric = 3,
        DevicesSecurityAction = 4,
        FileProtect = 5,
        UnknownPnpDevice = 6,
        BuiltinPnpDevice = 7,
        WINDOWS_SERVICE = 8,
        AdministratorMessage = 9,
        AdministratorActionMessage = 10,
        BlockingAgent = 11,
        Protector = 12,
        PORT_BLOCKING = 13,
        DEVICEBLOCKING = 14,
        STORAGE_BLOCKING = 15,
        DEVICECONTROL = 16,
        WIFI_BLOCKING = 17,
        KEYLOGGER = 18
    }
}
