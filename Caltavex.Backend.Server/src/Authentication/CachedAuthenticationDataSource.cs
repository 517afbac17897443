/*
 * Caches authenticators in memory in front of another authentication data source. On construction,
 * every record the inner source returns from GetAllAuthenticators is loaded into a hashtable keyed
 * by ID. Each write first goes to the inner source, and the cache is refreshed only when that call
 * reports success. Cache reads, writes and reloads all run under one lock, so a cache change and
 * its inner-source call cannot interleave with another such operation.
 */
namespace Caltavex.Backend.Server.Authentication
{
    /// <summary>
    /// Write-through cache over another authentication data source, keyed by authenticator ID;
    /// reads, inserts, updates and removals go through the cache under m_lock, while key lookups
    /// and bulk reads pass straight to the inner source.
    /// </summary>
    public class CachedAuthenticationDataSource : IAuthenticationDataSource
    {
        // Data structure that holds ID and IAuthenticator relevant pair.
        private System.Collections.IDictionary cache_;
        /// <summary>
        /// Wrapped source; every write goes to it before the cache is touched, and every cache miss
        /// is served from it.
        /// </summary>
        private IAuthenticationDataSource _internalDS;
        private Caltavex.Utils.Trace.Tracer _tracer;
        /// <summary>
        /// Guards cache_ and also serialises the inner-source calls made inside the cached
        /// operations.
        /// </summary>
        private readonly object m_lock = new object();

        [Caltavex.Utils.Exceptions.Throws(typeof(System.ArgumentNullException), "input argument is null")]
        public CachedAuthenticationDataSource(IAuthenticationDataSource InternalDS, Caltavex.Utils.Trace.Tracer tracer)
        {
            if (InternalDS == null)
            {
                throw new System.ArgumentNullException("InternalDS");
            }
            if (tracer == null)
            {
                throw new System.ArgumentNullException("tracer");
            }
            // The inner source must be assigned before loadCache_, which calls
            // GetAllAuthenticators on it; an exception from that call propagates out of the
            // constructor.
            _internalDS = InternalDS;
            loadCache_();
            _tracer = tracer;
        }

        #region IAuthenticationDataSource Members

        public bool UpdateAuthenticator(IAuthenticator authenticator, string sourceId)
        {
            lock (m_lock)
            {
                // Remove from cache
                if (cache_.Contains(authenticator.ID))
                {
                    // The entry is dropped before the inner update, so if the update fails or
                    // throws, the next GetAuthenticator reloads the record from the inner source
                    // instead of serving stale data.
                    cache_.Remove(authenticator.ID);
                }

                // Update internal data source
                bool result = _internalDS.UpdateAuthenticator(authenticator, sourceId);

                if (result)
                {
                    // Only a successful update re-caches the new object; after a false result the
                    // ID stays absent from the cache.
                    updateCache_(authenticator);
                }

                return result;
            }
        }

        public bool InsertAuthenticator(IAuthenticator authenticator, string sourceId)
        {
            lock (m_lock)
            {
                bool result = _internalDS.InsertAuthenticator(authenticator, sourceId);
                if (result)
                {
                    // A failed insert leaves the cache untouched.
                    updateCache_(authenticator);
                }
                return result;
            }
        }

        public IAuthenticator GetAuthenticator(string objectID)
        {
            lock (m_lock)
            {
                if (cache_.Contains(objectID))
                {
                    // A hit never consults the inner source, so it returns the object stored by
                    // the last successful write, miss or reload.
                    return (IAuthenticator)cache_[objectID];
                }
                else
                {
                    // Not found in cache, get from internal data source
                    IAuthenticator authenticator = _internalDS.GetAuthenticator(objectID);
                    // Null results are not cached, so each lookup of an unknown ID goes to the
                    // inner source again.
                    if (authenticator != null)
                    {
                        updateCache_(authenticator);
                    }

                    return authenticator;
                }
            }
        }

        public bool UpdateObjectID(IAuthenticator oldAuthenticator, IAuthenticator newAuthenticator, out Caltavex.Common.Authentication.UpdateInternalIdContext eventData)
        {
            lock (m_lock)
            {
                // Remove old and new keys from the cache
                if (cache_.Contains(oldAuthenticator.ID))
                {
                    // Both keys are cleared first, so neither ID can be served from the cache if
                    // the inner call fails or throws.
                    cache_.Remove(oldAuthenticator.ID);
                }
                if (cache_.Contains(newAuthenticator.ID))
                {
                    cache_.Remove(newAuthenticator.ID);
                }

                // Update data source
                bool result = _internalDS.UpdateObjectID(oldAuthenticator, newAuthenticator, out eventData);
                if (result)
                {
                    // On success only the new ID is cached; the old ID stays absent and later
                    // lookups of it go to the inner source.
                    updateCache_(newAuthenticator);
                }
                return result;
            }
        }

        public void RemoveBlockedAuthentications(System.Collections.IList objectIDList)
        {
            // Block removals bypass both the lock and the cache, so any cached entries for these
            // IDs are not changed here.
            _internalDS.RemoveBlockedAuthentications(objectIDList);
        }

        public void RemoveBlockedAuthentications(uint[] objectIdDnList)
        {
            _internalDS.RemoveBlockedAuthentications(objectIdDnList);
        }

        /// <summary>
        /// The entry for objectId is dropped from the cache, so GetAuthenticator goes to the inner
        /// source for it afterwards.
        /// </summary>
        public void RemoveAuthenticator(string objectId)
        {
            lock (m_lock)
            {
                if (cache_.Contains(objectId))
                {
                    // The cache entry goes before the inner removal, so it is already gone even if
                    // the inner call throws.
                    cache_.Remove(objectId);
                }
                _internalDS.RemoveAuthenticator(objectId);
            }
        }

        public string GetSymmetricKey(string objectID)
        {
            return _internalDS.GetSymmetricKey(objectID);
        }

        public IAuthenticator[] GetAllAuthenticators()
        {
            return _internalDS.GetAllAuthenticators();
        }

        public object AcquireAuthenticationLock(string objectId, int timeout)
        {
            return _internalDS.AcquireAuthenticationLock(objectId, timeout);
        }

        public void ReleaseAuthenticationLock(string objectId, object context)
        {
            _internalDS.ReleaseAuthenticationLock(objectId, context);
        }
        #endregion
        public void ReloadCache()
        {
            _tracer.Warning("Reload the cache");
            // The whole hashtable is rebuilt from the inner source rather than reconciled entry by
            // entry.
            loadCache_();
        }
        #region Private Methods
        /// <summary>
        /// Load and sync the cache from DB
        /// </summary>
        private void loadCache_()
        {
            lock (m_lock)
            {
                // A fresh table replaces the old one before the fetch, so if GetAllAuthenticators
                // throws, the cache is left empty.
                cache_ = new System.Collections.Hashtable();
                IAuthenticator[] authenticators = _internalDS.GetAllAuthenticators();
                foreach (IAuthenticator auth in authenticators)
                {
                    // If IDs repeat in the returned array, the later object replaces the earlier
                    // one.
                    updateCache_(auth);
                }
            }
        }

        /// <summary>
        /// Update the cache after change on the given authenticator
        /// </summary>
        /// <param name="authenticator"></param>
        private void updateCache_(IAuthenticator authenticator)
        {
            // Hashtable.Add throws on an existing key, so any old entry is removed first; callers
            // already hold m_lock.
            if (cache_.Contains(authenticator.ID))
            {
                cache_.Remove(authenticator.ID);
            }
            cache_.Add(authenticator.ID, authenticator);
        }

        #endregion
    }
}
