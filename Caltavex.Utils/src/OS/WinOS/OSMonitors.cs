using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Microsoft.Win32;

namespace Caltavex.Utils.OS.WinOS
{
    /// <summary>
    /// Watches a piece of the system (a file, a registry value, an ini entry) an application's
    /// plug-in needs: once started it checks it every few seconds and, when it is no longer as
    /// expected, raises <see cref="Signalled"/> once and stops until started again.
    /// </summary>
    public abstract class BaseOSMonitor
    {
        /// <summary>Tells that the watched state is no longer as expected.</summary>
        public delegate void SignalledHandler(BaseOSMonitor sender, EventArgs e);

        private static readonly TimeSpan CHECK_INTERVAL_ = TimeSpan.FromSeconds(10);

        private readonly object lock_ = new object();
        private Timer timer_;

        /// <summary>The tracer of the monitor.</summary>
        protected readonly Tracer tracer_;

        /// <summary>A monitor for the named application.</summary>
        protected BaseOSMonitor(Tracer tracer, string applicationName)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            tracer_ = tracer;
            ApplicationName = applicationName;
        }

        /// <summary>The application whose plug-in the monitor watches.</summary>
        public string ApplicationName { get; private set; }

        /// <summary>Raised when the watched state is no longer as expected.</summary>
        public event SignalledHandler Signalled;

        /// <summary>Starts (or restarts) watching; the first check is made at once.</summary>
        public void Start()
        {
            lock (lock_)
            {
                if (timer_ == null) timer_ = new Timer(Check_);
                timer_.Change(TimeSpan.Zero, CHECK_INTERVAL_);
            }
        }

        /// <summary>Stops watching.</summary>
        public void Stop()
        {
            lock (lock_)
            {
                if (timer_ != null) timer_.Dispose();
                timer_ = null;
            }
        }

        /// <summary>Whether the watched state is as expected.</summary>
        protected abstract bool IsIntact_();

        private void Check_(object state)
        {
            lock (lock_)
            {
                if (timer_ == null) return;
                try
                {
                    if (IsIntact_()) return;
                }
                catch (Exception e)
                {
                    tracer_.Warning(e, "{0}: check of {1} failed", GetType().Name, ApplicationName);
                    return;
                }
                timer_.Dispose();
                timer_ = null;
            }
            tracer_.Info("{0} of {1} signalled", GetType().Name, ApplicationName);
            SignalledHandler handler = Signalled;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }

    /// <summary>Signals when the file no longer exists.</summary>
    public class FileExistsMonitor : BaseOSMonitor
    {
        private readonly string path_;

        /// <summary>A monitor of the file.</summary>
        public FileExistsMonitor(Tracer tracer, string applicationName, string path)
            : base(tracer, applicationName)
        {
            path_ = path;
        }

        /// <inheritdoc/>
        protected override bool IsIntact_()
        {
            return File.Exists(path_);
        }
    }

    /// <summary>
    /// A monitor of a registry key given by its full path ("HKEY_LOCAL_MACHINE\SOFTWARE\...").
    /// </summary>
    public abstract class RegistryKeyValueMonitor : BaseOSMonitor
    {
        /// <summary>Compares string values ignoring case.</summary>
        public const StringComparison StringComparisonIgnoreCase = StringComparison.OrdinalIgnoreCase;

        private static readonly object missing_ = new object();

        /// <summary>The full path of the key.</summary>
        protected readonly string keyPath_;

        /// <summary>A monitor of the key.</summary>
        protected RegistryKeyValueMonitor(Tracer tracer, string applicationName, string keyPath)
            : base(tracer, applicationName)
        {
            keyPath_ = keyPath;
        }

        /// <summary>
        /// Reads the value (the default one when the name is null); false when the key or the
        /// value is missing.
        /// </summary>
        protected bool TryGetValue_(string valueName, out object value)
        {
            value = Registry.GetValue(keyPath_, valueName, missing_);
            return value != null && value != missing_;
        }

        /// <summary>Whether the key exists.</summary>
        protected bool KeyExists_()
        {
            return Registry.GetValue(keyPath_, null, missing_) != null;
        }
    }

    /// <summary>
    /// Signals when the registry value is missing or no longer holds the expected value (any
    /// value when null; a missing key when the value name and the expected value are both null).
    /// </summary>
    public class RegistryKeyValueExistsMonitor : RegistryKeyValueMonitor
    {
        private readonly string valueName_;
        private readonly object expected_;
        private readonly StringComparison comparison_;

        /// <summary>A monitor of the value, string values compared exactly.</summary>
        public RegistryKeyValueExistsMonitor(Tracer tracer, string applicationName, string keyPath, string valueName, object expectedValue)
            : this(tracer, applicationName, keyPath, valueName, expectedValue, StringComparison.Ordinal)
        {
        }

        /// <summary>A monitor of the value, string values compared as given.</summary>
        public RegistryKeyValueExistsMonitor(Tracer tracer, string applicationName, string keyPath, string valueName, object expectedValue,
            StringComparison comparison)
            : base(tracer, applicationName, keyPath)
        {
            valueName_ = valueName;
            expected_ = expectedValue;
            comparison_ = comparison;
        }

        /// <inheritdoc/>
        protected override bool IsIntact_()
        {
            if (valueName_ == null && expected_ == null) return KeyExists_();
            object value;
            if (!TryGetValue_(valueName_, out value)) return false;
            if (expected_ == null) return true;
            return expected_ is string ? string.Equals(Convert.ToString(value), (string)expected_, comparison_) : expected_.Equals(value);
        }
    }

    /// <summary>Signals when the registry key comes to exist.</summary>
    public class RegistryKeyValueDoesNotExistMonitor : RegistryKeyValueMonitor
    {
        /// <summary>A monitor of the key.</summary>
        public RegistryKeyValueDoesNotExistMonitor(Tracer tracer, string applicationName, string keyPath)
            : base(tracer, applicationName, keyPath)
        {
        }

        /// <inheritdoc/>
        protected override bool IsIntact_()
        {
            return !KeyExists_();
        }
    }

    /// <summary>Signals when the entry of an ini file section no longer matches the pattern.</summary>
    public class IniFileMonitor : BaseOSMonitor
    {
        private readonly string path_;
        private readonly string section_;
        private readonly string key_;
        private readonly Regex pattern_;

        /// <summary>A monitor of the entry, its value matched by the regular expression.</summary>
        public IniFileMonitor(Tracer tracer, string applicationName, string path, string section, string key, string pattern)
            : base(tracer, applicationName)
        {
            path_ = path;
            section_ = section;
            key_ = key;
            pattern_ = new Regex(pattern, RegexOptions.IgnoreCase);
        }

        /// <inheritdoc/>
        protected override bool IsIntact_()
        {
            Dictionary<string, string> section = File.Exists(path_) ? IniFileUtils.GetSection(path_, section_) : null;
            string value;
            return section != null && section.TryGetValue(key_, out value) && value != null && pattern_.IsMatch(value);
        }
    }
}
