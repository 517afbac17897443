/*
 * Holds three property-name strings for a user role entry: its Windows group, that group's sid and
 * a domain partition.
 */
using Caltavex.Utils.Xml;

namespace Caltavex.Protector.Admin.App.ManagementServer
{
	public abstract class SettingsConstants
	{
		public const string UserRoleWindowsGroupPropertyName = "group";
		public const string UserRoleWindowsGroupSidPropertyName = "sid";
		public const string UserRoleDomainPartitionName = "domainPartition";
	}
}
