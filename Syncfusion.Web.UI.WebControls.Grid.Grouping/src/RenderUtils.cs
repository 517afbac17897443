/*
 * Static helpers that build the server-side table markup for the grid: borderless tables nested
 * inside one wide cell, spacer and indent cells, plain input boxes, and select lists built from
 * raw option elements. Each helper appends what it creates to the row, cell or table passed in, so
 * callers control placement by the order of their calls.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
    internal class RenderUtils
    {
        /// <summary>
        /// Styles added to an HtmlTextWriter apply to the next tag it begins, so call this right
        /// before rendering the element to be hidden.
        /// </summary>
        public static void AddHiddenElementAttributes(HtmlTextWriter writer)
        {
            writer.AddStyleAttribute("position", "absolute");
            writer.AddStyleAttribute("overflow", "hidden");
            writer.AddStyleAttribute("z-index", "100000");
            writer.AddStyleAttribute("visibility", "hidden");
        }
        public static Table CreateTableInsideRow(TableRow tableRow)
        {
            tableRow.Cells.Add(new TableCell());
            // A column span of 100 lets this single cell cover up to 100 columns of the enclosing
            // table, so the nested table fills the row.
            tableRow.Cells[0].ColumnSpan = 100;

            Table within = CreateTable();
            tableRow.Cells[0].Controls.Add(within);

            return within;
        }

        public static Table CreateTable()
        {
            Table table = new Table();
            table.CellPadding = 0;
            table.CellSpacing = 0;
            table.BorderWidth = 0;
            table.GridLines = GridLines.None;
            return table;
        }
        public static void AddComboBoxToCell(TableCell cell, bool enabled,
            System.Collections.ArrayList values,
            System.Collections.ArrayList displayStrings, int selectedValue,
            string clickHandler, Style style, string css, short tabIndex)
        {
            WebControl ctrl = new WebControl(HtmlTextWriterTag.Select);
            if (tabIndex != 0)
                ctrl.TabIndex = tabIndex;
            cell.Controls.Add(ctrl);
            if (enabled)
            {
                ctrl.Attributes.Add("onchange", clickHandler);
            }
            // Values and displayStrings are read by the same index, so displayStrings needs at
            // least as many entries; selectedValue is a position, not a value, so 2 marks the
            // third option and -1 marks none.
            for (int i = 0; i < values.Count; i++)
            {
                WebControl option = new WebControl(HtmlTextWriterTag.Option);
                ctrl.Controls.Add(option);
                option.Attributes.Add("value", values[i].ToString());
                if (i == selectedValue)
                {
                    option.Attributes.Add("selected", "selected");
                }
                option.Controls.Add(new LiteralControl(displayStrings[i].ToString()));
            }
            ctrl.MergeStyle(style);
            if (css != string.Empty && css != null)
                ctrl.CssClass = css;
        }
        public static TableCell AddIndentCellToRow(TableRow row, Unit indentWidth)
        {
            // Adds nothing and returns null when the width is Unit.Empty, so callers must check
            // the result.
            if (indentWidth != Unit.Empty)
            {
                TableCell cell = new TableCell();
                row.Cells.Add(cell);
                cell.Width = indentWidth;
                return cell;
            }
            return null;
        }
        public static TableCell AddCellToRow(TableRow row)
        {
            TableCell cell = new TableCell();
            row.Cells.Add(cell);

            return cell;
        }
        public static WebControl AddEditControlToCell(TableCell cell)
        {
            WebControl ctrl = new WebControl(HtmlTextWriterTag.Input);
            cell.Controls.Add(ctrl);

            return ctrl;
        }
        public static void CreateIndentBetweenRows(Table table, Unit height)
        {
            TableRow row = new TableRow();
            row.Height = height;
            row.Width = Unit.Percentage(100);
            row.Cells.Add(new TableCell());
            row.Cells[0].ColumnSpan = 100;
            // if height is a percentage don't specify cell height
            if (height.Type != UnitType.Percentage)
                row.Cells[0].Height = height;
            table.Rows.Add(row);
        }

    }

}
