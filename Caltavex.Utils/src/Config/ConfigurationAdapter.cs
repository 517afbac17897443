using System;
using System.Collections;
using System.Collections.Generic;

namespace Caltavex.Utils.Config
{
    /// <summary>
    /// Lets a component see only some items of a configuration: items outside the given names
    /// read as missing and can't be written. The underlying configuration is not disposed.
    /// </summary>
    public class ConfigurationAdapter : ConfigurationWrapper
    {
        private readonly List<string> itemNames_;

        /// <summary>Exposes the items of <paramref name="config"/> named in <paramref name="itemNames"/>.</summary>
        public ConfigurationAdapter(IConfiguration config, string[] itemNames) : base(config)
        {
            itemNames_ = new List<string>(itemNames);
        }

        /// <inheritdoc/>
        public override object this[string itemName]
        {
            get { return itemNames_.Contains(itemName) ? base[itemName] : null; }
            set
            {
                if (!itemNames_.Contains(itemName))
                {
                    throw new ArgumentException(string.Format("Item '{0}' is not exposed by this configuration", itemName), "itemName");
                }
                base[itemName] = value;
            }
        }

        /// <inheritdoc/>
        public override bool HasItem(string itemName)
        {
            return itemNames_.Contains(itemName) && base.HasItem(itemName);
        }

        /// <inheritdoc/>
        public override void RemoveItem(string itemName)
        {
            if (itemNames_.Contains(itemName))
            {
                base.RemoveItem(itemName);
            }
        }

        /// <inheritdoc/>
        public override ICollection ItemNames
        {
            get { return itemNames_.FindAll(name => base.HasItem(name)); }
        }

        /// <summary>Leaves the underlying configuration open.</summary>
        public override void Dispose()
        {
        }
    }
}
