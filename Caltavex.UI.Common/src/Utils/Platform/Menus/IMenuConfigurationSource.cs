using System.Collections.Generic;

namespace Caltavex.UI.Common.Utils.Platform.Menus
{
    /// <summary>
    /// Where the console's main menu is described.
    /// </summary>
    public interface IMenuConfigurationSource
    {
        /// <summary>
        /// The top-level items of the menu, in display order.
        /// </summary>
        IList<MenuItemConfiguration> GetMenuItems();
    }

    /// <summary>
    /// One item of a menu configuration: a separator, a sub-menu, or an item that calls a feature.
    /// </summary>
    public class MenuItemConfiguration
    {
        /// <summary>
        /// Creates the entry of an item.
        /// </summary>
        public MenuItemConfiguration(string name, string title, string feature, IList<string> licenseFeatures, bool isSeparator)
        {
            Name = name;
            Title = title;
            Feature = feature;
            LicenseFeatures = licenseFeatures;
            IsSeparator = isSeparator;
            Items = new List<MenuItemConfiguration>();
        }

        /// <summary>The name the item is found by among its siblings.</summary>
        public string Name { get; private set; }

        /// <summary>The key of the item's caption in the menu's string resource.</summary>
        public string Title { get; private set; }

        /// <summary>The name of the feature the item calls; null for a sub-menu or separator.</summary>
        public string Feature { get; private set; }

        /// <summary>
        /// The licence features of which one must be enabled for the item to show; empty when it
        /// always shows.
        /// </summary>
        public IList<string> LicenseFeatures { get; private set; }

        /// <summary>Whether the item is a separator line.</summary>
        public bool IsSeparator { get; private set; }

        /// <summary>The items of the sub-menu, in display order.</summary>
        public IList<MenuItemConfiguration> Items { get; private set; }
    }
}
