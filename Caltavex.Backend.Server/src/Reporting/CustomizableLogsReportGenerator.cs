/*
 * Builds a customizable event-log report: the caller's filter XML picks a query type, a saved
 * query and a set of fields, and the generator reads matching events from the event reader data
 * source, turns them into a table of strings and hands that table plus localized captions to the
 * report layout. GenerateReportDocument and ParseReportDependencies both read the query type from
 * the filter first, then rebuild the sidebar builder from fixed sidebar XML and three option
 * dictionaries. The selections that builder reports drive SelectLogs_. GenerateHtmlReport writes a
 * main frame page, calls GenerateReportDocument to fill the layout, and then writes a left
 * controls page from the sidebar builder that call created. Query type, sidebar builder, column
 * captions and query name live in instance fields, so later steps depend on earlier calls on the
 * same instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

using Caltavex.Backend.Server.Events;
using Caltavex.Common.Events;
using Caltavex.Common.Queries;
using Caltavex.Common.Reporting;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Backend.Server.Domain;

namespace Caltavex.Backend.Server.Reporting
{
	/// <summary>
	/// Report generator for Customizable Report
	/// This generator operates like a filter, It does not generate any events,
	/// just show the content from the most-common event queries database.
	/// </summary>
	public class CustomizableLogsReportGenerator : AbstractReportGenerator
	{
		#region members section
		/// <summary>
		/// Row cap for the on-screen report, read from the maxRows config attribute in
		/// InitGenerator with a default of 1000.
		/// </summary>
		private int maxRows_;		//The max lines the report should show
		/// <summary>
		/// Row cap used when GenerateReportDocument is called with limitedFormat false, read from
		/// maxRowsExport with the same default of 1000.
		/// </summary>
		private int maxRowsExport_;		//The max lines the export report should show

		/// <summary>
		/// Resource keys for the report title and header description, chosen by query type in
		/// GenerateCaptionsList_. Some constants hold a value that differs from their name, and the
		/// value is what gets looked up.
		/// </summary>
		private static class ReportKeys
		{
			public const string CustomizableDeviceLogsReport_DefaultDescription = "CustomizableProtectorLogsReport_DefaultDescription";
			public const string CustomizableServerLogsReport_DefaultDescription = "CustomizableServerLogsReport_DefaultDescription";
			public const string CustomizableDataLogsReport_DefaultDescription = "CustomizableFileLogsReport_DefaultDescription";
			public const string CustomizableHdeLogsReport_DefaultDescription = "CustomizableInspectorLogsReport_DefaultDescription";
			public const string CustomizableAdminLogsReport_DefaultDescription = "CustomizableAdminLogsReport_DefaultDescription";
			public const string CustomizableAllLogsReport_DefaultDescription = "CustomizableInspectorLogsReport_DefaultDescription";		// there is no "CustomizableAllLogsReport_DefaultDescription" in the RESX ...

			public const string CustomizableDeviceLogsReport_Name = "CustomizableDeviceLogsReport_Name";
			public const string CustomizableServerLogsReport_Name = "CustomizableServerLogsReport_Name";
			public const string CustomizableDataLogsReport_Name = "CustomizableDataLogsReport_Name";
			public const string CustomizableHdeLogsReport_Name = "CustomizableHdeLogsReport_Name";
			public const string CustomizableAdminLogsReport_Name = "CustomizableAdminLogsReport_Name";
			public const string CustomizableAllLogsReport_Name = "CustomizableAllLogsReport_Name";
		}

		/// <summary>
		/// Static HTML and sidebar XML templates for the left controls frame.
		/// </summary>
		private static class SpecificFrame
		{
			private const string SIDEBAR_ID = "customizablesb";
			public const string SIDEBAR_PLACE_HOLDER = "#SIDEBAR_SEGMENT#";
			/// <summary>
			/// Body template for the controls page; GenerateHtmlReport replaces the placeholder
			/// with the sidebar HTML.
			/// </summary>
			public const string SPECIFIC_FRAME_BODY = @"<body onload='ResizeTablesWidth();' onresize='ResizeTablesWidth();' bgcolor='White' leftmargin='0px' topmargin='0px' rightmargin='0px'><font face='verdana' size='2px'>#SIDEBAR_SEGMENT#</font></body>";

			/// <summary>
			/// Sidebar section with a single combo box of saved queries. Its subsection id is the
			/// key under which the list from PrepareQueriesList_ is stored.
			/// </summary>
			private readonly static string SELECT_QUERY_SIDEBAR_XML = @"  <section id=""" + 
				SectionID.QueryLevel.ToString() + @""" titleKey=""SelectQueryTitle"" type="""">      <subsection id=""" + SubsectionsID.QueryLevelPred.ToString() + @""" text="""" predType=""Caltavex.Backend.Server.Reporting.DictionaryBasedPredicator"" predAssembly=""Backend.Server""          control=""ComboBox"" enumAssembly=""Common"" column=""QueryId""/>  </section>";
			/// <summary>
			/// Fields section with two checkbox subsections: the fixed columns, shown checked and
			/// disabled, and the selectable columns, unchecked by default. Their ids match the keys
			/// of the disabled and available field dictionaries passed to the sidebar builder.
			/// </summary>
			private readonly static string AVAILABLE_FIELDS_SIDEBAR_XML = @"  <section id=""" +
				SectionID.FieldsLevel.ToString() + @""" titleKey=""AvailableFieldsTitle"" type=""Checkbox"">      <subsection id=""" + SubsectionsID.DisabledFieldsPred.ToString() + @""" text="""" predType=""Caltavex.Backend.Server.Reporting.DictionaryBasedPredicator"" predAssembly=""Backend.Server""          control=""DisabledCheckbox"" column=""QueryId"" default=""true""/>      <subsection id=""" + SubsectionsID.AvailableFieldsPred.ToString() + @""" text="""" predType=""Caltavex.Backend.Server.Reporting.DictionaryBasedPredicator"" predAssembly=""Backend.Server""          control=""Checkbox"" column=""QueryId"" default=""false""/>  </section>";

			/// <summary>
			/// Complete sidebar definition, parsed again each time a report document or its
			/// dependencies are built.
			/// </summary>
			public readonly static string REPORT_SIDEBER_XML = @"<sideBarBuilder id=""" + SIDEBAR_ID + @""">"
				+ SELECT_QUERY_SIDEBAR_XML + AVAILABLE_FIELDS_SIDEBAR_XML + @"</sideBarBuilder>";
		}

		/// <summary>
		/// Names read from the generator config and from the filter's settings node; ToString of
		/// each member gives the attribute or element name.
		/// </summary>
		private enum ConfigItems
		{
			maxRows,			// the max results to fetch from each data source
			maxRowsExport,		// the max results to fetch from each data source for CSV Export
			queryType			// the default query type to use,
		}

		/// <summary>
		/// Fallback for both row caps when the config lacks the attribute.
		/// </summary>
		private const int DEFAULT_MAX_ROWS = 1000;
		/// <summary>
		/// Upper bound on output columns, fixed ones included; with two fixed columns, at most 48
		/// selected fields are kept.
		/// </summary>
		private const int MAX_TABLE_COLUMNS = 50;
		/// <summary>
		/// Label that marks a data source column as a byte size, which the localizer then formats.
		/// </summary>
		private const string FILE_SIZE_LABEL = "FileSize_Format";
		/// <summary>
		/// Output columns are renamed Column1, Column2 and so on, so the layout binds by position
		/// while the captions carry the localized names.
		/// </summary>
		private const string LAYOUT_COLUMN_PREFIX = "Column";
		/// <summary>
		/// Column holding paths, of which only the file name part is shown.
		/// </summary>
		private const string EXECUTABLES_COLUMN_NAME = "ApplicationName";
		/// <summary>
		/// Names given to the table and dataset that are handed to the layout as its data source.
		/// </summary>
		private const string EXPECTED_TABLE_NAME = "LogsTable";
		private const string EXPECTED_DATA_SET_NAME = "CustomizableLogsReportDS";

		private readonly IEventReaderDataSource eventReaderDS_;
		private readonly IDomainManagerDataSource domainDS_;

		/// <summary>
		/// Set by FindQueryType_ before the sidebar lists are built. It filters the query list,
		/// chooses the excluded columns and the data source schema, and picks the captions.
		/// </summary>
		private Caltavex.Common.Queries.DataSource.Types queryType_;
		/// <summary>
		/// Localized column captions in table order, refilled by FillTableData_ and read by
		/// GenerateCaptionsList_.
		/// </summary>
		private readonly ArrayList columnsName_ = new ArrayList();
		// Sidebar builder
		private PredicateSideBarBuilder sidebarBuilder_;
		/// <summary>
		/// Localizes enum values, sizes and column names using the culture current when the
		/// generator is constructed.
		/// </summary>
		private readonly EventLocalizer eventLocalizer_;
		/// <summary>
		/// Column schemas by query type, giving each column's type and labels.
		/// </summary>
		private readonly DataSourceConfig dataSourceConfig_;
		/// <summary>
		/// Name of the query last fetched by SelectLogs_, shown in the header host-name slot; empty
		/// until a query is fetched.
		/// </summary>
		private string queryName_ = string.Empty;
		#endregion

		/// <summary>
		/// Constructor, initializes data models and constants
		/// </summary>
		public CustomizableLogsReportGenerator()
		{
			// Resolves the shared service registry, then takes the event reader, domain and
			// licensed data source config services from it by name.
			Utils.Services.IServiceRegistry registry = Utils.DependencyInjection.DIUtils.GetComponent<Utils.Services.IServiceRegistry>("commonServiceRegistry");
			eventReaderDS_ = registry.GetService<DBEventReaderDataSource>("EventReaderDataSource");
			eventLocalizer_ = new EventLocalizer(Utils.Resources.LocalizationUtils.CultureInfo);
			domainDS_ = registry.GetService<DBDomainManagerDataSource>("DomainDataSource");
			dataSourceConfig_ = registry.GetService<Caltavex.Common.Queries.DataSourceConfig>("LicensedDataSourceConfig");
		}

		#region implements IReportGenerator
		/// <see cref="Caltavex.Backend.Server.Reporting.AbstractReportGenerator.InitGenerator" />
		public override void InitGenerator(Tracer tracer, IReportLayout layout, string description, System.Xml.XmlElement config)
		{
			// The row caps below are read from config_ once the base initialization has run.
			base.InitGenerator(tracer, layout, description, config);

			// It's possible that the display strings were not saved in the database, so there's no value for description_
			maxRows_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxRows.ToString(), DEFAULT_MAX_ROWS.ToString(), false));
			// Convert.ToInt32 throws on a non-numeric attribute, so a bad value makes
			// initialization fail.
			maxRowsExport_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxRowsExport.ToString(), DEFAULT_MAX_ROWS.ToString(), false));
		}

		/// <see cref="Caltavex.Backend.Server.Reporting.AbstractReportGenerator.GenerateHtmlReport" />
		public override void GenerateHtmlReport(string filter, Caltavex.Utils.DB.DBManager dbMng, string filePath)
		{
			try
			{
				StringBuilder outputMainFrame = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);
				// The report frame takes the remaining percentage; for example, a controls width
				// of 20 leaves 80.
				int reportSize = 100 - controlsFrameWidth_;

				outputMainFrame.Replace(@"#CONTROLS_SIZE#", controlsFrameWidth_.ToString());
				outputMainFrame.Replace(@"#REPORT_SIZE#", reportSize.ToString());
				outputMainFrame.Replace(@"#BORDER_SIZE#", "5");

				// The main page is written first; the report and controls pages it hosts follow in
				// the same directory.
				File.WriteAllText(filePath, outputMainFrame.ToString(), Encoding.UTF8);

				// The report is created in a frame which is located in this page
				string reportPath = Path.GetDirectoryName(filePath) + @"\" + ProtectorReport.ReportsFrameName + HTML_EXTENSION_;
				// Fills the layout and creates sidebarBuilder_, which the controls page below
				// needs. Passing true applies maxRows_ rather than the export cap.
				GenerateReportDocument(filter, true, dbMng);
				reportLayout_.GenerateHtml(reportPath);
				// Centering is applied to the file the layout has just written.
				ReportingUtils.AlignHtmlToCenter(reportPath);

				// The controllers are generated in the left frame
				string controlsPath = Path.Combine(Path.GetDirectoryName(filePath)
					, ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);

				StringBuilder frameSpecificSegment = new StringBuilder(SpecificFrame.SPECIFIC_FRAME_BODY);
				// The sidebar HTML is rendered with GrayText and a white bold format string for
				// section titles, then inserted in place of the placeholder.
				frameSpecificSegment.Replace(SpecificFrame.SIDEBAR_PLACE_HOLDER
					, sidebarBuilder_.ToHtml("GrayText", "<font COLOR='White'><b>{0}</b></font>"));

				// The left controls will have a background color as well.
				StringBuilder controlsHtml = new StringBuilder(ReportingUtils.ReportHtml.SpecificHtml);
				controlsHtml.Replace("#BODY#", frameSpecificSegment.ToString());
				File.WriteAllText(controlsPath, controlsHtml.ToString(), Encoding.UTF8);
			}
			catch (Exception exc)
			{
				tracer_.Error(exc, "GenerateHtmlReport failed");
				// Any failure here, even one already wrapped, is logged and wrapped again as a
				// client internal error.
				throw SOperationAbortedException.FromException(exc, Caltavex.Utils.Exceptions.Errors.ClientInternalError);
			}
		}
		
		/// <see cref="Caltavex.Backend.Server.Reporting.AbstractReportGenerator.GenerateReportDocument" />
		public override bool GenerateReportDocument(string filter, bool limitedFormat, Caltavex.Utils.DB.DBManager dbMng)
		{
			try
			{
				XmlDocument doc = XmlUtils.LoadXml(filter, true);
				XmlElement root = doc.DocumentElement;

				// common carries the user, computer and container filters read by SelectLogs_;
				// specific carries the sidebar selections.
				XmlElement commonElement = (XmlElement)XmlUtils.GetNode(root, "common", true);
				XmlElement specificElement = (XmlElement)XmlUtils.GetNode(root, "specific", true);

				// Must run before the lists below, because all three depend on queryType_.
				FindQueryType_(filter);

				// initialize the sidebar data model builder
				XmlDocument siderbarModelXML = XmlUtils.LoadXml(SpecificFrame.REPORT_SIDEBER_XML, true);

				// Keys are the subsection ids embedded in the sidebar XML, so each list lands in
				// its matching subsection.
				IDictionary subsectionsData = new Hashtable();

				subsectionsData.Add(SubsectionsID.QueryLevelPred.ToString(), PrepareQueriesList_());
				subsectionsData.Add(SubsectionsID.AvailableFieldsPred.ToString(), PrepareAvailableFieldsList_());
				subsectionsData.Add(SubsectionsID.DisabledFieldsPred.ToString(), PrepareDisabledFieldsList_());

				// The builder combines the sidebar model, the lists and the user's choices in
				// specific; SelectLogs_ reads the selections back through it.
				sidebarBuilder_ = new PredicateSideBarBuilder(siderbarModelXML, dbMng.QueryBuilder, specificElement
					, tracer_, resourceManager_, subsectionsData);

				// On-screen output uses maxRows_; export output uses maxRowsExport_.
				DataSet dataResults = SelectLogs_(commonElement, limitedFormat ? maxRows_ : maxRowsExport_);

				// Captions are built after SelectLogs_, because FillTableData_ fills columnsName_
				// and SelectLogs_ sets queryName_.
				IDictionary reportLocalizederModel = GenerateCaptionsList_();
				reportLayout_.SetLocalizedCaptions(reportLocalizederModel);

				reportLayout_.SetReportDatasource(dataResults);
				// A null result from SelectLogs_ (nothing selected or no rows) gives false, while
				// the layout still receives the captions, including the no-results text.
				return dataResults != null;
			}
			catch (SOperationAbortedException)
			{
				// Already-wrapped errors pass through unchanged so they are not wrapped twice.
				throw;
			}
			catch (Exception exc)
			{
				tracer_.Error(exc, "GenerateReportDocument failed");
				throw SOperationAbortedException.FromException(exc, Caltavex.Utils.Exceptions.Errors.ClientInternalError);
			}
		}

		/// <see cref="Caltavex.Backend.Server.Reporting.AbstractReportGenerator.ParseReportDependencies" />
		public override IDictionary<string, object> ParseReportDependencies(string filter, Caltavex.Utils.DB.DBManager dbMng)
		{
			// Follows the same path as GenerateReportDocument up to the sidebar builder, then
			// returns only the selected query id and fetches no events.
			try
			{
				//Get from the passed Xml the query string
				XmlDocument doc = XmlUtils.LoadXml(filter, true);
				XmlElement root = doc.DocumentElement;

				XmlElement specificElement = (XmlElement)XmlUtils.GetNode(root, "specific", true);

				FindQueryType_(filter);

				// initialize the sidebar data model builder
				XmlDocument siderbarModelXML = XmlUtils.LoadXml(SpecificFrame.REPORT_SIDEBER_XML, true);

				IDictionary subsectionsData = new Hashtable();

				subsectionsData.Add(SubsectionsID.QueryLevelPred.ToString(), PrepareQueriesList_());
				subsectionsData.Add(SubsectionsID.AvailableFieldsPred.ToString(), PrepareAvailableFieldsList_());
				subsectionsData.Add(SubsectionsID.DisabledFieldsPred.ToString(), PrepareDisabledFieldsList_());

				sidebarBuilder_ = new PredicateSideBarBuilder(siderbarModelXML, dbMng.QueryBuilder, specificElement
					, tracer_, resourceManager_, subsectionsData);

				// Only the first selected key is used; for example, a selected key "42" yields
				// AssociatedQuery = 42 as a long.
				IDictionary<string, Option> selectedQuery = sidebarBuilder_.GetSelectedOptions((SectionID.QueryLevel).ToString()
					, SubsectionsID.QueryLevelPred.ToString());

				if (selectedQuery.Keys.Count == 0)
				{
					// No selected query means no dependency, so null is returned instead of an
					// empty dictionary.
					return null;
				}

				// Return the requested query as argument
				string[] queryId = new string[selectedQuery.Keys.Count];

				selectedQuery.Keys.CopyTo(queryId, 0);
				// Convert.ToInt64 throws on a non-numeric key, and the general catch below then
				// wraps that error.
				return new Dictionary<string, object>() { { "AssociatedQuery", Convert.ToInt64(queryId[0]) } };
				
			}
			catch(SOperationAbortedException)
			{
				// Unlike in GenerateReportDocument, a wrapped error is logged here before it is
				// rethrown unchanged.
				tracer_.Error("ParseReportDependencies failed");
				throw;
			}
			catch (Exception exc)
			{
				tracer_.Error(exc, "ParseReportDependencies failed");
				throw SOperationAbortedException.FromException(exc, Caltavex.Utils.Exceptions.Errors.ClientInternalError);
			}
		}
		
		#endregion

		#region support methods

		// Creates a Hashtable of the report headers, columns titles and various messages
		private IDictionary GenerateCaptionsList_()
		{

			// The query type picks the resource keys for title and description; an unknown type
			// falls back to the literal key Error for both.
			string reportTitleResourceId;
			string reportheaderResourceId;
			switch (queryType_)
			{
			case DataSource.Types.Server:
					reportTitleResourceId = ReportKeys.CustomizableServerLogsReport_Name;
					reportheaderResourceId = ReportKeys.CustomizableServerLogsReport_DefaultDescription;
					break;
				case DataSource.Types.Device:
					reportTitleResourceId = ReportKeys.CustomizableDeviceLogsReport_Name;
					reportheaderResourceId = ReportKeys.CustomizableDeviceLogsReport_DefaultDescription;
					break;
				case DataSource.Types.Data:
					reportTitleResourceId = ReportKeys.CustomizableDataLogsReport_Name;
					reportheaderResourceId = ReportKeys.CustomizableDataLogsReport_DefaultDescription;
					break;
				case DataSource.Types.Hde:
					reportTitleResourceId = ReportKeys.CustomizableHdeLogsReport_Name;
					reportheaderResourceId = ReportKeys.CustomizableHdeLogsReport_DefaultDescription;
					break;
				case DataSource.Types.Admin:
					reportTitleResourceId = ReportKeys.CustomizableAdminLogsReport_Name;
					reportheaderResourceId = ReportKeys.CustomizableAdminLogsReport_DefaultDescription;
					break;
				case DataSource.Types.All:
					reportTitleResourceId = ReportKeys.CustomizableAllLogsReport_Name;
					reportheaderResourceId = ReportKeys.CustomizableHdeLogsReport_DefaultDescription; // No "All" in the resource file
					break;
				default:
					reportTitleResourceId = "Error";
					reportheaderResourceId = "Error";
					break;
			}

			string reportHeaderTitle = ReportingUtils.GetStandardTitleString(resourceManager_, reportTitleResourceId);
			string noResultstring = ReportingUtils.GetStandardNoResultsString(resourceManager_);
			
			// A description given at initialization is kept. Only a null one is replaced by the
			// localized default, and that value stays in description_ for later calls.
			if (description_ == null)
			{
				description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, reportheaderResourceId);
			}

			IDictionary captions = new Hashtable();

			// Add data to report frame
			captions.Add(ReportCaptionKeys.HeaderTitle, reportHeaderTitle);
			// The name of the fetched query fills the header's host-name slot.
			captions.Add(ReportCaptionKeys.HeaderHostName, queryName_);
			captions.Add(ReportCaptionKeys.HeaderReportDescription, description_);
			captions.Add(ReportCaptionKeys.NoResults, noResultstring);

			// Add the columns names
			for (int columnIndex = 0; columnIndex < columnsName_.Count; columnIndex++)
			{
				// Each caption key is DetailsReportStart combined with the zero-based position, in
				// the same order as the renamed ColumnN table columns.
				captions.Add(ReportCaptionKeys.DetailsReportStart + columnIndex, columnsName_[columnIndex].ToString());
			}

			return captions;
		}
		
		/// <summary>
		/// Select the requested logs in the DB.
		/// </summary>
		/// <param name="common">XML represents the events to show the events</param>
		/// <returns>DataSet</returns>
		private DataSet SelectLogs_(XmlElement common, int maxRows)
		{
			// Returns null when no query or no field is selected, or when the fetch yields no
			// rows; otherwise returns a dataset with one table of string columns.
			try
			{
				//Read the user and computers list
				List<uint> nodesFilter = new List<uint>();
				// nodesFilter gets the ids from users and clients gets those from computers, while
				// containers collects the children of every listed OU, domain and organization.
				List<uint> clients = new List<uint>();
				List<uint> containers = new List<uint>();

				DataSet dataResults = new DataSet(EXPECTED_DATA_SET_NAME);

				IDictionary<string, Option> selectedQuery = sidebarBuilder_.GetSelectedOptions(SectionID.QueryLevel.ToString()
					, SubsectionsID.QueryLevelPred.ToString());

				IDictionary<string, Option> selectedFields = sidebarBuilder_.GetSelectedOptions(SectionID.FieldsLevel.ToString()
					, SubsectionsID.AvailableFieldsPred.ToString());

				// Both a query and at least one selectable field are required to build the table.
				if (selectedQuery.Keys.Count == 0 || selectedFields.Keys.Count == 0)
				{
					return null;
				}

				//Query Id is the first enumeration
				string[] queryId = new string[selectedQuery.Keys.Count];
				// Only the first selected key is used as the query id.
				selectedQuery.Keys.CopyTo(queryId, 0);

				// Fetch the query information
					Query filterQuery = eventReaderDS_.GetQuery(Convert.ToInt64(queryId[0]), true);
				// Stored for GenerateCaptionsList_, which runs after this method.
				queryName_ = filterQuery.Name;
			
				// Each node holds a comma-separated id list; an absent node leaves its list empty.
				if (common.SelectSingleNode("users") != null)
					ConvertUnits_(nodesFilter, (common.SelectSingleNode("users")).InnerText);
			
				if (common.SelectSingleNode("computers") != null)
					ConvertUnits_(clients, (common.SelectSingleNode("computers")).InnerText);
			
				if (common.SelectSingleNode("ous") != null)
					ConvertParentUnits_(containers, (common.SelectSingleNode("ous")).InnerText);

				if (common.SelectSingleNode("domains") != null)
					ConvertParentUnits_(containers, (common.SelectSingleNode("domains")).InnerText);

				if (common.SelectSingleNode("organizations") != null)
					ConvertParentUnits_(containers, (common.SelectSingleNode("organizations")).InnerText);

				//Get a list of all the events
				Dictionary<Caltavex.Common.Queries.DataSource.Types, UInt64?> maxEventIdTable = eventReaderDS_.GetMaxEventIds(filterQuery);

				// A single fetch is made and the cursor closed straight after, so hasMoreResults
				// goes unread and the table holds that one batch, capped by maxRows.
				object cursor;
				bool hasMoreResults;
				// Max event ids are taken just before the fetch and passed in with the query and
				// the id filters.
				DataTable allEventResults = eventReaderDS_.Fetch(string.Empty, string.Empty, false, false, 
					nodesFilter, containers, clients, containers
					, filterQuery, 0, Convert.ToUInt64(maxRows), maxEventIdTable, null
					, out cursor, out hasMoreResults);
				eventReaderDS_.CloseCursor(cursor);

				// An empty fetch returns null rather than an empty table, so the caller handles it
				// like having nothing selected.
				if (allEventResults.Rows.Count == 0)
					return null;

				// The schema is built before the data, because FillTableData_ copies only the
				// columns the schema defines.
				DataTable eventResults = new DataTable(EXPECTED_TABLE_NAME);
				PrepareTableSchema_(selectedFields, ref eventResults);
					
				// Fill the full data
				FillTableData_(allEventResults, ref eventResults);
				// Add the sub results as table
				dataResults.Tables.Add(eventResults);
				
				return dataResults;
			}
			catch (Exception exc)
			{
				// Wrapping here means GenerateReportDocument's first catch rethrows the error
				// unchanged.
				tracer_.Error(exc, "_selectLogs failed");
				throw SOperationAbortedException.FromException(exc, Caltavex.Utils.Exceptions.Errors.ClientInternalError);
			}
		}

		/// <summary>
		/// Generate events ID vector from the given Node
		/// </summary>
		/// <param name="unitsNode">The Node contains the string of IDs</param>
		/// <param name="unitsVector">The vector to fill with the IDs</param>
		private static void ConvertUnits_(ICollection<uint> unitsVector, string unitsStr)
		{
			// An empty string adds nothing. Otherwise each comma-separated item must parse as
			// uint, so "3,17" adds 3 and 17, and a blank or non-numeric item throws.
			if (unitsStr == string.Empty)
			{
				return;
			}

			string[] members = unitsStr.Split(',');
			foreach (string i in members)
			{
				unitsVector.Add(Convert.ToUInt32(i));
			}
		}

		/// <summary>
		/// Generate events ID vector from the given Node
		/// </summary>
		/// <param name="unitsNode">The Node contains the string of IDs</param>
		/// <param name="unitsVector">The vector to fill with the IDs</param>
		private void ConvertParentUnits_(List<uint> unitsVector, string unitsStr)
		{
			// Each id is expanded through the domain data source into its children, which are
			// appended; duplicates across OUs, domains and organizations are kept.
			if (unitsStr == string.Empty)
			{
				return;
			}

			string[] members = unitsStr.Split(',');
			foreach (string i in members)
			{
					unitsVector.AddRange(domainDS_.GetContainerChildren(Convert.ToUInt32(i), true));
			}
		}

		/// <summary>
		/// Creates the tabe schema in the same order the user specified.
		/// </summary>
		/// <param name="selectedFields">The fields to show</param>
		private static void PrepareTableSchema_(IDictionary<string, Option> selectedFields, ref DataTable eventResults)
		{
			// We need to always show the EventIb
			ArrayList excludeColumns;

			// Fixed columns go first, ahead of any selected field.
			excludeColumns = new ArrayList();
			excludeColumns.AddRange(ExcludeColumns.FIXED_COLUMNS.Split(','));

			foreach (string column in excludeColumns)
			{
				eventResults.Columns.Add(column, typeof(System.String));
			}

			// Available fields exclude EventId and EventTimeGMT for every listed type, so selected
			// names do not clash with the fixed columns.
			foreach (string selectedColumnName in selectedFields.Keys)
			{
				eventResults.Columns.Add(selectedColumnName, typeof(System.String));
				// Adding stops once 50 columns exist, counting the fixed ones; further selections
				// are left out.
				if (eventResults.Columns.Count >= MAX_TABLE_COLUMNS)
					break;
			}
		}

		/// <summary>
		/// Fill the result datasource with the latest results
		/// The client data source expect to get special treatment for certain columns.
		/// (adding the hostname)
		/// </summary>
		/// <param name="fullEventResults">The fetch results from DataSource</param>
		private void FillTableData_(DataTable fullEventResults, ref DataTable eventResults)
		{
			// The current type's schema gives each output column's type and labels, so every
			// output column name must exist both in the schema and in the fetched rows.
			Caltavex.Common.Queries.DataSource clientLogGenerator = dataSourceConfig_[queryType_];

			// Get from all the data the relevant results and clean irelevant columns
			foreach (DataRow row in fullEventResults.Rows)
			{
				// Create a row for the new results
				DataRow newRow = eventResults.NewRow();
				foreach (DataColumn newResultsColumn in eventResults.Columns)
				{
					Type columnType = clientLogGenerator[newResultsColumn.ColumnName].Type;
					// Empty source values stay empty, with no type conversion.
					if (row[newResultsColumn.ColumnName].ToString() == string.Empty)
					{
						newRow[newResultsColumn] = string.Empty;
						// Fill EnumValue
					}
					else
					{
						// Enum columns hold numbers that are converted to the enum and localized;
						// for example, a stored 2 shows as the localized name of the member whose
						// value is 2.
						if (typeof(Enum).IsAssignableFrom(columnType) && row[newResultsColumn.ColumnName].ToString() != string.Empty)
						{
							Enum eventValue = (Enum)Enum.ToObject(columnType, Convert.ToUInt64(row[newResultsColumn.ColumnName]));
							newRow[newResultsColumn] = eventLocalizer_.ToString(eventValue);
						}
						else if (typeof(DateTime).IsAssignableFrom(columnType))
						{
							// Parsed with the current culture; ToLocalTime treats a value of
							// unspecified kind as UTC and shows it in server local time.
							newRow[newResultsColumn] = DateTime.Parse(row[newResultsColumn.ColumnName].ToString()).ToLocalTime().ToString();
						}
						else if (clientLogGenerator[newResultsColumn.ColumnName].IsAnnotatedWithLabel(FILE_SIZE_LABEL))
						{
							// Values are parsed as ulong, so a non-integer size throws.
							newRow[newResultsColumn] = eventLocalizer_.FormatStorageSize(ulong.Parse(row[newResultsColumn.ColumnName].ToString()));
						}
						else if (newResultsColumn.ColumnName == EXECUTABLES_COLUMN_NAME)
						{
							// Only the last path segment is shown; for example, C:\Tools\app.exe
							// becomes app.exe.
							newRow[newResultsColumn] = Path.GetFileName(row[newResultsColumn.ColumnName].ToString());
						}
						else
						{
							// Any other type is copied as its string form.
							newRow[newResultsColumn] = row[newResultsColumn.ColumnName].ToString();
						}
					}
				}

				eventResults.Rows.Add(newRow);
			}

			// Fix the column header to the localized key
			columnsName_.Clear();
			// Captions are taken from the original names before renaming. Pre-increment numbers
			// the columns from 1, in the same order as columnsName_.
			int columnIndex = 0;
			foreach (DataColumn columns in eventResults.Columns)
			{
				columnsName_.Add(eventLocalizer_.GetLocalizedColumnName(queryType_, columns.ColumnName));
				columns.ColumnName = LAYOUT_COLUMN_PREFIX + ++columnIndex;
			}
		}

		/// <summary>
		/// Reads the requested query type from the report settings.
		/// </summary>
		/// <param name="filter">The report filter XML</param>
		private void FindQueryType_(string filter)
		{
			// Parses the filter again on its own. The settings/queryType text must be a
			// DataSource.Types name such as Server; anything unparsable falls back to All.
			XmlDocument doc = XmlUtils.LoadXml(filter, true);
			XmlElement root = doc.DocumentElement;

			XmlElement settingsElement = (XmlElement)XmlUtils.GetNode(root, "settings", false);
			XmlElement queryTypeElement = (XmlElement)XmlUtils.GetNode(settingsElement, ConfigItems.queryType.ToString(), true);

			try
			{
				queryType_ = (DataSource.Types)Enum.Parse(typeof(DataSource.Types), queryTypeElement.InnerText);
			}
			catch
			{
				queryType_ = DataSource.Types.All;
			}
		}
		#endregion

		#region subsection support routines

		/// <summary>
		/// Maps query id to name for saved queries of the current type only; a null result gives an
		/// empty map, and Hashtable.Add throws on a repeated id.
		/// </summary>
		private IDictionary PrepareQueriesList_()
		{
			IDictionary availableQueries = new Hashtable();

			Query[] queries = eventReaderDS_.GetAllQueries(false);
			if (queries == null)
			{
				return availableQueries;
			}

			foreach (Query query in queries)
			{
				if (query.Type == queryType_)
				{
					availableQueries.Add(query.Id, query.Name);
				}
			}

			return availableQueries;
		}

		/// <summary>
		/// Lists the fixed columns with their localized names for the disabled, always-checked
		/// subsection.
		/// </summary>
		private IDictionary PrepareDisabledFieldsList_()
		{
			IDictionary fieldsList = new Hashtable();

			// Show the disabled columns
			ArrayList disabledColumns = new ArrayList();
			disabledColumns.AddRange(ExcludeColumns.FIXED_COLUMNS.Split(','));
			foreach (string column in disabledColumns)
			{
				fieldsList.Add(column, eventLocalizer_.GetLocalizedColumnName(queryType_, column));
			}

			return fieldsList;
		}

		private IDictionary PrepareAvailableFieldsList_()
		{
			// Keeps every schema column outside the type's exclude list, keyed by column name with
			// its localized caption as the value.
			IDictionary availableFieldsList = new Hashtable();
			Caltavex.Common.Queries.DataSource dataSourceSchema = dataSourceConfig_[queryType_];

			ArrayList excludeColumns = new ArrayList();
			switch (queryType_)
			{
				case DataSource.Types.Server:
					excludeColumns.AddRange(ExcludeColumns.SERVER_LOGS.Split(','));
					break;
				case DataSource.Types.Device:
					excludeColumns.AddRange(ExcludeColumns.DEVICE_LOGS.Split(','));
					break;
				case DataSource.Types.Data:
					excludeColumns.AddRange(ExcludeColumns.DATA_LOGS.Split(','));
					break;
				case DataSource.Types.Hde:
					excludeColumns.AddRange(ExcludeColumns.HDE_LOGS.Split(','));
					break;
				case DataSource.Types.Admin:
					excludeColumns.AddRange(ExcludeColumns.ADMIN_LOGS.Split(','));
					break;
				case DataSource.Types.All:
					excludeColumns.AddRange(ExcludeColumns.ALL_LOGS.Split(','));
					break;
				default:
					excludeColumns = null;
					break;

			}

			// ArrayList.Contains compares exact, case-sensitive names from the split lists.
			foreach (DataSourceColumn columnInfo in dataSourceSchema)
			{
				if (!excludeColumns.Contains(columnInfo.Name))
				{
					// Warn - this will fail if we want the same query to be associated with two reports (and at the same time we want the user to be able to select both reports)
					// I.E. if a specific column label is local to both queries,
					// we should fetch by query.Name+column.Name
					availableFieldsList.Add(columnInfo.Name
						, eventLocalizer_.GetLocalizedColumnName(queryType_, columnInfo.Name));
				}
			}

			return availableFieldsList;
		}
		#endregion

		#region Support methods
		/// <summary>
		/// Sidebar section ids; their names are embedded in the sidebar XML and passed to
		/// GetSelectedOptions, so both sides use the same strings.
		/// </summary>
		private enum SectionID
		{
			QueryLevel,
			FieldsLevel
		}

		/// <summary>
		/// Subsection ids, used as sidebar XML ids and as the keys of the option dictionaries.
		/// </summary>
		private enum SubsectionsID
		{
			QueryLevelPred,
			DisabledFieldsPred,
			AvailableFieldsPred
		}

		/// <summary>
		/// Comma-separated column lists: FIXED_COLUMNS is always shown, and each per-type list is
		/// hidden from the available fields. Every per-type list includes both fixed columns, so
		/// they never appear twice.
		/// </summary>
		private static class ExcludeColumns
		{
			public const string FIXED_COLUMNS = "EventId,EventTimeGMT";
			public const string DEVICE_LOGS = "MissedEventsCount,DevicePort,PolicyId,Id,ClientId,HostClass,SearchBuffer,MissedEventsFirstGMT,EventId,EventTimeGMT";
			public const string DATA_LOGS = "PrimaryClassificationId,Id,FileShadowingFlags,FileShadowingInitializationVector,FileShadowingSizeOnRepository,DevicePort,"
				+ "ClientId,FileShadowingEncryptionKey,PolicyId,ContentInspectionUrlCookie,HostClass,PolicySignature,IncidentData,ApplicationChannel,ChannelName,UserAction,"
				+ "WebmailServiceName,UserSetUrgency,MailPriority,EventId,EventTimeGMT";
			public const string HDE_LOGS = "ClientId,HostClass,PolicyId,DevicePort,Id,Port,BuiltinGroup,CustomGroup,DeviceModel,EventScope,DiskSize,DeviceDistinctId,DeviceDescription,"
				+ "PolicyType,DeviceVendor,DeviceInfo,PolicyName,PolicyRevision,EventId,EventTimeGMT";
			public const string SERVER_LOGS = "Id,EventId,EventTimeGMT";
			public const string ADMIN_LOGS = "Id,ClientId,MissedEventsCount,MissedEventsFirstGMT,PolicyId,PolicyRevision,PolicyType,EventId,EventTimeGMT";
			public const string ALL_LOGS = "ClientId,Id,PolicyId,PolicyRevision,EventId,EventTimeGMT";
		}
		#endregion
	}
}
