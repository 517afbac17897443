using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Caltavex.Common.Events;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Events
{
	/// <summary>
	/// Manages file shadowing repositories
	/// </summary>
	public class FileShadowingRepositoryManager : IDisposable
	{
        /// <summary>
        /// Serializes the full-repository path so only one thread at a time checks fullness, takes
        /// the database lock and purges.
        /// </summary>
        private readonly object writeDbManagerLock_ = new object();

		#region Members

		// The repositories
		private Dictionary<Guid, IFileShadowingRepository> repositories_;

		// Repositories lock
		private readonly object repositoriesLock_ = new object();

		// Trace stuff
		private readonly Tracer tracer_;

		private Thread statusUpdaterThread_;
		private const int STATUS_UPDATER_SLEEP = 5000;
		private bool statusUpdaterTerminate_ = false;
		private string defaultUsername_;
		private string defaultPassword_;
		private readonly int lowFreeSpaceUnitRemovalCount_;
		private const string REPOSITORY_WRITE_LOCK_NAME = "RepositoryWriteLock";

		// Repository Depth
		private int repositoryDepth_;
		private readonly TimeUnits depthResolution_;

		// Caching the repository parameters
		private readonly Hashtable additionalConfig_;
		private IFileShadowingRepositoryChooser distributionMethod_;

		private readonly IDBManagerFactory dbManagerFactory_;

		#endregion

		#region Methods
		// --------------------------------------------------------------------------------------------------

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="tracer"></param>
		/// <param name="globalProcessId">The process ID of the server</param>
		/// <param name="depthResolution"></param>
		/// <param name="lowFreeSpaceUnitRemovalCount"></param>
		/// <param name="maxPathLength"></param>
		/// <param name="maxChunkSize"></param>
		/// <param name="dbManagerFactory"></param>
		public FileShadowingRepositoryManager(Tracer tracer, IDBManagerFactory dbManagerFactory, string globalProcessId, TimeUnits depthResolution, int lowFreeSpaceUnitRemovalCount, int maxPathLength, int maxChunkSize)
		{
			if (null == tracer)
			{
				throw new ArgumentNullException("tracer");
			}

			if (null == globalProcessId)
			{
				throw new ArgumentNullException("globalProcessId");
			}

			if (null == dbManagerFactory)
			{
				throw new ArgumentNullException("dbManagerFactory");
			}

			tracer_ = tracer;
			dbManagerFactory_ = dbManagerFactory;
			lowFreeSpaceUnitRemovalCount_ = lowFreeSpaceUnitRemovalCount;
			depthResolution_ = depthResolution;

			// Synchronized because repositories created in Init keep and read this table.
			additionalConfig_ = Hashtable.Synchronized(new Hashtable());
			additionalConfig_[FileShadowingConfigItems.Tracer] = tracer_;
			additionalConfig_[FileShadowingConfigItems.GlobalProcessIdString] = globalProcessId;
			// The border-time truncation in ManageRepositoriesDepth uses the same resolution, so
			// both must agree.
			additionalConfig_[FileShadowingConfigItems.DepthResolutionTimeUnits] = depthResolution;
			additionalConfig_[FileShadowingConfigItems.MaxPathLengthInt32] = maxPathLength;
			additionalConfig_[FileShadowingConfigItems.MaxReadBufferInBytesInt32] = maxChunkSize;
		}

		/// <summary>
		/// Stops the status updater thread
		/// </summary>
		public void Dispose()
		{
			TerminateStatusUpdater_();
		}

		/// <summary>
		/// Initializes the object according to configuration
		/// </summary>
		/// <param name="configuration"></param>
		/// <param name="defaultUsername"></param>
		/// <param name="defaultPassword"></param>
		public void Init(FileShadowingConfiguration configuration, string defaultUsername, string defaultPassword)
		{
			if (null == configuration)
			{
				throw new ArgumentNullException("configuration");
			}
			if (null == defaultUsername)
			{
				throw new ArgumentNullException("defaultUsername");
			}
			if (null == defaultPassword)
			{
				throw new ArgumentNullException("defaultPassword");
			}

			defaultUsername_ = defaultUsername;
			defaultPassword_ = defaultPassword;

			// Eliminate previous thread if any
			TerminateStatusUpdater_();

			// Save items
			repositoryDepth_ = configuration.Depth;

			// Instantiate distribution method object
			try
			{
				distributionMethod_ = configuration.GetDistributionMethod();
			}
			catch (Exception exc)
			{
				tracer_.Error(exc, "Failed instantiating distribution method");
				throw;
			}

			// Instantiate repositories
			Dictionary<Guid, IFileShadowingRepository> repositories = new Dictionary<Guid, IFileShadowingRepository>();
			List<IFileShadowingRepository> writableRepository = new List<IFileShadowingRepository>();
			IFileShadowingRepository repository;
			foreach (FileShadowingRepositoryConfiguration repositoryConfiguration in configuration)
			{
				// Repositories without their own credentials get the defaults; the password is
				// replaced along with the username.
				if (String.IsNullOrEmpty(repositoryConfiguration.Username))
				{
					repositoryConfiguration.Username = defaultUsername_;
					repositoryConfiguration.Password = defaultPassword_;
				}
				try
				{
					repository = repositoryConfiguration.GetRepository(additionalConfig_);
					repository.Active = true;
					repository.Full = false;
					repositories[repository.Id] = repository;
					if (repository.Writable)
					{
						writableRepository.Add(repository);
					}
				}
				catch (Exception exc)
				{
					// A repository that fails to build is skipped, so Init succeeds with whatever
					// subset could be created.
					tracer_.Error(exc, "Failed instantiating repository");
				}
			}

			if (repositories.Count == 0)
			{
				tracer_.Warning("No repositories were defined");
			}
			else
			{
				// Initialize repository distribution method
				distributionMethod_.Init(writableRepository);
			}

			// Assigned after the loop so readers never see a half-filled set; a non-null value
			// also marks the object as initialized.
			repositories_ = repositories;

			// Launch the status updater thread
			statusUpdaterThread_ = new Thread(StatusUpdater_);
			// Background so a thread that was never disposed does not keep the process alive.
			statusUpdaterThread_.IsBackground = true;
			statusUpdaterThread_.Start();
		}

		/// <summary>
		/// Writes the file to the repository
		/// </summary>
		/// <param name="fileName">The file name</param>
		/// <param name="creationTime">Creation time</param>
		/// <param name="array">The array</param>
		/// <param name="encryptionData">encryption and storing information</param>
		/// <param name="purged">Was there a purge of repositories to fit in shadowing files</param>
		/// <returns>file shadow information</returns>
		public FileShadowInfo Write(string fileName, DateTime creationTime, byte[] array, ref Common.InspectorEntities.EncryptionData encryptionData, out bool purged)
		{
			CheckIfInitialized_();
			purged = false;

			lock (repositoriesLock_)
			{
				if (repositories_.Count == 0)
				{
					return null;
				}
			}

			// In a loop, write to the repositories drive according to repository-assignment algorithm
			// Since this action can change the distribution method repositories collection (e.g. adding a new repository)
			// we might get to a situation where there are no repositories to write
			// If this is the case, the common repositories were shadowing before this operation were all full and need removal as described.
			while (true)
			{
				try
				{
					return Write_(fileName, creationTime, array, ref encryptionData, true);
				}
				catch (Exception exc)
				{
					SOperationAbortedException opAbortedExc = exc as SOperationAbortedException;
					// A duplicate file means the file is already stored, so it is passed to the
					// caller rather than retried.
					if ((opAbortedExc != null) && (opAbortedExc.Error == Errors.ShadowingFileAlreadyExists)) // shadow file exist
					{
						// exists in all repositories, so lets continue processing
						throw;
                    }

                    if (exc is PathTooLongException)
                    {
                        throw;
                    }

                    FileShadowInfo fileShadowInfo;
                    // False means some writable repository is still active and not full, so the
                    // normal write is attempted again.
                    if (!WriteWithLock_(fileName, creationTime, array, ref encryptionData, out fileShadowInfo, out purged))
                    {
                        // This loop can spin while repositories keep failing but are not all full
                        // or inactive.
                        continue;
                    }
				    return fileShadowInfo;
				}
			}
		}

		/// <summary>
		/// Read repository of given path
		/// </summary>
		/// <param name="repositoryId"></param>
		/// <param name="path">Repository-relative path (in format x:\xxx)</param>
		/// <param name="chunkNumber">Chunk number to read</param>
		/// <param name="totalBytes">How many chunk bytes were read</param>
		/// <param name="isEof"></param>
		/// <returns>read chunk</returns>
		public byte[] Read(Guid repositoryId, string path, int chunkNumber, out int totalBytes, out bool isEof)
		{
			CheckIfInitialized_();
			isEof = false;
			totalBytes = 0;

			IFileShadowingRepository repository;
			string error;
			lock (repositoriesLock_)
			{
				if (repositories_.Count == 0)
				{
					return null;
				}

				if (! repositories_.TryGetValue(repositoryId, out repository))
				{
					error = String.Format("Specified repository '{0}' doesn't exist", repositoryId.ToString());
					tracer_.Warning(error);
					throw new SOperationAbortedException(Errors.RepositoryNotExist, repositoryId);
				}

				// else: continue with reading
			}

			// Read runs outside the lock so slow I/O does not block writers; the reference was
			// captured under the lock.
			return repository.Read(path, chunkNumber, out totalBytes, out isEof);
		}

		/// <summary>
		/// Updates repository information
		/// </summary>
		/// <param name="info"></param>
		public void UpdateRepositoryInfo(RepositoryInfo info)
		{
			CheckIfInitialized_();
			if (null == info)
			{
				throw new ArgumentNullException("info");
			}

			IFileShadowingRepository repository;

			lock (repositoriesLock_)
			{
				if (!repositories_.TryGetValue(info.RepositoryId, out repository))
				{
					throw new ArgumentException("info");
				}
			}

			try
			{
				// Since the repository's operative mode can change during operation, we should test it at GUI request time
				// and update the active status accordingly
				repository.Test();
				info.Size = repository.GetSize();
				info.Depth = repository.GetDepth();
				// Reached only if Test, GetSize and GetDepth all succeed; any exception reports
				// the repository as unreachable without changing Active.
				info.IsReachable = true;
			}
			catch
			{
				info.IsReachable = false;
			}
		}

		/// <summary>
		/// Gets all repositories
		/// </summary>
		/// <returns></returns>
		public ICollection<IFileShadowingRepository> GetRepositories()
		{
			CheckIfInitialized_();
			
			return GetSafeRepositoryList_();
		}

		/// <summary>
		/// Removes old files from repository
		/// </summary>
		/// <returns>Whether or not one or more of the repositories handled by the object had been made 
		/// full during the operation.</returns>
		public bool ManageRepositoriesDepth()
		{
			CheckIfInitialized_();
			lock (repositoriesLock_)
			{
				if (repositories_.Count == 0)
				{
					return false;
				}
			}

			bool erase = false;
			// Old files are deleted from every repository the chooser offers for deletion, not
			// only the writable ones.
			foreach (IFileShadowingRepository repository in distributionMethod_.GetRepositoriesForDelete())
			{
				if (repository.Active)
				{
					try
					{
						// Calculate border time
						DateTime borderTime = DateTime.Now.ToUniversalTime().AddMinutes(-repositoryDepth_);

						// Truncate to depth resolution
						switch (depthResolution_)
						{
							case TimeUnits.Minutes:
								// Rounding down keeps files a little longer than depth, never
								// shorter; the Days case turns yesterday 10:37 into yesterday
								// 00:00.
								borderTime = new DateTime(borderTime.Year, borderTime.Month, borderTime.Day, borderTime.Hour, borderTime.Minute, 0);
							break;
							case TimeUnits.Hours:
								borderTime = new DateTime(borderTime.Year, borderTime.Month, borderTime.Day, borderTime.Hour, 0, 0);
							break;
							case TimeUnits.Days:
								borderTime = new DateTime(borderTime.Year, borderTime.Month, borderTime.Day);
							break;
							case TimeUnits.Months:
								borderTime = new DateTime(borderTime.Year, borderTime.Month, 1);
							break;
							case TimeUnits.Years:
								borderTime = new DateTime(borderTime.Year, 1, 1);
							break;
						}

						erase |= repository.Delete(borderTime);
					}
					catch (Exception exc)
					{
						tracer_.Warning(exc, "Couldn't manage repository depth for repository {0}", repository.Id);
						// A failed delete deactivates the repository until the status thread sees
						// it pass Test again.
						repository.Active = false;
					}
				}

			}

			// True if any repository deleted something.
			return erase;
		}

		// --------------------------------------------------------------------------------------------------
		#endregion

		#region Private Method


		// Make sure repositories object is initialized
		private void CheckIfInitialized_()
		{
			if (null == repositories_)
			{
				throw new InvalidOperationException("Repositories list is not initialized");
			}
		}

		// Periodically checks every repository, if inactive, to see if it has become active again.
		// Since a repository can become inactive during an operation of writing or when running the purge command, the object 
		// must monitor them in order to begin using the again.
		// This method is run in a seperate thread, started from Init() and killed when FileShadowingRepositoryManager is disposed of.
		private void StatusUpdater_()
		{
			// The flag is read without a lock or volatile, and the thread may sleep up to 5
			// seconds before it sees it, so termination can take that long.
			while (!statusUpdaterTerminate_)
			{
				ICollection<IFileShadowingRepository> repositories = GetSafeRepositoryList_();

				foreach (IFileShadowingRepository repository in repositories)
				{
					if (!repository.Active)
					{
						try
						{
							repository.Test(); // Repository operative mode can change during operation, so we test them
							repository.Active = true;
						}
						catch (Exception exc)
						{
							tracer_.Warning(exc, "Test failed for repository: {0}", repository.Id);
						}
					}
				}

				try
				{
					Thread.Sleep(STATUS_UPDATER_SLEEP);
				}
				catch (ThreadInterruptedException)
				{
				}
			}
		}

		// Kills the repositories-inactive-updater-thread.
		private void TerminateStatusUpdater_()
		{
			if (null != statusUpdaterThread_)
			{
				statusUpdaterTerminate_ = true;
				statusUpdaterThread_.Join();
				// Reset after Join so a thread started by the next Init does not exit straight
				// away.
				statusUpdaterTerminate_ = false;
			}
		}

		// Goes over all repositories and removes 'lowFreeSpaceUnitRemovalCount' files from each repository.
		private bool PurgeRepositories_()
		{
			bool erase = false;
			foreach (IFileShadowingRepository repository in distributionMethod_.GetRepositoriesForDelete())
			{
				try
				{
					// Removes a fixed number of units from each repository; the result is true
					// only if at least one deletion happened.
					if (repository.Delete(lowFreeSpaceUnitRemovalCount_))
					{
						erase = true;
					}
				}
				catch (Exception exc)
				{
					tracer_.Warning(exc, "Failed deleting files from repository {0}", repository.Id);
				}
			}

			return erase;
		}

		/// <summary>
		/// Writes the file, repeated on failure which allows another repository to be selected 
		/// in the next iteration
		/// </summary>
		private FileShadowInfo Write_(string fileName, DateTime creationTime, byte[] array, ref Common.InspectorEntities.EncryptionData encryptionData, bool checkState)
		{
			object internalData = null;
			IFileShadowingRepository repository = null;		// The chosen repository for shadowing

			FileShadowInfo fileShadowInfo;
			while (true)
			{
				// Decide on which repository to use
				// This call might block in special cases, if all repositories for some reason
				// go down, and a repository suddenly becomes up - it releases the block
				repository = distributionMethod_.GetRepositoryForWrite(ref internalData);
				// Null means the chooser has no usable repository, which ends the retry loop with
				// an error.
				if (null == repository)
				{
					tracer_.Warning("Failed writing file, there is no active repositories or all active are full");
					throw new InvalidOperationException("Failed writing file, there is no active repositories or all active are full");
				}

				// GetRepository and check if active and full are not in atomic operation, hence the use of checkState
				// it is possible that for e.g a chosen repository will get active while in error
				if (checkState)
				{
					if (!repository.Active)
					{
						// A skipped repository depends on the chooser offering a different one
						// next time, otherwise this loop spins.
						continue;
					}
					if (repository.Full)
					{
						continue;
					}
				}

				// Write
				try
				{
					fileShadowInfo = repository.Write(fileName, creationTime, array, ref encryptionData);
					// A successful write clears any stale inactive or full flag on that
					// repository.
					repository.Active = true;
					repository.Full = false;
					return fileShadowInfo;
				}
				catch (SOperationAbortedException opAbortedExc)
				{
					if (opAbortedExc.Error == Errors.ShadowingFileAlreadyExists)
					{
						throw; // parent method needs to handle this error
					}
					// else: In case that something went wrong during the writing, we retry with a different repository
					repository.Active = false;
					tracer_.Info("Repository '{0}' is marked as inactive", repository.Id.ToString());
				}
				catch (PathTooLongException exc)
				{
					// Need to update the alert to the admin
					tracer_.Error(exc, "The file {0} generated a path that is too long", fileName);
					throw;
				}
				catch (IOException exc)
				{

					// The HRESULT for "not enough space on disk" marks the repository full rather
					// than inactive, so purging can free it later.
					if (FileUtils.GetHResult(exc) == -2147024784) // 0x80070070 - Not enough space on disk
					{
						repository.Full = true;
						tracer_.Info("Repository '{0}' is marked as full", repository.Id.ToString());
					}
					else
					{
						// Other I/O errors take the repository out of rotation until the status
						// thread sees it pass Test.
						repository.Active = false;
						tracer_.Info("Repository '{0}' is marked as inactive", repository.Id.ToString());
					}

				}
				catch (Exception exc)
				{
					// In case that something went wrong during the writing, we retry with a different repository
					repository.Active = false;
					tracer_.Info(exc, "Repository '{0}' is marked as inactive", repository.Id.ToString());
				}
			}
		}

		/// <summary>
		/// Writes the file to the repository
		/// </summary>
		/// <param name="fileName">The file name</param>
		/// <param name="creationTime">creationTime</param>
		/// <param name="array">The array</param>
		/// <param name="encryptionData">encryption and storing information</param>
		/// <returns>file shadow info</returns>
		/// <param name="purged">Was there a purge of repositories to fit in shadowing files</param>
		private bool WriteWithLock_(string fileName, DateTime creationTime, byte[] array, ref Common.InspectorEntities.EncryptionData encryptionData, out FileShadowInfo fileShadowInfo, out bool purged)
		{
			purged = false;
			fileShadowInfo = null;
			lock (writeDbManagerLock_)
			{
				// To check the state of the repositories in purge scenraio, because of racing conditions 
				bool allDead = true;
				bool allFull = true;
				ICollection<IFileShadowingRepository> reposArray = GetSafeRepositoryList_();
				// Only active writable repositories count; with none, nothing can be purged or
				// written.
				foreach (IFileShadowingRepository reposit in reposArray)
				{
				    if(!reposit.Active || !reposit.Writable)
				    {
				        continue;
				    }
                    allDead = false;
				    if (!reposit.Full)
				    {
				        allFull = false;
				    }
				}
				if (allDead)
				{
					// If all the repositories are inactive, there is nothing to write.
					tracer_.Error("All repositories are inactive, operation cannot be completed");
					throw new InvalidOperationException("All repositories are inactive, operation cannot be completed");
				}
				if (!allFull)
				{
					// An active repository was found, so write to it
					return false;
				}
				// otherwise, perform purge on repositories, as all repositories are full and active, 
				// if possible. Perform the write of the event 

				// See if the repositories hold files too old to shadow
				// Let's try to write the file and see if we get a message that the shard already exists
				// this does involve a write lock since no one can write between our checking and the purge.

				DBManager dbConnection = dbManagerFactory_.AcquireConnectedDBManager();
				// The named database lock keeps other processes from writing between this check
				// and the purge.
				dbConnection.GetLock(REPOSITORY_WRITE_LOCK_NAME);
				try
				{                                                                                            
				    // Another writer may have freed space already, so a plain write is tried
				    // before purging anything.
				    fileShadowInfo = Write_(fileName, creationTime, array, ref encryptionData, false);
					return true; // original write succeeded
				}
				catch (Exception exc)
				{
					SOperationAbortedException opAbortedExc = exc as SOperationAbortedException;
					if (((opAbortedExc != null) && (opAbortedExc.Error == Errors.ShadowingFileAlreadyExists)) || (exc is PathTooLongException))
					{
						throw;
					}
					// Purging happens only after that plain write has failed for a reason other
					// than the file already existing.
					fileShadowInfo = PurgeAndWrite_(fileName, creationTime, array, ref encryptionData, reposArray, out purged);
					return true;
				}
				finally
				{
					// Runs on every path, including the rethrow, so the database lock and
					// connection are always released.
					dbConnection.ReleaseLock(REPOSITORY_WRITE_LOCK_NAME);
					dbManagerFactory_.ReleaseDBManager(dbConnection);
				}
			}
		}

        /// <summary>
        /// purges files from all repositories
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="creationTime"></param>
        /// <param name="array"></param>
        /// <param name="encryptionData"></param>
        /// <param name="reposArray"></param>
        /// <param name="purged"></param>
        /// <returns></returns>
        private FileShadowInfo PurgeAndWrite_(string fileName, DateTime creationTime, byte[] array, ref Common.InspectorEntities.EncryptionData encryptionData, ICollection<IFileShadowingRepository> reposArray, out bool purged)
        {
            // mark all repositories as active and full, so that if in purge mode one of
            // the repositories becomes active, no meanings are broken
            foreach (IFileShadowingRepository reposit in reposArray)
            {
                reposit.Active = true;
                // Marked active and full so Write_ without the state check can try every
                // repository and the chooser sees a consistent state.
                reposit.Full = true;
            }
            // Try to purge repositories and write shadow file. if file cannot be written, 
            // because repository became full after purge, continue with purge
            while (true)
            {
                // Purges again on each retry; it stops with an error once no repository deletes
                // anything.
                if (!PurgeRepositories_())
                {
                    // no repositories of interest were purged, throw an error.
                    tracer_.Error("All repositories are full and none can be purged");
                    throw new InvalidOperationException("All repositories are full and none can be purged");
                }
                purged = true;
                try
                {
                    FileShadowInfo fsi = Write_(fileName, creationTime, array, ref encryptionData, false);
                    // write succeeded, enable purged repostories and exit loop
                    foreach (IFileShadowingRepository reposit in reposArray)
                    {
                        // Clears the full flag on every repository in the snapshot, not only the
                        // one that took the file.
                        reposit.Full = false;
                    }
                    return fsi;
                }
                catch (SOperationAbortedException opAbortedExc)
                {
                    if (opAbortedExc.Error == Errors.ShadowingFileAlreadyExists)
                    {
                        throw; // parent needs to handle this
                    }
                    // continue with purge
                }
                catch (PathTooLongException)
                {
                    throw;
                }
                catch
                {
                    // continue with purge
                }
            }
        }

		/// <summary>
		/// Creates a snapshot of Repository set ...
		/// Since concurrent writes, purge and read reqests might add/remove repositories from repositories_ set, 
		/// We use a snapshot of the set for our purposes.
		/// </summary>
		private ICollection<IFileShadowingRepository> GetSafeRepositoryList_()
		{
			ICollection<IFileShadowingRepository> reposArray;
			lock (repositoriesLock_)
			{
				// A copied list, so callers can iterate outside the lock while Init replaces the
				// set.
				reposArray = new List<IFileShadowingRepository>(repositories_.Values);
			}
			return reposArray;
		}

	    #endregion
	}
}
