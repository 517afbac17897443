/*
 * Walks drives depth-first in sorted path order and raises FileHandlerEvent for each regular file
 * whose matching category is not DontInspect. On Windows only fixed drives are walked; on other
 * systems every drive is. After each handled file it saves the path through AgentUtils, so a later
 * Start can resume by skipping everything AlreadyScanned_ says sorts at or before that marker.
 * Start marks the discoverer active for the run and clears the flag in finally, even if scanning
 * throws. The configuration comes from the "fileDiscoveryConfiguration" entry, with a built-in
 * default when that entry is absent. Category rules are first-match-wins, and the crawler sleeps
 * after each handled file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Threading;
using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Utils;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.Connector.Discoverer
{
    public class FileDiscoveryCrawler : ICrawler
    {
        private Tracer tracer_;
        private FileDiscoveryConfiguration config_;
        /// <summary>
        /// Resume marker read at Start. It is cleared after the first file handled in this run,
        /// which turns AlreadyScanned_ off for the rest of the walk.
        /// </summary>
        private string fileLastScanned_;

        #region File System Objects

        private class FileSystemObject_ : IComparer<FileSystemObject_>
        {
            public string Path;
            public bool IsFolder;

            public FileSystemObject_()
            {
            }

            public FileSystemObject_(string path, bool isFolder)
            {
                Path = path;
                IsFolder = isFolder;
            }

            /// <summary>
            /// string.CompareTo is culture-sensitive, the same comparison AlreadyScanned_ uses, so
            /// the walk order and the skip test agree.
            /// </summary>
            public int Compare(FileSystemObject_ x, FileSystemObject_ y)
            {
                return x.Path.CompareTo(y.Path);
            }
        }
        #endregion

        /// <summary>
        /// Handlers run synchronously on the scanning thread before the marker is saved. If a
        /// handler throws, the exception leaves Start and that file is not recorded.
        /// </summary>
        public event FileHandlerDelegate FileHandlerEvent;

        public FileDiscoveryCrawler(DiscoveryConfiguration config, Tracer tracer)
        {
            tracer_ = tracer;
            LoadDiscoveryConfig_(config);
        }

        public void Start()
        {
            try
            {
                AgentUtils.SetDiscovererActive(true);
                // A failed read is logged and gives an empty marker, so the scan starts over from
                // the beginning.
                fileLastScanned_ = GetLastFileScanned_();
                ScanDrives_();
            }
            finally
            {
                AgentUtils.SetDiscovererActive(false);
            }
        }


        private string GetLastFileScanned_()
        {
            string lastFileScanned = string.Empty;
            try
            {
                lastFileScanned = AgentUtils.GetCurrentDiscoveryFileScanned();
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Get last file scanned failed, starting over.");
            }

            return lastFileScanned;
        }

        private void ScanDrives_()
        {
            if (!String.IsNullOrEmpty(fileLastScanned_))
            {
                tracer_.Debug("Continuing scan at " + fileLastScanned_);
            }
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                bool goodDrive = true;
                // goodDrive is always true at this point, so the test reduces to keeping only
                // Fixed drives on Windows.
                if (goodDrive && EnvironmentUtils.IsWindows())
                    goodDrive = (drive.DriveType == DriveType.Fixed);
                
                if (goodDrive) 
                {
                    string dirPath = drive.RootDirectory.FullName;
                    // A drive root that sorts before the marker's drive is skipped. The drive
                    // holding the marker is entered, because its root is an ancestor of the
                    // marker.
                    if (!AlreadyScanned_(dirPath))
                    {
                        tracer_.Info("Starting to scan drive " + dirPath);
                        ScanFolder_(dirPath);
                    }
                }
                else
                    tracer_.Info("Skipping drive " + drive.Name);
            }
        }

        private void ScanFolder_(string dirPath)
        {
            try
            {
                // Rechecked here so that the recursive calls from the loop below also skip folders
                // that lie wholly before the marker.
                if (AlreadyScanned_(dirPath) || !FileUtils.IsRegularDirectory(dirPath))
                    return;
            }
            catch (PathTooLongException)
            {
                tracer_.Warning("Path is too long and will not be scanned: {0}", dirPath);
                return;
            }

            List<FileSystemObject_> pathList = new List<FileSystemObject_>();

            try
            {
                string[] fileList = Directory.GetFiles(dirPath);

                foreach (string fullFileName in fileList)
                {
                    pathList.Add(new FileSystemObject_(fullFileName, false));
                }

                // Without RecursiveScan, only the files directly in each drive's root folder are
                // handled.
                if (config_.RecursiveScan)
                {
                    string[] folders = Directory.GetDirectories(dirPath);

                    foreach (string folder in folders)
                    {
                        pathList.Add(new FileSystemObject_(folder, true));
                    }
                }

            }
            catch (UnauthorizedAccessException)
            {
                // Seemingly, some directories in Vista are not real, and are
                // simply pointers to another directory.  Since this
                // directory is not real, we should just skip it.
                return;
            }
            catch (Exception ex)
            {
                tracer_.Warning(ex, "Failed to list files for <{0}>.", dirPath);
                return;
            }

            // Sort by path    
            pathList.Sort(new FileSystemObject_());

            foreach (FileSystemObject_ fso in pathList)
            {
                if (fso.IsFolder)
                {
                    ScanFolder_(fso.Path);
                }
                else
                {
                    ScanFile_(fso.Path);
                }
            }
        }

        private void ScanFile_(string fileName)
        {
            // The cheap marker and file-type checks run before the category rules, and skipped
            // files cause no sleep.
            if (AlreadyScanned_(fileName) || !FileUtils.IsRegularFile(fileName) || MatchCategories_(fileName) == CrawlerAction.DontInspect)
                return;

            if (FileHandlerEvent != null)
                FileHandlerEvent(this, fileName);

            //when restarting the crawler, we will continue just after this file
            fileLastScanned_ = String.Empty;
            try
            {
                // A failed save is only logged, so the next Start resumes from an older marker and
                // handles some files again.
                AgentUtils.SetCurrentDiscoveryFileScanned(fileName);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Could not set last file scanned {0}", fileName);
            }

            Thread.Sleep(config_.SleepBetweenIncidents);
        }

        #region Load Discovery Configuration
        /// <summary>
        /// A path counts as done if, at the first path component where it differs from the resume
        /// marker, it sorts before the marker, or if it equals the marker. A folder that contains
        /// the marker is therefore still entered.
        /// For example, with marker "C:\a\b.txt", "C:\a" is entered, while "C:\0.txt" and the
        /// marker itself are skipped.
        /// </summary>
        private bool AlreadyScanned_(string path)
        {
            if (String.IsNullOrEmpty(fileLastScanned_))
                return false;

            char sep = Path.DirectorySeparatorChar;
            // Trailing separators are trimmed, so a root such as "C:\" splits to ["C:"] and lines
            // up with the marker's first component.
            string[] marker = fileLastScanned_.TrimEnd(sep).Split(sep);
            string[] parts = path.TrimEnd(sep).Split(sep);
            int common = Math.Min(marker.Length, parts.Length);
            for (int i = 0; i < common; i++)
            {
                if (marker[i] != parts[i])
                    return String.Join(sep.ToString(), marker, 0, i + 1).CompareTo(String.Join(sep.ToString(), parts, 0, i + 1)) > 0;
            }
            // Equal length here means the path is the marker itself. A shorter path is an ancestor
            // of the marker and is entered.
            return marker.Length == parts.Length;
        }

        private void LoadDiscoveryConfig_(DiscoveryConfiguration config)
        {
            config_ = config.Configurations["fileDiscoveryConfiguration"] as FileDiscoveryConfiguration;
            if (config_ == null)
            {
                tracer_.Error("got null FileDiscoveryConfiguration - defaulting to empty configuration with action=Inspect, recursive=true");
                config_ = new FileDiscoveryConfiguration(CrawlerAction.Inspect, true, 1000);
                return;
            }

            tracer_.Debug("got FileDiscoveryConfiguration:");
            foreach (CrawlerInspectionCategory cat in config_.Categories)
            {
                tracer_.Debug("Action={0} on the following matches: ", cat.Action);
                foreach (MatchRule rule in cat.Rules)
                {
                    tracer_.Debug(" - ({0}) {1}", rule.Type, rule.Value);
                }
            }
        }

        private CrawlerAction MatchCategories_(string fileName)
        {
            CrawlerAction result = config_.DefaultAction;
            bool matched = false;
            // Lowercasing lets prefix and extension rules compare without regard to case; regex
            // rules also pass IgnoreCase.
            fileName = fileName.ToLower();
            EnvironmentUtils.EnvVariableAdjuster escapeForRegex = null;

            foreach (CrawlerInspectionCategory category in config_.Categories)
            {
                foreach (MatchRule rule in category.Rules)
                {
                    switch (rule.Type)
                    {
                        case MatchType.PathExpandEnvVars:
                            // The expansion is cached on the rule object, so environment variables
                            // changed after the first use are not seen by that rule.
                            if (rule.CachedValue == null)
                            {
                                rule.CachedValue = Environment.ExpandEnvironmentVariables(rule.Value).ToLower();
                                tracer_.Debug("Caching rule value '{0}' as '{1}'", rule.Value, rule.CachedValue);
                            }
                            // An empty expansion is skipped because every name starts with the
                            // empty string and would match.
                            if (rule.CachedValue != string.Empty && fileName.StartsWith(rule.CachedValue))
                                matched = true;
                            break;

                        case MatchType.PathRegexExpandEnvVars:
                            try
                            {
                                if (rule.CachedValue == null)
                                {
                                    escapeForRegex = new EnvironmentUtils.EnvVariableAdjuster(Regex.Escape);
                                    // Expanded variable values are regex-escaped, so characters
                                    // such as "." and "\" in a path stay literal inside the
                                    // pattern.
                                    rule.CachedValue = EnvironmentUtils.ExpandEnvironmentStrings(rule.Value, escapeForRegex);
                                    tracer_.Debug("Caching regex rule value '{0}' as '{1}'", rule.Value, rule.CachedValue);
                                }

                                if (Regex.IsMatch(fileName, rule.CachedValue, RegexOptions.IgnoreCase))
                                    matched = true;
                            }
                            catch (Exception e)
                            {
                                // The cached pattern is kept even when it is invalid, so such a
                                // rule never matches and logs this error for every file checked.
                                tracer_.Error(e, "illegal regex: " + rule.Value);
                            }
                            break;

                        case MatchType.Extension:
                            // Path.GetExtension includes the leading dot and the rule value does
                            // not, so a rule value of "PDF" matches "report.pdf".
                            if (Path.GetExtension(fileName) == "." + rule.Value.ToLower())
                                matched = true;
                            break;
                    }

                    // Both breaks are needed to stop at the first matching rule of the first
                    // matching category; if nothing matches, DefaultAction is returned.
                    if (matched)
                    {
                        result = category.Action;
                        break;
                    }
                }

                if (matched)
                    break;
            }

            return result;
        }
        #endregion

    }
}
