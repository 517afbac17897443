using System;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The technicians of a settings policy. Its XML form, kept in the settings body, is
    /// <c>&lt;technicians&gt;&lt;technician name [sid]/&gt;...&lt;/technicians&gt;</c>.
    /// </summary>
    [Serializable]
    public class TechnicianGroup : List<Technician>
    {
        /// <summary>Reads the XML form; an empty text gives an empty group.</summary>
        public static TechnicianGroup FromXml(string xml)
        {
            TechnicianGroup result = new TechnicianGroup();
            if (string.IsNullOrEmpty(xml))
            {
                return result;
            }
            foreach (XmlNode node in XmlUtils.LoadXml(xml).DocumentElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null)
                {
                    result.Add(element.HasAttribute("sid")
                        ? Technician.DomainTechnician(element.GetAttribute("name"), element.GetAttribute("sid"))
                        : Technician.LocalTechnician(element.GetAttribute("name")));
                }
            }
            return result;
        }

        /// <summary>The XML form, indented when <paramref name="indent"/>.</summary>
        public string ToXml(bool indent)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("technicians");
            doc.AppendChild(root);
            foreach (Technician technician in this)
            {
                XmlElement element = doc.CreateElement("technician");
                element.SetAttribute("name", technician.Name);
                if (technician.IsDomainTechnician)
                {
                    element.SetAttribute("sid", technician.Sid);
                }
                root.AppendChild(element);
            }
            return XmlUtils.ToString(root, indent);
        }
    }
}
