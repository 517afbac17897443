/*
 * Builds a localized report whose header holds a stacked 3D bar chart of five counts per OUsChart
 * row and an embedded subreport, and renders it for print or HTML. The host sets the DataSet and
 * captions, and this layout passes the same DataSet and caption dictionary on to the subreport.
 * During HTML generation, a label's cell is replaced by a hyperlink plus a hidden input, with
 * values the host supplies through HtmlLayoutItemCreated. The subreport's requests for the same
 * data are relayed to that host handler. Disposal releases the subreport before the base.
 */
namespace Caltavex.Backend.Server.Reporting.SecurityIncidentsCausersFileReport
{
    #region Usings Directives

    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using DevExpress.XtraCharts;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using System.Collections;
    using System.IO;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    #endregion

    /// <summary>
    /// All shown controls sit in ReportHeader at fixed positions; Detail is sized and named in
    /// InitializeComponent but given no controls.
    /// </summary>
    public class SecurityIncidentsCausersFileReportLayout : BaseReportLayout
    {

   #region Fields

        /// <summary>
        /// Typed DataSet assigned as this report's DataSource in InitializeComponent, with
        /// OUsIncidents as DataMember.
        /// </summary>
        private SecurityIncidentsCausersFileReportDS _securityIncidentsCausersFileReportDS;
        private IContainer components = null;
        private DetailBand Detail;
        private ReportHeaderBand ReportHeader;
        private PageFooterBand PageFooter;
        /// <summary>
        /// The same instance is xrSubreport1.ReportSource, so the constructor, SetLocalizedCaptions
        /// and Dispose all reach this one object.
        /// </summary>
        private SecurityIncidentsCausersFileSubReportLayout securityIncidentsCausersFileSubReportLayout1;
        /// <summary>
        /// Holds five stacked 3D bar series, each plotting one OUsChart.TypeNCount column against
        /// OUsChart.Name, with point labels hidden.
        /// </summary>
        private XRChart xrChart1;
        private XRControlStyle evenStyle;
        private XRControlStyle oddStyle;
        private XRLabel xrDescription;
        private XRLabel xrLabel1;
        private XRLabel xrLabel4;
        private XRLine xrLine1;
        private XRSubreport xrSubreport1;
        private XRLabel xrSubtitle;
        private XRLabel xrTimeSubtitle;
        private XRLabel xrTitle;
      
      /// <summary>
      /// Backing field for the overridden event, kept here so both the subreport relay and
      /// HtmlItemCreateHandler can invoke the subscribers directly.
      /// </summary>
      private event LayoutHtmlEventHandler _htmlLayoutItemCreated;
      public override event LayoutHtmlEventHandler HtmlLayoutItemCreated
      {
         add { _htmlLayoutItemCreated += value; }
         remove { _htmlLayoutItemCreated -= value; }
      }

   #endregion Fields 

        public SecurityIncidentsCausersFileReportLayout()
        {
            InitializeComponent();

			// This must follow InitializeComponent, which sets ReportSource. Subreport HTML events
			// are forwarded so one host handler serves links in both layouts.
			BaseReportLayout subReport = xrSubreport1.ReportSource as BaseReportLayout;
			subReport.HtmlLayoutItemCreated+= new LayoutHtmlEventHandler(subReport_HtmlLayoutItemCreated);       
        }

		/// <summary>
		/// Because hiddenControlId and mainControlLink are passed by ref, values the host writes
		/// reach the subreport's own caller unchanged.
		/// </summary>
		private string subReport_HtmlLayoutItemCreated(string content, long identifier, ref string hiddenControlId, ref string mainControlLink)
		{

			// An empty string tells the subreport's handler that no hidden data is available.
			if(_htmlLayoutItemCreated != null)
			{
				return _htmlLayoutItemCreated(content, identifier, ref hiddenControlId,ref mainControlLink);	
			}
			return string.Empty;
		}

        public override void SetReportDatasource(DataSet ds)
        {

            ((XtraReport) xrSubreport1.ReportSource).DataSource = ds;
            // Both this report and its subreport are bound to the same DataSet instance.
            base.SetReportDatasource(ds);


            // The entry at key 0 is used only if present, and it must be a MemoryStream or the
            // cast throws.
            if (logoImagesHt_.Contains(0))
                xrPictureBox1.Image = System.Drawing.Image.FromStream((MemoryStream)(logoImagesHt_[0]));
        }
    
        public override void GenerateHtml(string dirPath)
        {
            // xrLabel1 is shown only in HTML output, where xrLabel1_HtmlItemCreated turns it into
            // a link. Printed output never shows it.
            xrLabel1.Visible = true;

            // While this runs, each xrLabel1 cell created goes through xrLabel1_HtmlItemCreated.
            base.GenerateHtml(dirPath);

            xrLabel1.Visible = false;
        }

        public override void SetLocalizedCaptions(IDictionary captions)
        {
            // Every caption key used here must map to a non-null value, or ToString throws.
            xrTitle.Text = captions[ReportCaptionKeys.TITLE].ToString();
            xrSubtitle.Text = captions[ReportCaptionKeys.SUBTITLE].ToString();
          	xrTimeSubtitle.Text = captions[ReportCaptionKeys.TIME_SUBTITLE].ToString();
            xrDescription.Text = captions[ReportCaptionKeys.DESCRIPTION].ToString();
            // Indexes 0 to 4 follow the order of SeriesSerializable, so LEGEND1 names the
            // Type1Count series and LEGEND5 names the Type5Count series.
            xrChart1.Series[0].Name = captions[ReportCaptionKeys.LEGEND1].ToString();
            xrChart1.Series[1].Name = captions[ReportCaptionKeys.LEGEND2].ToString();
            xrChart1.Series[2].Name = captions[ReportCaptionKeys.LEGEND3].ToString();
            xrChart1.Series[3].Name = captions[ReportCaptionKeys.LEGEND4].ToString();
            xrChart1.Series[4].Name = captions[ReportCaptionKeys.LEGEND5].ToString();
            xrLabel1.Text = captions[ReportCaptionKeys.LABEL9].ToString();
            xrLabel4.Text = captions[ReportCaptionKeys.LABEL13].ToString();

            // The base captions are applied before the same dictionary is passed to the subreport
            // layout.
            base.SetLocalizedCaptions(captions);
            securityIncidentsCausersFileSubReportLayout1.SetLocalizedCaptions(captions);
        }

       

        public override void Dispose()
        {
			BaseReportLayout subReport = xrSubreport1.ReportSource as BaseReportLayout;
            // The subreport is released before this report's own resources.
            subReport.Dispose();
            base.Dispose();
        }


        private void xrLabel1_HtmlItemCreated(object sender, HtmlEventArgs e)
        {
            // HLINK2 together with the content "ouslink" tells the host which link is being built.
            HtmlItemCreateHandler(e,IdentifiersCodes.HLINK2,"ouslink");
        }

        private void xrLabel2_HtmlItemCreated(object sender, HtmlEventArgs e)
        {
            HtmlItemCreateHandler(e, IdentifiersCodes.HLINK3, "userslink");
        }

		 /// <summary>
		 /// Replaces a label's HTML cell with a hyperlink to the host's mainControlLink and a
		 /// hidden input that carries the host's result. Both ref strings start empty and are
		 /// filled only by the host.
		 /// </summary>
		 protected override void HtmlItemCreateHandler(HtmlEventArgs e,IdentifiersCodes identifierCode,string content )
        {
            // With no subscriber the cell is left exactly as the report rendered it.
            if (_htmlLayoutItemCreated != null)
            {
				// The text is saved and the cell cleared before the host is asked. If the host
				// returns null or empty, the method returns here and the cell stays empty.
				string currText = e.Brick.Text;
				e.Brick.Text = string.Empty;
             	e.ContentCell.Controls.Clear();
                string hiddenControlId= string.Empty;
				string mainControlLink= string.Empty;

				// The enum is passed as its numeric value. Example: if the host returns "abc",
				// sets hiddenControlId to "h1" and sets mainControlLink to "page.aspx", the cell
				// becomes a link showing the label text, followed by a hidden input with ID h1 and
				// value abc.
				string strResult=  _htmlLayoutItemCreated(content, (long)identifierCode,ref hiddenControlId,ref mainControlLink);
				
				// A null or empty result means the host supplied no data, so no link or hidden
				// field is added.
				if (strResult == null || strResult == string.Empty)
					return;

				   e.ContentCell.Controls.Clear();
					HyperLink textLink= new HyperLink();
					// The saved text is put back so the link shows the label's caption.
					e.Brick.Text = currText;
					textLink.Text = e.Brick.Text;
					textLink.NavigateUrl = mainControlLink;

					// add hidden control to container
					HtmlInputHidden hidden= new HtmlInputHidden();
					hidden.Value = strResult;
					hidden.ID = hiddenControlId;

					// The link is added before the hidden input, so the caption appears first in
					// the cell.
					e.ContentCell.Controls.Add(textLink);
					e.ContentCell.Controls.Add(hidden);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so only the base disposal runs here.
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
        private void InitializeComponent()
        {
            DevExpress.XtraCharts.XYDiagram3D xyDiagram3D1 = new DevExpress.XtraCharts.XYDiagram3D();
            DevExpress.XtraCharts.Series series2 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView1 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel1 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            DevExpress.XtraCharts.Series series3 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView2 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel2 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            DevExpress.XtraCharts.Series series4 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView3 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel3 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            DevExpress.XtraCharts.Series series5 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView4 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel4 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            DevExpress.XtraCharts.Series series6 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView5 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel5 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            DevExpress.XtraCharts.StackedBar3DSeriesView stackedBar3DSeriesView6 = new DevExpress.XtraCharts.StackedBar3DSeriesView();
            DevExpress.XtraCharts.StackedBar3DSeriesLabel stackedBar3DSeriesLabel6 = new DevExpress.XtraCharts.StackedBar3DSeriesLabel();
            _securityIncidentsCausersFileReportDS = new Caltavex.Backend.Server.Reporting.SecurityIncidentsCausersFileReport.SecurityIncidentsCausersFileReportDS();
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrSubreport1 = new DevExpress.XtraReports.UI.XRSubreport();
            this.securityIncidentsCausersFileSubReportLayout1 = new Caltavex.Backend.Server.Reporting.SecurityIncidentsCausersFileReport.SecurityIncidentsCausersFileSubReportLayout();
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
            ((System.ComponentModel.ISupportInitialize)(this._securityIncidentsCausersFileReportDS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.securityIncidentsCausersFileSubReportLayout1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrChart1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram3D1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // _securityIncidentsCausersFileReportDS
            // 
            this._securityIncidentsCausersFileReportDS.DataSetName = "SecurityIncidentsCausersFileReportDS";
            this._securityIncidentsCausersFileReportDS.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // Detail
            // 
            this.Detail.Height = 25;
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
            this.ReportHeader.Height = 845;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // xrLabel4
            // 
            this.xrLabel4.Font = new System.Drawing.Font("Arial Unicode MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel4.Location = new System.Drawing.Point(0, 794);
            this.xrLabel4.Multiline = true;
            this.xrLabel4.Name = "xrLabel4";
            this.xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel4.ParentStyleUsing.UseFont = false;
            this.xrLabel4.Size = new System.Drawing.Size(625, 25);
            this.xrLabel4.Text = "xrLabel4";
            this.xrLabel4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel1
            // 
            this.xrLabel1.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel1.Location = new System.Drawing.Point(0, 821);
            this.xrLabel1.Multiline = true;
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel1.ParentStyleUsing.UseFont = false;
            this.xrLabel1.Size = new System.Drawing.Size(334, 24);
            this.xrLabel1.Text = "xrLabel1";
            this.xrLabel1.Visible = false;
            this.xrLabel1.HtmlItemCreated += new DevExpress.XtraReports.UI.HtmlEventHandler(this.xrLabel1_HtmlItemCreated);
            // 
            // xrSubreport1
            // 
            this.xrSubreport1.Location = new System.Drawing.Point(0, 685);
            this.xrSubreport1.Name = "xrSubreport1";
            this.xrSubreport1.ReportSource = this.securityIncidentsCausersFileSubReportLayout1;
            this.xrSubreport1.Size = new System.Drawing.Size(525, 108);
            // 
            // xrTimeSubtitle
            // 
            this.xrTimeSubtitle.Font = new System.Drawing.Font("Arial Unicode MS", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrTimeSubtitle.ForeColor = System.Drawing.Color.FromArgb(239, 114, 3);
            this.xrTimeSubtitle.Location = new System.Drawing.Point(0, 85);
            this.xrTimeSubtitle.Multiline = true;
            this.xrTimeSubtitle.Name = "xrTimeSubtitle";
            this.xrTimeSubtitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTimeSubtitle.ParentStyleUsing.UseFont = false;
            this.xrTimeSubtitle.ParentStyleUsing.UseForeColor = false;
            this.xrTimeSubtitle.Size = new System.Drawing.Size(500, 48);
            this.xrTimeSubtitle.Text = "xrTimeSubtitle xrTimeSubtitle xrTimeSubtitle xrTimeSubtitle xrTimeSubtitle  xrTim" +
                "eSubtitle xrTimeSubtitle xrTimeSubtitle";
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
            xyDiagram3D1.VerticalScrollPercent = 4D;
            this.xrChart1.Diagram = xyDiagram3D1;
            this.xrChart1.Legend.AlignmentHorizontal = DevExpress.XtraCharts.LegendAlignmentHorizontal.Center;
            this.xrChart1.Legend.AlignmentVertical = DevExpress.XtraCharts.LegendAlignmentVertical.Bottom;
            this.xrChart1.Legend.Font = new System.Drawing.Font("Arial Unicode MS", 8F, System.Drawing.FontStyle.Bold);
            this.xrChart1.Legend.EquallySpacedItems = false;
            this.xrChart1.Legend.Direction = DevExpress.XtraCharts.LegendDirection.LeftToRight;
            this.xrChart1.Location = new System.Drawing.Point(0, 213);
            this.xrChart1.Name = "xrChart1";
            this.xrChart1.PaletteName = "Trek";
            this.xrChart1.ParentStyleUsing.UseBackColor = false;
            this.xrChart1.ParentStyleUsing.UseBorderColor = false;
            this.xrChart1.ParentStyleUsing.UseBorders = false;
            series2.Name = "Series 1";
            series2.ArgumentDataMember = "OUsChart.Name";
            series2.View = stackedBar3DSeriesView1;
            series2.ValueDataMembersSerializable = "OUsChart.Type1Count";
            stackedBar3DSeriesLabel1.HiddenSerializableString = "to be serialized";
            stackedBar3DSeriesLabel1.Visible = false;
            series2.Label = stackedBar3DSeriesLabel1;
            series2.PointOptionsTypeName = "PointOptions";
            series3.Name = "Series 2";
            series3.ArgumentDataMember = "OUsChart.Name";
            series3.View = stackedBar3DSeriesView2;
            series3.ValueDataMembersSerializable = "OUsChart.Type2Count";
            stackedBar3DSeriesLabel2.HiddenSerializableString = "to be serialized";
            stackedBar3DSeriesLabel2.Visible = false;
            series3.Label = stackedBar3DSeriesLabel2;
            series3.PointOptionsTypeName = "PointOptions";
            series4.Name = "Series 3";
            series4.ArgumentDataMember = "OUsChart.Name";
            series4.View = stackedBar3DSeriesView3;
            series4.ValueDataMembersSerializable = "OUsChart.Type3Count";
            stackedBar3DSeriesLabel3.HiddenSerializableString = "to be serialized";
            stackedBar3DSeriesLabel3.Visible = false;
            series4.Label = stackedBar3DSeriesLabel3;
            series4.PointOptionsTypeName = "PointOptions";
            series5.Name = "Series 4";
            series5.ArgumentDataMember = "OUsChart.Name";
            series5.View = stackedBar3DSeriesView4;
            series5.ValueDataMembersSerializable = "OUsChart.Type4Count";
            stackedBar3DSeriesLabel4.HiddenSerializableString = "to be serialized";
            stackedBar3DSeriesLabel4.Visible = false;
            series5.Label = stackedBar3DSeriesLabel4;
            series5.PointOptionsTypeName = "PointOptions";
            series6.Name = "Series 5";
            series6.ArgumentDataMember = "OUsChart.Name";
            series6.View = stackedBar3DSeriesView5;
            series6.ValueDataMembersSerializable = "OUsChart.Type5Count";
            stackedBar3DSeriesLabel5.HiddenSerializableString = "to be serialized";
            stackedBar3DSeriesLabel5.Visible = false;
            series6.Label = stackedBar3DSeriesLabel5;
            series6.PointOptionsTypeName = "PointOptions";
            this.xrChart1.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
        series2,
        series3,
        series4,
        series5,
        series6};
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
            this.xrDescription.Font = new System.Drawing.Font("Arial Unicode MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrDescription.ForeColor = System.Drawing.Color.FromArgb(61, 61, 61);
            this.xrDescription.Location = new System.Drawing.Point(0, 142);
            this.xrDescription.Multiline = true;
            this.xrDescription.Name = "xrDescription";
            this.xrDescription.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrDescription.ParentStyleUsing.UseFont = false;
            this.xrDescription.ParentStyleUsing.UseForeColor = false;
            this.xrDescription.Size = new System.Drawing.Size(500, 67);
            this.xrDescription.Text = "xrDescription";
            this.xrDescription.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrSubtitle
            // 
            this.xrSubtitle.Font = new System.Drawing.Font("Arial Unicode MS", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrSubtitle.ForeColor = System.Drawing.Color.FromArgb(239, 114, 3);
            this.xrSubtitle.Location = new System.Drawing.Point(0, 60);
            this.xrSubtitle.Multiline = true;
            this.xrSubtitle.Name = "xrSubtitle";
            this.xrSubtitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrSubtitle.ParentStyleUsing.UseFont = false;
            this.xrSubtitle.ParentStyleUsing.UseForeColor = false;
            this.xrSubtitle.Size = new System.Drawing.Size(500, 25);
            this.xrSubtitle.Text = "xrSubtitle";
            this.xrSubtitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTitle
            // 
            this.xrTitle.Font = new System.Drawing.Font("Arial Unicode MS", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrTitle.ForeColor = System.Drawing.Color.FromArgb(61, 61, 61);
            this.xrTitle.Location = new System.Drawing.Point(17, 10);
            this.xrTitle.Multiline = true;
            this.xrTitle.Name = "xrTitle";
            this.xrTitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTitle.ParentStyleUsing.UseFont = false;
            this.xrTitle.ParentStyleUsing.UseForeColor = false;
            this.xrTitle.Size = new System.Drawing.Size(442, 25);
            this.xrTitle.Text = "xrTitle";
            this.xrTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // evenStyle
            // 
            this.evenStyle.BackColor = System.Drawing.Color.WhiteSmoke;
            this.evenStyle.BorderColor = System.Drawing.Color.FromArgb(136, 134, 134);
            this.evenStyle.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.evenStyle.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.evenStyle.ForeColor = System.Drawing.Color.FromArgb(61, 61, 61);
            this.evenStyle.Name = "evenStyle";
            this.evenStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // oddStyle
            // 
            this.oddStyle.BackColor = System.Drawing.Color.White;
            this.oddStyle.BorderColor = System.Drawing.Color.FromArgb(136, 134, 134);
            this.oddStyle.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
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
            // SecurityIncidentsCausersFileReportLayout
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.ReportHeader,
            this.PageFooter,
            this.TopMargin});
            this.DataMember = "OUsIncidents";
            this.DataSource = this._securityIncidentsCausersFileReportDS;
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
            ((System.ComponentModel.ISupportInitialize)(this._securityIncidentsCausersFileReportDS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.securityIncidentsCausersFileSubReportLayout1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram3D1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesView6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stackedBar3DSeriesLabel6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrChart1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion

    }
}
