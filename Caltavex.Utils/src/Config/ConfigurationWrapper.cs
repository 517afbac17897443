using System;
using System.Collections;

namespace Caltavex.Utils.Config
{
    /// <summary>
    /// Base of the configurations that pass every call on to another configuration,
    /// <see cref="Config"/>; subclasses change how items are read and written.
    /// </summary>
    public abstract class ConfigurationWrapper : IConfiguration
    {
        private readonly IConfiguration config_;

        /// <summary>Wraps <paramref name="config"/>.</summary>
        protected ConfigurationWrapper(IConfiguration config)
        {
            config_ = config;
        }

        /// <summary>The wrapped configuration.</summary>
        public IConfiguration Config
        {
            get { return config_; }
        }

        /// <inheritdoc/>
        public event ConfigurationChangeHandler OnConfigurationChange
        {
            add { config_.OnConfigurationChange += value; }
            remove { config_.OnConfigurationChange -= value; }
        }

        /// <inheritdoc/>
        public virtual object this[string itemName]
        {
            get { return config_[itemName]; }
            set { config_[itemName] = value; }
        }

        /// <inheritdoc/>
        public virtual bool HasItem(string itemName)
        {
            return config_.HasItem(itemName);
        }

        /// <inheritdoc/>
        public virtual void RemoveItem(string itemName)
        {
            config_.RemoveItem(itemName);
        }

        /// <inheritdoc/>
        public virtual ICollection ItemNames
        {
            get { return config_.ItemNames; }
        }

        /// <inheritdoc/>
        public int ItemCount
        {
            get { return ItemNames.Count; }
        }

        /// <summary>Copies the items of <paramref name="source"/> one by one through this wrapper's indexer.</summary>
        public void AddAllItems(IConfiguration source)
        {
            bool locked = !HasModificationLock && AcquireModificationLock();
            try
            {
                foreach (string name in source.ItemNames)
                {
                    this[name] = source[name];
                }
            }
            finally
            {
                if (locked)
                {
                    ReleaseModificationLock();
                }
            }
        }

        /// <inheritdoc/>
        public bool AcquireModificationLock()
        {
            return config_.AcquireModificationLock();
        }

        /// <inheritdoc/>
        public void ReleaseModificationLock()
        {
            config_.ReleaseModificationLock();
        }

        /// <inheritdoc/>
        public bool HasModificationLock
        {
            get { return config_.HasModificationLock; }
        }

        /// <inheritdoc/>
        public void AcquireReadLock()
        {
            config_.AcquireReadLock();
        }

        /// <inheritdoc/>
        public void ReleaseReadLock()
        {
            config_.ReleaseReadLock();
        }

        /// <summary>Disposes the wrapped configuration.</summary>
        public virtual void Dispose()
        {
            config_.Dispose();
        }
    }
}
