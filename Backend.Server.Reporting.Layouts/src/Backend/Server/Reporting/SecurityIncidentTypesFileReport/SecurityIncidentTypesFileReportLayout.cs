/*
 * Builds a DevExpress report that shows security incident types from a DataSet. The report header
 * holds the localized titles, a 3D stacked bar chart of TopSecurityTypes (a blocked series and an
 * allowed series) and the column headers. The detail band prints one row per AllSecurityData
 * record, and a nested detail report lists that record's AllSecurityTypes child rows. A subreport
 * sits in the report footer and receives the same DataSet and captions as this layout. In HTML
 * output, the Users cell and the view-logs cell become links built from each row's "Index" column,
 * which the BeforePrint handlers supply through each cell's Tag.
 */
using System;
using System.Data;
using System.Drawing.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace Caltavex.Backend.Server.Reporting.SecurityIncidentTypesFileReport
{
    public class SecurityIncidentTypesFileReportLayout : BaseReportLayout
    {
        /// <summary>
        /// Designer container. Dispose(bool) disposes it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private XRTable _xrTableDetails;
        private XRTableRow xrTableRow2;
        private XRTableCell xrTableCell8;
        private XRTableCell xrTableCell10;
        private XRTableCell xrTableCell12;
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport;
        private DevExpress.XtraReports.UI.DetailBand Detail1;
        private XRTable xrTable2;
        private XRTableRow xrTableRow1;
        private XRTableCell xrTableCell20;
        private XRTableCell xrTableCell22;
        private XRTableCell xrTableCell7;
        private XRTableCell xrTableCell9;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        private XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private XRTable xrTable1;
        private XRTableRow xrTableRow3;
        private XRTableCell xrTableCell1;
        private XRTableCell xrTableCell2;
        private XRTableCell xrTableCell3;
        private XRTableCell xrTableCell4;
        private XRTableCell xrTableCell5;
        private XRLine xrLine1;
        private XRLabel xrDescription;
        private XRLabel xrSubtitle;
        private XRLabel xrTitle;
        private XRChart xrChart1;
        private XRControlStyle HeaderStyle;
        private XRControlStyle oddStyle;
        private XRControlStyle evenStyle;
        private XRLabel xrTimeSubtitle;
        private XRControlStyle evenStyleRight;
        private XRControlStyle oddStyleRight;
        private XRControlStyle MiddleStyle;
        private XRTableCell xrTableCell11;
        private XRTableCell xrTableCell6;
        private XRSubreport xrSubreport1;
        /// <summary>
        /// This is the ReportSource of xrSubreport1. SetLocalizedCaptions and Dispose cast that
        /// ReportSource to BaseSubReportLayout, so it must derive from that type.
        /// </summary>
        private SecurityIncidentTypesFileSubReport securityIncidentTypesFileSubReport1;
        /// <summary>
        /// Design-time schema shared by the report (DataMember "AllSecurityData"), the DetailReport
        /// band and the chart.
        /// </summary>
        private SecurityIncidentTypesFileReportDS securityIncidentTypesReportDS1;
        private XRTableCell xrTableCell13;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;

        public SecurityIncidentTypesFileReportLayout()
        {
            InitializeComponent();
        }

        public override void SetReportDatasource(DataSet ds)
        {
            // The logo is replaced only when key 0 exists. Its entry must be a MemoryStream, or
            // the cast throws.
            if (logoImagesHt_.Contains(0))
            {
                xrPictureBox1.Image = System.Drawing.Image.FromStream((System.IO.MemoryStream)logoImagesHt_[0]);
            }

            ((DevExpress.XtraReports.UI.SubreportBase)xrSubreport1).ReportSource.DataSource = ds;
            // The subreport has already been given the same DataSet at this point, so the footer
            // and the main bands read one data set.
            base.SetReportDatasource(ds);
        }

        public override void SetLocalizedCaptions(System.Collections.IDictionary captions)
        {
            xrTitle.Text = captions[ReportCaptionKeys.TITLE].ToString();
            xrSubtitle.Text = captions[ReportCaptionKeys.SUBTITLE].ToString();
            xrTimeSubtitle.Text = captions[ReportCaptionKeys.TIME_SUBTITLE].ToString();
            xrDescription.Text = captions[ReportCaptionKeys.DESCRIPTION].ToString();
            xrTableCell1.Text = captions[ReportCaptionKeys.LABEL1].ToString();
            xrTableCell2.Text = captions[ReportCaptionKeys.LABEL2].ToString();
            xrTableCell3.Text = captions[ReportCaptionKeys.LABEL3].ToString();
            xrTableCell4.Text = captions[ReportCaptionKeys.LABEL4].ToString();
            xrTableCell5.Text = captions[ReportCaptionKeys.LABEL5].ToString();
            xrTableCell6.Text = captions[ReportCaptionKeys.LABEL6].ToString();
            // Series[0] is the blocked series and Series[1] the allowed series. Reordering the
            // series in the designer would swap the legend captions.
            xrChart1.Series[0].Name = captions[ReportCaptionKeys.LEGEND1].ToString();
            xrChart1.Series[1].Name = captions[ReportCaptionKeys.LEGEND2].ToString();
            // Forwards the same caption dictionary so the subreport localizes its own labels. Each
            // key used above must be present, or ToString on the missing value fails.
            BaseSubReportLayout subReport = (BaseSubReportLayout)xrSubreport1.ReportSource;
            subReport.SetLocalizedCaptions(captions);
            base.SetLocalizedCaptions(captions);
        }

        public override void GenerateHtml(string dirPath)
        {
            // The view-logs column (header cell 5 and detail cell 12) is hidden by default and
            // shown only while HTML is generated, so other exports omit it. With no finally block,
            // an exception from base.GenerateHtml leaves both cells visible.
            xrTableCell5.Visible = true;
            xrTableCell12.Visible = true;
            base.GenerateHtml(dirPath);
            xrTableCell5.Visible = false;
            xrTableCell12.Visible = false;
        }

        public override void Dispose()
        {
            // The subreport is not a band of this report, so it is disposed here before the base
            // disposal.
            BaseSubReportLayout subReport = (BaseSubReportLayout)xrSubreport1.ReportSource;
            subReport.Dispose();
            base.Dispose();
        }


        private void xrTableCell9_HtmlItemCreated(object sender, HtmlEventArgs e)
        {
            // Adds no link when the brick has no row or the row's Index is empty. For example,
            // Index 7 yields the link argument "7".
            if (e.Brick.Value != null && ((DataRowView)e.Brick.Value).Row["Index"].ToString() != string.Empty)
            {
                // Builds the Users cell's link with the HLINK1 code.
                HtmlItemCreateHandler(e, IdentifiersCodes.HLINK1, ((DataRowView)e.Brick.Value).Row["Index"].ToString());
            }
        }

        private void xrTableCell9_BeforePrint(object sender, PrintEventArgs e)
        {
            // Stores the current data row in Tag. The HtmlItemCreated handlers then cast
            // e.Brick.Value to DataRowView to read Index.
            if (sender != null)
            {
                ((XRLabel)sender).Tag = GetCurrentRow();
            }
        }

        private void xrTableCell12_BeforePrint(object sender, PrintEventArgs e)
        {
            // Same as the Users cell, so the view-logs cell's link can read the row's Index.
            if (sender != null)
            {
                ((XRLabel)sender).Tag = GetCurrentRow();
            }
        }

        private void xrTableCell12_HtmlItemCreated(object sender, HtmlEventArgs e)
        {
            if (e.Brick.Value != null && ((DataRowView)e.Brick.Value).Row["Index"].ToString() != string.Empty)
            {
                // Same check as the Users cell, but the link uses the HLINK2 code.
                HtmlItemCreateHandler(e, IdentifiersCodes.HLINK2, ((DataRowView)e.Brick.Value).Row["Index"].ToString());
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecurityIncidentTypesFileReportLayout));
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel1 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView1 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel2 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView2 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel3 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView3 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.XYDiagram3D xyDiagram3D1 = new DevExpress.XtraCharts.XYDiagram3D();
            DevExpress.XtraCharts.PaletteEntry paletteEntry1 = new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(29)))), ((int)(((byte)(3))))), System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(29)))), ((int)(((byte)(3))))));
            DevExpress.XtraCharts.PaletteEntry paletteEntry2 = new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(220)))), ((int)(((byte)(37))))), System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(220)))), ((int)(((byte)(37))))));
            DevExpress.XtraCharts.Palette palette1 = new DevExpress.XtraCharts.Palette("Palette 1", DevExpress.XtraCharts.PaletteScaleMode.Repeat, new DevExpress.XtraCharts.PaletteEntry[] {
            paletteEntry1,
            paletteEntry2});
            DevExpress.XtraCharts.Series series1 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.Series series2 = new DevExpress.XtraCharts.Series();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            securityIncidentTypesFileSubReport1 = new SecurityIncidentTypesFileSubReport();
            _xrTableDetails = new XRTable();
            xrTableRow2 = new XRTableRow();
            xrTableCell7 = new XRTableCell();
            xrTableCell8 = new XRTableCell();
            xrTableCell11 = new XRTableCell();
            xrTableCell9 = new XRTableCell();
            xrTableCell10 = new XRTableCell();
            xrTableCell12 = new XRTableCell();
            DetailReport = new DevExpress.XtraReports.UI.DetailReportBand();
            Detail1 = new DevExpress.XtraReports.UI.DetailBand();
            xrTable2 = new XRTable();
            xrTableRow1 = new XRTableRow();
            xrTableCell20 = new XRTableCell();
            xrTableCell22 = new XRTableCell();
            xrTableCell13 = new XRTableCell();
            GroupFooter1 = new DevExpress.XtraReports.UI.GroupFooterBand();
            xrLabel1 = new XRLabel();
            ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            xrTable1 = new XRTable();
            xrTableRow3 = new XRTableRow();
            xrTableCell1 = new XRTableCell();
            xrTableCell2 = new XRTableCell();
            xrTableCell6 = new XRTableCell();
            xrTableCell3 = new XRTableCell();
            xrTableCell4 = new XRTableCell();
            xrTableCell5 = new XRTableCell();
            xrTimeSubtitle = new XRLabel();
            xrLine1 = new XRLine();
            xrDescription = new XRLabel();
            xrSubtitle = new XRLabel();
            xrTitle = new XRLabel();
            xrChart1 = new XRChart();
            securityIncidentTypesReportDS1 = new SecurityIncidentTypesFileReportDS();
            HeaderStyle = new XRControlStyle();
            oddStyle = new XRControlStyle();
            evenStyle = new XRControlStyle();
            evenStyleRight = new XRControlStyle();
            oddStyleRight = new XRControlStyle();
            MiddleStyle = new XRControlStyle();
            xrSubreport1 = new DevExpress.XtraReports.UI.XRSubreport();
            ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
            ((System.ComponentModel.ISupportInitialize)(emptyReport_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_xrTableDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(securityIncidentTypesFileSubReport1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrChart1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram3D1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(securityIncidentTypesReportDS1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new XRControl[] {
            _xrTableDetails});
            Detail.Height = 38;
            Detail.KeepTogether = true;
            Detail.Name = "Detail";
            // 
            // _xrTableDetails
            // 
            _xrTableDetails.BorderColor = System.Drawing.Color.Transparent;
            _xrTableDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _xrTableDetails.KeepTogether = true;
            _xrTableDetails.Location = new System.Drawing.Point(0, 0);
            _xrTableDetails.Name = "_xrTableDetails";
            _xrTableDetails.ParentStyleUsing.UseBackColor = false;
            _xrTableDetails.ParentStyleUsing.UseBorderColor = false;
            _xrTableDetails.ParentStyleUsing.UseFont = false;
            _xrTableDetails.Rows.AddRange(new XRTableRow[] {
            xrTableRow2});
            _xrTableDetails.Size = new System.Drawing.Size(525, 38);
            _xrTableDetails.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableRow2
            // 
            xrTableRow2.Cells.AddRange(new XRTableCell[] {
            xrTableCell7,
            xrTableCell8,
            xrTableCell11,
            xrTableCell9,
            xrTableCell10,
            xrTableCell12});
            xrTableRow2.Name = "xrTableRow2";
            xrTableRow2.Size = new System.Drawing.Size(525, 38);
            // 
            // xrTableCell7
            // 
            xrTableCell7.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "AllSecurityData.Type", "")});
            xrTableCell7.Location = new System.Drawing.Point(0, 0);
            xrTableCell7.Multiline = true;
            xrTableCell7.Name = "xrTableCell7";
            xrTableCell7.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell7.Size = new System.Drawing.Size(133, 38);
            xrTableCell7.StyleName = "MiddleStyle";
            xrTableCell7.Text = "xrTableCell7";
            xrTableCell7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell8
            // 
            xrTableCell8.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "AllSecurityData.Total", "")});
            xrTableCell8.Location = new System.Drawing.Point(133, 0);
            xrTableCell8.Multiline = true;
            xrTableCell8.Name = "xrTableCell8";
            xrTableCell8.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell8.Size = new System.Drawing.Size(92, 38);
            xrTableCell8.StyleName = "MiddleStyle";
            xrTableCell8.Text = "xrTableCell8";
            xrTableCell8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell11
            // 
            xrTableCell11.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "AllSecurityData.TotalFileSize", "")});
            xrTableCell11.Location = new System.Drawing.Point(225, 0);
            xrTableCell11.Multiline = true;
            xrTableCell11.Name = "xrTableCell11";
            xrTableCell11.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell11.Size = new System.Drawing.Size(92, 38);
            xrTableCell11.StyleName = "MiddleStyle";
            xrTableCell11.Text = "xrTableCell11";
            xrTableCell11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell9
            // 
            xrTableCell9.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "AllSecurityData.Users", "")});
            xrTableCell9.Location = new System.Drawing.Point(317, 0);
            xrTableCell9.Multiline = true;
            xrTableCell9.Name = "xrTableCell9";
            xrTableCell9.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell9.Size = new System.Drawing.Size(67, 38);
            xrTableCell9.StyleName = "MiddleStyle";
            xrTableCell9.Text = "xrTableCell9";
            xrTableCell9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell9.HtmlItemCreated += new DevExpress.XtraReports.UI.HtmlEventHandler(xrTableCell9_HtmlItemCreated);
            xrTableCell9.BeforePrint += new System.Drawing.Printing.PrintEventHandler(xrTableCell9_BeforePrint);
            // 
            // xrTableCell10
            // 
            xrTableCell10.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "AllSecurityData.Machines", "")});
            xrTableCell10.Location = new System.Drawing.Point(384, 0);
            xrTableCell10.Multiline = true;
            xrTableCell10.Name = "xrTableCell10";
            xrTableCell10.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell10.Size = new System.Drawing.Size(82, 38);
            xrTableCell10.StyleName = "MiddleStyle";
            xrTableCell10.Text = "xrTableCell10";
            xrTableCell10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell12
            // 
            xrTableCell12.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "AllSecurityData.ViewLogs", "")});
            xrTableCell12.ForeColor = System.Drawing.Color.Transparent;
            xrTableCell12.Location = new System.Drawing.Point(466, 0);
            xrTableCell12.Multiline = true;
            xrTableCell12.Name = "xrTableCell12";
            xrTableCell12.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell12.ParentStyleUsing.UseForeColor = false;
            xrTableCell12.Size = new System.Drawing.Size(59, 38);
            xrTableCell12.StyleName = "MiddleStyle";
            xrTableCell12.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell12.Visible = false;
            xrTableCell12.HtmlItemCreated += new DevExpress.XtraReports.UI.HtmlEventHandler(xrTableCell12_HtmlItemCreated);
            xrTableCell12.BeforePrint += new System.Drawing.Printing.PrintEventHandler(xrTableCell12_BeforePrint);
            // 
            // securityIncidentTypesReportDS1
            // 
            securityIncidentTypesReportDS1.DataSetName = "SecurityIncidentTypesFileReportDS";
            securityIncidentTypesReportDS1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // xrSubreport1
            // 
            xrSubreport1.Location = new System.Drawing.Point(0, 2);
            xrSubreport1.Name = "xrSubreport1";
            xrSubreport1.ReportSource = securityIncidentTypesFileSubReport1;
            xrSubreport1.Size = new System.Drawing.Size(242, 17);
            // 
            // DetailReport
            // 
            DetailReport.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            Detail1,
            GroupFooter1});
            DetailReport.DataMember = "AllSecurityData.AllSecurityData_AllSecurityTypes";
            DetailReport.DataSource = securityIncidentTypesReportDS1;
            DetailReport.Name = "DetailReport";
            // 
            // Detail1
            // 
            Detail1.Controls.AddRange(new XRControl[] {
            xrTable2});
            Detail1.Height = 25;
            Detail1.KeepTogether = true;
            Detail1.Name = "Detail1";
            // 
            // xrTable2
            // 
            xrTable2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            xrTable2.KeepTogether = true;
            xrTable2.Location = new System.Drawing.Point(0, 0);
            xrTable2.Name = "xrTable2";
            xrTable2.ParentStyleUsing.UseFont = false;
            xrTable2.Rows.AddRange(new XRTableRow[] {
            xrTableRow1});
            xrTable2.Size = new System.Drawing.Size(317, 25);
            // 
            // xrTableRow1
            // 
            xrTableRow1.Cells.AddRange(new XRTableCell[] {
            xrTableCell20,
            xrTableCell22,
            xrTableCell13});
            xrTableRow1.Name = "xrTableRow1";
            xrTableRow1.Size = new System.Drawing.Size(317, 25);
            // 
            // xrTableCell20
            // 
            xrTableCell20.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "AllSecurityData.AllSecurityData_AllSecurityTypes.Action", "")});
            xrTableCell20.EvenStyleName = "evenStyle";
            xrTableCell20.Location = new System.Drawing.Point(0, 0);
            xrTableCell20.Multiline = true;
            xrTableCell20.Name = "xrTableCell20";
            xrTableCell20.OddStyleName = "oddStyle";
            xrTableCell20.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell20.ParentStyleUsing.UseBorders = false;
            xrTableCell20.Size = new System.Drawing.Size(133, 25);
            xrTableCell20.Text = "Allow";
            xrTableCell20.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell22
            // 
            xrTableCell22.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "AllSecurityData.AllSecurityData_AllSecurityTypes.Count", "")});
            xrTableCell22.EvenStyleName = "evenStyleRight";
            xrTableCell22.Location = new System.Drawing.Point(133, 0);
            xrTableCell22.Multiline = true;
            xrTableCell22.Name = "xrTableCell22";
            xrTableCell22.OddStyleName = "oddStyleRight";
            xrTableCell22.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell22.ParentStyleUsing.UseBorders = false;
            xrTableCell22.Size = new System.Drawing.Size(92, 25);
            xrTableCell22.Text = "xrTableCell22";
            xrTableCell22.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell13
            // 
            xrTableCell13.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "AllSecurityData.AllSecurityData_AllSecurityTypes.TotalFileSize", "")});
            xrTableCell13.EvenStyleName = "evenStyleRight";
            xrTableCell13.Location = new System.Drawing.Point(225, 0);
            xrTableCell13.Multiline = true;
            xrTableCell13.Name = "xrTableCell13";
            xrTableCell13.OddStyleName = "oddStyleRight";
            xrTableCell13.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell13.Size = new System.Drawing.Size(92, 25);
            xrTableCell13.Text = "xrTableCell13";
            xrTableCell13.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // GroupFooter1
            // 
            GroupFooter1.Controls.AddRange(new XRControl[] {
            xrLabel1});
            GroupFooter1.Height = 8;
            GroupFooter1.Name = "GroupFooter1";
            // 
            // xrLabel1
            // 
            xrLabel1.Location = new System.Drawing.Point(58, 0);
            xrLabel1.Name = "xrLabel1";
            xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabel1.Size = new System.Drawing.Size(159, 8);
            // 
            // ReportHeader
            // 
            ReportHeader.Controls.AddRange(new XRControl[] {
            xrTable1,
            xrTimeSubtitle,
            xrLine1,
            xrDescription,
            xrSubtitle,
            xrTitle,
            xrChart1});
            ReportHeader.Height = 721;
            ReportHeader.Name = "ReportHeader";
            // 
            // xrTable1
            // 
            xrTable1.BorderColor = System.Drawing.Color.Transparent;
            xrTable1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTable1.CanGrow = false;
            xrTable1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            xrTable1.ForeColor = System.Drawing.SystemColors.Window;
            xrTable1.KeepTogether = true;
            xrTable1.Location = new System.Drawing.Point(0, 683);
            xrTable1.Name = "xrTable1";
            xrTable1.ParentStyleUsing.UseBackColor = false;
            xrTable1.ParentStyleUsing.UseBorderColor = false;
            xrTable1.ParentStyleUsing.UseBorders = false;
            xrTable1.ParentStyleUsing.UseFont = false;
            xrTable1.ParentStyleUsing.UseForeColor = false;
            xrTable1.Rows.AddRange(new XRTableRow[] {
            xrTableRow3});
            xrTable1.Size = new System.Drawing.Size(525, 38);
            xrTable1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableRow3
            // 
            xrTableRow3.CanGrow = false;
            xrTableRow3.Cells.AddRange(new XRTableCell[] {
            xrTableCell1,
            xrTableCell2,
            xrTableCell6,
            xrTableCell3,
            xrTableCell4,
            xrTableCell5});
            xrTableRow3.Name = "xrTableRow3";
            xrTableRow3.Size = new System.Drawing.Size(525, 38);
            // 
            // xrTableCell1
            // 
            xrTableCell1.Location = new System.Drawing.Point(0, 0);
            xrTableCell1.Multiline = true;
            xrTableCell1.Name = "xrTableCell1";
            xrTableCell1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell1.Size = new System.Drawing.Size(133, 38);
            xrTableCell1.StyleName = "HeaderStyle";
            xrTableCell1.Text = "xrTableCell1";
            xrTableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell2
            // 
            xrTableCell2.Location = new System.Drawing.Point(133, 0);
            xrTableCell2.Multiline = true;
            xrTableCell2.Name = "xrTableCell2";
            xrTableCell2.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell2.Size = new System.Drawing.Size(92, 38);
            xrTableCell2.StyleName = "HeaderStyle";
            xrTableCell2.Text = "xrTableCell1";
            xrTableCell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell6
            // 
            xrTableCell6.Location = new System.Drawing.Point(225, 0);
            xrTableCell6.Multiline = true;
            xrTableCell6.Name = "xrTableCell6";
            xrTableCell6.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell6.Size = new System.Drawing.Size(92, 38);
            xrTableCell6.StyleName = "HeaderStyle";
            xrTableCell6.Text = "xrTableCell6";
            xrTableCell6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell3
            // 
            xrTableCell3.Location = new System.Drawing.Point(317, 0);
            xrTableCell3.Multiline = true;
            xrTableCell3.Name = "xrTableCell3";
            xrTableCell3.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell3.Size = new System.Drawing.Size(67, 38);
            xrTableCell3.StyleName = "HeaderStyle";
            xrTableCell3.Text = "xrTableCell3";
            xrTableCell3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell4
            // 
            xrTableCell4.Location = new System.Drawing.Point(384, 0);
            xrTableCell4.Multiline = true;
            xrTableCell4.Name = "xrTableCell4";
            xrTableCell4.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell4.Size = new System.Drawing.Size(82, 38);
            xrTableCell4.StyleName = "HeaderStyle";
            xrTableCell4.Text = "xrTableCell2";
            xrTableCell4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell5
            // 
            xrTableCell5.Location = new System.Drawing.Point(466, 0);
            xrTableCell5.Multiline = true;
            xrTableCell5.Name = "xrTableCell5";
            xrTableCell5.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTableCell5.Size = new System.Drawing.Size(59, 38);
            xrTableCell5.StyleName = "HeaderStyle";
            xrTableCell5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell5.Visible = false;
            // 
            // xrTimeSubtitle
            // 
            xrTimeSubtitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            xrTimeSubtitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(114)))), ((int)(((byte)(3)))));
            xrTimeSubtitle.Location = new System.Drawing.Point(0, 85);
            xrTimeSubtitle.Multiline = true;
            xrTimeSubtitle.Name = "xrTimeSubtitle";
            xrTimeSubtitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTimeSubtitle.ParentStyleUsing.UseFont = false;
            xrTimeSubtitle.ParentStyleUsing.UseForeColor = false;
            xrTimeSubtitle.Size = new System.Drawing.Size(500, 73);
            xrTimeSubtitle.Text = resources.GetString("xrTimeSubtitle.Text");
            xrTimeSubtitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLine1
            // 
            xrLine1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(207)))), ((int)(((byte)(132)))));
            xrLine1.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            xrLine1.Location = new System.Drawing.Point(0, 44);
            xrLine1.Name = "xrLine1";
            xrLine1.ParentStyleUsing.UseForeColor = false;
            xrLine1.Size = new System.Drawing.Size(483, 9);
            // 
            // xrDescription
            // 
            xrDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            xrDescription.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(61)))), ((int)(((byte)(61)))));
            xrDescription.Location = new System.Drawing.Point(0, 159);
            xrDescription.Multiline = true;
            xrDescription.Name = "xrDescription";
            xrDescription.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrDescription.ParentStyleUsing.UseFont = false;
            xrDescription.ParentStyleUsing.UseForeColor = false;
            xrDescription.Size = new System.Drawing.Size(500, 56);
            xrDescription.Text = "xrDescription";
            xrDescription.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrSubtitle
            // 
            xrSubtitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            xrSubtitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(114)))), ((int)(((byte)(3)))));
            xrSubtitle.Location = new System.Drawing.Point(0, 60);
            xrSubtitle.Multiline = true;
            xrSubtitle.Name = "xrSubtitle";
            xrSubtitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrSubtitle.ParentStyleUsing.UseFont = false;
            xrSubtitle.ParentStyleUsing.UseForeColor = false;
            xrSubtitle.Size = new System.Drawing.Size(500, 25);
            xrSubtitle.Text = "xrSubtitle";
            xrSubtitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTitle
            // 
            xrTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            xrTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(61)))), ((int)(((byte)(61)))));
            xrTitle.Location = new System.Drawing.Point(17, 10);
            xrTitle.Multiline = true;
            xrTitle.Name = "xrTitle";
            xrTitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrTitle.ParentStyleUsing.UseFont = false;
            xrTitle.ParentStyleUsing.UseForeColor = false;
            xrTitle.Size = new System.Drawing.Size(442, 25);
            xrTitle.Text = "xrTitle";
            xrTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrChart1
            // 
            xrChart1.AppearanceName = "In A Fog";
            xrChart1.DataSource = securityIncidentTypesReportDS1;
            xyDiagram3D1.PerspectiveAngle = 20;
            xyDiagram3D1.RotationType = DevExpress.XtraCharts.RotationType.UseAngles;
            xyDiagram3D1.RotationAngleY = 0;
            xyDiagram3D1.RotationAngleX = 8;
            xyDiagram3D1.AxisY.Range.SideMarginsEnabled = true;
            xyDiagram3D1.AxisX.Label.TextColor = System.Drawing.Color.Black;
            xyDiagram3D1.AxisX.Label.Antialiasing = true;
            xyDiagram3D1.AxisX.Label.Font = new System.Drawing.Font("Tahoma", 7F);
            xyDiagram3D1.AxisX.Label.Staggered = true;
            xyDiagram3D1.AxisX.Range.SideMarginsEnabled = true;
            xyDiagram3D1.ZoomPercent = 110;
            xyDiagram3D1.VerticalScrollPercent = 4;
            xrChart1.Diagram = xyDiagram3D1;
            xrChart1.Legend.AlignmentVertical = DevExpress.XtraCharts.LegendAlignmentVertical.Bottom;
            xrChart1.Legend.AlignmentHorizontal = DevExpress.XtraCharts.LegendAlignmentHorizontal.Center;
            xrChart1.Legend.EquallySpacedItems = false;
            xrChart1.Legend.Direction = DevExpress.XtraCharts.LegendDirection.RightToLeft;
            xrChart1.Legend.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            xrChart1.Location = new System.Drawing.Point(0, 217);
            xrChart1.Name = "xrChart1";
            xrChart1.PaletteName = "Palette 1";
            xrChart1.PaletteRepository.Add("Palette 1", palette1);
            xrChart1.ParentStyleUsing.UseBackColor = false;
            xrChart1.ParentStyleUsing.UseBorderColor = false;
            xrChart1.ParentStyleUsing.UseBorders = false;
            stackedBar3DSeriesLabel1.HiddenSerializableString = "to be serialized";
            stackedBar3DSeriesLabel1.Visible = false;
            stackedBar3DSeriesLabel1.Text = "dfghdfgh";
            series1.Label = stackedBar3DSeriesLabel1;
            series1.PointOptionsTypeName = "PointOptions";
            series1.ArgumentDataMember = "TopSecurityTypes.Type";
            series1.ValueDataMembersSerializable = "TopSecurityTypes.Blocked";
            series1.Name = "_blocked";
            series1.View = stackedBar3DSeriesView1;
            stackedBar3DSeriesLabel2.HiddenSerializableString = "to be serialized";
            stackedBar3DSeriesLabel2.Visible = false;
            series2.Label = stackedBar3DSeriesLabel2;
            series2.PointOptionsTypeName = "PointOptions";
            series2.ArgumentDataMember = "TopSecurityTypes.Type";
            series2.ValueDataMembersSerializable = "TopSecurityTypes.Allowed";
            series2.Name = "_allowed";
            series2.View = stackedBar3DSeriesView2;
            xrChart1.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
            series1,
            series2};
            xrChart1.SeriesTemplate.PointOptionsTypeName = "PointOptions";
            stackedBar3DSeriesLabel3.HiddenSerializableString = "to be serialized";
            stackedBar3DSeriesLabel3.Visible = true;
            xrChart1.SeriesTemplate.Label = stackedBar3DSeriesLabel3;
            xrChart1.SeriesTemplate.View = stackedBar3DSeriesView3;
            xrChart1.Size = new System.Drawing.Size(525, 459);
            // 
            // HeaderStyle
            // 
            HeaderStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(134)))), ((int)(((byte)(134)))));
            HeaderStyle.BorderColor = System.Drawing.Color.Black;
            HeaderStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
            HeaderStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            HeaderStyle.ForeColor = System.Drawing.Color.White;
            HeaderStyle.Name = "HeaderStyle";
            // 
            // oddStyle
            // 
            oddStyle.BackColor = System.Drawing.Color.White;
            oddStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(134)))), ((int)(((byte)(134)))));
            oddStyle.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom));
            oddStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            oddStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(61)))), ((int)(((byte)(61)))));
            oddStyle.Name = "oddStyle";
            oddStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // evenStyle
            // 
            evenStyle.BackColor = System.Drawing.Color.WhiteSmoke;
            evenStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(134)))), ((int)(((byte)(134)))));
            evenStyle.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom));
            evenStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            evenStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(61)))), ((int)(((byte)(61)))));
            evenStyle.Name = "evenStyle";
            evenStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // evenStyleRight
            // 
            evenStyleRight.BackColor = System.Drawing.Color.WhiteSmoke;
            evenStyleRight.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(134)))), ((int)(((byte)(134)))));
            evenStyleRight.Borders = ((DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom));
            evenStyleRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            evenStyleRight.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(61)))), ((int)(((byte)(61)))));
            evenStyleRight.Name = "evenStyleRight";
            evenStyleRight.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // oddStyleRight
            // 
            oddStyleRight.BackColor = System.Drawing.Color.White;
            oddStyleRight.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(134)))), ((int)(((byte)(134)))));
            oddStyleRight.Borders = ((DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom));
            oddStyleRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            oddStyleRight.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(61)))), ((int)(((byte)(61)))));
            oddStyleRight.Name = "oddStyleRight";
            oddStyleRight.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // MiddleStyle
            // 
            MiddleStyle.BackColor = System.Drawing.Color.LightGray;
            MiddleStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(134)))), ((int)(((byte)(134)))));
            MiddleStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
            MiddleStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            MiddleStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(61)))), ((int)(((byte)(61)))));
            MiddleStyle.Name = "MiddleStyle";
            MiddleStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // ReportFooter
            // 
            ReportFooter.Controls.AddRange(new XRControl[] {
            xrSubreport1});
            ReportFooter.Height = 25;
            ReportFooter.Name = "ReportFooter";
            // 
            // SecurityIncidentTypesFileReportLayout
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            Detail,
            DetailReport,
            ReportHeader,
            TopMargin,
            ReportFooter});
            DataMember = "AllSecurityData";
            DataSource = securityIncidentTypesReportDS1;
            ExportOptions.Csv.EncodingType = DevExpress.XtraPrinting.EncodingType.Unicode;
            ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.SingleFilePageByPage;
            ExportOptions.Image.Format = System.Drawing.Imaging.ImageFormat.Jpeg;
            ExportOptions.Pdf.Compressed = false;
            ExportOptions.Xls.UseNativeFormat = false;
            Margins = new System.Drawing.Printing.Margins(100, 100, 81, 100);
            StyleSheet.AddRange(new XRControlStyle[] {
            HeaderStyle,
            oddStyle,
            evenStyle,
            evenStyleRight,
            oddStyleRight,
            MiddleStyle});
            ((System.ComponentModel.ISupportInitialize)(emptyReport_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_xrTableDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(securityIncidentTypesFileSubReport1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(xrChart1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram3D1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(securityIncidentTypesReportDS1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
    }
}
