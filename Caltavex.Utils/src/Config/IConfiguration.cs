using System;
using System.Collections;

namespace Caltavex.Utils.Config
{
    /// <summary>
    /// Called after a configuration's items have changed.
    /// </summary>
    public delegate void ConfigurationChangeHandler();

    /// <summary>
    /// A set of named configuration items. Items are read through the indexer (a missing item
    /// reads as null) and written under the modification lock.
    /// </summary>
    public interface IConfiguration : IDisposable
    {
        /// <summary>Gets or sets an item; a missing item reads as null.</summary>
        object this[string itemName] { get; set; }

        /// <summary>Whether the configuration holds the item.</summary>
        bool HasItem(string itemName);

        /// <summary>Removes the item if present.</summary>
        void RemoveItem(string itemName);

        /// <summary>The names of all items.</summary>
        ICollection ItemNames { get; }

        /// <summary>The number of items.</summary>
        int ItemCount { get; }

        /// <summary>Copies every item of <paramref name="source"/> into this configuration.</summary>
        void AddAllItems(IConfiguration source);

        /// <summary>
        /// Takes the modification lock for the calling thread; false if it could not be taken
        /// (in time, or because the configuration is read-only).
        /// </summary>
        bool AcquireModificationLock();

        /// <summary>Releases the modification lock; changes made under it are then announced.</summary>
        void ReleaseModificationLock();

        /// <summary>Whether the calling thread holds the modification lock.</summary>
        bool HasModificationLock { get; }

        /// <summary>Takes a lock that keeps the items from being modified while they are read.</summary>
        void AcquireReadLock();

        /// <summary>Releases the read lock.</summary>
        void ReleaseReadLock();

        /// <summary>Raised after the items have changed.</summary>
        event ConfigurationChangeHandler OnConfigurationChange;
    }
}
