/*
 * Lists the Wi-Fi grid column names as constants. Port maps to "PortWiz", the same name
 * DeviceColumns uses. The SSID, MAC and type names match the literals that
 * SelectWifiMembersControl orders and formats.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	abstract class WifiColumns
	{
		public const string IsSelected			= "IsSelected";	
		public const string Notes				= "Notes";
		public const string SSID				= "SSID";
		public const string MAC					= "MAC";
		public const string EncryptionType		= "EncryptionType";
		public const string AuthenticationType	= "AuthenticationType";
		public const string WifiLinkType		= "WifiLinkType";
		public const string GroupBy				= "GroupBy";
		public const string ComputerName		= "ComputerName";
		public const string LastUser			= "LastUser";
		public const string IsConnected			= "IsConnected";
		public const string Port				= "PortWiz";
		public const string CanBeSelected		= "CanBeSelected";
		public const string AlreadyInGroup		= "AlreadyInGroup";
	}

}
