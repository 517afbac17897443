/*
 * Lays out the security-incidents-causers report: it passes the same DataSet to itself and to its
 * embedded subreport, fills titles, chart legends and footer labels from a captions dictionary,
 * and forwards localization to the subreport. For HTML output, label callbacks and the subreport's
 * forwarded callbacks both go through one host-supplied HtmlLayoutItemCreated delegate, which
 * supplies the link, hidden-field id and hidden data. A label is turned into a hyperlink plus
 * hidden input only when a subscriber exists and returns non-empty data. xrLabel1 is shown only
 * while GenerateHtml runs.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace Caltavex.Backend.Server.Reporting.SecurityIncidentsCausersReport
{
	/// <summary>
	/// Summary description for SecurityIncidentsCausersReportLayout.
	/// </summary>
	public partial class SecurityIncidentsCausersReportLayout : BaseReportLayout
	{
		/// <summary>
		/// The subreport subscription must follow InitializeComponent, because xrSubreport1 and its
		/// ReportSource are created there.
		/// </summary>
		public SecurityIncidentsCausersReportLayout()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            BaseSubReportLayout subReportLayout = ((BaseSubReportLayout)(this.xrSubreport1.ReportSource));
            subReportLayout.HtmlLayoutItemCreated += 
                new LayoutHtmlEventHandler(subReport_HtmlLayoutItemCreated);
		}

        /// <summary>
        /// The subreport receives the DataSet before the base call, and the header logo is set only
        /// when logoImagesHt_ holds a HEADER entry.
        /// </summary>
        public override void SetReportDatasource(DataSet ds)
        {
            //set reportsource i sub report and the given ds as datasource
            xrSubreport1.ReportSource.DataSource = ds;
            base.SetReportDatasource(ds);
            if (logoImagesHt_.Contains(LogoReportParts.HEADER))
            {
                // The stored entry is cast to MemoryStream, so any other stored type throws
                // InvalidCastException here.
                xrPictureBox1.Image = System.Drawing.Image.FromStream((MemoryStream)logoImagesHt_[LogoReportParts.HEADER]);
            }
        }

        /// <summary>
        /// This method handles the HtmlItemCreated of all the controls containing URLs
        /// </summary>
        /// <param name="e">HtmlEvenArgs containing the HTML content, the control ID,
        /// and main and hidden control URLs</param>
        ///<param name="identifierCode">An IdentificatorsCodes enum value representing the title of the report</param>
        /// <param name="content"></param>
        protected override void HtmlItemCreateHandler(DevExpress.XtraReports.UI.HtmlEventArgs e, IdentifiersCodes identifierCode, string content)
        {
            // With no subscriber, the brick and cell are left untouched and the label renders as
            // plain text.
            if (htmlLayoutItemCreated_ != null)
            {
                // The label text is saved first and then blanked, so it is not emitted next to the
                // anchor; it is restored only if link data comes back.
                string controlHtml = e.Brick.Text;
                //control must be erased before writing url and anchor in because we don't want
                // to label text come out with it
                e.Brick.Text = string.Empty;
                e.ContentCell.Controls.Clear();

                string hiddenControlId = string.Empty;
                string mainControlLink = string.Empty;
                // Both ref values start empty; the delegate fills the hidden input id and link URL
                // and returns the hidden value.
                string hiddenControlData =
                    htmlLayoutItemCreated_(content, (long)identifierCode, ref hiddenControlId, ref mainControlLink);
                // On null or empty data the method returns with the cell cleared and the text
                // blank, so the label renders empty.
                if (hiddenControlData == null || hiddenControlData == string.Empty)
                {
                    return;
                }
                e.ContentCell.Controls.Clear();
                HyperLink hyperlink = new HyperLink();

                e.Brick.Text = controlHtml;
                hyperlink.Text = e.Brick.Text;
                hyperlink.NavigateUrl = mainControlLink;

                HtmlInputHidden hidden = new HtmlInputHidden();
                hidden.Value = hiddenControlData;
                hidden.ID = hiddenControlId;

                // The hyperlink is added before the hidden input, so they appear in that order in
                // the cell.
                e.ContentCell.Controls.Add(hyperlink);
                e.ContentCell.Controls.Add(hidden);
            }
        }

        /// <summary>
        /// This backing delegate is read both by HtmlItemCreateHandler and by the subreport
        /// callback below.
        /// </summary>
        private LayoutHtmlEventHandler htmlLayoutItemCreated_;
        public override event LayoutHtmlEventHandler HtmlLayoutItemCreated
        {
            // Synchronized makes add and remove lock on this instance.
            [MethodImpl(MethodImplOptions.Synchronized)]
	        add
	        {
                htmlLayoutItemCreated_ += value;
	        }
            [MethodImpl(MethodImplOptions.Synchronized)]
	        remove
	        {
		        htmlLayoutItemCreated_ -= value;
	        }
        }
        /// <summary>
        /// This method handles HARD CODED LOCALIZATION.
        /// It simply sets report fields according to the captions dictionary
        /// For further explanation see Localization Flows Document
        /// </summary>
        /// <param name="captions">the localized captions of report. {CaptionKey : Caption}</param>
        public override void SetLocalizedCaptions(IDictionary captions)
        {
            // Every key must be present, since a missing key yields null and ToString then throws
            // NullReferenceException.
            xrTitle.Text = captions[ReportCaptionKeys.TITLE].ToString();
            xrSubtitle.Text = captions[ReportCaptionKeys.SUBTITLE].ToString();
            xrTimeSubtitle.Text = captions[ReportCaptionKeys.TIME_SUBTITLE].ToString();
            xrDescription.Text = captions[ReportCaptionKeys.DESCRIPTION].ToString();
            
            //chart
            xrChart1.Series[0].Name = captions[ReportCaptionKeys.LEGEND1].ToString();
            // Indexes 0 to 4 follow the designer's series order, which binds to Type1Count through
            // Type5Count.
            xrChart1.Series[1].Name = captions[ReportCaptionKeys.LEGEND2].ToString();
            xrChart1.Series[2].Name = captions[ReportCaptionKeys.LEGEND3].ToString();
            xrChart1.Series[3].Name = captions[ReportCaptionKeys.LEGEND4].ToString();
            xrChart1.Series[4].Name = captions[ReportCaptionKeys.LEGEND5].ToString();
            
            //bottom text
            xrLabel1.Text = captions[ReportCaptionKeys.LABEL9].ToString();
            xrLabel4.Text = captions[ReportCaptionKeys.LABEL13].ToString();
            
            // The base captions are applied after this report's own labels, and the subreport's
            // captions after both.
            base.SetLocalizedCaptions(captions);

            //sets the captions of the subreport
            this.securityIncidentsCausersSubReportLayout1.SetLocalizedCaptions(captions);
        }

        public override void Dispose()
        {
            // The subreport layout is disposed explicitly before the base disposal.
            SecurityIncidentsCausersSubReportLayout securityIncidentsCausersSubReportLayout_1 = (SecurityIncidentsCausersSubReportLayout)this.xrSubreport1.ReportSource;
            securityIncidentsCausersSubReportLayout_1.Dispose();
            base.Dispose();
        }

        public override void GenerateHtml(string dirPath)
        {
            // xrLabel1 is hidden in the designer, so making it visible here includes its link only
            // in HTML output; it is hidden again afterwards.
            xrLabel1.Visible = true;
            base.GenerateHtml(dirPath);
            xrLabel1.Visible = false;
        }

        #region Subreport Callback
        /// <summary>
        /// The subreport's request goes straight to the host delegate; with no subscriber, both ref
        /// values are cleared and an empty string is returned.
        /// </summary>
        private string subReport_HtmlLayoutItemCreated(string content, long identifier, ref string hiddenControlId, ref string mainControlLink)
        {
            if (htmlLayoutItemCreated_ != null)
            {
               return
                    htmlLayoutItemCreated_(content, identifier, ref hiddenControlId, ref mainControlLink);
            }
            else
            {
                hiddenControlId = string.Empty;
                mainControlLink = string.Empty;
                return string.Empty;
            }
        }
        
        
        #region controls "html items created" event handlers
        
        /// <summary>
        /// This handler is wired to xrLabel1 in the designer and passes HLINK2 with the content key
        /// "ouslink".
        /// </summary>
        private void xrLabel1_HtmlItemCreated(object sender, DevExpress.XtraReports.UI.HtmlEventArgs e)
        {
            HtmlItemCreateHandler(e, IdentifiersCodes.HLINK2, "ouslink");
        }
        
        private void xrLabel2_HtmlItemCreated(object sender, DevExpress.XtraReports.UI.HtmlEventArgs e)
        {
            HtmlItemCreateHandler(e, IdentifiersCodes.HLINK3, "userslink");
        }
        #endregion //control "html items created" event handlers
        #endregion //Subreport Callback
    }
}
