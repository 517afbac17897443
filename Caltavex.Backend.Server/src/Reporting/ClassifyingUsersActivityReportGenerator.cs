/*
 * Builds the classifying-users activity report, one row per user name from the user classification
 * events view, with summed match counts and a view-logs link. GenerateHtmlReport writes the frame
 * HTML files and calls GenerateReportDocument, which parses the filter XML, loads localized
 * captions and runs the grouped query in SelectReportDataSet_. That query step also fills
 * logsQueryList_ with each row's user name. The HTML layout later raises HtmlLayoutItemCreated_
 * for each link cell, and that handler reads logsQueryList_ back by row index. The link query XML
 * is produced separately by CreateMetaDataQueryLinkList_ and planted in the report head.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Xml;
using System.Text;
using System.Collections;
using System.Resources;

using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Common.Queries;
using Caltavex.Common.Events;
using Caltavex.Common.Reporting;
using Caltavex.Common.Policy;
using Caltavex.Utils.Config;
using Caltavex.Backend.Console.Reporting;


namespace Caltavex.Backend.Server.Reporting
{
	/// <summary>
	/// A report generator for the classifying users activity report.
	/// For each user it counts the unchanged, removed and added classification matches,
	/// and links each user's row to the relevant logs.
	/// </summary>
	public class ClassifyingUsersActivityReportGenerator : AbstractReportGenerator
	{
        // In case one of these names was changed, the relevant report layout file should be changed too.
        private const string ExpectedDataSetName_ = "ClassifyingUsersActivityReportDS";
        /// <summary>
        /// Name given to the query result table; the layout binds its data by this table name and
        /// by the dataset name above.
        /// </summary>
        private const string ExpectedDataTableName_ = "UserClassifyingActivity";
        /// <summary>
        /// Database view the report selects from and groups by user name.
        /// </summary>
        private const string EventsTableName_ = "userclassificationeventsview";

        /// <summary>
        /// Column aliases of the result table; the names are used as strings, so renaming a member
        /// renames the column the layout must bind to.
        /// </summary>
        private enum DataSetTableColumns_
        {
            UserName,
            SuccessfulMatches,
            RemovedMatches,
            AddedMatches,
            /// <summary>
            /// Holds the same localized link text in every row; the per-row link itself comes from
            /// the Index column.
            /// </summary>
            ViewLogs,
            /// <summary>
            /// Not selected from the database; added after the query and filled with the row
            /// position as a string, such as "0", "1", "2".
            /// </summary>
            Index
        }

        /// <summary>
        /// Format for a link cell: separator, the hidden control id in place of {0}, separator,
        /// then the metadata control id with "1" appended; that "1" is the same key
        /// CreateMetaDataQueryLinkList_ stores its query XML under.
        /// </summary>
        private static readonly string LogLinkFormat_ = Caltavex.Common.Reporting.ProtectorReport.InspectorLogsLinkDataSeperator + "{0}" + Caltavex.Common.Reporting.ProtectorReport.InspectorLogsLinkDataSeperator +  
                                                        Caltavex.Common.Reporting.ProtectorReport.QueryBodyMetadataControlId + "1";
        /// <summary>
        /// Indexed by result row position; filled by SelectReportDataSet_ and read by
        /// HtmlLayoutItemCreated_, so it reflects only the latest query run.
        /// </summary>
        private string[] logsQueryList_;

		
		#region IReportGenerator Members

		public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
		{
			try
			{
				//convert html template to report html, for IE usage
				StringBuilder reportHtml = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);
                // The controls frame gets size 0 and the report frame 100, so the report takes the
                // full page with no border.
                reportHtml.Replace("#CONTROLS_SIZE#", "0");
                reportHtml.Replace("#REPORT_SIZE#", "100");
                reportHtml.Replace("#BORDER_SIZE#", "0");
                File.WriteAllText(filePath, reportHtml.ToString(), Encoding.UTF8);
                // The report body goes to a second file in the same directory as filePath, named
                // from the reports frame name plus ".html".
                string reportsFilePath = Path.Combine(Path.GetDirectoryName(filePath), ProtectorReport.ReportsFrameName + HTML_EXTENSION_);

				//execute sqp proc and write results as html to file-stream
				GenerateReportDocument(filter, true, dbMng);
				// Subscribed only after GenerateReportDocument has filled logsQueryList_, which
				// the handler indexes into while the HTML is written.
				reportLayout_.HtmlLayoutItemCreated += new LayoutHtmlEventHandler( HtmlLayoutItemCreated_ );
				reportLayout_.GenerateHtml(reportsFilePath);
				// Removing with a new delegate instance still works, because delegates with the
				// same target and method compare equal.
				reportLayout_.HtmlLayoutItemCreated -= new LayoutHtmlEventHandler( HtmlLayoutItemCreated_ );

                // Align table to center
                ReportingUtils.AlignHtmlToCenter(reportsFilePath);

                //create different meta-data information hashtable, so the query XML could be
                //retrieved when the report-designer "requests" it.
                IDictionary hashTable = CreateMetaDataQueryLinkList_(filter);

                //change return html to a legal html format, and plant css and meta-data info inside
                ReportingUtils.PlantInReportHtmlHead(reportsFilePath, filter, hashTable);

                // Create phisical Specific html file
                string specificFilePath = Path.Combine(Path.GetDirectoryName(filePath), ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);
                // The specific-controls frame is still written, with an empty body, since this
                // report has no specific controls.
                string specificData = ReportingUtils.ReportHtml.SpecificHtml.Replace("#BODY#", string.Empty);
                File.WriteAllText(specificFilePath, specificData, Encoding.UTF8);
			}

			catch(Exception ex)
			{
				// Any failure in the steps above, file writes included, is logged and rethrown as
				// an internal-error SOperationAbortedException.
				tracer_.Error(ex, "GenerateHtmlReport failed");
				throw SOperationAbortedException.FromException(
					ex, Caltavex.Utils.Exceptions.Errors.InternalError);
			}
		}


		/// <summary>
		/// Generates the report-document object, using the passed filter.
		/// This method should be called when the report content should be different than
		/// that resulting from the previous set of calls (or a single call) to 'InitGenerator()'.
		/// </summary>
		/// <param name="dbMng">DBManager for global db access</param>
		/// <param name="filter">DeviceEventsQueryParams xml</param>
		/// <param name="limitedFormat">indicates if to use maximum rows limit</param>
		/// <returns>true if report returned at least 1 row, false otherwise.</returns>		
		public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
		{
			try
			{
                // Extract input filters
				XmlDocument xml = XmlUtils.LoadXml(filter, true);
				// The filter root must contain a "common" element holding "containers" and
				// "timeFrame" children; if either child is missing, SelectSingleNode returns null
				// and the access below throws, which is reported as an internal error.
				XmlElement root = xml.DocumentElement;

				// Get common with device: containers xml, timeframe
                XmlElement commonNode = (XmlElement)XmlUtils.GetNode(root, "common", true);
                XmlNode containersXmlFilter = commonNode.SelectSingleNode("containers");
                XmlNode timeframeXmlFilter = commonNode.SelectSingleNode("timeFrame");
                // Containers are expanded by ConvertContainersCascade for the subtitle captions,
                // while the query below gets the raw containers node.
                string fullContainers = ReportingContainerUtils.ConvertContainersCascade(containersXmlFilter.InnerText);

                // Generate captions list
                IDictionary captionsList = GenerateCaptionsList_(fullContainers, timeframeXmlFilter, dbMng);
                // Captions are set before the data so that titles and the no-results text appear
                // even when the query returns no rows.
                reportLayout_.SetLocalizedCaptions(captionsList);

                // Report data selection
                DataSet datasetOut = SelectReportDataSet_(containersXmlFilter, timeframeXmlFilter, dbMng);
                // A null dataset is passed through as the data source when the query found no
                // rows.
                reportLayout_.SetReportDatasource(datasetOut);

                // Must present report headers although no data
                if (datasetOut == null)
                {
                    // False means no rows were found; the layout still has captions and can render
                    // the headers.
                    return false;
                }
                return true;
            }

			catch (SOperationAbortedException)
			{
				// Do not wrap SOperationAbortedException exceptions
				throw;
			}
			catch(Exception ex)
			{
				// Exceptions already of type SOperationAbortedException are rethrown unchanged by
				// the clause above; everything else is logged and wrapped here.
				tracer_.Error(ex, "GenerateReportDocument failed");
				throw SOperationAbortedException.FromException(
					ex, Caltavex.Utils.Exceptions.Errors.InternalError);
			}
		}


		/// <summary>
		/// Not applicable in this report!
        /// This method is used to return the description/s of the report (visually).
        /// The return dictionary has <id,argument> for each report element 
        /// (good for logging the dependies of this execute session).
		/// </summary>
		/// <param name="filter"></param>
		/// <param name="dbMng"></param>
		/// <returns></returns>
		public override IDictionary<string, Object> ParseReportDependencies(string filter, DBManager dbMng)
		{
            // Returns null rather than an empty dictionary, so callers must handle a null result.
            return null;
		}

		#endregion

        #region Private methods

        private static IDictionary CreateMetaDataQueryLinkList_(string filter)
        {
            // The link query filters the events table on a single event id,
            // UserClassificationSetSuccessfulMatchEvent.
            long[] eventIds = new long[] { Convert.ToInt64(Common.Events.Event.Ids.UserClassificationSetSuccessfulMatchEvent) };
            Query query = Query.Create(DataSource.Types.EventsTable, (long)-2);
            IConfiguration filterConfig = new ReadWriteMemoryConfiguration();
            try
            {
                // The configuration must hold the modification lock before values are written to
                // it.
                filterConfig.AcquireModificationLock();
                filterConfig["EventId"] = ReportingUtils.InitilizeEnumerationFilter(query, "EventId", eventIds, true);
            }
            finally
            {
                // Released in finally only if held, so a failure while taking the lock does not
                // trigger a release that was never acquired.
                if (filterConfig.HasModificationLock)
                {
                    filterConfig.ReleaseModificationLock();
                }
            }

            IDictionary hashTable = new Hashtable();
            // The filter configuration is stored as an XML string under key "1", which
            // PlantInReportHtmlHead writes into the report head.
            hashTable.Add("1", XmlUtils.ToString(ConfigurationUtils.ToXml(filterConfig).DocumentElement, true));
            return hashTable;
        }

        private IDictionary GenerateCaptionsList_(string containersXmlFragment, XmlNode timeFrameNode, DBManager dbMng)
        {
            string noResultsString = ReportingUtils.GetStandardNoResultsString(resourceManager_);

            // The default description is stored in the field, so every later call on this instance
            // reuses it instead of fetching it again.
            if (description_ == null)
            {
                description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    "ClassifyingUsersActivityReport_DefaultDescription", new object[] { });
            }

            IDictionary captionsList = new Hashtable();
            // The last argument is true unless the time frame type is SingleDate, so a range title
            // is requested for any other time frame.
            captionsList.Add(ReportCaptionKeys.ReportTitle,
                ReportingUtils.GetStandardTitleString(resourceManager_, "ClassifyingUsersActivityReport_Title",
                !(ReportingUtils.GetTimeFrameType(timeFrameNode) == ProtectorReport.TimeFrameTypes.SingleDate)));
            captionsList.Add(ReportCaptionKeys.ReportParams,
                ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_, containersXmlFragment, dbMng));
            captionsList.Add(ReportCaptionKeys.ReportTime,
                ReportingUtils.GetStandardSubtitleTimeEntry(timeFrameNode, resourceManager_, cultureInfo_));
            captionsList.Add(ReportCaptionKeys.ReportDescription, description_);

            // Hashtable.Add throws on a duplicate key, so each caption key may be added only once
            // here.
            captionsList.Add(ReportCaptionKeys.NoResults, noResultsString);

            // Build captions
            captionsList.Add(ReportCaptionKeys.UserNameCaption,
                LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    "ClassifyingUsersActivityReport_UserNameCaption", new object[] { }));

            captionsList.Add(ReportCaptionKeys.UnchangedCaption,
                LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    "ClassifyingUsersActivityReport_UnchangedCaption", new object[] { }));
            captionsList.Add(ReportCaptionKeys.RemovedCaption,
                LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    "ClassifyingUsersActivityReport_RemovedCaption", new object[] { }));
            captionsList.Add(ReportCaptionKeys.AddedCaption,
                LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    "ClassifyingUsersActivityReport_AddedCaption", new object[] { }));


            captionsList.Add(ReportCaptionKeys.ViewLogsCaption,
                LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    "ClassifyingUsersActivityReport_ViewLogsCaption", new object[] { }));

            // The totals caption reuses the AllRidTotals key with this report's own total text.
            captionsList.Add(ReportCaptionKeys.AllRidTotals,
                LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    "ClassifyingUsersActivityReport_Total", new object[] { }));

            return captionsList;
        }

        /// <summary>
        /// Called by the layout for each generated HTML item. Every item other than ViewLogLink
        /// returns an empty string with both ref outputs cleared. For a ViewLogLink item whose
        /// content is "3", hiddenControlID becomes ReportLinkByNameId + "3", mainControlLink is
        /// LogLinkFormat_ with that id inserted, and the user name from logsQueryList_[3] is
        /// returned.
        /// </summary>
        private string HtmlLayoutItemCreated_(string content, long identifier, ref string hiddenControlID, ref string mainControlLink)
        {
            string currentData = string.Empty;
            hiddenControlID = string.Empty;
            mainControlLink = string.Empty;

            if (identifier == (long)ReportLayoutHTMLItems.ViewLogLink)
            {
                // Otimization
                if (!string.IsNullOrEmpty(content))
                {
                    // content is the value of the Index column, so it parses to the row position
                    // used in logsQueryList_.
                    int index = Convert.ToInt32(content);
                    hiddenControlID = ProtectorReport.ReportLinkByNameId + index.ToString();
                    mainControlLink = string.Format(LogLinkFormat_, hiddenControlID);
                    currentData = logsQueryList_[index];
                }
            }
            return currentData;
        }

        private DataSet SelectReportDataSet_
            (XmlNode containersFilter,
            XmlNode timeFilter,
            DBManager dbMng)
        {
            try
            {
                // All predicates and expressions are built with this one query builder so that
                // they combine into a single select.
                IQueryBuilder qbTmp = dbMng.QueryBuilder;

                // Conditions
                // Unchanged       =  (Match = 1) and (Add = 1) and (Remove = 1)
                // Removed         =  (Add = 1) and (Remove = 0)
                // Added           =  (Add = 0) and (Remove = 1)

                IPredicate matchIsOne = qbTmp.BinaryPred(BinOperators.Equal,
                        qbTmp.ColumnName(UserClassificationEventsProperties.Match.ToString()),
                        qbTmp.Value(1));

                // Despite its name, this tests the Add column for 1, the same as changeIsZero
                // tests Add for 0.
                IPredicate changeIsOne = qbTmp.BinaryPred(BinOperators.Equal,
                        qbTmp.ColumnName(UserClassificationEventsProperties.Add.ToString()),
                        qbTmp.Value(1));

                IPredicate changeIsZero = qbTmp.BinaryPred(BinOperators.Equal,
                        qbTmp.ColumnName(UserClassificationEventsProperties.Add.ToString()),
                        qbTmp.Value(0)); 

                IPredicate removeIsOne = qbTmp.BinaryPred(BinOperators.Equal,
                        qbTmp.ColumnName(UserClassificationEventsProperties.Remove.ToString()),
                        qbTmp.Value(1));

                IPredicate removeIsZero = qbTmp.BinaryPred(BinOperators.Equal,
                        qbTmp.ColumnName(UserClassificationEventsProperties.Remove.ToString()),
                        qbTmp.Value(0));                

                // A row counts as unchanged only when Match, Add and Remove all equal 1.
                IPredicate unchangedPredicate = PredicateUtils.CombinePredicates(qbTmp, BinOperators.And,
                                                            new IPredicate[] { matchIsOne, changeIsOne, removeIsOne });

                IPredicate addedPredicate = PredicateUtils.CombinePredicates(qbTmp, BinOperators.And,
                    new IPredicate[] { changeIsOne, removeIsZero });

                IPredicate removedPredicate = PredicateUtils.CombinePredicates(qbTmp, BinOperators.And,
                    new IPredicate[] { changeIsZero, removeIsOne });

                // Counts
                // Unchanged       .  sum IIF( unchangedPredicate, 1, 0)
                // Removed         .  sum IIF( addedPredicate, 1, 0)
                // Added           .  sum IIF( removedPredicate, 1, 0)
                IFuncIf unchangedFuncIf = qbTmp.FuncIf(unchangedPredicate, qbTmp.Value(1), qbTmp.Value(0));
                // Each FuncIf yields 1 or 0 per event row, and summing it per user gives that
                // user's count for the column.
                IFuncIf removedFuncIf = qbTmp.FuncIf(addedPredicate, qbTmp.Value(1), qbTmp.Value(0));
                IFuncIf addedFuncIf = qbTmp.FuncIf(removedPredicate, qbTmp.Value(1), qbTmp.Value(0));

                // Restricts events to the filtered containers and time frame; the two boolean
                // flags select the variant of the common client-event predicate.
                IPredicate predicate = ReportingUtils.GetCommonWherePredicateForClientEvents(containersFilter, timeFilter, qbTmp, true, false);

                // Hyperlink for logs
                string linkText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, "ClassifyingUsersActivityReport_ViewLogs", new object[] { });

                // A second name for the same builder, used to issue the final select.
                IQueryBuilder qbfinalSource = qbTmp;
                // Five columns: user name, the three summed counts, and the constant localized
                // link text.
                IExpression[] columnExpressions = new IExpression[] {    
                        qbTmp.ColumnName( UserClassificationEventsProperties.UserName.ToString(), DataSetTableColumns_.UserName.ToString()),
                        qbTmp.ColumnExpression( qbTmp.FuncSum(unchangedFuncIf), DataSetTableColumns_.SuccessfulMatches.ToString()), 
                        qbTmp.ColumnExpression( qbTmp.FuncSum(removedFuncIf), DataSetTableColumns_.RemovedMatches.ToString()),
                        qbTmp.ColumnExpression( qbTmp.FuncSum(addedFuncIf), DataSetTableColumns_.AddedMatches.ToString()),
                        qbTmp.ColumnExpression( qbTmp.Value( linkText ), DataSetTableColumns_.ViewLogs.ToString())
                };

                IFromClause[] finalFromClauses = new IFromClause[]{ qbTmp.FromClause(EventsTableName_)};
                // Grouped by the user name column, so each result row is one user and the sums
                // count only that user's events.
                ISelect selectQuery = qbfinalSource.Select(columnExpressions, finalFromClauses, predicate, null,
                                            new IExpression[] { qbTmp.ColumnName( UserClassificationEventsProperties.UserName.ToString()) });
                // The query runs through the shared helper with this generator's tracer for
                // logging.
                DataTable dataTable = ReportingUtils.SafeRunDbSelect(dbMng, selectQuery, tracer_);

                // An empty result yields null, which GenerateReportDocument turns into a false
                // return value.
                if (dataTable.Rows.Count == 0)
                {
                    return null;
                }
                // The table is renamed so the layout file can find it by the expected name.
                dataTable.TableName = ExpectedDataTableName_;

                // Sized to the row count so that row i writes its entry at position i in the loop
                // below.
                logsQueryList_ = new string[dataTable.Rows.Count];

                // Create new column for Rows Index
                dataTable.Columns.Add(DataSetTableColumns_.Index.ToString());

                // For each row, stores its user name at slot i and writes i into the Index column;
                // HtmlLayoutItemCreated_ later parses that value back to reach the same slot.
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    GenerateLogLink_(dataTable.Rows[i], i);
                    dataTable.Rows[i][DataSetTableColumns_.Index.ToString()] = i.ToString();
                }

                // The dataset name must match the name the layout file expects.
                DataSet dataset = new DataSet(ExpectedDataSetName_);
                dataset.Tables.Add(dataTable);
                return dataset;
            }

            catch (SOperationAbortedException)
            {
                // Do not wrap SOperationAbortedException exceptions
                throw;
            }
            catch (Exception ex)
            {
                // Failures are logged under this method's name before being wrapped as an internal
                // error.
                tracer_.Error(ex, "SelectReportDataSet_ failed");
                throw SOperationAbortedException.FromException(
                    ex, Caltavex.Utils.Exceptions.Errors.InternalError);
            }
        }

        #region GenerateLogLink_ Method
        /// <summary>
        /// Fills one slot of logsQueryList_ for the given row. The configuration built first is a
        /// local that goes out of scope when the method returns. The slot receives the row's
        /// UserName value converted to a string.
        /// </summary>
        private void GenerateLogLink_(DataRow currRow, int index)
        {
            // Create query configuration
            Query query = Query.Create(DataSource.Types.EventsTable, (long)-2);
            IConfiguration filterConfig = new ReadWriteMemoryConfiguration();
            try
            {
                // The same lock and release pattern as in CreateMetaDataQueryLinkList_, here with
                // the ShowClassificationList security action as the single event id.
                filterConfig.AcquireModificationLock();
                filterConfig["EventId"] =
                    ReportingUtils.InitilizeEnumerationFilter(query, "EventId", new long[]{Convert.ToInt64(SecurityActions.ShowClassificationList)}, true);
            }
            finally
            {
                if (filterConfig.HasModificationLock)
                {
                    filterConfig.ReleaseModificationLock();
                }
            }

            // Convert.ToString turns a DBNull user name into an empty string.
            logsQueryList_[index] = Convert.ToString(currRow[DataSetTableColumns_.UserName.ToString()]);
        }
        #endregion

        #endregion

        #region ResourceStrings class
        /// <summary>
        /// Resource key names, each equal to its constant's name; GenerateCaptionsList_ and
        /// SelectReportDataSet_ pass the same keys as string literals.
        /// </summary>
        private static class Strings_
        {
            public const string ClassifyingUsersActivityReport_Title = "ClassifyingUsersActivityReport_Title";
            public const string ClassifyingUsersActivityReport_DefaultDescription = "ClassifyingUsersActivityReport_DefaultDescription";
            public const string ClassifyingUsersActivityReport_UnchangedCaption = "ClassifyingUsersActivityReport_UnchangedCaption";
            public const string ClassifyingUsersActivityReport_RemovedCaption = "ClassifyingUsersActivityReport_RemovedCaption";
            public const string ClassifyingUsersActivityReport_AddedCaption = "ClassifyingUsersActivityReport_AddedCaption";
            public const string ClassifyingUsersActivityReport_UserNameCaption = "ClassifyingUsersActivityReport_UserNameCaption";
            public const string ClassifyingUsersActivityReport_ViewLogs = "ClassifyingUsersActivityReport_ViewLogs";
            public const string ClassifyingUsersActivityReport_ViewLogsCaption = "ClassifyingUsersActivityReport_ViewLogsCaption";
            public const string ClassifyingUsersActivityReport_Total = "ClassifyingUsersActivityReport_Total";
        }
        #endregion ResourceStrings
    }
}
