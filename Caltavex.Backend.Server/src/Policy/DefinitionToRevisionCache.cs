/*
 * Caches a map from definition id to revision, taken from a data source when the object is built
 * and again on each Invalidate. Readers and the swap of the map share one lock. CacheInvalidated
 * is raised after each reload.
 */
using System;
using System.Collections.Generic;

using Caltavex.Common.Policy;
using Caltavex.Utils;

namespace Caltavex.Backend.Server.Policy
{
	public class DefinitionToRevisionCache
	{
		public DefinitionToRevisionCache(IDefinitionToRevisionDS dataSource)
		{
			// dataSource_ must be set before Invalidate, which reads it.
			ArgumentGuard.NotNull(dataSource);
			dataSource_ = dataSource;
			Invalidate();
		}

		/// <summary>
		/// Returns null for an id that is not in the map loaded by the last Invalidate.
		/// </summary>
		public UInt32? GetRevision(ulong definitionId)
		{
			UInt32 revision;
			lock (lock_)
			{
                if(!definitionToRevision_.TryGetValue(definitionId, out revision))
                {
                    return null;
                }
			}
			return revision;
		}

        public void Invalidate()
        {
            // The data source is read outside the lock, so GetRevision callers keep using the old
            // map until the new one is swapped in.
            IDictionary<ulong, UInt32> defToRev = dataSource_.MapDefinitionsToRevisions();
            
			lock(lock_)
			{
				definitionToRevision_ = defToRev;
			}

			// The handler is copied to a local before the null check so that the check and the
			// call use the same delegate. During construction no handler can be attached yet.
			EventHandler handler = CacheInvalidated;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		#region Private Members

		private IDefinitionToRevisionDS dataSource_;
		private IDictionary<ulong, UInt32> definitionToRevision_;
		private object lock_ = new object();

		#endregion
		#region Events
		
		public event EventHandler CacheInvalidated;

		#endregion
	}
}
