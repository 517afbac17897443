using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Events
{
    /// <summary>
    /// Where alerts go: an action of a type (Email, Syslog, SNMP, EventLog, Exe) with its
    /// properties (addresses, servers, ports...). Kept as the element
    /// <c>&lt;eventAction id=".." name=".." type=".." details=".."&gt;&lt;property name=".." value=".."/&gt;...&lt;/eventAction&gt;</c>.
    /// </summary>
    [Serializable]
    public class EventAction
    {
        private const string Tag_ = "eventAction";

        private readonly Dictionary<string, string> properties_ = new Dictionary<string, string>();
        private string details_;

        /// <summary>Creates an action.</summary>
        public EventAction(int id, string name, string type, string details)
        {
            Id = id;
            Name = name;
            Type = type;
            details_ = details;
        }

        /// <summary>Reads an action from its element.</summary>
        public EventAction(XmlElement element)
            : this(int.Parse(XmlUtils.GetAttributeValue(element, "id", true), CultureInfo.InvariantCulture), element.GetAttribute("name"),
                XmlUtils.GetAttributeValue(element, "type", true), element.GetAttribute("details"))
        {
            foreach (XmlElement property in element.GetElementsByTagName("property"))
            {
                properties_[property.GetAttribute("name")] = property.GetAttribute("value");
            }
        }

        /// <summary>The action's id.</summary>
        public int Id { get; private set; }

        /// <summary>The action's name.</summary>
        public string Name { get; set; }

        /// <summary>The kind of action (Email, Syslog...).</summary>
        public string Type { get; set; }

        /// <summary>What the action does, as shown; its properties when no text was given.</summary>
        public string Details
        {
            get
            {
                if (!string.IsNullOrEmpty(details_))
                {
                    return details_;
                }
                List<string> properties = new List<string>();
                foreach (KeyValuePair<string, string> property in properties_)
                {
                    if (property.Key != "password")
                    {
                        properties.Add(property.Key + "=" + property.Value);
                    }
                }
                return string.Join(", ", properties);
            }
            set { details_ = value; }
        }

        /// <summary>A property's value; null when the action lacks it.</summary>
        public string GetProperty(string name)
        {
            string value;
            return properties_.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>Sets a property (its value as text).</summary>
        public void SetProperty(string name, object value)
        {
            properties_[name] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The action as an element of a new document.</summary>
        public XmlElement ToXml()
        {
            XmlDocument document = new XmlDocument();
            XmlElement element = document.CreateElement(Tag_);
            element.SetAttribute("id", Id.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("name", Name ?? string.Empty);
            element.SetAttribute("type", Type);
            element.SetAttribute("details", details_ ?? string.Empty);
            foreach (KeyValuePair<string, string> property in properties_)
            {
                XmlElement child = document.CreateElement("property");
                child.SetAttribute("name", property.Key);
                child.SetAttribute("value", property.Value);
                element.AppendChild(child);
            }
            return element;
        }
    }
}
