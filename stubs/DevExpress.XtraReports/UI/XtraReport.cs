// Stand-in for DevExpress.XtraReports (namespace DevExpress.XtraReports.UI): a report of bands
// bound to a DataSet. CreateDocument prints the bands over the data rows into printed rows of
// bricks, which the exports write as HTML, PDF, RTF, CSV, XLS (HTML table), MHT or an image.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.XtraCharts;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    /// <summary>
    /// A report: bands printed over the rows of <see cref="DataMember"/> in
    /// <see cref="DataSource"/>, with named styles and export options.
    /// </summary>
    public class XtraReport : XRControl
    {
        private readonly List<Context_> contexts_ = new List<Context_>();
        private List<PrintedRow> document_;

        /// <summary>Creates an empty report.</summary>
        public XtraReport()
        {
            Bands = new BandCollection(this);
        }

        /// <summary>The bands.</summary>
        public BandCollection Bands { get; }

        /// <summary>The data, a DataSet.</summary>
        public object DataSource { get; set; }

        /// <summary>The table (or "Table.Relation") whose rows the detail band repeats over.</summary>
        public string DataMember { get; set; }

        /// <summary>Page margins, in report units.</summary>
        public Margins Margins { get; set; } = new Margins(100, 100, 100, 100);

        /// <summary>Paper size; Custom uses <see cref="PageWidth"/> and <see cref="PageHeight"/>.</summary>
        public PaperKind PaperKind { get; set; } = PaperKind.Letter;

        /// <summary>Page width of a Custom paper, in report units.</summary>
        public int PageWidth { get; set; } = 850;

        /// <summary>Page height of a Custom paper, in report units.</summary>
        public int PageHeight { get; set; } = 1100;

        /// <summary>The units of the report's sizes.</summary>
        public ReportUnit ReportUnit { get; set; }

        /// <summary>The named styles controls refer to.</summary>
        public XRControlStyleSheet StyleSheet { get; } = new XRControlStyleSheet();

        /// <summary>The options of each export format.</summary>
        public ExportOptions ExportOptions { get; } = new ExportOptions();

        /// <summary>The page watermark.</summary>
        public Watermark Watermark { get; } = new Watermark();

        /// <inheritdoc />
        public override XtraReport Report
        {
            get { return this; }
        }

        /// <summary>The data row being printed (a DataRowView), or null.</summary>
        public object GetCurrentRow()
        {
            for (int i = contexts_.Count - 1; i >= 0; i--)
            {
                if (contexts_[i].Row != null)
                {
                    return contexts_[i].Row;
                }
            }
            return null;
        }

        /// <summary>Prints the report over its current data.</summary>
        public void CreateDocument()
        {
            document_ = new List<PrintedRow>();
            PrintInto_(document_, 0);
        }

        /// <summary>Writes the report as one HTML page, raising HtmlItemCreated for each item.</summary>
        public void ExportToHtml(string path)
        {
            CreateDocument();
            File.WriteAllText(path, Html_(true), Encoding.UTF8);
        }

        /// <summary>Writes the report as a PDF of text lines.</summary>
        public void ExportToPdf(string path)
        {
            CreateDocument();
            Size page = PageSize_();
            File.WriteAllBytes(path, ReportWriters.Pdf(Layout_(), page, Margin_(Margins.Left), Margin_(Margins.Top), Margin_(Margins.Bottom)));
        }

        /// <summary>Writes the report as an HTML table spreadsheet readers open.</summary>
        public void ExportToXls(string path)
        {
            CreateDocument();
            File.WriteAllText(path, Html_(false), Encoding.UTF8);
        }

        /// <summary>Writes the report as RTF, one paragraph per printed row.</summary>
        public void ExportToRtf(string path)
        {
            CreateDocument();
            File.WriteAllText(path, ReportWriters.Rtf(document_), Encoding.ASCII);
        }

        /// <summary>Writes the report as CSV, one line per printed row.</summary>
        public void ExportToCsv(string path)
        {
            CreateDocument();
            File.WriteAllText(path, ReportWriters.Csv(document_), ExportOptions.Csv.Encoding);
        }

        /// <summary>Writes the report as a single-file web archive of its HTML.</summary>
        public void ExportToMht(string path)
        {
            CreateDocument();
            File.WriteAllText(path, ReportWriters.Mht(Html_(false)), Encoding.ASCII);
        }

        /// <summary>Writes the report as one image of its page.</summary>
        public void ExportToImage(string path)
        {
            CreateDocument();
            using (Bitmap bitmap = ReportWriters.Image(Layout_(), PageSize_().Width, Margin_(Margins.Left), Margin_(Margins.Top), Margin_(Margins.Bottom)))
            {
                bitmap.Save(path, ExportOptions.Image.Format);
            }
        }

        #region printing

        /// <summary>Prints the bands into the rows of a document, shifted right by x.</summary>
        internal void PrintInto_(List<PrintedRow> document, int x)
        {
            contexts_.Clear();
            PrintLevel_(Bands, DataSource, DataMember, document, x, true);
        }

        private void PrintLevel_(BandCollection bands, object ownSource, string member, List<PrintedRow> document, int x, bool top)
        {
            List<DataRowView> rows = Rows_(ownSource, member);
            Context_ context = new Context_ { Path = member ?? string.Empty, Rows = rows ?? new List<DataRowView>() };
            context.Group = context.Rows;
            context.Row = context.Rows.FirstOrDefault();
            contexts_.Add(context);
            if (top)
            {
                PrintBand_(bands.Find_<TopMarginBand>(), -1, document, x);
            }
            PrintBand_(bands.Find_<ReportHeaderBand>(), -1, document, x);
            if (top)
            {
                PrintBand_(bands.Find_<PageHeaderBand>(), -1, document, x);
            }
            GroupHeaderBand groupHeader = bands.Find_<GroupHeaderBand>();
            DetailBand detail = bands.Find_<DetailBand>();
            if (rows == null)
            {
                // Without data the detail band prints once.
                PrintBand_(detail, -1, document, x);
            }
            foreach (List<DataRowView> group in Groups_(context.Rows, groupHeader))
            {
                context.Group = group;
                context.Row = group[0];
                PrintBand_(groupHeader, -1, document, x);
                for (int i = 0; i < group.Count; i++)
                {
                    context.Row = group[i];
                    PrintBand_(detail, i, document, x);
                    foreach (DetailReportBand detailReport in bands.OfType<DetailReportBand>())
                    {
                        if (detailReport.Visible)
                        {
                            PrintLevel_(detailReport.Bands, detailReport.DataSource, detailReport.DataMember, document, x, false);
                        }
                    }
                }
                context.Row = group[group.Count - 1];
                PrintBand_(bands.Find_<GroupFooterBand>(), -1, document, x);
            }
            context.Group = context.Rows;
            context.Row = context.Rows.LastOrDefault();
            PrintBand_(bands.Find_<ReportFooterBand>(), -1, document, x);
            if (top)
            {
                PrintBand_(bands.Find_<PageFooterBand>(), -1, document, x);
            }
            contexts_.Remove(context);
        }

        /// <summary>Splits the rows into groups by the header's fields (one group without fields).</summary>
        private static IEnumerable<List<DataRowView>> Groups_(List<DataRowView> rows, GroupHeaderBand header)
        {
            if (rows.Count == 0)
            {
                return Enumerable.Empty<List<DataRowView>>();
            }
            if (header == null || header.GroupFields.Count == 0)
            {
                return new[] { rows };
            }
            Func<DataRowView, string> key = r => string.Join("\u0001", header.GroupFields.Select(f => Convert.ToString(r[f.FieldName])));
            return rows.OrderBy(key, StringComparer.CurrentCulture).GroupBy(key).Select(g => g.ToList());
        }

        private void PrintBand_(Band band, int row, List<PrintedRow> document, int x)
        {
            if (band == null || !band.Visible || !band.RaiseBeforePrint_())
            {
                return;
            }
            PrintedRow labels = null;
            int labelsY = int.MinValue;
            foreach (XRControl control in band.Controls.OrderBy(c => c.Location.Y).ThenBy(c => c.Location.X))
            {
                int left = x + control.ToHundredths_(control.Location.X);
                if (!control.Visible)
                {
                    continue;
                }
                if (control is XRTable || control is XRSubreport || control is XRChart || control is XRLine)
                {
                    labels = null;
                    if (!control.RaiseBeforePrint_())
                    {
                        continue;
                    }
                }
                if (control is XRTable)
                {
                    PrintTable_((XRTable)control, row, document, left);
                }
                else if (control is XRSubreport)
                {
                    XtraReport source = ((XRSubreport)control).ReportSource;
                    if (source != null)
                    {
                        source.PrintInto_(document, left);
                    }
                }
                else if (control is XRChart)
                {
                    PrintChart_((XRChart)control, document, left);
                }
                else if (control is XRLine)
                {
                    document.Add(new PrintedRow { IsLine = true, X = left, Width = control.ToHundredths_(control.Width) });
                }
                else
                {
                    PrintedItem item = Item_(control, row, left);
                    if (item == null)
                    {
                        continue;
                    }
                    if (labels == null || control.Location.Y != labelsY)
                    {
                        labels = new PrintedRow();
                        labelsY = control.Location.Y;
                        document.Add(labels);
                    }
                    labels.Items.Add(item);
                }
            }
        }

        private void PrintTable_(XRTable table, int row, List<PrintedRow> document, int left)
        {
            foreach (XRTableRow tableRow in table.Rows)
            {
                if (!tableRow.Visible || !tableRow.RaiseBeforePrint_())
                {
                    continue;
                }
                PrintedRow printed = new PrintedRow();
                int x = left;
                foreach (XRTableCell cell in tableRow.Cells)
                {
                    PrintedItem item = cell.Visible ? Item_(cell, row, x) : null;
                    if (item != null)
                    {
                        item.Height = tableRow.ToHundredths_(tableRow.Height);
                        printed.Items.Add(item);
                    }
                    x += cell.ToHundredths_(cell.Width);
                }
                document.Add(printed);
            }
        }

        /// <summary>Binds, raises BeforePrint and snapshots one control; null when cancelled.</summary>
        private PrintedItem Item_(XRControl control, int row, int x)
        {
            foreach (XRBinding binding in control.DataBindings)
            {
                if (binding.PropertyName == "Text")
                {
                    XRSummary summary = control is XRLabel ? ((XRLabel)control).Summary : null;
                    object value = summary != null && summary.Running != SummaryRunning.None
                        ? Sum_(binding.DataMember, summary.Running)
                        : ValueOf_(binding.DataMember);
                    control.Text = value == null || value is DBNull ? string.Empty
                        : string.IsNullOrEmpty(binding.FormatString) ? Convert.ToString(value, CultureInfo.CurrentCulture)
                        : string.Format(binding.FormatString, value);
                }
            }
            if (!control.RaiseBeforePrint_())
            {
                return null;
            }
            PrintedItem item = PrintedItem.Of(control, row, control.Text, x, control.ToHundredths_(control.Width));
            item.Brick.Value = control.Tag;
            item.Height = control.ToHundredths_(control.Height);
            XRPictureBox picture = control as XRPictureBox;
            item.Image = picture != null ? picture.Image : null;
            return item;
        }

        /// <summary>Prints a chart as a table: a header of series names, then one row per argument.</summary>
        private void PrintChart_(XRChart chart, List<PrintedRow> document, int left)
        {
            List<string> arguments = new List<string>();
            List<Dictionary<string, string>> values = new List<Dictionary<string, string>>();
            foreach (Series series in chart.Series)
            {
                Dictionary<string, string> seriesValues = new Dictionary<string, string>();
                values.Add(seriesValues);
                string argument = series.ArgumentDataMember ?? string.Empty;
                string value = series.ValueDataMembersSerializable ?? string.Empty;
                int dot = argument.LastIndexOf('.');
                List<DataRowView> rows = dot < 0 ? null : Rows_(chart.DataSource, argument.Substring(0, dot));
                foreach (DataRowView dataRow in rows ?? new List<DataRowView>())
                {
                    string name = Convert.ToString(dataRow[argument.Substring(dot + 1)]);
                    if (!arguments.Contains(name))
                    {
                        arguments.Add(name);
                    }
                    seriesValues[name] = series.PointOptions.ValueNumericOptions.FormatValue(dataRow[value.Substring(value.LastIndexOf('.') + 1)]);
                }
            }
            if (values.Count == 0)
            {
                return;
            }
            int width = chart.ToHundredths_(chart.Width) / (values.Count + 1);
            List<string> header = new List<string> { string.Empty };
            header.AddRange(chart.Series.Select(s => s.Name));
            List<List<string>> lines = new List<List<string>> { header };
            lines.AddRange(arguments.Select(a => new[] { a }.Concat(values.Select(v => v.ContainsKey(a) ? v[a] : string.Empty)).ToList()));
            foreach (List<string> line in lines)
            {
                PrintedRow printed = new PrintedRow();
                for (int i = 0; i < line.Count; i++)
                {
                    printed.Items.Add(PrintedItem.Of(chart, -1, line[i], left + i * width, width));
                }
                document.Add(printed);
            }
        }

        /// <summary>The value of "Table.Column" in the row being printed for that table.</summary>
        private object ValueOf_(string member)
        {
            int dot = (member ?? string.Empty).LastIndexOf('.');
            string path = dot < 0 ? null : member.Substring(0, dot);
            string column = member.Substring(dot + 1);
            for (int i = contexts_.Count - 1; i >= 0; i--)
            {
                DataRowView row = contexts_[i].Row;
                if (row != null && (path == null || string.Equals(contexts_[i].Path, path, StringComparison.OrdinalIgnoreCase)))
                {
                    return row.Row.Table.Columns.Contains(column) ? row[column] : null;
                }
            }
            List<DataRowView> rows = path == null ? null : Rows_(null, path);
            return rows != null && rows.Count > 0 && rows[0].Row.Table.Columns.Contains(column) ? rows[0][column] : null;
        }

        /// <summary>The sum of "Table.Column" over the rows of the report or of the current group.</summary>
        private object Sum_(string member, SummaryRunning running)
        {
            int dot = member.LastIndexOf('.');
            string path = dot < 0 ? string.Empty : member.Substring(0, dot);
            string column = member.Substring(dot + 1);
            Context_ context = contexts_.LastOrDefault(c => dot < 0 || string.Equals(c.Path, path, StringComparison.OrdinalIgnoreCase));
            IEnumerable<DataRowView> rows = context == null ? Rows_(null, path) : running == SummaryRunning.Group ? context.Group : context.Rows;
            decimal sum = 0;
            foreach (DataRowView row in rows ?? new List<DataRowView>())
            {
                object value = row[column];
                if (!(value is DBNull))
                {
                    sum += Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                }
            }
            return sum;
        }

        /// <summary>
        /// The rows of "Table" or "Table.Relation..." (child rows of the row being printed for the
        /// parent path, else of every row). The report's DataSet is used when it holds the table,
        /// else the element's own; null when there is no data.
        /// </summary>
        private List<DataRowView> Rows_(object ownSource, string member)
        {
            string[] parts = string.IsNullOrEmpty(member) ? new string[0] : member.Split('.');
            DataSet set = DataSource as DataSet;
            if (set == null || (parts.Length > 0 && !set.Tables.Contains(parts[0])))
            {
                set = ownSource as DataSet ?? set;
            }
            if (set == null)
            {
                return null;
            }
            if (parts.Length == 0)
            {
                return set.Tables.Count > 0 ? set.Tables[0].DefaultView.Cast<DataRowView>().ToList() : new List<DataRowView>();
            }
            if (!set.Tables.Contains(parts[0]))
            {
                return new List<DataRowView>();
            }
            if (parts.Length > 1)
            {
                string parentPath = member.Substring(0, member.LastIndexOf('.'));
                Context_ parent = contexts_.LastOrDefault(c => c.Row != null && string.Equals(c.Path, parentPath, StringComparison.OrdinalIgnoreCase));
                if (parent != null)
                {
                    return parent.Row.CreateChildView(parts[parts.Length - 1]).Cast<DataRowView>().ToList();
                }
            }
            IEnumerable<DataRowView> rows = set.Tables[parts[0]].DefaultView.Cast<DataRowView>();
            for (int i = 1; i < parts.Length; i++)
            {
                string relation = parts[i];
                rows = rows.SelectMany(r => r.CreateChildView(relation).Cast<DataRowView>());
            }
            return rows.ToList();
        }

        #endregion

        #region layout

        /// <summary>The page size in hundredths of an inch.</summary>
        private Size PageSize_()
        {
            switch (PaperKind)
            {
                case PaperKind.A4:
                    return new Size(827, 1169);
                case PaperKind.Custom:
                    return new Size(ToHundredths_(PageWidth), ToHundredths_(PageHeight));
                default:
                    return new Size(850, 1100);
            }
        }

        private int Margin_(int value)
        {
            return ToHundredths_(value);
        }

        /// <summary>Wraps each item's text to its width; row heights follow the longest item.</summary>
        private List<LaidOutRow> Layout_()
        {
            List<LaidOutRow> rows = new List<LaidOutRow>();
            foreach (PrintedRow row in document_)
            {
                LaidOutRow laidOut = new LaidOutRow { Row = row, Height = row.IsLine ? 10 : 0 };
                foreach (PrintedItem item in row.Items)
                {
                    List<string> lines = ReportWriters.Wrap(item.Image != null || item.ForeColor.A == 0 ? string.Empty : item.Brick.Text, item.Width, item.Font.SizeInPoints);
                    laidOut.Lines.Add(lines);
                    laidOut.Height = Math.Max(laidOut.Height, Math.Max(item.Height, (int)(lines.Count * item.Font.SizeInPoints * 1.75F) + 4));
                }
                rows.Add(laidOut);
            }
            return rows;
        }

        /// <summary>The report as an HTML page of one table per printed row.</summary>
        private string Html_(bool raiseEvents)
        {
            return ReportWriters.Html(document_, Name, PageSize_().Width, ExportOptions.Html.PageBorderWidth, raiseEvents);
        }

        #endregion

        /// <summary>A data level being printed: its member path, rows, current group and row.</summary>
        private sealed class Context_
        {
            public string Path;
            public List<DataRowView> Rows;
            public List<DataRowView> Group;
            public DataRowView Row;
        }
    }
}
