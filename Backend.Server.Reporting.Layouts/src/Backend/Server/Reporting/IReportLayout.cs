using System;
using System.Collections;
using System.Data;
using System.IO;

namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// A report layout: a report generator fills it with its DataSet and captions, then has it
    /// write the report as HTML or exports it to a file.
    /// </summary>
    public interface IReportLayout : IDisposable
    {
        /// <summary>Raised for each item that can become a link while the HTML is generated.</summary>
        event LayoutHtmlEventHandler HtmlLayoutItemCreated;

        /// <summary>Sets the report's data; null shows the empty report.</summary>
        void SetReportDatasource(DataSet ds);

        /// <summary>Writes the report as one HTML file.</summary>
        void GenerateHtml(string dirPath);

        /// <summary>Writes the report to a file of the given format.</summary>
        void Export(ReportLayoutExportFormats format, string dirPath);

        /// <summary>Adds a logo image to the report.</summary>
        void AddLogo(LogoTypes type, MemoryStream imageStream);

        /// <summary>Sets the report's texts, keyed by ReportCaptionKeys.</summary>
        void SetLocalizedCaptions(IDictionary captions);
    }
}
