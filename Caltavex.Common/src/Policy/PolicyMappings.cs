using System;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// Maps the names of built-in device, storage and Wi-Fi categories.
    /// </summary>
    public static class PolicyMappings
    {
        /// <summary>Whether a built-in PnP device category's name matches (e.g. a custom group's name clashing with one).</summary>
        public static bool IsBuiltInPnpCategoryName(string name, Predicate<string> match)
        {
            return Array.Exists(Enum.GetNames(typeof(BuiltinPnpDeviceGroups)), match);
        }

        /// <summary>Whether a built-in storage device category's name matches.</summary>
        public static bool IsBuiltInStorageCategoryName(string name, Predicate<string> match)
        {
            return Array.Exists(Enum.GetNames(typeof(BuiltinStorageDeviceGroups)), match);
        }

        /// <summary>Whether a built-in Wi-Fi category's name matches.</summary>
        public static bool IsBuiltInWiFiCategoryName(string name, Predicate<string> match)
        {
            return Array.Exists(Enum.GetNames(typeof(BuiltinWifiLinks)), match);
        }
    }
}
