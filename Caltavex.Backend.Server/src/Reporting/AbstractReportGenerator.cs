using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Xml;

using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Common.Reporting;
using Caltavex.Utils;

namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// A base class for all report generators.
    /// Initialize and support common functionalities.
    /// </summary>
    public abstract class AbstractReportGenerator : IReportGenerator, IDisposable
    {
        #region Constructor

        /// <summary>
        /// Resource names are gathered in lookup order: this assembly's strings first, then the
        /// event localizer strings.
        /// </summary>
        public AbstractReportGenerator()
        {
            IList<string> resList = new List<string>();

            // this assembly resources
            resList.Add(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings");

            // Common - Event localizer resources
            resList.Add(typeof(Caltavex.Common.Events.EventLocalizer).FullName + ".Strings");

            // The manager and culture are fixed at construction, so every caption a subclass
            // builds uses this resource list and culture.
            resourceManager_ = LocalizationUtils.OpenResource(resList);
            cultureInfo_ = LocalizationUtils.CultureInfo;
        }

        #endregion

        #region IReportGenerator Members

        /// <summary>
        /// GenerateHtmlReport generates the report html, which is suitable for web, and
        /// GenerateReportDocument generates the report with the report-document object
        /// which can be exported to several formats (other than html).
        /// </summary>        
        /// <param name="dbMng"> DBManager for global db access</param>
        /// <param name="filter">EventsQueryParams xml string.</param>
        public abstract void GenerateHtmlReport(string filter, DBManager dbMng, string filePath);

        /// <summary>
        /// Generates the report-document object, using the passed filter.
        /// This method should be called when the report content should be different than
        /// that resulting from the previous set of calls (or a single call) to 'InitGenerator()'.
        /// </summary>
        /// <param name="dbMng">DBManager for global db access</param>
        /// <param name="filter">EventsQueryParams xml</param>
        /// <param name="limitedFormat">indicates if to use maximum rows limit</param>
        /// <returns>true if report returned at least 1 row, false otherwise.</returns>        
        public abstract bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng);

        /// <summary>
        /// Returns the dependencies of the report for the passed filter.
        /// </summary>
        /// <param name="filter">EventsQueryParams xml</param>
        /// <param name="dbMng">DBManager for global db access</param>
        public abstract IDictionary<string, Object> ParseReportDependencies(string filter, DBManager dbMng);

        /// <summary>
        /// Export the currently loaded report-document object to the specified format.
        /// This method should be valid after a successfull call to GetHtmlReport().
        /// </summary>
        /// <param name="format">the wanted file format to save the report as.</param>
        /// <param name="path">the path to which to save the report file (directories included).</param>
        public virtual void ExportReport(ReportExportFormats format, string path)
        {
            try
            {
                // Enum.ToObject maps by the numeric value, so each ReportExportFormats member must
                // share its value with the matching ReportLayoutExportFormats member; a value with
                // no match still converts and is left to the layout export.
                ReportLayoutExportFormats reportLayoutExportFormat =
                    (ReportLayoutExportFormats)Enum.ToObject(typeof(ReportLayoutExportFormats), format);

                // The layout holds whatever the last GenerateReportDocument call loaded into it,
                // so this needs InitGenerator and a report generation first.
                reportLayout_.Export(reportLayoutExportFormat, path);
            }

            catch(Exception exc)
            {
                tracer_.Error( exc, "ExportReport failed" );
                // Any failure, including a null layout before InitGenerator, reaches the caller
                // only as an internal-error SOperationAbortedException; the detail goes to the
                // trace.
                throw SOperationAbortedException.FromException(
                    exc, Caltavex.Utils.Exceptions.Errors.InternalError);
            }
        }

        /// <summary>
        /// Initializes the report generator
        /// </summary>
        /// <param name="tracer">Tracer for logging.</param>
        /// <param name="layout">a report layout object, to use for exporting the report data to the report layout object.</param>
        /// <param name="description">A user-controlled textual description of the report (appears on report)</param>
        /// <param name="config">Configuration - report type specific configuration</param>
        public virtual void InitGenerator(Tracer tracer, IReportLayout layout, string description, XmlElement config)
        {
            //check input
            if (tracer == null)
                throw new ArgumentNullException("tracer");

            if (layout == null)
                throw new ArgumentNullException("layout");

            if(config == null)
                throw new ArgumentNullException("config");

            //save
            this.config_ = config;
            this.reportLayout_ = layout;
            this.description_ = description;
            
            // The frame width attribute is optional; when it is absent controlsFrameWidth_ keeps
            // its default of zero.
            string controlsFrameWidth = XmlUtils.GetAttributeValue(this.config_, ConfigItems.specificFrameWidth.ToString(), false);
            if (controlsFrameWidth != null)
            {
                // A value that is not an integer makes Convert.ToInt32 throw here, after the
                // config, layout and description are already stored but before the tracer is set.
                this.controlsFrameWidth_ = Convert.ToInt32(controlsFrameWidth);
            }

            // The tracer is cloned for the concrete type so log entries name the subclass.
            this.tracer_ = tracer.Clone(this.GetType());
        }


        #endregion

        #region IDisposable Members
        /// <summary>
        /// Only the layout is released; calling this before InitGenerator throws because
        /// reportLayout_ is still null.
        /// </summary>
        public virtual void Dispose()
        {
            // Clear up memory used to preserve 
            // any unmanaged adherences.
            reportLayout_.Dispose();
        }

        #endregion

        #region protected const names

        protected static readonly string HTML_EXTENSION_ = ".html";

        #endregion
        #region Protected data members

        protected IReportLayout reportLayout_;
        protected string description_;
        protected ResourceManager resourceManager_;
        protected CultureInfo cultureInfo_;
        protected Tracer tracer_;
        protected XmlElement config_;
        protected int controlsFrameWidth_;

        // Configuration structure items
        enum ConfigItems
        {
            specificFrameWidth,
        };

        #endregion
    }
}
