using System;
using System.Collections.Generic;
using System.Resources;

using Qios.DevSuite.Components;

using Caltavex.Utils.Licensing;
using Caltavex.Utils.Platform.Features;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Utils.Platform.Menus
{
    /// <summary>
    /// Builds a Qios main menu from a menu configuration. Captions come from the named string
    /// resource; an item whose licence features are all disabled stays in the menu but is hidden;
    /// choosing an item invokes its feature by name through the FeatureManager.
    /// </summary>
    public class QiosMenuManager : IMenuManager
    {
        private readonly IMenuConfigurationSource configuration_;
        private readonly ILicensingInfo licensingInfo_;
        private readonly ResourceManager resourceManager_;
        private QMainMenu menu_;

        /// <summary>
        /// Creates the manager of the configured menu.
        /// </summary>
        /// <param name="configuration">The menu's items.</param>
        /// <param name="licensingInfo">The licence that shows or hides items.</param>
        /// <param name="resourceName">The string resource of the items' captions.</param>
        public QiosMenuManager(IMenuConfigurationSource configuration, ILicensingInfo licensingInfo, string resourceName)
        {
            if (configuration == null) throw new ArgumentNullException("configuration");
            if (licensingInfo == null) throw new ArgumentNullException("licensingInfo");
            configuration_ = configuration;
            licensingInfo_ = licensingInfo;
            resourceManager_ = LocalizationUtils.OpenResource(resourceName);
        }

        /// <summary>
        /// The QMainMenu of the configuration; built on the first call.
        /// </summary>
        public object GetMenu()
        {
            if (menu_ == null)
            {
                menu_ = new QMainMenu();
                AddItems_(menu_.MenuItems, configuration_.GetMenuItems());
                menu_.MenuItemActivated += menu_MenuItemActivated_;
            }
            return menu_;
        }

        private void AddItems_(QMenuItemCollection target, IList<MenuItemConfiguration> items)
        {
            foreach (MenuItemConfiguration itemConfig in items)
            {
                QMenuItem item = new QMenuItem();
                item.IsSeparator = itemConfig.IsSeparator;
                if (!itemConfig.IsSeparator)
                {
                    item.ItemName = itemConfig.Name;
                    item.Title = LocalizationUtils.GetString(resourceManager_, itemConfig.Title);
                    item.Tag = itemConfig.Feature;
                    item.Visible = IsLicensed_(itemConfig.LicenseFeatures);
                    AddItems_(item.MenuItems, itemConfig.Items);
                }
                target.Add(item);
            }
        }

        private bool IsLicensed_(IList<string> features)
        {
            if (features.Count == 0)
            {
                return true;
            }
            foreach (string feature in features)
            {
                if (licensingInfo_.IsFeatureEnabled(feature))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Invokes the feature of the chosen item; an item without a feature (a sub-menu) does
        /// nothing.
        /// </summary>
        /// <exception cref="InvalidOperationException">No feature of the item's name is registered.</exception>
        private void menu_MenuItemActivated_(object sender, QMenuEventArgs e)
        {
            string featureName = e.MenuItem.Tag as string;
            if (featureName == null)
            {
                return;
            }
            Feature feature = FeatureManager.GetFeature(featureName);
            if (feature == null)
            {
                throw new InvalidOperationException(string.Format("The menu item '{0}' calls the feature '{1}', which is not registered",
                                                                  e.MenuItem.ItemName, featureName));
            }
            feature.Invoke();
        }
    }
}
