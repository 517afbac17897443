/*
 * Renders a DevExpress sub-report over the "OUsIncidents" table: a header row of localized
 * captions, one detail row per record with name, total count, total file size, users count and
 * computers count, and a footer whose TotalCount cell sums across the whole report. In HTML
 * output, the name cell can become a hyperlink plus a hidden input. BeforePrint stores the current
 * row on that cell, and the HTML handler reads it back from the brick's Value and asks
 * HtmlLayoutItemCreated subscribers for the link data.
 */
using System.Data;

namespace Caltavex.Backend.Server.Reporting.SecurityIncidentsCausersFileReport
{
	public class SecurityIncidentsCausersFileSubReportLayout : BaseReportLayout
	{
		readonly System.ComponentModel.IContainer components;

		public SecurityIncidentsCausersFileSubReportLayout()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each key must map to a non-null entry, or ToString throws. LABEL11 feeds the file-size
		/// header and LABEL12 feeds the footer's total label.
		/// </summary>
		public override void SetLocalizedCaptions(System.Collections.IDictionary captions)
		{
			xrTableCell1.Text = captions[ReportCaptionKeys.LABEL1].ToString();
			xrTableCell2.Text = captions[ReportCaptionKeys.LABEL2].ToString();
			xrTableCell3.Text = captions[ReportCaptionKeys.LABEL3].ToString();
			xrTableCell4.Text = captions[ReportCaptionKeys.LABEL4].ToString();
			xrTableCell9.Text = captions[ReportCaptionKeys.LABEL11].ToString();
			xrTableCell11.Text = captions[ReportCaptionKeys.LABEL12].ToString();
		}

		/// <summary>
		/// Runs for each detail row, so the Tag always holds the row being printed when its brick
		/// is built.
		/// </summary>
		void xrTableCell7_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			if (sender != null)
				(((DevExpress.XtraReports.UI.XRLabel)sender)).Tag = GetCurrentRow();
		}


		private void xrTableCell7_HtmlItemCreated(object sender, DevExpress.XtraReports.UI.HtmlEventArgs e)
		{
			if (layoutHtmlItemCreated != null)
			{
				// With no row attached, the cell keeps its default text rendering.
				if (((DevExpress.XtraPrinting.Brick)e.Brick).Value != null)
				{
					// The cast needs the value to be a DataRowView whose row has a "DN" column.
					var dn = ((DataRowView)((DevExpress.XtraPrinting.Brick)e.Brick).Value).Row["DN"].ToString();

					string hiddenFieldId = string.Empty;
					string url = string.Empty;
					// The subscriber fills hiddenFieldId and url through the ref parameters and
					// returns the id placed in the hidden input.
					string computerId = layoutHtmlItemCreated(dn, 0, ref hiddenFieldId, ref url);

					// A null or empty id means no link, and the default cell rendering stays.
					if (computerId == null || computerId == string.Empty)
						return;

					// Clearing removes the default text, and the link then shows that same brick
					// text.
					e.ContentCell.Controls.Clear();

					System.Web.UI.WebControls.HyperLink hlComputer = new System.Web.UI.WebControls.HyperLink
					{
						Text = e.Brick.Text,
						NavigateUrl = url,
					};

					System.Web.UI.HtmlControls.HtmlInputHidden hfComputer = new System.Web.UI.HtmlControls.HtmlInputHidden
					{
						Value = computerId,
						ID = hiddenFieldId,
					};

					e.ContentCell.Controls.Add(hlComputer);
					e.ContentCell.Controls.Add(hfComputer);
				}
			}
		}

		/// <summary>
		/// Frees the designer container before the base report releases its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
			var xrSummary1 = new DevExpress.XtraReports.UI.XRSummary();
			Detail = new DevExpress.XtraReports.UI.DetailBand();
			xrTable2 = new DevExpress.XtraReports.UI.XRTable();
			xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
			xrTableCell7 = new DevExpress.XtraReports.UI.XRTableCell();
			xrTableCell5 = new DevExpress.XtraReports.UI.XRTableCell();
			xrTableCell10 = new DevExpress.XtraReports.UI.XRTableCell();
			xrTableCell6 = new DevExpress.XtraReports.UI.XRTableCell();
			xrTableCell8 = new DevExpress.XtraReports.UI.XRTableCell();
			xrTable1 = new DevExpress.XtraReports.UI.XRTable();
			xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
			xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
			xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
			xrTableCell9 = new DevExpress.XtraReports.UI.XRTableCell();
			xrTableCell3 = new DevExpress.XtraReports.UI.XRTableCell();
			xrTableCell4 = new DevExpress.XtraReports.UI.XRTableCell();
			_securityIncidentsCausersFileReportDS = new SecurityIncidentsCausersFileReportDS();
			xrTable3 = new DevExpress.XtraReports.UI.XRTable();
			xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
			xrTableCell11 = new DevExpress.XtraReports.UI.XRTableCell();
			xrTableCell12 = new DevExpress.XtraReports.UI.XRTableCell();
			ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
			evenStyle = new DevExpress.XtraReports.UI.XRControlStyle();
			oddStyle = new DevExpress.XtraReports.UI.XRControlStyle();
			HeaderStyle = new DevExpress.XtraReports.UI.XRControlStyle();
			TotalStyle = new DevExpress.XtraReports.UI.XRControlStyle();
			ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
			((System.ComponentModel.ISupportInitialize)(emptyReport_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(xrTable2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(xrTable1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_securityIncidentsCausersFileReportDS)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(xrTable3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			//
			// Detail
			//
			Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
			xrTable2});
			Detail.Height = 38;
			Detail.Name = "Detail";
			//
			// xrTable2
			//
			xrTable2.EvenStyleName = "evenStyle";
			xrTable2.Location = new System.Drawing.Point(0, 0);
			xrTable2.Name = "xrTable2";
			xrTable2.OddStyleName = "oddStyle";
			xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
			xrTableRow2});
			xrTable2.Size = new System.Drawing.Size(525, 38);
			xrTable2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// xrTableRow2
			//
			xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			xrTableCell7,
			xrTableCell5,
			xrTableCell10,
			xrTableCell6,
			xrTableCell8});
			xrTableRow2.Name = "xrTableRow2";
			xrTableRow2.Size = new System.Drawing.Size(525, 38);
			//
			// xrTableCell7
			//
			xrTableCell7.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
			new DevExpress.XtraReports.UI.XRBinding("Text", null, "OUsIncidents.Name", "")});
			xrTableCell7.Location = new System.Drawing.Point(0, 0);
			xrTableCell7.Multiline = true;
			xrTableCell7.Name = "xrTableCell7";
			xrTableCell7.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			xrTableCell7.Size = new System.Drawing.Size(158, 38);
			xrTableCell7.Text = "xrTableCell7";
			xrTableCell7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			xrTableCell7.HtmlItemCreated += new DevExpress.XtraReports.UI.HtmlEventHandler(xrTableCell7_HtmlItemCreated);
			xrTableCell7.BeforePrint += new System.Drawing.Printing.PrintEventHandler(xrTableCell7_BeforePrint);
			//
			// xrTableCell5
			//
			xrTableCell5.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
			new DevExpress.XtraReports.UI.XRBinding("Text", null, "OUsIncidents.TotalCount", "")});
			xrTableCell5.Location = new System.Drawing.Point(158, 0);
			xrTableCell5.Multiline = true;
			xrTableCell5.Name = "xrTableCell5";
			xrTableCell5.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			xrTableCell5.Size = new System.Drawing.Size(87, 38);
			xrTableCell5.Text = "xrTableCell5";
			xrTableCell5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// xrTableCell10
			//
			xrTableCell10.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
			new DevExpress.XtraReports.UI.XRBinding("Text", null, "OUsIncidents.TotalFileSize", "")});
			xrTableCell10.Location = new System.Drawing.Point(245, 0);
			xrTableCell10.Multiline = true;
			xrTableCell10.Name = "xrTableCell10";
			xrTableCell10.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			xrTableCell10.Size = new System.Drawing.Size(97, 38);
			xrTableCell10.Text = "xrTableCell10";
			xrTableCell10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// xrTableCell6
			//
			xrTableCell6.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
			new DevExpress.XtraReports.UI.XRBinding("Text", null, "OUsIncidents.UsersCount", "")});
			xrTableCell6.Location = new System.Drawing.Point(342, 0);
			xrTableCell6.Multiline = true;
			xrTableCell6.Name = "xrTableCell6";
			xrTableCell6.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			xrTableCell6.Size = new System.Drawing.Size(83, 38);
			xrTableCell6.Text = "xrTableCell6";
			xrTableCell6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// xrTableCell8
			//
			xrTableCell8.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
			new DevExpress.XtraReports.UI.XRBinding("Text", null, "OUsIncidents.ComputersCount", "")});
			xrTableCell8.Location = new System.Drawing.Point(425, 0);
			xrTableCell8.Multiline = true;
			xrTableCell8.Name = "xrTableCell8";
			xrTableCell8.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			xrTableCell8.Size = new System.Drawing.Size(100, 38);
			xrTableCell8.Text = "xrTableCell8";
			xrTableCell8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// xrTable1
			//
			xrTable1.BackColor = System.Drawing.Color.FromArgb(136, 134, 134);
			xrTable1.CanGrow = false;
			xrTable1.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Bold);
			xrTable1.Location = new System.Drawing.Point(0, 0);
			xrTable1.Name = "xrTable1";
			xrTable1.ParentStyleUsing.UseBackColor = false;
			xrTable1.ParentStyleUsing.UseFont = false;
			xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
			xrTableRow1});
			xrTable1.Size = new System.Drawing.Size(525, 38);
			xrTable1.StyleName = "HeaderStyle";
			xrTable1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// xrTableRow1
			//
			xrTableRow1.CanGrow = false;
			xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			xrTableCell1,
			xrTableCell2,
			xrTableCell9,
			xrTableCell3,
			xrTableCell4});
			xrTableRow1.Name = "xrTableRow1";
			xrTableRow1.Size = new System.Drawing.Size(525, 38);
			//
			// xrTableCell1
			//
			xrTableCell1.Location = new System.Drawing.Point(0, 0);
			xrTableCell1.Multiline = true;
			xrTableCell1.Name = "xrTableCell1";
			xrTableCell1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			xrTableCell1.Size = new System.Drawing.Size(158, 38);
			xrTableCell1.Text = "OUTEXTHERE";
			xrTableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// xrTableCell2
			//
			xrTableCell2.Location = new System.Drawing.Point(158, 0);
			xrTableCell2.Multiline = true;
			xrTableCell2.Name = "xrTableCell2";
			xrTableCell2.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			xrTableCell2.Size = new System.Drawing.Size(87, 38);
			xrTableCell2.Text = "#Incidents";
			xrTableCell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// xrTableCell9
			//
			xrTableCell9.Location = new System.Drawing.Point(245, 0);
			xrTableCell9.Multiline = true;
			xrTableCell9.Name = "xrTableCell9";
			xrTableCell9.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			xrTableCell9.Size = new System.Drawing.Size(97, 38);
			xrTableCell9.Text = "tt";
			xrTableCell9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// xrTableCell3
			//
			xrTableCell3.Location = new System.Drawing.Point(342, 0);
			xrTableCell3.Multiline = true;
			xrTableCell3.Name = "xrTableCell3";
			xrTableCell3.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			xrTableCell3.Size = new System.Drawing.Size(83, 38);
			xrTableCell3.Text = "#Users";
			xrTableCell3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// xrTableCell4
			//
			xrTableCell4.Location = new System.Drawing.Point(425, 0);
			xrTableCell4.Multiline = true;
			xrTableCell4.Name = "xrTableCell4";
			xrTableCell4.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			xrTableCell4.Size = new System.Drawing.Size(100, 38);
			xrTableCell4.Text = "#computers";
			xrTableCell4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// _securityIncidentsCausersFileReportDS
			//
			_securityIncidentsCausersFileReportDS.DataSetName = "SecurityIncidentsCausersFileReportDS";
			_securityIncidentsCausersFileReportDS.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			//
			// xrTable3
			//
			xrTable3.Location = new System.Drawing.Point(0, 2);
			xrTable3.Name = "xrTable3";
			xrTable3.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
			xrTableRow3});
			xrTable3.Size = new System.Drawing.Size(245, 25);
			xrTable3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// xrTableRow3
			//
			xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			xrTableCell11,
			xrTableCell12});
			xrTableRow3.Name = "xrTableRow3";
			xrTableRow3.Size = new System.Drawing.Size(245, 25);
			//
			// xrTableCell11
			//
			xrTableCell11.Location = new System.Drawing.Point(0, 0);
			xrTableCell11.Multiline = true;
			xrTableCell11.Name = "xrTableCell11";
			xrTableCell11.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			xrTableCell11.Size = new System.Drawing.Size(158, 25);
			xrTableCell11.StyleName = "TotalStyle";
			xrTableCell11.Text = "_total";
			xrTableCell11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// xrTableCell12
			//
			xrTableCell12.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
			new DevExpress.XtraReports.UI.XRBinding("Text", null, "OUsIncidents.TotalCount", "")});
			xrTableCell12.Location = new System.Drawing.Point(158, 0);
			xrTableCell12.Multiline = true;
			xrTableCell12.Name = "xrTableCell12";
			xrTableCell12.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			xrTableCell12.Size = new System.Drawing.Size(87, 25);
			xrTableCell12.StyleName = "TotalStyle";
			xrSummary1.Running = DevExpress.XtraReports.UI.SummaryRunning.Report;
			xrTableCell12.Summary = xrSummary1;
			xrTableCell12.Text = "xrTableCell12";
			xrTableCell12.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// ReportHeader
			//
			ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
			xrTable1});
			ReportHeader.Height = 38;
			ReportHeader.Name = "ReportHeader";
			//
			// evenStyle
			//
			evenStyle.BackColor = System.Drawing.Color.WhiteSmoke;
			evenStyle.BorderColor = System.Drawing.Color.FromArgb(136, 134, 134);
			evenStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
			evenStyle.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			evenStyle.ForeColor = System.Drawing.Color.FromArgb(61, 61, 61);
			evenStyle.Name = "evenStyle";
			evenStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// oddStyle
			//
			oddStyle.BackColor = System.Drawing.Color.White;
			oddStyle.BorderColor = System.Drawing.Color.FromArgb(136, 134, 134);
			oddStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
			oddStyle.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold);
			oddStyle.ForeColor = System.Drawing.Color.FromArgb(61, 61, 61);
			oddStyle.Name = "oddStyle";
			oddStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// HeaderStyle
			//
			HeaderStyle.BackColor = System.Drawing.Color.FromArgb(136, 134, 134);
			HeaderStyle.BorderColor = System.Drawing.Color.Black;
			HeaderStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
			HeaderStyle.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold);
			HeaderStyle.ForeColor = System.Drawing.Color.White;
			HeaderStyle.Name = "HeaderStyle";
			HeaderStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// TotalStyle
			//
			TotalStyle.BackColor = System.Drawing.Color.FromArgb(189, 207, 132);
			TotalStyle.BorderColor = System.Drawing.Color.FromArgb(136, 134, 134);
			TotalStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
			TotalStyle.Font = new System.Drawing.Font("Arial Unicode MS", 10F, (System.Drawing.FontStyle.Bold));
			TotalStyle.ForeColor = System.Drawing.Color.FromArgb(61, 61, 61);
			TotalStyle.Name = "TotalStyle";
			TotalStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			//
			// ReportFooter
			//
			ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
			xrTable3});
			ReportFooter.Height = 36;
			ReportFooter.Name = "ReportFooter";
			//
			// SecurityIncidentsCausersFileSubReportLayout
			//
			Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
			Detail,
			ReportHeader,
			ReportFooter});
			DataMember = "OUsIncidents";
			DataSource = _securityIncidentsCausersFileReportDS;
			ExportOptions.Csv.EncodingType = DevExpress.XtraPrinting.EncodingType.Unicode;
			ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.SingleFile;
			ExportOptions.Image.Format = System.Drawing.Imaging.ImageFormat.Jpeg;
			ExportOptions.Pdf.Compressed = false;
			ExportOptions.Xls.UseNativeFormat = false;
			Margins = new System.Drawing.Printing.Margins(100, 102, 100, 100);
			StyleSheet.AddRange(new DevExpress.XtraReports.UI.XRControlStyle[] {
			evenStyle,
			oddStyle,
			HeaderStyle,
			TotalStyle});

			((System.ComponentModel.ISupportInitialize)(emptyReport_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(xrTable2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(xrTable1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_securityIncidentsCausersFileReportDS)).EndInit();
			((System.ComponentModel.ISupportInitialize)(xrTable3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		#endregion

		/// <summary>
		/// Subscribers are stored in one multicast delegate, so the handler above gets the return
		/// value of the last subscriber only.
		/// </summary>
		public override event LayoutHtmlEventHandler HtmlLayoutItemCreated
		{
			add { layoutHtmlItemCreated += value; }
			remove { layoutHtmlItemCreated -= value; }
		}

		LayoutHtmlEventHandler layoutHtmlItemCreated;

		private DevExpress.XtraReports.UI.DetailBand Detail;
		private DevExpress.XtraReports.UI.XRTable xrTable2;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
		private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
		private DevExpress.XtraReports.UI.XRTableCell xrTableCell6;
		private DevExpress.XtraReports.UI.XRTableCell xrTableCell7;
		private DevExpress.XtraReports.UI.XRTableCell xrTableCell8;
		private DevExpress.XtraReports.UI.XRTable xrTable1;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
		private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
		private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
		private DevExpress.XtraReports.UI.XRTableCell xrTableCell3;
		private DevExpress.XtraReports.UI.XRTableCell xrTableCell4;
		private SecurityIncidentsCausersFileReportDS _securityIncidentsCausersFileReportDS;
		private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
		private DevExpress.XtraReports.UI.XRTableCell xrTableCell10;
		private DevExpress.XtraReports.UI.XRTableCell xrTableCell9;
		private DevExpress.XtraReports.UI.XRTable xrTable3;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
		private DevExpress.XtraReports.UI.XRTableCell xrTableCell11;
		private DevExpress.XtraReports.UI.XRTableCell xrTableCell12;
		private DevExpress.XtraReports.UI.XRControlStyle evenStyle;
		private DevExpress.XtraReports.UI.XRControlStyle oddStyle;
		private DevExpress.XtraReports.UI.XRControlStyle HeaderStyle;
		private DevExpress.XtraReports.UI.XRControlStyle TotalStyle;
		private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
	}
}
