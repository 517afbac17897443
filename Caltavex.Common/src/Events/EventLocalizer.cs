using System;
using System.Globalization;
using System.Resources;
using Caltavex.Common.Queries;
using Caltavex.Utils;
using Caltavex.Utils.Resources;

namespace Caltavex.Common.Events
{
    /// <summary>
    /// Gives events, their values and the log columns in the user's language, from the resource
    /// "Caltavex.Common.Events.EventLocalizer.Strings". An enumeration value's key is its type
    /// name (nested types joined with "+") and its name joined with "_"; a column's key is
    /// "Column_" and its name. A value without a string shows its name.
    /// </summary>
    public class EventLocalizer
    {
        /// <summary>The resource the strings come from.</summary>
        public const string ResourceName = "Caltavex.Common.Events.EventLocalizer.Strings";

        /// <summary>What a context parameter without a string reads as, before the parameter.</summary>
        public const string NotFoundPrefix = "Not Found:";

        private static readonly string[] sizeUnits_ = { "B", "KB", "MB", "GB", "TB" };
        private static ResourceManager resourceManager_;

        /// <summary>Creates a localizer for the culture.</summary>
        public EventLocalizer(CultureInfo cultureInfo)
        {
            CultureInfo = cultureInfo;
        }

        /// <summary>The culture strings, numbers and times are given in.</summary>
        public CultureInfo CultureInfo { get; set; }

        private static ResourceManager Resources_
        {
            get { return resourceManager_ ?? (resourceManager_ = LocalizationUtils.OpenResource(ResourceName)); }
        }

        /// <summary>The value in the user's language: an enumeration value's string, any other value's text.</summary>
        public string ToString(object value)
        {
            if (value is Enum)
            {
                Type type = value.GetType();
                string typeName = type.FullName.Substring(type.Namespace.Length + 1);
                return GetString_(typeName + "_" + value) ?? value.ToString();
            }
            return Convert.ToString(value, CultureInfo);
        }

        /// <summary>The name of a column of the data source in the user's language.</summary>
        public string GetLocalizedColumnName(DataSource.Types type, string columnName)
        {
            return GetString_("Column_" + columnName) ?? columnName;
        }

        /// <summary>The name of a data item of an incident in the user's language; "Not Found:" and the name when there is none.</summary>
        public string LocalizeContextParameter(string parameter)
        {
            return GetString_("Context_" + parameter) ?? NotFoundPrefix + parameter;
        }

        /// <summary>A size in bytes as a number of the largest fitting unit ("1.5 MB").</summary>
        public string FormatStorageSize(ulong bytes)
        {
            double size = bytes;
            int unit = 0;
            while (size >= 1024 && unit < sizeUnits_.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return size.ToString("0.##", CultureInfo) + " " + sizeUnits_[unit];
        }

        /// <summary>A size given in a unit as a number of the largest fitting unit ("1.5 GB").</summary>
        public string FormatStorageSize(ulong size, StorageSizeUnits unit)
        {
            return FormatStorageSize(size * (ulong)unit);
        }

        /// <summary>A copy of the event whose id, type, scope and file operation read in the user's language.</summary>
        public Event Localize(Event ev)
        {
            Event localized = ev.Clone();
            localized[Event.Attributes.Id] = ToString(ev.Id);
            localized[Event.Attributes.Type] = ToString(ev.Type);
            if (ev.Contains(Event.Attributes.Scope))
            {
                localized[Event.Attributes.Scope] = ToString(ev.Scope);
            }
            if (ev.Contains(Event.Attributes.FileOperation))
            {
                localized[Event.Attributes.FileOperation] = ToString((Event.FileOperations)ev.GetLongValue(Event.Attributes.FileOperation));
            }
            return localized;
        }

        /// <summary>A copy of the event whose times read in the user's culture.</summary>
        public Event FormatDateTime(Event ev)
        {
            Event formatted = ev.Clone();
            foreach (string name in ev.Keys)
            {
                DateTime time;
                if ((name.EndsWith("GMT", StringComparison.Ordinal) || name.EndsWith("Local", StringComparison.Ordinal))
                    && DateTime.TryParseExact(ev[name], Event.DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                {
                    formatted[name] = time.ToString(CultureInfo);
                }
            }
            return formatted;
        }

        private string GetString_(string key)
        {
            try
            {
                return Resources_.GetString(key, CultureInfo);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
