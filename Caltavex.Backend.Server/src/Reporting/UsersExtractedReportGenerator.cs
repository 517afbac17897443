/*
 * Builds a per-user report of extracted file events, with each user's distinct event count and
 * total file size, and writes it as HTML frames. InitGenerator must run first, because it resolves
 * the policy data source, the row limits and the size formatter. GenerateReportDocument parses the
 * filter XML, builds the sidebar from its specific section, queries the events view and stores the
 * result in dsResults_ for the layout. GenerateHtmlReport calls it, renders the layout, and writes
 * the main page, the report frame and a side frame that holds the sidebar HTML. Sidebar size and
 * count thresholds filter the rows in memory after the database queries, while the classification
 * choice narrows the query itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Xml;
using System.Xml.XPath;
using System.Runtime.Remoting.Lifetime;
using System.Management;
using System.Text;
using Microsoft.Win32;
using System.Security.Principal;
using System.IO;
using System.Web;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Exceptions;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Reporting;
using Caltavex.Common.Queries;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Trace;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Services;
using Caltavex.Utils.Config;
using Caltavex.Backend.Server.Policy;

namespace Caltavex.Backend.Server.Reporting
{
	/// <summary>
	/// Fields set by one call are read by later calls, so one instance carries state from
	/// InitGenerator through generation to Dispose.
	/// </summary>
	public class UsersExtractedReportGenerator : AbstractReportGenerator
	{
		#region Enums and Constants
		private abstract class GeneratorsID
		{
			public const string SecurityIncidentsTypesFile = "UsersExtracted";
		}

		/// <summary>
		/// Members are turned into database column names with ToString, so renaming a member
		/// changes the SQL that is sent to the events view.
		/// </summary>
		private enum DataEventsViewTableColumns
		{
			Id,
			EventId,
			User,
			EventType,
			EventTimeGMT,
			TotalFileSize,
			FileSize
		}

		private enum OUsIncidentsDataTableColumns
		{
			DN,
			Name,
			TotalCount,
			TotalFileSize,
			ComputersCount,
			UsersCount
		}

		private enum UsersIncidentsDataTableColumns
		{
			Name,
			TotalCount,
			TotalFileSize,
			ComputersCount
		}

		/// <summary>
		/// These names become the result table's columns and the DataView sort expression, and
		/// IncidentsNum is also the column that the sidebar XML's count predicate filters on.
		/// </summary>
		private enum DataSetReportColumns
		{
			User,
			IncidentsNum,
			TotalFilesSize,
		}

		private enum OUsChartDataTableColumns
		{
			Name,
			Type1Count,
			Type2Count,
			Type3Count,
			Type4Count,
			Type5Count
		}

		private enum TablesStates
		{
			BothMinimized,
			OUsMaximized,
			UsersMaximized
		}

		private enum RadioButtonsStates
		{
			AllSelected,
			BlockedSelected,
			AllowedSelected
		}

		private enum RadioButtonsOrderStates
		{
			NumberSelected,
			SizeSelected
		}

		/// <summary>
		/// Each unit is 1024 times the one before it, so the values are powers of 1024.
		/// </summary>
		private enum FileSizeUnits
		{
			B = 1,
			KB = 1024,
			MB = 1048576,
			GB = 1073741824
		}

		private enum Operations
		{
			Read,
			Write
		}

		/// <summary>
		/// Member names are read as XML attribute names from the generator config, so their exact
		/// casing matters.
		/// </summary>
		private enum ConfigItems
		{
			maxRows,
		    maxRowsExport
		}


		/// <summary>
		/// The constant values, not the constant names, are the resource keys looked up in
		/// resourceManager_, so a key may differ from the constant that holds it.
		/// </summary>
		private abstract class Strings
		{
			public const string UsersExtractedReportReport_DefaultDescription = "UsersExtractedReportReport_DefaultDescription";
			public const string UsersExtractedReport_AllText = "UsersExtractedReport_AllText";
			public const string SecurityIncidentsCausersReport_OrgObject = "SecurityIncidentsCausersReport_OrgObject";
			public const string SecurityIncidentsCausersReport_Other = "SecurityIncidentsCausersReport_Other";
            public const string UsersExtractedReport_UserNameLabel = "UsersExtractedReport_UserNameLabel";
			public const string UsersExtractedReport_MaxRowsReached = "UsersExtractedReport_MaxRowsReached";
            public const string UsersExtractedReport_TotalFilesSize = "UsersExtractedReport_TotalFilesSize";
			public const string UsersExtractedReport_Name = "UsersExtractedReportReport_Name";
			public const string UsersExtractedReport_DefaultDescription = "UsersExtractedReport_DefaultDescription";
			public const string UsersExtractedReport_IncidentsNumLabel = "UsersExtractedReport_IncidentsNumLabel";
            public const string UsersExtractedReport_SpecificFrameTitle = "SecurityIncidentsCausersReport_SpecificFrameTitle";
            public const string UsersExtractedReport_SpecificFrameDescription = "UsersExtractedReport_SpecificFrameDescription";
		}

		/// <summary>
		/// Control ids share the ProtectorReport prefix, and the two group names set which radio
		/// buttons exclude each other.
		/// </summary>
		private abstract class SpecificControlsIds
		{
			public readonly static string RadioButtonAllActionsId = ProtectorReport.SpecificControlPrefix + "RbAllActions";
			public readonly static string RadioButtonBlockedActionsId = ProtectorReport.SpecificControlPrefix + "RbBlockedActions";
			public readonly static string RadioButtonAllowedActionsId = ProtectorReport.SpecificControlPrefix + "RbAllowedActions";
			public readonly static string RadioButtonOrderNumberId = ProtectorReport.SpecificControlPrefix + "RbOrderNumber";
			public readonly static string RadioButtonOrderSizeId = ProtectorReport.SpecificControlPrefix + "RbOrderSize";
			public const string RadioButtonsActionsGroupName = "actions";
			public const string RadioButtonsOrderGroupName = "Orders";
		}

		private abstract class GeneratorsIDCommonControls
		{
			public const ReportCommonControls SecurityIncidentsTypesFile = ReportCommonControls.SubSetCheckBox;
		}

        private abstract class SpecificFrame
        {
            public const string TitlePlaceHolder = "#TITLE#";
            public const string DescriptionPlaceHolder = "#DESCRIPTION#";
            public const string RBTitlePlaceHolder = "#ACTIONS_TITLE#";
            public const string RBOrderTitlePlaceHolder = "#ORDER_TITLE#";
            public const string OrderRadioGroupNamePlaceHolder = "#RB_ORDER_GROUP#";

            public const string RbNumberIdPlaceHolder = "#RB_NUMBER_ID#";
            public const string RbSizeIdPlaceHolder = "#RB_SIZE_ID#";

            public const string RbNumberCheckedPlaceHolder = "#RB_NUMBER_CHECKED#";
            public const string RbSizeCheckedPlaceHolder = "#RB_SIZE_CHECKED#";

            public const string RbNumberTextPlaceHolder = "#RB_NUMBER_TEXT";
            public const string RbSizeTextPlaceHolder = "#RB_SIZE_TEXT";


            public const string SidebarPlaceHolder = "#SIDE_BAR_SEGMENT#"; 

            /// <summary>
            /// The markup holds a title bar, a small description row and then the sidebar segment,
            /// which GenerateHtmlReport replaces with the sidebar builder's HTML.
            /// </summary>
            public static readonly string SpecificFrameBody =
                "<body onload='ResizeTablesWidth();' onresize='ResizeTablesWidth();' bgcolor='White' leftmargin='0px' topmargin='0px' rightmargin='0px'>" +
                "<font face='Verdana' size='2px'>" +
                "<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'> " +
                "<tr bgcolor = GrayText>" +
                "  <td nowrap align='left' height='20px'>" +
                "   <p><font COLOR='White'><b>#TITLE#&nbsp;&nbsp;&nbsp;&nbsp;</b></font></p>" +
                "  </td>" +
                " </tr>" +
                " <tr bgcolor = White>" +
                "  <td align='left' style='padding-left:2px'>" +
                "   <p><font size='1px'>#DESCRIPTION#</font></p>" +
                "  </td>" +
                " </tr>" +
                "</table>" +
                SidebarPlaceHolder +
                "</font></body>";
        }

		/// <summary>
		/// These ids must match the section ids in sidebarXmlFragment_, or the sidebar builder will
		/// not find the predicates asked for by these ids.
		/// </summary>
		private abstract class SectionId
		{
			public const string SizeSection = "SizeSection";
			public const string NumberSection = "NumberSection";
            public const string DataClassification = "ClassificationLevel";
		}

		/// <summary>
		/// These ids must match the subsection ids in sidebarXmlFragment_, and
		/// DataClassificationPred is also the key under which the classification list is passed to
		/// the sidebar builder.
		/// </summary>
		private abstract class SubSectionId
		{
			public const string SizePred = "SizePred";
			public const string NumberPred = "NumberPred";
			public const string DataClassificationPred = "SecurityLevelPred";
		}

        /// <summary>
        /// The final result table and its DataSet get these names, which the report layout receives
        /// through SetReportDatasource.
        /// </summary>
        private const string ExpectedTableName = "UsersExtracted";
        private const string ExpectedDataSetName = "UsersExtractedReportDS";

		private const string DataEventsViewTableName = "dataeventsview";
		private const int DefaultMaxSubtypes = 5;
		private const int DefaultMaxBars = 10;
		private const char SubTypeSeparator = '~';
        /// <summary>
        /// Used as the default for both maxRows and maxRowsExport when the config lacks the
        /// attribute.
        /// </summary>
        private const int DefaultMaxRows = 1000;
        private const string TablesStatesXmlTag = "tablesstates";
        /// <summary>
        /// Both queries alias their summed size to this column, MergeTableRows_ adds the sizes
        /// under it, FixFileSizeUnits_ formats it, and the sidebar size predicate filters on it, so
        /// every one of these must use the same name.
        /// </summary>
        private const string TempSizeColumn = "TempSizeColumn";
        private const string SidebarID = "incidentssb";
        /// <summary>
        /// The sidebar defines three sections: a count threshold on IncidentsNum, a size threshold
        /// on TempSizeColumn in megabytes, and a classification combo box on
        /// PrimaryClassificationId, whose choices come from prepareClassificationRuleList_.
        /// </summary>
        private const string sidebarXmlFragment_ =
            @"<sideBarBuilder id=""incidentssb"">" +
            @"<!--Avoid spaces in hide-->" +
            @"  <section id=""NumberSection"" titleKey=""Threshhold"" type="""">" +
            @"      <subsection id=""NumberPred"" text=""RestrictionText"" text2=""Incidents"" predType=""Caltavex.Backend.Server.Reporting.TextBasedPredicator"" predAssembly=""Backend.Server""           control=""CheckedTextBox"" column=""IncidentsNum"" binOp=""GT"" default=""false"" default2=""1""/>" +
            @"  </section>" +
            @"  <section id=""SizeSection"" titleKey="""" type="""">" +
            @"      <subsection id=""SizePred"" text=""RestrictionText"" text2=""UnitTotal"" predType=""Caltavex.Backend.Server.Reporting.StorageSizeBasedPredicator"" predAssembly=""Backend.Server""           control=""CheckedTextBox"" column=""TempSizeColumn"" baseUnit=""MegaByte"" binOp=""GT"" default=""false"" default2=""1""/>" +
            @"  </section>" +
            @"  <section id=""ClassificationLevel"" titleKey=""DataClassificationTitle"" type="""">" +
            @"      <subsection id=""SecurityLevelPred"" text="""" predType=""Caltavex.Backend.Server.Reporting.DictionaryBasedPredicator"" predAssembly=""Backend.Server"" " +
            @"         control=""ComboBox"" enumAssembly=""Common"" column=""PrimaryClassificationId""/>" +
            @"  </section>" +
            @"</sideBarBuilder>";

        private const string ExpectedUsersIncidentsDataTableName = "UsersIncidents";
		#endregion

		#region Private Members
		private DBPolicyDataSource policyDataSource_;
		/// <summary>
		/// Set to true by selectUsersExtracted_ when it cuts rows, and read by
		/// GenerateCaptionsList_ to choose the max-rows message.
		/// </summary>
		private bool isOverMaxRows_;
		/// <summary>
		/// Built anew on each GenerateReportDocument call. GenerateHtmlReport reads it for the side
		/// frame, so the document must be generated first.
		/// </summary>
		private PredicateSideBarBuilder sidebarBuilder_;
		/// <summary>
		/// Holds the last result until Dispose. It is null when no row passed the filters.
		/// </summary>
		private DataSet dsResults_;
		private int maxRows_;
        #endregion

        #region || Override methods ||
        private int maxRowsExport_;
        /// <summary>
        /// Formats byte counts into the localized size strings of the TotalFilesSize column.
        /// </summary>
        private EventLocalizer eventLocalizer_;
        /// <summary>
		/// init report.
		/// </summary>
		/// <param name="tracer">a trace object.</param>
		/// <param name="layout">report layout object.</param>
		/// <param name="description">html description.</param>
		/// <param name="config">configuration xml.</param>
		public override void InitGenerator(Tracer tracer, IReportLayout layout, String description, XmlElement config)
		{
			// Base initialization runs first, because the lines below read config_ and
			// cultureInfo_, which it is expected to set. Both limits are read as integers, so a
			// non-numeric attribute makes Convert.ToInt32 throw.
			base.InitGenerator(tracer, layout, description, config);

			IServiceRegistry reg = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
			policyDataSource_ = reg.GetService<DBPolicyDataSource>("PolicyDataSource");
			maxRows_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxRows.ToString(), DefaultMaxRows.ToString(), false));
		    maxRowsExport_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxRowsExport.ToString(), DefaultMaxRows.ToString(), false));
            eventLocalizer_ = new EventLocalizer(cultureInfo_);
		}

		/// <summary>
		/// generate html report.
		/// </summary>
		/// <param name="filter">filter xml.</param>
		/// <param name="dbMng">db manager object.</param>
		/// <param name="filePath">result file path.</param>
		public override void GenerateHtmlReport(string filter, DBManager dbMng, String filePath)
		{
			try
			{
                // The main page is a template whose placeholders are replaced with the width
                // percentages. For example, a controls width of 25 leaves 75 for the report frame.
                StringBuilder mainHtml = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);
				mainHtml.Replace("#CONTROLS_SIZE#", controlsFrameWidth_.ToString());
				int webBrowserIFrameWidth = 100 - controlsFrameWidth_;
				mainHtml.Replace("#REPORT_SIZE#", webBrowserIFrameWidth.ToString());
				mainHtml.Replace("#BORDER_SIZE#", "5");
				File.WriteAllText(filePath, mainHtml.ToString(), Encoding.UTF8);

				// The report frame and the side frame are written to the same folder as the main
				// page, under fixed frame names.
				String reportPath = Path.Combine(Path.GetDirectoryName(filePath), ProtectorReport.ReportsFrameName + HTML_EXTENSION_);

			    //must be before sidebar
				GenerateReportDocument(filter, true, dbMng);

				// The handler is attached only while the layout renders, so it can rewrite the
				// user link cells, and it is detached afterwards. A new delegate for the same
				// method and target still matches for removal.
				reportLayout_.HtmlLayoutItemCreated += new LayoutHtmlEventHandler(htmlLayoutItemCreated_);

				reportLayout_.GenerateHtml(reportPath);

				reportLayout_.HtmlLayoutItemCreated -= new LayoutHtmlEventHandler(htmlLayoutItemCreated_);

				// The filter XML is planted in the rendered report's head and the content is
				// centered, both after rendering, because they edit the written file.
				ReportingUtils.PlantInReportHtmlHead(reportPath, filter, null); 
				ReportingUtils.AlignHtmlToCenter(reportPath);

                String specificFramePath = Path.Combine(Path.GetDirectoryName(filePath), ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);


                StringBuilder specificFrameHtml =
                    new StringBuilder(SpecificFrame.SpecificFrameBody);

                specificFrameHtml.Replace(SpecificFrame.TitlePlaceHolder, LocalizationUtils.GetString(resourceManager_, Strings.UsersExtractedReport_SpecificFrameTitle));
                specificFrameHtml.Replace(SpecificFrame.DescriptionPlaceHolder, LocalizationUtils.GetString(resourceManager_, Strings.UsersExtractedReport_SpecificFrameDescription));

                // sidebarBuilder_ was set by the GenerateReportDocument call above, so its HTML
                // reflects the filter's specific section.
                specificFrameHtml.Replace(SpecificFrame.SidebarPlaceHolder, sidebarBuilder_.ToHtml());

                // The filled body is wrapped in the shared frame template by replacing #BODY#, and
                // written as UTF-8.
                StringBuilder iframeHtml = new StringBuilder(ReportingUtils.ReportHtml.SpecificHtml);
                iframeHtml.Replace("#BODY#", specificFrameHtml.ToString());

                File.WriteAllText(specificFramePath, iframeHtml.ToString(), Encoding.UTF8);


			}
			catch (Exception ex)
			{
				tracer_.Error(ex, "GenerateHtmlReport failed");
				// Any failure is traced and rethrown as an aborted operation with the
				// report-generation error code.
				throw SOperationAbortedException.FromException(ex, Errors.GeneratingReport);
			}
		}

		/// <summary>
		/// generate the report Document
		/// </summary>
		/// <param name="filter">filter xml.</param>
        /// <param name="limitedFormat">determines if returned report will be limited ot the ui load size or the export load size</param> 
		/// <param name="dbMng">db manager object.</param>
		/// <returns>is report created.</returns>
        public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
		{
			try
			{
				// The filter must have common and specific elements, because both lookups pass
				// true, while settings is optional and its value is discarded.
				XmlDocument doc = XmlUtils.LoadXml(filter, true);
				XmlElement root = doc.DocumentElement;
				XmlElement commonElement = (XmlElement)XmlUtils.GetNode(root, "common", true);
				XmlElement specificElement = (XmlElement)XmlUtils.GetNode(root, "specific", true);
                _ = (XmlElement)XmlUtils.GetNode(root, "settings", false);


                string sidebarXml = sidebarXmlFragment_; 
                XmlDocument sideDoc = XmlUtils.LoadXml(sidebarXml, true);

				IDictionary dict = new Hashtable();

				// The classification choices are passed under the subsection id, so the combo box
				// subsection of the sidebar can fill its list.
				dict.Add(SubSectionId.DataClassificationPred, prepareClassificationRuleList_());
				// The specific element carries the user's sidebar choices, from which the builder
				// later creates the size, count and classification predicates.
				sidebarBuilder_ = new PredicateSideBarBuilder(sideDoc, dbMng.QueryBuilder, specificElement, tracer_, resourceManager_, dict);

				XmlNode containersListXml = commonElement.SelectSingleNode("containers");
            	XmlNode timeFrameXml = commonElement.SelectSingleNode("timeFrame");

				// limitedFormat chooses the on-screen limit maxRows_ or the export limit
				// maxRowsExport_. GenerateHtmlReport passes true.
				dsResults_ = this.selectUsersExtracted_(containersListXml, timeFrameXml, dbMng, limitedFormat?this.maxRows_:maxRowsExport_);

				// Captions are built after the query, because the max-rows message depends on
				// isOverMaxRows_, which the query may set.
				IDictionary captions = GenerateCaptionsList_(containersListXml.InnerText, timeFrameXml, dbMng);

				reportLayout_.SetLocalizedCaptions(captions);
				reportLayout_.SetReportDatasource(dsResults_);


                // A null result means no user passed the filters. The layout has still been given
                // captions and a null data source, so it can show the no-results message.
                if (dsResults_ == null)
                    return false;
                else
                    return true;
			}
            catch (SOperationAbortedException)
            {
                // Already-wrapped aborts pass through unchanged, so only other exceptions are
                // traced and wrapped here.
                throw;
            }
            catch (Exception ex)
			{
				tracer_.Error(ex, "GenerateReportDocument failed");
				throw SOperationAbortedException.FromException(ex, Errors.GeneratingReport);
			}
		}

        /// <summary>
        /// No dependencies are parsed for this report, and callers receive null.
        /// </summary>
        public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
        {
            return null;
        }


		#endregion

		#region Help functions
		/// <summary>
		/// Returns one row per user from both tables, adding the counts and sizes of users found in
		/// both. For example, dt with alice 3/100 and dt2 with alice 2/50 and bob 1/10 give alice
		/// 5/150 and bob 1/10. dt2 loses its matched rows.
		/// </summary>
		private DataTable MergeTableRows_(DataTable dt, DataTable dt2)
		{
			DataTable mergedTable = new DataTable(dt.TableName);
			mergedTable.Columns.Add(DataEventsViewTableColumns.User.ToString(), typeof(string));
			mergedTable.Columns.Add(DataSetReportColumns.IncidentsNum.ToString(), typeof(int));
			mergedTable.Columns.Add(TempSizeColumn, typeof(double));


			foreach (DataRow dr in dt.Rows)
			{
                String userName = dr[DataEventsViewTableColumns.User.ToString()].ToString();
				// Single quotes in the user name are doubled, so names such as O'Neil stay valid
				// inside the DataTable Select expression.
				DataRow[] drSArr = dt2.Select(DataEventsViewTableColumns.User.ToString()+" = '" + userName.Replace("'", "''") + "'");
				// Only the first match in dt2 is merged. Any further rows for the same user in dt2
				// remain and are added later as separate rows.
				if (drSArr.Length == 0)
					mergedTable.Rows.Add(new object[] { userName, Convert.ToInt64(dr[DataSetReportColumns.IncidentsNum.ToString()]), Convert.ToDouble(dr["TempSizeColumn"]) });
				else
				{
					long iNumber = Convert.ToInt64(dr[DataSetReportColumns.IncidentsNum.ToString()]) + Convert.ToInt64(drSArr[0][DataSetReportColumns.IncidentsNum.ToString()]);
					long iSize = Convert.ToInt64(dr["TempSizeColumn"]) + Convert.ToInt64(drSArr[0]["TempSizeColumn"]);
					mergedTable.Rows.Add(new object[] { userName, iNumber, iSize });
					// Deleting the matched row marks it, so it is skipped once the changes are
					// accepted below.
					drSArr[0].Delete();
				}
			}
			// AcceptChanges removes the deleted rows, so the loop below sees only the users that
			// dt did not contain.
			dt2.AcceptChanges();
			foreach (DataRow dr in dt2.Rows)
				mergedTable.Rows.Add(new object[] { dr[DataEventsViewTableColumns.User.ToString()].ToString(), Convert.ToInt64(dr[DataSetReportColumns.IncidentsNum.ToString()]), Convert.ToDouble(dr["TempSizeColumn"]) });

			return mergedTable;
		}

		/// <summary>
		/// Maps each data classification item's Id to its Name for the sidebar combo box. It makes
		/// a single call with a page size of 1000, starting at index 0.
		/// </summary>
		private IDictionary prepareClassificationRuleList_()
		{
			bool moreItemsAvailable;
			uint itemsIndex = 0;

			IDictionary dict = new Hashtable();

			IList<DefItem> defItems = policyDataSource_.GetAllDefItems(Caltavex.Common.Policy.Inspector.ReservedDefinitions.DataClassificationDefId, 1000, itemsIndex, null, false, true, false, null, out moreItemsAvailable, out itemsIndex);
			//iterate through the list, and add each one to a hashtable		


			foreach (DefItem cc in defItems)
			{
				// Hashtable.Add throws on a duplicate key, so two items with the same Id would
				// abort report generation.
				dict.Add(cc.Id, cc.Name);
			}
			dict.Add("-999", ""); //Unavailable value - for sidebar html rendering only
			return dict;
		}

		

		/// <summary>
		/// htmlLayoutItemCreated events - in order to change links.
		/// </summary>
		/// <param name="content">object content.</param>
		/// <param name="identifier">.</param>
		/// <param name="hiddenControlID"></param>
		/// <param name="mainControlLink"></param>
		/// <returns> the new object.</returns>
		private String htmlLayoutItemCreated_(String content, long identifier, ref String hiddenControlID, ref String mainControlLink)
		{
			// The outputs are cleared first, so rows other than user links return empty strings
			// for the content, the hidden id and the link.
			String resultHtml = String.Empty;
		    mainControlLink =  String.Empty;
		    hiddenControlID =  String.Empty;
			
            ReportRows row = (ReportRows)identifier;

			switch (row)
			{
				case ReportRows.UserLink:
					// The hidden control id is the user name with a "SIN$" prefix, and the main
					// link joins it to the inspector-logs separator. For example, user bob gives
					// "SIN$bob".
					hiddenControlID = "SIN$" + content;
					mainControlLink = ProtectorReport.InspectorLogsLinkDataSeperator + hiddenControlID;
					resultHtml = createRowLogQuery_(content);
					break;
			}

			return resultHtml;
		}

		/// <summary>
		/// create the Row log query.
		/// </summary>
		/// <param name="userName">the user name.</param>
		/// <returns>row log query.</returns>
		private String createRowLogQuery_(String userName)
		{
			// Builds a data-events query whose User text filter matches this user, and returns it
			// as XML. It serves as the drill-down link content for a user row.
			Query query = Query.Create(DataSource.Types.DataEvents, -2L);

			IConfiguration res = new ReadWriteMemoryConfiguration();
			// The lock is taken before the User entry is written and released after it.
			res.AcquireModificationLock();

			res["User"] = ReportingUtils.InitilizeTextFilter(query, "User", userName);

			res.ReleaseModificationLock();

			return XmlUtils.ToString(ConfigurationUtils.ToXml(res).DocumentElement, true);
		}

		/// <summary>
		/// Returns the localized captions keyed by ReportCaptionKeys for the layout: the title, the
		/// subtitles, the description, the column labels, the no-results text and the max-rows
		/// message.
		/// </summary>
		private IDictionary GenerateCaptionsList_(String containersXmlFragment, XmlNode timeFrameNode, DBManager dbMng)
		{

			String reportTitle = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.UsersExtractedReport_Name);
			String subTitleContainers = ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_, containersXmlFragment, dbMng);
			String subTitleTimeFrame = ReportingUtils.GetStandardSubtitleTimeEntry(timeFrameNode, resourceManager_, cultureInfo_);
			String noResultString = ReportingUtils.GetStandardNoResultsString(resourceManager_);


			// A missing description is replaced and stored in description_, so the default also
			// stays for later calls on this instance.
			if (description_ == null)
				description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.UsersExtractedReportReport_DefaultDescription);

			IDictionary recaps = new Hashtable();


			recaps.Add(ReportCaptionKeys.ReportTitle, reportTitle);
			recaps.Add(ReportCaptionKeys.ReportSubtitleContainers, subTitleContainers);
			recaps.Add(ReportCaptionKeys.ReportSubtitleTime, subTitleTimeFrame);
			recaps.Add(ReportCaptionKeys.ReportDescription, description_);

			recaps.Add(ReportCaptionKeys.NoResultsMessage, noResultString);

			

			recaps.Add(ReportCaptionKeys.DescriptionUserName, LocalizationUtils.GetString(resourceManager_, Strings.UsersExtractedReport_UserNameLabel));
			recaps.Add(ReportCaptionKeys.DescriptionIncidentsCounter, LocalizationUtils.GetString(resourceManager_, Strings.UsersExtractedReport_IncidentsNumLabel));
			recaps.Add(ReportCaptionKeys.UsersExtractedReport_TotalFilesSize, LocalizationUtils.GetString(resourceManager_, Strings.UsersExtractedReport_TotalFilesSize));
            recaps.Add(ReportCaptionKeys.SecurityIncidentsCausersReport_OrgObject, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_OrgObject));

			// The message is added in both branches, with an empty string when the limit was not
			// reached, so the layout always finds the key.
			if (isOverMaxRows_)
			{
				recaps.Add(ReportCaptionKeys.MaxRowMessage, LocalizationUtils.GetString(resourceManager_, Strings.UsersExtractedReport_MaxRowsReached));
			}
			else
			{
				recaps.Add(ReportCaptionKeys.MaxRowMessage, String.Empty);
			}

			return recaps;
		}

		/// <summary>
		/// Adds a string column with the localized size of each row's TempSizeColumn value. The raw
		/// numeric column stays, for sidebar filtering.
		/// </summary>
		private void FixFileSizeUnits_(ref DataTable currTable, string newName)
		{
			currTable.Columns.Add(new DataColumn(newName, typeof(string)));
			UInt64 copyCount = 0;
			foreach (DataRow currRow in currTable.Rows)
			{
				try
				{
					// A null, negative or non-numeric size makes the conversion throw, and the row
					// then shows the formatted size of 0.
					copyCount = Convert.ToUInt64(currRow[TempSizeColumn]);
				}
				catch
				{
					copyCount = 0;
				}
			    currRow[newName] = eventLocalizer_.FormatStorageSize(copyCount);
			}
		}

		/// <summary>
		/// create the DataSet of User Extracted report.
		/// </summary>
		/// <param name="containersListFilter">containersListXml filter object.</param> 
		/// <param name="dbManager">db manager.</param>
        /// <param name="maxRows">maximum rows in returned result</param>
		/// <returns>the created DataSet. or null if there is no result.</returns>
		private DataSet selectUsersExtracted_(XmlNode containersListFilter, XmlNode timeFilter, DBManager dbManager, int maxRows)
		{
			// Runs a server query and, when there is no classification filter, a second one over
			// the other size column, and merges them. It then applies the sidebar thresholds in
			// memory, sorts, trims to maxRows and returns the DataSet, or null when no row
			// remains.
			DataSet dsUsersExtracted = null;


			#region Get Filter

			try
			{
							
				IQueryBuilder builder = dbManager.QueryBuilder;

				// Each user's row counts distinct event Ids and sums TotalFileSize under
				// TempSizeColumn.
				IList commonInternalSelectColumns = new IExpression[]
					{
						builder.ColumnName(DataEventsViewTableColumns.User.ToString()),
						builder.ColumnExpression(builder.FuncCount(builder.FuncDistinct(builder.ColumnName(DataEventsViewTableColumns.Id.ToString()))), DataSetReportColumns.IncidentsNum.ToString()),
						builder.ColumnExpression(builder.FuncSum(builder.ColumnName(DataEventsViewTableColumns.TotalFileSize.ToString())), TempSizeColumn)
					};



				// Same shape as the first query, but the sum is over FileSize instead of
				// TotalFileSize.
				IList oUsCommonInternalSelectColumns = new IExpression[]
				{
					builder.ColumnName(DataEventsViewTableColumns.User.ToString()),
						builder.ColumnExpression(builder.FuncCount(builder.FuncDistinct(builder.ColumnName(DataEventsViewTableColumns.Id.ToString()))), DataSetReportColumns.IncidentsNum.ToString()),
						builder.ColumnExpression(builder.FuncSum(builder.ColumnName(DataEventsViewTableColumns.FileSize.ToString())), TempSizeColumn)
				};

				// from clause
				IList commonInternalFromClause = new IFromClause[] { builder.FromClause(DataEventsViewTableName) };
				IList oUsCommonInternalFromClause = new IFromClause[] { builder.FromClause(DataEventsViewTableName) };
				

                String[] containersArray = containersListFilter.OuterXml.Split(',');
				IList objectList = new ArrayList();
				foreach (String obj in containersArray)
				{
					objectList.Add(builder.Value(obj));
				}

				IPredicate generalPredicate = null;

				IPredicate commonDateContainerPredicate = ReportingUtils.GetCommonWherePredicateForClientEvents(containersListFilter, timeFilter, builder);
				// The size and count thresholds are not put into the SQL. They are applied later
				// as a DataView row filter on the aggregated columns.
				IPredicate sideBarPredicate = GetSidebarPredicate_(builder);
				IPredicate classificationPred = sidebarBuilder_.GetPredicate(SectionId.DataClassification, SubSectionId.DataClassificationPred);

				// A predicate whose text contains the "-999" entry means no classification was
				// chosen, so it is dropped and both queries run.
				if (classificationPred.ToString().Contains("-999"))
					classificationPred = null;

				if (commonDateContainerPredicate != null)
				{
					generalPredicate = commonDateContainerPredicate;
				}

				// The date and container predicate and the classification predicate are joined
				// with And. Either one can stand alone when the other is null.
				if(classificationPred != null)
				{
					if(generalPredicate != null)
						generalPredicate = builder.BinaryPred(BinOperators.And, generalPredicate, classificationPred);
					else
						generalPredicate = classificationPred;
				}

                

				#endregion Get Filter


				// Rows whose TotalFileSize is null are excluded through NOT (IS NULL). A size of
				// zero still passes.
				IPredicate fileGreaterThanZeroPredicate = builder.UnaryPred(UnOperators.IsNull, builder.ColumnName(DataEventsViewTableColumns.TotalFileSize.ToString()));
				fileGreaterThanZeroPredicate = builder.UnaryPred(UnOperators.Not, fileGreaterThanZeroPredicate);

				// The same null check, on FileSize, for the second query.
				IPredicate fileGreaterThanZeroPredicateOUs = builder.UnaryPred(UnOperators.IsNull, builder.ColumnName(DataEventsViewTableColumns.FileSize.ToString()));
				fileGreaterThanZeroPredicateOUs = builder.UnaryPred(UnOperators.Not, fileGreaterThanZeroPredicateOUs);

				IPredicate wherePredicateServer = null;
				IPredicate wherePredicateServerOUs = null;

				// Each query's null-size check is always present, joined with And to the general
				// predicate when there is one.
				if (generalPredicate == null)
				{
					wherePredicateServer = fileGreaterThanZeroPredicate;
					wherePredicateServerOUs = fileGreaterThanZeroPredicateOUs;
				}
				else
				{
					wherePredicateServer = builder.BinaryPred(BinOperators.And, generalPredicate, fileGreaterThanZeroPredicate);
					wherePredicateServerOUs = builder.BinaryPred(BinOperators.And, generalPredicate, fileGreaterThanZeroPredicateOUs);
				}

				// Both queries order by user name. The final order is set later on the DataView.
				IList commonInternalOrderByColumns = new IExpression[] {
							builder.ColumnName(DataEventsViewTableColumns.User.ToString())
						};

				ISelect commonInternalSelect = builder.Select(commonInternalSelectColumns, commonInternalFromClause, wherePredicateServer, null, commonInternalOrderByColumns);
				DataTable dt = ReportingUtils.SafeRunDbSelect(dbManager, commonInternalSelect, tracer_);

                
				if (classificationPred == null) //Don't include offline incidents in case of classification issue
				{

					ISelect oUsCommonInternalSelect = builder.Select(oUsCommonInternalSelectColumns, oUsCommonInternalFromClause, wherePredicateServerOUs, null, commonInternalOrderByColumns);
					DataTable dt2 = ReportingUtils.SafeRunDbSelect(dbManager, oUsCommonInternalSelect, tracer_);

					dt = MergeTableRows_(dt, dt2);
				}



				// Runs after the merge, so the formatted column reflects the summed sizes.
				FixFileSizeUnits_(ref dt, DataSetReportColumns.TotalFilesSize.ToString());


				String finalPredicate = String.Empty;
				if (sideBarPredicate != null)
				{
					finalPredicate = sideBarPredicate.ToString();
				}

				// The sidebar predicate's text is used as a DataView row filter on IncidentsNum
				// and TempSizeColumn. An empty string keeps every row.
				DataView dv = new DataView(dt, finalPredicate, String.Empty, DataViewRowState.CurrentRows);
				if (dv.Count == 0)
					return dsUsersExtracted;

				// Users with the most incidents come first, and ties are broken by user name in
				// ascending order.
				dv.Sort = DataSetReportColumns.IncidentsNum.ToString() + " DESC, " + DataSetReportColumns.User.ToString() + " ASC";

				DataTable dtFinal = dv.ToTable(ExpectedTableName);
				dv.Dispose();

				dt.Dispose();

				// Rows are cut from the end, so the users with the highest counts are kept. For
				// example, 1003 rows with a limit of 1000 remove the rows at indexes 1002, 1001
				// and 1000.
				if (dtFinal.Rows.Count > maxRows)
				{
					isOverMaxRows_ = true;

					int index = dtFinal.Rows.Count;
					while (index > maxRows)
						dtFinal.Rows.RemoveAt(--index);
				}

				dsUsersExtracted = new DataSet(ExpectedDataSetName);
				dsUsersExtracted.Tables.Add(dtFinal);
				

			}
			catch (Exception ex)
			{
				// Failures are traced and wrapped as aborted operations. GenerateReportDocument
				// passes them on unchanged.
				tracer_.Error(ex, "_selectUsersExtracted failed");
				throw SOperationAbortedException.FromException(ex, Errors.GeneratingReport);
			}

			return dsUsersExtracted;
		}

		/// <summary>
		/// Combines the sidebar's size and count threshold predicates with And. It returns null
		/// when neither is set, and the single predicate when only one is set.
		/// </summary>
		private IPredicate GetSidebarPredicate_(IQueryBuilder builder)
		{

			List<IPredicate> predicateList = new List<IPredicate>();


			IPredicate sizePredicate = sidebarBuilder_.GetPredicate(SectionId.SizeSection, SubSectionId.SizePred);
			IPredicate numberPred = sidebarBuilder_.GetPredicate(SectionId.NumberSection, SubSectionId.NumberPred);


			if (sizePredicate != null)
				predicateList.Add(sizePredicate);

			if (numberPred != null)
				predicateList.Add(numberPred);


			if (predicateList.Count == 0)
				return null;


			return PredicateUtils.CombinePredicates(builder, predicateList, BinOperators.And);
		}

		#endregion


		/// <summary>
		/// The result tables are disposed from last to first, then the DataSet itself, and the base
		/// class is disposed last.
		/// </summary>
		public override void Dispose()
		{
			
			if(dsResults_ != null)
			{
				int index = dsResults_.Tables.Count;
				while(index > 0)
				{
					dsResults_.Tables[--index].Dispose();
				}	

				dsResults_.Dispose();
			}

			base.Dispose();
		}
	}
}
