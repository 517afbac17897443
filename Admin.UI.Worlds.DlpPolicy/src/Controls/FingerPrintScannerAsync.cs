using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Async;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
	public class FingerPrintScannerAsync : IDisposable
	{
		private int maxThreads_;
		private int numRunning_;
		private int nextRunnerIndex_;
		private List<PathScannerAsync> runners_;
		private object lock_;
		private bool aborted_;
		private List<string> errorFiles_;
		private System.Windows.Forms.Control uiControl_;

		public FingerPrintScannerAsync(System.Windows.Forms.Control uiControl)
		{
			lock_ = new object();
			uiControl_ = uiControl;
			runners_ = new List<PathScannerAsync>();
		}

		/// <summary>
		/// Scan the given paths for fingerprints
		/// </summary>
		/// <param name="pathsByIds">Paths to scan, keyed by their ids</param>
		/// <param name="maxThreads">Number of paths to scan concurrently</param>
		/// <param name="config">Fingerprints configuration</param>
		public void StartScan(IDictionary<string, string> pathsByIds, int maxThreads, FingerPrintsConfig config)
		{
			// The state is reset on each call, so a scanner can be started again with a new set of
			// paths.
			aborted_ = false;
			errorFiles_ = new List<string>();
			maxThreads_ = maxThreads;
			numRunning_ = 0;
			runners_ = new List<PathScannerAsync>(pathsByIds.Count);
			foreach (KeyValuePair<string, string> pair in pathsByIds)
			{
				// A runner is created for every path up front, but it only scans once BeginScan is
				// called.
				PathScannerAsync scanner = new PathScannerAsync(pair.Value, pair.Key, config, uiControl_);

				scanner.OnCompletion += ScannerOnCompletion_;
				scanner.OnFileScanned += ScannerOnFileScanned_;
				scanner.OnStart += ScannerOnStart_;

				runners_.Add(scanner);
			}

			// Start the first maxThreads_ drives
			AsyncWorker worker = new AsyncWorker(uiControl_);
			worker.DoWork += RunScanners_;
			worker.RunWorkerAsync();
		}

		public IDictionary<string, IList<string>> GetScanResults(out IList<string> failedPaths)
		{
			IDictionary<string, IList<string>> results = new Dictionary<string, IList<string>>();
			IDictionary<string, IList<string>> runnerResults;
			IList<string> files;

			foreach (PathScannerAsync runner in runners_)
			{
				// Add the faild ones
				errorFiles_.AddRange(runner.FailedFilesList);

				// Add the results
				runnerResults = runner.GetScanResults();
				foreach (string id in runnerResults.Keys)
				{
					if (results.ContainsKey(id))
					{
						files = results[id];
						foreach (string file in runnerResults[id])
						{
							files.Add(file);
						}
					}
					else
					{
						// The first runner's list is stored as is, so files from later runners
						// with the same id are appended into that runner's own list.
						results[id] = runnerResults[id];
					}
				}
			}
			//we don't want to send the server all the files without signature the user just wanted to see that we scan the files
			//we will send up to 5 files for debug purposes
			foreach (string key in results.Keys)
			{
				IList<string> relevantFiles=results[key];
				// The files are copied out before the list is cleared and refilled in place. The
				// dictionary keys are not changed, so enumerating Keys stays valid.
				string[] allSignatures = new string[relevantFiles.Count];
				relevantFiles.CopyTo(allSignatures, 0);
				relevantFiles.Clear();
				int i = 0;
				for (; i < 5 && i < allSignatures.Length; i++)
				{
					relevantFiles.Add(allSignatures[i]);
				}
				// i reaches 5 only when there were at least 5 files. For example, 8 files become 5
				// names plus " ... " (6 entries), while 3 files stay as 3 entries.
				if (i == 5)
				{
					relevantFiles.Add(" ... ");
				}
			}

			// This is the same list that accumulated every runner's failed files in the loop
			// above.
			failedPaths = errorFiles_;
			return results;
		}

		/// <summary>
		/// Abort scanning drives that have not been scanned yet
		/// </summary>
		public void AbortScan()
		{
			lock (lock_)
			{
				aborted_ = true;
                // Setting the running count above maxThreads_ and the next index to the end makes
                // the check in ScannerOnCompletion_ fail, so no further scanner can be started
                // after an abort.
                numRunning_ = maxThreads_ + 1;
				// Marks every runner as already handed out, so runners that have not begun stay
				// unstarted.
				nextRunnerIndex_ = runners_.Count;
				
                foreach (PathScannerAsync scanner in runners_)
				{
					scanner.AbortScan();
				}
			}
		}

		public void Dispose()
		{
			AbortScan();
			lock (lock_)
			{
				foreach (PathScannerAsync scanner in runners_)
				{
					scanner.Dispose();
				}
			}
		}

		#region Async worker stuff
		/// <summary>
		/// The main scan operation. Start scanning
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RunScanners_(object sender, DoWorkEventArgs e)
		{
			lock (lock_)
			{
				// Starts at most maxThreads_ runners. The loop leaves nextRunnerIndex_ at the
				// first unstarted runner, which ScannerOnCompletion_ picks up from. For example, 5
				// paths and 2 threads start runners 0 and 1 and leave the index at 2.
				for (nextRunnerIndex_ = 0; nextRunnerIndex_ < runners_.Count && numRunning_ < maxThreads_; nextRunnerIndex_++)
				{
					numRunning_++;
					runners_[nextRunnerIndex_].BeginScan();
				}
			}
		}

		/// <summary>
		/// Called by a scanner when a file is scanned. Just pass it on
		/// </summary>
		private void ScannerOnFileScanned_(string rootPath, string rootPathId, uint fileNumber, uint totalFiles)
		{
			if (!aborted_)
			{
				FireOnFileScanned_(rootPath, rootPathId, fileNumber, totalFiles);
			}
		}

		/// <summary>
		/// Called by a scanner when scanning starts
		/// </summary>
		private void ScannerOnStart_(string rootPath, string rootPathId, uint successes, uint totalFiles)
		{
			if (!aborted_)
			{
				FireOnPathStarted_(rootPath, rootPathId, successes, totalFiles);
			}
		}

		/// <summary>
		/// Called by a scanner when done. 
		/// Check if we want to start another
		/// </summary>
		private void ScannerOnCompletion_(string rootPath, string rootPathId, uint successes, uint totalFiles)
		{
			// After an abort, completions are not counted, so the overall OnCompletion is never
			// raised.
			if (!aborted_)
			{
				FireOnPathScanned_(rootPath, rootPathId, successes, totalFiles);

                // Each finished runner frees one slot and starts the next runner. OnCompletion
                // fires only when nothing is left to start and the running count reaches zero.
                lock (lock_)
                {
                    numRunning_--;
                    if (nextRunnerIndex_ < runners_.Count && numRunning_ < maxThreads_)
                    {
                        numRunning_++;
                        runners_[nextRunnerIndex_++].BeginScan();
                    }
                    else if (numRunning_ == 0)
                    {
                        FireOnCompletion_();
                    }
                }
			}
        }
        #endregion

        #region Fire events
        private void FireOnPathStarted_(string rootPath, string rootPathId, uint successes, uint totalFiles)
		{
			if (OnPathStarted != null)
			{
				OnPathStarted(rootPath, rootPathId, successes, totalFiles);
			}
		}

		private void FireOnFileScanned_(string rootPath, string rootPathId, uint fileNumber, uint totalFiles)
		{
			if (OnFileScanned != null)
			{
				OnFileScanned(rootPath, rootPathId, fileNumber, totalFiles);
			}
		}

		private void FireOnCompletion_()
		{
			if (OnCompletion != null)
			{
				// The flag is true when any runner holds at least one failed file.
				bool hasErrors = false;
				foreach (PathScannerAsync runner in runners_)
				{
					if (runner.FailedFilesList.Count > 0)
					{
						hasErrors = true;
					}
				}
				OnCompletion(hasErrors);
			}
		}

		private void FireOnPathScanned_(string rootPath, string rootPathId, uint successes, uint totalFiles)
		{
			if (OnPathScanned != null)
			{
				OnPathScanned(rootPath, rootPathId, successes, totalFiles);
			}
		}
		#endregion

		public event FileScannedHandler OnFileScanned;
		public event PathScannedHandler OnPathScanned;
		public event PathScannedHandler OnPathStarted;
		public event CompletedAllScansHandler OnCompletion;


		/// <summary>
		/// Scans a given path for fingerprints using a FingerPrintCrawler
		/// </summary>
		private class PathScannerAsync : IDisposable
		{
			public event FileScannedHandler OnFileScanned;
			public event PathScannedHandler OnCompletion;
			public event PathScannedHandler OnStart;

			public PathScannerAsync(string rootPath, string rootPathId, FingerPrintsConfig config, System.Windows.Forms.Control uiControl)
			{
				path_ = rootPath;
                pathId_ = rootPathId;
				uiControl_ = uiControl;
				errorFiles_ = new List<string>();
				crawler_ = new FingerPrintCrawler(config);
				crawler_.OnError += CrawlerOnError_;
				crawler_.OnProgress += CrawlerOnProgress_;
			}

			/// <summary>
			/// Start scanning
			/// </summary>
			public void BeginScan()
			{
				worker_ = new AsyncWorker(uiControl_);
				worker_.DoWork += RunScanner_;
				worker_.RunWorkerCompleted += RunWorkerCompleted_;
				worker_.RunWorkerAsync();
			}

			/// <summary>
			/// Get the failed files list
			/// </summary>
			public List<string> FailedFilesList
			{
				get
				{
					return errorFiles_;
				}
			}

			public IDictionary<string, IList<string>> GetScanResults()
			{
				return signatures_;
			}

			public void AbortScan()
			{
				abort_ = true;
			}

			public void Dispose()
			{
				AbortScan();
				// BeginScan was never called, so there is no worker to wait for or dispose.
				if (worker_ == null)
				{
					return;
				}
				// Wait for scan to finish and abort worker thread to release resources
				int count = 0;
				// Waits at most about 5 x 50 ms = 250 ms for the worker to report completion
				// before asking it to cancel.
				while (!scanCompleted_ && count++ < 5)
				{
					Thread.Sleep(50);
				}
				if (!scanCompleted_)
				{
					worker_.CancelAsync();
				}
				worker_.Dispose();
			}

			#region Async worker
			private void RunScanner_(object sender, DoWorkEventArgs e)
			{
				FireOnStart_();
				// The call blocks until the crawl ends. Abort takes effect through the crawler
				// callbacks below.
				signatures_ = crawler_.Scan(path_);
				// An aborted scan reports no completion and adds no failed files.
				if (!abort_)
				{
					errorFiles_.AddRange(crawler_.FailedFilesList);
					FireOnCompletion_();
				}
			}

			private void RunWorkerCompleted_(object sender, RunWorkerCompletedEventArgs e)
			{
				// Dispose polls this flag to see whether the worker has finished.
				scanCompleted_ = true;
			}
			#endregion

			/// <summary>
			/// Called upon progress. Just relay
			/// </summary>
			/// <param name="completed"></param>
			/// <param name="total"></param>
			private void CrawlerOnProgress_(uint completed, uint total)
			{
				// The abort flag is checked on every progress and error callback, so the crawler
				// is told to stop at its next report.
				if (abort_)
				{
					crawler_.AbortScan();
				}
				else
				{
					// These values are kept so that the start and completion events can report the
					// latest counts.
					successes_ = completed;
					total_ = total;

					FireOnFileScanned_(completed, total);
				}
			}

			/// <summary>
			/// Error occured during crawling, stop the crawler if aborted
			/// </summary>
			/// <param name="ex"></param>
			/// <param name="failedNum"></param>
			private void CrawlerOnError_(Exception ex, uint failedNum)
			{
				if (abort_)
				{
					crawler_.AbortScan();
				}
			}

			#region Fire events
			private void FireOnCompletion_()
			{
				if (OnCompletion != null)
				{
					OnCompletion(path_, pathId_, successes_, total_);
				}
			}

			private void FireOnStart_()
			{
				if (OnStart != null)
				{
					OnStart(path_, pathId_, successes_, total_);
				}
			}

			private void FireOnFileScanned_(uint completed, uint total)
			{
				if (OnFileScanned != null)
				{
					// Passes the stored fields, which equal completed and total because they were
					// set just before this call.
					OnFileScanned(path_, pathId_, successes_, total_);
				}
			}
			#endregion

			private string path_;
			private string pathId_;
			private List<string> errorFiles_;
			private System.Windows.Forms.Control uiControl_;
			private FingerPrintCrawler crawler_;
			private uint successes_;
			private uint total_;
			private IDictionary<string, IList<string>> signatures_;

			private AsyncWorker worker_;
			private bool abort_;
			private bool scanCompleted_;
		}
	}
}
