using System.Drawing;
using DevExpress.XtraReports.UI;

namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>Builds the one-row tables of the sub-report layouts.</summary>
    internal static class ReportTableUtils
    {
        /// <summary>
        /// Adds to the band, at height y, a table of one row with cells of the given widths. A
        /// cell's member, when not null, is the "Table.Column" its text is bound to.
        /// </summary>
        public static XRTableCell[] AddRow(Band band, int y, int[] widths, params string[] members)
        {
            XRTableRow row = new XRTableRow();
            XRTableCell[] cells = new XRTableCell[widths.Length];
            int x = 0;
            for (int i = 0; i < widths.Length; i++)
            {
                cells[i] = new XRTableCell { Location = new Point(x, 0), Size = new Size(widths[i], 25) };
                if (i < members.Length && members[i] != null)
                {
                    cells[i].DataBindings.Add(new XRBinding("Text", null, members[i]));
                }
                x += widths[i];
            }
            row.Cells.AddRange(cells);
            row.Size = new Size(x, 25);
            XRTable table = new XRTable { Location = new Point(0, y), Size = new Size(x, 25) };
            table.Rows.Add(row);
            band.Controls.Add(table);
            band.Height = y + 25;
            return cells;
        }

        /// <summary>Makes the cell print the sum of its bound column over the report's rows.</summary>
        public static void SumOverReport(XRTableCell cell)
        {
            cell.Summary = new XRSummary { Running = SummaryRunning.Report };
        }
    }
}
