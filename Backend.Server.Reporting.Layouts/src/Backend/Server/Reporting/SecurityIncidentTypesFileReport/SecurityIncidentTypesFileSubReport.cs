using System.Collections;
using DevExpress.XtraReports.UI;

namespace Caltavex.Backend.Server.Reporting.SecurityIncidentTypesFileReport
{
    /// <summary>
    /// The footer of the incident types (files) report: the total number of incidents over all
    /// incident types.
    /// </summary>
    public class SecurityIncidentTypesFileSubReport : BaseSubReportLayout
    {
        private readonly XRTableCell totalCaptionCell_;

        /// <summary>One footer row: the total's caption (LABEL7) and the sum of AllSecurityData.Total.</summary>
        public SecurityIncidentTypesFileSubReport()
        {
            DataMember = "AllSecurityData";
            DataSource = new SecurityIncidentTypesFileReportDS();
            ReportFooterBand footer = new ReportFooterBand();
            XRTableCell[] cells = ReportTableUtils.AddRow(footer, 0, new[] { 133, 92 }, null, "AllSecurityData.Total");
            totalCaptionCell_ = cells[0];
            ReportTableUtils.SumOverReport(cells[1]);
            Bands.AddRange(new Band[] { new DetailBand(), footer });
        }

        /// <summary>Sets the total's caption.</summary>
        public override void SetLocalizedCaptions(IDictionary captions)
        {
            totalCaptionCell_.Text = captions[ReportCaptionKeys.LABEL7].ToString();
        }
    }
}
