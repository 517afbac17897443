namespace Caltavex.Backend.Agent.Controller.ApplicationManagement.AutomaticWhiteLists
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.Reflection;
	using Caltavex.Utils.DB;
	using Caltavex.Utils.Exceptions;
	using Caltavex.Utils.Trace;

	/// <summary>
	/// A family of db data manipulation methods, for creating an DB entity for automatic white list
	/// and retrieving its records.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Pending being refactored")]
	internal class DBAppWhiteListDataSource : IAppWhiteListProvider
	{
		#region Private Enumerations

		#region Table/Column Name Enumerations

		/// <summary>
		/// Each member name is used verbatim as a table name, both in queries and in the embedded
		/// resource name read by CreateTables_, so renaming a member also requires renaming its
		/// resource.
		/// </summary>
		private enum TableNames
		{
			FilesRaw,
			FilesProcessed,
			RecordedApplications
		}

		/// <summary>
		/// Each member name is used verbatim as a column name in queries and when reading DataRow
		/// values, so it must match the table scripts exactly.
		/// </summary>
		private enum ColumnNames
		{
			Id,
			UserId,
			AppId,
			FilePath,
			WhiteList,
			Completed,
			RunId
		}

		#endregion 

		#endregion

		#region Private Class Fields

		// Tracer
		private Tracer tracer_;

		// Creates connected DB managers
		private IDBManagerFactory dbFactory_;

		// Automatic white list generation callback
		private GenerateWhiteListHandler generateWhiteListCallback_;

		// Used to avoid concurrent insert of the same app/user to 'RecordedApplications' table
		private object insertFileLock_;

		// Used to serialize storing of completed white list
		private object storeWhitelistLock_;

		#endregion

		#region Private Query Components

		// Number of 'runs' to monitor (at least) before the white list file is generated
		private int numRunsForListCreation_;

		// Retrieve user ID, app ID, run ID and completed state
		private IList userAppRunCompletedColumns_;

		// Retrieve user ID, app ID, file path
		private IList userAppPathColumns_;

		// Retrieve white list only
		private IList whiteListColumn_;

		// Retrieve user ID, app ID, white list
		private IList userAppWhiteListColumns_;

		// Retrieve from 'FilesProcessed'
		private IFromClause[] fromFilesProcessed_;

		// Retrieve from 'RecordedApplications'
		private IFromClause[] fromRecordedApplications_;

		// Retrieve from 'FilesRaw'
		private IFromClause[] fromFilesRaw_;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DBAppWhiteListDataSource"/> class.
		/// </summary>
		/// <param name="tracer">Tracer object</param>
		/// <param name="dbFactory">DB manager factory object</param>
		/// <param name="generateWhiteListCallback">Callback for automatic white list generation</param>
		/// <param name="numRunsForListCreation">Number of runs needed before an automatic white list is generated</param>
		public DBAppWhiteListDataSource(Tracer tracer, IDBManagerFactory dbFactory, GenerateWhiteListHandler generateWhiteListCallback, int numRunsForListCreation)
		{
			// Both lock objects guard only this instance; separate instances or processes sharing
			// the database are held apart by the serializable transactions, not by these locks.
			this.insertFileLock_ = new object();
			this.storeWhitelistLock_ = new object();
			// Zero or one means a white list is created on the first completed run, because
			// IsFinalizingRun_ compares the completed count with this value minus one.
			this.numRunsForListCreation_ = numRunsForListCreation;
			this.generateWhiteListCallback_ = generateWhiteListCallback;

			this.tracer_ = tracer;
			this.dbFactory_ = dbFactory;

			// Create DB tables for 'learning mode' if needed
			this.CreateTables_();

			// Initialize query components
			this.InitQueryComponents_();
			// Only SOperationAbortedException is swallowed here; any other exception still fails
			// construction, although CheckUnfinishedRuns_ converts ordinary exceptions into that
			// type.
			try
			{
				this.CheckUnfinishedRuns_();
			}
			catch (SOperationAbortedException x)
			{
				tracer.Error(x, "Error was encountered during CheckUnfinishedRuns_. DBAppWhiteListDataSource initialization will continue");
			}
		}
		#endregion

		#region IAppWhiteListDataSource Members

		#region Implementation 

		/// <summary>
		/// Gets the white list.
		/// </summary>
		/// <param name="appId">The app id.</param>
		/// <param name="userSID">The user SID.</param>
		/// <returns>The white list.</returns>
		public string GetWhiteList(string appId, string userSID)
		{
			DBManager dbManager = null;
			try
			{
				dbManager = this.dbFactory_.AcquireConnectedDBManager();
				IQueryBuilder builder = dbManager.QueryBuilder;

				// where FilesProcessed.UserID = UserID AND FilesProcessed.AppID = APP_ID
				IPredicate wherePredicate = this.GetWhereUserAndApp_(appId, userSID, builder);

				ISelect query = builder.Select(this.whiteListColumn_, this.fromFilesProcessed_, wherePredicate, null, null);
				// Get list, if already created
				using (DataTable whiteListTable = dbManager.Select(query))
				{
					// Only the first row is read; StoreWhiteList_ checks for an existing list
					// before inserting, so each user and app pair normally has at most one row.
					if (whiteListTable.Rows.Count > 0)
					{
						return Convert.ToString(whiteListTable.Rows[0][ColumnNames.WhiteList.ToString()]);
					}
				}

				// No white list - create it if needed
				if (!this.HasStartedFinalizingRun_(appId, userSID, dbManager))
				{
					return null;
				}

				// This list is built from the current raw data but is not stored, so it can change
				// on the next call until EndRecording finalizes it.
				return this.CreateWhiteList_(userSID, appId, dbManager);
			}
			catch (SOperationAbortedException x)
			{
				this.tracer_.Error(x, "GetWhiteList Failed for app {0} with user {1}", appId, userSID);
				throw;
			}
			catch (Exception x)
			{
				this.tracer_.Error(x, "GetWhiteList Failed for app {0} with user {1}", appId, userSID);
				throw SOperationAbortedException.FromException(x, Errors.SQLServerQueryFailed);
			}
			finally
			{
				this.ReleaseDBManager_(dbManager);
			}
		}

		/// <summary>
		/// Starts the recording.
		/// </summary>
		/// <param name="appId">The app id.</param>
		/// <param name="runId">The run id.</param>
		/// <param name="userSID">The user SID.</param>
		public void StartRecording(string appId, string runId, string userSID)
		{
			DBManager dbManager = null;
			try
			{
				dbManager = this.dbFactory_.AcquireConnectedDBManager();
				IQueryBuilder builder = dbManager.QueryBuilder;

				// insert into RecordedApplications (UserID, AppID, RunID, Completed) values (USER_ID, APP_ID, RUN_ID, false)
				IInsert insert = builder.InsertFromValues(TableNames.RecordedApplications.ToString(),
																this.userAppRunCompletedColumns_,
																new IValue[]
																{
																	builder.Value(userSID),
																	builder.Value(appId),
																	builder.Value(runId),
																	builder.Value(0)
																});
				dbManager.Insert(insert);
			}
			catch (SOperationAbortedException x)
			{
				this.tracer_.Error(x, "Failed to note a new run for appID {0}, user {1}", appId, userSID);
				throw;
			}
			catch (Exception x)
			{
				this.tracer_.Error(x, "Failed to note a new run for appID {0}, user {1}", appId, userSID);
				throw SOperationAbortedException.FromException(x, Errors.SQLServerQueryFailed);
			}
			finally
			{
				this.ReleaseDBManager_(dbManager);
			}
		}

		/// <summary>
		/// Records the file.
		/// </summary>
		/// <param name="appId">The app id.</param>
		/// <param name="userSID">The user SID.</param>
		/// <param name="filePath">The file path.</param>
		public void RecordFile(string appId, string userSID, string filePath)
		{
			this.tracer_.Debug("Recording file {0} for appID {1}, user {2}", filePath, appId, userSID);

			DBManager dbManager = null;
			try
			{
				// Only the insert is serialized, and only within this process; rows with duplicate
				// paths are allowed because CreateWhiteList_ selects distinct paths.
				lock (this.insertFileLock_)
				{
					dbManager = this.dbFactory_.AcquireConnectedDBManager();
					IQueryBuilder builder = dbManager.QueryBuilder;

					//insert into FilesRaw (userID, appID, filePath) values (userID, appID, filePath)
					IInsert insert = builder.InsertFromValues(TableNames.FilesRaw.ToString(),
																this.userAppPathColumns_,
																new IValue[]
																{
																	builder.Value(userSID),
																	builder.Value(appId),
																	builder.Value(filePath)
																});
					dbManager.Insert(insert);
				}
			}
			catch (SOperationAbortedException x)
			{
				this.tracer_.Error(x, "Failed to insert file {0} for appID {1}, user {2}", filePath, appId, userSID);
				throw;
			}
			catch (Exception x)
			{
				this.tracer_.Error(x, "Failed to insert file {0} for appID {1}, user {2}", filePath, appId, userSID);
				throw SOperationAbortedException.FromException(x, Errors.SQLServerQueryFailed);
			}
			finally
			{
				this.ReleaseDBManager_(dbManager);
			}
		}

		/// <summary>
		/// Ends the recording.
		/// </summary>
		/// <param name="appId">The app id.</param>
		/// <param name="runId">The run id.</param>
		/// <param name="userSID">The user SID.</param>
		public void EndRecording(string appId, string runId, string userSID)
		{
			DBManager dbManager = null;
			try
			{
				dbManager = this.dbFactory_.AcquireConnectedDBManager();
				// An end without a matching start is logged and ignored rather than thrown, so the
				// caller never sees an error for it.
				if (!this.ValidateRunId_(appId, userSID, runId, dbManager))
				{
					this.tracer_.Warning("A process reported EndRecording without reporting StartRecording, for appId {0} user {1}", appId, userSID);
					return;
				}

				// Serializable transaction to ensure that no two final checks to start
				// together, since we don't want more than one thread to process same run
				dbManager.StartTransaction(IsolationLevel.Serializable);
				// A failure anywhere in handling the run rolls back the run's completed flag, the
				// stored list and the raw-data deletion together.
				try
				{
					this.HandleCompletedRun_(appId, userSID, runId, dbManager);
					dbManager.Commit();
				}
				catch
				{
					dbManager.Rollback();
					throw;
				}
			}
			catch (SOperationAbortedException x)
			{
				this.tracer_.Error(x, "Failed to create white list for appID {0}, user {1}", appId, userSID);
				throw;
			}
			catch (Exception x)
			{
				this.tracer_.Error(x, "Failed to create white list for appID {0}, user {1}", appId, userSID);
				throw SOperationAbortedException.FromException(x, Errors.SQLServerQueryFailed);
			}
			finally
			{
				this.ReleaseDBManager_(dbManager);
			}
		}

		/// <summary>
		/// Deletes all records.
		/// </summary>
		public void DeleteAllRecords()
		{
			this.tracer_.Info("Deleting all automatic white list info");
			// A null app id clears all three tables entirely, for every user and app.
			this.DeleteAllWhere_(null);
		}

		/// <summary>
		/// Deletes all records by application id.
		/// </summary>
		/// <param name="appId">The app id.</param>
		public void DeleteApplicationRecords(string appId)
		{
			this.tracer_.Info("Deleting all automatic white list info for application {0}", appId);
			this.DeleteAllWhere_(appId);
		}

		/// <summary>
		/// Dumps the records.
		/// </summary>
		/// <returns>The stored white lists as XML.</returns>
		public string DumpRecords()
		{
			DBManager dbManager = null;
			try
			{
				dbManager = this.dbFactory_.AcquireConnectedDBManager();
				IQueryBuilder builder = dbManager.QueryBuilder;

				ISelect query = builder.Select(this.userAppWhiteListColumns_, this.fromFilesProcessed_, null, null, null);
				using (DataTable table = dbManager.Select(query))
				{
					using (StringWriter sw = new StringWriter())
					{
						// The table name becomes the XML element name for each row, so changing it
						// changes the exported format.
						table.TableName = "WhiteList";
						table.WriteXml(sw);
						return sw.ToString();
					}
				}
			}
			catch (SOperationAbortedException x)
			{
				this.tracer_.Error(x, "DumpRecords Failed");
				throw;
			}
			catch (Exception x)
			{
				this.tracer_.Error(x, "DumpRecords Failed");
				throw SOperationAbortedException.FromException(x, Errors.SQLServerQueryFailed);
			}
			finally
			{
				this.ReleaseDBManager_(dbManager);
			}
		}
		#endregion

		#endregion

		#region Private Methods

		/// <summary>
		/// Create the DB tables needed for this class.
		/// </summary>
		private void CreateTables_()
		{
			this.tracer_.Debug("Creating Tables");

			DBManager dbManager = null;
			try
			{
				dbManager = this.dbFactory_.AcquireConnectedDBManager();

				Assembly thisAssembly = Assembly.GetExecutingAssembly();
				// For example, with table FilesRaw the resource name is
				// "<namespace>.CreateFilesRawTable.<provider>.sql", so every provider needs one
				// script per TableNames member.
				string resourceNameTemplate = "{0}.Create{1}Table."
											  + dbManager.DBInfo.DBProvider.ToString() + ".sql";

				foreach (string tableName in Enum.GetNames(typeof(TableNames)))
				{
					string resourceName = string.Format(resourceNameTemplate, this.GetType().Namespace, tableName);
					// GetManifestResourceStream returns null when the resource is missing, which
					// makes the StreamReader constructor throw; that exception is reported here as
					// a query failure.
					using (Stream sqlStream = thisAssembly.GetManifestResourceStream(resourceName))
					{
						// It's OK to create the table multiple times - it won't fail
						using (var ssr = new StreamReader(sqlStream))
						{
							string commandText = ssr.ReadToEnd();
							// The scripts must be safe to run again, because this executes every
							// time the class is constructed.
							dbManager.ExecuteNonQuery(commandText);
							ssr.Close();
						}
					}
				}

				this.tracer_.Debug("CreateTables_ completed");
			}
			catch (SOperationAbortedException x)
			{
				this.tracer_.Error(x);
				throw;
			}
			catch (Exception x)
			{
				this.tracer_.Error(x, "CreateTables_ failed");
				throw SOperationAbortedException.FromException(x, Errors.SQLServerQueryFailed);
			}
			finally
			{
				this.ReleaseDBManager_(dbManager);
			}
		}

		/// <summary>
		/// Initialize query components
		/// </summary>
		private void InitQueryComponents_()
		{
			DBManager dbManager = null;
			try
			{
				dbManager = this.dbFactory_.AcquireConnectedDBManager();
				IQueryBuilder builder = dbManager.QueryBuilder;

				// UserId, AppId, RunId, Completed columns
				this.userAppRunCompletedColumns_ = new IColumnName[]
													{ 
														builder.ColumnName(ColumnNames.UserId.ToString()),
														builder.ColumnName(ColumnNames.AppId.ToString()),
														builder.ColumnName(ColumnNames.RunId.ToString()),
														builder.ColumnName(ColumnNames.Completed.ToString())														
													};

				// UserId, AppId, FilePath columns
				this.userAppPathColumns_ = new IColumnName[]
											{ 
												builder.ColumnName(ColumnNames.UserId.ToString()), 
												builder.ColumnName(ColumnNames.AppId.ToString()),
												builder.ColumnName(ColumnNames.FilePath.ToString())														
											};

				// UserId, AppId, WhiteList columns
				this.userAppWhiteListColumns_ = new IColumnName[]
												{ 
													builder.ColumnName(ColumnNames.UserId.ToString()), 
													builder.ColumnName(ColumnNames.AppId.ToString()),
													builder.ColumnName(ColumnNames.WhiteList.ToString())														
												};

				// WhiteList column 
				this.whiteListColumn_ = new IColumnName[]
										{ 
											builder.ColumnName(ColumnNames.WhiteList.ToString())																										
										};


				this.fromFilesProcessed_ = new IFromClause[] { builder.FromClause(TableNames.FilesProcessed.ToString()) };
				this.fromFilesRaw_ = new IFromClause[] { builder.FromClause(TableNames.FilesRaw.ToString()) };
				this.fromRecordedApplications_ = new IFromClause[] { builder.FromClause(TableNames.RecordedApplications.ToString()) };
			}
			finally
			{
				this.ReleaseDBManager_(dbManager);
			}
		}

		/// <summary>
		/// By running an SQL command, we check if we have records in the <see cref="TableNames.RecordedApplications"/> table
		/// with the specified <paramref name="appId"/> and <paramref name="userSID"/>, whether complete or not,
		/// and count is equal or more to the number of runs needed for list creation,
		/// and if so - it means that the specified run can be the run we need to monitor before we create the white list file.
		/// </summary>
		/// <param name="appId"></param>
		/// <param name="userSID"></param>
		/// <param name="dbManager"></param>
		/// <returns>A value indicating whether a white list file should be created for the specified application.</returns>
		private bool HasStartedFinalizingRun_(string appId, string userSID, DBManager dbManager)
		{
			IQueryBuilder builder = dbManager.QueryBuilder;

			IPredicate wherePredicate = GetWhereUserAndApp_(appId, userSID, builder);

			ISelect query = builder.Select(this.userAppRunCompletedColumns_, this.fromRecordedApplications_, wherePredicate, null, null);
			using (DataTable applicationsTable = dbManager.Select(query))
			{
				// This counts runs whether or not they are completed, unlike IsFinalizingRun_,
				// which counts only completed ones.
				return applicationsTable.Rows.Count >= this.numRunsForListCreation_;
			}
		}

		/// <summary>
		/// Processes the runs that were not marked as completed.
		/// </summary>
		private void CheckUnfinishedRuns_()
		{
			DBManager dbManager = null;
			try
			{
				dbManager = this.dbFactory_.AcquireConnectedDBManager();

				// Serializable transaction to ensure that no two final checks to start together
				dbManager.StartTransaction(IsolationLevel.Serializable);
				try
				{
					IQueryBuilder builder = dbManager.QueryBuilder;

					// SELECT UserID, AppID, RunID, Completed FROM RecordedApplications WHERE Completed = false
					ISelect query = builder.Select(
										this.userAppRunCompletedColumns_,
										this.fromRecordedApplications_,
										builder.BinaryPred(BinOperators.Equal,
											builder.ColumnName(ColumnNames.Completed.ToString()),
											builder.Value(0)),
										null,
										null);
					using (DataTable resultTable = dbManager.Select(query))
					{
						// The early return commits the serializable transaction first; the finally
						// block only releases the manager.
						if (resultTable.Rows.Count == 0)
						{
							dbManager.Commit();
							return;
						}

						this.tracer_.Info("Detected {0} runs which were not completed - processing them", resultTable.Rows.Count);
						foreach (DataRow myRow in resultTable.Rows)
						{
							string userSID = Convert.ToString(myRow[ColumnNames.UserId.ToString()]);
							string appId = Convert.ToString(myRow[ColumnNames.AppId.ToString()]);
							string runId = Convert.ToString(myRow[ColumnNames.RunId.ToString()]);
							// Each unfinished run is handled as if it had ended normally, so raw
							// data from an interrupted run counts toward the threshold.
							this.HandleCompletedRun_(appId, userSID, runId, dbManager);
						}
					}

					dbManager.Commit();
				}
				catch
				{
					dbManager.Rollback();
					throw;
				}
			}
			catch (SOperationAbortedException x)
			{
				this.tracer_.Error(x, "CheckUnfinishedRuns_ failed");
				throw;
			}
			catch (Exception x)
			{
				this.tracer_.Error(x, "CheckUnfinishedRuns_ failed");
				throw SOperationAbortedException.FromException(x, Errors.SQLServerQueryFailed);
			}
			finally
			{
				this.ReleaseDBManager_(dbManager);
			}
		}

		/// <summary>
		/// Validates the run id.
		/// </summary>
		/// <param name="appId">The app id.</param>
		/// <param name="userSID">The user SID.</param>
		/// <param name="runId">The run id.</param>
		/// <param name="dbManager">The db manager.</param>
		/// <returns>A value indicating whether the specified <paramref name="appId"/> /<paramref name="userSID"/>
		/// had started recording with the specified <paramref name="runId"/>.</returns>
		private bool ValidateRunId_(string appId, string userSID, string runId, DBManager dbManager)
		{
			IQueryBuilder queryBuilder = dbManager.QueryBuilder;

			ISelect query = queryBuilder.Select(this.userAppRunCompletedColumns_,
												this.fromRecordedApplications_,
												this.GetWhereUserAppAndRun_(appId, userSID, runId, queryBuilder),
												null,
												null);
			using (DataTable applicationsTable = dbManager.Select(query))
			{
				return applicationsTable.Rows.Count > 0;
			}
		}

		/// <summary>
		/// Set the specified run as completed, while processing logs
		/// if enough runs were completed.
		/// </summary>
		/// <param name="appId">Application ID of completed run</param>
		/// <param name="userSID">User SID of completed run</param>
		/// <param name="runId">Run ID of completed run</param>
		/// <param name="dbManager">The <see cref="DBManager"/> object to be used by this method.</param>
		private void HandleCompletedRun_(string appId, string userSID, string runId, DBManager dbManager)
		{
			this.tracer_.Info("Run completed for app {0}, user {1}", appId, userSID);

			// The current run is not marked yet, so its completion is the last one needed: with a
			// threshold of 3, two earlier completed runs trigger finalization.
			if (!this.IsFinalizingRun_(userSID, appId, dbManager))
			{
				// We don't need to generate the white list yet
				this.SetRunCompleted_(appId, userSID, runId, dbManager);
				return;
			}

			// We need to generate the white list
			this.tracer_.Info("Generating white list for app {0}, user {1}", appId, userSID);
			// Finalization happens before the run is marked complete, so if it fails the run stays
			// incomplete and CheckUnfinishedRuns_ retries it at the next start.
			this.FinalizeWhiteList_(userSID, appId, dbManager);

			// Mark the run as completed only after we generated and saved the white list
			this.SetRunCompleted_(appId, userSID, runId, dbManager);

			// Delete the processed files info from the raw data table
			this.DeleteRawInfo_(appId, userSID, dbManager);
		}

		/// <summary>
		/// Checks if the specified white list has started finalizing based on
		/// whether we have one less than the number of runs needed for list creation
		/// completed runs in the database for the specified <paramref name="appId"/>, <paramref name="userSID"/>.
		/// </summary>
		/// <param name="appId">The app id.</param>
		/// <param name="userSID">The user SID.</param>
		/// <param name="dbManager">The <see cref="DBManager"/> object to be used by this method.</param>
		/// <returns>A value indicating whether the specified app/user are in the state of whie list finalization.</returns>
		private bool IsFinalizingRun_(string userSID, string appId, DBManager dbManager)
		{
			IQueryBuilder queryBuilder = dbManager.QueryBuilder;

			// runs where user SID, app ID and complete = true
			IPredicate wherePredicate = PredicateUtils.CombinePredicates(queryBuilder,
																		this.GetWhereUserAndApp_(appId, userSID, queryBuilder),
																		queryBuilder.BinaryPred(
																				BinOperators.Equal,
																				queryBuilder.ColumnName(ColumnNames.Completed.ToString()),
																				queryBuilder.Value(1)),
																		BinOperators.And);

			ISelect query = queryBuilder.Select(
										this.userAppRunCompletedColumns_,
										this.fromRecordedApplications_,
										wherePredicate,
										null,
										null);
			using (DataTable completedRuns = dbManager.Select(query))
			{
				// For example, with a threshold of 5, this returns true once four runs are
				// completed and the fifth is ending.
				return completedRuns.Rows.Count >= (this.numRunsForListCreation_ - 1);
			}
		}

		/// <summary>
		/// Deletes raw info for a specified user/app from the db.
		/// </summary>
		/// <param name="appId">Application ID of raw processed info</param>
		/// <param name="userSID">User SID of raw processed info</param>
		/// <param name="dbManager">The <see cref="DBManager"/> object to be used by this method.</param>
		private void DeleteRawInfo_(string appId, string userSID, DBManager dbManager)
		{
			// DELETE FROM FilesRaw WHERE UserID = userSID AND AppID = appId
			dbManager.Delete(dbManager.QueryBuilder.DeleteWhere(
							TableNames.FilesRaw.ToString(),
							this.GetWhereUserAndApp_(appId, userSID, dbManager.QueryBuilder)));
		}

		/// <summary>
		/// Finalize whit list
		/// </summary>
		/// <param name="userSID">User SID of white list to be finalized</param>
		/// <param name="appId">Application ID of white list to be finalized</param>
		/// <param name="dbManager">The <see cref="DBManager"/> object to be used by this method.</param>
		private void FinalizeWhiteList_(string userSID, string appId, DBManager dbManager)
		{
			// Create the white list for the specified userSID and appId
			string whiteList = this.CreateWhiteList_(userSID, appId, dbManager);
			// Save it in the db
			this.StoreWhiteList_(userSID, appId, dbManager, whiteList);
		}

		/// <summary>
		/// Stores the white list in the Db.
		/// </summary>
		/// <param name="userSID">The user SID.</param>
		/// <param name="appId">The app id.</param>
		/// <param name="dbManager">The <see cref="DBManager"/> object to be used by this method.</param>
		/// <param name="whiteList">The white list.</param>
		private void StoreWhiteList_(string userSID, string appId, DBManager dbManager, string whiteList)
		{
			lock (this.storeWhitelistLock_)
			{
				// Make sure we didn't store it in a competing thread that grabbed the lock before we did
				if (this.IsWhiteListExist_(userSID, appId, dbManager))
				{
					this.tracer_.Warning("Whitelist already exists for app {0}, user {1} - ignoring.", appId, userSID);
					return;
				}

				IQueryBuilder queryBuilder = dbManager.QueryBuilder;

				// insert into FilesProcessed (UserID, AppID, WhiteList) values (userSID, appId, whiteList)
				IInsert insert = queryBuilder.InsertFromValues(TableNames.FilesProcessed.ToString(),
					this.userAppWhiteListColumns_,
					new IValue[]
					{
						queryBuilder.Value(userSID),
						queryBuilder.Value(appId),
						queryBuilder.Value(whiteList)
					});

				dbManager.Insert(insert);
			}
		}

		/// <summary>
		/// Determines whether the specified user/app white list exists in the DB or not.
		/// </summary>
		/// <param name="userSID">The user SID.</param>
		/// <param name="appId">The app id.</param>
		/// <param name="dbManager">The <see cref="DBManager"/> object to be used by this method.</param>
		/// <returns>
		/// 	<c>true</c> if the specified user SID/app ID white lists exists; otherwise, <c>false</c>.
		/// </returns>
		private bool IsWhiteListExist_(string userSID, string appId, DBManager dbManager)
		{
			IQueryBuilder queryBuilder = dbManager.QueryBuilder;

			IPredicate wherePredicate = this.GetWhereUserAndApp_(appId, userSID, queryBuilder);

			ISelect query = queryBuilder.Select(
				new IExpression[] {queryBuilder.FuncCount(queryBuilder.ColumnName(ColumnNames.WhiteList.ToString()))},
										this.fromFilesProcessed_,
										wherePredicate,
										null, null);
			// Convert.ToInt64 accepts whichever numeric type the provider returns for COUNT.
			long resultRows = Convert.ToInt64(dbManager.ExecuteScalar(query));
			return resultRows > 0;
		}

		/// <summary>
		/// Creates the white list, using file paths found in the raw data table
		/// for the specified user/app pair.
		/// </summary>
		/// <param name="userSID">The user SID.</param>
		/// <param name="appId">The app id.</param>
		/// <param name="dbManager">The <see cref="DBManager"/> object to be used by this method.</param>
		/// <returns>The white list string.</returns>
		private string CreateWhiteList_(string userSID, string appId, DBManager dbManager)
		{
			IQueryBuilder queryBuilder = dbManager.QueryBuilder;

			IPredicate wherePredicate = this.GetWhereUserAndApp_(appId, userSID, queryBuilder);

			ISelect query = queryBuilder.Select(
									new IExpression[] { queryBuilder.FuncDistinct(
															queryBuilder.ColumnName(ColumnNames.FilePath.ToString()))},
									this.fromFilesRaw_,
									wherePredicate,
									null,
									null);

			// With no raw rows the callback receives an empty list; whatever it returns for that
			// case is what gets stored.
			string generatedWhiteList = string.Empty;
			using (DataTable resultTable = dbManager.Select(query))
			{
				this.tracer_.Debug("The white list for app {0} will consist of {1} file paths", appId, resultTable.Rows.Count);
				var paths = new List<string>(resultTable.Rows.Count);
				foreach (DataRow dataRow in resultTable.Rows)
				{
					paths.Add(Convert.ToString(dataRow[ColumnNames.FilePath.ToString()]));
				}

				// The callback runs inside the caller's transaction on the EndRecording path, so
				// slow work here keeps the serializable locks held longer.
				generatedWhiteList = this.generateWhiteListCallback_(paths);
			}
			return generatedWhiteList;
		}

		/// <summary>
		/// Deletes the automatic whit lists where.
		/// </summary>
		/// <param name="appId">The app id.</param>
		private void DeleteAllWhere_(string appId)
		{
			DBManager dbManager = null;
			try
			{
				dbManager = this.dbFactory_.AcquireConnectedDBManager();

				// in case no app ID was specified, null predicate will delete whole table - no where statement)
				IQueryBuilder queryBuilder = dbManager.QueryBuilder;
				IPredicate wherePredicate = null;
				// An empty string is not treated as null: it still builds an AppID filter.
				if (appId != null)
				{
					wherePredicate = this.GetWhereApp_(appId, queryBuilder);
				}

				// We need to DELETE from all three tables - create the batch and execute
				dbManager.Delete(
					queryBuilder.BulkDelete(
						new IDelete[]
						{
							queryBuilder.DeleteWhere(TableNames.RecordedApplications.ToString(), wherePredicate),
							queryBuilder.DeleteWhere(TableNames.FilesProcessed.ToString(), wherePredicate),
							queryBuilder.DeleteWhere(TableNames.FilesRaw.ToString(), wherePredicate)
						}));
			}
			catch (SOperationAbortedException x)
			{
				this.tracer_.Error(x, "Failed to delete white lists");
				throw;
			}
			catch (Exception x)
			{
				this.tracer_.Error(x, "Failed to delete white lists");
				throw SOperationAbortedException.FromException(x, Errors.SQLServerQueryFailed);
			}
			finally
			{
				this.ReleaseDBManager_(dbManager);
			}
		}

		/// <summary>
		/// Sets the specified run ID for the specified appID / user ID as completed.
		/// </summary>
		/// <param name="appId">The app id.</param>
		/// <param name="userSID">The user SID.</param>
		/// <param name="runId">The run id.</param>
		/// <param name="dbManager">The <see cref="DBManager"/> object to be used by this method.</param>
		private void SetRunCompleted_(string appId, string userSID, string runId, DBManager dbManager)
		{
			IQueryBuilder builder = dbManager.QueryBuilder;

			// UPDATE RecordedApplications SET Completed = true WHERE UserID = userSID AND AppID = appId and RunID = runId
			IUpdate update = builder.UpdateFromValues(
					TableNames.RecordedApplications.ToString(),
					new IColumnAssignment[] { builder.ColumnAssignment(ColumnNames.Completed.ToString(), builder.Value(1)) },
					this.GetWhereUserAppAndRun_(appId, userSID, runId, builder));

			dbManager.Update(update);
		}

		/// <summary>
		/// Gets an SQL predicate that compares UserID, APpID and RunID to given values
		/// </summary>
		/// <param name="appId">App id</param>
		/// <param name="userSID">User SID</param>
		/// <param name="runId">Run ID</param>
		/// <param name="builder">Query builder object</param>
		/// <returns>Predicate objectfor UserID = <paramref name="userSID"/>  AND AppID = <paramref name="appId"/> AND RunID = <paramref name="runId"/></returns>
		private IPredicate GetWhereUserAppAndRun_(string appId, string userSID, string runId, IQueryBuilder builder)
		{
			IPredicate predicate = PredicateUtils.CombinePredicates(
																	builder,
																	PredicateUtils.CreateEqualsPredicate(builder, ColumnNames.RunId.ToString(), runId),
																	this.GetWhereUserAndApp_(appId, userSID, builder),
																	BinOperators.And);
			return predicate;
		}

		/// <summary>
		/// Gets an SQL predicate that compares UserID and AppID to given values
		/// </summary>
		/// <param name="appId">App id</param>
		/// <param name="userSID">User SID</param>
		/// <param name="builder">Query builder object</param>
		/// <returns>Predicate object for UserID = <paramref name="userSID"/>  AND AppID = <paramref name="appId"/></returns>
		private IPredicate GetWhereUserAndApp_(string appId, string userSID, IQueryBuilder builder)
		{
			IPredicate predicate = PredicateUtils.CombinePredicates(builder, PredicateUtils.CreateEqualsPredicate(builder, ColumnNames.UserId.ToString(), userSID), this.GetWhereApp_(appId, builder), BinOperators.And);
			return predicate;
		}

		/// <summary>
		/// Gets an SQL predicate that compares AppID to a given value
		/// </summary>
		/// <param name="appId">App id</param>
		/// <param name="builder">Query builder object</param>
		/// <returns>Predicate object for AppID = <paramref name="appId"/></returns>
		private IPredicate GetWhereApp_(string appId, IQueryBuilder builder)
		{
			return PredicateUtils.CreateEqualsPredicate(builder, ColumnNames.AppId.ToString(), appId);
		}

		/// <summary>
		/// Release the specified <see cref="DBManager"/> back to the manager, handling any exceptions.
		/// </summary>
		/// <param name="dbManager"><see cref="DBManager"/> object to be released</param>
		/// <returns><code>true</code> if the release operation was successful, otherwise <code>false</code>.</returns>
		private bool ReleaseDBManager_(DBManager dbManager)
		{
			// A release failure is logged and reported through the return value, never thrown, so
			// it cannot hide the exception from a finally block.
			bool released = true;
			if (dbManager == null)
			{
				return released;
			}

			try
			{
				this.dbFactory_.ReleaseDBManager(dbManager);
			}
			catch (Exception x)
			{
				this.tracer_.Error(x, "Failed to release the specified DB manager.");
				released = false;
			}

			return released;
		}
		#endregion

		#region Delegates

		/// <summary>
		/// Delegates for generating an automatic white list
		/// </summary>
		/// <param name="filePaths">The file paths.</param>
		/// <returns>The generated white list.</returns>
		public delegate string GenerateWhiteListHandler(IEnumerable<string> filePaths);
		#endregion
	}
}
