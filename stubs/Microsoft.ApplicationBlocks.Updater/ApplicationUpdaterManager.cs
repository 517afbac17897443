// Stand-in for the Updater Application Block (Microsoft.ApplicationBlocks.Updater): the updater of
// one application. Manifests come over HTTP; files are downloaded to a temporary folder and
// activated by copying them (zip archives extracted) into the application's location.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;

namespace Microsoft.ApplicationBlocks.Updater
{
    /// <summary>Checks for, downloads and activates the updates of one application.</summary>
    public class ApplicationUpdaterManager
    {
        private static readonly Dictionary<string, ApplicationUpdaterManager> updaters_ = new Dictionary<string, ApplicationUpdaterManager>();
        private readonly string applicationId_;

        private ApplicationUpdaterManager(string applicationId)
        {
            applicationId_ = applicationId;
        }

        /// <summary>Raised when downloading a manifest fails.</summary>
        public event DownloadErrorEventHandler DownloadError;

        /// <summary>Raised when every file of a manifest is downloaded.</summary>
        public event DownloadCompletedEventHandler DownloadCompleted;

        /// <summary>Raised after each downloaded file.</summary>
        public event DownloadProgressEventHandler DownloadProgress;

        /// <summary>Raised when activating a manifest fails.</summary>
        public event ActivationErrorEventHandler ActivationError;

        /// <summary>The updater of the given application (one per id).</summary>
        public static ApplicationUpdaterManager GetUpdater(string applicationId)
        {
            lock (updaters_)
            {
                ApplicationUpdaterManager updater;
                if (!updaters_.TryGetValue(applicationId, out updater))
                {
                    updater = updaters_[applicationId] = new ApplicationUpdaterManager(applicationId);
                }
                return updater;
            }
        }

        /// <summary>
        /// Reads the manifest document at the URI and returns the manifests of this application
        /// not yet activated. Network failures throw WebException.
        /// </summary>
        public Manifest[] CheckForUpdates(Uri manifestUri)
        {
            XmlDocument document = new XmlDocument();
            using (WebClient client = new WebClient { UseDefaultCredentials = true })
            {
                document.LoadXml(client.DownloadString(manifestUri));
            }
            List<Manifest> manifests = new List<Manifest>();
            foreach (XmlElement element in document.SelectNodes("descendant-or-self::*[local-name()='manifest']"))
            {
                Manifest manifest = new Manifest { ManifestId = element.GetAttribute("manifestId") };
                XmlElement files = (XmlElement)element.SelectSingleNode("*[local-name()='files']");
                if (files != null)
                {
                    manifest.FilesBase = files.GetAttribute("base");
                    foreach (XmlElement file in files.SelectNodes("*[local-name()='file']"))
                    {
                        manifest.Files.Add(file.GetAttribute("source"));
                    }
                }
                XmlElement application = (XmlElement)element.SelectSingleNode("*[local-name()='application']");
                if (application != null)
                {
                    manifest.Application.ApplicationId = application.GetAttribute("applicationId");
                    XmlNode location = application.SelectSingleNode("*[local-name()='location']");
                    manifest.Application.Location = location != null ? location.InnerText : null;
                }
                bool forThisApplication = string.IsNullOrEmpty(manifest.Application.ApplicationId) || manifest.Application.ApplicationId == applicationId_;
                if (forThisApplication && !File.Exists(Path.Combine(AppliedFolder_, manifest.ManifestId)))
                {
                    manifests.Add(manifest);
                }
            }
            return manifests.ToArray();
        }

        /// <summary>
        /// Downloads the files of the manifests to apply on a background thread, raising
        /// DownloadProgress, then DownloadCompleted or DownloadError for each.
        /// </summary>
        public void BeginDownload(Manifest[] manifests)
        {
            Thread thread = new Thread(() =>
            {
                foreach (Manifest manifest in manifests.Where(m => m.Apply))
                {
                    try
                    {
                        Download_(manifest);
                        DownloadCompleted?.Invoke(this, new ManifestEventArgs(manifest));
                    }
                    catch (Exception e)
                    {
                        DownloadError?.Invoke(this, new ManifestErrorEventArgs(manifest, e));
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Copies the downloaded files of the manifests to apply into their application's location
        /// (zip archives are extracted there) and records them as applied. A failure raises
        /// ActivationError, or throws when nobody handles it.
        /// </summary>
        public void Activate(Manifest[] manifests)
        {
            foreach (Manifest manifest in manifests.Where(m => m.Apply))
            {
                try
                {
                    string location = manifest.Application.Location;
                    Directory.CreateDirectory(location);
                    foreach (string source in manifest.Files)
                    {
                        string downloaded = Path.Combine(DownloadFolder_(manifest), source);
                        if (string.Equals(Path.GetExtension(source), ".zip", StringComparison.OrdinalIgnoreCase))
                        {
                            Extract_(downloaded, location);
                        }
                        else
                        {
                            string target = Path.Combine(location, source);
                            Directory.CreateDirectory(Path.GetDirectoryName(target));
                            File.Copy(downloaded, target + ".new", true);
                            Replace_(target + ".new", target);
                        }
                    }
                    Directory.CreateDirectory(AppliedFolder_);
                    File.WriteAllText(Path.Combine(AppliedFolder_, manifest.ManifestId), string.Empty);
                }
                catch (Exception e)
                {
                    if (ActivationError == null)
                    {
                        throw;
                    }
                    ActivationError(this, new ManifestErrorEventArgs(manifest, e));
                }
            }
        }

        /// <summary>
        /// The folder holding a file named after each manifest activated for this application,
        /// UAB/applications/{application id} in the updater's folder, where the console's update check
        /// (Runner) looks for it from the console's folder beneath.
        /// </summary>
        private string AppliedFolder_
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UAB", "applications", applicationId_); }
        }

        private string DownloadFolder_(Manifest manifest)
        {
            return Path.Combine(Path.GetTempPath(), "updater", applicationId_, manifest.ManifestId);
        }

        private void Download_(Manifest manifest)
        {
            using (WebClient client = new WebClient { UseDefaultCredentials = true })
            {
                for (int i = 0; i < manifest.Files.Count; i++)
                {
                    string target = Path.Combine(DownloadFolder_(manifest), manifest.Files[i]);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    client.DownloadFile(new Uri(manifest.FilesBase.TrimEnd('/') + "/" + manifest.Files[i].Replace('\\', '/')), target);
                    DownloadProgress?.Invoke(this, new DownloadProgressEventArgs(manifest, manifest.Files.Count, i + 1));
                }
            }
        }

        private static void Extract_(string archive, string folder)
        {
            using (ZipArchive zip = ZipFile.OpenRead(archive))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string target = Path.Combine(folder, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (entry.Name.Length > 0)
                    {
                        entry.ExtractToFile(target + ".new", true);
                        Replace_(target + ".new", target);
                    }
                }
            }
        }

        /// <summary>
        /// Puts the new file in the target's place as another file rather than rewriting the target:
        /// a running program that has the old file loaded (the updater shares the console's
        /// assemblies) keeps its copy.
        /// </summary>
        private static void Replace_(string newFile, string target)
        {
            if (File.Exists(target))
            {
                File.Delete(target);
            }
            File.Move(newFile, target);
        }
    }
}
