using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Writes a table's rows to XML (with their schema) and inserts them back.
    /// </summary>
    public static class DBExportImportUtils
    {
        /// <summary>
        /// Writes the rows of the table that meet the condition (every row when null), of the
        /// given columns (every column when null or empty), after the offline filters; the
        /// tracer notes how many rows were written.
        /// </summary>
        public static void WriteXml(DBManager dbManager, string tableName, string[] columnNames, IPredicate where,
                                    IOfflineFilterProvider[] offlineFilterProviders, TextWriter writer, Tracer tracer)
        {
            IQueryBuilder builder = dbManager.QueryBuilder;
            List<IColumn> columns = new List<IColumn>();
            foreach (string column in columnNames ?? new string[0])
            {
                columns.Add(builder.ColumnName(column));
            }
            DataTable table = dbManager.Select(builder.Select(columns, new IFromClause[] { builder.FromClause(tableName) }, where));
            foreach (IOfflineFilterProvider filter in offlineFilterProviders ?? new IOfflineFilterProvider[0])
            {
                table = filter.FilterTable(table);
            }
            table.TableName = tableName;
            table.WriteXml(writer, XmlWriteMode.WriteSchema);
            tracer.Debug("Wrote {0} rows of table {1}", table.Rows.Count, tableName);
        }

        /// <summary>
        /// Restores the table to the rows written by WriteXml: the rows it holds are replaced by
        /// them.
        /// </summary>
        public static void ReadXml(DBManager dbManager, string tableName, XmlReader reader)
        {
            DataTable table = new DataTable();
            table.ReadXml(reader);
            IQueryBuilder builder = dbManager.QueryBuilder;
            dbManager.Delete(builder.DeleteWhere(tableName, null));
            IList columns = new ArrayList();
            foreach (DataColumn column in table.Columns)
            {
                columns.Add(builder.ColumnName(column.ColumnName));
            }
            foreach (DataRow row in table.Rows)
            {
                IList values = new ArrayList();
                foreach (object value in row.ItemArray)
                {
                    values.Add(builder.Value(value));
                }
                dbManager.Insert(builder.InsertFromValues(tableName, columns, values));
            }
        }
    }
}
