namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The encryption of a Wi-Fi network, as a Wi-Fi group member records it.
    /// </summary>
    public enum WifiEncryptTypes
    {
        Unknown = 0,
        Disabled = 1,
        DISABLED = Disabled,
        WIFI_DISABLED = Disabled,
        Wep = 2,
        WEP = Wep,
        WIFI_WEP = Wep,
        Tkip = 3,
        TKIP = Tkip,
        WIFI_TKIP = Tkip,
        Aes = 4,
        AES = Aes,
        WIFI_AES = Aes
    }
}
