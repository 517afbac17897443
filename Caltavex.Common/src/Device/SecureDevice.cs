using System;

namespace Caltavex.Common.Device
{
    /// <summary>
    /// An encrypted removable device the server keeps track of.
    /// </summary>
    [Serializable]
    public class SecureDevice
    {
        /// <summary>
        /// The states of a secure device; stored by value.
        /// </summary>
        public enum DeviceStatus
        {
            /// <summary>Not known.</summary>
            Unknown = 0,
            /// <summary>Not encrypted yet.</summary>
            NotActivated,
            /// <summary>Encrypted and in use.</summary>
            Active,
            /// <summary>Disabled by the administrator.</summary>
            Disabled,
            /// <summary>Reported lost.</summary>
            MarkAsLost,
            /// <summary>To be reset.</summary>
            Reset,
            /// <summary>Any state (a filter value).</summary>
            All,
        }

        /// <summary>
        /// The makers of secure devices; stored by value.
        /// </summary>
        public enum DeviceVendor
        {
            /// <summary>Not known.</summary>
            Unknown = 0,
            /// <summary>Encrypted by the product's own agent.</summary>
            Caltavex,
        }

        /// <summary>The device serial number.</summary>
        public string Serial { get; set; }

        /// <summary>Who makes the device.</summary>
        public DeviceVendor Vendor { get; set; }

        /// <summary>The name of the user owning the device.</summary>
        public string Owner { get; set; }

        /// <summary>True when the owner is a known directory user.</summary>
        public bool IsOwnerExists { get; set; }

        /// <summary>The version of the software on the device.</summary>
        public Version Version { get; set; }

        /// <summary>True when the device runs the current software.</summary>
        public bool IsUpdated { get; set; }

        /// <summary>When the device was last used; null when never reported.</summary>
        public DateTime? LastUsed { get; set; }

        /// <summary>The device state.</summary>
        public DeviceStatus Status { get; set; }

        /// <summary>Grows with every change of <see cref="Status"/>.</summary>
        public int StatusRevisionNumber { get; set; }
    }
}
