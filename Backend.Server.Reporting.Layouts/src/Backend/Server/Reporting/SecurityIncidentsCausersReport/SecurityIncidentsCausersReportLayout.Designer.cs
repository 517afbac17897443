namespace Caltavex.Backend.Server.Reporting.SecurityIncidentsCausersReport
{
    partial class SecurityIncidentsCausersReportLayout
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraCharts.XYDiagram3D xyDiagram3D1 = new DevExpress.XtraCharts.XYDiagram3D();
            DevExpress.XtraCharts.Series series1 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView1 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel1 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            DevExpress.XtraCharts.Series series2 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView2 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel2 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            DevExpress.XtraCharts.Series series3 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView3 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel3 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            DevExpress.XtraCharts.Series series4 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView4 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel4 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            DevExpress.XtraCharts.Series series5 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView5 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel5 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView6 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel6 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            this._securityIncidentsCausersReportDS = new SecurityIncidentsCausersReportDS();
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrSubreport1 = new DevExpress.XtraReports.UI.XRSubreport();
            this.securityIncidentsCausersSubReportLayout1 = new SecurityIncidentsCausersSubReportLayout();
            this.xrTimeSubtitle = new DevExpress.XtraReports.UI.XRLabel();
            this.xrChart1 = new DevExpress.XtraReports.UI.XRChart();
            this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            this.xrDescription = new DevExpress.XtraReports.UI.XRLabel();
            this.xrSubtitle = new DevExpress.XtraReports.UI.XRLabel();
            this.xrTitle = new DevExpress.XtraReports.UI.XRLabel();
            this.evenStyle = new DevExpress.XtraReports.UI.XRControlStyle();
            this.oddStyle = new DevExpress.XtraReports.UI.XRControlStyle();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            ((System.ComponentModel.ISupportInitialize)(this.emptyReport_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._securityIncidentsCausersReportDS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.securityIncidentsCausersSubReportLayout1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrChart1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram3D1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // xrPictureBox1
            // 
            this.xrPictureBox1.Location = new System.Drawing.Point(0, 17);
            // 
            // _securityIncidentsCausersReportDS
            // 
            this._securityIncidentsCausersReportDS.DataSetName = "SecurityIncidentsCausersReportDS";
            this._securityIncidentsCausersReportDS.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // Detail
            // 
            this.Detail.Height = 0;
            this.Detail.Name = "Detail";
            // 
            // ReportHeader
            // 
            this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel4,
            this.xrLabel1,
            this.xrSubreport1,
            this.xrTimeSubtitle,
            this.xrChart1,
            this.xrLine1,
            this.xrDescription,
            this.xrSubtitle,
            this.xrTitle});
            this.ReportHeader.Height = 840;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // xrLabel4
            // 
            this.xrLabel4.Font = new System.Drawing.Font("Arial Unicode MS", 9F);
            this.xrLabel4.Location = new System.Drawing.Point(0, 778);
            this.xrLabel4.Multiline = true;
            this.xrLabel4.Name = "xrLabel4";
            this.xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel4.Size = new System.Drawing.Size(625, 25);
            this.xrLabel4.ParentStyleUsing.UseFont = false;
            this.xrLabel4.Text = "xrLabel4";
            this.xrLabel4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel1
            // 
            this.xrLabel1.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F);
            this.xrLabel1.Location = new System.Drawing.Point(0, 804);
            this.xrLabel1.Multiline = true;
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel1.Size = new System.Drawing.Size(334, 24);
            this.xrLabel1.ParentStyleUsing.UseFont = false;
            this.xrLabel1.Text = "xrLabel1";
            this.xrLabel1.Visible = false;
            this.xrLabel1.HtmlItemCreated += new DevExpress.XtraReports.UI.HtmlEventHandler(this.xrLabel1_HtmlItemCreated);
            // 
            // xrSubreport1
            // 
            this.xrSubreport1.Location = new System.Drawing.Point(0, 670);
            this.xrSubreport1.Name = "xrSubreport1";
            this.xrSubreport1.ReportSource = this.securityIncidentsCausersSubReportLayout1;
            this.xrSubreport1.Size = new System.Drawing.Size(525, 108);
            // 
            // xrTimeSubtitle
            // 
            this.xrTimeSubtitle.Font = new System.Drawing.Font("Arial Unicode MS", 12F, System.Drawing.FontStyle.Bold);
            this.xrTimeSubtitle.ForeColor = System.Drawing.Color.FromArgb(239, 114, 3);
            this.xrTimeSubtitle.Location = new System.Drawing.Point(0, 85);
            this.xrTimeSubtitle.Multiline = true;
            this.xrTimeSubtitle.Name = "xrTimeSubtitle";
            this.xrTimeSubtitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTimeSubtitle.Size = new System.Drawing.Size(500, 48);
            this.xrTimeSubtitle.ParentStyleUsing.UseFont = false;
            this.xrTimeSubtitle.ParentStyleUsing.UseForeColor = false;
            this.xrTimeSubtitle.Text = "xrTimeSubtitle xrTimeSubtitle xrTimeSubtitle xrTimeSubtitle xrTimeSubtitle  xrTim" +
                "eSubtitle xrTimeSubtitle";
            this.xrTimeSubtitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrChart1
            // 
            xyDiagram3D1.AxisX.Label.Font = new System.Drawing.Font("Tahoma", 7F);
            xyDiagram3D1.AxisX.Range.SideMarginsEnabled = true;
            xyDiagram3D1.AxisY.Range.SideMarginsEnabled = true;
            xyDiagram3D1.RotationType = DevExpress.XtraCharts.RotationType.UseAngles;
            xyDiagram3D1.RotationAngleX = 8;
            xyDiagram3D1.RotationAngleY = 0;
            xyDiagram3D1.PerspectiveAngle = 20;
            xyDiagram3D1.ZoomPercent = 110;
            xyDiagram3D1.VerticalScrollPercent = 4;
            this.xrChart1.Diagram = xyDiagram3D1;
            this.xrChart1.Legend.AlignmentHorizontal = DevExpress.XtraCharts.LegendAlignmentHorizontal.Center;
            this.xrChart1.Legend.AlignmentVertical = DevExpress.XtraCharts.LegendAlignmentVertical.Bottom;
            this.xrChart1.Legend.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F);
            this.xrChart1.Legend.EquallySpacedItems = false;
            this.xrChart1.Legend.Direction = DevExpress.XtraCharts.LegendDirection.LeftToRight;
            this.xrChart1.Location = new System.Drawing.Point(0, 185);
            this.xrChart1.Name = "xrChart1";
            this.xrChart1.PaletteName = "Trek";
            this.xrChart1.ParentStyleUsing.UseBackColor = false;
            this.xrChart1.ParentStyleUsing.UseBorderColor = false;
            this.xrChart1.ParentStyleUsing.UseBorders = false;
            series1.Name = "Series 1";
            series1.ArgumentDataMember = "OUsChart.Name";
            series1.View = stackedBar3DSeriesView1;
            series1.ValueDataMembersSerializable = "OUsChart.Type1Count";
            stackedBar3DSeriesLabel1.HiddenSerializableString = "to be serialized";
            stackedBar3DSeriesLabel1.Visible = false;
            series1.Label = stackedBar3DSeriesLabel1;
            series1.PointOptionsTypeName = "PointOptions";
            series2.Name = "Series 2";
            series2.ArgumentDataMember = "OUsChart.Name";
            series2.View = stackedBar3DSeriesView2;
            series2.ValueDataMembersSerializable = "OUsChart.Type2Count";
            stackedBar3DSeriesLabel2.HiddenSerializableString = "to be serialized";
            stackedBar3DSeriesLabel2.Visible = false;
            series2.Label = stackedBar3DSeriesLabel2;
            series2.PointOptionsTypeName = "PointOptions";
            series3.Name = "Series 3";
            series3.ArgumentDataMember = "OUsChart.Name";
            series3.View = stackedBar3DSeriesView3;
            series3.ValueDataMembersSerializable = "OUsChart.Type3Count";
            stackedBar3DSeriesLabel3.HiddenSerializableString = "to be serialized";
            stackedBar3DSeriesLabel3.Visible = false;
            series3.Label = stackedBar3DSeriesLabel3;
            series3.PointOptionsTypeName = "PointOptions";
            series4.Name = "Series 4";
            series4.ArgumentDataMember = "OUsChart.Name";
            series4.View = stackedBar3DSeriesView4;
            series4.ValueDataMembersSerializable = "OUsChart.Type4Count";
            stackedBar3DSeriesLabel4.HiddenSerializableString = "to be serialized";
            stackedBar3DSeriesLabel4.Visible = false;
            series4.Label = stackedBar3DSeriesLabel4;
            series4.PointOptionsTypeName = "PointOptions";
            series5.Name = "Series 5";
            series5.ArgumentDataMember = "OUsChart.Name";
            series5.View = stackedBar3DSeriesView5;
            series5.ValueDataMembersSerializable = "OUsChart.Type5Count";
            stackedBar3DSeriesLabel5.HiddenSerializableString = "to be serialized";
            stackedBar3DSeriesLabel5.Visible = false;
            series5.Label = stackedBar3DSeriesLabel5;
            series5.PointOptionsTypeName = "PointOptions";
            this.xrChart1.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
            series1,
            series2,
            series3,
            series4,
            series5};
            this.xrChart1.SeriesTemplate.View = stackedBar3DSeriesView6;
            stackedBar3DSeriesLabel6.HiddenSerializableString = "to be serialized";
            stackedBar3DSeriesLabel6.Visible = true;
            this.xrChart1.SeriesTemplate.Label = stackedBar3DSeriesLabel6;
            this.xrChart1.SeriesTemplate.PointOptionsTypeName = "PointOptions";
            this.xrChart1.Size = new System.Drawing.Size(525, 459);
            // 
            // xrLine1
            // 
            this.xrLine1.ForeColor = System.Drawing.Color.FromArgb(189, 207, 132);
            this.xrLine1.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.xrLine1.Location = new System.Drawing.Point(0, 44);
            this.xrLine1.Name = "xrLine1";
            this.xrLine1.ParentStyleUsing.UseForeColor = false;
            this.xrLine1.Size = new System.Drawing.Size(483, 9);
            // 
            // xrDescription
            // 
            this.xrDescription.Font = new System.Drawing.Font("Arial Unicode MS", 12F);
            this.xrDescription.ForeColor = System.Drawing.Color.FromArgb(61, 61, 61);
            this.xrDescription.Location = new System.Drawing.Point(0, 134);
            this.xrDescription.Multiline = true;
            this.xrDescription.Name = "xrDescription";
            this.xrDescription.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrDescription.Size = new System.Drawing.Size(500, 49);
            this.xrDescription.ParentStyleUsing.UseFont = false;
            this.xrDescription.ParentStyleUsing.UseForeColor = false;
            this.xrDescription.Text = "xrDescription";
            this.xrDescription.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrSubtitle
            // 
            this.xrSubtitle.Font = new System.Drawing.Font("Arial Unicode MS", 12F, System.Drawing.FontStyle.Bold);
            this.xrSubtitle.ForeColor = System.Drawing.Color.FromArgb(239, 114, 3);
            this.xrSubtitle.Location = new System.Drawing.Point(0, 60);
            this.xrSubtitle.Multiline = true;
            this.xrSubtitle.Name = "xrSubtitle";
            this.xrSubtitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrSubtitle.Size = new System.Drawing.Size(500, 25);
            this.xrSubtitle.ParentStyleUsing.UseFont = false;
            this.xrSubtitle.ParentStyleUsing.UseForeColor = false;
            this.xrSubtitle.Text = "xrSubtitle";
            this.xrSubtitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTitle
            // 
            this.xrTitle.Font = new System.Drawing.Font("Arial Unicode MS", 14.25F, System.Drawing.FontStyle.Bold);
            this.xrTitle.ForeColor = System.Drawing.Color.FromArgb(61, 61, 61);
            this.xrTitle.Location = new System.Drawing.Point(17, 10);
            this.xrTitle.Multiline = true;
            this.xrTitle.Name = "xrTitle";
            this.xrTitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTitle.Size = new System.Drawing.Size(442, 25);
            this.xrTitle.ParentStyleUsing.UseFont = false;
            this.xrTitle.ParentStyleUsing.UseForeColor = false;
            this.xrTitle.Text = "xrTitle";
            this.xrTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // evenStyle
            // 
            this.evenStyle.BackColor = System.Drawing.Color.WhiteSmoke;
            this.evenStyle.BorderColor = System.Drawing.Color.FromArgb(136, 134, 134);
            this.evenStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.evenStyle.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold);
            this.evenStyle.ForeColor = System.Drawing.Color.FromArgb(61, 61, 61);
            this.evenStyle.Name = "evenStyle";
            this.evenStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;

            // 
            // oddStyle
            // 
            this.oddStyle.BackColor = System.Drawing.Color.White;
            this.oddStyle.BorderColor = System.Drawing.Color.FromArgb(136, 134, 134);
            this.oddStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.oddStyle.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold);
            this.oddStyle.ForeColor = System.Drawing.Color.FromArgb(61, 61, 61);
            this.oddStyle.Name = "oddStyle";
            this.oddStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;

            // 
            // PageFooter
            // 
            this.PageFooter.Height = 35;
            this.PageFooter.Name = "PageFooter";
            // 
            // SecurityIncidentsCausersReportLayout
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.ReportHeader,
            this.PageFooter,
            this.TopMargin});

            this.DataMember = "OUsIncidents";
            this.DataSource = this._securityIncidentsCausersReportDS;
            this.ExportOptions.Csv.EncodingType = DevExpress.XtraPrinting.EncodingType.Unicode;
            this.ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.SingleFilePageByPage;
            this.ExportOptions.Image.Format = System.Drawing.Imaging.ImageFormat.Jpeg;
            this.ExportOptions.Pdf.Compressed = false;
            this.ExportOptions.Xls.UseNativeFormat = false;
            this.Margins = new System.Drawing.Printing.Margins(100, 100, 81, 100);
            this.StyleSheet.AddRange(new DevExpress.XtraReports.UI.XRControlStyle[] {
            this.evenStyle,
            this.oddStyle});
            ((System.ComponentModel.ISupportInitialize)(this.emptyReport_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._securityIncidentsCausersReportDS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.securityIncidentsCausersSubReportLayout1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram3D1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrChart1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion

        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.XRLabel xrTitle;
        private DevExpress.XtraReports.UI.XRLabel xrDescription;
        private DevExpress.XtraReports.UI.XRLabel xrSubtitle;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.XRControlStyle evenStyle;
        private DevExpress.XtraReports.UI.XRControlStyle oddStyle;
        private DevExpress.XtraReports.UI.XRChart xrChart1;
        private SecurityIncidentsCausersReportDS _securityIncidentsCausersReportDS;
        private DevExpress.XtraReports.UI.XRSubreport xrSubreport1;
        private SecurityIncidentsCausersSubReportLayout securityIncidentsCausersSubReportLayout1;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrTimeSubtitle;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
    }
}
