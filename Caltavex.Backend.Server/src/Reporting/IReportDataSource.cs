using System;
using Caltavex.Common.Reporting;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Reporting
{
	#region IReportDataSource interface
	/// <summary>
	/// Implements the typed data set reports interface
	/// </summary>
	public interface IReportDataSource : IDisposable
	{

		#region reports collection & properties
		/// <summary>
		/// Gets the report by Id
		/// </summary>
		/// <param name="reportId">the Id of the report</param>
		/// <param name="context">the context must be provided if passed from AcquireReportLock, otherwise can be null</param>
		/// <returns>the report - must be immutable, null if not found</returns>
		ProtectorReport GetReport(object reportId, object context);

		/// <summary>
		/// Gets the report by Id
		/// </summary>
		/// <param name="reportId">the Id of the report</param>
		/// <remarks>The overload is for backwards compatibility with the *.asmx interface</remarks>
		/// <returns>the report - must be immutable, null if not found</returns>
		ProtectorReport GetReport(object reportId);

		/// <summary>
		///Returns all the reports immutable
		/// </summary>
		ProtectorReport[] GetAllReports();

		/// <summary>
		///Returns all the reports mutable or immutable
		/// </summary>
		/// <param name="mutable">if true returns all the reports as mutable else returns as immutable</param>
		ProtectorReport[] GetAllReports(bool mutable);

		/// <summary>
		/// Returns whether the report supports Modify/Delete
		/// </summary>
		/// <param name="reportId">the id of the report we want to check</param>
		/// <returns>return true if supports Modify/delete</returns>
		[Throws(Errors.DBReportNotFoundInDB, "No report with the input id was found")]
		[Throws(Errors.DBFatalError, "An error in the DB - maybe more than one report with the same name")]
		bool IsBuiltInReport(object reportId);
		#endregion

		#region report management
        /// <summary>
        /// Returns whether the report name is already used
        /// </summary>
		[Throws(Errors.DBFatalError, "An error in the DB - maybe more than one report with the same name")]
        object IsNameUsed(string reportName, out bool canOverwrite);

		/// <summary>
		/// Rename the report
		/// </summary>
		/// <param name="reportId">the id of the report we would like to rename</param>
		/// <param name="newName">the new name of the report</param>
		/// <param name="context">the context on which the rename will operate.</param>
		///  <param name="forceOverwrite">if true overwrite any report if exist with the same name as the input new name</param>
		void RenameReport(object reportId, string newName, object context, bool forceOverwrite);

		/// <summary>
		/// Updates the report last viewed
		/// </summary>
		/// <param name="reportId">the id of the report we would like to update</param>
		/// <param name="gmtDate">the DateTime in GMT time</param>
		/// <param name="context">the context on which the update will operates.</param>
		void UpdateLastViewed(object reportId, DateTime gmtDate, object context);

		/// <summary>
		/// Save the report in the DB (if the Id exists then overwrite if not insert)
		/// </summary>
		/// <param name="report">the report we would like to save</param>
		/// <param name="context">the context on which the save will operates.</param>
		/// <param name="force">if true overwrite any report if exist with the same name as the input report</param>
		/// <returns>the stored report (same object as input, including updated ID (in a new case) and updated 
		/// Version/Modification Time)</returns>
		[Throws(Errors.DBReportIsBuiltIn, "The id or name of the input report belong to a built-in report")]
		[Throws(Errors.DBFatalError, "An error in the DB - maybe more than one report with the same name/id")]
		[Throws(Errors.InvalidInput, "Received invalid argument(s)")]
		[Throws(Errors.EventSyncError, "The old report could not be deleted due to sync error")]
		[Throws(Errors.DBAccessError, "There was a problem in the DBManager connection")]
		[Throws(Errors.ReportToSaveExist, "The name of the input report belongs to another report and force flag is false")]
		ProtectorReport SaveReport(ProtectorReport report, object context, bool force);

		/// <summary>
		/// Deletes a report
		/// </summary>
		/// <param name="reportId">the id of the report</param>
		/// <param name="context">the context must be provided if passed from AcquireReportLock, otherwise can be null</param>
		void DeleteReport(object reportId, object context);

		/// <summary>
		/// Acquires lock on the report
		/// </summary>
		/// <param name="reportId">the id of the report</param>
		/// <param name="timeout">timeout in seconds</param>
		/// <returns>a context object that reports data source may require</returns>
		object AcquireReportLock(object reportId, int timeout);

		/// <summary>
		/// Releases report lock
		/// </summary>
		/// <param name="reportId">the id of the report</param>
		/// <param name="context">a context object that was previously given by AcquireReportLock</param>
		void ReleaseReportLock(object reportId, object context);
		#endregion

	}
	#endregion
}
