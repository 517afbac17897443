/*
 * Runs one directory synchronization pass. A directory provider is opened, and its containers,
 * groups, computers and users are each streamed to a binary file in the temp directory. Each file
 * is then read back and pushed to the data source, containers first, because the later updates
 * take the container table read right after. Init must run before Execute or ExecuteIncremental,
 * since every pass reads and writes the config element it sets. That element carries state between
 * passes: the provider type name, the last clean full-pass time and the count of failed
 * incremental attempts.
 */
using System;
using System.Data;
using System.Xml;
using Caltavex.Backend.Server;
using System.Security.Principal;
using Caltavex.Common.Domain;
using System.Collections;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.DB;
using System.Globalization;
using Caltavex.Utils.Xml;
using Caltavex.Common;
using System.Collections.Generic;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.IO;

namespace Caltavex.Backend.Server.Domain
{
    public class DomainSynchronizerLogic
    {
        #region members
        /// <summary>
        /// Each pass writes one file per object kind at these paths and deletes all four in its
        /// finally block; the paths depend only on the process temp directory.
        /// </summary>
        private readonly string UsersDomainObjectsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "users.domain");
        private readonly string ComputersDomainObjectsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "computers.domain");
        private readonly string ContainersDomainObjectsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "containers.domain");
        private readonly string GroupsDomainObjectsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "groups.domain");

        /// <summary>
        /// Count of cookie-expired failures, kept in config, at which the pass stops sleeping and
        /// retrying and reruns with a non-incremental request instead.
        /// </summary>
        private const int INCREMENTAL_RETRY_ATTEMPTS = 3;
        private const int MILLISECONDS_IN_SECONDS = 1000;
        private const int SECONDS_IN_MINUTE = 60;
        /// <summary>
        /// 1000 * 60 = 60000, multiplied by timeBetweenRetriesInMinutes_ to get the Thread.Sleep
        /// argument.
        /// </summary>
        private const int MILLISECONDS_IN_MINUTE = MILLISECONDS_IN_SECONDS * SECONDS_IN_MINUTE;

        private Tracer tracer_;
        private XmlElement config_;
        private int adPageSize_;
        private int timeBetweenRetriesInMinutes_;
        private int daysBetweenFullSync_;
        /// <summary>
        /// Passed only to CleanDeadObjects, which runs only after a clean, non-incremental pass
        /// that detected changes.
        /// </summary>
        private DirectoryObject.ObjectType keepDeadObjectsTypes_;
        private bool doNotArchiveDeleted_;

        private IDomainManagerDataSource dataSource_;
        #endregion members
        #region Events
        /// <summary>
        /// Raised from the finally block of a pass, and only when BeginSynchronization returned, so
        /// a pass that fails before that point raises nothing.
        /// </summary>
        public event DomainSynchronizerDoneHandler SynchronizationDone;
        #endregion Events

        #region public methods
        /// <summary>
        /// The scheduled flag is the value handed to BeginSynchronization unless the provider type
        /// changed or the full-sync interval elapsed, which force it to false.
        /// </summary>
        public void Execute(bool scheduled)
        {
            ExecuteSync_(scheduled, false);
        }

        /// <summary>
        /// Passes true to BeginSynchronization whatever the provider type or the days since the
        /// last full pass.
        /// </summary>
        public void ExecuteIncremental()
        {
            ExecuteSync_(false, true);
        }

        /// <summary>
        /// Must be called before any pass, because tracer_, dataSource_ and config_ are first set
        /// here. Each call adds syncDone again, so calling Init twice with the same handler raises
        /// it twice per pass.
        /// </summary>
        public void Init(IDomainManagerDataSource dataSource, int adPageSize, DomainSynchronizerDoneHandler syncDone, XmlElement config,
                            int timeBetweenRetriesInMinutes, int daysBetweenFullSync, DirectoryObject.ObjectType keepDeadObjectsTypes, bool doNotArchiveDeleted)
        {
            tracer_ = TracerFactory.GetTracer(typeof(DomainSynchronizerLogic));

            dataSource_ = dataSource;
            config_ = config;
            adPageSize_ = adPageSize;
            timeBetweenRetriesInMinutes_ = timeBetweenRetriesInMinutes;
            daysBetweenFullSync_ = daysBetweenFullSync;
            keepDeadObjectsTypes_ = keepDeadObjectsTypes;
            doNotArchiveDeleted_ = doNotArchiveDeleted;

            if (syncDone != null)
            {
                this.SynchronizationDone += syncDone;
            }
        }
        #endregion public methods

        #region private methods

        /// <summary>
        /// Disposes the held lock and nulls the caller's variable through ref before rerunning, so
        /// the nested pass can take SynchronizationLock itself. When it returns, the caller's
        /// finally sees a null lock and a false directoryProviderSyncStarted, so it only deletes
        /// the temp files.
        /// </summary>
        private void RecursiveExecuteSync_(bool scheduled, bool incrementalSyncRequest, ref ILock syncLock)
        {
            if (syncLock != null)
            {
                syncLock.Dispose();
                syncLock = null;
            }

            ExecuteSync_(scheduled, incrementalSyncRequest);
        }

        private void ExecuteSync_(bool scheduled, bool incrementalSyncRequest)
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                tracer_.Info("Synchronizing domain info using '{0}' credentials", identity.Name);
            }


            // Local time, used only for the elapsed-time trace at the end.
            DateTime dtNow = DateTime.Now;

            IDirectoryProvider directoryProvider = DirectoryProviderFactory.Provider;
            bool changesDetected = false;
            bool directoryProviderSyncStarted = false;
            bool syncPassCompleted = false;

            ILock syncLock = null;
            SyncDetails syncDetails = new SyncDetails();
            Exception hadExceptions = null;

            try
            {
                // Every data source call in this pass gets this lock; it is disposed in the
                // finally block or earlier before a retry.
                syncLock = dataSource_.SynchronizationLock;
                bool startFullSync = scheduled;

                directoryProvider.PageSize = adPageSize_;

                // These three attributes are written back by earlier passes; the time is written
                // with the invariant culture at the end of a clean full pass, matching the parse
                // here.
                string prevDirectoryProviderType = XmlUtils.GetAttributeValue(config_, ConfigurationKeys.DIRECTORY_PROVIDER_TYPE, false);
                DateTime prevSyncTimeUtc = Convert.ToDateTime(XmlUtils.GetAttributeValue(config_, ConfigurationKeys.LAST_SYNCHRONIZATION_UTC, false),
                                                                CultureInfo.InvariantCulture);
                int failedIncrementalAttempts = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigurationKeys.FAILED_INCREMENTAL_ATTEMPTS, false),
                                                                CultureInfo.InvariantCulture);

                if (prevDirectoryProviderType != directoryProvider.GetType().Name)
                {
                    startFullSync = false;
                }
                // Example: daysBetweenFullSync_ 7 and a last clean full pass 8 days ago make
                // prevSyncTimeUtc + 7 days earlier than now, so false is passed.
                if (prevSyncTimeUtc.AddDays(daysBetweenFullSync_) < DateTime.UtcNow)
                {
                    startFullSync = false;
                    tracer_.Info("After " + daysBetweenFullSync_ + " days a full sync is done");
                }

                bool incrementalSync;
                try
                {
                    string dcName;
                    // An incremental request overrides both checks above. The returned bool, not
                    // the argument, decides whether the rest of the pass is treated as
                    // incremental.
                    incrementalSync = directoryProvider.BeginSynchronization((incrementalSyncRequest ? true : startFullSync), config_, out dcName);
                    syncDetails.DCName = dcName;
                }
                catch (SOperationAbortedException ex)
                {
                    //We need to retry the incremental sync
                    if (ex.Error != Errors.ADM_AD_DirectoryCookieExpired)
                    {
                        // Any other error goes to the outer catch with
                        // directoryProviderSyncStarted still false, so EndSynchronization is not
                        // called and no event fires.
                        throw;
                    }

                    // Trace from a stored count of 0: the first failure stores 1, sleeps and
                    // reruns; the second stores 2 and does the same; the third reaches 3 and
                    // reruns once with (false, false) without sleeping.
                    failedIncrementalAttempts++;
                    if (failedIncrementalAttempts == INCREMENTAL_RETRY_ATTEMPTS)
                    {
                        tracer_.Info("Calls a full sync after failing " + INCREMENTAL_RETRY_ATTEMPTS + " times");
                        RecursiveExecuteSync_(false, false, ref syncLock);
                        return;
                    }

                    //This part will sleep a moment before retrying
                    XmlUtils.SetAttributeValue(config_, ConfigurationKeys.FAILED_INCREMENTAL_ATTEMPTS, failedIncrementalAttempts.ToString(), false);
                    tracer_.Info("Sleeping " + timeBetweenRetriesInMinutes_ + " minutes before retrying incremental synchronization. Retry #" + failedIncrementalAttempts);
                    // Blocks the calling thread for the whole delay. The lock is released before
                    // sleeping, so other lock users are not blocked during the delay.
                    if (syncLock != null)
                    {
                        syncLock.Dispose();
                        syncLock = null;
                    }
                    System.Threading.Thread.Sleep(timeBetweenRetriesInMinutes_ * MILLISECONDS_IN_MINUTE);

                    RecursiveExecuteSync_(scheduled, incrementalSyncRequest, ref syncLock);
                    return;
                }

                //setting directoryProviderStarted only if BeginSynchronization had really began!
                directoryProviderSyncStarted = true;
                // The reset is persisted below, so the next cookie failure starts counting from
                // zero again.
                failedIncrementalAttempts = 0;

                tracer_.Info("Incremental sycnhronization: {0}", incrementalSync);
                
                syncDetails.IsIncrementalSync = incrementalSync;

                // A non-incremental pass clears the translation cache and always counts as having
                // changes.
                if (!incrementalSync)
                {
                    dataSource_.ClearTranslationCache(syncLock);
                    changesDetected = true;
                }

                XmlUtils.SetAttributeValue(config_, ConfigurationKeys.FAILED_INCREMENTAL_ATTEMPTS, failedIncrementalAttempts.ToString(CultureInfo.InvariantCulture), false);
                // Each kind is exported in its own try, so one failing kind does not stop the
                // others. Only the last exception is kept in hadExceptions. File.Create runs
                // before enumeration, so a partial export leaves a file whose objects written so
                // far are still applied below.
                try
                {
                    ExportDomainObjects(ContainersDomainObjectsPath, () => directoryProvider.GetAllDomainsAndOUs());
                }
                catch (Exception e)
                {
                    hadExceptions = e;
                    tracer_.Error(e, "Failed retrieving containers");
                }
                try
                {
                    ExportDomainObjects(GroupsDomainObjectsPath, () => directoryProvider.GetAllGroups());
                }
                catch (Exception e)
                {
                    hadExceptions = e;
                    tracer_.Error(e, "Failed retrieving groups");
                }
                try
                {
                    ExportDomainObjects(ComputersDomainObjectsPath, () => directoryProvider.GetAllComputers());
                }
                catch (Exception e)
                {
                    hadExceptions = e;
                    tracer_.Error(e, "Failed retrieving computers");
                }
                try
                {
                    ExportDomainObjects(UsersDomainObjectsPath, () => directoryProvider.GetAllUsers());
                }
                catch (Exception e)
                {
                    hadExceptions = e;
                    tracer_.Error(e, "Failed retrieving users");
                }
                //set containers
                using (DirectoryObjectList containers = new DirectoryObjectList(ContainersDomainObjectsPath))
                {
                    // Containers are loaded fully into memory because sorting needs the whole
                    // list; the other kinds are streamed from their files.
                    List<DirectoryObject> sortedContainers = new List<DirectoryObject>(containers);
                    if (sortedContainers.Count > 0)
                    {
                        changesDetected = true;
                        // Sorting by DN length puts a parent before its children, since a child DN
                        // ends with its parent's DN. Example: "OU=A,DC=x" (9 chars) sorts before
                        // "OU=B,OU=A,DC=x" (14).
                        SortContainers_(sortedContainers);

                        try
                        {
                            dataSource_.UpdateContainers(sortedContainers, syncLock, !incrementalSync, incrementalSync);
                        }
                        catch (Exception e)
                        {
                            hadExceptions = e;
                            tracer_.Error(e, "Failed updating containers");
                        }
                    }
                }//using containers

                // Read after the container update, so the group, computer and user updates get a
                // table that includes this pass's containers.
                DataTable containersData = dataSource_.GetAllContainers(syncLock);

                //set groups
                using (DirectoryObjectList groups = new DirectoryObjectList(GroupsDomainObjectsPath))
                {
                    try
                    {
                        // |= keeps an earlier true; a failing update leaves changesDetected as it
                        // was.
                        changesDetected |= dataSource_.UpdateGroups(groups, containersData, syncLock, !incrementalSync);
                    }
                    catch (Exception e)
                    {
                        hadExceptions = e;
                        tracer_.Error(e, "Failed updating groups");
                    }
                }


                //set computers
                using (DirectoryObjectList computers = new DirectoryObjectList(ComputersDomainObjectsPath))
                {
                    // Stays 0 in SyncDetails if UpdateComputers throws before setting it.
                    int totalComputers = 0;
                    try
                    {
                        changesDetected |= dataSource_.UpdateComputers(computers, containersData, syncLock, !incrementalSync, out totalComputers);
                    }
                    catch (Exception e)
                    {
                        hadExceptions = e;
                        tracer_.Error(e, "Failed updating computers");
                    }
                    syncDetails.TotalComputers = totalComputers;
                }

                //set users
                using (DirectoryObjectList users = new DirectoryObjectList(UsersDomainObjectsPath))
                {
                    int totalUsers = 0;
                    try
                    {
                        changesDetected |= dataSource_.UpdateUsers(users, containersData, syncLock, !incrementalSync, out totalUsers);
                    }
                    catch (Exception e)
                    {
                        hadExceptions = e;
                        tracer_.Error(e, "Failed updating users");
                    }
                    syncDetails.TotalUsers = totalUsers;
                }

                if (hadExceptions != null)
                {
                    tracer_.Error(hadExceptions, "Synchronization completed with error");
                }
                else
                {
                    tracer_.Info("Synchronization successfull");
                }

                // The provider type is stored even after errors. The last-sync time moves only
                // after a clean non-incremental pass, so a failed full pass leaves the day check
                // above still forcing a full request.
                XmlUtils.SetAttributeValue(config_, ConfigurationKeys.DIRECTORY_PROVIDER_TYPE, directoryProvider.GetType().Name, false);
                if (!incrementalSync && hadExceptions == null)
                {
                    XmlUtils.SetAttributeValue(config_, ConfigurationKeys.LAST_SYNCHRONIZATION_UTC, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture), false);
                }

                // A nonzero count from this call also marks the pass as having changes.
                if (dataSource_.UpdateNotInDomainNames(syncLock) != 0)
                {
                    changesDetected = true;
                }

                tracer_.Info("Invalidating the groups membership cache");
                dataSource_.InvalidateGroupCache(syncLock);

                // Dead objects are cleaned only when the pass was not incremental, had no recorded
                // error and detected changes.
                if (changesDetected && !incrementalSync && hadExceptions == null)
                {
                    dataSource_.CleanDeadObjects(syncLock, keepDeadObjectsTypes_, doNotArchiveDeleted_);
                }
                // Reached only if no exception escaped the steps above; EndSynchronization gets
                // config_ only when this is true and no error was recorded.
                syncPassCompleted = true;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Could not synchronize with directory tree");
                throw;
            }
            finally
            {
                // Disposal happens here for the normal path; the retry paths have already nulled
                // syncLock, so it is not disposed twice.
                if (syncLock != null) syncLock.Dispose();

                System.GC.Collect();

                FileUtils.Delete(ContainersDomainObjectsPath);
                FileUtils.Delete(GroupsDomainObjectsPath);
                FileUtils.Delete(ComputersDomainObjectsPath);
                FileUtils.Delete(UsersDomainObjectsPath);

                // EndSynchronization and the done event run only when BeginSynchronization
                // returned. EndSynchronization is given config_ only for a clean completed pass,
                // and null otherwise.
                if (directoryProviderSyncStarted)
                {
                    directoryProvider.EndSynchronization(hadExceptions == null && syncPassCompleted ? config_ : null);
                    tracer_.Info("Synchronization complete after {0}, Changes Detected: {1}", (DateTime.Now - dtNow).ToString(), changesDetected.ToString());
                    FireSynchronizationDone_(changesDetected, syncDetails);
                }
                if (hadExceptions != null)
                {
                    // The recorded error is rethrown after cleanup and after the event, so callers
                    // see only the last export or update failure.
                    throw hadExceptions;
                }
            }
        }

        static private void SortContainers_(List<DirectoryObject> objs)
        {
            // List.Sort is not stable, so containers whose DNs have equal length keep no fixed
            // order among themselves.
            objs.Sort(new ContainerComparer());
        }

        private class ContainerComparer : IComparer<DirectoryObject> 
        {
            public int Compare(DirectoryObject x, DirectoryObject y)
            {
                // Returns the length difference: negative when x has the shorter DN, 0 for equal
                // lengths.
                return (x.DistinguishedName.Length - y.DistinguishedName.Length);
            }
        }

        /// <summary>
        /// Lazily yields objects that ExportDomainObjects wrote back to back into one file. Dispose
        /// closes the stream of an enumeration that stopped early.
        /// </summary>
        private class DirectoryObjectList : IEnumerable<DirectoryObject>, IDisposable 
        {
            System.IO.Stream stream_;
            string fileName_;

            public DirectoryObjectList(string fileName) 
            {
                if (!System.IO.File.Exists(fileName))
                {
                    throw new ArgumentException(string.Format("File doesn't exist: {0}", fileName));
                }
                fileName_ = fileName;
            }

            #region IEnumerable<DirectoryObject> Members

            /// <summary>
            /// As an iterator, nothing below runs until the first MoveNext. Each enumeration then
            /// closes any stream still open and reads the file from the start.
            /// </summary>
            public IEnumerator<DirectoryObject> GetEnumerator()
            {
                BinaryFormatter serializer = new BinaryFormatter();
                
                if (this.stream_ != null)
                {
                    this.stream_.Close();
                    this.stream_ = null;
                }

                if (!System.IO.File.Exists(this.fileName_)) 
                {
                    throw new ArgumentException(string.Format("File doesn't exist: {0}", this.fileName_));
                }

                // FileShare.None keeps other opens of the file out while it is read; the loop ends
                // when the stream position reaches the file length.
                this.stream_ = System.IO.File.Open(this.fileName_, FileMode.Open, FileAccess.Read, FileShare.None);
                try
                {
                    while (this.stream_.Position < this.stream_.Length)
                    {
                        // The as cast yields null for a deserialized object that is not a
                        // DirectoryObject, and that null is passed on to the caller.
                        DirectoryObject obj = serializer.Deserialize(this.stream_) as DirectoryObject;
                        yield return obj;
                    }
                }
                finally
                {
                    this.stream_.Close();
                    this.stream_ = null;
                }
            }

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            #endregion

            #region IDisposable Members

            void IDisposable.Dispose()
            {
                if (this.stream_ != null)
                {
                    this.stream_.Close();
                    this.stream_ = null;
                }
            }
            #endregion
        }

        private void FireSynchronizationDone_(bool changesDetected, SyncDetails details)
        {
            if (SynchronizationDone != null)
            {
                SynchronizationDone(changesDetected, details);
            }
        }

        private delegate IEnumerable<DirectoryObject> GetDomainObjectsFunc();
        /// <summary>
        /// File.Create truncates any earlier file. Objects are serialized one after another with no
        /// count or header, which is the layout DirectoryObjectList reads until end of stream.
        /// </summary>
        private void ExportDomainObjects(string path, GetDomainObjectsFunc getObjects)
        {
            using (Stream stream = System.IO.File.Create(path))
            {
                BinaryFormatter serializer = new BinaryFormatter();

                foreach (DirectoryObject obj in getObjects())
                {
                    serializer.Serialize(stream, obj);
                }

                stream.Close();

            }
        }
        #endregion

        /// <summary>
        /// Attribute names on config_ under which state is carried from one pass to the next.
        /// </summary>
        private static class ConfigurationKeys
        {
            public const string DIRECTORY_PROVIDER_TYPE = "directoryProviderType";
            public const string LAST_SYNCHRONIZATION_UTC = "lastSynchronization";
            public const string FAILED_INCREMENTAL_ATTEMPTS = "failedIncremental";
        }
    }
}
