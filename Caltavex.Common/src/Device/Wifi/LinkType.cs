namespace Caltavex.Common.Device.Wifi
{
    /// <summary>
    /// The kinds of wireless link the "LinkType" context parameter of a rule names.
    /// </summary>
    public enum LinkType
    {
        /// <summary>A link to an access point.</summary>
        AccessPoint,
        /// <summary>A link between two devices.</summary>
        PeerToPeer,
        /// <summary>The built-in access point rule.</summary>
        BuiltinAP,
        /// <summary>The built-in peer-to-peer rule.</summary>
        BuiltInP2P,
    }
}
