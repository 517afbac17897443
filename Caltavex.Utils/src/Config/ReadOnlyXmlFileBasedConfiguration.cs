using System;
using System.Collections;
using System.Xml;

namespace Caltavex.Utils.Config
{
    /// <summary>
    /// A read-only configuration loaded from an XML file in the format of
    /// <see cref="ConfigurationUtils.ToXml"/>. Without a section name the document element holds
    /// the <c>item</c> elements; with one, the <c>configuration</c> child of the document element
    /// whose <c>name</c> attribute is the section, e.g.
    /// <c>&lt;serverconfig&gt;&lt;configuration name="common"&gt;&lt;item name="port" type="System.Int32"&gt;80&lt;/item&gt;...</c>.
    /// </summary>
    public class ReadOnlyXmlFileBasedConfiguration : ReadOnlyConfiguration
    {
        private readonly Hashtable items_ = new Hashtable();

        /// <summary>Loads the items held by the document element of <paramref name="fileName"/>.</summary>
        public ReadOnlyXmlFileBasedConfiguration(string fileName) : this(fileName, null)
        {
        }

        /// <summary>Loads the items of a section of <paramref name="fileName"/>.</summary>
        /// <exception cref="ArgumentException">The file has no such section.</exception>
        public ReadOnlyXmlFileBasedConfiguration(string fileName, string sectionName)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileName);
            XmlElement section = doc.DocumentElement;
            if (!string.IsNullOrEmpty(sectionName))
            {
                section = ConfigurationUtils.FindSection_(doc.DocumentElement, sectionName);
                if (section == null)
                {
                    throw new ArgumentException(string.Format("Configuration section '{0}' not found in '{1}'", sectionName, fileName), "sectionName");
                }
            }
            ConfigurationUtils.FillItemsFromXml(items_, section);
        }

        /// <inheritdoc/>
        protected override object GetItem_(string itemName)
        {
            return items_[itemName];
        }

        /// <inheritdoc/>
        public override bool HasItem(string itemName)
        {
            return items_.ContainsKey(itemName);
        }

        /// <inheritdoc/>
        public override ICollection ItemNames
        {
            get { return new ArrayList(items_.Keys); }
        }
    }
}
