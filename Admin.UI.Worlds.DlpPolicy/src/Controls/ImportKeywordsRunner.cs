using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Caltavex.Utils.Trace;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
    /// <summary>
    /// Reads keywords from a CSV file ("keyword" or "keyword,weight" per line, weight 1 when
    /// omitted) on a worker thread. Each new keyword is reported through OnImportProgress; words
    /// already known are rejected and lines that can't be read are counted as bad. The events
    /// come from the worker thread, with the owner as sender.
    /// </summary>
    public class ImportKeywordsRunner
    {
        /// <summary>A keyword was read.</summary>
        public delegate void ImportProgressHandler(object sender, string newWordText, int newWordWeight);

        /// <summary>The file was read to its end (or could not be read further).</summary>
        public delegate void ImportFinishedHandler(object sender, int newWordsCount, int rejectedWordsCount, int badLinesCount);

        /// <summary>Raised for each new keyword.</summary>
        public event ImportProgressHandler OnImportProgress;

        /// <summary>Raised once at the end.</summary>
        public event ImportFinishedHandler OnImportFinished;

        private readonly Control owner_;
        private readonly Dictionary<string, bool> existingWords_;
        private readonly string path_;
        private readonly Tracer tracer_;

        /// <summary>Creates the runner; the words given count as already present.</summary>
        public ImportKeywordsRunner(Control owner, Dictionary<string, bool> existingWords, string path, Tracer tracer)
        {
            owner_ = owner;
            existingWords_ = existingWords;
            path_ = path;
            tracer_ = tracer;
        }

        /// <summary>Starts reading on a background thread.</summary>
        public void RunJob()
        {
            Thread thread = new Thread(Run_);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Run_()
        {
            int newWords = 0, rejected = 0, badLines = 0;
            try
            {
                foreach (string line in File.ReadAllLines(path_))
                {
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    string[] fields = line.Split(',');
                    string word = fields[0].Trim();
                    int weight = 1;
                    if (word.Length == 0 || fields.Length > 2 || (fields.Length == 2 && (!int.TryParse(fields[1].Trim(), out weight) || weight < 1)))
                    {
                        badLines++;
                    }
                    else if (existingWords_.ContainsKey(word))
                    {
                        rejected++;
                    }
                    else
                    {
                        existingWords_[word] = true;
                        newWords++;
                        ImportProgressHandler progress = OnImportProgress;
                        if (progress != null) progress(owner_, word, weight);
                    }
                }
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Reading keywords from {0} failed", path_);
            }
            ImportFinishedHandler finished = OnImportFinished;
            if (finished != null) finished(owner_, newWords, rejected, badLines);
        }
    }
}
