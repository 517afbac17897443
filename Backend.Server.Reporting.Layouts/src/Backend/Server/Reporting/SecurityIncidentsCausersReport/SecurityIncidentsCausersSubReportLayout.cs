using System.Collections;
using System.Data;
using DevExpress.XtraReports.UI;

namespace Caltavex.Backend.Server.Reporting.SecurityIncidentsCausersReport
{
    /// <summary>
    /// The organizational units table of the incident causers report: a header row, one row per
    /// unit (its name a drill-down link in HTML) and the total number of incidents.
    /// </summary>
    public class SecurityIncidentsCausersSubReportLayout : BaseSubReportLayout
    {
        private static readonly int[] widths_ = { 225, 100, 100, 100 };
        private readonly XRTableCell[] headerCells_;
        private readonly XRTableCell totalCaptionCell_;

        /// <summary>Binds OUsIncidents: Name, TotalCount, UsersCount and ComputersCount.</summary>
        public SecurityIncidentsCausersSubReportLayout()
        {
            DataMember = "OUsIncidents";
            DataSource = new SecurityIncidentsCausersReportDS();
            ReportHeaderBand header = new ReportHeaderBand();
            headerCells_ = ReportTableUtils.AddRow(header, 0, widths_);
            DetailBand detail = new DetailBand();
            XRTableCell[] cells = ReportTableUtils.AddRow(detail, 0, widths_,
                "OUsIncidents.Name", "OUsIncidents.TotalCount", "OUsIncidents.UsersCount", "OUsIncidents.ComputersCount");
            cells[0].BeforePrint += (sender, e) => ((XRLabel)sender).Tag = GetCurrentRow();
            cells[0].HtmlItemCreated += NameHtmlItemCreated_;
            ReportFooterBand footer = new ReportFooterBand();
            XRTableCell[] totals = ReportTableUtils.AddRow(footer, 0, new[] { widths_[0], widths_[1] }, null, "OUsIncidents.TotalCount");
            totalCaptionCell_ = totals[0];
            ReportTableUtils.SumOverReport(totals[1]);
            Bands.AddRange(new Band[] { header, detail, footer });
        }

        /// <summary>Sets the column captions (LABEL1 to LABEL4) and the total's caption (LABEL12).</summary>
        public override void SetLocalizedCaptions(IDictionary captions)
        {
            for (int i = 0; i < headerCells_.Length; i++)
            {
                headerCells_[i].Text = captions[ReportCaptionKeys.LABEL1 + i].ToString();
            }
            totalCaptionCell_.Text = captions[ReportCaptionKeys.LABEL12].ToString();
        }

        /// <summary>A unit's name links to the unit's incidents; the host gets the unit's DN.</summary>
        private void NameHtmlItemCreated_(object sender, HtmlEventArgs e)
        {
            DataRowView row = e.Brick.Value as DataRowView;
            if (row != null)
            {
                HtmlItemCreateHandler(e, IdentifiersCodes.HLINK1, row.Row["DN"].ToString());
            }
        }
    }
}
