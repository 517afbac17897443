using System.Collections.Generic;
using System.Xml;

using Xceed.Grid;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// Writes the rows of a grid to XML one at a time (so a progress bar can follow): a root
    /// element holding one element per row, with one child element per visible column, named by
    /// the column's field, in display order.
    /// </summary>
    public class GridXMLExporter
    {
        /// <summary>
        /// Gives the text written for a cell's value; columnIndex is the column's index in the grid.
        /// </summary>
        public delegate string CellsFormatter(int columnIndex, object columnValue);

        private readonly GridControl grid_;
        private readonly string rowElement_;
        private readonly string startElement_;
        private readonly XmlTextWriter writer_;
        private readonly CellsFormatter formatter_;
        private readonly List<Column> columns_ = new List<Column>();
        private readonly ReadOnlyDataRowList rows_;
        private int nextRow_;
        private bool started_;
        private bool ended_;

        /// <summary>
        /// Prepares the export of the grid's rows, in their sorted order.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="startElement">The name of the root element.</param>
        /// <param name="rowElement">The name of each row's element.</param>
        /// <param name="writer">The writer the XML goes to; the caller closes it.</param>
        /// <param name="formatter">Formats the cells' values; null writes their text.</param>
        public GridXMLExporter(GridControl grid, string startElement, string rowElement, ref XmlTextWriter writer, CellsFormatter formatter)
        {
            grid_ = grid;
            startElement_ = startElement;
            rowElement_ = rowElement;
            writer_ = writer;
            formatter_ = formatter;
            foreach (Column column in grid.Columns)
            {
                if (column.Visible)
                {
                    columns_.Add(column);
                }
            }
            columns_.Sort(delegate(Column a, Column b) { return a.VisibleIndex.CompareTo(b.VisibleIndex); });
            rows_ = grid.GetSortedDataRows(true);
        }

        /// <summary>
        /// Whether a row is left to write.
        /// </summary>
        public bool HasNextRow()
        {
            return nextRow_ < rows_.Count;
        }

        /// <summary>
        /// Writes the next row; the first call opens the root element and the call that writes
        /// the last row (or the first call, when there are none) closes it.
        /// </summary>
        public void WriteNextRow()
        {
            if (!started_)
            {
                writer_.WriteStartElement(XmlConvert.EncodeLocalName(startElement_));
                started_ = true;
            }
            if (HasNextRow())
            {
                DataRow row = rows_[nextRow_++];
                writer_.WriteStartElement(XmlConvert.EncodeLocalName(rowElement_));
                foreach (Column column in columns_)
                {
                    object value = row.Cells[column].Value;
                    string text = formatter_ != null ? formatter_(grid_.Columns.IndexOf(column), value) : value == null ? string.Empty : value.ToString();
                    writer_.WriteElementString(XmlConvert.EncodeLocalName(column.FieldName), text ?? string.Empty);
                }
                writer_.WriteEndElement();
            }
            if (!HasNextRow() && !ended_)
            {
                writer_.WriteEndElement();
                ended_ = true;
            }
        }
    }
}
