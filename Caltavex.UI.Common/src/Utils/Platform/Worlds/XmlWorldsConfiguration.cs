using System;
using System.Collections.Generic;
using System.Xml;

namespace Caltavex.UI.Common.Utils.Platform.Worlds
{
    /// <summary>
    /// Worlds listed in an XML document, one &lt;world&gt; element each under the root, in button
    /// order:
    /// <code>
    /// &lt;worlds&gt;
    ///   &lt;world type="Namespace.HomeWorld, Assembly" /&gt;
    ///   &lt;world type="Namespace.EventWorld, Assembly" features="Protector,Inspector"&gt;
    ///     &lt;windowConfig ... /&gt;
    ///   &lt;/world&gt;
    /// &lt;/worlds&gt;
    /// </code>
    /// "type" names the world's type; the optional "features" lists licence features (comma
    /// separated) of which one must be enabled; the element itself is the world's settings.
    /// </summary>
    public class XmlWorldsConfiguration : IWorldsConfigurationSource
    {
        private const string WORLD_TAG_ = "world";
        private const string TYPE_ATTRIBUTE_ = "type";
        private const string FEATURES_ATTRIBUTE_ = "features";

        private readonly XmlDocument document_;

        /// <summary>
        /// Reads the worlds from the document.
        /// </summary>
        public XmlWorldsConfiguration(XmlDocument document)
        {
            if (document == null) throw new ArgumentNullException("document");
            document_ = document;
        }

        /// <summary>
        /// The worlds of the document, in document order.
        /// </summary>
        /// <exception cref="FormatException">A world element has no type.</exception>
        public IList<WorldConfiguration> GetWorlds()
        {
            List<WorldConfiguration> worlds = new List<WorldConfiguration>();
            foreach (XmlNode node in document_.DocumentElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null || element.Name != WORLD_TAG_)
                {
                    continue;
                }
                string typeName = element.GetAttribute(TYPE_ATTRIBUTE_).Trim();
                if (typeName.Length == 0)
                {
                    throw new FormatException("A world of the worlds configuration has no type");
                }
                List<string> features = new List<string>();
                foreach (string feature in element.GetAttribute(FEATURES_ATTRIBUTE_).Split(','))
                {
                    if (feature.Trim().Length > 0)
                    {
                        features.Add(feature.Trim());
                    }
                }
                worlds.Add(new WorldConfiguration(typeName, features, element));
            }
            return worlds;
        }
    }
}
