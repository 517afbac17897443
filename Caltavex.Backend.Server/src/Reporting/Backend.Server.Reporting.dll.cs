/*
 * Builds report filter predicates from enum-based checkbox options, and runs the server side of
 * report generation, export, saving, locking and scheduling. EnumBasedLogsPredicator turns each
 * visible enum value into a boolean Option keyed by its number, and GetPredicate turns the checked
 * ones into an IN-set predicate on one column, optionally ANDed with a scope clause.
 * ReportingManagerServer runs one generator per instance id: GenerateReport records it in a
 * running table and, when done, moves it to a generated table, where ExportReport, CancelReport
 * and DisposeReport act on it under one lock. Report records, names and locks go through the
 * report data source, while schedules are read and written through the scheduler configuration
 * returned by a delegate on each call.
 */
namespace Caltavex.Backend.Server.Reporting
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Caltavex.Utils.DB;
	using Caltavex.Utils;

	/// <summary>
	/// Holds one boolean Option per visible enum value, keyed by the value's number as a decimal
	/// string. Callers set InputValue on these options and then ask for a predicate. For example,
	/// an enum member named Warn with value 3 gets key "3" and display key prefix + "Warn", because
	/// string concatenation uses the member name.
	/// </summary>
	public class EnumBasedLogsPredicator : IPredicator
	{
		/// <summary>
		/// Keys are decimal strings of the enum values. GetPredicate and GetSelectedOptions read
		/// InputValue from these entries and parse the keys back with Convert.ToInt64.
		/// </summary>
		IDictionary<string, Option>			_options;
		private Caltavex.Utils.Trace.Tracer	_tracer;

		string								_columnName;
		string								_scopeColumn;
		/// <summary>
		/// Builder value objects for the chosen scope members, or null when no scope type was
		/// given. Null turns off the scope clause in GetPredicate.
		/// </summary>
		IList								_scopesValue;
		IQueryBuilder						_builder;

		
		public EnumBasedLogsPredicator(
			Type enumType, 
			IList hide, 
			IQueryBuilder builder, 
			string columnName,
			Type scopeType,
			IList scopes,
			string scopeColumn,
			bool defaultValue, 
			string localizationPrefix, 
			Caltavex.Utils.Trace.Tracer tracer
			)
		{
			// Any failure during setup, including a null scopes list when scopeType is set, is
			// logged and rethrown as an operation-aborted error with the Unexpected code.
			try
			{
				_tracer = tracer;
				_columnName = columnName;
				_builder = builder;

				IList unhiddenEnumValues = ReflectionUtils.GetUnhiddenEnumValues(enumType, hide);

				// With localization prefix "Log", display keys become "Log_Name". Without one, the
				// shared report text prefix is used as it stands, with no underscore added.
				string prefix = string.Empty;
				if(localizationPrefix != null)
				{
					prefix = localizationPrefix + "_";
				}
				else
				{
					prefix = Caltavex.Common.Reporting.ProtectorReport.ReportTextPrefix;
				}


				_options = new Dictionary<string, Option>(unhiddenEnumValues.Count);
				
				foreach(object value in unhiddenEnumValues)
				{
					Option option = new Option();
					option.DisplayTextKey = prefix + value;
					option.InputValue = defaultValue;
					// Convert.ToInt64 gives the same decimal form whatever the enum's underlying
					// integral type is. If two listed members share a numeric value, Add throws on
					// the duplicate key and construction fails.
					_options.Add(Convert.ToInt64(value).ToString(), option);
				}

				_scopeColumn = scopeColumn;

				if(scopeType != null)
				{
					_scopesValue = new ArrayList();
					// Scopes are matched by member name, not by value: each scope-enum name found
					// in the scopes list is parsed back to its value and wrapped by the builder,
					// in the order Enum.GetNames returns them.
					Array optionValues = Enum.GetNames(scopeType);
					foreach(object optionValue in optionValues)
					{
						if(scopes.Contains(optionValue))
						{
							_scopesValue.Add(_builder.Value(Convert.ToInt64(Enum.Parse(scopeType, (string)optionValue))));
						}
					}
				}
				else
				{
					_scopesValue = null;
				}
			}
			catch(Exception e)
			{
				_tracer.Error(e, "Failed to initialize EnumBasedLogsPredicator");
				throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(e, Caltavex.Utils.Exceptions.Errors.Unexpected);
			}
		}

		/// <summary>
		/// Overload without scope: it passes nulls, so _scopesValue stays null and GetPredicate
		/// returns only the value clause.
		/// </summary>
		public EnumBasedLogsPredicator(
			Type enumType, 
			IList hide, 
			IQueryBuilder builder, 
			string columnName,
			bool defaultValue, 
			string localizationPrefix, 
			Caltavex.Utils.Trace.Tracer tracer)
			: this(enumType,hide,builder,columnName,null,null,null,defaultValue,localizationPrefix,tracer)
		{
		}

		#region IPredicator Members

		public IDictionary<string, Option> Options
		{
			get
			{
				return _options;
			}
		}

		/// <summary>
		/// Always true, because each DisplayTextKey is built from a prefix and a member name rather
		/// than holding display text.
		/// </summary>
		public bool NeedLocalization
		{
			get
			{
				return true;
			}
		}
		
		/// <summary>
		/// With options "1", "2" and "4", where "2" and "4" are checked, and one scope value 5, the
		/// result is (scopeColumn = 5) AND (columnName IN (2, 4)). The order of the IN values
		/// follows dictionary enumeration. An InputValue that Convert.ToBoolean cannot convert
		/// throws here, unlike in GetSelectedOptions.
		/// </summary>
		public IPredicate GetPredicate()
		{
			ArrayList predicateValues = new ArrayList();
			IPredicate scopePredicate=null;
			IPredicate predicate=null;
			
			foreach(string key in _options.Keys)
			{
				bool value = Convert.ToBoolean(_options[key].InputValue);
				if(true == value)
				{
					predicateValues.Add(_builder.Value(Convert.ToInt64(key)));
				}
			}
			
			// When nothing is checked, the method returns null rather than an empty IN set, and
			// any configured scope clause is dropped with it.
			if(predicateValues.Count == 0)
			{
				return null;
			}
			
			predicate= PredicateUtils.CreateInSetPredicate(_builder,_columnName,predicateValues);
			// A scope type that matched no names leaves an empty, non-null list, which still takes
			// the in-set path below.
			if(_scopesValue != null)
			{
				// A single scope value is compared with an equality predicate on _scopeColumn.
				if(_scopesValue.Count == 1)
				{
					scopePredicate = PredicateUtils.CreateEqualsPredicate(_builder,_scopeColumn,_scopesValue[0]);
				}
				else
				{
					scopePredicate = PredicateUtils.CreateInSetPredicate(_builder,_scopeColumn,_scopesValue);
				}
				return PredicateUtils.CombinePredicates(_builder,scopePredicate,predicate,BinOperators.and);
			}
			else
			{
				return predicate;
			}
		}

		#endregion

		// return the options which are checked
		public IDictionary<string, Option> GetSelectedOptions()
		{
			// An InputValue that fails conversion counts as unchecked here instead of throwing.
			// Only checked entries are copied into the new dictionary, under their numeric keys.
			IDictionary<string, Option> selectedOptions = new Dictionary<string, Option>();
			foreach(string key in _options.Keys)
			{
				bool value = false;
				try
				{
					value = Convert.ToBoolean(_options[key].InputValue);
				}
				catch
				{}
				if(true == value) 
				{
					selectedOptions.Add(key, _options[key]);
				}
			}
			return selectedOptions;
		}
	}

	/// <summary>
	/// Every access to the running and generated tables takes place inside lock(reportLock_). Most
	/// public methods let operation-aborted exceptions pass through unchanged, and log and wrap any
	/// other exception with the Unexpected code, so callers see one exception type.
	/// </summary>
	public class ReportingManagerServer: Common.Reporting.IReportingManager, IDisposable
	{
		/// <summary>
		/// Pairs a running generator with the DB manager it uses, so that CancelReport can dispose
		/// both while GenerateReport may still be using them. GenerateReport then sees its entry
		/// gone and reports the failure as a cancellation.
		/// </summary>
		private class RunningReportInfo
		{
			private Utils.DB.DBManager		dbManager_;
			private IReportGenerator		reportGenerator_;

			public RunningReportInfo(Utils.DB.DBManager dbManager, IReportGenerator reportGenerator)
			{
				dbManager_		 = dbManager;
				reportGenerator_ = reportGenerator;
			}

			public IReportGenerator ReportGenerator
			{
				get 
				{
					return reportGenerator_;
				}
			}

			public Utils.DB.DBManager DbManager
			{
				get 
				{
					return dbManager_;
				}
			}

			public void CancelGeneration()
			{
				reportGenerator_.Dispose();
				dbManager_.Dispose();
			}
		}

		/// <summary>
		/// The delegate is invoked on every scheduling read or write, so each call works on
		/// whatever configuration it returns at that moment.
		/// </summary>
		public delegate Utils.Config.IConfiguration GetScheduledReportsConfigHandler();
		
		private const string			defaultFilePrefix_	= "Report_";
		/// <summary>
		/// SaveReport rejects names longer than this. RenameReport rejects longer names and empty
		/// names alike, both with the NameTooLong code.
		/// </summary>
		private const int				MaxReportNameLength	= 255;  // corresponds with the field in config DB

		/// <summary>
		/// Guards htRunningReports_ and htGeneratedReports_. DisposeReport calls CancelReport while
		/// holding it, which works because Monitor locks are re-entrant on the same thread.
		/// </summary>
		private readonly object			reportLock_;

		private readonly Utils.Trace.Tracer				tracer_;
		private readonly IReportDataSource				reportsDataSource_;
		private readonly IReportGeneratorsFactory		generatorsFactory_;

		private Utils.DB.IDBManagerFactory				dbMgrFactory_;
		/// <summary>
		/// Maps instance id to RunningReportInfo only while GenerateHtmlReport runs for that id.
		/// </summary>
		private Hashtable								htRunningReports_;
		/// <summary>
		/// Maps instance id to the finished IReportGenerator, which is kept for ExportReport until
		/// DisposeReport or a new generation for the same id disposes it.
		/// </summary>
		private Hashtable								htGeneratedReports_;
		
		private GetScheduledReportsConfigHandler		scheduledConfigGetter_;


		/// <summary>
		/// All six arguments must be non-null. Both tables start empty.
		/// </summary>
		public ReportingManagerServer(Utils.Trace.Tracer tracer, IReportDataSource reportsDataSource, IReportGeneratorsFactory gensFactory, Utils.DB.IDBManagerFactory dbMngFactory, string url, GetScheduledReportsConfigHandler scheduledConfigGetter)
		{
			if(tracer == null)
			{
				throw new System.ArgumentNullException("tracer");
			}

			if(reportsDataSource == null)
			{
				throw new System.ArgumentNullException("reportsDataSource");
			}

			if(gensFactory == null)
			{
				throw new System.ArgumentNullException("gensFactory");
			}

			if(dbMngFactory == null)
			{
				throw new System.ArgumentNullException("dbMngFactory");
			}

			if(url == null)
			{
				throw new System.ArgumentNullException("port");
			}

			if(scheduledConfigGetter == null)
			{
				throw new System.ArgumentNullException("scheduledConfigGetter");
			}

			reportLock_				= new object();
			tracer_					= tracer;
			reportsDataSource_		= reportsDataSource;
			generatorsFactory_		= gensFactory;
			dbMgrFactory_			= dbMngFactory;
			scheduledConfigGetter_	= scheduledConfigGetter;

			htRunningReports_  = new Hashtable();
			htGeneratedReports_ = new Hashtable();
		}

		#region IReportingModule Members

		public Common.Reporting.ProtectorReport[] GetAllReports()
		{
			try
			{
				return reportsDataSource_.GetAllReports();
			}
			catch(Utils.Exceptions.SOperationAbortedException)
			{
				throw;
			}
			catch(Exception e)
			{
				tracer_.Error(e, "GetAllReports failed");
				throw Utils.Exceptions.SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.Unexpected);
			}
		}

		/// <summary>
		/// Writes report.html into a fresh GUID-named folder under the system temp path, zips that
		/// folder to a sibling .zip file and returns the zip bytes. The out dirPath is always set
		/// to an empty string. The method returns null when CancelReport removed this run. On
		/// success the generator stays in htGeneratedReports_ for ExportReport, replacing and
		/// disposing any earlier one for the same id.
		/// </summary>
		public byte[] GenerateReport(string generatorId
									 , string instanceId
									 , string filter
									 , string description
									 , object reportId
									 , out string dirPath)
		{
			dirPath   = string.Empty;

			Utils.DB.DBManager dbManager = null;
			string   tempDirPath = null;
			string   tempZipPath = null;
			string   filePath = null;

			IReportGenerator			reportGenerator = null;
			RunningReportInfo	runningReportInfo = null;

			try
			{
				if (generatorId == null)
					throw new ArgumentNullException("generatorId");

				if(instanceId == null)
					throw new ArgumentNullException("instanceId");

				if(filter == null)
					throw new ArgumentNullException("filter");

				string tempPath = System.IO.Path.GetTempPath();
				tempDirPath = System.IO.Path.Combine(tempPath,Guid.NewGuid().ToString());
				tempZipPath = tempDirPath + ".zip";

				System.IO.Directory.CreateDirectory(tempDirPath);

				filePath = System.IO.Path.Combine(tempDirPath, "report.html");

				reportGenerator = null;

				// Acquired before the lock. The finally block releases it on every path, including
				// the paths that return null.
				dbManager = dbMgrFactory_.AcquireConnectedDBManager();
                
				runningReportInfo = null;
				// The duplicate check and the insert share one lock, so two calls with the same
				// instanceId cannot both start: the second gets AlreadyGenerating. Because
				// runningReportInfo is still null then, the catch below does not touch the first
				// run's entry.
				lock(reportLock_)
				{
					if(true == htRunningReports_.ContainsKey(instanceId))
					{
						throw new Utils.Exceptions.SOperationAbortedException(Utils.Exceptions.Errors.AlreadyGenerating, "A report is already being generated for the input instanceId {0}", instanceId);
					}

					reportGenerator = generatorsFactory_.GetReportGenerator(generatorId, description);
					runningReportInfo = new RunningReportInfo(dbManager, reportGenerator);
					htRunningReports_.Add(instanceId, runningReportInfo);
				}

                // Runs outside the lock, so that CancelReport can take the lock and dispose this
                // generator and DB manager while generation is in progress.
                reportGenerator.GenerateHtmlReport(filter, dbManager, filePath);

			lock(reportLock_)
			{
				// If the entry is gone, CancelReport removed and disposed it while generation was
				// finishing. Null is returned, and nothing is stored in the generated table.
				if(true == htRunningReports_.ContainsKey(instanceId))
				{
					IReportGenerator generator = ((RunningReportInfo)htRunningReports_[instanceId]).ReportGenerator;
					htRunningReports_.Remove(instanceId);
					if(true == htGeneratedReports_.ContainsKey(instanceId))
					{
						((IReportGenerator)htGeneratedReports_[instanceId]).Dispose();
						htGeneratedReports_.Remove(instanceId);
					}
					htGeneratedReports_.Add(instanceId, generator);
					// Clearing this marks the generator as owned by htGeneratedReports_. A later
					// failure, for example while zipping, then skips the running-table cleanup in
					// the catch and does not dispose the stored generator.
					runningReportInfo = null;
				}
				else
				{
					return null;
				}
			}

			// Optional. The LastViewed update runs under a report lock taken with timeout 60, and
			// any failure here is only logged, so it never fails the generation. The lock is
			// released only if it was acquired.
			if(reportId != null)
			{
				object obj = null;
				try
				{
					obj = LockReport(reportId, 60); //1 Min for now
					reportsDataSource_.UpdateLastViewed(reportId, DateTime.UtcNow, obj);
				}
				catch(Exception exception)
				{
					tracer_.Error(exception, "Could not update LastViewed property for the report {0}", reportId);
				}
				finally
				{
					if(obj != null)
					{
						ReleaseReport(reportId, obj);
					}
				}
			}
                Utils.CompressionUtils.CreateZip32(tempZipPath, tempDirPath, true);

                // The whole archive is read into memory before the finally block deletes it.
                byte[] reportData = System.IO.File.ReadAllBytes(tempZipPath);

                return reportData;
                
			} 
			catch(Exception e)
			{
				// If this run's running entry is gone, CancelReport removed it, and the resulting
				// failure is expected. It is logged as a warning and null is returned instead of
				// an error.
				lock(reportLock_)
				{
					// The Hashtable indexer returns null for a missing key, so an entry that
					// CancelReport removed compares unequal here. When the entry is still this
					// run's, only the generator is disposed here; the DB manager is left to the
					// finally block.
					if(runningReportInfo != null)
					{
						if(htRunningReports_[instanceId] != runningReportInfo)
						{
							tracer_.Warning(e, "The report was canceled");
							return null;
						}
						htRunningReports_.Remove(instanceId);
						runningReportInfo.ReportGenerator.Dispose();
					}

					tracer_.Error(e, "GenerateReport failed");
					throw Utils.Exceptions.SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.Unexpected);
				}
			} 
			finally
			{
				// Cleanup errors are only logged, so they never replace the method's result or
				// exception. File.Delete does not throw when the zip was never created, but a
				// failed directory delete skips the zip delete.
				dbMgrFactory_.ReleaseDBManager(dbManager);
				try
				{
					if(tempDirPath != null)
					{
						System.IO.Directory.Delete(tempDirPath, true);
					}
					if(tempZipPath != null)
					{
						System.IO.File.Delete(tempZipPath);
					}
				}
				catch(Exception e)
				{
					tracer_.Error(e, "failed to delete report temp files");
				}
			}
		}

		public void PublishReport(Common.Reporting.ReportSchedule schedule)
		{			
			throw new NotSupportedException();
		}

        /// <summary>
        /// Cancels any running generation for the id, then disposes and removes its generated
        /// report. An unknown id is a no-op.
        /// </summary>
        public void DisposeReport(string instanceId)
		{
			try
			{
				if(instanceId == null)
				{
					throw new ArgumentNullException("instanceId");
				}

				lock(reportLock_)
				{
					CancelReport(instanceId);

					if(false == htGeneratedReports_.ContainsKey(instanceId))
					{
						return;
					}

					((IReportGenerator)htGeneratedReports_[instanceId]).Dispose();
					htGeneratedReports_.Remove(instanceId);
				}
			}
			catch(Utils.Exceptions.SOperationAbortedException)
			{
				throw;
			}
			catch(Exception e)
			{
				tracer_.Error(e, "DisposeReport failed");
				throw Utils.Exceptions.SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.Unexpected);
			}
		}

		/// <summary>
		/// An unknown id returns quietly. The entry is removed before CancelGeneration disposes it,
		/// so GenerateReport, failing on the disposed objects, finds its entry gone and returns
		/// null instead of raising an error.
		/// </summary>
		public void CancelReport(string instanceId)
		{
			try
			{
				if(instanceId == null)
				{
					throw new ArgumentNullException("instanceId");
				}

				RunningReportInfo runningReportInfo = null;

				lock(reportLock_)
				{
					if(false == htRunningReports_.ContainsKey(instanceId))
					{
						return;
					}

					runningReportInfo = htRunningReports_[instanceId] as RunningReportInfo;
					htRunningReports_.Remove(instanceId);
					
					if(runningReportInfo != null)
					{
						runningReportInfo.CancelGeneration();
					}

				}
			}
			catch(Utils.Exceptions.SOperationAbortedException)
			{
				throw;
			}
			catch(Exception e)
			{
				tracer_.Error(e, "CancelReport failed");
				throw Utils.Exceptions.SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.Unexpected);
			} 
		}

		/// <summary>
		/// Needs a generated report for the id, otherwise it fails with BadInput. Only the file
		/// name of path is used: "C:\out\weekly.pdf" gives "weekly", plus "." and the format
		/// member's name. A null or empty path gives "Report_" and the UTC date as yyyy-MM-dd. The
		/// zipped bytes are returned, and the temp files are deleted in finally.
		/// </summary>
		public byte[] ExportReport(string instanceId, Caltavex.Common.Reporting.ReportExportFormats format, string path)
		{
			string fileName = null;
			string zipPath = null;
			string dirPath = null;

			IReportGenerator reportGenerator = null;

			try 
			{
				if(instanceId == null)
				{
					throw new ArgumentNullException("instanceId");
				}

				if(path == null || string.Empty == path)
				{
					fileName = defaultFilePrefix_ + DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd");
				}
				else
				{
					fileName = System.IO.Path.GetFileNameWithoutExtension(path);
				}

				string tempPath = System.IO.Path.GetTempPath();
				dirPath = System.IO.Path.Combine(tempPath,Guid.NewGuid().ToString());
				System.IO.Directory.CreateDirectory(dirPath);

				zipPath = dirPath + ".zip";

				string filePath = System.IO.Path.Combine(dirPath, fileName + "." + format.ToString());

				reportGenerator = null;
				// Export and zipping stay inside the lock, so DisposeReport cannot dispose this
				// generator partway through an export.
				lock(reportLock_)
				{					
					if(false == htGeneratedReports_.ContainsKey(instanceId))
					{
						throw new Utils.Exceptions.SOperationAbortedException(Utils.Exceptions.Errors.BadInput, "The input instanceId {0} does not exist", instanceId);
					}

					// GenerateReport only ever stores IReportGenerator values in this table, so
					// the cast yields the stored generator.
					reportGenerator = htGeneratedReports_[instanceId] as IReportGenerator;
                    
                    reportGenerator.ExportReport(format, filePath);

                    Utils.CompressionUtils.CreateZip32(zipPath, dirPath);
				}

                byte[] reportData = System.IO.File.ReadAllBytes(zipPath);

				return reportData;
			}
			catch(Utils.Exceptions.SOperationAbortedException)
			{
				tracer_.Error("ExportReport failed");
				throw;
			}
			catch(Exception e)
			{
				tracer_.Error(e, "ExportReport failed");
				throw Utils.Exceptions.SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.Unexpected);
			}
			finally
			{
				try
				{
					if(dirPath != null)
					{
						System.IO.Directory.Delete(dirPath, true);
					}
					if(zipPath != null)
					{
						System.IO.File.Delete(zipPath);
					}
				}
				catch(Exception e)
				{
					tracer_.Error(e, "failed to delete report temp files");
				}
			}
		}

		/// <summary>
		/// Returns the data source's IsNameUsed result directly and discards the built-in flag.
		/// RenameReport compares the string form of this result with a report id.
		/// </summary>
		public object GetIdByName(string reportName)
		{
			bool isBuilt = false;
			return reportsDataSource_.IsNameUsed(reportName, out isBuilt);
		}

        public Common.Reporting.ProtectorReport SaveReport(
			Common.Reporting.ProtectorReport report
			, bool forceExisting
			, bool forceScheduled
			, object context)
		{
			// An existing report (non-null ID) that has a schedule is rejected with
			// ReportIsScheduled unless forceScheduled is set. Names over 255 characters are
			// rejected with NameTooLong.
			try
			{
				if(report == null)
				{
					throw new ArgumentNullException("report");
				}

				if(report.Name.Length > MaxReportNameLength)
				{
					throw new Utils.Exceptions.SOperationAbortedException(Utils.Exceptions.Errors.NameTooLong);
				}

				// if "forceScheduled" is false, saving a scheduled report is rejected
				object otaskConfiguration=null;
				Caltavex.Utils.Schedule[] schedule=null;
				// When forceScheduled is true, short-circuiting skips GetTaskConfig, so
				// otaskConfiguration stays null and the returned report's Schedule is an empty
				// string even if a schedule exists.
				if( (report.ID!=null) && (!forceScheduled) && Caltavex.Utils.Scheduler.ConfigBasedTasksScheduler.GetTaskConfig( this.scheduledConfigGetter_(), report.ID.ToString(), out otaskConfiguration, out schedule ) )
				{
					tracer_.Warning("The report {0} could not be saved  because it is scheduled, and force flag is false", report.ID);
					throw new Utils.Exceptions.SOperationAbortedException(Utils.Exceptions.Errors.ReportIsScheduled,"The report {0} exists and is scheduled",report.ID) ;
				}
				report.IsAfterReset = false; //The user manually changed the report -> Next time auto reset document will start from the beginning
                Common.Reporting.ProtectorReport savedReport = reportsDataSource_.SaveReport(report, context, forceExisting);
				savedReport.Schedule = (otaskConfiguration==null)?string.Empty:(string)(otaskConfiguration);
				
				return savedReport;
			}
			catch(Utils.Exceptions.SOperationAbortedException)
			{
				throw;
			}
			catch(Exception e)
			{
				tracer_.Error(e, "SaveReport failed");
				throw Utils.Exceptions.SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.Unexpected);
			}
		}

		/// <summary>
		/// The argument checks, GetIdByName and the scheduler calls all run before the try, so
		/// their exceptions propagate without being logged or wrapped. An empty name is rejected
		/// with the NameTooLong code.
		/// </summary>
		public void RenameReport(object reportId, string newName, bool forceOverwrite, object context)
		{
			if(reportId == null)
			{
				throw new ArgumentNullException("reportId");
			}

			if(newName == null)
			{
				throw new ArgumentNullException("newName");
			}

			if(newName.Length > MaxReportNameLength || newName.Length == 0)
			{
				throw new Utils.Exceptions.SOperationAbortedException(Utils.Exceptions.Errors.NameTooLong);
            }

            if(forceOverwrite)
            {
				object otaskConfiguration = null;
                Caltavex.Utils.Schedule[] schedule = null;
                object reportID = GetIdByName(newName);
				// With forceOverwrite, any schedule belonging to a different report that already
				// holds newName is removed before the rename. Renaming a report to its own name
				// removes nothing.
				if( (reportID.ToString() != reportId.ToString()) && Caltavex.Utils.Scheduler.ConfigBasedTasksScheduler.GetTaskConfig( this.scheduledConfigGetter_(), reportID.ToString(), out otaskConfiguration, out schedule ) )
				{
					Caltavex.Utils.Scheduler.ConfigBasedTasksScheduler.RemoveTaskConfig( this.scheduledConfigGetter_(), reportID.ToString() );
				}				
            }

			try
			{
				reportsDataSource_.RenameReport(reportId, newName, context, forceOverwrite);
			}
			catch(Utils.Exceptions.SOperationAbortedException)
			{
				tracer_.Error("RenameReport failed");
				throw;
			}
			catch(Exception e)
			{
				tracer_.Error(e, "RenameReport failed");
				throw Utils.Exceptions.SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.Unexpected);
			}
		}

        /// <summary>
        /// A scheduled report is rejected unless forceScheduled is set. When forced, its schedule
        /// configuration is removed before the record is deleted. Unscheduled reports are deleted
        /// whatever the flag is.
        /// </summary>
        public void DeleteReport(object reportId, bool forceScheduled, object context)
		{
			try
			{
				if(reportId == null)
				{
					throw new ArgumentNullException("reportId");
				}

				// if "forceScheduled" is false and the report is scheduled, the delete request is rejected
				object otaskConfiguration=null;
				Caltavex.Utils.Schedule[] schedule=null;
				if( Caltavex.Utils.Scheduler.ConfigBasedTasksScheduler.GetTaskConfig( this.scheduledConfigGetter_(), reportId.ToString(), out otaskConfiguration, out schedule ) )
				{
					if(!forceScheduled)
					{
						tracer_.Warning("DeleteReport failed - The report {0} could not be deletedbecause it is scheduled, and force flag is false", reportId);
						throw new Utils.Exceptions.SOperationAbortedException(Utils.Exceptions.Errors.ReportIsScheduled,"DeleteReport failed - The report {0} is scheduled",reportId) ;
					}
					Caltavex.Utils.Scheduler.ConfigBasedTasksScheduler.RemoveTaskConfig( this.scheduledConfigGetter_(), reportId.ToString() );
				}
				
                reportsDataSource_.DeleteReport(reportId,  context);
                
			}
			catch(Utils.Exceptions.SOperationAbortedException)
			{
				throw;
			}
			catch(Exception e)
			{
				tracer_.Error(e, "DeleteReport failed");
				throw Utils.Exceptions.SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.Unexpected);
			}			
		}

		/// <summary>
		/// A null id fails with the ArgumentNull error code rather than ArgumentNullException. The
		/// returned object is the lock context that ReleaseReport requires, as GenerateReport's
		/// LastViewed update shows.
		/// </summary>
		public object LockReport(object reportId, int timeout)
		{
			if(reportId == null)
			{
				throw new Utils.Exceptions.SOperationAbortedException(Utils.Exceptions.Errors.ArgumentNull, "Received NULL argument {0}", "reportId");
			}

			try
			{
				return reportsDataSource_.AcquireReportLock(reportId, timeout);
			}			
			catch(Utils.Exceptions.SOperationAbortedException)
			{
				throw;
			}
			catch(Exception e)
			{
				tracer_.Error(e, "LockReport failed");
				throw Utils.Exceptions.SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.Unexpected);
			}
		}

		/// <summary>
		/// Both the id and the context returned by LockReport must be non-null.
		/// </summary>
		public void ReleaseReport(object reportId, object context)
		{
			try
			{
				if(reportId == null)
				{
					throw new ArgumentNullException("reportId");
				}

				if(context == null)
				{
					throw new ArgumentNullException("context");
				}
                
				reportsDataSource_.ReleaseReportLock(reportId, context);
			}
			catch(Utils.Exceptions.SOperationAbortedException)
			{
				throw;
			}
			catch(Exception e)
			{
				tracer_.Error(e, "ReleaseReport failed");
				throw Utils.Exceptions.SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.Unexpected);
			}
		}

		/// <summary>
		/// A null schedule removes the configuration. An inactive schedule is stored as
		/// Schedule.Never, so a configuration still exists for it. Months become a monthly schedule
		/// on the local start date's day, every TimeInterval months. Other units become a periodic
		/// schedule: for example, Weeks with interval 2 gives 168 × 2 = 336 hours, starting at the
		/// local start time. The stored text is schedule.ToString(), which GetReportSchedule parses
		/// back.
		/// </summary>
		public void SetReportSchedule(object reportId, Common.Reporting.ReportSchedule schedule)
		{
			if(reportId==null)
			{
				throw new ArgumentNullException("reportId");
			}

			// Runs before the try, so a built-in report's rejection, or a failure in this check,
			// is not wrapped.
			if(reportsDataSource_.IsBuiltInReport(reportId))
			{
				throw new Utils.Exceptions.SOperationAbortedException(Utils.Exceptions.Errors.CanNotScheduleBuiltInReport, "Schedule cannot be set for built in report");
			}

			try
			{
				// remove schedule
				if(schedule==null)
				{
					Caltavex.Utils.Scheduler.ConfigBasedTasksScheduler.RemoveTaskConfig(this.scheduledConfigGetter_(), reportId.ToString());
					return;
				}
				
				Caltavex.Utils.Schedule[] sched=new Caltavex.Utils.Schedule[1];
				if(!schedule.ScheduleActivated)
				{
					sched[0]=Caltavex.Utils.Schedule.Never();
				}
				else
				{
					if(schedule.TimeUnit == Caltavex.Common.Reporting.ScheduledReportsTimeUnits.Months)
					{
						sched[0] =  Caltavex.Utils.Schedule.Monthly(schedule.Starting.ToLocalTime().Day, Convert.ToInt32(schedule.TimeInterval), new Caltavex.Utils.ScheduleTime(Convert.ToDateTime(schedule.Starting.ToLocalTime())));
					}
					else
					{
						int hours = CalculateTimeInterval_(schedule.TimeUnit, schedule.TimeInterval);
						sched[0]=Caltavex.Utils.Schedule.Periodic(hours,0,0);
						sched[0].StartAt=schedule.Starting.ToLocalTime();
					}
				}
				Caltavex.Utils.Scheduler.ConfigBasedTasksScheduler.SetTaskConfig(this.scheduledConfigGetter_(), reportId.ToString(), schedule.ToString(), sched);
			}
			catch(Utils.Exceptions.SOperationAbortedException)
			{
				throw;
			}
			catch(Exception e)
			{
				// Failures here are wrapped with the ScheduleReportsError code and are not logged.
				throw Utils.Exceptions.SOperationAbortedException.FromException(e,Utils.Exceptions.Errors.ScheduleReportsError);
			}
		}

		/// <summary>
		/// Returns null for a null id or when no configuration exists. A configuration that is not
		/// a string fails with ScheduleReportsError. Otherwise the stored text is parsed back into
		/// a ReportSchedule.
		/// </summary>
		public Common.Reporting.ReportSchedule GetReportSchedule(object reportId)
		{
			if(reportId==null)
			{
				return null;
			}

			try
			{
				object taskConfiguration=null;
				Caltavex.Utils.Schedule[] schedules=null;
				if(!Caltavex.Utils.Scheduler.ConfigBasedTasksScheduler.GetTaskConfig(this.scheduledConfigGetter_(), reportId.ToString(), out taskConfiguration, out schedules))
				{
					return null;
				}
				string val=taskConfiguration as string;
				if(val==null)
				{
					throw new Utils.Exceptions.SOperationAbortedException(Utils.Exceptions.Errors.ScheduleReportsError, "Schedule information for the report {0} is corrupted", reportId);
				}
				return Common.Reporting.ReportSchedule.GetSchedule(val);
			}
			catch(Utils.Exceptions.SOperationAbortedException)
			{
				throw;
			}
			catch(Exception ex)
			{
				throw Utils.Exceptions.SOperationAbortedException.FromException(ex,Utils.Exceptions.Errors.ScheduleReportsError);
			}
		}

		public Common.Reporting.ProtectorReport GetReport(object reportId, object context)
		{
			try
			{
				if(reportId == null)
				{
					throw new ArgumentNullException("reportId");
				}
                

				return reportsDataSource_.GetReport(reportId,context);
			}
			catch(Utils.Exceptions.SOperationAbortedException)
			{
				throw;
			}
			catch(Exception e)
			{
				tracer_.Error(e,"GetReport failed");
				throw Utils.Exceptions.SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.Unexpected);
			}
		}
        
		#endregion

        #region IReportingManager Members

        public string GetReportAccessRights(string generatorId, out bool compartmentalization)
        {
            return generatorsFactory_.GetReportAccessRights(generatorId, out compartmentalization);
        }

		public string GetReportLicensedFeatures(string generatorId)
		{
			return generatorsFactory_.GetReportLicensedFeatures(generatorId);
		}

        /// <summary>
        /// Builds the full association map on every call and then checks one key, so the cost grows
        /// with the number of reports.
        /// </summary>
        public bool IsQueryAssociated(long queryId)
		{
			try
			{
				Dictionary<long, List<string>> allAssociations = GetAllQueryAssociations();
                return allAssociations.ContainsKey(queryId);
            }
            catch (Caltavex.Utils.Exceptions.SOperationAbortedException)
            {
                tracer_.Error("IsQueryAssociated failed");
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "IsQueryAssociated failed");
                throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(e, Caltavex.Utils.Exceptions.Errors.Unexpected);
            }
		}

		/// <summary>
		/// One DB manager serves every dependency parse and is released in finally. Each report
		/// from GetAllReports(true) gets a generator created with an empty description. Reports
		/// whose dependencies contain "AssociatedQuery" are grouped by that id: reports A and B
		/// both naming query 7 give {7: [A, B]}. Other failures are wrapped with the
		/// ScheduleReportsError code.
		/// </summary>
		public Dictionary<long, List<string>> GetAllQueryAssociations()
		{
			DBManager dbManager = null;
            Dictionary<long, List<string>> queryIdToReportNames = new Dictionary<long, List<string>>();
			try
			{
				dbManager = dbMgrFactory_.AcquireConnectedDBManager();

                Common.Reporting.ProtectorReport [] reports = reportsDataSource_.GetAllReports(true);
                IDictionary<string, object> dependencys = null;
                IReportGenerator reportGenerator = null;
                foreach (Common.Reporting.ProtectorReport report in reports)
                {
                    reportGenerator = generatorsFactory_.GetReportGenerator(report.GeneratorId, string.Empty);
                    dependencys = reportGenerator.ParseReportDependencies(report.Filter, dbManager);
                    if (null != dependencys && dependencys.ContainsKey("AssociatedQuery"))
                    {
                        long id = Convert.ToInt64(dependencys["AssociatedQuery"]);

                        if (!queryIdToReportNames.ContainsKey(id))
                        {
                            queryIdToReportNames.Add(id, new List<string>());
                        }
                        queryIdToReportNames[id].Add(report.Name);
                    }
                }
                return queryIdToReportNames;
            }
            catch (Caltavex.Utils.Exceptions.SOperationAbortedException)
            {
                tracer_.Error("GetAllQueryAssociations failed");
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "GetAllQueryAssociations failed");
                throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(e, Caltavex.Utils.Exceptions.Errors.ScheduleReportsError);
            }
            finally
            {
                dbMgrFactory_.ReleaseDBManager(dbManager);
            }
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Disposes the data source, then the DB manager factory. The factory must implement
		/// IDisposable, or the cast throws.
		/// </summary>
		public void Dispose()
		{
			tracer_.Info("Disposing ReportingManagerServer");
			reportsDataSource_.Dispose();
			((IDisposable)dbMgrFactory_).Dispose();
		}

		#endregion

        #region Helpers
          /// <summary>
          /// Hours per unit: Hours 1, Days 24, Weeks 168, Months 720, and any other value 1. The
          /// result is that figure times number, so Days with 3 gives 72.
          /// </summary>
          private int CalculateTimeInterval_(Caltavex.Common.Reporting.ScheduledReportsTimeUnits timeUnit, uint number)
        {
            int timeInterval = 1; //per Hour (for ever)
            switch(timeUnit)
            {
                case Caltavex.Common.Reporting.ScheduledReportsTimeUnits.Days:
                    timeInterval = timeInterval * 24;
                    break;
                case Caltavex.Common.Reporting.ScheduledReportsTimeUnits.Weeks:
                    timeInterval = timeInterval * 168;
                    break;
                case Caltavex.Common.Reporting.ScheduledReportsTimeUnits.Months:
                    timeInterval = timeInterval * 720;
                    break;
                case Caltavex.Common.Reporting.ScheduledReportsTimeUnits.Hours:                
                    break;
                default://must be valid value
                    break;
            }
            return timeInterval * (Int32)number;
        }
		#endregion
			
	}
}
