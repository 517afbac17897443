/*
 * Holds the base name of a string resource set as a shared compile-time constant.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.Domain
{
    public static class AssemblyConstants
    {
        public const string RESOURCE_NAME = "Admin.UI.Worlds.Domain.Strings";
    }
}
