/*
 * Produces a report listing computers whose EndpointStatus is 0, optionally limited to computers
 * whose DN is in a comma-separated container list taken from the filter XML.
 * GenerateReportDocument drives the work. SelectNotServedMachines_ queries the computers table,
 * replaces the full DN with a domain name, strips names at the first dot, sorts by domain then
 * computer name and cuts the rows to a limit. GenerateCaptionsList_ then builds the localized
 * captions, and both results go to the layout. The select runs before the captions because it sets
 * isOverMaxRows_. GenerateHtmlReport wraps this by writing the main page, the layout-rendered
 * report frame and an empty specific-controls frame beside the given path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Utils.DB;
using Caltavex.Utils.Resources;
using Caltavex.Utils;

using Caltavex.Common.Reporting;

namespace Caltavex.Backend.Server.Reporting
{
	/// <summary>
	/// This class implements the IReportGenerator interface.
	/// This is the Not Served Machines report, get list of computers with "not served" result 
	/// in case computer operate but didn't update policy version 
	/// </summary>
	public class NotServedMachinesReportGenerator:AbstractReportGenerator
	{
		/// <summary>
		/// Localization resource keys for the report title, default description, column labels,
		/// not-in-domain text and row-limit note.
		/// </summary>
		private abstract class ReportKeys
		{
			public const string NotServedMachinesReport_Name = "NotServedMachinesReport_Name";
			public const string ReportsText_NotInDomain = "ReportsText_NotInDomain";
			public const string ReportLabel_DomainName = "ReportLabel_DomainName";
			public const string NotServedMachinesReport_DefaultDescription = "NotServedMachinesReport_DefaultDescription";
			public const string ReportLable_ComputerName = "ReportLable_ComputerName";
            public const string NotServedMachinesReport_MaxRowsReached = "NotServedMachinesReport_MaxRowsReached";
		}

        /// <summary>
        /// Row limit for both on-screen and export output when the config omits the matching
        /// attribute.
        /// </summary>
        private const int DefaultMaxRows = 1000;

		/// <summary>
		/// Column names of the produced table; ComputerName is also the alias given to
		/// computers.Name in the select.
		/// </summary>
		private enum DataSetReportColumns
		{
			ComputerName,
			DomainName
		}

		private const string ComputersTableName = "computers";
		private const string ExpectedTableName	= "Machines";
		private const string ExpectedDataSetName = "NotServedMachinesReportDS";

		/// <summary>
		/// Columns of the computers table, referenced by name through ToString; only DN, Name,
		/// FullDN and EndpointStatus are used in this class.
		/// </summary>
		private enum ComputersTableColumns
		{
			PK,
			DN,
            Name,
			FullDN,
			EndpointStatus,
			AccessibleName,
		}

        /// <summary>
        /// The member names are the config attribute names read in InitGenerator.
        /// </summary>
        private enum ConfigItems
        {
            maxRows,
            maxRowsExport,
        }

        /// <summary>
        /// Set by SelectNotServedMachines_ when rows were dropped; GenerateCaptionsList_ reads it
        /// to decide whether to add the row-limit note.
        /// </summary>
        private bool isOverMaxRows_;

        /// <summary>
        /// Limit when GenerateReportDocument gets limitedFormat true, as GenerateHtmlReport passes;
        /// maxRowsExport_ applies otherwise.
        /// </summary>
        private int maxRows_;
        private int maxRowsExport_;

        #region IReportGenerator Members
		public override void InitGenerator(Caltavex.Utils.Trace.Tracer tracer, IReportLayout layout, string description, XmlElement config)
		{
			base.InitGenerator(tracer, layout, description, config);

            // parse config parameters
            maxRows_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxRows.ToString(), DefaultMaxRows.ToString(), false));

            // Both limits come from attributes on config_ and default to 1000 when absent;
            // non-numeric text makes Convert.ToInt32 throw FormatException.
            maxRowsExport_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxRowsExport.ToString(), DefaultMaxRows.ToString(), false));
		}

        public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
		{
			try
			{
				// still got to write main.html since don't want to change layout and want to use some of it logic
				string mainHtml = ReportingUtils.ReportHtml.MainHtmlBody;
				// report size
				mainHtml = mainHtml.Replace("#CONTROLS_SIZE#", "0");
				mainHtml = mainHtml.Replace("#REPORT_SIZE#", "100");
				mainHtml = mainHtml.Replace("#BORDER_SIZE#", "0");

                // Overwrites any existing file at filePath, encoded as UTF-8.
                File.WriteAllText(filePath, mainHtml, Encoding.UTF8);

				// Generate report HTML
				string reportFrameFilePath = Path.GetDirectoryName(filePath)
					+ "\\" 
                    + ProtectorReport.ReportsFrameName 
					+ HTML_EXTENSION_;

                // Passing true selects the maxRows_ limit, and the layout then renders the dataset
                // and captions set by this call into the report frame file. With no matching rows
                // the layout still renders, with a null datasource and the no-results caption.
                GenerateReportDocument(filter, true, dbMng); 
                reportLayout_.GenerateHtml(reportFrameFilePath);
				ReportingUtils.AlignHtmlToCenter(reportFrameFilePath); // mty point is at 50, and we want it at 0.

				// generate default specific File
				string specificControlsFrameFilePath = Path.GetDirectoryName(filePath)
					+ "\\" 
					+ ProtectorReport.SpecificControlsFrameName 
					+ HTML_EXTENSION_;
				string specificHtml = ReportingUtils.ReportHtml.SpecificHtml;
				// The specific-controls frame is written with an empty body.
				specificHtml = specificHtml.Replace("#BODY#", "");
                File.WriteAllText(specificControlsFrameFilePath, specificHtml, Encoding.UTF8);
            }
            catch (Exception e)
            {
                tracer_.Error(e, "GenerateHtmlReport failed");
				throw SOperationAbortedException.FromException(e);
            }
        }

        public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
        {
            try
            {
				// The filter is report XML whose common element holds the containers entry; its
				// inner text is the comma-separated container list, empty for no restriction.
				XmlDocument xmlDoc = XmlUtils.LoadXml(filter, true);
                XmlElement reportElement = xmlDoc.DocumentElement;
                XmlElement commonElement = (XmlElement)XmlUtils.GetNode(reportElement, ProtectorReport.XmlAttributes.TAG_COMMON, true);
				
                XmlNode containersNode = commonElement.SelectSingleNode(ProtectorReport.XmlAttributes.ATTR_C_CONTAINERS);
				
                // The select must come before GenerateCaptionsList_, which reads the
                // isOverMaxRows_ flag it sets; both calls get the same limit.
                DataSet generatedDS = SelectNotServedMachines_(containersNode.InnerText, dbMng, 
                                                                    limitedFormat? maxRows_ : maxRowsExport_);

                IDictionary captionsDictionary = GenerateCaptionsList_(containersNode.InnerText, dbMng, 
                                                                            limitedFormat ? maxRows_ : maxRowsExport_);
                // Captions and datasource are set on the layout even when no rows matched, in
                // which case the datasource is null.
                reportLayout_.SetLocalizedCaptions(captionsDictionary);
                reportLayout_.SetReportDatasource(generatedDS);

                if (generatedDS == null)
                {
                    // False tells the caller that no computer matched.
                    return false;
                }

                return true;
            }
            catch (SOperationAbortedException)
            {
                // Already-wrapped errors keep their own error codes; anything else is traced and
                // wrapped.
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "GenerateReportDocument failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
        {
            // This report declares no dependencies, so callers get null rather than an empty
            // dictionary.
            return null;
        }

        #endregion

        #region Private Methods
		private IDictionary GenerateCaptionsList_(string containersXmlFragment, 
            DBManager dbMng, int maxRows)
		{
			// get the standard titles for report caption
            string reportTitle = ReportingUtils.GetStandardTitleString(resourceManager_, ReportKeys.NotServedMachinesReport_Name);
            string subTitleContainersStr = ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_, containersXmlFragment, dbMng);
            string reportNoResults = ReportingUtils.GetStandardNoResultsString(resourceManager_);

			// When no description was given, the localized default is stored in description_, so
			// later calls keep it.
			if (description_ == null)
			{
				description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_,
					ReportKeys.NotServedMachinesReport_DefaultDescription);
			}

            IDictionary captions = new Hashtable();

            captions.Add(ReportCaptionKeys.ReportName, reportTitle);
            captions.Add(ReportCaptionKeys.ReportSubtitle, subTitleContainersStr);
            captions.Add(ReportCaptionKeys.ReportDescription, description_);
            captions.Add(ReportCaptionKeys.ReportNoResultsFoundText, reportNoResults);

            captions.Add(ReportCaptionKeys.ColumnCaption1, LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                                                        ReportKeys.ReportLable_ComputerName));
            captions.Add(ReportCaptionKeys.ColumnCaption2, LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                                                        ReportKeys.ReportLabel_DomainName));
            // When rows were cut, the note is formatted with the limit, e.g. 1000. Otherwise
            // SubtitleAdds is still added, as an empty string.
            if (isOverMaxRows_)
            {
                captions.Add(ReportCaptionKeys.SubtitleAdds, LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                                                ReportKeys.NotServedMachinesReport_MaxRowsReached, maxRows));
            }
            else
            {
                captions.Add(ReportCaptionKeys.SubtitleAdds, string.Empty);
            }

            return captions;
		}

        private DataSet SelectNotServedMachines_(string containersListFilter, DBManager dbManager, int maxRows)
		{
			try
			{
				IQueryBuilder builder = dbManager.QueryBuilder;
				// create select clause
				IColumnName[] colNamesList = new IColumnName[]
					{
						builder.ColumnName(ComputersTableColumns.Name.ToString(), 
                                    DataSetReportColumns.ComputerName.ToString()),
                        builder.ColumnName(ComputersTableColumns.FullDN.ToString()),
					};
				// from table(s)
				IFromClause[] tablesNames = new IFromClause[] { builder.FromClause(ComputersTableName) };

                // Split does not trim, so "a, b" keeps a leading space in its second entry. An
                // empty filter yields one empty entry, but the set is used only when the filter is
                // non-empty.
                string[] containersFilterList = containersListFilter.Split(new char[] { ',' });
                IList containersFilter = new ArrayList();
                foreach (string guid in containersFilterList)
                {
                    containersFilter.Add(builder.Value(guid));
                }

                IPredicate builtPredicate;
                // With containers, the filter is DN in the given set AND EndpointStatus = 0;
                // without them, EndpointStatus = 0 alone covers all computers.
                if (containersListFilter != "")
                {
                    IPredicate predicateEpStatusIsZero = builder.BinaryPred(BinOperators.EQ,
                        builder.ColumnName(ComputersTableColumns.EndpointStatus.ToString()),
                        builder.Value("0"));

                    IPredicate predicateDnExists = builder.BinaryPred(BinOperators.SUBSET,
                        builder.ColumnName(ComputersTableColumns.DN.ToString()),
                        builder.Set(containersFilter));

                    builtPredicate = builder.BinaryPred(BinOperators.AND,
                        predicateDnExists, predicateEpStatusIsZero);
                }
                else
                {
                    builtPredicate = builder.BinaryPred(BinOperators.EQ,
                        builder.ColumnName(ComputersTableColumns.EndpointStatus.ToString()),
                        builder.Value("0"));
                }

				// create sql command
				ISelect selectTbl = builder.Select(colNamesList, tablesNames, builtPredicate, null, null);
				DataTable tablePrefix = ReportingUtils.SafeRunDbSelect(dbManager,
					selectTbl, tracer_);

				// at this point we can have 0 rows , at this case we're ending this method
				if (tablePrefix.Rows.Count == 0)
				{
					// GenerateReportDocument turns this null into a false result.
					return null;
				}
				
				// add a new text column for domain name
				DataColumn domainNameCol = new DataColumn(DataSetReportColumns.DomainName.ToString(), System.Type.GetType("System.String"));
				tablePrefix.Columns.Add(domainNameCol);
				string notInDomainStr = LocalizationUtils.GetString(resourceManager_, cultureInfo_,
					ReportKeys.ReportsText_NotInDomain);
				foreach (DataRow currRow in tablePrefix.Rows)
				{
					string fullDn = currRow[ComputersTableColumns.FullDN.ToString()].ToString();
					string domainName = LdapUtils.ExtractDomainName(fullDn);// can be string.Empty
					if (domainName == string.Empty)
					{
						// Computers with no domain in their full DN are grouped under the
						// localized not-in-domain text, which also sets where they fall in the
						// sort.
						domainName = notInDomainStr;
                    }
                    currRow[DataSetReportColumns.DomainName.ToString()] = domainName;

                    string computerName = currRow[DataSetReportColumns.ComputerName.ToString()].ToString();
                    // Keeps only the name part before the first dot, via FixComputerName_.
                    computerName = FixComputerName_(computerName);
                    currRow[DataSetReportColumns.ComputerName.ToString()] = computerName;
				}
				// FullDN was needed only to derive the domain, so the final table keeps just
				// ComputerName and DomainName.
				tablePrefix.Columns.Remove(ComputersTableColumns.FullDN.ToString());

				// now sort the table by domain name and then computer name, ascending
				DataView defaultView = tablePrefix.DefaultView;
                // Concat calls ToString on the enum value, so the sort string is "DomainName ASC,
                // ComputerName ASC".
                defaultView.Sort =  string.Concat(DataSetReportColumns.DomainName.ToString(), " ASC, ",
                                                  DataSetReportColumns.ComputerName, " ASC");

				// ToTable copies the sorted rows into a new table named Machines, which is why the
				// view and source table can be disposed next.
				DataTable finalTable = defaultView.ToTable(ExpectedTableName);
				defaultView.Dispose();
				tablePrefix.Dispose(); // since the user will "use" the finalTable

                // The cut happens after sorting, so the first rows by domain and name are kept.
                // For example, 1005 rows with a limit of 1000 removes indices 1004 down to 1000.
                // With a limit of 0 every row is removed, and an empty table is returned rather
                // than null.
                if (finalTable.Rows.Count > maxRows)
                {
                    isOverMaxRows_ = true;

                    int summ = finalTable.Rows.Count;
                    while (summ > maxRows)
                    {
                        finalTable.Rows.RemoveAt(--summ);
                    }
                }

                // set DataSet and table name
				DataSet retVal = new DataSet(ExpectedDataSetName);
                retVal.Tables.Add(finalTable);
                return retVal;
			}
			catch(Exception e)
			{
				tracer_.Error(e, "_selectNotServedMachines failed");
                throw SOperationAbortedException.FromException(e);
			}
		}
		/// <summary>
		/// revise the computer name formatting
		/// </summary>
		private string FixComputerName_(string compName)
		{
			// Returns the part before the first dot, so "WS12.dept.local" becomes "WS12"; empty
			// names and names without a dot come back unchanged.
			if (compName == string.Empty)
			{
				return compName;
            }
            int dotOccurrence = compName.IndexOf('.');
            if (dotOccurrence > -1)
            {
                compName = compName.Substring(0, dotOccurrence);
            }
			return compName;
		}

		#endregion
	}
}
