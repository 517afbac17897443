using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Queries
{
    /// <summary>
    /// A kind of logged data the console queries (agents' device, data, disk encryption and
    /// administration logs, server logs...): the tables it is read from and written to and its
    /// columns. A type combining several kinds reads the union of their tables.
    /// </summary>
    [Serializable]
    public class DataSource : IEnumerable<DataSourceColumn>
    {
        /// <summary>The kinds of data. A flag set: a combined kind reads each kind it contains.</summary>
        [Flags]
        public enum Types : long
        {
            UNKNOWN = 0,
            Server = 1 << 0,
            Device = 1 << 1,
            Data = 1 << 2,
            Hde = 1 << 3,
            Admin = 1 << 4,
            INSPECTOR = 1 << 5,
            File = 1 << 6,
            Configuration = 1 << 7,
            Output = 1 << 8,
            MONITORING_LOG = 1 << 9,
            DB = 1 << 10,
            MetaDataDeviceEV = 1 << 11,
            IncidentView = 1 << 12,
            LogView = 1 << 13,
            EventsTable = 1 << 14,
            Agent = 1 << 15,
            ClientLogs = Device | Data | Hde,
            All = Server | Device | Data | Hde | Admin,
            SERVER = Server,
            DEVICE = Device,
            DATA = Data,
            HDE = Hde,
            ADMIN = Admin,
            ALL = All,
            Client = ClientLogs,
            DataEvents = Data,
            Events = All,
            INSPECTOR_LOGS = INSPECTOR,
            FileLog = File,
            FilesLog = File,
            FileView = File
        }

        /// <summary>Ids of queries not stored.</summary>
        public enum SuperTypes : long
        {
            /// <summary>A new query of any type, not yet saved.</summary>
            Generic = -2
        }

        private readonly Dictionary<string, DataSourceColumn> columns_;

        /// <summary>Creates the data source.</summary>
        public DataSource(Types type, string readTable, string writeTable, ApplicationFeatures requiredFeature, int index,
            IDictionary<string, DataSourceColumn> columns, bool visible)
        {
            Type = type;
            ReadTable = readTable;
            WriteTable = writeTable;
            RequiredFeature = requiredFeature;
            Index = index;
            Visible = visible;
            columns_ = new Dictionary<string, DataSourceColumn>(columns);
        }

        /// <summary>
        /// Reads the data source from its element: <c>&lt;dataSource type=".." readTable=".." writeTable=".."
        /// requiredFeature=".." index=".." visible=".."&gt;&lt;column .../&gt;...&lt;/dataSource&gt;</c>.
        /// </summary>
        public DataSource(XmlElement element)
            : this((Types)Enum.Parse(typeof(Types), XmlUtils.GetAttributeValue(element, "type", true)), element.GetAttribute("readTable"),
                element.GetAttribute("writeTable"),
                (ApplicationFeatures)Enum.Parse(typeof(ApplicationFeatures), XmlUtils.GetAttributeValue(element, "requiredFeature", "None")),
                int.Parse(XmlUtils.GetAttributeValue(element, "index", "0")), new Dictionary<string, DataSourceColumn>(),
                element.GetAttribute("visible") != bool.FalseString)
        {
            foreach (XmlElement column in element.GetElementsByTagName("column"))
            {
                DataSourceColumn dataSourceColumn = new DataSourceColumn(column);
                columns_[dataSourceColumn.Name] = dataSourceColumn;
            }
        }

        /// <summary>The kind of data.</summary>
        public Types Type { get; private set; }

        /// <summary>The table (or view) read.</summary>
        public string ReadTable { get; private set; }

        /// <summary>The table written.</summary>
        public string WriteTable { get; private set; }

        /// <summary>The feature the data needs.</summary>
        public ApplicationFeatures RequiredFeature { get; private set; }

        /// <summary>The place of the data source among those shown.</summary>
        public int Index { get; private set; }

        /// <summary>Whether the console offers the data source.</summary>
        public bool Visible { get; private set; }

        /// <summary>The column of the given name, or null.</summary>
        public DataSourceColumn this[string columnName]
        {
            get
            {
                DataSourceColumn column;
                return columns_.TryGetValue(columnName, out column) ? column : null;
            }
        }

        /// <summary>The columns carrying the label.</summary>
        public IList<DataSourceColumn> GetColumnsByLabel(string label)
        {
            return new List<DataSourceColumn>(columns_.Values).FindAll(c => c.IsAnnotatedWithLabel(label));
        }

        /// <summary>The single kinds a (combined) type contains.</summary>
        public static IEnumerable<Types> GetContainedTypes(Types type)
        {
            List<Types> types = new List<Types>();
            for (long bit = 1; bit <= (long)type && bit > 0; bit <<= 1)
            {
                if (((long)type & bit) != 0)
                {
                    types.Add((Types)bit);
                }
            }
            return types;
        }

        /// <summary>The number of single kinds a (combined) type contains.</summary>
        public static int GetContainedTypesCount(Types type)
        {
            return new List<Types>(GetContainedTypes(type)).Count;
        }

        /// <inheritdoc/>
        public IEnumerator<DataSourceColumn> GetEnumerator()
        {
            return columns_.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
