using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

using StorageDotNet;

namespace Caltavex
{
	/// <summary>
	/// Stores per-application file usage across runs and hands back a generated whitelist only once
	/// enough runs have been recorded and the latest run has ended.
	/// </summary>
	public class DBAppWhiteListDataSource : IAppWhiteListProvider
	{
		public delegate string GenerateWhiteListHandler(IEnumerable<string> filePaths);

		internal class Database
		{
			public class Params
			{
				public class Names
				{
					public static readonly string UserId = "@userid";
					public static readonly string AppId = "@appid";
					public static readonly string ProcessId = "@processid";
					public static readonly string IsAccepted = "@isaccapted";
					public static readonly string StartTime = "@starttime";
					public static readonly string EndTime = "@endtime";
					public static readonly string FileName = "@filename";
					public static readonly string WhiteList = "@whitelist";
				} // class Names
			} // class Params

			public class Procs
			{
				public static readonly string CreateFilesForApp = "dbo.upsp_AppWhiteList_CreateFilesForApp";
				public static readonly string DeleteAppData = "dbo.upsp_AppWhiteList_DeleteAppData";
				public static readonly string ReadApp = "dbo.upsp_AppWhiteList_ReadApp";
				public static readonly string UpdateApp = "dbo.upsp_AppWhiteList_UpdateApplication";
			} // class Procs
		} // class Database

		private Tracer tracer_ = null;

		private string user_ = null;
		private string appId_ = null;
		private string processId_ = null;
		private Int64 runNumber_ = 0;
		private Storage storage_ = null;
		private GenerateWhiteListHandler generateDelegate_ = null;

		public DBAppWhiteListDataSource(Tracer tracer, GenerateWhiteListHandler generateDelegate, Int64 runNumber)
		{
			tracer_ = tracer;
			runNumber_ = runNumber;
			generateDelegate_ = generateDelegate;

			storage_ = new Storage(tracer_);
		}

		public void StartRecording(string appId, string processId, string user)
		{
			user_ = user;
			appId_ = appId;
			processId_ = processId;
			// Marks this app as still running so GetWhiteList refuses to build a whitelist from a
			// run whose files are still being recorded.
			unfinishedApp_ = appId_;

			try
			{
				tracer_.Info(string.Format("starting app record: app id: {0}, process id: {1}",
					appId_, processId_));

				storage_.SetParams("@userid", user);
				storage_.SetParams("@appid", appId);

				int rowsAffected;
				// The same procedure is called at start and at end; what it updates is decided
				// inside the procedure from the user and app id.
				storage_.CallSP(Database.Procs.UpdateApp, out rowsAffected);
			}
			catch (Exception x)
			{
				tracer_.Warning(x);
				// Don't throw the exception, since we don't fail the entire agent
				// startup only for this error
			}
		}

		public void EndRecording(string appId, string processId, string user)
		{
			try
			{
				tracer_.Info(string.Format("ending app record: app id: {0}, process id: {1}",
					appId, processId));

				storage_.SetParams("@userid", user);
				storage_.SetParams("@appid", appId);

				int rowsAffected;
				storage_.CallSP(Database.Procs.UpdateApp, out rowsAffected);

				// Stale and unfinished rows are pruned here, after the run's end has been written,
				// so the count of open runs already reflects this exit.
				if (!CheckBeforeGenerateWhiteList(runNumber_))
				{
					tracer_.Info("EndRecording: error while selecting count(*) from DBAppStats table");
				}
			}
			catch (Exception x)
			{
				tracer_.Warning(x);
				// Don't throw the exception, since we don't fail the entire agent
				// shutdown only for this error
			}
			finally
			{
				// Only clears the marker if it still names this app; another app may have started
				// recording since and must keep its marker.
				if (unfinishedApp_ == appId)
				{
					unfinishedApp_ = null;
				}
				user_ = null;
				appId_ = null;
				processId_ = null;
			}
		}

		public void RecordFile(string appId, string user, string filePath)
		{
			tracer_.Log(Caltavex.Utils.Trace.Level.Debug, string.Format("app id: {0}, file: {1}",
				appId, filePath));

			try
			{
				storage_.SetParams("@userid", user);
				storage_.SetParams("@appid", appId);
				storage_.SetParams("@filename", filePath);

				int rowsAffected;
				storage_.CallSP(Database.Procs.CreateFilesForApp, out rowsAffected);
			}
			catch (Exception x)
			{
				tracer_.Warning(x);
				// Don't throw the exception, since we don't cause the application to fail
				// only for this error
			}
		}

		/// <summary>
		/// Returns null when the whitelist is not ready; database errors are rethrown rather than
		/// treated as "not ready".
		/// </summary>
		public string GetWhiteList(string appId, string user)
		{
			bool bIsReady = false;

			try
			{
				object count = storage_.RenderValuesSP(Database.Procs.ReadApp, "numofstartexit",
					   	new Storage.SP_Param(Database.Params.Names.UserId, user),
					   	new Storage.SP_Param(Database.Params.Names.AppId, appId));
				if (count != null)
				{
					// see if required number of runs has occurred yet
					if (runNumber_ > 0)
					{
						// With a run number of zero or less this is never set, so no whitelist is
						// ever produced. For example, a run number of 3 with a count of 2 means
						// not ready yet.
						bIsReady = (Int64)count >= runNumber_;
					}

					// see if previous run ended yet
					if (unfinishedApp_ == appId)
					{
						bIsReady = false;
					}
				}

			}
			catch(Exception x)
			{
				tracer_.Error(x, "read whitelist (appid={0},user={1})", new object[] { appId, user });
				throw;
			}

			if (!bIsReady)
			{
				return null;
			}

			// Reads the same procedure again, this time for its file path rows, and the delegate
			// turns them into the whitelist text.
			return generateDelegate_(from DataRow r in
										 storage_.GetRows(Database.Procs.ReadApp, "filepath",
																new Storage.SP_Param(Database.Params.Names.UserId, user),
																new Storage.SP_Param(Database.Params.Names.AppId, appId))
									 select (string)r["filepath"]);
		}

		// there are ways in which app can crash that we don't record app end
		// so whitelist won't get generated for it
		// to handle that, let's delete app instances older than a certain date
		const int PERIOD_IN_DAYS_TO_KEEP_APP = 180; 

		/// <summary>
		/// Returns false only when the count or the pruning fails; stale-app deletion runs first
		/// and its errors reach the caller's catch.
		/// </summary>
		private bool CheckBeforeGenerateWhiteList(Int64 runNumber)
		{
			DeleteStaleApps_();

			double totalMilliseconds;

			try
			{
				tracer_.Info("CheckBeforeGenerateWhiteList: start");
				DateTime start = DateTime.Now;

				int iNumberOfOldApps = Convert.ToInt32(storage_.RenderValue("select count(*) from dbo.AppWhiteList " +
																			"where endtime is null"));
				tracer_.Info("CheckBeforeGenerateWhiteList: iNumberOfOldApps={0}", iNumberOfOldApps);

				// Unfinished apps are removed only when no run is open at all, so an app that is
				// running now is not deleted part-way through its recording.
				if (iNumberOfOldApps == 0)
				{
					// delete all appid that has less than the needed runnumber
					storage_.CallSP("upsp_AppWhiteList_DeleteNotFinishedApp", new Storage.SP_Param("@runnumber", runNumber));
				}

				tracer_.Info("total time={0}", (totalMilliseconds = (DateTime.Now - start).TotalMilliseconds));
			}
			catch (Exception x)
			{
				tracer_.Error(x, "check before generate whitelist");
				return false;
			}

			return true;
		}

		private void DeleteStaleApps_()
		{
			storage_.CallSP("upsp_AppWhiteList_DeleteStaleApps",
							new Storage.SP_Param("period_in_days_to_keep_app", PERIOD_IN_DAYS_TO_KEEP_APP));
		}

		/// <summary>
		/// The app id of the run that is being recorded and has not ended yet; null when there is
		/// none.
		/// </summary>
		string unfinishedApp_;	// don't like it, but must have it.
	} // class DBAppWhiteListDataSource
}
