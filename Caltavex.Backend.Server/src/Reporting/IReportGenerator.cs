using System;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Common.Reporting;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.DB;
using static Caltavex.Utils.TextUtils;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Backend.Server.Reporting;

namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// Report generator interface
    /// </summary>
    /// <remarks>
    ///<para> The Report Generator API is a Plug-In that enables generating and exporting default or custom reports to GW
    ///    Management Server in an easy and efficient manner. </para>.
    /// </remarks>
    public interface IReportGenerator : IDisposable
    {
        #region Generate Report methods

        /// <summary>
        /// Generates an HTML report
        /// </summary>
        /// <param name="filter">a filter to generate the report document by</param>
        /// <param name="dbMng">the DB Manager</param>
        /// <param name="filePath">the HTML File path</param>
        [Throws(Errors.DBFatalError, "Report generation canceled due to data source error")]
        [Throws(Errors.ReportGenFileDoesntExist, "The input path does not exist")]
        [Throws(Errors.ReportEmptyAndMandatoryDependency, "The input filter lacks required parameters")]
        [Throws(Errors.ReportInvalidOptionValue, "The input filter is of unexpected format")]
        void GenerateHtmlReport(string filter, DBManager dbMng, string filePath);

        /// <summary>
        /// Generate Document
        /// </summary>
        /// <param name="filter">a filter to generate the report document by</param>
        /// <param name="limitedFormat">should this document be in reduced sheets mode</param>
        /// <param name="dbMng">the DB Manager - use null for no database support (no events, for instance)</param>
        /// <returns>true if document is generated, false if canceled</returns>
        /// <remarks>
        /// On cancel, the function may still return true in some cases (e.g. progress was 100%). In some cases the 
        /// actual cancel will take place after the function exit (i.e. this function will return before cancel takes place)
        /// </remarks>
        bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng);
        
        #endregion

        #region Export methods

        /// <summary>
        /// Exports the generated report to a specified file path
        /// </summary>
        /// <param name="format">the export format</param>
        /// <param name="path">the path (folder) to export the document to</param>
        [Throws(Errors.ReportGenFileDoesntExist, "The input path does not exist")]
        [Throws(Errors.InvalidInput, "Unfamiliar input format")]
        void ExportReport(ReportExportFormats format, string path);

        #endregion

        #region initialization methods

        /// <summary>
        /// Initializes the report generator, and validates the definitions
        /// </summary>
        /// <param name="tracer">the tracer</param>
        /// <param name="layout">the report layout</param>
        /// <param name="description">the report description</param>
        /// <param name="config">the data provider configuration section</param>
        void InitGenerator(Tracer tracer, IReportLayout layout, string description, XmlElement config);

	    /// <summary>
        /// Return the report dependencies by parsing the filter
        /// </summary>
        /// <param name="filter">a filter to generate the report document by</param>
        /// <param name="dbMng">the DB Manager</param>
        /// <remarks>returned dependency values must be pure SQL strings</remarks>
	    IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng);
        #endregion
        
    }
}
