using System.Collections.Generic;
using Caltavex.Common.Queries;

namespace Caltavex.Common.Events
{
    /// <summary>
    /// Maps the columns of each data source to the event attributes they hold: a column's
    /// metadata names its attribute; a column without metadata holds none.
    /// </summary>
    public class EventMappings
    {
        private readonly Dictionary<DataSource.Types, Dictionary<string, DataSourceColumn>> byAttribute_ =
            new Dictionary<DataSource.Types, Dictionary<string, DataSourceColumn>>();
        private readonly DataSourceConfig config_;

        /// <summary>Creates the mappings of the data sources.</summary>
        public EventMappings(DataSourceConfig config)
        {
            config_ = config;
            foreach (DataSource dataSource in config)
            {
                Dictionary<string, DataSourceColumn> columns = new Dictionary<string, DataSourceColumn>();
                foreach (DataSourceColumn column in dataSource)
                {
                    if (!string.IsNullOrEmpty(column.Metadata))
                    {
                        columns[column.Metadata] = column;
                    }
                }
                byAttribute_[dataSource.Type] = columns;
            }
        }

        /// <summary>The attribute a column holds, or null.</summary>
        public string GetAttribute(DataSource.Types type, string columnName)
        {
            DataSource dataSource = config_[type];
            DataSourceColumn column = dataSource == null ? null : dataSource[columnName];
            return column == null || string.IsNullOrEmpty(column.Metadata) ? null : column.Metadata;
        }

        /// <summary>Whether a column of the data source holds the attribute.</summary>
        public bool IsMappedToTable(DataSource.Types type, string attributeName)
        {
            return byAttribute_.ContainsKey(type) && byAttribute_[type].ContainsKey(attributeName);
        }

        /// <summary>The column holding the attribute.</summary>
        /// <exception cref="KeyNotFoundException">No column holds it.</exception>
        public DataSourceColumn GetColumn(DataSource.Types type, string attributeName)
        {
            return byAttribute_[type][attributeName];
        }

        /// <summary>The columns of the data source that hold attributes.</summary>
        public ICollection<DataSourceColumn> GetMappedColumns(DataSource.Types type)
        {
            return byAttribute_.ContainsKey(type) ? byAttribute_[type].Values : (ICollection<DataSourceColumn>)new DataSourceColumn[0];
        }
    }
}
