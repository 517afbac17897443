using System;
using System.Collections;
using System.Threading;

namespace Caltavex.Utils.Config
{
    /// <summary>
    /// A configuration held in memory. Writes are made under the modification lock (a write
    /// without it takes the lock for that one write); releasing the lock after a change raises
    /// <see cref="OnConfigurationChange"/>.
    /// </summary>
    [Serializable]
    public class ReadWriteMemoryConfiguration : IConfiguration
    {
        private static readonly TimeSpan lockTimeout_ = TimeSpan.FromSeconds(30);

        private readonly Hashtable items_;
        [NonSerialized]
        private ReaderWriterLockSlim lock_;
        private bool changed_;

        /// <summary>Creates an empty configuration.</summary>
        public ReadWriteMemoryConfiguration() : this(0)
        {
        }

        /// <summary>Creates an empty configuration with room for <paramref name="capacity"/> items.</summary>
        public ReadWriteMemoryConfiguration(int capacity)
        {
            items_ = new Hashtable(capacity);
        }

        /// <summary>Creates a configuration holding a copy of the given items.</summary>
        public ReadWriteMemoryConfiguration(IDictionary items) : this(items.Count)
        {
            foreach (DictionaryEntry entry in items)
            {
                items_[(string)entry.Key] = entry.Value;
            }
        }

        /// <summary>Creates a configuration holding a copy of the items of another configuration.</summary>
        public ReadWriteMemoryConfiguration(IConfiguration source) : this(0)
        {
            CopyItems_(source);
        }

        /// <inheritdoc/>
        [field: NonSerialized]
        public event ConfigurationChangeHandler OnConfigurationChange;

        private ReaderWriterLockSlim Lock_
        {
            get { return LazyInitializer.EnsureInitialized(ref lock_, () => new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion)); }
        }

        /// <inheritdoc/>
        public virtual object this[string itemName]
        {
            get
            {
                lock (items_)
                {
                    return items_[itemName];
                }
            }
            set
            {
                Modify_(() => items_[itemName] = value);
            }
        }

        /// <inheritdoc/>
        public virtual bool HasItem(string itemName)
        {
            lock (items_)
            {
                return items_.ContainsKey(itemName);
            }
        }

        /// <inheritdoc/>
        public virtual void RemoveItem(string itemName)
        {
            Modify_(() => items_.Remove(itemName));
        }

        /// <inheritdoc/>
        public virtual ICollection ItemNames
        {
            get
            {
                lock (items_)
                {
                    return new ArrayList(items_.Keys);
                }
            }
        }

        /// <inheritdoc/>
        public virtual int ItemCount
        {
            get { return ItemNames.Count; }
        }

        /// <inheritdoc/>
        public virtual void AddAllItems(IConfiguration source)
        {
            Modify_(() => CopyItems_(source));
        }

        /// <inheritdoc/>
        public virtual bool AcquireModificationLock()
        {
            return Lock_.TryEnterWriteLock(lockTimeout_);
        }

        /// <inheritdoc/>
        public virtual void ReleaseModificationLock()
        {
            bool fire = false;
            lock (items_)
            {
                if (Lock_.RecursiveWriteCount == 1 && changed_)
                {
                    changed_ = false;
                    fire = true;
                }
            }
            Lock_.ExitWriteLock();
            if (fire)
            {
                FireConfigurationChange_();
            }
        }

        /// <inheritdoc/>
        public virtual bool HasModificationLock
        {
            get { return Lock_.IsWriteLockHeld; }
        }

        /// <inheritdoc/>
        public virtual void AcquireReadLock()
        {
            Lock_.EnterReadLock();
        }

        /// <inheritdoc/>
        public virtual void ReleaseReadLock()
        {
            Lock_.ExitReadLock();
        }

        /// <summary>Does nothing.</summary>
        public virtual void Dispose()
        {
        }

        /// <summary>Raises <see cref="OnConfigurationChange"/>.</summary>
        protected void FireConfigurationChange_()
        {
            ConfigurationChangeHandler handler = OnConfigurationChange;
            if (handler != null)
            {
                handler();
            }
        }

        private void Modify_(Action change)
        {
            bool ownLock = !Lock_.IsWriteLockHeld;
            if (ownLock && !AcquireModificationLock())
            {
                throw new TimeoutException("The configuration modification lock could not be acquired.");
            }
            try
            {
                lock (items_)
                {
                    change();
                    changed_ = true;
                }
            }
            finally
            {
                if (ownLock)
                {
                    ReleaseModificationLock();
                }
            }
        }

        private void CopyItems_(IConfiguration source)
        {
            foreach (string name in source.ItemNames)
            {
                items_[name] = source[name];
            }
        }
    }
}
