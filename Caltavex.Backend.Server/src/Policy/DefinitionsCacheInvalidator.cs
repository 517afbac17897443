/*
 * Lets callers raise two events, a full definitions invalidation and a cache maintenance request
 * carrying a TimeSpan. Handlers run synchronously on the calling thread, and nothing happens when
 * no handler is attached.
 */
using System;

using Caltavex.Utils;

namespace Caltavex.Backend.Server.Policy
{
    public class DefinitionsCacheInvalidator : IDefinitionsCacheInvalidator
    {
		public event ActionHandler InvalidateAllDefinitions;
		public event ActionHandler<TimeSpan> CacheMaintenanceNeeded;

		public void FireInvalidateAllDefinitions()
		{
			if (InvalidateAllDefinitions != null)
			{
				InvalidateAllDefinitions();
			}
		}

		public void FireCacheMaintenanceNeeded(TimeSpan staleTimeSpan)
		{
			if (CacheMaintenanceNeeded != null)
			{
				CacheMaintenanceNeeded(staleTimeSpan);
			}
		}
    }
}
