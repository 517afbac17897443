using System;
using System.Data;
using System.Drawing.Printing;

namespace Caltavex.Backend.Server.Reporting.ClassifyingUsersActivityReport
{
    public class ClassifyingUsersActivityReportLayout : BaseReportLayout
    {
        private LayoutHtmlEventHandler m_HtmlLayoutItemCreatedDel = null;
        public override event LayoutHtmlEventHandler HtmlLayoutItemCreated
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_HtmlLayoutItemCreatedDel = (LayoutHtmlEventHandler)Delegate.Combine(m_HtmlLayoutItemCreatedDel, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_HtmlLayoutItemCreatedDel = (LayoutHtmlEventHandler)Delegate.Remove(m_HtmlLayoutItemCreatedDel, value); }
        }


        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.XRLabel xrTitle;
        private DevExpress.XtraReports.UI.XRLabel xrSubtitle;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.XRLabel xrDescription;
        private DevExpress.XtraReports.UI.XRTable tableDetails_;
        private DevExpress.XtraReports.UI.XRTableRow tableRowDetails_;
        private DevExpress.XtraReports.UI.XRTableCell cellUserName_;
        private DevExpress.XtraReports.UI.XRTableCell cellUnchanged_;
        private DevExpress.XtraReports.UI.XRTableCell cellAdded_;
        private DevExpress.XtraReports.UI.XRTable tableHeader_;
        private DevExpress.XtraReports.UI.XRTableRow tableRowHeader_;
        private DevExpress.XtraReports.UI.XRTableCell cellUserNameHeader_;
        private DevExpress.XtraReports.UI.XRTableCell cellUnchangedHeader_;
        private DevExpress.XtraReports.UI.XRTableCell cellAddedHeader_;
        private DevExpress.XtraReports.UI.XRTableCell cellRemoved_;
        private DevExpress.XtraReports.UI.XRTableCell cellLogs_;
        private DevExpress.XtraReports.UI.XRTableCell cellRemovedHeader_;
        private DevExpress.XtraReports.UI.XRTableCell cellLogsHeader_;
        private ClassifyingUsersActivityReportDS classifyingUsersActivityReportDS_;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.XRTable tableSummary_;
        private DevExpress.XtraReports.UI.XRTableRow tableRowSummary_;
        private DevExpress.XtraReports.UI.XRTableCell cellTotalDesc_;
        private DevExpress.XtraReports.UI.XRTableCell cellTotalUnchanged_;
        private DevExpress.XtraReports.UI.XRTableCell cellTotalRemoved_;
        private DevExpress.XtraReports.UI.XRTableCell cellTotalAdded_;
        private DevExpress.XtraReports.UI.XRControlStyle TotalStyle;
        private DevExpress.XtraReports.UI.XRControlStyle EvenStyle;
        private DevExpress.XtraReports.UI.XRControlStyle OddStyle;
        private DevExpress.XtraReports.UI.XRLabel xrTimeSubtitle;

        public ClassifyingUsersActivityReportLayout()
        {
            InitializeComponent();
        }

        public override void SetReportDatasource(System.Data.DataSet ds)
        {
            if (logoImagesHt_.Contains(0))
            {
                xrPictureBox1.Image = System.Drawing.Image.FromStream((System.IO.MemoryStream)(logoImagesHt_[0]));
            }

            base.SetReportDatasource(ds);
        }

        public override void SetLocalizedCaptions(System.Collections.IDictionary captions)
        {
            xrTitle.Text = captions[ReportCaptionKeys.TITLE].ToString();
            xrSubtitle.Text = captions[ReportCaptionKeys.SUBTITLE].ToString();
            xrTimeSubtitle.Text = captions[ReportCaptionKeys.TIME_SUBTITLE].ToString();

            xrDescription.Text = captions[ReportCaptionKeys.DESCRIPTION].ToString();
            cellUserNameHeader_.Text = captions[ReportCaptionKeys.LABEL1].ToString();
            cellUnchangedHeader_.Text = captions[ReportCaptionKeys.LABEL2].ToString();
            cellRemovedHeader_.Text = captions[ReportCaptionKeys.LABEL3].ToString();
            cellAddedHeader_.Text = captions[ReportCaptionKeys.LABEL4].ToString();
            cellLogsHeader_.Text = captions[ReportCaptionKeys.LABEL5].ToString();
            cellTotalDesc_.Text = captions[ReportCaptionKeys.LABEL6].ToString();

            base.SetLocalizedCaptions(captions);
        }

        public override void GenerateHtml(string dirPath)
        {
            cellLogsHeader_.Visible = true;
            cellLogs_.Visible = true;

            base.GenerateHtml(dirPath);

            cellLogsHeader_.Visible = false;
            cellLogs_.Visible = false;
        }

        private void HtmlItemCreated_(object sender, DevExpress.XtraReports.UI.HtmlEventArgs e)
        {
            if (e.Brick.Value != null && ((DataRowView)e.Brick.Value).Row["Index"].ToString() != string.Empty && m_HtmlLayoutItemCreatedDel != null)
            {
                string sSID = string.Empty;
                string strUserName = string.Empty;

                string hyperlink = m_HtmlLayoutItemCreatedDel(((DataRowView)e.Brick.Value).Row["Index"].ToString(), 0L, ref sSID, ref strUserName);
                if (string.IsNullOrEmpty(strUserName))
                    return;
                UpdateHyperLink_(e, sSID, strUserName, hyperlink);
            }
        }

        private void BeforePrint_(object sender, PrintEventArgs e)
        {
            if (sender != null)
            {
                ((DevExpress.XtraReports.UI.XRLabel)sender).Tag = this.GetCurrentRow();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            DevExpress.XtraReports.UI.XRSummary xrSummary1 = new DevExpress.XtraReports.UI.XRSummary();
            DevExpress.XtraReports.UI.XRSummary xrSummary2 = new DevExpress.XtraReports.UI.XRSummary();
            DevExpress.XtraReports.UI.XRSummary xrSummary3 = new DevExpress.XtraReports.UI.XRSummary();
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.tableDetails_ = new DevExpress.XtraReports.UI.XRTable();
            this.tableRowDetails_ = new DevExpress.XtraReports.UI.XRTableRow();
            this.cellUserName_ = new DevExpress.XtraReports.UI.XRTableCell();
            this.cellUnchanged_ = new DevExpress.XtraReports.UI.XRTableCell();
            this.cellRemoved_ = new DevExpress.XtraReports.UI.XRTableCell();
            this.cellAdded_ = new DevExpress.XtraReports.UI.XRTableCell();
            this.cellLogs_ = new DevExpress.XtraReports.UI.XRTableCell();
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.tableHeader_ = new DevExpress.XtraReports.UI.XRTable();
            this.tableRowHeader_ = new DevExpress.XtraReports.UI.XRTableRow();
            this.cellUserNameHeader_ = new DevExpress.XtraReports.UI.XRTableCell();
            this.cellUnchangedHeader_ = new DevExpress.XtraReports.UI.XRTableCell();
            this.cellRemovedHeader_ = new DevExpress.XtraReports.UI.XRTableCell();
            this.cellAddedHeader_ = new DevExpress.XtraReports.UI.XRTableCell();
            this.cellLogsHeader_ = new DevExpress.XtraReports.UI.XRTableCell();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.xrTimeSubtitle = new DevExpress.XtraReports.UI.XRLabel();
            this.xrTitle = new DevExpress.XtraReports.UI.XRLabel();
            this.xrSubtitle = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            this.xrDescription = new DevExpress.XtraReports.UI.XRLabel();
            this.classifyingUsersActivityReportDS_ = new Reporting.ClassifyingUsersActivityReport.ClassifyingUsersActivityReportDS();
            this.ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
            this.tableSummary_ = new DevExpress.XtraReports.UI.XRTable();
            this.tableRowSummary_ = new DevExpress.XtraReports.UI.XRTableRow();
            this.cellTotalDesc_ = new DevExpress.XtraReports.UI.XRTableCell();
            this.cellTotalUnchanged_ = new DevExpress.XtraReports.UI.XRTableCell();
            this.cellTotalRemoved_ = new DevExpress.XtraReports.UI.XRTableCell();
            this.cellTotalAdded_ = new DevExpress.XtraReports.UI.XRTableCell();
            this.TotalStyle = new DevExpress.XtraReports.UI.XRControlStyle();
            this.EvenStyle = new DevExpress.XtraReports.UI.XRControlStyle();
            this.OddStyle = new DevExpress.XtraReports.UI.XRControlStyle();
            ((System.ComponentModel.ISupportInitialize)(this.emptyReport_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableDetails_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableHeader_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.classifyingUsersActivityReportDS_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableSummary_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.tableDetails_});
            this.Detail.Height = 25;
            this.Detail.Name = "Detail";
            // 
            // tableDetails_
            // 
            this.tableDetails_.Location = new System.Drawing.Point(0, 0);
            this.tableDetails_.Name = "tableDetails_";
            this.tableDetails_.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.tableRowDetails_});
            this.tableDetails_.Size = new System.Drawing.Size(625, 25);
            // 
            // tableRowDetails_
            // 
            this.tableRowDetails_.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.cellUserName_,
            this.cellUnchanged_,
            this.cellRemoved_,
            this.cellAdded_,
            this.cellLogs_});
            this.tableRowDetails_.EvenStyleName = "EvenStyle";
            this.tableRowDetails_.Name = "tableRowDetails_";
            this.tableRowDetails_.OddStyleName = "OddStyle";
            this.tableRowDetails_.Size = new System.Drawing.Size(625, 25);
            // 
            // cellUserName_
            // 
            this.cellUserName_.CanGrow = false;
            this.cellUserName_.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "UserClassifyingActivity.UserName", "")});
            this.cellUserName_.Location = new System.Drawing.Point(0, 0);
            this.cellUserName_.Multiline = true;
            this.cellUserName_.Name = "cellUserName_";
            this.cellUserName_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.cellUserName_.Size = new System.Drawing.Size(225, 25);
            this.cellUserName_.Text = "cellUserName_";
            this.cellUserName_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // cellUnchanged_
            // 
            this.cellUnchanged_.CanGrow = false;
            this.cellUnchanged_.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "UserClassifyingActivity.SuccessfulMatches", "")});
            this.cellUnchanged_.Location = new System.Drawing.Point(225, 0);
            this.cellUnchanged_.Name = "cellUnchanged_";
            this.cellUnchanged_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.cellUnchanged_.Size = new System.Drawing.Size(108, 25);
            this.cellUnchanged_.Text = "cellUnchanged_";
            this.cellUnchanged_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cellUnchanged_.WordWrap = false;
            // 
            // cellRemoved_
            // 
            this.cellRemoved_.CanGrow = false;
            this.cellRemoved_.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "UserClassifyingActivity.RemovedMatches", "")});
            this.cellRemoved_.Location = new System.Drawing.Point(333, 0);
            this.cellRemoved_.Name = "cellRemoved_";
            this.cellRemoved_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.cellRemoved_.Size = new System.Drawing.Size(108, 25);
            this.cellRemoved_.Text = "cellRemoved_";
            this.cellRemoved_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cellRemoved_.WordWrap = false;
            // 
            // cellAdded_
            // 
            this.cellAdded_.CanGrow = false;
            this.cellAdded_.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "UserClassifyingActivity.AddedMatches", "")});
            this.cellAdded_.Location = new System.Drawing.Point(441, 0);
            this.cellAdded_.Name = "cellAdded_";
            this.cellAdded_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.cellAdded_.Size = new System.Drawing.Size(108, 25);
            this.cellAdded_.Text = "cellAdded_";
            this.cellAdded_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cellAdded_.WordWrap = false;
            // 
            // cellLogs_
            // 
            this.cellLogs_.CanGrow = false;
            this.cellLogs_.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "UserClassifyingActivity.ViewLogs", "")});
            this.cellLogs_.Location = new System.Drawing.Point(549, 0);
            this.cellLogs_.Name = "cellLogs_";
            this.cellLogs_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.cellLogs_.Size = new System.Drawing.Size(76, 25);
            this.cellLogs_.Text = "cellLogs_";
            this.cellLogs_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cellLogs_.Visible = false;
            this.cellLogs_.WordWrap = false;
            this.cellLogs_.HtmlItemCreated += new DevExpress.XtraReports.UI.HtmlEventHandler(this.HtmlItemCreated_);
            this.cellLogs_.BeforePrint += new System.Drawing.Printing.PrintEventHandler(this.BeforePrint_);
            // 
            // PageHeader
            // 
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.tableHeader_});
            this.PageHeader.Height = 42;
            this.PageHeader.Name = "PageHeader";
            // 
            // tableHeader_
            // 
            this.tableHeader_.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Bottom;
            this.tableHeader_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(134)))), ((int)(((byte)(134)))));
            this.tableHeader_.BorderColor = System.Drawing.Color.Black;
            this.tableHeader_.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)));
            this.tableHeader_.CanGrow = false;
            this.tableHeader_.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Bold);
            this.tableHeader_.ForeColor = System.Drawing.SystemColors.Window;
            this.tableHeader_.KeepTogether = true;
            this.tableHeader_.Location = new System.Drawing.Point(0, 0);
            this.tableHeader_.Name = "tableHeader_";
            this.tableHeader_.ParentStyleUsing.UseBackColor = false;
            this.tableHeader_.ParentStyleUsing.UseBorderColor = false;
            this.tableHeader_.ParentStyleUsing.UseBorders = false;
            this.tableHeader_.ParentStyleUsing.UseFont = false;
            this.tableHeader_.ParentStyleUsing.UseForeColor = false;
            this.tableHeader_.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.tableRowHeader_});
            this.tableHeader_.Size = new System.Drawing.Size(625, 42);
            // 
            // tableRowHeader_
            // 
            this.tableRowHeader_.CanGrow = false;
            this.tableRowHeader_.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.cellUserNameHeader_,
            this.cellUnchangedHeader_,
            this.cellRemovedHeader_,
            this.cellAddedHeader_,
            this.cellLogsHeader_});
            this.tableRowHeader_.Name = "tableRowHeader_";
            this.tableRowHeader_.Size = new System.Drawing.Size(625, 42);
            // 
            // cellUserNameHeader_
            // 
            this.cellUserNameHeader_.CanGrow = false;
            this.cellUserNameHeader_.Location = new System.Drawing.Point(0, 0);
            this.cellUserNameHeader_.Name = "cellUserNameHeader_";
            this.cellUserNameHeader_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.cellUserNameHeader_.Size = new System.Drawing.Size(225, 42);
            this.cellUserNameHeader_.Text = "cellUserNameHeader_";
            this.cellUserNameHeader_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // cellUnchangedHeader_
            // 
            this.cellUnchangedHeader_.CanGrow = false;
            this.cellUnchangedHeader_.Location = new System.Drawing.Point(225, 0);
            this.cellUnchangedHeader_.Multiline = true;
            this.cellUnchangedHeader_.Name = "cellUnchangedHeader_";
            this.cellUnchangedHeader_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.cellUnchangedHeader_.Size = new System.Drawing.Size(108, 42);
            this.cellUnchangedHeader_.Text = "cellUnchangedHeader_";
            this.cellUnchangedHeader_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // cellRemovedHeader_
            // 
            this.cellRemovedHeader_.CanGrow = false;
            this.cellRemovedHeader_.Location = new System.Drawing.Point(333, 0);
            this.cellRemovedHeader_.Multiline = true;
            this.cellRemovedHeader_.Name = "cellRemovedHeader_";
            this.cellRemovedHeader_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.cellRemovedHeader_.Size = new System.Drawing.Size(108, 42);
            this.cellRemovedHeader_.Text = "cellRemovedHeader_";
            this.cellRemovedHeader_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // cellAddedHeader_
            // 
            this.cellAddedHeader_.CanGrow = false;
            this.cellAddedHeader_.Location = new System.Drawing.Point(441, 0);
            this.cellAddedHeader_.Multiline = true;
            this.cellAddedHeader_.Name = "cellAddedHeader_";
            this.cellAddedHeader_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.cellAddedHeader_.Size = new System.Drawing.Size(108, 42);
            this.cellAddedHeader_.Text = "cellAddedHeader_";
            this.cellAddedHeader_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // cellLogsHeader_
            // 
            this.cellLogsHeader_.CanGrow = false;
            this.cellLogsHeader_.Location = new System.Drawing.Point(549, 0);
            this.cellLogsHeader_.Multiline = true;
            this.cellLogsHeader_.Name = "cellLogsHeader_";
            this.cellLogsHeader_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.cellLogsHeader_.Size = new System.Drawing.Size(76, 42);
            this.cellLogsHeader_.Text = "cellLogsHeader_";
            this.cellLogsHeader_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cellLogsHeader_.Visible = false;
            // 
            // PageFooter
            // 
            this.PageFooter.Height = 58;
            this.PageFooter.Name = "PageFooter";
            // 
            // ReportHeader
            // 
            this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTimeSubtitle,
            this.xrTitle,
            this.xrSubtitle,
            this.xrLine1,
            this.xrDescription});
            this.ReportHeader.Height = 150;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // xrTimeSubtitle
            // 
            this.xrTimeSubtitle.Font = new System.Drawing.Font("Arial Unicode MS", 12F, System.Drawing.FontStyle.Bold);
            this.xrTimeSubtitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(114)))), ((int)(((byte)(3)))));
            this.xrTimeSubtitle.Location = new System.Drawing.Point(0, 75);
            this.xrTimeSubtitle.Multiline = true;
            this.xrTimeSubtitle.Name = "xrTimeSubtitle";
            this.xrTimeSubtitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTimeSubtitle.ParentStyleUsing.UseFont = false;
            this.xrTimeSubtitle.ParentStyleUsing.UseForeColor = false;
            this.xrTimeSubtitle.Size = new System.Drawing.Size(625, 25);
            this.xrTimeSubtitle.Text = "xrTimeSubtitle";
            this.xrTimeSubtitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTitle
            // 
            this.xrTitle.Font = new System.Drawing.Font("Arial Unicode MS", 14F, System.Drawing.FontStyle.Bold);
            this.xrTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(61)))), ((int)(((byte)(61)))));
            this.xrTitle.Location = new System.Drawing.Point(0, 0);
            this.xrTitle.Multiline = true;
            this.xrTitle.Name = "xrTitle";
            this.xrTitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTitle.ParentStyleUsing.UseBorders = false;
            this.xrTitle.ParentStyleUsing.UseFont = false;
            this.xrTitle.ParentStyleUsing.UseForeColor = false;
            this.xrTitle.Size = new System.Drawing.Size(625, 25);
            this.xrTitle.Text = "xrTitle";
            this.xrTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // xrSubtitle
            // 
            this.xrSubtitle.Font = new System.Drawing.Font("Arial Unicode MS", 12F, System.Drawing.FontStyle.Bold);
            this.xrSubtitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(114)))), ((int)(((byte)(3)))));
            this.xrSubtitle.Location = new System.Drawing.Point(0, 42);
            this.xrSubtitle.Multiline = true;
            this.xrSubtitle.Name = "xrSubtitle";
            this.xrSubtitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrSubtitle.ParentStyleUsing.UseFont = false;
            this.xrSubtitle.ParentStyleUsing.UseForeColor = false;
            this.xrSubtitle.Size = new System.Drawing.Size(625, 25);
            this.xrSubtitle.Text = "xrSubtitle";
            this.xrSubtitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // xrLine1
            // 
            this.xrLine1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(207)))), ((int)(((byte)(132)))));
            this.xrLine1.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.xrLine1.Location = new System.Drawing.Point(0, 25);
            this.xrLine1.Name = "xrLine1";
            this.xrLine1.ParentStyleUsing.UseForeColor = false;
            this.xrLine1.Size = new System.Drawing.Size(625, 8);
            // 
            // xrDescription
            // 
            this.xrDescription.Font = new System.Drawing.Font("Arial Unicode MS", 12F, System.Drawing.FontStyle.Regular);
            this.xrDescription.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(61)))), ((int)(((byte)(61)))));
            this.xrDescription.Location = new System.Drawing.Point(17, 117);
            this.xrDescription.Multiline = true;
            this.xrDescription.Name = "xrDescription";
            this.xrDescription.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrDescription.ParentStyleUsing.UseFont = false;
            this.xrDescription.ParentStyleUsing.UseForeColor = false;
            this.xrDescription.Size = new System.Drawing.Size(592, 25);
            this.xrDescription.Text = "xrDescription";
            this.xrDescription.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // classifyingUsersActivityReportDS_
            // 
            this.classifyingUsersActivityReportDS_.DataSetName = "ClassifyingUsersActivityReportDS";
            this.classifyingUsersActivityReportDS_.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // ReportFooter
            // 
            this.ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.tableSummary_});
            this.ReportFooter.Name = "ReportFooter";
            // 
            // tableSummary_
            // 
            this.tableSummary_.Location = new System.Drawing.Point(0, 0);
            this.tableSummary_.Name = "tableSummary_";
            this.tableSummary_.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.tableRowSummary_});
            this.tableSummary_.Size = new System.Drawing.Size(550, 28);
            // 
            // tableRowSummary_
            // 
            this.tableRowSummary_.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.cellTotalDesc_,
            this.cellTotalUnchanged_,
            this.cellTotalRemoved_,
            this.cellTotalAdded_});
            this.tableRowSummary_.Name = "tableRowSummary_";
            this.tableRowSummary_.Size = new System.Drawing.Size(550, 28);
            this.tableRowSummary_.StyleName = "TotalStyle";
            this.tableRowSummary_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // cellTotalDesc_
            // 
            this.cellTotalDesc_.CanGrow = false;
            this.cellTotalDesc_.Location = new System.Drawing.Point(0, 0);
            this.cellTotalDesc_.Name = "cellTotalDesc_";
            this.cellTotalDesc_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.cellTotalDesc_.Size = new System.Drawing.Size(225, 28);
            this.cellTotalDesc_.Text = "cellTotalDesc_";
            this.cellTotalDesc_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // cellTotalUnchanged_
            // 
            this.cellTotalUnchanged_.CanGrow = false;
            this.cellTotalUnchanged_.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "UserClassifyingActivity.SuccessfulMatches", "")});
            this.cellTotalUnchanged_.Location = new System.Drawing.Point(225, 0);
            this.cellTotalUnchanged_.Name = "cellTotalUnchanged_";
            this.cellTotalUnchanged_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.cellTotalUnchanged_.Size = new System.Drawing.Size(108, 28);
            xrSummary1.Running = DevExpress.XtraReports.UI.SummaryRunning.Report;
            this.cellTotalUnchanged_.Summary = xrSummary1;
            this.cellTotalUnchanged_.Text = "cellTotalUnchanged_";
            this.cellTotalUnchanged_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // cellTotalRemoved_
            // 
            this.cellTotalRemoved_.CanGrow = false;
            this.cellTotalRemoved_.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "UserClassifyingActivity.RemovedMatches", "")});
            this.cellTotalRemoved_.Location = new System.Drawing.Point(333, 0);
            this.cellTotalRemoved_.Name = "cellTotalRemoved_";
            this.cellTotalRemoved_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.cellTotalRemoved_.Size = new System.Drawing.Size(108, 28);
            xrSummary2.Running = DevExpress.XtraReports.UI.SummaryRunning.Report;
            this.cellTotalRemoved_.Summary = xrSummary2;
            this.cellTotalRemoved_.Text = "cellTotalRemoved_";
            this.cellTotalRemoved_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // cellTotalAdded_
            // 
            this.cellTotalAdded_.CanGrow = false;
            this.cellTotalAdded_.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "UserClassifyingActivity.AddedMatches", "")});
            this.cellTotalAdded_.Location = new System.Drawing.Point(441, 0);
            this.cellTotalAdded_.Name = "cellTotalAdded_";
            this.cellTotalAdded_.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.cellTotalAdded_.Size = new System.Drawing.Size(109, 28);
            xrSummary3.Running = DevExpress.XtraReports.UI.SummaryRunning.Report;
            this.cellTotalAdded_.Summary = xrSummary3;
            this.cellTotalAdded_.Text = "cellTotalAdded_";
            this.cellTotalAdded_.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // TotalStyle
            // 
            this.TotalStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(207)))), ((int)(((byte)(132)))));
            this.TotalStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(134)))), ((int)(((byte)(134)))));
            this.TotalStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.TotalStyle.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold);
            this.TotalStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(61)))), ((int)(((byte)(61)))));
            this.TotalStyle.Name = "TotalStyle";
            this.TotalStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // EvenStyle
            // 
            this.EvenStyle.BackColor = System.Drawing.Color.WhiteSmoke;
            this.EvenStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.EvenStyle.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold);
            this.EvenStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(61)))), ((int)(((byte)(61)))));
            this.EvenStyle.Name = "EvenStyle";
            this.EvenStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // OddStyle
            // 
            this.OddStyle.BackColor = System.Drawing.Color.White;
            this.OddStyle.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.OddStyle.Font = new System.Drawing.Font("Arial Unicode MS", 10F, System.Drawing.FontStyle.Bold);
            this.OddStyle.Name = "OddStyle";
            this.OddStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // ClassifyingUsersActivityReportLayout
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.PageHeader,
            this.PageFooter,
            this.TopMargin,
            this.ReportHeader,
            this.ReportFooter});
            this.DataMember = "UserClassifyingActivity";
            this.DataSource = this.classifyingUsersActivityReportDS_;
            this.Margins = new System.Drawing.Printing.Margins(100, 100, 81, 100);
            this.StyleSheet.AddRange(new DevExpress.XtraReports.UI.XRControlStyle[] {
            this.TotalStyle,
            this.EvenStyle,
            this.OddStyle});
            ((System.ComponentModel.ISupportInitialize)(this.emptyReport_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableDetails_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableHeader_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.classifyingUsersActivityReportDS_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableSummary_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
    }
}
