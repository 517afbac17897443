using System;
using System.Collections;

namespace Caltavex.Utils.Config
{
    /// <summary>
    /// Base of the read-only configurations: writes throw <see cref="NotSupportedException"/> and
    /// the modification lock is never granted.
    /// </summary>
    public abstract class ReadOnlyConfiguration : IConfiguration
    {
        /// <inheritdoc/>
        public event ConfigurationChangeHandler OnConfigurationChange;

        /// <inheritdoc/>
        public object this[string itemName]
        {
            get { return GetItem_(itemName); }
            set { throw new NotSupportedException("The configuration is read-only."); }
        }

        /// <summary>Reads an item; null if missing.</summary>
        protected abstract object GetItem_(string itemName);

        /// <inheritdoc/>
        public abstract bool HasItem(string itemName);

        /// <inheritdoc/>
        public abstract ICollection ItemNames { get; }

        /// <inheritdoc/>
        public int ItemCount
        {
            get { return ItemNames.Count; }
        }

        /// <inheritdoc/>
        public void RemoveItem(string itemName)
        {
            throw new NotSupportedException("The configuration is read-only.");
        }

        /// <inheritdoc/>
        public void AddAllItems(IConfiguration source)
        {
            throw new NotSupportedException("The configuration is read-only.");
        }

        /// <summary>Always false: a read-only configuration can't be modified.</summary>
        public bool AcquireModificationLock()
        {
            return false;
        }

        /// <inheritdoc/>
        public void ReleaseModificationLock()
        {
            throw new InvalidOperationException("The modification lock of a read-only configuration is never held.");
        }

        /// <inheritdoc/>
        public bool HasModificationLock
        {
            get { return false; }
        }

        /// <summary>Nothing to lock: the items don't change.</summary>
        public virtual void AcquireReadLock()
        {
        }

        /// <inheritdoc/>
        public virtual void ReleaseReadLock()
        {
        }

        /// <inheritdoc/>
        public virtual void Dispose()
        {
        }

        /// <summary>Raises <see cref="OnConfigurationChange"/>.</summary>
        protected void FireConfigurationChange_()
        {
            OnConfigurationChange?.Invoke();
        }
    }
}
