using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.XtraReports.UI;

namespace Caltavex.Backend.Server.Reporting.EmptyReport
{
    /// <summary>
    /// The report shown instead of a layout that got no data: the report's title and the
    /// "no results" text.
    /// </summary>
    public class EmptyReportLayout : XtraReport
    {
        private readonly XRLabel title_ = new XRLabel();
        private readonly XRLabel text_ = new XRLabel();

        /// <summary>
        /// An A4 page with the title and the text one under the other in the report header.
        /// </summary>
        public EmptyReportLayout()
        {
            PaperKind = PaperKind.A4;
            title_.Name = "xrTitle";
            title_.Font = new Font("Arial Unicode MS", 14.25F, FontStyle.Bold);
            title_.Location = new Point(0, 10);
            title_.Size = new Size(650, 30);
            text_.Name = "xrEmptyReportText";
            text_.Font = new Font("Arial Unicode MS", 10F);
            text_.Location = new Point(0, 60);
            text_.Size = new Size(650, 25);
            ReportHeaderBand header = new ReportHeaderBand();
            header.Controls.AddRange(new XRControl[] { title_, text_ });
            Bands.Add(header);
        }

        /// <summary>Takes the title (TITLE) and the text (EMPTY_REPORT_TEXT) from the captions.</summary>
        public void SetLocalizedCaptions(IDictionary captions)
        {
            title_.Text = Convert.ToString(captions[ReportCaptionKeys.TITLE]);
            text_.Text = Convert.ToString(captions[ReportCaptionKeys.EMPTY_REPORT_TEXT]);
        }
    }
}
