using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Console.Events
{
    /// <summary>
    /// Proxies event submission from Frontend (Console) to EvenSink component.
    /// </summary>
    public class EventSinkProxy
    {
        /// <summary>
        /// Delegate that is called after progressing one file.
        /// </summary>
        /// <param name="totalFiles">How many files are expexted to be processed</param>
        /// <param name="currentFile">Which file (1-index based) has been process</param>
        /// <param name="currentFileName">The file name of the file that has been processed</param>
        /// <param name="skipped">If the event file was skipped</param>
        public delegate void ProgressHandler(int totalFiles, int currentFile, string currentFileName, bool skipped);

        /// <summary>
        /// Delegate that is called after a sync or async submit process is done
        /// </summary>
        /// <param name="submitResult">"true" only if sync/async process is done successfully, "false" otherwise</param>
        /// <param name="error">The error that was occured during the process. null if no error has been occured</param>
        public delegate void FinishedHandler(bool submitResult, Exception error);

        /// <summary>
        /// Folder submissions select files by this extension only; the name prefixes are checked
        /// afterwards when each file is processed.
        /// </summary>
        private const string EventFileExtension = ".slg";
        private const string EventFilesPattern = "*" + EventFileExtension;
        private const string EventSinkProxyWorkingThreadName = "EventSinkProxyWorkingThreadName";

        /// <summary>
        /// Occurs when progressing files so to inform where we are.
        /// </summary>
        public event ProgressHandler Progress;

        /// <summary>
        /// Occurs when sync/async submit process is done
        /// </summary>
        public event FinishedHandler Finished;

        /// <summary>
        /// Both patterns ignore case and anchor the whole file name. For example, "ALR_001.slg"
        /// counts as an alert and "log7.SLG" as a log, while "x_alr.slg" matches neither.
        /// </summary>
        private readonly Regex RegexAlert = new Regex("(?i)^alr.*slg$");
        private readonly Regex RegexLog = new Regex("(?i)^log.*slg$");

        /// <summary>
        /// Serializes the starting of submissions so that only one caller at a time renews and
        /// starts thread_.
        /// </summary>
        private object lock_ = new object();
        private EventSinkWebServiceClient webService_;
        private Tracer tracer_;
        private bool leaveFiles_;
        private bool ignoreFileNames_;

        /// <summary>
        /// Results are written by the worker thread and read by SubmitEventsSync_ after Join, which
        /// is why they are kept in fields rather than returned.
        /// </summary>
        private bool submitResult_;
        private Exception submitError_;
        private Thread thread_;

        /// <summary>
        /// Ctors
        /// </summary>
        /// <param name="tracer">Tracer</param>
        /// <param name="webServiceURL">EventSink webservice URL</param>
        /// <param name="leaveFiles">If files should not be removed after submitting them to EventSink</param>
        /// <param name="ignoreFileNames">If files should not be checked for name pattern</param>
        public EventSinkProxy(Tracer tracer, string webServiceURL, bool leaveFiles, bool ignoreFileNames)
        {
            if (tracer == null) { throw new ArgumentNullException("tracer"); }
            if (webServiceURL == null) { throw new ArgumentNullException("webServiceURL"); }

            webService_ = new EventSinkWebServiceClient();
            webService_.Url = webServiceURL;
            tracer_ = tracer;
            leaveFiles_ = leaveFiles;
            ignoreFileNames_ = ignoreFileNames;

            // A background thread does not keep the process alive, so an unfinished submission can
            // be cut short at shutdown.
            thread_ = new Thread(SubmitEvents_);
            thread_.IsBackground = true;
            thread_.Name = EventSinkProxyWorkingThreadName;
        }

        /// <summary>
        /// Submit a list of file paths/names to the event sink component.
        /// </summary>
        /// <param name="files">A list of file names[with paths] to submit.</param>
        /// <returns>True if submit succeeded</returns>
        public bool SubmitEvents(string[] files)
        {
            return SubmitEventsSync_(files);
        }

        /// <summary>
        /// Submit all the .slg files in the given folder to the event sink component
        /// </summary>
        /// <param name="folder">The folder to look for .slg files in.</param>
        /// <param name="recursive">If sub folders should be searched as well</param>
        /// <returns>True if submit succeeded</returns>
        public bool SubmitEvents(string folder, bool recursive)
        {
            // Directory.GetFiles throws for a missing or inaccessible folder before any thread
            // starts, so that failure is not reported through Finished.
            string[] allFiles = Directory.GetFiles(folder, EventFilesPattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            return SubmitEvents(allFiles);
        }

        /// <summary>
        /// Submit a list of file paths/names to the event sink component Asynchronously.
        /// </summary>
        /// <param name="files">A list of file names[with paths] to submit.</param>
        public void SubmitEventsAsync(string[] files)
        {
            SubmitEventsAsync_(files);
        }

        /// <summary>
        /// Submit all the .slg files in the given folder to the event sink component Asynchronously.
        /// </summary>
        /// <param name="folder">The folder to look for .slg files in.</param>
        /// <param name="recursive">If sub folders should be searched as well</param>
        public void SubmitEventsAsync(string folder, bool recursive)
        {
            string[] allFiles = Directory.GetFiles(folder, EventFilesPattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            SubmitEventsAsync(allFiles);
        }

        /// <summary>
        /// Responsible for actually calling EventSink submit webservices...
        /// This is the working thread entry point; the result is kept in shared fields.
        /// Note: Currenstly we "tolerate" bad stuff that happens in a few ways:
        /// (1) We put a try block encapsulating all the method
        /// (2) The way we call the EventSink (it locks) preventing double usage...
        /// </summary>
        /// <param name="param">The files to submit</param>
        void SubmitEvents_(object param)
        {
            try
            {
                string[] files = (string[])param;
                // Sorting the caller's array in place makes submission and Progress follow name
                // order, for example alr*.slg files before log*.slg files.
                Array.Sort(files);
                int numOfFiles = files.GetLength(0);
                WebServiceStatus status = WebServiceStatus.GeneralFailure;
                // Both results are reset so a reused proxy does not report a result left over from
                // an earlier run.
                submitResult_ = false;
                submitError_ = null;

                tracer_.Info("Processing {0} event file(s)", numOfFiles.ToString());

                for (int i = 0; i < numOfFiles; i++)
                {
                    bool skipped;
                    string fileName = Path.GetFileName(files[i]);
                    // With ignoreFileNames_ set, no file is skipped and files that match neither
                    // pattern are sent as logs.
                    if (!RegexAlert.IsMatch(fileName) && !RegexLog.IsMatch(fileName) && !ignoreFileNames_)
                    {
                        skipped = true;
                        tracer_.Info("Skipping file {0}", files[i]);
                    }
                    else
                    {
                        skipped = false;
                        byte[] submitEventFileContent = File.ReadAllBytes(files[i]);
                        // A name that matches both patterns is sent as an alert, because the alert
                        // pattern is tested first.
                        if (RegexAlert.IsMatch(fileName))
                        {
                            tracer_.Info("Submitting alert(s) {0}", files[i]);
                            status = (WebServiceStatus)webService_.SubmitAlerts(EventUtils.ConsoleClientId, submitEventFileContent);
                        }
                        else if (RegexLog.IsMatch(fileName))
                        {
                            tracer_.Info("Submitting log(s) {0}", files[i]);
                            status = (WebServiceStatus)webService_.SubmitLogs(EventUtils.ConsoleClientId, submitEventFileContent);
                        }
                        else if (ignoreFileNames_)
                        {
                            // If file might be renamed... we assume these are events in an unknown format but still process it...
                            tracer_.Info("Submitting event(s) {0}", files[i]);
                            status = (WebServiceStatus)webService_.SubmitLogs(EventUtils.ConsoleClientId, submitEventFileContent);
                        }

                        tracer_.Info("Submit result: {0}", status.ToString());

                        // A file is deleted only after the service reports Succeed, so a rejected
                        // file stays on disk and can be submitted again.
                        if (status == WebServiceStatus.Succeed)
                        {
                            if (!leaveFiles_)
                            {
                                try
                                {
                                    // if we got to this place the file is send fine and can be deleted.
                                    File.Delete(files[i]);
                                }
                                catch (Exception ex)
                                {
                                    // A failed delete is only traced as a warning; the file has
                                    // already been accepted, so the run continues.
                                    tracer_.Warning(ex, "Failed deleting event file {0}", files[i]);
                                }
                            }
                        }
                        else
                        {
                            // The first rejected file stops the whole run with a false result and
                            // no error, and later files are neither sent nor reported through
                            // Progress.
                            submitResult_ = false;
                            return;
                        }
                    }

                    if (Progress != null)
                    {
                        // currentFile is 1-based. For example, the third of five files gives
                        // Progress(5, 3, path, skipped).
                        Progress(numOfFiles, i + 1, files[i], skipped);
                    }
                }

                submitResult_ = true;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed submitting events");
                // submitResult_ stays false here, so a thrown failure reaches Finished as (false,
                // ex) and is rethrown to a synchronous caller.
                submitError_ = ex;

            }
            finally
            {
                // Fire the Finished event no matter what... (even if thread was aborted)
                if (Finished != null)
                {
                    // Handlers run on the worker thread, not on the thread that called
                    // SubmitEvents.
                    Finished(submitResult_, submitError_);
                }
            }
        }

        /// <summary>
        /// Replaces the working thread with a fresh one once it has been started.
        /// </summary>
        private void RenewThread_()
        {
            // A Thread cannot be started twice, so a new one is created once the previous thread
            // has been started, after waiting for it to finish if it is still running.
            if (thread_.ThreadState != ThreadState.Unstarted)
            {
                if (thread_.IsAlive && thread_ != Thread.CurrentThread)
                {
                    thread_.Join();
                }
                thread_ = new Thread(SubmitEvents_);
                thread_.IsBackground = true;
                thread_.Name = EventSinkProxyWorkingThreadName;
            }
        }

        /// <summary>
        /// SubmitEvents helper to call EventSink synchronously. Lockable: Won't allow co-related calls.
        /// </summary>
        /// <param name="files">The files to submit</param>
        /// <returns>True if submit succeeded</returns>
        private bool SubmitEventsSync_(string[] files)
        {
            lock (lock_)
            {
                // The goal of locking here is to make the SubmitEvents_ reentrant... But to be 100%
                // sure we use the lock (explicit object) in this method bracket...
                RenewThread_();
                // Start and Join happen while the lock is held, so a second synchronous or
                // asynchronous call waits until this run has finished completely.
                thread_.Start(files);

                thread_.Join();

                // Throw or return success status
                if (submitError_ != null)
                {
                    // Rethrowing from this thread resets the exception's stack trace; the worker
                    // trace logged by SubmitEvents_ keeps the original location.
                    throw submitError_;
                }
                else
                {
                    return submitResult_;
                }
            }

        }

        /// <summary>
        /// SubmitEvents helper to call EventSink Asynchronously - Submits this task to the
        /// pending \ working thread queue. Lockable. We allow co-related calls to make this method
        /// Asynchronously because this method might be called by a non UI thread\s (think
        /// scheduler).
        /// </summary>
        /// <param name="files">The files to submit</param>
        private void SubmitEventsAsync_(string[] files)
        {
            lock (lock_)
            {
                // Only the start is locked. If a previous asynchronous run is still working, this
                // call waits for it to finish before its thread is replaced, so runs do not share
                // submitResult_ and submitError_ at the same time.
                RenewThread_();
                thread_.Start(files);
            }
        }
    }
}
