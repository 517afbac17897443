// Stand-in for DevExpress.XtraReports (namespace DevExpress.XtraReports.UI): labels, tables,
// lines, pictures, subreports and charts of a report.
using System.Collections;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.XtraCharts;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    /// <summary>Makes a label print the sum of its bound column instead of the row's value.</summary>
    public class XRSummary
    {
        /// <summary>Which rows are added up; None prints the plain value.</summary>
        public SummaryRunning Running { get; set; }
    }

    /// <summary>A text control.</summary>
    public class XRLabel : XRControl
    {
        /// <summary>The summary printed instead of the bound value, if any.</summary>
        public XRSummary Summary { get; set; }
    }

    /// <summary>A cell of a table row.</summary>
    public class XRTableCell : XRLabel
    {
    }

    /// <summary>The cells of a table row.</summary>
    public class XRTableCellCollection : Collection<XRTableCell>
    {
        private readonly XRTableRow owner_;

        internal XRTableCellCollection(XRTableRow owner)
        {
            owner_ = owner;
        }

        /// <summary>Adds the cells.</summary>
        public void AddRange(XRTableCell[] cells)
        {
            foreach (XRTableCell cell in cells)
            {
                Add(cell);
            }
        }

        /// <inheritdoc />
        protected override void InsertItem(int index, XRTableCell item)
        {
            item.Parent = owner_;
            base.InsertItem(index, item);
        }
    }

    /// <summary>A row of a table.</summary>
    public class XRTableRow : XRControl
    {
        /// <summary>Creates a row.</summary>
        public XRTableRow()
        {
            Cells = new XRTableCellCollection(this);
        }

        /// <summary>The cells, left to right.</summary>
        public XRTableCellCollection Cells { get; }
    }

    /// <summary>The rows of a table.</summary>
    public class XRTableRowCollection : Collection<XRTableRow>
    {
        private readonly XRTable owner_;

        internal XRTableRowCollection(XRTable owner)
        {
            owner_ = owner;
        }

        /// <summary>Adds the rows.</summary>
        public void AddRange(XRTableRow[] rows)
        {
            foreach (XRTableRow row in rows)
            {
                Add(row);
            }
        }

        /// <inheritdoc />
        protected override void InsertItem(int index, XRTableRow item)
        {
            item.Parent = owner_;
            base.InsertItem(index, item);
        }
    }

    /// <summary>A table; enumerating it gives its rows.</summary>
    public class XRTable : XRControl, IEnumerable
    {
        /// <summary>Creates a table.</summary>
        public XRTable()
        {
            Rows = new XRTableRowCollection(this);
        }

        /// <summary>The rows, top to bottom.</summary>
        public XRTableRowCollection Rows { get; }

        /// <summary>Enumerates the rows.</summary>
        public IEnumerator GetEnumerator()
        {
            return Rows.GetEnumerator();
        }
    }

    /// <summary>A horizontal line.</summary>
    public class XRLine : XRControl
    {
        /// <summary>Dash style.</summary>
        public DashStyle LineStyle { get; set; }

        /// <summary>Line width in pixels.</summary>
        public int LineWidth { get; set; } = 1;
    }

    /// <summary>A picture.</summary>
    public class XRPictureBox : XRControl
    {
        /// <summary>The picture.</summary>
        public Image Image { get; set; }

        /// <summary>How the picture fits the box.</summary>
        public ImageSizeMode Sizing { get; set; }
    }

    /// <summary>Base of controls that print another report.</summary>
    public class SubreportBase : XRControl
    {
        /// <summary>The report printed in place of this control, over its own data source.</summary>
        public XtraReport ReportSource { get; set; }
    }

    /// <summary>Prints another report inside a band.</summary>
    public class XRSubreport : SubreportBase
    {
    }

    /// <summary>The series of a chart.</summary>
    public class SeriesCollection : Collection<Series>
    {
    }

    /// <summary>
    /// A chart of series bound to a table; printed as a table of the arguments (rows) and the
    /// values of each series (columns).
    /// </summary>
    public class XRChart : XRControl
    {
        /// <summary>The chart's own data source; the report's is used when it holds the tables.</summary>
        public object DataSource { get; set; }

        /// <summary>The diagram.</summary>
        public Diagram Diagram { get; set; }

        /// <summary>The legend.</summary>
        public Legend Legend { get; } = new Legend();

        /// <summary>Name of the palette used.</summary>
        public string PaletteName { get; set; }

        /// <summary>Name of the appearance used.</summary>
        public string AppearanceName { get; set; }

        /// <summary>The palettes available by name.</summary>
        public PaletteRepository PaletteRepository { get; } = new PaletteRepository();

        /// <summary>The series.</summary>
        public SeriesCollection Series { get; } = new SeriesCollection();

        /// <summary>Replaces the series (designer code).</summary>
        public Series[] SeriesSerializable
        {
            get
            {
                Series[] all = new Series[Series.Count];
                Series.CopyTo(all, 0);
                return all;
            }
            set
            {
                Series.Clear();
                foreach (Series series in value)
                {
                    Series.Add(series);
                }
            }
        }

        /// <summary>Defaults of series created from data.</summary>
        public Series SeriesTemplate { get; } = new Series();
    }
}
