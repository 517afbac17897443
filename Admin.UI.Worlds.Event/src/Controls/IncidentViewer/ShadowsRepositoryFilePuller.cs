/*
 * Fetches an item's shadow data from a repository into a temporary directory and returns it as
 * RawBytes, caching the result by DataId so later requests for the same id skip the download.
 * GetDataByUid checks the cache under a lock, downloads outside it to a newly named file, wraps
 * the file and stores it. Failures are logged and reported as a FilePullerResults value rather
 * than thrown. CleanData empties the cache and then deletes everything in the current temporary
 * directory, so cached entries and their files are discarded together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Caltavex.Common.Events;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer
{
    public class ShadowsRepositoryFilePuller : IFilePuller
    {
        #region Constructors
        /// <summary>
        /// Falls back to a tracer for this type when none is given, and creates the temporary
        /// directory up front; CreateDirectory does nothing if the directory already exists. The
        /// raw-bytes repository stays bound to this directory for the object's lifetime.
        /// </summary>
        public ShadowsRepositoryFilePuller(string tempFilesDir, IEventReaderClient eventsReaderClient, Tracer tracer)
        {
            tracer_ = tracer ?? TracerFactory.GetTracer(typeof(ShadowsRepositoryFilePuller));
            tempFilesDir_ = tempFilesDir;
            Directory.CreateDirectory(tempFilesDir);
            eventsReaderClient_ = eventsReaderClient;
            tempFilesDir_ = tempFilesDir;
            rawBytesRepository_ = new RawBytesFSRepository(tempFilesDir);
            shadowsCache_ = new Dictionary<string, RawBytes>();
            lock_ = new object();
        }
        #endregion

        #region IFilePuller methods

        /// <summary>
        /// Returns GeneralFailure with bytes left null when DataId is null, and a cache hit returns
        /// the stored object. On a miss, two calls for the same id can both download; the later
        /// indexer assignment then replaces the first entry rather than throwing as Add would.
        /// </summary>
        public FilePullerResults GetDataByUid(Caltavex.Common.DataInspector.ItemData item, Caltavex.Common.Events.Event ev, out RawBytes bytes)
        {
            bytes = null;

            if (item.DataId == null)
            {
                return FilePullerResults.GeneralFailure;
            }

            // Only the cache accesses are locked; the download runs outside the lock.
            lock (lock_)
            {
                if (shadowsCache_.ContainsKey(item.DataId))
                {
                    bytes = shadowsCache_[item.DataId];
                    return FilePullerResults.Success;
                }
            }

            string filePath = FileUtils.CreateUniqueFileName(tempFilesDir_, string.Empty);
            var shadowedFile = new ShadowedFile(item.DataId, eventsReaderClient_);

            try
            {
                shadowedFile.Download(filePath);
            }
            catch (SOperationAbortedException x)
            {
                // Only warn if shadow was not found as this is acceptable in the case of TextOnly
                // In which case, the incident should have come all required data - the full text.
                if (x.Error == Caltavex.Utils.Exceptions.Errors.IncidentShadowsRepositoryFileNotFound)
                {
                    tracer_.Warning("Shadow repository file not found, for uid {0}. This is acceptable in case of TextOnly containers (e.g. folders/zip files).", item.DataId);
                }
                else
                {
                    tracer_.Error(x, "Failed to download shadow repository file with uid {0}", item.DataId);
                }
                // Only Incident_ShadowIsSuck maps to FilterFailure. A missing shadow and every
                // other aborted download map to GeneralFailure and differ only in the log level.
                return x.Error == Caltavex.Utils.Exceptions.Errors.Incident_ShadowIsSuck ? FilePullerResults.FilterFailure : FilePullerResults.GeneralFailure;
            }
            catch (Exception x)
            {
                tracer_.Error(x, "Failed to download file from shadow repository, for shadow of uid {0}", item.DataId);
                // Any other exception from the download is logged and reported as GeneralFailure.
                return FilePullerResults.GeneralFailure;
            }

            try
            {
                // If wrapping the file throws, bytes stays null and nothing is cached, so the next
                // request for this id downloads again.
                bytes = new RawBytes(filePath, rawBytesRepository_);
                lock (lock_)
                {
                    shadowsCache_[item.DataId] = bytes;
                }
                return FilePullerResults.Success;
            }
            catch (Exception x)
            {
                tracer_.Error(x, "Failed to create raw bytes object for shadow uid {0} in path {1}", item.DataId, filePath);
                return FilePullerResults.GeneralFailure;
            }
        }
        
        /// <summary>
        /// Clears the cache under the lock, then cleans the directory outside it, so a download
        /// finishing at the same time can still add an entry afterwards.
        /// </summary>
        public void CleanData()
        {
            lock (lock_)
            {
                shadowsCache_.Clear();
            }
            CleanTempDir_();
        }

        /// <summary>
        /// Changing the directory affects later downloads and cleaning only. The setter doesn't
        /// create the directory, and the repository keeps the directory given to the constructor.
        /// </summary>
        public string CurrentTempDir
        {
            get
            {
                return tempFilesDir_;
            }
            set
            {
                tempFilesDir_ = value;
            }
        }
        #endregion

        #region Private implemetations
        /// <summary>
        /// Deletes each entry of the temp directory, removing subdirectories recursively, logs any
        /// failure and moves on to the next entry. If the listing itself fails, nothing is deleted.
        /// </summary>
        private void CleanTempDir_()
        {
            string[] fileSysArr;

            try
            {
                fileSysArr = Directory.GetFileSystemEntries(tempFilesDir_);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to retreive file system entries from: {0}", tempFilesDir_);
                return;
            }

            foreach (string fileOrFolder in fileSysArr)
            {
                // If reading the attributes fails, attrs stays Normal and the entry is handled as
                // a file with File.Delete.
                FileAttributes attrs = FileAttributes.Normal;

                try
                {
                    attrs = File.GetAttributes(fileOrFolder);
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex, "Failed to retreive file attributes for: {0}", fileOrFolder);
                }

                if ((attrs & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    try
                    {
                        Directory.Delete(fileOrFolder, true);
                        tracer_.Info("Deleted directory: {0}", fileOrFolder);
                    }
                    catch (Exception ex)
                    {
                        tracer_.Error(ex, "Failed to clean directory {0}", fileOrFolder);
                    }
                }
                else
                {
                    try
                    {
                        File.Delete(fileOrFolder);
                        tracer_.Info("Deleted file: {0}", fileOrFolder);
                    }
                    catch (Exception ex)
                    {
                        tracer_.Error(ex, "Failed to clean directory {0}", fileOrFolder);
                    }
                }
            }
        }
        #endregion

        #region dataMembers
        private readonly IEventReaderClient eventsReaderClient_;
        private readonly Tracer tracer_;
        private string tempFilesDir_;
        private readonly IRawBytesRepository rawBytesRepository_;
        private readonly Dictionary<string, RawBytes> shadowsCache_;
        /// <summary>
        /// Guards shadowsCache_ only; downloads and directory cleaning run without it.
        /// </summary>
        private readonly object lock_;
        #endregion
    }
}
