namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The built-in kinds of Wi-Fi links a policy sets a security action for.
    /// </summary>
    public enum BuiltinWifiLinks
    {
        AccessPoint = 0,
        BuiltinAP = AccessPoint,
        WIFI_LINK_ACCESS_POINT = AccessPoint,
        PeerToPeer = 1,
        BuiltinP2P = PeerToPeer,
        WIFI_LINK_PEER_TO_PEER = PeerToPeer,
        WifiPSec = 2,
        WifiPInteg = 3,
        WifiSite = 4,
        Wifi = 5
    }
}
