/*
 * Numeric codes for directory object types: computer, user, group, OU, domain and organization.
 */
namespace Caltavex.Backend.Server.Policy
{
	/// <summary>
	/// Lists the optional object types for the account.
	/// </summary>
	/// From http://msdn.microsoft.com/library/default.asp?url=/library/en-us/netdir/adschema/a-objectclass.asp
	public abstract class DirectoryObjectTypeValues
	{
		/// <summary>
		/// Each value is a distinct single bit (1, 2, 4, 8, 0x10, 0x20), so types can be combined
		/// and tested bitwise.
		/// </summary>
		public static readonly uint Computer          = 0x00000000000000001;
		public static readonly uint User              = 0x00000000000000002;
		public static readonly uint Domain            = 0x00000000000000010;
		public static readonly uint OU                = 0x00000000000000008;
		public static readonly uint Oraganization     = 0x00000000000000020;
		public static readonly uint Group             = 0x00000000000000004;
	}
}
