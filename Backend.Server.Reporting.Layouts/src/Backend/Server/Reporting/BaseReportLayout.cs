/*
 * A DevExpress XtraReports base layout that builds an A4 report with a picture box in the top
 * margin. It exports either its own DataSet-bound content or, after a null DataSet, a separate
 * empty-report layout, to HTML or one of six file formats. Logo streams added through AddLogo are
 * held in a hashtable until Dispose closes them and disposes the bound DataSet's tables. During
 * HTML export, derived layouts can route cells through HtmlItemCreateHandler, which asks
 * HtmlLayoutItemCreated subscribers for a link and swaps the cell content for a hyperlink plus a
 * hidden input.
 */
using System;
using System.Collections;
using System.IO;
using System.Data;
using System.Drawing; 
using DevExpress.XtraReports.UI;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using DevExpress.XtraPrinting;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;



namespace Caltavex.Backend.Server.Reporting
{
	public class BaseReportLayout:DevExpress.XtraReports.UI.XtraReport, IReportLayout, System.IDisposable 
	{
		/// <summary>
		/// Fallback layout that is exported instead of this one when SetReportDatasource received
		/// null; it is also the only target of SetLocalizedCaptions.
		/// </summary>
		protected Caltavex.Backend.Server.Reporting.EmptyReport.EmptyReportLayout emptyReport_ = new Caltavex.Backend.Server.Reporting.EmptyReport.EmptyReportLayout();
		
		protected XRPictureBox xrPictureBox1;
		protected TopMarginBand TopMargin;
		
		public BaseReportLayout()
		{
			this.PaperKind = PaperKind.A4;


			this.xrPictureBox1 = new XRPictureBox();
			this.TopMargin = new TopMarginBand();


			this.TopMargin.Controls.AddRange(new XRControl[] {
																 this.xrPictureBox1});
			// The band height of 81 leaves room for the 40-high picture box placed 16 units down.
			this.TopMargin.Height = 81;
			this.TopMargin.Name = "TopMargin";    
            this.xrPictureBox1.Location = new System.Drawing.Point(0, 16);
			this.xrPictureBox1.Name = "xrPictureBox1";
			this.xrPictureBox1.Size = new System.Drawing.Size(136, 40);

			this.xrPictureBox1.Sizing = ImageSizeMode.StretchImage;			
		}

		public virtual void AddLogo(LogoTypes type, MemoryStream imageStream)
		{
			// Hashtable.Add throws on a second logo of the same type. The streams stay open here
			// because Image.FromStream needs its stream for the image's lifetime; Dispose closes
			// them.
			this.logoImagesHt_.Add((int)type, imageStream);
			if(type == LogoTypes.BottomLogo)
			{
				// Only the bottom logo becomes a watermark, drawn once behind the content at the
				// bottom right.
				this.Watermark.Image = System.Drawing.Image.FromStream(imageStream);         
				this.Watermark.ImageAlign = ContentAlignment.BottomRight;
				this.Watermark.ImageTiling = false;
				this.Watermark.ImageTransparency = 0;
				this.Watermark.ImageViewMode = ImageViewMode.Clip;
				this.Watermark.ShowBehind = true;
			}
		}
	
		protected bool useEmptyReport_ = false;
		protected Hashtable logoImagesHt_ = new Hashtable();

		/// <summary>
		/// Backing delegate for HtmlLayoutItemCreated; it is null while nobody is subscribed, which
		/// HtmlItemCreateHandler checks.
		/// </summary>
		private LayoutHtmlEventHandler mCustomerHandler; 

		/// <summary>
		/// Method will make sure thread safety when registering or 'unregistering'
		/// the event.
		/// </summary>
		public virtual event LayoutHtmlEventHandler HtmlLayoutItemCreated     
		{
			add
			{
				// The lock serializes Combine and Remove, so concurrent subscribers cannot
				// overwrite each other's delegate chain.
				lock (this)
				{
					mCustomerHandler = (LayoutHtmlEventHandler)
						System.Delegate.Combine(mCustomerHandler, value);
				}
			}

			remove
			{
				lock (this)
				{
					mCustomerHandler = (LayoutHtmlEventHandler)
						System.Delegate.Remove(mCustomerHandler, value);
				}
			}
		}

		public virtual void SetReportDatasource(DataSet ds)
		{   
			if(ds == null)
			{   
				// A null DataSet leaves the previous DataSource in place and only redirects later
				// exports to emptyReport_.
				useEmptyReport_ = true;
				return;
			}
			useEmptyReport_ = false;
			this.DataSource = ds;	
					
		}

		public virtual void GenerateHtml(string dirPath)
		{              		
			this.ExportOptions.Html.ExportMode = HtmlExportMode.SingleFile;
			// The picture box is hidden only for the duration of the HTML export and shown again
			// afterwards.
			this.xrPictureBox1.Visible = false;
			if(this.useEmptyReport_)
			{        
				emptyReport_.ExportToHtml(dirPath);	
				
			}
			else
			{
				this.ExportToHtml(dirPath);	
			}
			this.xrPictureBox1.Visible = true;
		}

		public virtual void Export(ReportLayoutExportFormats format, string dirPath)
		{
			XtraReport report;
			if(this.useEmptyReport_)
			{          				
				report = emptyReport_;
			}
			else
			{               
				report = this;               
				// Only this report has its document built before export; emptyReport_ is exported
				// as it stands.
				report.CreateDocument();
			}			
		
			 
			switch(format)
			{
				case ReportLayoutExportFormats.PDF:
				{   
                    // Each case sets options on this report's ExportOptions before exporting the
                    // chosen report.
                    this.ExportOptions.Pdf.Compressed = false;
                    this.ExportOptions.Pdf.ImageQuality = DevExpress.XtraPrinting.PdfJpegImageQuality.Highest;
                    report.ExportToPdf(dirPath);
					break;
				}
				case ReportLayoutExportFormats.XLS:
				{
                    this.ExportOptions.Xls.UseNativeFormat = false;
					report.ExportToXls(dirPath);
					break;
				}                              
				case ReportLayoutExportFormats.RTF:
				{					
					this.ExportOptions.Rtf.ExportMode = RtfExportMode.SingleFilePageByPage;
					this.ExportOptions.Rtf.ExportWatermarks = true;
					report.ExportToRtf(dirPath);
					break;
				}
				case ReportLayoutExportFormats.CSV:
				{					
					this.ExportOptions.Csv.Encoding = System.Text.Encoding.UTF8;
					report.ExportToCsv(dirPath);
					break;
				}
				case ReportLayoutExportFormats.MHT:
				{		
					this.ExportOptions.Mht.ExportMode = HtmlExportMode.SingleFile;					
					report.ExportToMht(dirPath);
					break;
				}
				case ReportLayoutExportFormats.JPEG:
				{
					this.ExportOptions.Image.ExportMode = ImageExportMode.SingleFilePageByPage;					
					this.ExportOptions.Image.Format = System.Drawing.Imaging.ImageFormat.Jpeg;					
					report.ExportToImage(dirPath);
					break;
				}
				default:
					// Any enum value without a case throws here.
					throw new System.Exception("Unknown file format");
			}
		}

		
		public virtual void Dispose()
		{                     
            if(this.useEmptyReport_)
			{   
				emptyReport_.Dispose();
			}
			  // Each logo stream is closed and disposed before the table is cleared.
			  foreach(int i in logoImagesHt_.Keys)
			  {
				  ((MemoryStream)this.logoImagesHt_[i]).Close();
				  ((MemoryStream)this.logoImagesHt_[i]).Dispose();				  
				  
			  }
			this.logoImagesHt_.Clear();
			// Delete all non XTraReport reference from the Report
			if(this.DataSource is DataSet)
			{
				DataSet ds = this.DataSource as DataSet;
				if(ds != null)
				{
					// The loop counts down with a pre-decrement, so with 3 tables it disposes
					// indexes 2, 1 and 0.
					for(int i = ds.Tables.Count; i > 0; )
					{
						ds.Tables[--i].Dispose();
					}
				}
				ds.Dispose();
			}
			base.Dispose(true);
		}
	

		public virtual void SetLocalizedCaptions(System.Collections.IDictionary captions)
		{
			this.emptyReport_.SetLocalizedCaptions(captions);			
		}


		public static void SetTableWidth(XRTable table,string columnsLen)		    
		{			   
		   
		   // Widths are comma separated; for example "50,30,20" gives a table and row width of 100
		   // and cell widths of 50, 30 and 20.
		   string[] columns = columnsLen.Split(new char[]{','});
		   int tableSize = 0;
		   // An empty string returns before parsing, since splitting it yields one empty entry
		   // that Convert.ToInt16 would reject.
		   if(columnsLen == "")
		   {
		       return;
		   }
		   foreach(string len in columns)
		   {
			   tableSize = tableSize + Convert.ToInt16(len.ToString());
		   }
		   table.Size = new Size(tableSize,table.Size.Height);
		   foreach(XRTableRow row in table)
		   {
		       row.Size =new Size(tableSize,row.Size.Height);
		       // Each row needs at least as many listed widths as it has cells, because cells
		       // index the width array by position.
		       for(int i = 0; i < row.Cells.Count;i++)
		       {
				   int columnWidth = Convert.ToInt16(columns[i].ToString());
			       XRTableCell cell = row.Cells[i];
				   cell.Size = new Size(columnWidth,cell.Size.Height);

				   
			   }
		   }
		}
		protected virtual void HtmlItemCreateHandler(DevExpress.XtraReports.UI.HtmlEventArgs e, IdentifiersCodes identifierCode)
		{
			// The brick's own text is passed as the content to resolve.
			HtmlItemCreateHandler(e, identifierCode, e.Brick.Text);
		}
		protected virtual void HtmlItemCreateHandler(DevExpress.XtraReports.UI.HtmlEventArgs e, IdentifiersCodes identifierCode, string content)
		{
			if(this.mCustomerHandler != null) 
			{
				string controlID = string.Empty;
				string mainCotrolLink = string.Empty;
				
				// The subscriber fills controlID and mainCotrolLink through ref and returns the
				// value for the hidden field; with several subscribers, the last one's return
				// value is used.
				string urlValue = mCustomerHandler(content, (long)identifierCode, ref controlID, ref mainCotrolLink);
				// A null or empty link leaves the cell's HTML unchanged.
				if(mainCotrolLink == null || mainCotrolLink == string.Empty)
				{
					return;
				}	

				UpdateHyperLink_(e, controlID, mainCotrolLink, urlValue);

			}
		}

		protected void UpdateHyperLink_(DevExpress.XtraReports.UI.HtmlEventArgs e, string hiddenControlID, string mainControlLink, string urlValue)
		{
			// The cell's existing controls are removed, so it ends up holding just the hyperlink,
			// which shows the brick text, and the hidden input, which carries urlValue under
			// hiddenControlID.
			e.ContentCell.Controls.Clear();
			HyperLink hyperLink = new HyperLink();
			hyperLink.Text = e.Brick.Text;
			hyperLink.NavigateUrl = mainControlLink;

			HtmlInputHidden urlHiddenValue = new HtmlInputHidden();
			urlHiddenValue.Value = urlValue;
			urlHiddenValue.ID = hiddenControlID;

			e.ContentCell.Controls.Add(hyperLink);
			e.ContentCell.Controls.Add(urlHiddenValue);
		}
 
	}
}
