/*
 * Gathers the grid column names for device rows as constants, so code can refer to columns without
 * retyping strings. Several values differ from their constant's name, such as Port mapping to
 * "PortWiz". SelectStorageMembersControl looks these columns up by the same literal strings.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	abstract class DeviceColumns
	{
		public const string IsSelected = "IsSelected";
		public const string Port = "PortWiz";
		public const string Description = "DescriptionWiz";
		public const string DeviceInfo = "DeviceInfoWiz";
		public const string DistinctID = "DistinctID";
		public const string SerialNumber = "SerialNumberWiz";
		public const string HardwareID = "HardwareID";
		public const string Vendor = "VendorWiz";
		public const string Model = "ModelWiz";
		public const string IsStorage = "IsStorage";
		public const string IsConnected = "IsConnected";
		public const string Notes = "Notes";
		public const string GroupBy = "GroupBy";
		public const string ComputerName = "ComputerName";
		public const string LastUser = "LastUser";
		public const string CanBeSelected = "CanBeSelected";
		public const string AlreadyInGroup = "AlreadyInGroup";
	}

}
