using System.Data;

namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>Builds the tables of the layouts' typed data sets.</summary>
    internal static class ReportDataSetUtils
    {
        /// <summary>Adds a table with the given text columns to the data set and returns it.</summary>
        public static DataTable AddTable(DataSet dataSet, string name, params string[] columns)
        {
            DataTable table = dataSet.Tables.Add(name);
            foreach (string column in columns)
            {
                table.Columns.Add(column, typeof(string));
            }
            return table;
        }
    }
}
