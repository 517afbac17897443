using Microsoft.Win32;
using Caltavex.Utils.Trace;

namespace Caltavex.Common.Agent.Plugins
{
    /// <summary>
    /// Base of the monitors of a registry key given with its hive
    /// ("HKEY_LOCAL_MACHINE\SOFTWARE\...").
    /// </summary>
    public abstract class RegistryKeyValueMonitor : BaseOSMonitor
    {
        /// <summary>Compares string values ignoring case.</summary>
        public const bool StringComparisonIgnoreCase = true;

        /// <summary>The watched key with its hive.</summary>
        protected readonly string keyPath_;

        /// <summary>
        /// Creates the monitor of the key <paramref name="keyPath"/>.
        /// </summary>
        protected RegistryKeyValueMonitor(Tracer tracer, string applicationName, string keyPath)
            : base(tracer, applicationName)
        {
            keyPath_ = keyPath;
        }

        /// <summary>
        /// Opens the watched key for reading; null when it does not exist.
        /// </summary>
        protected RegistryKey OpenKey_()
        {
            int slash = keyPath_.IndexOf('\\');
            string hive = slash < 0 ? keyPath_ : keyPath_.Substring(0, slash);
            RegistryKey root;
            switch (hive.ToUpperInvariant())
            {
                case "HKEY_LOCAL_MACHINE": root = Registry.LocalMachine; break;
                case "HKEY_USERS": root = Registry.Users; break;
                case "HKEY_CURRENT_USER": root = Registry.CurrentUser; break;
                case "HKEY_CLASSES_ROOT": root = Registry.ClassesRoot; break;
                default: return null;
            }
            return slash < 0 ? root : root.OpenSubKey(keyPath_.Substring(slash + 1), false);
        }
    }

    /// <summary>
    /// Signals when a registry value is removed or no longer has its expected value.
    /// </summary>
    public class RegistryKeyValueExistsMonitor : RegistryKeyValueMonitor
    {
        private readonly string valueName_;
        private readonly object expected_;
        private readonly bool ignoreCase_;

        /// <summary>
        /// Creates the monitor of the value <paramref name="valueName"/> (null for the key's
        /// default value) of the key <paramref name="keyPath"/>, expected to be
        /// <paramref name="expectedValue"/>; a null expected value only needs the key to exist.
        /// </summary>
        public RegistryKeyValueExistsMonitor(Tracer tracer, string applicationName, string keyPath, string valueName, object expectedValue)
            : this(tracer, applicationName, keyPath, valueName, expectedValue, false)
        {
        }

        /// <summary>
        /// As the other constructor; <paramref name="ignoreCase"/> compares string values
        /// ignoring case (<see cref="RegistryKeyValueMonitor.StringComparisonIgnoreCase"/>).
        /// </summary>
        public RegistryKeyValueExistsMonitor(Tracer tracer, string applicationName, string keyPath, string valueName, object expectedValue, bool ignoreCase)
            : base(tracer, applicationName, keyPath)
        {
            valueName_ = valueName;
            expected_ = expectedValue;
            ignoreCase_ = ignoreCase;
        }

        /// <inheritdoc/>
        protected override bool IsIntact_()
        {
            using (RegistryKey key = OpenKey_())
            {
                if (key == null)
                {
                    return false;
                }
                if (expected_ == null)
                {
                    return true;
                }
                object value = key.GetValue(valueName_ ?? string.Empty);
                return value != null && string.Compare(value.ToString(), expected_.ToString(), ignoreCase_) == 0;
            }
        }
    }

    /// <summary>
    /// Signals when a registry key that must not exist is created.
    /// </summary>
    public class RegistryKeyValueDoesNotExistMonitor : RegistryKeyValueMonitor
    {
        /// <summary>
        /// Creates the monitor of the key <paramref name="keyPath"/>.
        /// </summary>
        public RegistryKeyValueDoesNotExistMonitor(Tracer tracer, string applicationName, string keyPath)
            : base(tracer, applicationName, keyPath)
        {
        }

        /// <inheritdoc/>
        protected override bool IsIntact_()
        {
            using (RegistryKey key = OpenKey_())
            {
                return key == null;
            }
        }
    }
}
