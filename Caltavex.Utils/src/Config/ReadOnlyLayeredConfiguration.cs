using System;
using System.Collections;

namespace Caltavex.Utils.Config
{
    /// <summary>
    /// A read-only view of several configurations: an item is read from the first layer that has
    /// it, so earlier layers hide later ones. A change in any layer is announced by this view too.
    /// </summary>
    public class ReadOnlyLayeredConfiguration : ReadOnlyConfiguration
    {
        private readonly IConfiguration[] layers_;

        /// <summary>Creates the view over <paramref name="layers"/>, first layer first.</summary>
        public ReadOnlyLayeredConfiguration(params IConfiguration[] layers)
        {
            layers_ = layers;
            foreach (IConfiguration layer in layers_)
            {
                layer.OnConfigurationChange += FireConfigurationChange_;
            }
        }

        /// <inheritdoc/>
        protected override object GetItem_(string itemName)
        {
            foreach (IConfiguration layer in layers_)
            {
                if (layer.HasItem(itemName))
                {
                    return layer[itemName];
                }
            }
            return null;
        }

        /// <inheritdoc/>
        public override bool HasItem(string itemName)
        {
            return Array.Exists(layers_, layer => layer.HasItem(itemName));
        }

        /// <inheritdoc/>
        public override ICollection ItemNames
        {
            get
            {
                Hashtable names = new Hashtable();
                foreach (IConfiguration layer in layers_)
                {
                    foreach (string name in layer.ItemNames)
                    {
                        names[name] = name;
                    }
                }
                return names.Keys;
            }
        }

        /// <summary>Stops listening to the layers; the layers themselves stay open.</summary>
        public override void Dispose()
        {
            foreach (IConfiguration layer in layers_)
            {
                layer.OnConfigurationChange -= FireConfigurationChange_;
            }
        }
    }
}
