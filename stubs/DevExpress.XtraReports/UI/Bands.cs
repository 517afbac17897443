// Stand-in for DevExpress.XtraReports (namespace DevExpress.XtraReports.UI): the bands a report
// prints: headers and footers, the detail band repeated per data row, groups and detail reports.
using System.Collections.ObjectModel;

namespace DevExpress.XtraReports.UI
{
    /// <summary>A horizontal strip of a report holding controls.</summary>
    public class Band : XRControl
    {
    }

    /// <summary>Printed once per data row.</summary>
    public class DetailBand : Band
    {
    }

    /// <summary>Printed once at the start of the report.</summary>
    public class ReportHeaderBand : Band
    {
    }

    /// <summary>Printed once at the end of the report.</summary>
    public class ReportFooterBand : Band
    {
    }

    /// <summary>Printed at the top of the page.</summary>
    public class PageHeaderBand : Band
    {
    }

    /// <summary>Printed at the bottom of the page.</summary>
    public class PageFooterBand : Band
    {
    }

    /// <summary>The top page margin.</summary>
    public class TopMarginBand : Band
    {
    }

    /// <summary>A field the data rows are grouped and sorted by.</summary>
    public class GroupField
    {
        /// <summary>Creates a group field.</summary>
        public GroupField(string fieldName, XRColumnSortOrder sortOrder)
        {
            FieldName = fieldName;
            SortOrder = sortOrder;
        }

        /// <summary>The column name.</summary>
        public string FieldName { get; }

        /// <summary>The sort order.</summary>
        public XRColumnSortOrder SortOrder { get; }
    }

    /// <summary>The fields of a group header.</summary>
    public class GroupFieldCollection : Collection<GroupField>
    {
        /// <summary>Adds the fields.</summary>
        public void AddRange(GroupField[] fields)
        {
            foreach (GroupField field in fields)
            {
                Add(field);
            }
        }
    }

    /// <summary>Printed before each group of data rows.</summary>
    public class GroupHeaderBand : Band
    {
        /// <summary>The fields rows are grouped by; no fields make one group of all rows.</summary>
        public GroupFieldCollection GroupFields { get; } = new GroupFieldCollection();
    }

    /// <summary>Printed after each group of data rows.</summary>
    public class GroupFooterBand : Band
    {
    }

    /// <summary>The bands of a report or detail report; adding sets their parent.</summary>
    public class BandCollection : Collection<Band>
    {
        private readonly XRControl owner_;

        internal BandCollection(XRControl owner)
        {
            owner_ = owner;
        }

        /// <summary>Adds the bands.</summary>
        public void AddRange(Band[] bands)
        {
            foreach (Band band in bands)
            {
                Add(band);
            }
        }

        /// <inheritdoc />
        protected override void InsertItem(int index, Band item)
        {
            item.Parent = owner_;
            base.InsertItem(index, item);
        }

        internal T Find_<T>() where T : Band
        {
            foreach (Band band in this)
            {
                if (band is T)
                {
                    return (T)band;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A nested report printed after each row of its parent, over the rows of
    /// <see cref="DataMember"/> ("Table.Relation" gives the child rows of the parent's row).
    /// </summary>
    public class DetailReportBand : Band
    {
        /// <summary>Creates a detail report band.</summary>
        public DetailReportBand()
        {
            Bands = new BandCollection(this);
        }

        /// <summary>The nested bands.</summary>
        public BandCollection Bands { get; }

        /// <summary>The band's own data source; the report's is used when it holds the tables.</summary>
        public object DataSource { get; set; }

        /// <summary>"Table" or "Table.Relation".</summary>
        public string DataMember { get; set; }
    }
}
