using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace Caltavex.Utils.Config
{
    /// <summary>
    /// Converts configurations to and from XML and works with localized items.
    /// The XML form is <c>&lt;configuration&gt;&lt;item name="..." type="..."&gt;value&lt;/item&gt;...&lt;/configuration&gt;</c>:
    /// <c>type</c> is the .NET type name of the value (omitted for strings), the text is the
    /// value in invariant form (DateTime in round-trip form), and an item without text or
    /// with <c>null="true"</c> holds null.
    /// </summary>
    public static class ConfigurationUtils
    {
        private const string ItemElement_ = "item";
        private const string NameAttribute_ = "name";
        private const string TypeAttribute_ = "type";
        private const string NullAttribute_ = "null";

        /// <summary>Writes the items of <paramref name="config"/> to a new XML document.</summary>
        public static XmlDocument ToXml(IConfiguration config)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("configuration");
            doc.AppendChild(root);
            foreach (string name in config.ItemNames)
            {
                object value = config[name];
                XmlElement item = doc.CreateElement(ItemElement_);
                item.SetAttribute(NameAttribute_, name);
                if (value == null)
                {
                    item.SetAttribute(NullAttribute_, "true");
                }
                else
                {
                    if (!(value is string))
                    {
                        item.SetAttribute(TypeAttribute_, TypeName_(value.GetType()));
                    }
                    item.InnerText = ToText_(value);
                }
                root.AppendChild(item);
            }
            return doc;
        }

        /// <summary>Writes the items of <paramref name="config"/> as an XML string.</summary>
        public static string WriteToString(IConfiguration config)
        {
            return ToXml(config).DocumentElement.OuterXml;
        }

        /// <summary>Reads a configuration written by <see cref="WriteToString"/>.</summary>
        public static ReadWriteMemoryConfiguration CreateFromString(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            Hashtable items = new Hashtable();
            FillItemsFromXml(items, doc.DocumentElement);
            return new ReadWriteMemoryConfiguration(items);
        }

        /// <summary>Creates a configuration holding the entries of <paramref name="items"/>.</summary>
        public static ReadWriteMemoryConfiguration CreateFromDictionary(IDictionary items)
        {
            return new ReadWriteMemoryConfiguration(items);
        }

        /// <summary>Adds the <c>item</c> children of <paramref name="element"/> to <paramref name="items"/>.</summary>
        public static void FillItemsFromXml(IDictionary items, XmlElement element)
        {
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement item = node as XmlElement;
                if (item == null || item.Name != ItemElement_)
                {
                    continue;
                }
                items[item.GetAttribute(NameAttribute_)] = ReadValue_(item);
            }
        }

        /// <summary>
        /// Whether <paramref name="config"/> has every item named by a constant string field of
        /// <paramref name="itemsType"/>; <paramref name="missingItem"/> gets the first missing name.
        /// </summary>
        public static bool HasAllItems(IConfiguration config, Type itemsType, out string missingItem)
        {
            foreach (FieldInfo field in itemsType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.FieldType == typeof(string) && (field.IsLiteral || field.IsInitOnly))
                {
                    string name = (string)field.GetValue(null);
                    if (!config.HasItem(name))
                    {
                        missingItem = name;
                        return false;
                    }
                }
            }
            missingItem = null;
            return true;
        }

        /// <summary>Stores <paramref name="value"/> as the <paramref name="cultureName"/> version of an item (named <c>item.culture</c>).</summary>
        public static void SetLocalizedItem(IConfiguration config, string itemName, string cultureName, object value)
        {
            bool locked = !config.HasModificationLock && config.AcquireModificationLock();
            try
            {
                config[itemName + "." + cultureName] = value;
            }
            finally
            {
                if (locked)
                {
                    config.ReleaseModificationLock();
                }
            }
        }

        /// <summary>
        /// Reads the version of an item for the current UI culture, falling back to its parent
        /// cultures, then to the item without a culture and last to its en-US version; null if there is none.
        /// </summary>
        public static object GetLocalizedItem(IConfiguration config, string itemName)
        {
            for (CultureInfo culture = CultureInfo.CurrentUICulture; !string.IsNullOrEmpty(culture.Name); culture = culture.Parent)
            {
                string name = itemName + "." + culture.Name;
                if (config.HasItem(name))
                {
                    return config[name];
                }
            }
            return config.HasItem(itemName) || !config.HasItem(itemName + ".en-US") ? config[itemName] : config[itemName + ".en-US"];
        }

        internal static XmlElement FindSection_(XmlElement root, string sectionName)
        {
            foreach (XmlNode node in root.ChildNodes)
            {
                XmlElement section = node as XmlElement;
                if (section != null && section.Name == "configuration" && section.GetAttribute(NameAttribute_) == sectionName)
                {
                    return section;
                }
            }
            return null;
        }

        /// <summary>The name a value's type is stored under (assembly-qualified outside mscorlib).</summary>
        internal static string TypeName_(Type type)
        {
            return type.Assembly == typeof(string).Assembly ? type.FullName : type.FullName + ", " + type.Assembly.GetName().Name;
        }

        /// <summary>A value in invariant form (DateTime in round-trip form, bytes in Base64).</summary>
        internal static string ToText_(object value)
        {
            return value is byte[] ? Convert.ToBase64String((byte[])value)
                : value is DateTime ? ((DateTime)value).ToString("o", CultureInfo.InvariantCulture)
                : TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
        }

        /// <summary>The value of the stored type name (a string when empty) read from its invariant form.</summary>
        internal static object FromText_(string typeName, string text)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return text;
            }
            Type type = Type.GetType(typeName, true);
            if (type == typeof(byte[]))
            {
                return Convert.FromBase64String(text);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        private static object ReadValue_(XmlElement item)
        {
            if (item.GetAttribute(NullAttribute_) == "true")
            {
                return null;
            }
            return FromText_(item.GetAttribute(TypeAttribute_), item.InnerText);
        }
    }
}
