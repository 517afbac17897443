using System.Collections;
using System.Data;
using DevExpress.XtraReports.UI;

namespace Caltavex.Backend.Server.Reporting.SecurityIncidentsCausersReport
{
    /// <summary>
    /// The users table of the users' incidents report: its title, a header row, one row per user
    /// with a link to the user's logs (shown in HTML only) and the total number of incidents.
    /// </summary>
    public class SecurityIncidentsUsersWatchSubReportLayout : BaseSubReportLayout
    {
        private static readonly int[] widths_ = { 225, 100, 100, 100 };
        private readonly XRLabel title_ = new XRLabel();
        private readonly XRTableCell[] headerCells_;
        private readonly XRTableCell logsCell_;
        private readonly XRTableCell totalCaptionCell_;

        /// <summary>Binds UsersIncidents: Name, TotalCount, ComputersCount and ViewLogs.</summary>
        public SecurityIncidentsUsersWatchSubReportLayout()
        {
            DataMember = "UsersIncidents";
            DataSource = new SecurityIncidentsCausersReportDS();
            ReportHeaderBand header = new ReportHeaderBand();
            title_.Size = new System.Drawing.Size(525, 25);
            header.Controls.Add(title_);
            headerCells_ = ReportTableUtils.AddRow(header, 25, widths_);
            DetailBand detail = new DetailBand();
            XRTableCell[] cells = ReportTableUtils.AddRow(detail, 0, widths_,
                "UsersIncidents.Name", "UsersIncidents.TotalCount", "UsersIncidents.ComputersCount", "UsersIncidents.ViewLogs");
            logsCell_ = cells[3];
            logsCell_.BeforePrint += (sender, e) => ((XRLabel)sender).Tag = GetCurrentRow();
            logsCell_.HtmlItemCreated += LogsHtmlItemCreated_;
            ReportFooterBand footer = new ReportFooterBand();
            XRTableCell[] totals = ReportTableUtils.AddRow(footer, 0, new[] { widths_[0], widths_[1] }, null, "UsersIncidents.TotalCount");
            totalCaptionCell_ = totals[0];
            ReportTableUtils.SumOverReport(totals[1]);
            Bands.AddRange(new Band[] { header, detail, footer });
            AfterGenerateHtml();
        }

        /// <summary>
        /// Sets the table's title (LABEL8), the column captions (LABEL15 to LABEL17, the logs
        /// column LABEL5) and the total's caption (LABEL12).
        /// </summary>
        public override void SetLocalizedCaptions(IDictionary captions)
        {
            title_.Text = captions[ReportCaptionKeys.LABEL8].ToString();
            headerCells_[0].Text = captions[ReportCaptionKeys.LABEL15].ToString();
            headerCells_[1].Text = captions[ReportCaptionKeys.LABEL16].ToString();
            headerCells_[2].Text = captions[ReportCaptionKeys.LABEL17].ToString();
            headerCells_[3].Text = captions[ReportCaptionKeys.LABEL5].ToString();
            totalCaptionCell_.Text = captions[ReportCaptionKeys.LABEL12].ToString();
        }

        /// <summary>Shows the logs column, which only the HTML has.</summary>
        public override void BeforeGenerateHtml()
        {
            headerCells_[3].Visible = logsCell_.Visible = true;
        }

        /// <summary>Hides the logs column again.</summary>
        public override void AfterGenerateHtml()
        {
            headerCells_[3].Visible = logsCell_.Visible = false;
        }

        /// <summary>A user's logs cell links to the user's logs; the host gets the row's number.</summary>
        private void LogsHtmlItemCreated_(object sender, HtmlEventArgs e)
        {
            DataRowView row = e.Brick.Value as DataRowView;
            if (row != null)
            {
                HtmlItemCreateHandler(e, IdentifiersCodes.HLINK1, row.Row["RowNum"].ToString());
            }
        }
    }
}
