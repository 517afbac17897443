/*
 * Every interface member except Dispose sits behind one try/catch pattern. The member forwards the
 * call, and any exception goes to a single helper. The helper traces the exception and throws an
 * operation-aborted SOperationAbortedException, with Context set to the name of the calling
 * method. On success, return values and out parameters pass through untouched. Dispose has no try
 * block, so its exceptions reach the caller unwrapped and untraced. A separate static helper turns
 * a ';'-separated container string into a ','-separated one.
 */
using System;
using System.Text;
using System.Reflection;
using System.Collections.Generic;

using Caltavex.Utils;
using Caltavex.Utils.Services;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

using Caltavex.Common.Reporting;


namespace Caltavex.Backend.Console.Reporting
{
    /// <summary>
    /// Wraps every exception thrown by IReportingManager in a formatted
    /// SOperationAbortedException and traces it.
    /// </summary>
    [Service("ReportsManager")]
    [Serializable]
    public class ReportingManagerErrorsAdapter : IReportingManager
    {
        #region Private Members

        private Tracer _tracer;
        private IReportingManager _reportingManager;

        #endregion

        /// <summary>
        /// Both arguments are required; a null one throws ArgumentNullException.
        /// </summary>
        public ReportingManagerErrorsAdapter(
            Tracer tracer,
            IReportingManager reportingManager
            )
        {
            if (tracer == null)
                throw new ArgumentNullException("tracer");
            if (reportingManager == null)
                throw new ArgumentNullException("reportingManager");

            _tracer = tracer;
            _reportingManager = reportingManager;
        }

        #region IReportingManager Members

        public ProtectorReport[] GetAllReports()
        {
            // Set before the try so the variable is definitely assigned for the return after the
            // catch. That return runs only on success, because the helper always throws.
            ProtectorReport[] toReturn = null;
            try
            {
                toReturn = _reportingManager.GetAllReports();
            }
            catch (Exception e)
            {
                // GetCurrentMethod is evaluated inside GetAllReports, so Context becomes
                // "GetAllReports". Every wrapper below names itself the same way.
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }

            return toReturn;
        }

        public ProtectorReport GetReport(object reportId, object context)
        {
            ProtectorReport toReturn = null;
            try
            {
                toReturn = _reportingManager.GetReport(reportId, context);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }

            return toReturn;
        }

        public void PublishReport(ReportSchedule schedule)
        {
            try
            {
                _reportingManager.PublishReport(schedule);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }
        }

        public string GetReportAccessRights(string generatorId, out bool compartmentalization)
        {
            string toReturn = string.Empty;
            // Assigned before the try because C# needs the out parameter assigned on the path
            // through the catch too, and the language cannot see that the helper never returns.
            compartmentalization = false;
            try
            {
                toReturn = _reportingManager.GetReportAccessRights(generatorId, out compartmentalization);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }

            return toReturn;
        }

        public string GetReportLicensedFeatures(string generatorId)
        {
            string toReturn = string.Empty;
            try
            {
                toReturn = _reportingManager.GetReportLicensedFeatures(generatorId);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }

            return toReturn;
        }

        public byte[] GenerateReport(string generatorId, string instanceId, string filter, string description, object reportId, out string dirPath)
        {
            byte[] toReturn = null;
            // Preset for the same definite-assignment reason as compartmentalization; on success
            // the wrapped call overwrites it.
            dirPath = string.Empty;
            try
            {
                toReturn = _reportingManager.GenerateReport(generatorId, instanceId, filter, description, reportId, out dirPath);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }
            return toReturn;
        }

        public byte[] ExportReport(String instanceId, ReportExportFormats format, string dirPath)
        {
            byte[] toReturn = null;
            try
            {
                toReturn = _reportingManager.ExportReport(instanceId, format, dirPath);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e); 
            }
            return toReturn;
        }

        public void DisposeReport(string instanceId)
        {
            try
            {
                _reportingManager.DisposeReport(instanceId);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }
        }

        public void CancelReport(string instanceId)
        {
            try
            {
                _reportingManager.CancelReport(instanceId);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }
        }

        public ProtectorReport SaveReport(ProtectorReport report, bool forceExisting, bool forceScheduled, object context)
        {
            ProtectorReport toReturn = null;
            try
            {
                // Unlike ReportingManagerClient, this adapter passes the caller's context on as
                // given; RenameReport and DeleteReport do the same.
                toReturn = _reportingManager.SaveReport(report, forceExisting, forceScheduled, context);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }
            return toReturn;
        }

        public object GetIdByName(string reportName)
        {
            object toReturn = null;
            try
            {
                toReturn = _reportingManager.GetIdByName(reportName);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }

            return toReturn;
        }

        public void RenameReport(object reportId, string newName, bool forceOverwrite, object context)
        {
            try
            {
                _reportingManager.RenameReport(reportId, newName, forceOverwrite, context);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }
        }

        public void DeleteReport(object reportId, bool force, object context)
        {
            try
            {
                _reportingManager.DeleteReport(reportId, force, context);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }
        }

        public void SetReportSchedule(object reportId, ReportSchedule schedule)
        {
            try
            {
                _reportingManager.SetReportSchedule(reportId, schedule);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }
        }

        public ReportSchedule GetReportSchedule(object reportId)
        {
            ReportSchedule schedule = null;

            try
            {
                schedule = _reportingManager.GetReportSchedule(reportId);            
            }
            catch(Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }
         
            return schedule;
        }

        public object LockReport(object reportId, int timeout)
        {
            object toReturn = null;
            try
            {
                toReturn = _reportingManager.LockReport(reportId, timeout);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }

            return toReturn;
        }

        public void ReleaseReport(object reportId, object context)
        {
            try
            {
                _reportingManager.ReleaseReport(reportId, context);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
            }
        }

        public bool IsQueryAssociated(long queryId)
        {
            try
            {
                // Returns straight from the try, so no default value is needed. The throw after
                // the helper call is never reached; it is there because every path must return or
                // throw.
                return _reportingManager.IsQueryAssociated(queryId);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
                throw;
            }
        }

        public Dictionary<long, List<string>> GetAllQueryAssociations()
        {
            try
            {
                return _reportingManager.GetAllQueryAssociations();
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodInfo.GetCurrentMethod().Name, e);
                throw;
            }
        }

        public void Dispose()
        {
            // Not wrapped: an exception from the inner Dispose reaches the caller as it is, with
            // nothing traced.
            _reportingManager.Dispose();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the wrapper exception from the original with the operation-aborted error and tags
        /// it with the caller's method name. It then traces the original exception with that name
        /// as the message and throws. Because the throw happens here, the thrown exception's stack
        /// trace starts in this helper rather than in the wrapper method.
        /// </summary>
        private void _ThrowSOperationAbortedException(string context, Exception e)
        {
            SOperationAbortedException err = SOperationAbortedException.FromException(e, Errors.EXCEPTION_OPERATION_ABORTED);
            err.Context = context;
            _tracer.Error(e, err.Context);
            throw err;
        }
        #endregion

    }

    /// <summary>
    /// Holds only a static method; because the class is abstract, it cannot be instantiated.
    /// </summary>
    public abstract class ReportingContainerUtils
    {
        /// <summary>
        /// The method constructs the containers in a cascade mode i.e instead of ';container1;container2;container2.1;container2.2;container2.2.3' will be
        /// 'container1,container2,container2.1,container2.2,container2.2.3'. 
        /// A string with no ';' will not be processed
        /// </summary>
        /// <param name="containersStr"></param>
        /// <returns></returns>
        public static string ConvertContainersCascade(string containersStr)
        {
            // A string with no ';', including an empty one, is returned unchanged. A null string
            // throws NullReferenceException at this call.
            if (containersStr.IndexOf(';') > -1)
            {
                // Worked example: ";c1;c2_x" loses its first character to give "c1;c2_x", each ';'
                // then becomes ',' to give "c1,c2_x", and each '_' becomes ',' to give "c1,c2,x".
                // Remove(0, 1) drops the first character whatever it is, so the input is expected
                // to start with ';'.
                StringBuilder sb = new StringBuilder(containersStr);
                //remove the ';' from the beginning of the string
                sb.Remove(0, 1);
                //replace the ';' with ','
                sb.Replace(';', ',');
                //replate the highest level container identify '_' with ',' since it
                //already did the replcement of ';' with ',' then all the identifier are ','
                sb.Replace('_', ',');
                containersStr = sb.ToString();
            }
            return containersStr;
        }
    }
}
