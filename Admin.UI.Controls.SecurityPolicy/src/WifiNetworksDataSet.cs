using System.Data;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    /// <summary>
    /// The Wi-Fi networks read from a device list file for the Add-Members wizard.
    /// </summary>
    public class WifiNetworksDataSet : DataSet
    {
        /// <summary>Creates the set with its empty WifiNetworks table.</summary>
        public WifiNetworksDataSet() : base("WifiNetworksDataSet")
        {
            Tables.Add(new WifiNetworksDataTable());
        }

        /// <summary>The networks.</summary>
        public WifiNetworksDataTable WifiNetworks
        {
            get { return (WifiNetworksDataTable)Tables["WifiNetworks"]; }
        }

        /// <summary>The WifiNetworks table.</summary>
        public class WifiNetworksDataTable : MembersDataTable<WifiNetworksRow>
        {
            /// <summary>Creates the table with its columns.</summary>
            public WifiNetworksDataTable()
                : base("WifiNetworks", b => new WifiNetworksRow(b),
                    new[] { "Notes", "SSID", "MAC", "EncryptionType", "AuthenticationType", "WifiLinkType", "GroupBy",
                        "ComputerName", "LastUser", "PortWiz" },
                    new[] { "IsSelected", "IsConnected", "CanBeSelected", "AlreadyInGroup" })
            {
            }
        }

        /// <summary>A network.</summary>
        public class WifiNetworksRow : MembersDataRow
        {
            internal WifiNetworksRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>The notes.</summary>
            public string Notes { get { return GetText_("Notes"); } set { Set_("Notes", value); } }
            /// <summary>The network name.</summary>
            public string SSID { get { return GetText_("SSID"); } set { Set_("SSID", value); } }
            /// <summary>The MAC address.</summary>
            public string MAC { get { return GetText_("MAC"); } set { Set_("MAC", value); } }
            /// <summary>The data encryption.</summary>
            public string EncryptionType { get { return GetText_("EncryptionType"); } set { Set_("EncryptionType", value); } }
            /// <summary>The authentication.</summary>
            public string AuthenticationType { get { return GetText_("AuthenticationType"); } set { Set_("AuthenticationType", value); } }
            /// <summary>The link type.</summary>
            public string WifiLinkType { get { return GetText_("WifiLinkType"); } set { Set_("WifiLinkType", value); } }
            /// <summary>The port.</summary>
            public string PortWiz { get { return GetText_("PortWiz"); } set { Set_("PortWiz", value); } }
        }
    }
}
