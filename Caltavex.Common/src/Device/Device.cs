using System;

using Caltavex.Common.Policy;

namespace Caltavex.Common.Device
{
    /// <summary>
    /// A hardware device as device control sees it: its port and its Plug and Play ids.
    /// </summary>
    [Serializable]
    public class Device
    {
        /// <summary>
        /// The ports device control tells apart; the names are those of
        /// <see cref="PortId.RestrictedPort"/>.
        /// </summary>
        public enum PortType
        {
            /// <summary>USB.</summary>
            USB,
            /// <summary>FireWire.</summary>
            FireWire,
            /// <summary>16-bit PC Card.</summary>
            PCMCIA,
            /// <summary>32-bit PC Card.</summary>
            PCMCIA32,
            /// <summary>Wireless network.</summary>
            WirelessLocalAreaNetwork,
        }

        /// <summary>
        /// Creates the device on <paramref name="port"/> with the hardware id
        /// <paramref name="hid"/> and the instance id <paramref name="iid"/> (null when not
        /// known).
        /// </summary>
        public Device(PortType port, string hid, string iid, bool isStorage)
        {
            Port = port;
            HID = hid;
            IID = iid;
            IsStorage = isStorage;
            string ignored;
            string serial;
            PortId.RestrictedPort restrictedPort;
            string vendor;
            string product;
            PortId.Extract(iid ?? hid, out vendor, out product, out ignored, out serial, out ignored, out restrictedPort);
            VID = vendor ?? string.Empty;
            PID = product ?? string.Empty;
            IIDPF = serial ?? string.Empty;
        }

        /// <summary>The port.</summary>
        public PortType Port { get; private set; }

        /// <summary>The hardware id, naming the model.</summary>
        public string HID { get; private set; }

        /// <summary>The instance id, naming the one device; null when not known.</summary>
        public string IID { get; private set; }

        /// <summary>True for a storage device.</summary>
        public bool IsStorage { get; private set; }

        /// <summary>The vendor id.</summary>
        public string VID { get; private set; }

        /// <summary>The product id.</summary>
        public string PID { get; private set; }

        /// <summary>The part of the instance id that tells the device apart (its serial).</summary>
        public string IIDPF { get; private set; }
    
        /// <summary>
        /// Whether two group members name the same device or network: equal device, instance and
        /// serial ids and equal SSID and MAC address (missing ones count as empty; case ignored).
        /// </summary>
        public static bool AreEqual(CustomGroup.Member first, CustomGroup.Member second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }
            foreach (string name in new[] { "deviceId", "deviceInstanceId", "serialNumber", "ssid", "mac" })
            {
                if (!string.Equals(first.GetAttribute(name) ?? string.Empty, second.GetAttribute(name) ?? string.Empty,
                    StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The device a group member names, by its device and instance ids and its "IsStorage" attribute.</summary>
        public static Device CreateDevice(CustomGroup.Member member)
        {
            if (member == null) throw new ArgumentNullException("member");
            string hid = member.GetAttribute("deviceId");
            string iid = member.GetAttribute("deviceInstanceId");
            if (string.IsNullOrEmpty(iid))
            {
                iid = null;
            }
            string ignored;
            PortId.RestrictedPort port;
            PortId.Extract(iid ?? hid, out ignored, out ignored, out ignored, out ignored, out ignored, out port);
            bool isStorage;
            bool.TryParse(member.GetAttribute("IsStorage"), out isStorage);
            return new Device(port == PortId.RestrictedPort.FireWire ? PortType.FireWire : port == PortId.RestrictedPort.PCMCIA ? PortType.PCMCIA
                : port == PortId.RestrictedPort.PCMCIA32 ? PortType.PCMCIA32 : PortType.USB, hid, iid, isStorage);
        }
    }
}
