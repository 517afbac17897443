/*
 * Wraps a reporting manager for the console and manages the local files its reports produce. Most
 * members pass the call straight to the wrapped manager. Six members throw a not-implemented
 * SOperationAbortedException instead. GenerateReport, ExportReport, DisposeReport and CancelReport
 * also work on the disk. A generated report is unpacked under reportsDir\instanceId\<new GUID>,
 * and DisposeReport and CancelReport delete that instanceId folder. A shared lock keeps a deletion
 * from running during an unpack. An export's zip sits in a throwaway folder under tempDir, is
 * unpacked beside the caller's target path, and the result is renamed to that path.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using System.Web.Services.Protocols;

using Caltavex.Utils;
using Caltavex.Utils.Services;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

using Caltavex.Common.Reporting;

namespace Caltavex.Backend.Console.Reporting
{
    public class ReportingManagerClient:  IReportingManager
    {

        /// <summary>
        /// Sidebar image file names, copied from the assembly's folder into reportsDir. Each starts
        /// with a backslash because it is joined to a directory path by plain string concatenation
        /// rather than Path.Combine.
        /// </summary>
        public const string COLLAPSE_IMAGE = "\\Collaps-image.gif";
        public const string EXPAND_IMAGE = "\\expand-image.gif";
        public const string TRI_STATE_CHECKED = "\\TriState-Checked.gif";
        public const string TRI_STATE_INTERMIDIATE = "\\TriState-Intermidiate.gif";
        public const string TRI_STATE_UNCHECKED = "\\TriState-UnChecked.gif";
        private IReportingManager reportingManager_;
        private Tracer tracer_ = null;
        /// <summary>
        /// Name under which a received zip is written into its working folder before it is
        /// unpacked.
        /// </summary>
        public const string zippedFile_ = @"report.zip";
        private string tempDir_;
        private string reportsDir_;
        /// <summary>
        /// Held while GenerateReport writes and unpacks a report and while DisposeReport or
        /// CancelReport delete an instance folder, so those steps never overlap.
        /// </summary>
        private object lock_;
        public const string REPORT_PAGE_NAME = "report.html";

        #region ctor
        /// <summary>
        /// All four arguments are required; a null one throws ArgumentNullException before any
        /// field is set. The two directories need not exist yet, because GenerateReport and
        /// ExportReport create them.
        /// </summary>
        public ReportingManagerClient(IReportingManager reportingManager, Tracer tracer, string tempDir, string reportsDir)
        {
            if (tracer == null)
                throw new ArgumentNullException("tracer");
            if (reportingManager == null)
                throw new ArgumentNullException("reportingManager");
            if (tempDir == null)
                throw new ArgumentNullException("tempDir");
            if (reportsDir == null)
                throw new ArgumentNullException("reportsDir");
            tracer_ = tracer;
            reportingManager_ = reportingManager;
            tempDir_ = tempDir;
            reportsDir_ = reportsDir;
            lock_ = new object();
        }
        #endregion
        public void SetReportSchedule(object reportId, ReportSchedule schedule)
        {
            reportingManager_.SetReportSchedule(reportId, schedule);
        }

        public void ReleaseReport(object reportId, object context)
        {
            // This client does not support the operation and always throws
            // SOperationAbortedException with the not-implemented error. LockReport, GetReport,
            // GetReportAccessRights, GetReportLicensedFeatures and GetIdByName behave the same
            // way.
            throw new SOperationAbortedException(Errors.EXCEPTION_NOT_IMPLEMENTED);
        }

        public ProtectorReport[] GetAllReports()
        {
            return reportingManager_.GetAllReports();
        }

        /// <summary>
        /// Asks the wrapped manager for a zipped report, unpacks it into a fresh folder and reports
        /// the page's location through dirPath; the method itself returns null in every case. After
        /// a successful unpack, dirPath is reportsDir\instanceId\&lt;guid&gt;\report.html;
        /// otherwise it keeps whatever the wrapped call set.
        /// </summary>
        public byte[] GenerateReport(string generatorId, String instanceId, string filter, string description, object reportId, out string dirPath)
        {
            dirPath = String.Empty;
            string generatedReportInstanceDir = null;
            try
            {
                // The images are copied only in the call that creates reportsDir, so a folder that
                // already exists never receives them. A failed copy is traced as a warning and
                // generation carries on.
                if (!Directory.Exists(reportsDir_))
                {
                    Directory.CreateDirectory(reportsDir_);

                    try
                    {
                        // The source folder is the one holding the executing assembly, taken from
                        // its CodeBase URI.
                        string dllPath = FileUtils.ExtractDirectoryPathFromFileUri(Assembly.GetExecutingAssembly().CodeBase);
                        File.Copy(dllPath + ReportingManagerClient.COLLAPSE_IMAGE, reportsDir_ + ReportingManagerClient.COLLAPSE_IMAGE, true);
                        File.Copy(dllPath + ReportingManagerClient.EXPAND_IMAGE, reportsDir_ + ReportingManagerClient.EXPAND_IMAGE, true);
                        File.Copy(dllPath + ReportingManagerClient.TRI_STATE_CHECKED, reportsDir_ + ReportingManagerClient.TRI_STATE_CHECKED, true);
                        File.Copy(dllPath + ReportingManagerClient.TRI_STATE_UNCHECKED, reportsDir_ + ReportingManagerClient.TRI_STATE_UNCHECKED, true);
                        File.Copy(dllPath + ReportingManagerClient.TRI_STATE_INTERMIDIATE, reportsDir_ + ReportingManagerClient.TRI_STATE_INTERMIDIATE, true);
                    }
                    catch (Exception e)
                    {
                        tracer_.Warning(e, "Could not copy the image files for the report side bar");
                    }
                }

                // Per-instance folder. DisposeReport and CancelReport build the same path and
                // delete it together with everything below it.
                generatedReportInstanceDir = Path.Combine(Path.GetFullPath(reportsDir_), instanceId);
                if (!Directory.Exists(generatedReportInstanceDir))
                    Directory.CreateDirectory(generatedReportInstanceDir);

                // Each call unpacks into its own GUID subfolder, so regenerating the same instance
                // never writes over an earlier result.
                generatedReportInstanceDir = Path.Combine(generatedReportInstanceDir, Guid.NewGuid().ToString());
                Directory.CreateDirectory(generatedReportInstanceDir);

                tracer_.Info("Calling GenerateReport");
                byte[] zippedReport = reportingManager_.GenerateReport(generatorId, instanceId, filter, description, reportId, out dirPath);
                tracer_.Info("GenerateReport completed");
                // With no zip there is nothing to unpack. The empty GUID folder stays until the
                // instance is disposed or cancelled.
                if(zippedReport == null)
                    return null;
                string zippedReportName = Path.Combine(generatedReportInstanceDir, zippedFile_);
                lock (lock_)
                {
                    // Checked under the lock. If CancelReport or DisposeReport removed the
                    // instance folder while the remote call was running, the GUID folder is gone
                    // and nothing is written or unpacked.
                    if (Directory.Exists(generatedReportInstanceDir))
                    {
                        dirPath = Path.Combine(generatedReportInstanceDir, REPORT_PAGE_NAME);
                        File.WriteAllBytes(zippedReportName, zippedReport);
                        // The zip file stays in the folder next to the files extracted from it.
                        CompressionUtils.ExtractZip32(zippedReportName, generatedReportInstanceDir);
                        tracer_.Info("GenerateReport file extracted and saved to path {0}", generatedReportInstanceDir);
                    }
                    else
                    {
                        tracer_.Info("GenerateReport was cancelled, can delete path {0}", generatedReportInstanceDir);
                    }
                }
                return null;
            }
            catch (SOperationAbortedException)
            {
                // An exception that already has the expected type is traced and rethrown
                // unchanged. Any other exception is traced with its details and wrapped as an
                // operation-aborted SOperationAbortedException.
                tracer_.Error("GenerateReport Failed");
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "GenerateReport Failed");
                throw SOperationAbortedException.FromException(e, Errors.EXCEPTION_OPERATION_ABORTED);
            }
        }

        public void DisposeReport(string instanceId)
        {
            // The wrapped manager is released first; if that call throws, the local folder is left
            // in place.
            reportingManager_.DisposeReport(instanceId);
            string generatedReportInstanceDir = Path.Combine(Path.GetFullPath(reportsDir_), instanceId);
            lock (lock_)
            {
                if (Directory.Exists(generatedReportInstanceDir))
                    Directory.Delete(generatedReportInstanceDir, true);
            }

        }

        public void CancelReport(string instanceId)
        {
            // Does the same local cleanup as DisposeReport. Because of the lock, a cancel that
            // arrives during an unpack waits for the unpack to finish and then deletes the result.
            reportingManager_.CancelReport(instanceId);
            string generatedReportInstanceDir = Path.Combine(Path.GetFullPath(reportsDir_), instanceId);
            lock (lock_)
            {
                if (Directory.Exists(generatedReportInstanceDir))
                    Directory.Delete(generatedReportInstanceDir, true);
            }
        }

        public ReportSchedule GetReportSchedule(object reportId)
        {
            return reportingManager_.GetReportSchedule(reportId);
        }

        /// <summary>
        /// Exports an already generated instance to the file at path; the method returns null and
        /// the result is the file itself. A GUID folder under tempDir holds the received zip and is
        /// removed in the finally block whether or not the export succeeds.
        /// </summary>
        public byte[] ExportReport(String instanceId, ReportExportFormats format, string path)
        {
            string exportDir = null;
            try
            {
                // This check sits inside the try, so a null path reaches the caller as an
                // operation-aborted SOperationAbortedException wrapping the ArgumentNullException.
                if (path == null)
                    throw new ArgumentNullException("path");

                if (!Directory.Exists(tempDir_))
                    Directory.CreateDirectory(tempDir_);

                exportDir = Path.Combine(Path.GetFullPath(tempDir_), Guid.NewGuid().ToString());
                Directory.CreateDirectory(exportDir);

                string tempDirPath = Path.GetDirectoryName(path);

                // The server names the file with the format's name as its extension. For example,
                // path C:\out\r.pdf gives C:\out\ExportedReport.PDF as the name the server is
                // asked to produce.
                string fileExt = "." + format;
                string tempFilePath = tempDirPath + @"\ExportedReport" + fileExt;

                tracer_.Info("Calling ExportReport");
                // The server is given the temporary file name. The archive it returns is unpacked
                // straight into the target's directory, and the rename then moves
                // ExportedReport.<format> onto path.
                byte[] zippedRes = reportingManager_.ExportReport(instanceId, format, tempFilePath);
                tracer_.Info("ExportReport completed");

                string zippedReportName = Path.Combine(exportDir, zippedFile_);

                File.WriteAllBytes(zippedReportName, zippedRes);
                CompressionUtils.ExtractZip32(zippedReportName, tempDirPath);
                FileUtils.RenameFile(tempFilePath, path);
                tracer_.Info("ExportReport file extracted and saved to path {0}", tempDirPath);

                return null;
            }
            catch (SOperationAbortedException)
            {
                tracer_.Error("ExportReport Failed");
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "ExportReport Failed");
                throw SOperationAbortedException.FromException(e, Errors.EXCEPTION_OPERATION_ABORTED);
            }
            finally
            {
                // exportDir is still null if the failure happened before it was built.
                // Directory.Exists returns false for null, so nothing is deleted in that case.
                if (Directory.Exists(exportDir))
                {
                    tracer_.Info("ExportReport - deleting temp dir {0}", exportDir);
                    FileUtils.DeleteDirectory(exportDir);
                    tracer_.Info("ExportReport - temp dir {0} was deleted", exportDir);
                }
            }
        }

        public ProtectorReport SaveReport(ProtectorReport report, bool forceExisting, bool forceScheduled, object context)
        {
            // The caller's context is not passed on; the wrapped manager always receives null
            // here. DeleteReport and RenameReport do the same.
            return reportingManager_.SaveReport(report, forceExisting, forceScheduled, null);
        }

        public void DeleteReport(object reportId, bool force, object context)
        {
            reportingManager_.DeleteReport(reportId, force, null);
        }

        public object LockReport(object reportId, int timeout)
        {
            throw new SOperationAbortedException(Errors.EXCEPTION_NOT_IMPLEMENTED);
        }

        public ProtectorReport GetReport(object reportId, object context)
        {
            throw new SOperationAbortedException(Errors.EXCEPTION_NOT_IMPLEMENTED);
        }

        public void PublishReport(ReportSchedule schedule)
        {
            reportingManager_.PublishReport(schedule);
        }

        public string GetReportAccessRights(string generatorId, out bool compartmentalization)
        {
            throw new SOperationAbortedException(Errors.EXCEPTION_NOT_IMPLEMENTED);
        }

        public string GetReportLicensedFeatures(string generatorId)
        {
            throw new SOperationAbortedException(Errors.EXCEPTION_NOT_IMPLEMENTED);
        }

        public void RenameReport(object reportId, string newName, bool forceOverwrite, object context)
        {
            reportingManager_.RenameReport(reportId, newName, forceOverwrite, null);
        }

        public object GetIdByName(string reportName)
        {
            throw new SOperationAbortedException(Errors.EXCEPTION_NOT_IMPLEMENTED);
        }

        public bool IsQueryAssociated(long queryId)
        {
            return reportingManager_.IsQueryAssociated(queryId);
        }

        public Dictionary<long, List<string>> GetAllQueryAssociations()
        {
            return reportingManager_.GetAllQueryAssociations();
        }

        public void Dispose()
        {
            // Only the wrapped manager is disposed; report folders already on disk are left as
            // they are.
            reportingManager_.Dispose();
        }
    }
}
