namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The authentication of a Wi-Fi network, as a Wi-Fi group member records it.
    /// </summary>
    public enum WifiAuthTypes
    {
        Unknown = 0,
        OPEN = 1,
        WIFI_OPEN = OPEN,
        SHARED = 2,
        WIFI_SHARED = SHARED,
        WPA = 3,
        WIFI_WPA_RADIUS = WPA,
        WPA_PSK = 4,
        WIFI_WPA_PSK = WPA_PSK,
        WPA2 = 5,
        WIFI_WPA2_RADIUS = WPA2,
        WPA2_PSK = 6,
        WIFI_WPA2_PSK = WPA2_PSK,
        RADIOUS_802_1X = 7,
        RADIUS_802 = RADIOUS_802_1X,
        WIFI_RADIUS_802_1x = RADIOUS_802_1X
    }
}
