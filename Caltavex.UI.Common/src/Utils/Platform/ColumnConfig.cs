namespace Caltavex.UI.Common.Utils.Platform
{
    /// <summary>
    /// A column a grid shows, and its place among the shown columns.
    /// </summary>
    public class ColumnConfig
    {
        /// <summary>
        /// Describes a shown column.
        /// </summary>
        public ColumnConfig(string columnName, int order)
        {
            ColumnName = columnName;
            Order = order;
        }

        /// <summary>The column's field name.</summary>
        public string ColumnName { get; private set; }

        /// <summary>The column's place, from 0.</summary>
        public int Order { get; private set; }
    }
}
