/*
 * Provides a base DevExpress sub-report layout that sets A4 paper and leaves data binding, HTML
 * generation, export and logos as empty virtual hooks. HTML item creation is relayed to
 * HtmlLayoutItemCreated subscribers, which get cell text and an identifier code, fill two IDs by
 * reference and return a URL. When a link ID comes back, the cell becomes a hyperlink plus hidden
 * input.
 */
using System;
using System.Drawing.Printing;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DevExpress.XtraReports.UI;
using System.Data;
using System.Collections;
using System.IO;

namespace Caltavex.Backend.Server.Reporting
{
	/// <summary>
	/// Base layout for sub reports.
	/// </summary>
	public class BaseSubReportLayout : DevExpress.XtraReports.UI.XtraReport, IReportLayout
	{
		public BaseSubReportLayout()
		{
			PaperKind = PaperKind.A4;
		}

		/// <summary>
		/// Private backing field, because only it can be invoked and null-checked in
		/// HtmlItemCreateHandler.
		/// </summary>
		private event LayoutHtmlEventHandler _htmlLayoutItemCreated;
        public virtual event LayoutHtmlEventHandler HtmlLayoutItemCreated
        {
            add
            {
                _htmlLayoutItemCreated += value;
            }
            remove
            {
                _htmlLayoutItemCreated -= value;
            }
        }

		public virtual void SetReportDatasource( DataSet ds )
		{

		}

		public virtual void GenerateHtml( string dirPath )
		{
			
		}

		public virtual void Export( ReportLayoutExportFormats format, string dirPath )
		{

		}

		public virtual void Dispose()
		{
			DataSet ds = this.DataSource as DataSet;
			if (ds != null )
			{
				// Pre-decrement turns the count into the last index, so three tables are disposed
				// at 2, 1, then 0.
				for (int i = ds.Tables.Count; i>0; )
					ds.Tables[--i].Dispose();
				ds.Dispose();
			}
			base.Dispose(true);
		}

        public virtual void BeforeGenerateHtml(){}

        public virtual void AfterGenerateHtml()
		{
        }

		public virtual void AddLogo( LogoTypes type, MemoryStream imageStream )
		{

		}

        /// <summary>
        /// This base version always throws, so callers need an override.
        /// </summary>
        public virtual void SetLocalizedCaptions(IDictionary captions)
        {
            throw new Exception("SetLocalizedCaptions is not implemented");
        }

        #region protected

        /// <summary>
        /// Passes the brick's rendered text as the content.
        /// </summary>
        protected virtual void HtmlItemCreateHandler(DevExpress.XtraReports.UI.HtmlEventArgs e, IdentifiersCodes identifierCode)
        {
            HtmlItemCreateHandler(e, identifierCode, e.Brick.Text);
        }
        protected virtual void HtmlItemCreateHandler(DevExpress.XtraReports.UI.HtmlEventArgs e, IdentifiersCodes identifierCode, string content)
        {
            if (_htmlLayoutItemCreated != null)
            {
                string hiddenControlID = string.Empty;
                string hiddenmainControlLinkControlID = string.Empty;
                // With several subscribers, the ref IDs flow through each in turn and the last
                // handler's return value is kept.
                string urlValue = _htmlLayoutItemCreated(content, (long)identifierCode, ref hiddenControlID, ref hiddenmainControlLinkControlID);
                // Without a link ID the cell keeps its default rendering.
                if (hiddenmainControlLinkControlID == null || hiddenmainControlLinkControlID == string.Empty)
                    return;
                UpdateHyperLink_(e, hiddenControlID, hiddenmainControlLinkControlID, urlValue);
            }
        }
        #endregion

        #region private

        protected void UpdateHyperLink_(DevExpress.XtraReports.UI.HtmlEventArgs e, string hiddenControlID,
            string mainControlLink, string urlValue)
        {
            // Clearing first stops the default content rendering beside the link.
            e.ContentCell.Controls.Clear();
                System.Web.UI.WebControls.HyperLink hyperLink = new HyperLink();
            // Shows the brick text, not the content argument; urlValue goes only into the hidden
            // input.
            hyperLink.Text = e.Brick.Text;
            hyperLink.NavigateUrl = mainControlLink;

            System.Web.UI.HtmlControls.HtmlInputHidden inputHidden = new HtmlInputHidden();
            inputHidden.Value = urlValue;
            inputHidden.ID = hiddenControlID;

            e.ContentCell.Controls.Add(hyperLink);
            e.ContentCell.Controls.Add(inputHidden);
        }
        #endregion
    }
}
