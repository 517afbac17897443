/*
 * Holds discovery configurations keyed by name and round-trips them through XML. ToXml wraps each
 * entry's own XML in a root element, and FromXml rebuilds the dictionary by resolving each child's
 * type attribute and invoking that type's static FromXml through reflection.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace Caltavex.Backend.Agent.Controller.Connector.Discoverer
{
    public class DiscoveryConfiguration
    {
        private Dictionary<string, IDiscoveryConfiguration> configurations_ = new Dictionary<string, IDiscoveryConfiguration>();
        public Dictionary<string, IDiscoveryConfiguration> Configurations
        {
            get { return configurations_; }
        }

        public class Xml
        {
            public const string ROOT_TAG = "discoveryConfiguration";

            public const string CHILD_TYPE_ATTR = "type";
        }

        public XmlElement ToXml(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement(Xml.ROOT_TAG);
            foreach (var key in configurations_.Keys)
            {
                element.AppendChild(configurations_[key].ToXml(doc));
            }

            return element;
        }

        public static DiscoveryConfiguration FromXml(XmlElement element)
        {
            DiscoveryConfiguration discoveryConfig = new DiscoveryConfiguration();

            foreach (XmlNode node in element.ChildNodes)
            {
                // Text, comment and whitespace nodes are not elements and are skipped.
                XmlElement child = node as XmlElement;
                if (child == null)
                {
                    continue;
                }

                Type configType = Type.GetType(child.GetAttribute(Xml.CHILD_TYPE_ATTR));
                // The result is cast with "as", so a returned object that is not an
                // IDiscoveryConfiguration is stored as null.
                IDiscoveryConfiguration config = configType.GetMethod("FromXml").Invoke(null, new object[] { child }) as IDiscoveryConfiguration;
                // The key is the child's element name, so when two children share a name, the
                // later one replaces the earlier.
                discoveryConfig.Configurations[child.Name] = config;
            }

            return discoveryConfig;
        }
    }
}
