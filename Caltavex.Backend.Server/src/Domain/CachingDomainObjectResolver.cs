/*
 * Caches user and computer lookups by name, and the container paths they point to by container
 * key, in front of the base resolver's data-source helpers. Each of the three Hashtables has its
 * own lock, and each read or write takes only that one lock. On a miss, the object is fetched, its
 * container entry is added if absent, and then the object entry is stored. On a hit, groups come
 * from the object entry and paths from the container cache.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Domain
{
	public class CachingDomainObjectResolver : DomainObjectResolverBase
	{
		/// <summary>
		/// Keyed by name; User and UserBySID lookups share this table.
		/// </summary>
		private Hashtable _userCache = new Hashtable();
		private object _userLock = new object();

		private Hashtable _computerCache = new Hashtable();
		private object _computerLock = new object();
		
		/// <summary>
		/// Keyed by the boxed uint DnPk; one entry serves every cached user or computer with that
		/// DnPk.
		/// </summary>
		private Hashtable _containerCache = new Hashtable();
		private object _containerLock = new object();
		
		public CachingDomainObjectResolver(Tracer tracer, IDomainManagerDataSource dataSource): 
			base(tracer, dataSource)
		{
		}

		/// <summary>
		/// Each cache is cleared under its own lock in turn, so the three clears are not one atomic
		/// step.
		/// </summary>
		public void ClearAllCaches()
		{
			ClearUserCache();
			ClearComputerCache();
			ClearContainerCache();
		}
		
		public void ClearUserCache()
		{
			lock (_userLock)
			{
				_userCache.Clear();
			}
		}
		
		public void ClearComputerCache()
		{
			lock (_computerLock)
			{
				_computerCache.Clear();
			}
		}
		
		public void ClearContainerCache()
		{
			lock (_containerLock)
			{
				_containerCache.Clear();
			}

		}

		/// <summary>
		/// DnPk links the entry to the container cache, where its paths and path types are kept.
		/// </summary>
		private class UserComputerCacheEntry
		{
			public string Name;
			public uint Pk;
			public uint DnPk;
			public uint[] Groups;
		}
		
		private class ContainerCacheEntry
		{
			public uint Pk;
			public uint[] Paths;
			public uint[] PathTypes;
		}

		/// <summary>
		/// A miss returns the data source's ID without adding anything to the cache, so only the
		/// info lookups fill it.
		/// </summary>
		protected override uint GetDomainId_(string name, QueryType queryType)
		{
			Hashtable cache;
			object lockObj;
			GetCacheForQueryType_(queryType, out cache, out lockObj);

			UserComputerCacheEntry entry = _GetCacheEntry(name, cache, lockObj);
			
			if (entry == null)
			{
				_tracer.Debug("{0} is not cached. Retrieving from data source", name);
				return GetDomainIdHelper_(name, queryType);
			}
			else
			{
				_tracer.Debug("{0} is cached.", name);
				return entry.Pk;
			}
		}
		
		protected override uint _GetDomainInfo(string name, QueryType queryType, out uint[] paths,
			out uint[] types, out uint[] groups)
		{
			Hashtable cache;
			object lockObj;
			GetCacheForQueryType_(queryType, out cache, out lockObj);

			return _GetUserComputerInfo(name, queryType, cache, lockObj, out paths, out types, out groups);
		}
		
		/// <summary>
		/// Any query type other than User, UserBySID or Computer throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private void GetCacheForQueryType_(QueryType queryType, 
			out Hashtable cache, out object lockObj)
		{
			switch (queryType)
			{
				case QueryType.User:
				case QueryType.UserBySID:
					cache = _userCache;
					lockObj = _userLock;
					break;
					
				case QueryType.Computer:
					cache = _computerCache;
					lockObj = _computerLock;
					break;
				
				default:
					throw new ArgumentOutOfRangeException("queryType", queryType, "Query type should be either computer or user");
			}
		}
		
		/// <summary>
		/// Bypasses every cache; the dnPk from the helper is discarded.
		/// </summary>
		protected override uint _GetDomainInfo(uint objectID, QueryType queryType, out uint[] paths, out string dn)
		{
			uint dnPk;
			uint retVal = _GetDomainInfoHelper(objectID, queryType, out dnPk, out paths, out dn);
			return retVal;
		}
		
		private uint _GetUserComputerInfo(string name, QueryType queryType,
			Hashtable cache, object lockObj, out uint[] paths, out uint[] types, out uint[] groups)
		{
			UserComputerCacheEntry entry = _GetCacheEntry(name, cache, lockObj);
			
			if (entry == null)
			{
				_tracer.Debug("{0} is not cached. Retrieving from data source", name);
				entry = new UserComputerCacheEntry();
				entry.Name = name;

				entry.Pk = _GetDomainInfoHelper(name, queryType, out entry.DnPk, 
					out paths, out types, out groups);
				entry.Groups = groups;
				
				ContainerCacheEntry containerEntry;
				// The check and add happen under one lock, so concurrent misses for the same DnPk
				// add it once, and an existing entry keeps its first paths and types.
				lock (_containerLock)
				{
					containerEntry = _containerCache[entry.DnPk] as ContainerCacheEntry;
					if (containerEntry == null)
					{
						containerEntry = new ContainerCacheEntry();
						containerEntry.Pk = entry.DnPk;
						containerEntry.Paths = paths;
						containerEntry.PathTypes = types;
						_containerCache.Add(containerEntry.Pk, containerEntry);
					}
				}
				
				// To avoid cache corruption because of exceptions
				lock (lockObj)
				{
					// Stored only after the helper returned, and through the indexer, so a
					// concurrent miss for the same name overwrites the entry rather than throwing.
					cache[entry.Name] = entry;		
				}
			}
			else
			{
				_tracer.Debug("{0} is cached.", name);
				// The arrays handed back are the same instances held in the cache entries.
				groups = entry.Groups;

				// Fails when the container cache was cleared on its own; dropping the object entry
				// makes the next call fetch both again.
				if (!_GetPaths(entry.DnPk, out paths, out types))
				{
					_RemoveCacheEntry(name, cache, lockObj);
					throw new SOperationAbortedException(Errors.E_BUG, "Container {0} is not cached", entry.DnPk);
				}
			}	
			
			return entry.Pk;
		}
		
		private void _RemoveCacheEntry(string name, Hashtable cache, object lockObj)
		{
			lock (lockObj)
			{
				cache.Remove(name);
			}
		}
		
		private UserComputerCacheEntry _GetCacheEntry(string name, Hashtable cache, object lockObj)
		{
			UserComputerCacheEntry entry;
			lock(lockObj)
			{
				entry = cache[name] as UserComputerCacheEntry;
			}
			
			return entry;
		}
		
		private bool _GetPaths(uint dnPk, out uint[] paths, out uint[] types)
		{
			bool retVal;
			lock (_containerLock)
			{
				ContainerCacheEntry entry = _containerCache[dnPk] as ContainerCacheEntry;
				if (entry == null)
				{
					paths = null;
					types = null;
					retVal = false;
				}
				else
				{
					paths = entry.Paths;
					types = entry.PathTypes;
					retVal = true;
				}
			}
			
			return retVal;
		}
	}
}
