/*
 * Builds a report of data classification accuracy with the DevExpress XtraReports library. The
 * report header holds titles, a 3D bar chart of per-channel Matched, Removed and Added counts from
 * MainChartsTable, and three summary rows. Detail rows come from ChannelStatsTable and are grouped
 * by Channel in ascending order. Callers set the data source (which also loads a logo) and then
 * the localized captions. While printing, each summary value cell fills itself in a BeforePrint
 * handler that re-sums MainChartsTable through GetAccuracyStats_. GenerateHtml briefly shows a
 * logs column whose cells become links through the HtmlLayoutItemCreated event.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;

namespace Caltavex.Backend.Server.Reporting.DataClassificationAccuracyReport
{
	/// <summary>
	/// This class is the layout of the data classification accuracy report.
	/// </summary>
	public class DataClassificationAccuracyReportLayout : BaseReportLayout
	{
		#region Properties/Fields

		/// <summary>
		/// Subscribers receive a row's Index value and fill url and target by reference; the
		/// returned string is passed on to UpdateHyperLink_ as the export mode.
		/// </summary>
		public override event LayoutHtmlEventHandler HtmlLayoutItemCreated;

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraReports.UI.DetailBand Detail;
		private DataClassificationAccuracyReportDS dataClassificationAccuracyReportDS1;
		private DevExpress.XtraReports.UI.XRControlStyle evenStyleLarge;
		private DevExpress.XtraReports.UI.XRControlStyle MiddleStyle;
		private DevExpress.XtraReports.UI.XRControlStyle evenStyle;
		private DevExpress.XtraReports.UI.XRControlStyle oddStyle;
		private DevExpress.XtraReports.UI.XRControlStyle HeaderStyle;
		private DevExpress.XtraReports.UI.XRControlStyle TotalStyle;
		private DevExpress.XtraReports.UI.XRTable _xrTableDetails;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
		private DevExpress.XtraReports.UI.XRTableCell totalMatchedCaptionCell_;
		private DevExpress.XtraReports.UI.XRTableCell totalMatchedAccuracyValCell_;
		private DevExpress.XtraReports.UI.XRTableCell matchedRatioValCell_;
		private DevExpress.XtraReports.UI.XRControlStyle ChannelStyle;
		private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
		private DevExpress.XtraReports.UI.XRLabel xrDescription;
		private DevExpress.XtraReports.UI.XRLabel xrSubtitle;
		private DevExpress.XtraReports.UI.XRLine xrLine1;
		private DevExpress.XtraReports.UI.XRChart mainChart_;
		private DevExpress.XtraReports.UI.XRLabel xrTimeSubtitle;
		private DevExpress.XtraReports.UI.XRLabel xrTitle;
		private DevExpress.XtraReports.UI.XRControlStyle MiddleStyleRight;
		private DevExpress.XtraReports.UI.XRTable xrTable1;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
		private DevExpress.XtraReports.UI.XRTableCell accuracyCaptionCell_;
		private DevExpress.XtraReports.UI.XRTableCell totalAccuracyCaptionCell_;
		private DevExpress.XtraReports.UI.XRTableCell ratioCaptionCell_;
		private DevExpress.XtraReports.UI.XRTable xrTable4;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow5;
		private DevExpress.XtraReports.UI.XRTableCell accuracyResultTotalCell_;
		private DevExpress.XtraReports.UI.XRTableCell accuracyResultTotalValCell_;
		private DevExpress.XtraReports.UI.XRControlStyle totalStyle_;
		private DevExpress.XtraReports.UI.XRTable xrTable2;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
		private DevExpress.XtraReports.UI.XRTableCell totalRemovedCaptionCell_;
		private DevExpress.XtraReports.UI.XRTableCell totalRemovedAccuracyValCell_;
		private DevExpress.XtraReports.UI.XRTableCell removedRatioValCell_;
		private DevExpress.XtraReports.UI.XRTable xrTable5;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
		private DevExpress.XtraReports.UI.XRTableCell resultHeaderCell_;
		private DevExpress.XtraReports.UI.XRTableCell channelTotalHeaderCell_;
		private DevExpress.XtraReports.UI.XRTableCell channelLogsHeaderCell_;
		private DevExpress.XtraReports.UI.XRTable xrTable3;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
		private DevExpress.XtraReports.UI.XRTableCell channelNameCell_;
		private DevExpress.XtraReports.UI.XRTable xrTable6;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow7;
		private DevExpress.XtraReports.UI.XRTableCell channelCaptionCell_;
		private DevExpress.XtraReports.UI.XRTableCell channelTotalCell_;
		/// <summary>
		/// Bound to ChannelStatsTable.ViewLogs and hidden by default, so it only appears while
		/// GenerateHtml runs.
		/// </summary>
		private DevExpress.XtraReports.UI.XRTableCell channelLogsCell_;
		private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
		private DevExpress.XtraReports.UI.PageFooterBand PageFooter;

		#endregion

		#region Constructor/Destructor

		/// <summary>
		/// The layout starts bound to an empty DataClassificationAccuracyReportDS until
		/// SetReportDatasource is called.
		/// </summary>
		public DataClassificationAccuracyReportLayout()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}
        
		#endregion

		public override void SetReportDatasource(DataSet ds)
		{
			// Only key 0 of the logo table is read; when it is absent the picture box keeps
			// whatever image it already had.
			if (logoImagesHt_.Contains(0))
			{
				xrPictureBox1.Image = Image.FromStream(logoImagesHt_[0] as MemoryStream);
			}
			// The logo is assigned before the base call so it is in place when the base class
			// takes the data set.
			base.SetReportDatasource(ds);
		}

        /// <summary>
		/// The function gets the localized captions from the CaptionsService.
		/// </summary>
		/// <param name="captions">The captions from the CaptionsService with all the lable names rendered in the report.</param>
		public override void SetLocalizedCaptions(IDictionary captions)
		{
			// A key missing from captions gives a null here, and ToString then throws a
			// NullReferenceException.
			xrTitle.Text = captions[ReportCaptionKeys.TITLE].ToString();
			xrSubtitle.Text = captions[ReportCaptionKeys.SUBTITLE].ToString();
			xrTimeSubtitle.Text = captions[ReportCaptionKeys.TIME_SUBTITLE].ToString();
			xrDescription.Text = captions[ReportCaptionKeys.DESCRIPTION].ToString();

			// ResultsTable captions
			accuracyCaptionCell_.Text = captions[ReportCaptionKeys.LABEL1].ToString();
			// LABEL2 is shared by the summary table's total header and the per-channel total
			// header.
			channelTotalHeaderCell_.Text = totalAccuracyCaptionCell_.Text = captions[ReportCaptionKeys.LABEL2].ToString();
			ratioCaptionCell_.Text = captions[ReportCaptionKeys.LABEL3].ToString();
			totalMatchedCaptionCell_.Text = captions[ReportCaptionKeys.LABEL4].ToString();
			totalRemovedCaptionCell_.Text = captions[ReportCaptionKeys.LABEL5].ToString();
			accuracyResultTotalCell_.Text = captions[ReportCaptionKeys.LABEL6].ToString();
			resultHeaderCell_.Text = captions[ReportCaptionKeys.LABEL7].ToString();
			channelLogsHeaderCell_.Text = captions[ReportCaptionKeys.LABEL8].ToString();

			// chart captions
			mainChart_.Series[0].Name = captions[ReportCaptionKeys.LEGEND1].ToString();
			// Series indexes follow the order series1, series2, series3 given to
			// SeriesSerializable (matched, removed, added), so LEGEND1 to LEGEND3 rename them in
			// that order.
			mainChart_.Series[1].Name = captions[ReportCaptionKeys.LEGEND2].ToString();
			mainChart_.Series[2].Name = captions[ReportCaptionKeys.LEGEND3].ToString();

			base.SetLocalizedCaptions(captions);
		}
		
		/// <summary>
		/// The logs header and cells start invisible in InitializeComponent. They are shown only
		/// around the base HTML export and hidden afterwards, so later printed or PDF output leaves
		/// them out.
		/// </summary>
		public override void GenerateHtml(string dirPath)
		{
			// Make the logs column visible, because html version of reports
			// is be used by web frontend only.
			channelLogsCell_.Visible = true;
			channelLogsHeaderCell_.Visible = true;

			base.GenerateHtml(dirPath);
            
			// Make the logs column back to the invisible state
			channelLogsCell_.Visible = false;
			channelLogsHeaderCell_.Visible = false;
		}

		#region Event Handlers
		
		/// <summary>
		/// The function occurs before the logs cell is displayed.
		/// </summary>
		/// <param name="sender">The logsCell_ cell.</param>
		/// <param name="e">Event related data.</param>
		private void LogsCellBeforePrint_(object sender, PrintEventArgs e)
		{
			// The current data row is kept in Tag so that the HTML handler can read it back from
			// e.Brick.Value as a DataRowView.
			if (sender != null)
			{
				((XRLabel)sender).Tag = this.GetCurrentRow();
			}
		}

		/// <summary>
		/// The function occurs when the control is creating its HTML tag.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event Arguments.</param>
		private void LogsCellHtmlItemCreated_(object sender, HtmlEventArgs e)
		{
			// A link is attempted only when the brick carries a row, that row's Index column is
			// not empty, and someone subscribes to HtmlLayoutItemCreated.
			if (e.Brick.Value != null && 
				(e.Brick.Value as DataRowView).Row["Index"].ToString() != string.Empty &&
				HtmlLayoutItemCreated != null)
			{
				string url = string.Empty;
				string target = string.Empty;

				// The second argument is always 0 here; the subscriber decides url, target and
				// export mode from the row Index string.
				string htmlExportMode = HtmlLayoutItemCreated((e.Brick.Value as DataRowView).Row["Index"].ToString(), 0, ref url, ref target);

				// An empty target means the subscriber chose not to link this row, so the cell
				// stays plain text.
				if (string.IsNullOrEmpty(target))
				{
					return;
				}

				UpdateHyperLink_(e, url, target, htmlExportMode);
			}
		}

		/// <summary>
		/// Shows matched plus removed; added counts are not part of this total. For example, 30
		/// matched and 10 removed print "40".
		/// </summary>
		private void AccuracyResultTotalValCellBeforePrint_(object sender, PrintEventArgs e)
		{
			if (sender == null)
				return;

			// Each BeforePrint handler rescans the whole MainChartsTable, so all three summary
			// cells stay consistent with the same data.
			int totalMatched, totalRemoved;
			GetAccuracyStats_(out totalMatched, out totalRemoved);

			(sender as XRLabel).Text = (totalMatched + totalRemoved).ToString(CultureInfo.InvariantCulture);
		}

		private void TotalRemovedAccuracyValCellBeforePrint(object sender, PrintEventArgs e)
		{
			if (sender == null)
				return;

			int totalMatched, totalRemoved;
			GetAccuracyStats_(out totalMatched, out totalRemoved);

			(sender as XRLabel).Text = totalRemoved.ToString(CultureInfo.InvariantCulture);
		}

		private void TotalMatchedAccuracyValCellBeforePrint(object sender, PrintEventArgs e)
		{
			if (sender == null)
				return;

			int totalMatched, totalRemoved;
			GetAccuracyStats_(out totalMatched, out totalRemoved);

			(sender as XRLabel).Text = totalMatched.ToString(CultureInfo.InvariantCulture);
		}

		private void MatchedRatioValCellBeforePrint_(object sender, PrintEventArgs e)
		{
			HandleBeforePrintRatio_(sender, true);
		}

		private void RemovedRatioValCellBeforePrint_(object sender, PrintEventArgs e)
		{
			HandleBeforePrintRatio_(sender, false);
		}

		private void HandleBeforePrintRatio_(object sender, bool match)
		{
			if (sender == null)
				return;

			int totalMatched, totalRemoved;
			GetAccuracyStats_(out totalMatched, out totalRemoved);

			// For example, 30 matched and 10 removed give a total of 40, so the matched cell
			// prints 30/40 as "75.0%" and the removed cell prints "25.0%". The "0.0%" format
			// multiplies by 100 and uses the current culture.
			int total = totalMatched + totalRemoved;

			if (total > 0)
			{
				// The flag picks which count becomes the numerator over the shared total.
				double divisor = match ? (double)totalMatched : (double)totalRemoved;
				(sender as XRLabel).Text = ((double)(divisor / total)).ToString("0.0%");
			}
			else
			{
				(sender as XRLabel).Text = "0%";
			}
		}

		/// <summary>
		/// Sums the Matched and Removed columns over every MainChartsTable row; an empty table
		/// yields 0 and 0. DataSource must be a DataSet holding that table. A DBNull value in
		/// either column makes Convert.ToInt32 throw an InvalidCastException.
		/// </summary>
		private void GetAccuracyStats_(out int totalMatched, out int totalRemoved)
		{
			totalMatched = 0;
			totalRemoved = 0;

			DataTable channelStatsTable = (DataSource as DataSet).Tables["MainChartsTable"];
			foreach (DataRow row in channelStatsTable.Rows)
			{
				totalMatched += Convert.ToInt32(row["Matched"]);
				totalRemoved += Convert.ToInt32(row["Removed"]);
			}
		}

		#endregion Event Handlers

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer-owned components are disposed only on explicit disposal, not from a
			// finalizer path.
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			DevExpress.XtraCharts.XYDiagram3D xyDiagram3D1 = new DevExpress.XtraCharts.XYDiagram3D();
			DevExpress.XtraCharts.PaletteEntry paletteEntry1 = new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.FromArgb(((System.Byte)(229)), ((System.Byte)(29)), ((System.Byte)(3))), System.Drawing.Color.FromArgb(((System.Byte)(229)), ((System.Byte)(29)), ((System.Byte)(3))));
			DevExpress.XtraCharts.PaletteEntry paletteEntry2 = new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.FromArgb(((System.Byte)(254)), ((System.Byte)(167)), ((System.Byte)(51))), System.Drawing.Color.FromArgb(((System.Byte)(254)), ((System.Byte)(167)), ((System.Byte)(51))));
			DevExpress.XtraCharts.PaletteEntry paletteEntry3 = new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.FromArgb(((System.Byte)(152)), ((System.Byte)(220)), ((System.Byte)(37))), System.Drawing.Color.FromArgb(((System.Byte)(152)), ((System.Byte)(220)), ((System.Byte)(37))));
			DevExpress.XtraCharts.PaletteEntry paletteEntry4 = new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(64))), System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(64))));
			DevExpress.XtraCharts.Palette palette1 = new DevExpress.XtraCharts.Palette("Palette 1", DevExpress.XtraCharts.PaletteScaleMode.Repeat, new DevExpress.XtraCharts.PaletteEntry[] {
            paletteEntry1,
            paletteEntry2,
            paletteEntry3,
            paletteEntry4});
			DevExpress.XtraCharts.PaletteEntry paletteEntry5 = new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.FromArgb(((System.Byte)(148)), ((System.Byte)(186)), ((System.Byte)(71))), System.Drawing.Color.FromArgb(((System.Byte)(148)), ((System.Byte)(186)), ((System.Byte)(71))));
			DevExpress.XtraCharts.PaletteEntry paletteEntry6 = new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.FromArgb(((System.Byte)(199)), ((System.Byte)(62)), ((System.Byte)(59))), System.Drawing.Color.FromArgb(((System.Byte)(199)), ((System.Byte)(62)), ((System.Byte)(59))));
			DevExpress.XtraCharts.PaletteEntry paletteEntry7 = new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.FromArgb(((System.Byte)(58)), ((System.Byte)(116)), ((System.Byte)(185))), System.Drawing.Color.FromArgb(((System.Byte)(58)), ((System.Byte)(116)), ((System.Byte)(185))));
			DevExpress.XtraCharts.Palette palette2 = new DevExpress.XtraCharts.Palette("Palette 2", DevExpress.XtraCharts.PaletteScaleMode.Repeat, new DevExpress.XtraCharts.PaletteEntry[] {
            paletteEntry5,
            paletteEntry6,
            paletteEntry7});
			DevExpress.XtraCharts.Series series1 = new DevExpress.XtraCharts.Series();
			DevExpress.XtraCharts.SideBySideBar3DSeriesView sideBySideBar3DSeriesView1 = new DevExpress.XtraCharts.SideBySideBar3DSeriesView();
			DevExpress.XtraCharts.Bar3DSeriesLabel bar3DSeriesLabel1 = new DevExpress.XtraCharts.Bar3DSeriesLabel();
			DevExpress.XtraCharts.PointOptions pointOptions1 = new DevExpress.XtraCharts.PointOptions();
			DevExpress.XtraCharts.Series series2 = new DevExpress.XtraCharts.Series();
			DevExpress.XtraCharts.SideBySideBar3DSeriesView sideBySideBar3DSeriesView2 = new DevExpress.XtraCharts.SideBySideBar3DSeriesView();
			DevExpress.XtraCharts.Bar3DSeriesLabel bar3DSeriesLabel2 = new DevExpress.XtraCharts.Bar3DSeriesLabel();
			DevExpress.XtraCharts.PointOptions pointOptions2 = new DevExpress.XtraCharts.PointOptions();
			DevExpress.XtraCharts.Series series3 = new DevExpress.XtraCharts.Series();
			DevExpress.XtraCharts.SideBySideBar3DSeriesView sideBySideBar3DSeriesView3 = new DevExpress.XtraCharts.SideBySideBar3DSeriesView();
			DevExpress.XtraCharts.Bar3DSeriesLabel bar3DSeriesLabel3 = new DevExpress.XtraCharts.Bar3DSeriesLabel();
			DevExpress.XtraCharts.PointOptions pointOptions3 = new DevExpress.XtraCharts.PointOptions();
			DevExpress.XtraCharts.SideBySideBar3DSeriesView sideBySideBar3DSeriesView4 = new DevExpress.XtraCharts.SideBySideBar3DSeriesView();
			DevExpress.XtraCharts.Bar3DSeriesLabel bar3DSeriesLabel4 = new DevExpress.XtraCharts.Bar3DSeriesLabel();
			this.Detail = new DevExpress.XtraReports.UI.DetailBand();
			this.xrTable6 = new DevExpress.XtraReports.UI.XRTable();
			this.xrTableRow7 = new DevExpress.XtraReports.UI.XRTableRow();
			this.channelCaptionCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.channelTotalCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.channelLogsCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.xrTable3 = new DevExpress.XtraReports.UI.XRTable();
			this.xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow();
			this.channelNameCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.xrTable5 = new DevExpress.XtraReports.UI.XRTable();
			this.xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
			this.resultHeaderCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.channelTotalHeaderCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.channelLogsHeaderCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this._xrTableDetails = new DevExpress.XtraReports.UI.XRTable();
			this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
			this.totalMatchedCaptionCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.totalMatchedAccuracyValCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.matchedRatioValCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.dataClassificationAccuracyReportDS1 = new DataClassificationAccuracyReportDS();
			this.evenStyleLarge = new DevExpress.XtraReports.UI.XRControlStyle();
			this.MiddleStyle = new DevExpress.XtraReports.UI.XRControlStyle();
			this.evenStyle = new DevExpress.XtraReports.UI.XRControlStyle();
			this.oddStyle = new DevExpress.XtraReports.UI.XRControlStyle();
			this.HeaderStyle = new DevExpress.XtraReports.UI.XRControlStyle();
			this.TotalStyle = new DevExpress.XtraReports.UI.XRControlStyle();
			this.ChannelStyle = new DevExpress.XtraReports.UI.XRControlStyle();
			this.xrTable4 = new DevExpress.XtraReports.UI.XRTable();
			this.xrTableRow5 = new DevExpress.XtraReports.UI.XRTableRow();
			this.accuracyResultTotalCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.accuracyResultTotalValCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
			this.xrTable2 = new DevExpress.XtraReports.UI.XRTable();
			this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
			this.totalRemovedCaptionCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.totalRemovedAccuracyValCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.removedRatioValCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.totalStyle_ = new DevExpress.XtraReports.UI.XRControlStyle();
			this.xrTable1 = new DevExpress.XtraReports.UI.XRTable();
			this.xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
			this.accuracyCaptionCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.totalAccuracyCaptionCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.ratioCaptionCell_ = new DevExpress.XtraReports.UI.XRTableCell();
			this.xrDescription = new DevExpress.XtraReports.UI.XRLabel();
			this.xrSubtitle = new DevExpress.XtraReports.UI.XRLabel();
			this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
			this.mainChart_ = new DevExpress.XtraReports.UI.XRChart();
			this.xrTimeSubtitle = new DevExpress.XtraReports.UI.XRLabel();
			this.xrTitle = new DevExpress.XtraReports.UI.XRLabel();
			this.MiddleStyleRight = new DevExpress.XtraReports.UI.XRControlStyle();
			this.GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
			this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
			DevExpress.XtraReports.UI.XRControlStyle oddStyleLarge = new DevExpress.XtraReports.UI.XRControlStyle();
			((System.ComponentModel.ISupportInitialize)(this.emptyReport_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._xrTableDetails)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataClassificationAccuracyReportDS1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(xyDiagram3D1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(sideBySideBar3DSeriesView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(bar3DSeriesLabel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(series1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(sideBySideBar3DSeriesView2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(bar3DSeriesLabel2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(series2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(sideBySideBar3DSeriesView3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(bar3DSeriesLabel3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(series3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(sideBySideBar3DSeriesView4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(bar3DSeriesLabel4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mainChart_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// oddStyleLarge
			// 
			oddStyleLarge.BackColor = System.Drawing.Color.White;
			oddStyleLarge.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(134)), ((System.Byte)(134)));
			oddStyleLarge.Borders = ((DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom));
			oddStyleLarge.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			oddStyleLarge.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			oddStyleLarge.Name = "oddStyleLarge";
			oddStyleLarge.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// Detail
			// 
			this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable6});
			this.Detail.Height = 20;
			this.Detail.Name = "Detail";
			// 
			// xrTable6
			// 
            this.xrTable6.BorderColor = System.Drawing.Color.Transparent;
			this.xrTable6.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.xrTable6.KeepTogether = true;
			this.xrTable6.Location = new System.Drawing.Point(0, 0);
			this.xrTable6.Name = "xrTable6";
			this.xrTable6.ParentStyleUsing.UseBackColor = false;
			this.xrTable6.ParentStyleUsing.UseBorderColor = false;
			this.xrTable6.ParentStyleUsing.UseFont = false;
			this.xrTable6.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow7});
			this.xrTable6.Size = new System.Drawing.Size(525, 20);
			this.xrTable6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableRow7.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.channelCaptionCell_,
            this.channelTotalCell_,
            this.channelLogsCell_});
			this.xrTableRow7.Name = "xrTableRow7";
			this.xrTableRow7.Size = new System.Drawing.Size(525, 20);
			// 
			// channelCaptionCell_
			// 
			this.channelCaptionCell_.BackColor = System.Drawing.Color.LightGray;
			this.channelCaptionCell_.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(134)), ((System.Byte)(134)));
			this.channelCaptionCell_.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.channelCaptionCell_.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "ChannelStatsTable.ResultDescription")});
            this.channelCaptionCell_.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold);
			this.channelCaptionCell_.Location = new System.Drawing.Point(0, 0);
			this.channelCaptionCell_.Multiline = true;
			this.channelCaptionCell_.Name = "channelCaptionCell_";
			this.channelCaptionCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.channelCaptionCell_.ParentStyleUsing.UseBackColor = false;
			this.channelCaptionCell_.ParentStyleUsing.UseBorderColor = false;
			this.channelCaptionCell_.ParentStyleUsing.UseBorders = false;
			this.channelCaptionCell_.ParentStyleUsing.UseFont = false;
			this.channelCaptionCell_.ParentStyleUsing.UseForeColor = false;
			this.channelCaptionCell_.Size = new System.Drawing.Size(325, 20);
			this.channelCaptionCell_.Text = "channelCaptionCell_";
			this.channelCaptionCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// channelTotalCell_
			// 
			this.channelTotalCell_.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "ChannelStatsTable.Total")});
			this.channelTotalCell_.Location = new System.Drawing.Point(325, 0);
			this.channelTotalCell_.Multiline = true;
			this.channelTotalCell_.Name = "channelTotalCell_";
			this.channelTotalCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.channelTotalCell_.Size = new System.Drawing.Size(100, 20);
			this.channelTotalCell_.StyleName = "MiddleStyle";
			this.channelTotalCell_.Text = "channelTotalCell_";
			this.channelTotalCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// channelLogsCell_
			// 
			this.channelLogsCell_.BorderColor = System.Drawing.Color.Transparent;
			this.channelLogsCell_.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "ChannelStatsTable.ViewLogs")});
			this.channelLogsCell_.Font = new System.Drawing.Font("Times New Roman", 8.25F);
			this.channelLogsCell_.ForeColor = System.Drawing.Color.Transparent;
			this.channelLogsCell_.Location = new System.Drawing.Point(425, 0);
			this.channelLogsCell_.Multiline = true;
			this.channelLogsCell_.Name = "channelLogsCell_";
			this.channelLogsCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.channelLogsCell_.ParentStyleUsing.UseBorderColor = false;
			this.channelLogsCell_.ParentStyleUsing.UseFont = false;
			this.channelLogsCell_.ParentStyleUsing.UseForeColor = false;
			this.channelLogsCell_.Size = new System.Drawing.Size(100, 20);
			this.channelLogsCell_.StyleName = "MiddleStyleRight";
			this.channelLogsCell_.Text = "channelLogsCell_";
			this.channelLogsCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.channelLogsCell_.Visible = false;
			this.channelLogsCell_.HtmlItemCreated += new DevExpress.XtraReports.UI.HtmlEventHandler(this.LogsCellHtmlItemCreated_);
			this.channelLogsCell_.BeforePrint += new System.Drawing.Printing.PrintEventHandler(this.LogsCellBeforePrint_);
			// 
			// xrTable3
			// 
			this.xrTable3.BorderColor = System.Drawing.Color.Transparent;
			this.xrTable3.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.xrTable3.KeepTogether = true;
			this.xrTable3.Location = new System.Drawing.Point(0, 17);
			this.xrTable3.Name = "xrTable3";
			this.xrTable3.ParentStyleUsing.UseBackColor = false;
			this.xrTable3.ParentStyleUsing.UseBorderColor = false;
			this.xrTable3.ParentStyleUsing.UseFont = false;
			this.xrTable3.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow4});
			this.xrTable3.Size = new System.Drawing.Size(425, 25);
			this.xrTable3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// xrTableRow4
			// 
			this.xrTableRow4.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.channelNameCell_});
			this.xrTableRow4.Name = "xrTableRow4";
			this.xrTableRow4.Size = new System.Drawing.Size(425, 25);
			// 
			// channelNameCell_
			// 
			this.channelNameCell_.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "ChannelStatsTable.Channel")});
			this.channelNameCell_.Location = new System.Drawing.Point(0, 0);
			this.channelNameCell_.Multiline = true;
			this.channelNameCell_.Name = "channelNameCell_";
			this.channelNameCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.channelNameCell_.Size = new System.Drawing.Size(425, 25);
			this.channelNameCell_.StyleName = "TotalStyle";
			this.channelNameCell_.Text = "channelNameCell_";
			this.channelNameCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// xrTable5
			// 
			this.xrTable5.BorderColor = System.Drawing.Color.Transparent;
			this.xrTable5.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTable5.CanGrow = false;
            this.xrTable5.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.xrTable5.ForeColor = System.Drawing.SystemColors.Window;
			this.xrTable5.KeepTogether = true;
			this.xrTable5.Location = new System.Drawing.Point(0, 42);
			this.xrTable5.Name = "xrTable5";
			this.xrTable5.ParentStyleUsing.UseBackColor = false;
			this.xrTable5.ParentStyleUsing.UseBorderColor = false;
			this.xrTable5.ParentStyleUsing.UseBorders = false;
			this.xrTable5.ParentStyleUsing.UseFont = false;
			this.xrTable5.ParentStyleUsing.UseForeColor = false;
			this.xrTable5.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow6});
			this.xrTable5.Size = new System.Drawing.Size(525, 24);
			this.xrTable5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// xrTableRow6
			// 
			this.xrTableRow6.CanGrow = false;
			this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.resultHeaderCell_,
            this.channelTotalHeaderCell_,
            this.channelLogsHeaderCell_});
			this.xrTableRow6.Name = "xrTableRow6";
			this.xrTableRow6.Size = new System.Drawing.Size(525, 24);

			// 
			// resultHeaderCell_
			// 
			this.resultHeaderCell_.CanGrow = false;
			this.resultHeaderCell_.Location = new System.Drawing.Point(0, 0);
			this.resultHeaderCell_.Multiline = true;
			this.resultHeaderCell_.Name = "resultHeaderCell_";
			this.resultHeaderCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.resultHeaderCell_.Size = new System.Drawing.Size(325, 24);
			this.resultHeaderCell_.StyleName = "HeaderStyle";
			this.resultHeaderCell_.Text = "Data Classification Results - text";
			this.resultHeaderCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// channelTotalHeaderCell_
			// 
			this.channelTotalHeaderCell_.CanGrow = false;
			this.channelTotalHeaderCell_.Location = new System.Drawing.Point(325, 0);
			this.channelTotalHeaderCell_.Multiline = true;
			this.channelTotalHeaderCell_.Name = "channelTotalHeaderCell_";
			this.channelTotalHeaderCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.channelTotalHeaderCell_.Size = new System.Drawing.Size(100, 24);
			this.channelTotalHeaderCell_.StyleName = "HeaderStyle";
			this.channelTotalHeaderCell_.Text = "Total";
			this.channelTotalHeaderCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// channelLogsHeaderCell_
			// 
			this.channelLogsHeaderCell_.CanGrow = false;
			this.channelLogsHeaderCell_.ForeColor = System.Drawing.Color.Transparent;
			this.channelLogsHeaderCell_.Location = new System.Drawing.Point(425, 0);
			this.channelLogsHeaderCell_.Multiline = true;
			this.channelLogsHeaderCell_.Name = "channelLogsHeaderCell_";
			this.channelLogsHeaderCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.channelLogsHeaderCell_.ParentStyleUsing.UseForeColor = false;
			this.channelLogsHeaderCell_.Size = new System.Drawing.Size(100, 24);
			this.channelLogsHeaderCell_.StyleName = "HeaderStyle";
			this.channelLogsHeaderCell_.Text = "View Logs";
			this.channelLogsHeaderCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.channelLogsHeaderCell_.Visible = false;
			// 
			// _xrTableDetails
			// 
            this._xrTableDetails.BorderColor = System.Drawing.Color.Transparent;
			this._xrTableDetails.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._xrTableDetails.KeepTogether = true;
			this._xrTableDetails.Location = new System.Drawing.Point(0, 741);
			this._xrTableDetails.Name = "_xrTableDetails";
			this._xrTableDetails.ParentStyleUsing.UseBackColor = false;
			this._xrTableDetails.ParentStyleUsing.UseBorderColor = false;
			this._xrTableDetails.ParentStyleUsing.UseFont = false;
			this._xrTableDetails.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow2});
			this._xrTableDetails.Size = new System.Drawing.Size(525, 20);
			this._xrTableDetails.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// xrTableRow2
			// 
			this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.totalMatchedCaptionCell_,
            this.totalMatchedAccuracyValCell_,
            this.matchedRatioValCell_});
			this.xrTableRow2.Name = "xrTableRow2";
			this.xrTableRow2.Size = new System.Drawing.Size(525, 20);
			// 
			// totalMatchedCaptionCell_
			// 
			this.totalMatchedCaptionCell_.BackColor = System.Drawing.Color.LightGray;
			this.totalMatchedCaptionCell_.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(134)), ((System.Byte)(134)));
			this.totalMatchedCaptionCell_.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.totalMatchedCaptionCell_.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold);
			this.totalMatchedCaptionCell_.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(176)), ((System.Byte)(80)));
			this.totalMatchedCaptionCell_.Location = new System.Drawing.Point(0, 0);
			this.totalMatchedCaptionCell_.Multiline = true;
			this.totalMatchedCaptionCell_.Name = "totalMatchedCaptionCell_";
			this.totalMatchedCaptionCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.totalMatchedCaptionCell_.ParentStyleUsing.UseBackColor = false;
			this.totalMatchedCaptionCell_.ParentStyleUsing.UseBorderColor = false;
			this.totalMatchedCaptionCell_.ParentStyleUsing.UseBorders = false;
			this.totalMatchedCaptionCell_.ParentStyleUsing.UseFont = false;
			this.totalMatchedCaptionCell_.ParentStyleUsing.UseForeColor = false;
			this.totalMatchedCaptionCell_.Size = new System.Drawing.Size(325, 20);
			this.totalMatchedCaptionCell_.Text = "Successful matches text";
			this.totalMatchedCaptionCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// totalMatchedAccuracyValCell_
			// 
			this.totalMatchedAccuracyValCell_.Location = new System.Drawing.Point(325, 0);
			this.totalMatchedAccuracyValCell_.Multiline = true;
			this.totalMatchedAccuracyValCell_.Name = "totalMatchedAccuracyValCell_";
			this.totalMatchedAccuracyValCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.totalMatchedAccuracyValCell_.Size = new System.Drawing.Size(100, 20);
			this.totalMatchedAccuracyValCell_.StyleName = "MiddleStyle";
			this.totalMatchedAccuracyValCell_.Text = "totalMatchedAccuracyValCell_";
			this.totalMatchedAccuracyValCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.totalMatchedAccuracyValCell_.BeforePrint += new System.Drawing.Printing.PrintEventHandler(this.TotalMatchedAccuracyValCellBeforePrint);
			// 
			// matchedRatioValCell_
			// 
			this.matchedRatioValCell_.BorderColor = System.Drawing.Color.Transparent;
			this.matchedRatioValCell_.Font = new System.Drawing.Font("Times New Roman", 8.25F);
			this.matchedRatioValCell_.ForeColor = System.Drawing.Color.Transparent;
			this.matchedRatioValCell_.Location = new System.Drawing.Point(425, 0);
			this.matchedRatioValCell_.Multiline = true;
			this.matchedRatioValCell_.Name = "matchedRatioValCell_";
			this.matchedRatioValCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.matchedRatioValCell_.ParentStyleUsing.UseBorderColor = false;
			this.matchedRatioValCell_.ParentStyleUsing.UseFont = false;
			this.matchedRatioValCell_.ParentStyleUsing.UseForeColor = false;
			this.matchedRatioValCell_.Size = new System.Drawing.Size(100, 20);
			this.matchedRatioValCell_.StyleName = "MiddleStyleRight";
			this.matchedRatioValCell_.Text = "% text";
			this.matchedRatioValCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.matchedRatioValCell_.BeforePrint += new System.Drawing.Printing.PrintEventHandler(this.MatchedRatioValCellBeforePrint_);
			// 
			// dataClassificationAccuracyReportDS1
			// 
			this.dataClassificationAccuracyReportDS1.DataSetName = "DataClassificationAccuracyReportDS";
			this.dataClassificationAccuracyReportDS1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			// evenStyleLarge
			// 
			this.evenStyleLarge.BackColor = System.Drawing.Color.WhiteSmoke;
			this.evenStyleLarge.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(134)), ((System.Byte)(134)));
			this.evenStyleLarge.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.evenStyleLarge.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.evenStyleLarge.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.evenStyleLarge.Name = "evenStyleLarge";
			this.evenStyleLarge.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// MiddleStyle
			// 
			this.MiddleStyle.BackColor = System.Drawing.Color.LightGray;
			this.MiddleStyle.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(134)), ((System.Byte)(134)));
			this.MiddleStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.MiddleStyle.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold);
			this.MiddleStyle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.MiddleStyle.Name = "MiddleStyle";
			this.MiddleStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// evenStyle
			// 
			this.evenStyle.BackColor = System.Drawing.Color.WhiteSmoke;
			this.evenStyle.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(134)), ((System.Byte)(134)));
			this.evenStyle.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.evenStyle.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.evenStyle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.evenStyle.Name = "evenStyle";
			this.evenStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// oddStyle
			// 
			this.oddStyle.BackColor = System.Drawing.Color.White;
			this.oddStyle.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(134)), ((System.Byte)(134)));
			this.oddStyle.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.oddStyle.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.oddStyle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.oddStyle.Name = "oddStyle";
			this.oddStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// HeaderStyle
			// 
			this.HeaderStyle.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(134)), ((System.Byte)(134)));
			this.HeaderStyle.BorderColor = System.Drawing.Color.Black;
			this.HeaderStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.HeaderStyle.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold);
			this.HeaderStyle.ForeColor = System.Drawing.Color.White;
			this.HeaderStyle.Name = "HeaderStyle";
			this.HeaderStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// TotalStyle
			// 
			this.TotalStyle.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(215)), ((System.Byte)(228)), ((System.Byte)(188)));
			this.TotalStyle.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(134)), ((System.Byte)(134)));
			this.TotalStyle.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.TotalStyle.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Bold);
			this.TotalStyle.ForeColor = System.Drawing.Color.Black;
			this.TotalStyle.Name = "TotalStyle";
			this.TotalStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// ChannelStyle
			// 
			this.ChannelStyle.BackColor = System.Drawing.SystemColors.Desktop;
            this.ChannelStyle.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold);
			this.ChannelStyle.ForeColor = System.Drawing.Color.White;
			this.ChannelStyle.Name = "ChannelStyle";
			this.ChannelStyle.Borders = BorderSide.Top|BorderSide.Right|BorderSide.Left;
			this.ChannelStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// ReportHeader
			// 
			this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable2,
			this.xrTable4,
			this._xrTableDetails,
			this.xrTable1,
			this.xrDescription,
			this.xrSubtitle,
			this.xrLine1,
			this.mainChart_,
			this.xrTimeSubtitle,
			this.xrTitle});
			this.ReportHeader.Height = 822;
			this.ReportHeader.Name = "ReportHeader";
			// 
			// xrTable2
			// 
			this.xrTable2.BorderColor = System.Drawing.Color.Transparent;
            this.xrTable2.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.xrTable2.KeepTogether = true;
			this.xrTable2.Location = new System.Drawing.Point(0, 761);
			this.xrTable2.Name = "xrTable2";
			this.xrTable2.ParentStyleUsing.UseBackColor = false;
			this.xrTable2.ParentStyleUsing.UseBorderColor = false;
			this.xrTable2.ParentStyleUsing.UseFont = false;
			this.xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow1});
			this.xrTable2.Size = new System.Drawing.Size(525, 20);
			this.xrTable2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// xrTableRow1
			// 
			this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.totalRemovedCaptionCell_,
            this.totalRemovedAccuracyValCell_,
            this.removedRatioValCell_});
			this.xrTableRow1.Name = "xrTableRow1";
			this.xrTableRow1.Size = new System.Drawing.Size(525, 20);
			// 
			// totalRemovedCaptionCell_
			// 
			this.totalRemovedCaptionCell_.BackColor = System.Drawing.Color.LightGray;
			this.totalRemovedCaptionCell_.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(134)), ((System.Byte)(134)));
			this.totalRemovedCaptionCell_.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.totalRemovedCaptionCell_.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold);
			this.totalRemovedCaptionCell_.ForeColor = System.Drawing.Color.Red;
			this.totalRemovedCaptionCell_.Location = new System.Drawing.Point(0, 0);
			this.totalRemovedCaptionCell_.Multiline = true;
			this.totalRemovedCaptionCell_.Name = "totalRemovedCaptionCell_";
			this.totalRemovedCaptionCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.totalRemovedCaptionCell_.ParentStyleUsing.UseBackColor = false;
			this.totalRemovedCaptionCell_.ParentStyleUsing.UseBorderColor = false;
			this.totalRemovedCaptionCell_.ParentStyleUsing.UseBorders = false;
			this.totalRemovedCaptionCell_.ParentStyleUsing.UseFont = false;
			this.totalRemovedCaptionCell_.ParentStyleUsing.UseForeColor = false;
			this.totalRemovedCaptionCell_.Size = new System.Drawing.Size(325, 20);
			this.totalRemovedCaptionCell_.Text = "Removed by User text with desc";
			this.totalRemovedCaptionCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// totalRemovedAccuracyValCell_
			// 
			this.totalRemovedAccuracyValCell_.Location = new System.Drawing.Point(325, 0);
			this.totalRemovedAccuracyValCell_.Multiline = true;
			this.totalRemovedAccuracyValCell_.Name = "totalRemovedAccuracyValCell_";
			this.totalRemovedAccuracyValCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.totalRemovedAccuracyValCell_.Size = new System.Drawing.Size(100, 20);
			this.totalRemovedAccuracyValCell_.StyleName = "MiddleStyle";
			this.totalRemovedAccuracyValCell_.Text = "totalRemovedAccuracyValCell_";
			this.totalRemovedAccuracyValCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.totalRemovedAccuracyValCell_.BeforePrint += new System.Drawing.Printing.PrintEventHandler(this.TotalRemovedAccuracyValCellBeforePrint);
			// 
			// removedRatioValCell_
			// 
			this.removedRatioValCell_.BorderColor = System.Drawing.Color.Transparent;
			this.removedRatioValCell_.Font = new System.Drawing.Font("Times New Roman", 8.25F);
			this.removedRatioValCell_.ForeColor = System.Drawing.Color.Transparent;
			this.removedRatioValCell_.Location = new System.Drawing.Point(425, 0);
			this.removedRatioValCell_.Multiline = true;
			this.removedRatioValCell_.Name = "removedRatioValCell_";
			this.removedRatioValCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.removedRatioValCell_.ParentStyleUsing.UseBorderColor = false;
			this.removedRatioValCell_.ParentStyleUsing.UseFont = false;
			this.removedRatioValCell_.ParentStyleUsing.UseForeColor = false;
			this.removedRatioValCell_.Size = new System.Drawing.Size(100, 20);
			this.removedRatioValCell_.StyleName = "MiddleStyleRight";
			this.removedRatioValCell_.Text = "% text";
			this.removedRatioValCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.removedRatioValCell_.BeforePrint += new System.Drawing.Printing.PrintEventHandler(this.RemovedRatioValCellBeforePrint_);
			// 
			// xrTable4
			// 
		    this.xrTable4.BorderColor = System.Drawing.Color.Transparent;
			this.xrTable4.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.xrTable4.KeepTogether = true;
			this.xrTable4.Location = new System.Drawing.Point(0, 781);
			this.xrTable4.Name = "xrTable4";
			this.xrTable4.ParentStyleUsing.UseBackColor = false;
			this.xrTable4.ParentStyleUsing.UseBorderColor = false;
			this.xrTable4.ParentStyleUsing.UseFont = false;
			this.xrTable4.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow5});
			this.xrTable4.Size = new System.Drawing.Size(425, 20);
			this.xrTable4.StyleName = "TotalStyle";
			this.xrTable4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// xrTableRow5
			// 
			this.xrTableRow5.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.accuracyResultTotalCell_,
            this.accuracyResultTotalValCell_});
			this.xrTableRow5.Name = "xrTableRow5";
			this.xrTableRow5.Size = new System.Drawing.Size(425, 20);
			// 
			// accuracyResultTotalCell_
			// 
			this.accuracyResultTotalCell_.Location = new System.Drawing.Point(0, 0);
			this.accuracyResultTotalCell_.Multiline = true;
			this.accuracyResultTotalCell_.Name = "accuracyResultTotalCell_";
			this.accuracyResultTotalCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.accuracyResultTotalCell_.Size = new System.Drawing.Size(325, 20);
			this.accuracyResultTotalCell_.StyleName = "TotalStyle";
			this.accuracyResultTotalCell_.Text = "Total num of inc - text";
			this.accuracyResultTotalCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// accuracyResultTotalValCell_
			// 
			this.accuracyResultTotalValCell_.Location = new System.Drawing.Point(325, 0);
			this.accuracyResultTotalValCell_.Multiline = true;
			this.accuracyResultTotalValCell_.Name = "accuracyResultTotalValCell_";
			this.accuracyResultTotalValCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.accuracyResultTotalValCell_.Size = new System.Drawing.Size(100, 20);
			this.accuracyResultTotalValCell_.StyleName = "TotalStyle";
			this.accuracyResultTotalValCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.accuracyResultTotalValCell_.BeforePrint += new System.Drawing.Printing.PrintEventHandler(this.AccuracyResultTotalValCellBeforePrint_);
			// 
			// xrTable1
			// 
			this.xrTable1.BorderColor = System.Drawing.Color.Transparent;
			this.xrTable1.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTable1.CanGrow = false;
		    this.xrTable1.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.xrTable1.ForeColor = System.Drawing.SystemColors.Window;
			this.xrTable1.KeepTogether = true;
			this.xrTable1.Location = new System.Drawing.Point(0, 717);
			this.xrTable1.Name = "xrTable1";
			this.xrTable1.ParentStyleUsing.UseBackColor = false;
			this.xrTable1.ParentStyleUsing.UseBorderColor = false;
			this.xrTable1.ParentStyleUsing.UseBorders = false;
			this.xrTable1.ParentStyleUsing.UseFont = false;
			this.xrTable1.ParentStyleUsing.UseForeColor = false;
			this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow3});
			this.xrTable1.Size = new System.Drawing.Size(525, 24);
			this.xrTable1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// xrTableRow3
			// 
			this.xrTableRow3.CanGrow = false;
			this.xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.accuracyCaptionCell_,
            this.totalAccuracyCaptionCell_,
            this.ratioCaptionCell_});
			this.xrTableRow3.Name = "xrTableRow3";
			this.xrTableRow3.Size = new System.Drawing.Size(525, 24);
			// 
			// accuracyCaptionCell_
			// 
			this.accuracyCaptionCell_.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(127)), ((System.Byte)(127)), ((System.Byte)(127)));
			this.accuracyCaptionCell_.BorderColor = System.Drawing.Color.Black;
			this.accuracyCaptionCell_.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.accuracyCaptionCell_.CanGrow = false;
			this.accuracyCaptionCell_.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold);
			this.accuracyCaptionCell_.ForeColor = System.Drawing.Color.White;
			this.accuracyCaptionCell_.Location = new System.Drawing.Point(0, 0);
			this.accuracyCaptionCell_.Multiline = true;
			this.accuracyCaptionCell_.Name = "accuracyCaptionCell_";
			this.accuracyCaptionCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.accuracyCaptionCell_.ParentStyleUsing.UseBackColor = false;
			this.accuracyCaptionCell_.ParentStyleUsing.UseBorderColor = false;
			this.accuracyCaptionCell_.ParentStyleUsing.UseBorders = false;
			this.accuracyCaptionCell_.ParentStyleUsing.UseFont = false;
			this.accuracyCaptionCell_.ParentStyleUsing.UseForeColor = false;
			this.accuracyCaptionCell_.Size = new System.Drawing.Size(325, 24);
			this.accuracyCaptionCell_.StyleName = "HeaderStyle";
			this.accuracyCaptionCell_.Text = "Classification Accuracy-text";
			this.accuracyCaptionCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// totalAccuracyCaptionCell_
			// 
			this.totalAccuracyCaptionCell_.CanGrow = false;
			this.totalAccuracyCaptionCell_.Location = new System.Drawing.Point(325, 0);
			this.totalAccuracyCaptionCell_.Multiline = true;
			this.totalAccuracyCaptionCell_.Name = "totalAccuracyCaptionCell_";
			this.totalAccuracyCaptionCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.totalAccuracyCaptionCell_.Size = new System.Drawing.Size(100, 24);
			this.totalAccuracyCaptionCell_.StyleName = "HeaderStyle";
			this.totalAccuracyCaptionCell_.Text = "Total-text";
			this.totalAccuracyCaptionCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// ratioCaptionCell_
			// 
			this.ratioCaptionCell_.CanGrow = false;
			this.ratioCaptionCell_.ForeColor = System.Drawing.Color.Transparent;
			this.ratioCaptionCell_.Location = new System.Drawing.Point(425, 0);
			this.ratioCaptionCell_.Multiline = true;
			this.ratioCaptionCell_.Name = "ratioCaptionCell_";
			this.ratioCaptionCell_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.ratioCaptionCell_.ParentStyleUsing.UseForeColor = false;
			this.ratioCaptionCell_.Size = new System.Drawing.Size(100, 24);
			this.ratioCaptionCell_.StyleName = "HeaderStyle";
			this.ratioCaptionCell_.Text = "ratio-text";
			this.ratioCaptionCell_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// xrDescription
			// 
			this.xrDescription.Font = new System.Drawing.Font("Arial Unicode MS", 12F);
			this.xrDescription.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.xrDescription.Location = new System.Drawing.Point(0, 108);
			this.xrDescription.Multiline = true;
			this.xrDescription.Name = "xrDescription";
			this.xrDescription.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.xrDescription.ParentStyleUsing.UseFont = false;
			this.xrDescription.ParentStyleUsing.UseForeColor = false;
			this.xrDescription.Size = new System.Drawing.Size(500, 25);
			this.xrDescription.Text = "xrDescription";
			this.xrDescription.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// xrSubtitle
			// 
			this.xrSubtitle.Font = new System.Drawing.Font("Arial Unicode MS", 12F, System.Drawing.FontStyle.Bold);
			this.xrSubtitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(239)), ((System.Byte)(114)), ((System.Byte)(3)));
			this.xrSubtitle.Location = new System.Drawing.Point(0, 50);
			this.xrSubtitle.Multiline = true;
			this.xrSubtitle.Name = "xrSubtitle";
			this.xrSubtitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.xrSubtitle.ParentStyleUsing.UseFont = false;
			this.xrSubtitle.ParentStyleUsing.UseForeColor = false;
			this.xrSubtitle.Size = new System.Drawing.Size(500, 25);
			this.xrSubtitle.Text = "xrSubtitle";
			this.xrSubtitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// xrLine1
			// 
            this.xrLine1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(189)), ((System.Byte)(207)), ((System.Byte)(132)));
			this.xrLine1.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			this.xrLine1.Location = new System.Drawing.Point(0, 33);
			this.xrLine1.Name = "xrLine1";
			this.xrLine1.ParentStyleUsing.UseForeColor = false;
			this.xrLine1.Size = new System.Drawing.Size(483, 9);
			// 
			// mainChart_
			// 
			this.mainChart_.AppearanceName = "In A Fog";
			this.mainChart_.DataSource = this.dataClassificationAccuracyReportDS1;
			xyDiagram3D1.AxisX.Label.Position = DevExpress.XtraCharts.AxisLabel3DPosition.Left;
			xyDiagram3D1.AxisX.Label.Angle = 315;
			xyDiagram3D1.AxisX.Label.Font = new Font("Arial Unicode MS", 8F);
			xyDiagram3D1.AxisX.Label.Antialiasing = true;
			xyDiagram3D1.AxisX.Range.SideMarginsEnabled = true;
			xyDiagram3D1.AxisY.Label.Visible = false;
			xyDiagram3D1.AxisY.Range.SideMarginsEnabled = true;
			xyDiagram3D1.AxisY.NumericOptions.Format = DevExpress.XtraCharts.NumericFormat.Number;
			xyDiagram3D1.AxisY.NumericOptions.Precision = 0;
			xyDiagram3D1.RotationType = DevExpress.XtraCharts.RotationType.UseAngles;
			xyDiagram3D1.RotationAngleX = 4;
			xyDiagram3D1.RotationAngleY = 0;
			xyDiagram3D1.RotationAngleZ = 270;
			xyDiagram3D1.PerspectiveAngle = 20;
			this.mainChart_.Diagram = xyDiagram3D1;
			this.mainChart_.Legend.AlignmentHorizontal = DevExpress.XtraCharts.LegendAlignmentHorizontal.Center;
			this.mainChart_.Legend.AlignmentVertical = DevExpress.XtraCharts.LegendAlignmentVertical.Bottom;
			this.mainChart_.Legend.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F);
			this.mainChart_.Legend.EquallySpacedItems = false;
			this.mainChart_.Legend.Direction = DevExpress.XtraCharts.LegendDirection.LeftToRight;
			this.mainChart_.Location = new System.Drawing.Point(0, 133);
			this.mainChart_.Name = "mainChart_";
			this.mainChart_.PaletteName = "Palette 2";
			this.mainChart_.PaletteRepository.Add("Palette 1", palette1);
			this.mainChart_.PaletteRepository.Add("Palette 2", palette2);
			this.mainChart_.ParentStyleUsing.UseBackColor = false;
			this.mainChart_.ParentStyleUsing.UseBorderColor = false;
			this.mainChart_.ParentStyleUsing.UseBorders = false;
            series1.Name = "matched_";
            series1.ArgumentDataMember = "MainChartsTable.Channel";
            series1.View = sideBySideBar3DSeriesView1;
            series1.ValueDataMembersSerializable = "MainChartsTable.Matched";
            bar3DSeriesLabel1.HiddenSerializableString = "to be serialized";
            bar3DSeriesLabel1.Visible = true;
            bar3DSeriesLabel1.TextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            bar3DSeriesLabel1.BackColor = System.Drawing.Color.Transparent;
            bar3DSeriesLabel1.Font = new System.Drawing.Font("Arial Unicode MS", 8F);
            bar3DSeriesLabel1.Border.Visible = false;
            bar3DSeriesLabel1.LineLength = 20;
            bar3DSeriesLabel1.LineColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            series1.Label = bar3DSeriesLabel1;
            pointOptions1.HiddenSerializableString = "to be serialized";
            pointOptions1.ValueNumericOptions.Format = DevExpress.XtraCharts.NumericFormat.Number;
            pointOptions1.ValueNumericOptions.Precision = 0;
            series1.PointOptions = pointOptions1;
            series1.PointOptionsTypeName = "PointOptions";
            series2.Name = "removed_";
            series2.ArgumentDataMember = "MainChartsTable.Channel";
            series2.View = sideBySideBar3DSeriesView2;
            series2.ValueDataMembersSerializable = "MainChartsTable.Removed";
            bar3DSeriesLabel2.HiddenSerializableString = "to be serialized";
            bar3DSeriesLabel2.Visible = true;
            bar3DSeriesLabel2.TextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            bar3DSeriesLabel2.BackColor = System.Drawing.Color.Transparent;
            bar3DSeriesLabel2.Font = new System.Drawing.Font("Arial Unicode MS", 8F);
            bar3DSeriesLabel2.Border.Visible = false;
            bar3DSeriesLabel2.LineLength = 20;
            bar3DSeriesLabel2.LineColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            series2.Label = bar3DSeriesLabel2;
            pointOptions2.HiddenSerializableString = "to be serialized";
            pointOptions2.ValueNumericOptions.Format = DevExpress.XtraCharts.NumericFormat.Number;
            pointOptions2.ValueNumericOptions.Precision = 0;
            series2.PointOptions = pointOptions2;
            series2.PointOptionsTypeName = "PointOptions";
            series3.Name = "added_";
            series3.ArgumentDataMember = "MainChartsTable.Channel";
            series3.View = sideBySideBar3DSeriesView3;
            series3.ValueDataMembersSerializable = "MainChartsTable.Added";
            bar3DSeriesLabel3.HiddenSerializableString = "to be serialized";
            bar3DSeriesLabel3.Visible = true;
            bar3DSeriesLabel3.TextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            bar3DSeriesLabel3.BackColor = System.Drawing.Color.Transparent;
            bar3DSeriesLabel3.Font = new System.Drawing.Font("Arial Unicode MS", 8F);
            bar3DSeriesLabel3.Border.Visible = false;
            bar3DSeriesLabel3.LineLength = 20;
            bar3DSeriesLabel3.LineColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            series3.Label = bar3DSeriesLabel3;
            pointOptions3.HiddenSerializableString = "to be serialized";
            pointOptions3.ValueNumericOptions.Format = DevExpress.XtraCharts.NumericFormat.Number;
            pointOptions3.ValueNumericOptions.Precision = 0;
            series3.PointOptions = pointOptions3;
            series3.PointOptionsTypeName = "PointOptions";
            this.mainChart_.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
        		series1,
        		series2,
        		series3};
            bar3DSeriesLabel4.HiddenSerializableString = "to be serialized";
            bar3DSeriesLabel4.Visible = true;
            this.mainChart_.SeriesTemplate.Label = bar3DSeriesLabel4;
            this.mainChart_.SeriesTemplate.PointOptionsTypeName = "PointOptions";
            this.mainChart_.SeriesTemplate.View = sideBySideBar3DSeriesView4;
			this.mainChart_.Size = new System.Drawing.Size(567, 550);
			// 
			// xrTimeSubtitle
			// 
			this.xrTimeSubtitle.Font = new System.Drawing.Font("Arial Unicode MS", 12F, System.Drawing.FontStyle.Bold);
			this.xrTimeSubtitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(239)), ((System.Byte)(114)), ((System.Byte)(3)));
			this.xrTimeSubtitle.Location = new System.Drawing.Point(0, 75);
			this.xrTimeSubtitle.Multiline = true;
			this.xrTimeSubtitle.Name = "xrTimeSubtitle";
			this.xrTimeSubtitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.xrTimeSubtitle.ParentStyleUsing.UseFont = false;
			this.xrTimeSubtitle.ParentStyleUsing.UseForeColor = false;
			this.xrTimeSubtitle.Size = new System.Drawing.Size(500, 25);
			this.xrTimeSubtitle.Text = "xrTimeSubtitle";
			this.xrTimeSubtitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// xrTitle
			// 
			this.xrTitle.Font = new System.Drawing.Font("Arial Unicode MS", 14.25F, System.Drawing.FontStyle.Bold);
			this.xrTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.xrTitle.Location = new System.Drawing.Point(18, 0);
			this.xrTitle.Multiline = true;
			this.xrTitle.Name = "xrTitle";
			this.xrTitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			this.xrTitle.ParentStyleUsing.UseFont = false;
			this.xrTitle.ParentStyleUsing.UseForeColor = false;
			this.xrTitle.Size = new System.Drawing.Size(442, 25);
			this.xrTitle.Text = "xrTitle";
			this.xrTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// MiddleStyleRight
			// 
			this.MiddleStyleRight.BackColor = System.Drawing.Color.LightGray;
			this.MiddleStyleRight.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(134)), ((System.Byte)(134)));
			this.MiddleStyleRight.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.MiddleStyleRight.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Bold);
			this.MiddleStyleRight.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.MiddleStyleRight.Name = "MiddleStyleRight";
			this.MiddleStyleRight.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// GroupHeader1
			// 
			this.GroupHeader1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable5,
            this.xrTable3});
			this.GroupHeader1.GroupFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] {
			new DevExpress.XtraReports.UI.GroupField("Channel", DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending)});
			this.GroupHeader1.Height = 66;
			this.GroupHeader1.Name = "GroupHeader1";
			// 
			// PageFooter
			// 
			this.PageFooter.Height = 20;
			this.PageFooter.Name = "PageFooter";
			// 
			// totalStyle_
			// 
			this.totalStyle_.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(227)), ((System.Byte)(235)), ((System.Byte)(205)));
			this.totalStyle_.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(136)), ((System.Byte)(134)), ((System.Byte)(134)));
			this.totalStyle_.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.totalStyle_.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Bold);
			this.totalStyle_.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.totalStyle_.Name = "totalStyle_";
			// 
			// DataClassificationAccuracyReportLayout
			// 
			this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.ReportHeader,
            this.TopMargin,
            this.GroupHeader1,
            this.PageFooter});
			this.DataMember = "ChannelStatsTable";
			this.DataSource = this.dataClassificationAccuracyReportDS1;
			this.ExportOptions.Csv.EncodingType = DevExpress.XtraPrinting.EncodingType.UTF8;
			this.ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.SingleFilePageByPage;
			this.ExportOptions.Image.Format = System.Drawing.Imaging.ImageFormat.Jpeg;
			this.ExportOptions.Pdf.Compressed = false;
			this.ExportOptions.Xls.UseNativeFormat = false;
			this.Margins = new System.Drawing.Printing.Margins(100, 100, 81, 100);
			this.StyleSheet.AddRange(new DevExpress.XtraReports.UI.XRControlStyle[] {
            this.evenStyleLarge,
            oddStyleLarge,
            this.MiddleStyle,
            this.evenStyle,
            this.oddStyle,
            this.HeaderStyle,
            this.TotalStyle,
            this.ChannelStyle,
            this.MiddleStyleRight,
            this.totalStyle_});
			((System.ComponentModel.ISupportInitialize)(this.emptyReport_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._xrTableDetails)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataClassificationAccuracyReportDS1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(xyDiagram3D1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(sideBySideBar3DSeriesView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(bar3DSeriesLabel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(series1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(sideBySideBar3DSeriesView2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(bar3DSeriesLabel2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(series2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(sideBySideBar3DSeriesView3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(bar3DSeriesLabel3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(series3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(sideBySideBar3DSeriesView4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(bar3DSeriesLabel4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mainChart_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		#endregion
	}
}
