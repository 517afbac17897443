/*
 * Defines shared string constants whose values are "group", "sid" and "domainPartition".
 */
namespace Caltavex
{
    public static class SettingsConstants
    {
        public const string UserRoleWindowsGroupPropertyName = "group";
        public const string UserRoleWindowsGroupSidPropertyName = "sid";
        public const string UserRoleDomainPartitionName = "domainPartition";
    }
}
