using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Services;

namespace Caltavex.Common.Queries
{
    /// <summary>
    /// The data sources the server knows, read from the data source configuration file
    /// (<c>&lt;dataSources&gt;&lt;dataSource .../&gt;...&lt;/dataSources&gt;</c>). Registered as the
    /// licensed configuration: the data sources and columns the licence allows.
    /// </summary>
    [Serializable]
    [Service("LicensedDataSourceConfig")]
    public class DataSourceConfig : IEnumerable<DataSource>
    {
        private readonly Dictionary<DataSource.Types, DataSource> dataSources_;

        /// <summary>Creates the configuration of the given data sources.</summary>
        public DataSourceConfig(IDictionary<DataSource.Types, DataSource> dataSources)
        {
            dataSources_ = new Dictionary<DataSource.Types, DataSource>(dataSources);
        }

        /// <summary>Reads the configuration from its root element.</summary>
        public DataSourceConfig(XmlElement root)
        {
            dataSources_ = new Dictionary<DataSource.Types, DataSource>();
            foreach (XmlElement element in root.GetElementsByTagName("dataSource"))
            {
                DataSource dataSource = new DataSource(element);
                dataSources_[dataSource.Type] = dataSource;
            }
        }

        /// <summary>The data source of the type, or null.</summary>
        public DataSource this[DataSource.Types type]
        {
            get { return GetDataSource(type); }
        }

        /// <summary>The data source of the type, or null.</summary>
        public DataSource GetDataSource(DataSource.Types type)
        {
            DataSource dataSource;
            return dataSources_.TryGetValue(type, out dataSource) ? dataSource : null;
        }

        /// <inheritdoc/>
        public IEnumerator<DataSource> GetEnumerator()
        {
            return dataSources_.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
