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

        /// <summary>The raw port of a port named in an event (its name or number); false and the first value when unknown.</summary>
        public static bool GetPort(string name, out RawPorts port)
        {
            return GetRaw_(name, out port);
        }

        /// <summary>The raw built-in device group named in an event (its name or number); false and the first value when unknown.</summary>
        public static bool GetBuiltinGroup(string name, out RawBuiltinDeviceGroups group)
        {
            return GetRaw_(name, out group);
        }

        /// <summary>The raw built-in file type group named in an event (its name or number); false and the first value when unknown.</summary>
        public static bool GetBuiltinFileTypeGroupName(string name, out RawBuiltinFileTypeGroups group)
        {
            return GetRaw_(name, out group);
        }

        /// <summary>Whether a built-in Wi-Fi category's name matches.</summary>
        public static bool IsBuiltInWiFiCategoryName(string name, Predicate<string> match)
        {
            return Array.Exists(Enum.GetNames(typeof(BuiltinWifiLinks)), match);
        }

        private static bool GetRaw_<T>(string name, out T value) where T : struct
        {
            value = default(T);
            if (string.IsNullOrEmpty(name) || !Enum.TryParse(name.Trim(), true, out value) || !Enum.IsDefined(typeof(T), value))
            {
                value = default(T);
                return false;
            }
            return true;
        }
    }
}
