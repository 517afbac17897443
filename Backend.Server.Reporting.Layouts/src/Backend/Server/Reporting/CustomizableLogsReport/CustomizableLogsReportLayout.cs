/*
 * Builds a log table whose number of columns is set at runtime: each column caption after the
 * first four becomes a header cell in the page-header table and a data cell in the detail table,
 * bound to LogsTable.ColumnN. SetLocalizedCaptions must run before GenerateHtml or Export, since
 * both size the page from the table width that only that call sets. GenerateHtml hooks text
 * truncation onto the data cells from the third column onward and hides the logo for the HTML
 * export only, then undoes both.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Collections.Generic;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using Caltavex.Backend.Server.Reporting;
using System.Data;
using System.Data.SqlClient;

namespace Caltavex.Backend.Server.Reporting.CustomizableLogsReport
{
	/// <summary>
	/// Summary description for CustomizableLogsReportLayout.
	/// </summary>
	public class CustomizableLogsReportLayout : BaseReportLayout
	{
		//this is the chosen width of the report
		private const int MIN_PAGE_WIDTH = 1600;
		private const int COLUMN_SIZE = 210;
		/// <summary>
		/// Starting width of both tables and rows; SetLocalizedCaptions replaces it.
		/// </summary>
		private const int FIXED_SIZE = 720;

		private DevExpress.XtraReports.UI.DetailBand Detail;
		private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
		private DevExpress.XtraReports.UI.XRLabel xrDescription;
		private DevExpress.XtraReports.UI.XRLabel xrSubtitle;
		private DevExpress.XtraReports.UI.XRLine xrLine1;
		private DevExpress.XtraReports.UI.XRLabel xrTitle;
		private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
		/// <summary>
		/// Holds the header row and sits in the page header, so the captions repeat on each page.
		/// </summary>
		private DevExpress.XtraReports.UI.XRTable xrTable1;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
		private DevExpress.XtraReports.UI.XRControlStyle EvenStyle;
		private DevExpress.XtraReports.UI.XRControlStyle OddStyle;
		private DevExpress.XtraReports.UI.XRControlStyle HeaderStyle;
		private CustomizableLogsReportDS customizableLogsReportDS1;
		/// <summary>
		/// Holds the data row and sits in the detail band, which prints once per LogsTable record.
		/// </summary>
		private DevExpress.XtraReports.UI.XRTable xrTable2;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
		private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Constructs a new report layout
		/// </summary>
		public CustomizableLogsReportLayout()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public override void SetReportDatasource(DataSet ds)
		{
			// Without a main logo entry, the picture box keeps its current image; the stored value
			// must be a MemoryStream or the cast throws.
			if (logoImagesHt_.Contains(ReportLogoKeys.MAIN_LOGO))
			{
				xrPictureBox1.Image = Image.FromStream((MemoryStream)logoImagesHt_[ReportLogoKeys.MAIN_LOGO]);
			}
			base.SetReportDatasource(ds);
		}

		public override void SetLocalizedCaptions(IDictionary captions)
		{
			xrSubtitle.Text = captions[ReportCaptionKeys.SUBTITLE].ToString();
			xrDescription.Text = captions[ReportCaptionKeys.DESCRIPTION].ToString();
			xrTitle.Text = captions[ReportCaptionKeys.TITLE].ToString();

			// Keys from 4 up to Count-1 are column captions. With 7 entries, curr runs 0..2 and
			// yields three columns bound to Column1..Column3. With 4 or fewer entries, no column
			// is added.
			for (int i = 4; i < captions.Count; i++)
			{
				int curr = i-4;
				// Create a new header cell
				XRTableCell headerCell = new XRTableCell();
				headerCell.Dpi = 254F;
				// Units are tenths of a millimetre (Dpi 254), so each column is 36 mm wide and
				// starts at 360*curr.
				headerCell.Location = new Point(360*curr, 0);
				headerCell.Name = "headerCell"+curr;
				headerCell.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
				headerCell.Size = new Size(360, 64);
				headerCell.StyleName = "HeaderStyle";
				headerCell.Text = captions[(ReportCaptionKeys)i].ToString();
				headerCell.TextAlignment = TextAlignment.MiddleCenter;
				xrTableRow1.Cells.Add(headerCell);

				// Create a new data cell
				XRTableCell dataCell = new XRTableCell();
				// Dataset column names are 1-based while curr is 0-based.
				dataCell.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
                        new DevExpress.XtraReports.UI.XRBinding("Text", null, "LogsTable.Column"+(curr+1), "")});
				dataCell.Dpi = 254F;
				dataCell.EvenStyleName = "EvenStyle";
				dataCell.Location = new Point(360*curr, 0);
				dataCell.Name = "tableCell"+curr;
				dataCell.OddStyleName = "OddStyle";
				dataCell.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
				dataCell.Size = new Size(360, 64);
				dataCell.Text = "";
				dataCell.TextAlignment = TextAlignment.MiddleLeft;
				xrTableRow2.Cells.Add(dataCell);
			}
			// Cells are appended to the existing rows, so the width counts every cell in them. For
			// example, 3 cells give 1080.
			xrTable1.Width = xrTable2.Width = xrTableRow1.Width = xrTableRow2.Width = xrTableRow1.Cells.Count * 360;
			base.SetLocalizedCaptions(captions);
		}

		public override void GenerateHtml(string dirPath)
		{
			// The empty report is exported by the base class without any of the width or
			// truncation handling below.
			if (useEmptyReport_)
			{
				base.GenerateHtml(dirPath);
				return;
			}
			int requiredSize = xrTableRow1.Width;
			// The page is never narrower than 1600. For example, 3 columns (1080) give 1600, while
			// 6 columns (2160) give 2160.
			base.PageWidth = Math.Max(requiredSize, MIN_PAGE_WIDTH);
			base.ExportOptions.Html.PageBorderWidth = 0;
			base.ExportOptions.Html.ExportMode = HtmlExportMode.SingleFile;
			// add a special onPrint action for the columns from the third on
			PrintEventHandler printDelegate = new PrintEventHandler(this.xrTableCell_BeforePrint);
			// The handler is attached only for this export and detached afterwards, so other
			// exports print the full text.
			_BeforeHtmlPrint(printDelegate);
			this.xrPictureBox1.Visible = false;
			base.ExportToHtml(dirPath);
			this.xrPictureBox1.Visible = true;
			_AfterHtmlPrint(printDelegate);
		}

		public override void Export(ReportLayoutExportFormats format, string dirPath)
		{
			// Unlike the HTML path, this also counts the table's left and right padding.
			int requiredSize = xrTable1.Width+xrTable1.Padding.Left+xrTable1.Padding.Right;
			base.PageWidth = Math.Max(requiredSize, MIN_PAGE_WIDTH);
			base.Export(format, dirPath);
		}

		private void xrTableCell51_HtmlItemCreated(object sender, DevExpress.XtraReports.UI.HtmlEventArgs e)
		{		
		}

		// This function cuts the html page row which is too long to fit in a page
		private void xrTableCell_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			// Text longer than 24 characters becomes its first 20 plus "..." (23 characters). Text
			// of 21 to 24 characters stays whole.
			if (((XRTableCell)sender).Text.Length > 24)
			{
				((XRTableCell)sender).Text = ((XRTableCell)sender).Text.Substring(0, 20)+"...";
			}
		}
		
		private void _BeforeHtmlPrint(PrintEventHandler printingDelegate)
		{
			// Starting at 2 leaves the first two columns untruncated.
			for (int i = 2; i < xrTableRow2.Cells.Count; i++)
			{
				xrTableRow2.Cells[i].BeforePrint += printingDelegate;
			}
		}

		private void _AfterHtmlPrint(PrintEventHandler printingDelegate)
		{
			for (int i = 2; i < xrTableRow2.Cells.Count; i++)
			{
				xrTableRow2.Cells[i].BeforePrint -= printingDelegate;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Detail = new DevExpress.XtraReports.UI.DetailBand();
			this.xrTable2 = new DevExpress.XtraReports.UI.XRTable();
			this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
			this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
			this.xrTable1 = new DevExpress.XtraReports.UI.XRTable();
			this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
			this.xrDescription = new DevExpress.XtraReports.UI.XRLabel();
			this.xrSubtitle = new DevExpress.XtraReports.UI.XRLabel();
			this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
			this.xrTitle = new DevExpress.XtraReports.UI.XRLabel();
			this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
			this.EvenStyle = new DevExpress.XtraReports.UI.XRControlStyle();
			this.OddStyle = new DevExpress.XtraReports.UI.XRControlStyle();
			this.HeaderStyle = new DevExpress.XtraReports.UI.XRControlStyle();
			this.customizableLogsReportDS1 = new Caltavex.Backend.Server.Reporting.CustomizableLogsReport.CustomizableLogsReportDS();
			this.ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
			((System.ComponentModel.ISupportInitialize)(this.emptyReport_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.customizableLogsReportDS1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// Detail
			// 
			this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
			this.xrTable2});
			this.Detail.Dpi = 254F;
			this.Detail.Height = 64;
			this.Detail.Name = "Detail";
			// 
			// xrTable2
			// 
			this.xrTable2.Dpi = 254F;
			this.xrTable2.Location = new System.Drawing.Point(0, 0);
			this.xrTable2.Name = "xrTable2";
			this.xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
			this.xrTableRow2});
			this.xrTable2.Size = new System.Drawing.Size(FIXED_SIZE, 64);
			// 
			// xrTableRow2
			// 
			this.xrTableRow2.Dpi = 254F;
			this.xrTableRow2.Name = "xrTableRow2";
			this.xrTableRow2.Size = new System.Drawing.Size(FIXED_SIZE, 64);
			// 
			// PageHeader
			// 
			this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
			this.xrTable1});
			this.PageHeader.Dpi = 254F;
			this.PageHeader.Height = 106;
			this.PageHeader.Name = "PageHeader";
			// 
			// xrTable1
			// 
			this.xrTable1.Dpi = 254F;
			this.xrTable1.Location = new System.Drawing.Point(0, 42);
			this.xrTable1.Name = "xrTable1";
			this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
			this.xrTableRow1});
			this.xrTable1.Size = new System.Drawing.Size(FIXED_SIZE, 64);
			// 
			// xrTableRow1
			// 
			this.xrTableRow1.Dpi = 254F;
			this.xrTableRow1.Name = "xrTableRow1";
			this.xrTableRow1.Size = new System.Drawing.Size(FIXED_SIZE, 64);
			// 
			// xrDescription
			// 
			this.xrDescription.Dpi = 254F;
			this.xrDescription.Font = new System.Drawing.Font("Arial Unicode MS", 12F);
			this.xrDescription.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.xrDescription.Location = new System.Drawing.Point(0, 254);
			this.xrDescription.Multiline = true;
			this.xrDescription.Name = "xrDescription";
			this.xrDescription.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrDescription.ParentStyleUsing.UseFont = false;
			this.xrDescription.ParentStyleUsing.UseForeColor = false;
			this.xrDescription.Size = new System.Drawing.Size(1588, 172);
			this.xrDescription.Text = "xrDescription";
			this.xrDescription.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// xrSubtitle
			// 
			this.xrSubtitle.Dpi = 254F;
			this.xrSubtitle.Font = new System.Drawing.Font("Arial Unicode MS", 12F, System.Drawing.FontStyle.Bold);
			this.xrSubtitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(239)), ((System.Byte)(114)), ((System.Byte)(3)));
			this.xrSubtitle.Location = new System.Drawing.Point(0, 151);
			this.xrSubtitle.Multiline = true;
			this.xrSubtitle.Name = "xrSubtitle";
			this.xrSubtitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrSubtitle.ParentStyleUsing.UseFont = false;
			this.xrSubtitle.ParentStyleUsing.UseForeColor = false;
			this.xrSubtitle.Size = new System.Drawing.Size(1588, 64);
			this.xrSubtitle.Text = "xrSubtitle";
			this.xrSubtitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// xrLine1
			// 
			this.xrLine1.Dpi = 254F;
			this.xrLine1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(189)), ((System.Byte)(207)), ((System.Byte)(132)));
			this.xrLine1.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			this.xrLine1.LineWidth = 3;
			this.xrLine1.Location = new System.Drawing.Point(0, 87);
			this.xrLine1.Name = "xrLine1";
			this.xrLine1.ParentStyleUsing.UseForeColor = false;
			this.xrLine1.Size = new System.Drawing.Size(1588, 20);
			// 
			// xrTitle
			// 
			this.xrTitle.Dpi = 254F;
			this.xrTitle.Font = new System.Drawing.Font("Arial Unicode MS", 14F, System.Drawing.FontStyle.Bold);
			this.xrTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.xrTitle.Location = new System.Drawing.Point(0, 3);
			this.xrTitle.Multiline = true;
			this.xrTitle.Name = "xrTitle";
			this.xrTitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrTitle.ParentStyleUsing.UseBorders = false;
			this.xrTitle.ParentStyleUsing.UseFont = false;
			this.xrTitle.ParentStyleUsing.UseForeColor = false;
			this.xrTitle.Size = new System.Drawing.Size(1588, 64);
			this.xrTitle.Text = "xrTitle";
			this.xrTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// ReportHeader
			// 
			this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
			this.xrTitle,
			this.xrSubtitle,
			this.xrLine1,
			this.xrDescription});
			this.ReportHeader.Dpi = 254F;
			this.ReportHeader.Height = 426;
			this.ReportHeader.Name = "ReportHeader";
			// 
			// EvenStyle
			// 
			this.EvenStyle.BackColor = System.Drawing.Color.WhiteSmoke;
			this.EvenStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.EvenStyle.Font = new System.Drawing.Font("Arial Unicode MS", 8F, System.Drawing.FontStyle.Bold);
			this.EvenStyle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.EvenStyle.Name = "EvenStyle";
			// 
			// OddStyle
			// 
			this.OddStyle.BackColor = System.Drawing.Color.White;
			this.OddStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.OddStyle.Font = new System.Drawing.Font("Arial Unicode MS", 8F, System.Drawing.FontStyle.Bold);
			this.OddStyle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.OddStyle.Name = "OddStyle";
			// 
			// HeaderStyle
			// 
			this.HeaderStyle.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(134)), ((System.Byte)(134)));
			this.HeaderStyle.BorderColor = System.Drawing.Color.Black;
			this.HeaderStyle.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
					| DevExpress.XtraPrinting.BorderSide.Right)));
			this.HeaderStyle.Font = new System.Drawing.Font("Arial Unicode MS", 8F, System.Drawing.FontStyle.Bold);
			this.HeaderStyle.ForeColor = System.Drawing.Color.White;
			this.HeaderStyle.Name = "HeaderStyle";
			this.HeaderStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// customizableLogsReportDS1
			// 
			this.customizableLogsReportDS1.DataSetName = "CustomizableLogsReportDS";
			this.customizableLogsReportDS1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			// ReportFooter
			// 
			this.ReportFooter.Dpi = 254F;
			this.ReportFooter.Height = 66;
			this.ReportFooter.Name = "ReportFooter";
			// 
			// CustomizableLogsReportLayout
			// 
			this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
			this.Detail,
			this.PageHeader,
			this.ReportHeader,
			this.ReportFooter,
			this.TopMargin});
			this.DataMember = "LogsTable";
			this.DataSource = this.customizableLogsReportDS1;
			this.Dpi = 254F;
			this.Margins = new System.Drawing.Printing.Margins(0, 0, 254, 254);
			this.PageHeight = 2969;
			this.PageWidth = 10866;
			this.PaperKind = System.Drawing.Printing.PaperKind.Custom;
			this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
			this.StyleSheet.AddRange(new DevExpress.XtraReports.UI.XRControlStyle[] {
			this.EvenStyle,
			this.OddStyle,
			this.HeaderStyle});
			((System.ComponentModel.ISupportInitialize)(this.emptyReport_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.customizableLogsReportDS1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
		#endregion
	}
}
