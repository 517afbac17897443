/*
 * Holds the media grid's column names as constants. The values equal the literal names
 * SelectMediaMembersControl uses, such as "Size" and "MediumType".
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	abstract class MediaColumns
	{
		public const string IsSelected = "IsSelected";
		public const string VolumeName = "VolumeName";
		public const string MediumType = "MediumType";
		public const string ShortFingerprint = "ShortFingerprint";
		public const string Size = "Size";
		public const string ScanTime = "ScanTime";
		public const string Notes = "Notes";
		public const string LongFingerprint = "LongFingerprint";
		public const string GroupBy = "GroupBy";
		public const string CanBeSelected = "CanBeSelected";
		public const string AlreadyInGroup = "AlreadyInGroup";
	}
}
