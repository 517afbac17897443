/*
 * Builds a report whose page header holds title and description captions, a logo and an embedded
 * subreport, and which can turn labels into hyperlinks in HTML output. SetReportDatasource gives
 * the same DataSet to the subreport and to the base report. GenerateHtml wraps base HTML
 * generation in the subreport's before and after hooks. Link requests from this report's labels
 * and from the subreport both go to the handlers registered on HtmlLayoutItemCreated, which return
 * the target path and link data.
 */
using System;
using System.Data;
using System.Collections;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Caltavex.Backend.Server.Reporting.SecurityIncidentsUsersWatch
{
	public class SecurityIncidentsUsersWatchLayout : BaseReportLayout
	{
		#region Event Handlers

		/// <summary>
		/// Backing delegate for HtmlLayoutItemCreated; while it is null, link handling leaves HTML
		/// items untouched.
		/// </summary>
		private LayoutHtmlEventHandler er;

		public override event LayoutHtmlEventHandler HtmlLayoutItemCreated
		{
			add
			{
				er += value;
			}
			remove
			{
				er -= value;
			}
		}

		#endregion

		private System.ComponentModel.IContainer components;

		#region Constructor

		public SecurityIncidentsUsersWatchLayout()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// InitializeComponent must run first because it creates xrSubreport2 and sets its
			// ReportSource; subscribing here sends the subreport's link requests through er.
			BaseSubReportLayout subReport =  (BaseSubReportLayout)xrSubreport2.ReportSource;
			subReport.HtmlLayoutItemCreated +=new LayoutHtmlEventHandler(subReport_HtmlLayoutItemCreated);
		}

		#endregion

		#region Protected Methods

		public override void SetReportDatasource(DataSet ds)
		{
			((BaseSubReportLayout)this.xrSubreport2.ReportSource).DataSource = ds;
			base.SetReportDatasource(ds);
		
			//set missing logo
			if (logoImagesHt_.Contains(0))
			{
                // The logo is taken from the stream stored under key 0, so that entry must be a
                // MemoryStream.
                this.xrPictureBox1.Image = System.Drawing.Image.FromStream((System.IO.MemoryStream)logoImagesHt_[0]);
			}
		}

		/// <summary>
		/// Passes the subreport's request to the outer handlers along with their ref outputs; with
		/// no handler it returns an empty string.
		/// </summary>
		private string subReport_HtmlLayoutItemCreated(string content, long identifier, ref string hiddenControlId, ref string mainControlLink)
		{
			if (er != null)
			{
				return er(content, identifier, ref hiddenControlId, ref mainControlLink);
			}
			return string.Empty;
		}

		public override void GenerateHtml(string dirPath)
		{
			BaseSubReportLayout subReport =  (BaseSubReportLayout)xrSubreport2.ReportSource;
			
			// xrLabel2 starts hidden in the designer and is shown only while base HTML is
			// generated, so its link label appears in HTML output alone.
			subReport.BeforeGenerateHtml();

            this.xrLabel2.Visible = true;
			
			base.GenerateHtml(dirPath);

            this.xrLabel2.Visible = false;

			subReport.AfterGenerateHtml();
		}

		public override void SetLocalizedCaptions(System.Collections.IDictionary captions)
		{
			// Every caption key must be present with a non-null value, or ToString throws.
			xrTitle.Text = captions[ReportCaptionKeys.TITLE].ToString();
			this.xrSubtitle.Text = captions[ReportCaptionKeys.SUBTITLE].ToString();
			this.xrTimeSubtitle.Text = captions[ReportCaptionKeys.TIME_SUBTITLE].ToString();
			this.xrDescription.Text = captions[ReportCaptionKeys.DESCRIPTION].ToString();
			this.xrLabel2.Text = captions[ReportCaptionKeys.LABEL10].ToString();
			this.xrLabel5.Text = captions[ReportCaptionKeys.LABEL14].ToString();

			base.SetLocalizedCaptions(captions);

			// The subreport gets the same captions after the base report has applied its own.
			securityIncidentsUsersWatchSubReportLayout1.SetLocalizedCaptions(captions);
		}

		private void xrLabel1_HtmlItemCreated(object sender, DevExpress.XtraReports.UI.HtmlEventArgs e)
		{
			HtmlItemCreateHandler(e, IdentifiersCodes.HLINK2,"ouslink");
		}

		private void xrLabel2_HtmlItemCreated(object sender, DevExpress.XtraReports.UI.HtmlEventArgs e)
		{
			HtmlItemCreateHandler(e, IdentifiersCodes.HLINK3,"userslink");
		}

		/// <summary>
		/// Blanks the brick and cell, then asks er for a path. For example, xrLabel2 sends
		/// "userslink" and HLINK3. If er returns a path, the original text is restored as a
		/// hyperlink to mainControlLink, with a hidden input named hiddenControlId that holds the
		/// path.
		/// </summary>
		protected override void HtmlItemCreateHandler(DevExpress.XtraReports.UI.HtmlEventArgs e, IdentifiersCodes identifierCode, string content)
		{
			if (er != null)
			{
				string brickText = e.Brick.Text;
				e.Brick.Text = string.Empty;
				e.ContentCell.Controls.Clear();

				string hiddenControlId = string.Empty;
				string mainControlLink = string.Empty;

				string filepath = er (content,(long)identifierCode,ref hiddenControlId,ref mainControlLink);
				
				// Returning here leaves both the brick text and the cell empty, so the label
				// renders blank.
				if ( filepath == null || filepath == string.Empty)
				{
					return;
				}

				e.ContentCell.Controls.Clear();

				HyperLink h1 = new HyperLink();
				e.Brick.Text = brickText;
				h1.Text = e.Brick.Text;
				h1.NavigateUrl = mainControlLink;
						
				System.Web.UI.HtmlControls.HtmlInputHidden hiddenControl = new System.Web.UI.HtmlControls.HtmlInputHidden();
				hiddenControl.Value = filepath;
				hiddenControl.ID = hiddenControlId;
				e.ContentCell.Controls.Add(h1);
				e.ContentCell.Controls.Add(hiddenControl);
			}
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is only set when designer components need it, hence the null check.
			if( disposing && components != null)
				components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Detail = new DevExpress.XtraReports.UI.DetailBand();
			this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
			this.xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
			this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
			this.xrSubreport2 = new DevExpress.XtraReports.UI.XRSubreport();
			this.securityIncidentsUsersWatchSubReportLayout1 = new Caltavex.Backend.Server.Reporting.SecurityIncidentsCausersReport.SecurityIncidentsUsersWatchSubReportLayout();
			this.xrTitle = new DevExpress.XtraReports.UI.XRLabel();
			this.xrSubtitle = new DevExpress.XtraReports.UI.XRLabel();
			this.xrTimeSubtitle = new DevExpress.XtraReports.UI.XRLabel();
			this.xrDescription = new DevExpress.XtraReports.UI.XRLabel();
			this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
			((System.ComponentModel.ISupportInitialize)(this.emptyReport_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.securityIncidentsUsersWatchSubReportLayout1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// xrPictureBox1
			// 
			this.xrPictureBox1.Location = new System.Drawing.Point(0, 17);
			// 
			// Detail
			// 
			this.Detail.Height = 8;
			this.Detail.Name = "Detail";
			// 
			// PageHeader
			// 
			this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
																							this.xrLabel5,
																							this.xrLabel2,
																							this.xrSubreport2,
																							this.xrTitle,
																							this.xrSubtitle,
																							this.xrTimeSubtitle,
																							this.xrDescription});
			this.PageHeader.Height = 363;
			this.PageHeader.Name = "PageHeader";
			// 
			// xrLabel5
			// 
			this.xrLabel5.Font = new System.Drawing.Font("Arial Unicode MS", 9F);
			this.xrLabel5.Location = new System.Drawing.Point(0, 314);
			this.xrLabel5.Multiline = true;
			this.xrLabel5.Name = "xrLabel5";
			this.xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.xrLabel5.ParentStyleUsing.UseFont = false;
			this.xrLabel5.Size = new System.Drawing.Size(525, 25);
			this.xrLabel5.Text = "xrLabel5";
			this.xrLabel5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// xrLabel2
			// 
			this.xrLabel2.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F);
			this.xrLabel2.Location = new System.Drawing.Point(0, 339);
			this.xrLabel2.Multiline = true;
			this.xrLabel2.Name = "xrLabel2";
			this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.xrLabel2.ParentStyleUsing.UseFont = false;
			this.xrLabel2.Size = new System.Drawing.Size(334, 24);
			this.xrLabel2.Text = "xrLabel2";
			this.xrLabel2.Visible = false;
			this.xrLabel2.HtmlItemCreated += new DevExpress.XtraReports.UI.HtmlEventHandler(this.xrLabel2_HtmlItemCreated);
			// 
			// xrSubreport2
			// 
			this.xrSubreport2.Location = new System.Drawing.Point(0, 197);
			this.xrSubreport2.Name = "xrSubreport2";
			this.xrSubreport2.ReportSource = this.securityIncidentsUsersWatchSubReportLayout1;
			this.xrSubreport2.Size = new System.Drawing.Size(525, 108);
			// 
			// xrTitle
			// 
			this.xrTitle.Font = new System.Drawing.Font("Arial Unicode MS", 14.25F, System.Drawing.FontStyle.Bold);
			this.xrTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.xrTitle.Location = new System.Drawing.Point(25, 8);
			this.xrTitle.Multiline = true;
			this.xrTitle.Name = "xrTitle";
			this.xrTitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.xrTitle.ParentStyleUsing.UseFont = false;
			this.xrTitle.ParentStyleUsing.UseForeColor = false;
			this.xrTitle.Size = new System.Drawing.Size(442, 25);
			this.xrTitle.Text = "xrTitle";
			this.xrTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// xrSubtitle
			// 
			this.xrSubtitle.Font = new System.Drawing.Font("Arial Unicode MS", 12F, System.Drawing.FontStyle.Bold);
			this.xrSubtitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(239)), ((System.Byte)(114)), ((System.Byte)(3)));
			this.xrSubtitle.Location = new System.Drawing.Point(8, 50);
			this.xrSubtitle.Multiline = true;
			this.xrSubtitle.Name = "xrSubtitle";
			this.xrSubtitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.xrSubtitle.ParentStyleUsing.UseFont = false;
			this.xrSubtitle.ParentStyleUsing.UseForeColor = false;
			this.xrSubtitle.Size = new System.Drawing.Size(500, 25);
			this.xrSubtitle.Text = "xrSubtitle";
			this.xrSubtitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// xrTimeSubtitle
			// 
			this.xrTimeSubtitle.Font = new System.Drawing.Font("Arial Unicode MS", 12F, System.Drawing.FontStyle.Bold);
			this.xrTimeSubtitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(239)), ((System.Byte)(114)), ((System.Byte)(3)));
			this.xrTimeSubtitle.Location = new System.Drawing.Point(8, 75);
			this.xrTimeSubtitle.Multiline = true;
			this.xrTimeSubtitle.Name = "xrTimeSubtitle";
			this.xrTimeSubtitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.xrTimeSubtitle.ParentStyleUsing.UseFont = false;
			this.xrTimeSubtitle.ParentStyleUsing.UseForeColor = false;
			this.xrTimeSubtitle.Size = new System.Drawing.Size(500, 50);
			this.xrTimeSubtitle.Text = "xrTimeSubtitle xrTimeSubtitle xrTimeSubtitle xrTimeSubtitle xrTimeSubtitle xrTime" +
				"Subtitle xrTimeSubtitle xrTimeSubtitle";
			this.xrTimeSubtitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// xrDescription
			// 
			this.xrDescription.Font = new System.Drawing.Font("Arial Unicode MS", 12F);
			this.xrDescription.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.xrDescription.Location = new System.Drawing.Point(8, 127);
			this.xrDescription.Multiline = true;
			this.xrDescription.Name = "xrDescription";
			this.xrDescription.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.xrDescription.ParentStyleUsing.UseFont = false;
			this.xrDescription.ParentStyleUsing.UseForeColor = false;
			this.xrDescription.Size = new System.Drawing.Size(500, 65);
			this.xrDescription.Text = "xrDescription";
			this.xrDescription.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// PageFooter
			// 
			this.PageFooter.Height = 30;
			this.PageFooter.Name = "PageFooter";
			// 
			// SecurityIncidentsUsersWatchLayout
			// 
			this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
																		 this.Detail,
																		 this.PageHeader,
																		 this.PageFooter,
																		 this.TopMargin});
			this.ExportOptions.Csv.EncodingType = DevExpress.XtraPrinting.EncodingType.Unicode;
			this.ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.SingleFilePageSpecified;
			this.ExportOptions.Image.Format = System.Drawing.Imaging.ImageFormat.Jpeg;
			this.ExportOptions.Pdf.Compressed = false;
			this.ExportOptions.Xls.UseNativeFormat = false;
			this.Margins = new System.Drawing.Printing.Margins(100, 100, 81, 100);
			((System.ComponentModel.ISupportInitialize)(this.emptyReport_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.securityIncidentsUsersWatchSubReportLayout1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
		#endregion

		private DevExpress.XtraReports.UI.DetailBand Detail;
		private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
		private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
		private DevExpress.XtraReports.UI.XRLabel xrDescription;
		private DevExpress.XtraReports.UI.XRLabel xrTimeSubtitle;
		private DevExpress.XtraReports.UI.XRLabel xrSubtitle;
		private DevExpress.XtraReports.UI.XRLabel xrTitle;
		private DevExpress.XtraReports.UI.XRSubreport xrSubreport2;
		private Caltavex.Backend.Server.Reporting.SecurityIncidentsCausersReport.SecurityIncidentsUsersWatchSubReportLayout securityIncidentsUsersWatchSubReportLayout1;
		private DevExpress.XtraReports.UI.XRLabel xrLabel5;
		private DevExpress.XtraReports.UI.XRLabel xrLabel2;
	}
}
