using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml;

using Caltavex.Common.Queries;

namespace Caltavex.UI.Common.Utils.Platform
{
    /// <summary>
    /// The columns a grid view shows, in order, as the user chose them. Each view's columns are
    /// kept under its name in a storage file of the user's isolated storage; a view never saved
    /// shows its default columns, given as XML:
    /// <code>
    /// &lt;columns&gt;
    ///   &lt;column name="ComputerName" order="0" /&gt;
    /// &lt;/columns&gt;
    /// </code>
    /// The storage file holds the saved views: &lt;views&gt;&lt;view name="..."&gt;&lt;column .../&gt;&lt;/view&gt;&lt;/views&gt;.
    /// </summary>
    public class ColumnsConfig
    {
        private const string VIEWS_TAG_ = "views";
        private const string VIEW_TAG_ = "view";
        private const string COLUMN_TAG_ = "column";

        private readonly string storageFile_;
        private readonly Dictionary<string, ColumnConfig> columns_ = new Dictionary<string, ColumnConfig>();

        /// <summary>
        /// Reads the view's columns from the storage, or from the defaults when it was never saved.
        /// </summary>
        /// <param name="storageName">The name of the storage file.</param>
        /// <param name="name">The view's name.</param>
        /// <param name="defaultColumnsXml">The view's default columns.</param>
        public ColumnsConfig(string storageName, string name, string defaultColumnsXml)
        {
            storageFile_ = storageName + ".xml";
            XmlElement saved = FindView_(LoadStorage_(), name);
            if (saved != null)
            {
                ReadColumns_(saved);
            }
            else
            {
                XmlDocument defaults = new XmlDocument();
                defaults.LoadXml(defaultColumnsXml);
                ReadColumns_(defaults.DocumentElement);
            }
        }

        /// <summary>
        /// Reads the view's columns from the storage, or else shows the data source's visible
        /// columns in their order.
        /// </summary>
        public ColumnsConfig(string storageName, string name, DataSource dataSource)
            : this(storageName, name, DefaultColumnsXml_(dataSource))
        {
        }

        private static string DefaultColumnsXml_(DataSource dataSource)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("columns");
            foreach (DataSourceColumn column in dataSource)
            {
                if (column.Visible)
                {
                    XmlElement element = document.CreateElement(COLUMN_TAG_);
                    element.SetAttribute("name", column.Name);
                    element.SetAttribute("order", root.ChildNodes.Count.ToString());
                    root.AppendChild(element);
                }
            }
            return root.OuterXml;
        }

        /// <summary>
        /// The shown column of that field name; null when the column is not shown.
        /// </summary>
        public ColumnConfig GetColumn(string columnName)
        {
            ColumnConfig column;
            return columns_.TryGetValue(columnName, out column) ? column : null;
        }

        /// <summary>
        /// The shown columns, in order.
        /// </summary>
        public ColumnConfig[] GetColumns()
        {
            List<ColumnConfig> columns = new List<ColumnConfig>(columns_.Values);
            columns.Sort(delegate(ColumnConfig a, ColumnConfig b) { return a.Order.CompareTo(b.Order); });
            return columns.ToArray();
        }

        /// <summary>
        /// Makes the columns the shown ones and saves them under the view's name.
        /// </summary>
        public void SetColumns(string name, ColumnConfig[] columns)
        {
            columns_.Clear();
            XmlDocument storage = LoadStorage_();
            XmlElement old = FindView_(storage, name);
            if (old != null)
            {
                storage.DocumentElement.RemoveChild(old);
            }
            XmlElement view = storage.CreateElement(VIEW_TAG_);
            view.SetAttribute("name", name);
            foreach (ColumnConfig column in columns)
            {
                columns_[column.ColumnName] = column;
                XmlElement element = storage.CreateElement(COLUMN_TAG_);
                element.SetAttribute("name", column.ColumnName);
                element.SetAttribute("order", XmlConvert.ToString(column.Order));
                view.AppendChild(element);
            }
            storage.DocumentElement.AppendChild(view);
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            using (Stream stream = new IsolatedStorageFileStream(storageFile_, FileMode.Create, store))
            {
                storage.Save(stream);
            }
        }

        private void ReadColumns_(XmlElement parent)
        {
            foreach (XmlNode node in parent.SelectNodes(COLUMN_TAG_))
            {
                XmlElement element = (XmlElement)node;
                ColumnConfig column = new ColumnConfig(element.GetAttribute("name"), XmlConvert.ToInt32(element.GetAttribute("order")));
                columns_[column.ColumnName] = column;
            }
        }

        private static XmlElement FindView_(XmlDocument storage, string name)
        {
            foreach (XmlNode node in storage.DocumentElement.SelectNodes(VIEW_TAG_))
            {
                if (((XmlElement)node).GetAttribute("name") == name)
                {
                    return (XmlElement)node;
                }
            }
            return null;
        }

        private XmlDocument LoadStorage_()
        {
            XmlDocument storage = new XmlDocument();
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (store.GetFileNames(storageFile_).Length == 0)
                {
                    storage.AppendChild(storage.CreateElement(VIEWS_TAG_));
                    return storage;
                }
                using (Stream stream = new IsolatedStorageFileStream(storageFile_, FileMode.Open, FileAccess.Read, store))
                {
                    storage.Load(stream);
                }
            }
            return storage;
        }
    }
}
