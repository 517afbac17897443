using System;
using System.Collections.Generic;
using System.Data;

namespace Caltavex.Utils
{
    /// <summary>Helpers for values stored as data.</summary>
    public static class DataUtils
    {
        /// <summary>The name with surrounding white space removed; "" for null.</summary>
        public static string GetSafeName(string name)
        {
            return name == null ? string.Empty : name.Trim();
        }

        /// <summary>
        /// The rows of the table whose column holds the value (DBNull for null); strings are
        /// compared ignoring case unless the table is case sensitive.
        /// </summary>
        public static DataRow[] SelectFromDataTable(DataTable table, string column, object value)
        {
            List<DataRow> rows = new List<DataRow>();
            foreach (DataRow row in table.Rows)
            {
                object cell = row[column];
                bool match = value == null ? cell is DBNull
                    : cell is string && value is string
                        ? string.Equals((string)cell, (string)value, table.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase)
                        : value.Equals(cell);
                if (match) rows.Add(row);
            }
            return rows.ToArray();
        }
    }
}
