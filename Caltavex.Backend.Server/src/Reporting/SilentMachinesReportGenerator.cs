/*
 * Builds a report of computers from the computers table that were not active within the filter's
 * time frame, restricted by an organizational-unit predicate and to rows whose EndpointStatus is
 * 1. GenerateReportDocument parses the XML filter and has selectLastSeenMachines_ query the
 * database with the predicate from createWherePredicate_. The resulting rows are reshaped,
 * re-sorted and capped, and then handed to the report layout together with the captions from
 * GenerateCaptionsList_. GenerateHtmlReport wraps this in a main page plus two frame files written
 * next to the target path. Row limits come from InitGenerator's configuration. The over-limit flag
 * set during selection is read when captions are built, so selection must run first.
 */
namespace Caltavex.Backend.Server.Reporting
{
	using System;
	using System.IO;
	using System.Text;
	using System.Data;
	using System.Xml;
	using System.Collections;
	using System.Collections.Generic;

	using Exceptions=Caltavex.Utils.Exceptions;
    using RptLocalizationKeys = ReportingUtils.StandardLocalizationKeys;

    using Caltavex.Utils;
    using Caltavex.Utils.DB;
	using Caltavex.Utils.Trace;
	using Caltavex.Utils.Xml;
	using Caltavex.Utils.Resources;
	using Caltavex.Common.Reporting;

	public class SilentMachinesReportGenerator : AbstractReportGenerator
	{		
		/// <summary>
		/// Passed in InitGenerator as the fallback value for both the maxRows and maxRowsExport
		/// attributes.
		/// </summary>
		private const int DefaultMaxRows = 1000;
        private const string ComputersTableName = "computers";
        /// <summary>
        /// Name of the single table inside the DataSet named by ExpectedDataSetName that selection
        /// returns.
        /// </summary>
        private const string ExpectedTableName = "Machines";
        private const string ExpectedDataSetName = "SilentMachinesReportDS";

		#region ReportKeys

		/// <summary>
		/// Resource keys passed to LocalizationUtils.GetString; each constant's value is the lookup
		/// key, so changing a value (including the Lable spellings) changes which resource is read.
		/// </summary>
		private abstract class ReportKeys
        {
			public const string ReportLabel_DomainName          = "ReportLabel_DomainName";
			public const string ReportLable_ComputerName        = "ReportLable_ComputerName";
			public const string ReportLable_LastSeenOn          = "ReportLable_LastSeenOn";
			public const string ReportLabel_SoftwareVersion     = "ReportLabel_SoftwareVersion";
			public const string ReportLable_OperatingSystem     = "ReportLable_OperatingSystem";

			public const string SilentMachinesReport_Name             = "SilentMachinesReport_Name";
            public const string SilentMachinesReport_DefaultDescription  = "SilentMachinesReport_DefaultDescription"; 
            public const string SilentMachinesReport_MaxRowsReached   = "SilentMachinesReport_MaxRowsReached";
        }
		
		#endregion
		
		#region ReportVariables

        /// <summary>
        /// Result column names: ComputerName and LastSeen are aliases given in the query, while
        /// DomainName and OperatingSystem are added afterwards and filled row by row.
        /// </summary>
        private enum DataSetReportColumns
        {
			ComputerName,
			DomainName,
			LastSeen,
			SoftwareVersion,
			OperatingSystem
        }

        /// <summary>
        /// Set to true when selection drops rows beyond the limit and read by
        /// GenerateCaptionsList_; this class only ever assigns it true.
        /// </summary>
        private bool          isOverMaxRows_;
        /// <summary>
        /// Row caps for on-screen output (limitedFormat true) and for export respectively, both
        /// read in InitGenerator.
        /// </summary>
        private int           maxRows_;
        private int           maxRowsExport_;

		#endregion
		
		#region ConfigurationVariables

		/// <summary>
		/// Member names double as the configuration attribute names, read through ToString().
		/// </summary>
		private enum ConfigItems 
        {
			maxRows,
            maxRowsExport 
        }

		#endregion

		#region AbstractReportGenerator Implementation

		public override void InitGenerator(Tracer tracer, IReportLayout layout, string description, XmlElement config)
		{
			base.InitGenerator(tracer, layout, description, config);		

			// Convert.ToInt32 throws FormatException if the attribute text is not an integer.
			maxRows_       = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxRows.ToString(),       DefaultMaxRows.ToString(), false)); 
			maxRowsExport_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxRowsExport.ToString(), DefaultMaxRows.ToString(), false)); 
		}

        public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
        {
			try
			{
				string indexHtml = ReportingUtils.ReportHtml.MainHtmlBody;
				
				indexHtml = indexHtml.Replace("#CONTROLS_SIZE#", "0");	
				indexHtml = indexHtml.Replace("#REPORT_SIZE#", "100");	
				indexHtml = indexHtml.Replace("#BORDER_SIZE#", "0");

				// The main page goes to filePath itself; the report and controls frames are
				// written into the same directory under names taken from ProtectorReport.
				File.WriteAllText(filePath, indexHtml, Encoding.UTF8);

				// create the frame for the report 
				string reportHTMLFile = Path.GetDirectoryName(filePath) + "\\" + ProtectorReport.ReportsFrameName + HTML_EXTENSION_;

				// limitedFormat is true here, so the on-screen cap maxRows_ applies; captions and
				// data must be set on reportLayout_ before GenerateHtml writes the frame.
				GenerateReportDocument(filter, true, dbMng);

				reportLayout_.GenerateHtml(reportHTMLFile);

				ReportingUtils.AlignHtmlToCenter(reportHTMLFile);

				// create the frame for the controls 	
				string specificControlsFile = Path.GetDirectoryName(filePath) + "\\" + ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_;

				string controlsHtml = ReportingUtils.ReportHtml.SpecificHtml;
					
				// This report has no specific controls, so the controls frame body is left empty.
				controlsHtml = controlsHtml.Replace("#BODY#", "");

				File.WriteAllText(specificControlsFile, controlsHtml, Encoding.UTF8);
			}
			catch (Exception e)
			{
				tracer_.Error(e, "GenerateHtmlReport failed");
				// Failures are logged and surfaced to the caller as SOperationAbortedException.
				throw Exceptions.SOperationAbortedException.FromException(e);
			}
        }

		public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
		{
			try 
			{
				XmlDocument filterDoc = XmlUtils.LoadXml(filter, true);
			
				XmlElement filterNode	= filterDoc.DocumentElement;
				XmlElement commonNode   = (XmlElement) XmlUtils.GetNode(filterNode, "common", true);
				// timeFrame may be missing; SelectSingleNode then returns null and
				// createWherePredicate_ adds no time condition.
				XmlNode    timeFilter	= commonNode.SelectSingleNode("timeFrame");			

                // Example: limitedFormat true with maxRows="500" in the config caps the table at
                // 500 rows; false uses maxRowsExport_ instead.
                int maxRowWithinRange = limitedFormat ? maxRows_ : maxRowsExport_;

                // Must run before GenerateCaptionsList_, because selection sets isOverMaxRows_,
                // which decides the SpecificString1 caption.
                DataSet dsData = selectLastSeenMachines_(dbMng, commonNode, timeFilter, maxRowWithinRange);

                IDictionary captionsList = GenerateCaptionsList_(timeFilter, dbMng, maxRowWithinRange);

				reportLayout_.SetLocalizedCaptions(captionsList);
				// The layout receives captions and data source even when dsData is null (no OU
				// predicate could be built or no rows matched); the false result tells the caller
				// there is nothing to show.
				reportLayout_.SetReportDatasource(dsData);

				if(dsData == null)
				{
					return false;
				}
				else
				{
					return true;
				}

			} 
			catch (Exceptions.SOperationAbortedException)
			{
				// Already the expected type, so it passes through without another wrap or log
				// entry.
				throw;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "GenerateReportDocument failed");
				throw Exceptions.SOperationAbortedException.FromException(e);
			}
        }

        public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
        {
			// This report declares no dependencies and returns null rather than an empty
			// dictionary.
			return null;
        }
		
		/// <summary>
		/// Maps caption keys to localized text. Each key is added once, since Hashtable.Add throws
		/// on a duplicate. Column01 to Column05 follow the DataSetReportColumns order.
		/// </summary>
		private IDictionary GenerateCaptionsList_(XmlNode timeFilterNode, DBManager dbMng, int maxRows)
		{
			string title  = ReportingUtils.GetStandardTitleString(resourceManager_, ReportKeys.SilentMachinesReport_Name);
			string subtitleTimeEntry = ReportingUtils.GetStandardSubtitleTimeEntry(timeFilterNode, resourceManager_, cultureInfo_);
			string noResults = ReportingUtils.GetStandardNoResultsString(resourceManager_);
			
			// A null description is replaced by the localized default and kept in description_, so
			// later calls reuse it.
			if(description_ == null) // according to xml config
			{
				description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.SilentMachinesReport_DefaultDescription);
			}

			IDictionary captions = new Hashtable();
	
			captions.Add(ReportCaptionKeys.ReportTitle, title);
			captions.Add(ReportCaptionKeys.ReportSubtitle, subtitleTimeEntry);
			captions.Add(ReportCaptionKeys.ReportDescription, description_);
			captions.Add(ReportCaptionKeys.ReportNoResults, noResults);

			captions.Add(ReportCaptionKeys.Column01, LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.ReportLable_ComputerName));
			captions.Add(ReportCaptionKeys.Column02, LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.ReportLabel_DomainName));
			captions.Add(ReportCaptionKeys.Column03, LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.ReportLable_LastSeenOn));
			captions.Add(ReportCaptionKeys.Column04, LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.ReportLabel_SoftwareVersion));
			captions.Add(ReportCaptionKeys.Column05, LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.ReportLable_OperatingSystem));
			
			if(isOverMaxRows_)
			{
				// maxRows is passed along with the key so the notice text can include the cap,
				// e.g. 1000.
				captions.Add(ReportCaptionKeys.SpecificString1, LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.SilentMachinesReport_MaxRowsReached, maxRows));
			}
			else
			{
				// Adding an empty string rather than omitting the key keeps SpecificString1
				// present in every captions set.
				captions.Add(ReportCaptionKeys.SpecificString1, string.Empty);
			}
			
			return captions;
		}
		
		/// <summary>
		/// Returns null when no OU predicate can be built or the query finds no rows. Otherwise
		/// returns a DataSet holding one table, Machines, with columns ComputerName, LastSeen,
		/// SoftwareVersion, DomainName and OperatingSystem.
		/// </summary>
		private DataSet selectLastSeenMachines_(DBManager dbManager, XmlElement  commonNode, XmlNode timeFilter, int maxRows)
		{
			try
			{				
				IQueryBuilder builder = dbManager.QueryBuilder;
			
				// FullDN and OSName are fetched only to derive DomainName and OperatingSystem, and
				// are removed from the table after the row loop.
				IList attributes = new IColumnName[] 
				{						
					builder.ColumnName("Name", DataSetReportColumns.ComputerName.ToString()),
					builder.ColumnName("FullDN"),					
					builder.ColumnName("LastActivityTime", DataSetReportColumns.LastSeen.ToString()),
					builder.ColumnName("SoftwareVersion", DataSetReportColumns.SoftwareVersion.ToString()),
					builder.ColumnName("OSName")
				};
			              
				IList tables = new IFromClause[]{builder.FromClause(ComputersTableName)};
				IList orderBy = new IOrderBy[]{builder.OrderBy(builder.ColumnName("LastActivityTime"), SortTypes.Descending)}; 

				IPredicate whereClausePredicate = createWherePredicate_(builder, commonNode, timeFilter);
				
				if(whereClausePredicate == null)
				{
					return null;
				}
				
				// The full matching set is fetched; the cap is applied in memory after sorting,
				// which is how isOverMaxRows_ can detect an overflow.
				ISelect select = builder.Select(attributes, tables, whereClausePredicate, orderBy, null);

				DataTable table = ReportingUtils.SafeRunDbSelect(dbManager, select, tracer_);
			
				if(table.Rows.Count == 0)
				{
					return null;
				}
				
				DataColumn domainNameColumn =  new DataColumn(DataSetReportColumns.DomainName.ToString(), Type.GetType("System.String"));
				table.Columns.Add(domainNameColumn);	
			
				DataColumn osColumn =  new DataColumn(DataSetReportColumns.OperatingSystem.ToString(), Type.GetType("System.String"));
				table.Columns.Add(osColumn);
			
				String notInDomainText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, RptLocalizationKeys.Reports_StandardNotInDomainText);											
			
				foreach(DataRow row in table.Rows)
				{
					string fullDn = row["FullDN"].ToString();					
					
					string domainName = LdapUtils.ExtractDomainName(fullDn); 										
					
					// An empty result from ExtractDomainName is shown as the localized
					// not-in-domain text instead of a blank cell.
					if(domainName == string.Empty)
					{
						domainName = notInDomainText;
					}
					
					row[DataSetReportColumns.DomainName.ToString()] = domainName;
					
					string compName = row[DataSetReportColumns.ComputerName.ToString()].ToString();
					// Keeps only the host part, e.g. pc01.corp.local becomes pc01.
					compName = FixComputerName_(compName);
					row[DataSetReportColumns.ComputerName.ToString()] = compName;
										
					// Enum.Parse throws on any OSName value that is not an OSNames member. In that
					// case the raw OSName text is shown for the row instead.
					string osName = row["OSName"].ToString();
					String os;
					try
					{
						OSNames enumOs = (OSNames)Enum.Parse(typeof(OSNames), osName);
					
						os = LocalizationUtils.GetString(resourceManager_, cultureInfo_,"OSNames_" + enumOs.ToString());
					}
					catch (ArgumentException)
					{
						os = osName;
					}

					row[DataSetReportColumns.OperatingSystem.ToString()] = os;
					
				}
				
				// remove the columns from the data table
				table.Columns.Remove("FullDN");
				table.Columns.Remove("OSName");
			
				DataView tableView = table.DefaultView;
			
				// The database orders by LastActivityTime alone. Re-sorting here breaks ties
				// between equal LastSeen values by DomainName, a column that only exists after the
				// loop.
				tableView.Sort = DataSetReportColumns.LastSeen.ToString() + " DESC, " + DataSetReportColumns.DomainName + " ASC";
				// ToTable copies the view into a new table named Machines, so the original table
				// and its view can be disposed right after.
				DataTable sortedTable = tableView.ToTable(ExpectedTableName);
				
				tableView.Dispose();
				table.Dispose();
				
				// limit the data to the parameter 
				
				if(sortedTable.Rows.Count > maxRows)
				{
					isOverMaxRows_ = true;				
					
					// Removes rows from the end so the newest stay. Example: 1005 rows with
					// maxRows 1000, i runs from 1005 down to 1001, removing indices 1004 to 1000
					// and leaving 1000 rows.
					for(int i  = sortedTable.Rows.Count; i > maxRows; --i)
					{
						sortedTable.Rows.RemoveAt(i-1);
					}
				}
				
				DataSet ds = new DataSet(ExpectedDataSetName);				
				ds.Tables.Add(sortedTable);

				return ds;			
			} 
			catch (Exception e)
			{
				tracer_.Error(e, "_selectNotServedMachines failed");
				throw Exceptions.SOperationAbortedException.FromException(e);
			}
		}
		
		private string FixComputerName_(string compName)
		{
			// Empty names are returned unchanged, and a name without a dot is also returned whole.
			if(compName == string.Empty)
			{
				return compName;
			}
			
			int pointIndex = compName.IndexOf('.');
				
			if(pointIndex > -1)
			{
				compName = compName.Substring(0,pointIndex);
			}
			
			return compName;
		}
		
		/// <summary>
		/// creates the predicate for the visible computers in the selected units that were not active within the time frame
		/// </summary>
		private IPredicate createWherePredicate_(IQueryBuilder builder, XmlElement commonFilter, XmlNode timeFilter)
		{
			// an array of all the parts in this predicates "AND" combination

			const string OUColumnName_ = "Name";
			string domainsFilter = string.Empty;

			ArrayList wherePreds = new ArrayList();
	
			if (commonFilter != null) 
			{
				wherePreds.Add(ReportingUtils.GetOrganizationalUnitsGridPredicate(builder, commonFilter, OUColumnName_, domainsFilter)); 
			}
			
			// A null OU predicate makes this method return null, which the caller turns into a
			// null DataSet and a false report result.
			if(wherePreds[0] == null)
			{
				return null;
			}
			
			if (timeFilter != null) 
			{
				// Negating the time-frame predicate keeps machines whose LastActivityTime falls
				// outside the selected frame, i.e. silent during it.
				wherePreds.Add(builder.UnaryPred(UnOperators.Not, ReportingUtils.GetTimeFramePredicate(builder, "LastActivityTime", (XmlElement)timeFilter))); 
			}
			
			wherePreds.Add(builder.BinaryPred(BinOperators.Equal, builder.ColumnName("EndpointStatus"), builder.Value(1))); // machine has to be visible at Endpoints
			
			// All parts are joined with AND: the OU selection, being outside the time frame when
			// one is given, and EndpointStatus equal to 1.
			return PredicatorUtils.CombinePredicates(builder, 
				wherePreds, 
				BinOperators.And);
		}
		
		#endregion		
	}
}
