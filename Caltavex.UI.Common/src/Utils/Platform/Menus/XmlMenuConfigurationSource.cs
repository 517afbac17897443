using System;
using System.Collections.Generic;
using System.Xml;

namespace Caltavex.UI.Common.Utils.Platform.Menus
{
    /// <summary>
    /// A menu described in an XML document: nested &lt;item&gt; elements under the root, and
    /// &lt;separator/&gt; lines:
    /// <code>
    /// &lt;menu&gt;
    ///   &lt;item name="File" title="Menu_File"&gt;
    ///     &lt;item name="Logout" title="Menu_File_Logout" feature="LogoutConsole" /&gt;
    ///     &lt;separator /&gt;
    ///     &lt;item name="Exit" title="Menu_File_Exit" feature="CloseConsole" /&gt;
    ///   &lt;/item&gt;
    /// &lt;/menu&gt;
    /// </code>
    /// "name" is the item's name, "title" the resource key of its caption, "feature" the feature
    /// it calls, and the optional "license" the licence features (comma separated) of which one
    /// must be enabled for the item to show.
    /// </summary>
    public class XmlMenuConfigurationSource : IMenuConfigurationSource
    {
        private const string ITEM_TAG_ = "item";
        private const string SEPARATOR_TAG_ = "separator";

        private readonly XmlDocument document_;

        /// <summary>
        /// Reads the menu from the document.
        /// </summary>
        public XmlMenuConfigurationSource(XmlDocument document)
        {
            if (document == null) throw new ArgumentNullException("document");
            document_ = document;
        }

        /// <summary>
        /// The top-level items of the document's menu.
        /// </summary>
        public IList<MenuItemConfiguration> GetMenuItems()
        {
            return ReadItems_(document_.DocumentElement);
        }

        private static IList<MenuItemConfiguration> ReadItems_(XmlElement parent)
        {
            List<MenuItemConfiguration> items = new List<MenuItemConfiguration>();
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                {
                    continue;
                }
                if (element.Name == SEPARATOR_TAG_)
                {
                    items.Add(new MenuItemConfiguration(null, null, null, new string[0], true));
                }
                else if (element.Name == ITEM_TAG_)
                {
                    List<string> licenseFeatures = new List<string>();
                    foreach (string feature in element.GetAttribute("license").Split(','))
                    {
                        if (feature.Trim().Length > 0)
                        {
                            licenseFeatures.Add(feature.Trim());
                        }
                    }
                    string featureName = element.GetAttribute("feature");
                    MenuItemConfiguration item = new MenuItemConfiguration(element.GetAttribute("name"), element.GetAttribute("title"),
                                                                           featureName.Length == 0 ? null : featureName,
                                                                           licenseFeatures, false);
                    foreach (MenuItemConfiguration child in ReadItems_(element))
                    {
                        item.Items.Add(child);
                    }
                    items.Add(item);
                }
            }
            return items;
        }
    }
}
