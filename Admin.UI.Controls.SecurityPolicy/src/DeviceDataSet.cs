using System.Data;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    /// <summary>
    /// The devices read from a device list file for the Add-Members wizard.
    /// </summary>
    public class DeviceDataSet : DataSet
    {
        /// <summary>Creates the set with its empty Devices table.</summary>
        public DeviceDataSet() : base("DeviceDataSet")
        {
            Tables.Add(new DevicesDataTable());
        }

        /// <summary>The devices.</summary>
        public DevicesDataTable Devices
        {
            get { return (DevicesDataTable)Tables["Devices"]; }
        }

        /// <summary>The Devices table.</summary>
        public class DevicesDataTable : MembersDataTable<DevicesRow>
        {
            /// <summary>Creates the table with its columns.</summary>
            public DevicesDataTable()
                : base("Devices", b => new DevicesRow(b),
                    new[] { "PortWiz", "DescriptionWiz", "DeviceInfoWiz", "DistinctID", "SerialNumberWiz", "HardwareID",
                        "VendorWiz", "ModelWiz", "Notes", "GroupBy", "ComputerName", "LastUser" },
                    new[] { "IsSelected", "IsStorage", "IsConnected", "CanBeSelected", "AlreadyInGroup" })
            {
            }
        }

        /// <summary>A device.</summary>
        public class DevicesRow : MembersDataRow
        {
            internal DevicesRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>The port.</summary>
            public string PortWiz { get { return GetText_("PortWiz"); } set { Set_("PortWiz", value); } }
            /// <summary>The description.</summary>
            public string DescriptionWiz { get { return GetText_("DescriptionWiz"); } set { Set_("DescriptionWiz", value); } }
            /// <summary>The device information.</summary>
            public string DeviceInfoWiz { get { return GetText_("DeviceInfoWiz"); } set { Set_("DeviceInfoWiz", value); } }
            /// <summary>The device instance id, null for none.</summary>
            public string DistinctID { get { return GetText_("DistinctID"); } set { Set_("DistinctID", value); } }
            /// <summary>The serial number.</summary>
            public string SerialNumberWiz { get { return GetText_("SerialNumberWiz"); } set { Set_("SerialNumberWiz", value); } }
            /// <summary>The hardware id.</summary>
            public string HardwareID { get { return GetText_("HardwareID"); } set { Set_("HardwareID", value); } }
            /// <summary>The vendor.</summary>
            public string VendorWiz { get { return GetText_("VendorWiz"); } set { Set_("VendorWiz", value); } }
            /// <summary>The model.</summary>
            public string ModelWiz { get { return GetText_("ModelWiz"); } set { Set_("ModelWiz", value); } }
            /// <summary>The notes.</summary>
            public string Notes { get { return GetText_("Notes"); } set { Set_("Notes", value); } }
            /// <summary>Whether the device is a storage device.</summary>
            public bool IsStorage { get { return GetFlag_("IsStorage"); } set { Set_("IsStorage", value); } }
        }
    }
}
