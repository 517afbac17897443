using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml;

namespace Caltavex.UI.Common.Utils.Platform
{
    /// <summary>
    /// A column a grid shows, and its place among the shown columns.
    /// </summary>
    public class ColumnConfig
    {
        /// <summary>
        /// Creates the configuration of a shown column.
        /// </summary>
        public ColumnConfig(string columnName, int order)
        {
            ColumnName = columnName;
            Order = order;
        }

        /// <summary>The field name of the column.</summary>
        public string ColumnName { get; private set; }

        /// <summary>The place of the column among the shown ones, from 0.</summary>
        public int Order { get; private set; }
    }

    /// <summary>
    /// The columns a grid shows, kept per user under a configuration name in an isolated storage
    /// file. Until the user saves a layout, the default layout applies: XML whose "column"
    /// elements name the columns (attribute "name") in order (or by attribute "order").
    /// </summary>
    public class ColumnsConfig
    {
        private const string ROOT = "columnsConfigs";
        private readonly string storageName_;
        private List<ColumnConfig> columns_;

        /// <summary>
        /// Reads the layout saved under the configuration name in the storage file, or else the
        /// default layout.
        /// </summary>
        public ColumnsConfig(string storageName, string configName, string defaultColumnsXml)
        {
            storageName_ = storageName;
            XmlElement saved = FindSection_(Load_(), configName);
            if (saved != null)
            {
                columns_ = ReadColumns_(saved);
            }
            else
            {
                XmlDocument defaults = new XmlDocument();
                defaults.LoadXml(defaultColumnsXml);
                columns_ = ReadColumns_(defaults.DocumentElement);
            }
        }

        /// <summary>The shown columns, in their order.</summary>
        public ColumnConfig[] GetColumns()
        {
            return columns_.ToArray();
        }

        /// <summary>The configuration of a shown column, or null when it isn't shown.</summary>
        public ColumnConfig GetColumn(string columnName)
        {
            return columns_.Find(delegate(ColumnConfig c) { return c.ColumnName == columnName; });
        }

        /// <summary>
        /// Makes the columns the shown ones and saves them under the configuration name.
        /// </summary>
        public void SetColumns(string configName, ColumnConfig[] columns)
        {
            columns_ = Sorted_(new List<ColumnConfig>(columns));
            XmlDocument document = Load_();
            XmlElement section = FindSection_(document, configName);
            if (section == null)
            {
                section = document.CreateElement("columns");
                section.SetAttribute("name", configName);
                document.DocumentElement.AppendChild(section);
            }
            section.RemoveAll();
            section.SetAttribute("name", configName);
            foreach (ColumnConfig column in columns_)
            {
                XmlElement element = document.CreateElement("column");
                element.SetAttribute("name", column.ColumnName);
                element.SetAttribute("order", column.Order.ToString(CultureInfo.InvariantCulture));
                section.AppendChild(element);
            }
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            using (Stream stream = new IsolatedStorageFileStream(storageName_, FileMode.Create, FileAccess.Write, store))
            {
                document.Save(stream);
            }
        }

        private XmlDocument Load_()
        {
            XmlDocument document = new XmlDocument();
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (store.FileExists(storageName_))
                {
                    using (Stream stream = new IsolatedStorageFileStream(storageName_, FileMode.Open, FileAccess.Read, store))
                    {
                        document.Load(stream);
                    }
                    return document;
                }
            }
            document.AppendChild(document.CreateElement(ROOT));
            return document;
        }

        private static XmlElement FindSection_(XmlDocument document, string configName)
        {
            foreach (XmlElement section in document.DocumentElement.GetElementsByTagName("columns"))
            {
                if (section.GetAttribute("name") == configName)
                {
                    return section;
                }
            }
            return null;
        }

        private static List<ColumnConfig> ReadColumns_(XmlElement parent)
        {
            List<ColumnConfig> columns = new List<ColumnConfig>();
            foreach (XmlElement element in parent.GetElementsByTagName("column"))
            {
                string order = element.GetAttribute("order");
                columns.Add(new ColumnConfig(element.GetAttribute("name"),
                    order.Length == 0 ? columns.Count : int.Parse(order, CultureInfo.InvariantCulture)));
            }
            return Sorted_(columns);
        }

        private static List<ColumnConfig> Sorted_(List<ColumnConfig> columns)
        {
            columns.Sort(delegate(ColumnConfig a, ColumnConfig b) { return a.Order.CompareTo(b.Order); });
            return columns;
        }
    }
}
