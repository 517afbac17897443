using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Caltavex.Utils;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// Takes the fingerprints of the documents under a folder: each file's text (read with the
    /// encoding its byte-order mark gives, UTF-8 otherwise) goes through a
    /// <see cref="FingerPrinter"/>, and the result maps each fingerprint (hex) to the files it
    /// was found in.
    /// </summary>
    public class FingerPrintCrawler
    {
        /// <summary>Reports a file that could not be read, and how many failed so far.</summary>
        public delegate void ErrorHandler(Exception ex, uint failedNum);

        /// <summary>Reports how many files were scanned of how many.</summary>
        public delegate void ProgressHandler(uint completed, uint total);

        private readonly FingerPrintsConfig config_;
        private readonly List<string> failedFiles_ = new List<string>();
        private volatile bool abort_;

        /// <summary>Creates a crawler with the fingerprint settings.</summary>
        public FingerPrintCrawler(FingerPrintsConfig config)
        {
            ArgumentGuard.NotNull(config, "config");
            config_ = config;
        }

        /// <summary>Raised when a file cannot be read.</summary>
        public event ErrorHandler OnError;

        /// <summary>Raised after each file.</summary>
        public event ProgressHandler OnProgress;

        /// <summary>The files the last scan could not read.</summary>
        public IList<string> FailedFilesList
        {
            get { return failedFiles_; }
        }

        /// <summary>Stops a running scan after the current file.</summary>
        public void AbortScan()
        {
            abort_ = true;
        }

        /// <summary>
        /// Scans the files under the folder (or the file) at the path; returns the fingerprints
        /// found with the files holding each.
        /// </summary>
        public IDictionary<string, IList<string>> Scan(string path)
        {
            abort_ = false;
            failedFiles_.Clear();
            Dictionary<string, IList<string>> signatures = new Dictionary<string, IList<string>>();
            string[] files = Directory.Exists(path) ? Directory.GetFiles(path, "*", SearchOption.AllDirectories) : new[] { path };
            uint completed = 0;
            foreach (string file in files)
            {
                if (abort_)
                {
                    break;
                }
                try
                {
                    FingerPrinter printer = new FingerPrinter(config_);
                    printer.NewFingerprint += (sender, bytes) => AddSignature_(signatures, ToHex_(bytes), file);
                    using (StreamReader reader = new StreamReader(file, Encoding.UTF8, true))
                    {
                        printer.InspectText(reader.ReadToEnd());
                    }
                    completed++;
                }
                catch (Exception e)
                {
                    failedFiles_.Add(file);
                    if (OnError != null)
                    {
                        OnError(e, (uint)failedFiles_.Count);
                    }
                }
                if (OnProgress != null)
                {
                    OnProgress(completed, (uint)files.Length);
                }
            }
            return signatures;
        }

        private static void AddSignature_(Dictionary<string, IList<string>> signatures, string signature, string file)
        {
            IList<string> files;
            if (!signatures.TryGetValue(signature, out files))
            {
                files = new List<string>();
                signatures.Add(signature, files);
            }
            if (!files.Contains(file))
            {
                files.Add(file);
            }
        }

        private static string ToHex_(byte[] bytes)
        {
            StringBuilder hex = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                hex.Append(b.ToString("X2"));
            }
            return hex.ToString();
        }
    }
}
