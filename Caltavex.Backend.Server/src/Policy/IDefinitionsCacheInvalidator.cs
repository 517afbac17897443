using System;

using Caltavex.Utils;

namespace Caltavex.Backend.Server.Policy
{
    /// <summary>
    /// Interface to cache invalidator
    /// </summary>
    public interface IDefinitionsCacheInvalidator
    {
        #region Events
        /// <summary>
        /// Called when all definitions should be invalidated
        /// </summary>
        event ActionHandler InvalidateAllDefinitions;

        /// <summary>
        /// Called when cache maintrenance is needed (e.g. due to bad DNs)
        /// </summary>
        event ActionHandler<TimeSpan> CacheMaintenanceNeeded;
        #endregion
    }
}
