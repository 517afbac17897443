using System;
using System.Xml;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    /// <summary>
    /// A Wi-Fi network of a device list file: a "Wifi" element of a computer with its ssid, mac,
    /// auth, encrypt and link attributes.
    /// </summary>
    public class Wifi
    {
        /// <summary>Reads the network from its element; a missing or bad link reads 0.</summary>
        public Wifi(XmlElement element)
        {
            SSID = element.GetAttribute("ssid");
            MAC = element.GetAttribute("mac");
            Authentication = element.GetAttribute("auth");
            Encryption = element.GetAttribute("encrypt");
            uint link;
            UInt32.TryParse(element.GetAttribute("link"), out link);
            Link = link;
        }

        /// <summary>The network name.</summary>
        public string SSID { get; private set; }

        /// <summary>The MAC address.</summary>
        public string MAC { get; private set; }

        /// <summary>The authentication.</summary>
        public string Authentication { get; private set; }

        /// <summary>The data encryption.</summary>
        public string Encryption { get; private set; }

        /// <summary>The link flags; 1048576 is a link to an access point.</summary>
        public uint Link { get; private set; }
    }
}
