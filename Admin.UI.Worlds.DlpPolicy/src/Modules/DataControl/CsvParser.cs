using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    /// <summary>
    /// Reads comma-separated text into a table of strings. A field in double quotes may hold
    /// commas, and "" stands for one quote.
    /// </summary>
    public static class CsvParser
    {
        /// <summary>
        /// Reads every line; with <paramref name="hasHeaders"/> the first line names the columns,
        /// otherwise they are Column1, Column2, ... Short lines leave the last fields empty.
        /// </summary>
        public static DataTable Parse(TextReader reader, bool hasHeaders)
        {
            DataTable table = new DataTable();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Length == 0)
                {
                    continue;
                }
                List<string> fields = SplitLine_(line);
                while (table.Columns.Count < fields.Count)
                {
                    table.Columns.Add(hasHeaders && table.Rows.Count == 0 ? fields[table.Columns.Count] : "Column" + (table.Columns.Count + 1));
                }
                if (hasHeaders)
                {
                    hasHeaders = false;
                    continue;
                }
                table.Rows.Add(fields.ToArray());
            }
            return table;
        }

        private static List<string> SplitLine_(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (c == ',' && !quoted)
                {
                    fields.Add(field.ToString());
                    field.Length = 0;
                }
                else
                {
                    field.Append(c);
                }
            }
            fields.Add(field.ToString());
            return fields;
        }
    }
}
