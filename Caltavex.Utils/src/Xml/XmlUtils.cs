using System;
using System.IO;
using System.Text;
using System.Xml;

using Caltavex.Utils.Exceptions;

namespace Caltavex.Utils.Xml
{
    /// <summary>
    /// Helpers for reading and writing XML documents, elements and attributes. A value marked as
    /// required that is missing raises SOperationAbortedException with Errors.MissingNecessaryElement.
    /// </summary>
    public static class XmlUtils
    {
        /// <summary>
        /// Pass as the "required" argument: the value must be present.
        /// </summary>
        public const bool NonNullable = true;

        #region Loading

        /// <summary>
        /// Loads an XML document from a file.
        /// </summary>
        public static XmlDocument Load(string path, bool preserveWhitespace)
        {
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = preserveWhitespace;
            try
            {
                doc.Load(path);
            }
            catch (XmlException e)
            {
                throw new SOperationAbortedException(e, Errors.XMLWrongFormat, path);
            }
            catch (Exception e)
            {
                throw new SOperationAbortedException(e, Errors.XMLReadFailed, path);
            }
            return doc;
        }

        /// <summary>
        /// Loads an XML document from a file opened with the given sharing mode.
        /// </summary>
        public static XmlDocument GetXmlDocument(string path, FileShare share)
        {
            XmlDocument doc = new XmlDocument();
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, share))
            {
                doc.Load(stream);
            }
            return doc;
        }

        /// <summary>
        /// Parses an XML document from a string.
        /// </summary>
        public static XmlDocument LoadXml(string xml)
        {
            return LoadXml(xml, false);
        }

        /// <summary>
        /// Parses an XML document from a string.
        /// </summary>
        public static XmlDocument LoadXml(string xml, bool preserveWhitespace)
        {
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = preserveWhitespace;
            try
            {
                doc.LoadXml(xml);
            }
            catch (XmlException e)
            {
                throw new SOperationAbortedException(e, Errors.XMLWrongFormat, e.Message);
            }
            return doc;
        }

        /// <summary>
        /// Returns the XML text of a node.
        /// </summary>
        public static string ToString(XmlNode node)
        {
            return ToString(node, false);
        }

        /// <summary>
        /// Returns the XML text of a node; indented, and without an XML declaration, when
        /// <paramref name="indent"/> is true.
        /// </summary>
        public static string ToString(XmlNode node, bool indent)
        {
            if (node == null)
            {
                return null;
            }
            if (!indent)
            {
                return node.OuterXml;
            }
            StringBuilder text = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            using (XmlWriter writer = XmlWriter.Create(text, settings))
            {
                (node is XmlDocument ? ((XmlDocument)node).DocumentElement : node).WriteTo(writer);
            }
            return text.ToString();
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Returns whether the element has the attribute.
        /// </summary>
        public static bool AttributeExists(XmlElement element, string name)
        {
            return element.HasAttribute(name);
        }

        /// <summary>
        /// Returns the attribute's value, or null when it is missing.
        /// </summary>
        public static string GetAttributeValue(XmlElement element, string name)
        {
            return GetAttributeValue(element, name, null, false);
        }

        /// <summary>
        /// Returns the attribute's value; a missing attribute gives null, or throws when required.
        /// </summary>
        public static string GetAttributeValue(this XmlElement element, string name, bool required)
        {
            return GetAttributeValue(element, name, null, required);
        }

        /// <summary>
        /// Returns the attribute's value, or <paramref name="defaultValue"/> when it is missing.
        /// </summary>
        public static string GetAttributeValue(XmlElement element, string name, string defaultValue)
        {
            return GetAttributeValue(element, name, defaultValue, false);
        }

        /// <summary>
        /// Returns the attribute's value; a missing attribute throws when required and otherwise
        /// gives <paramref name="defaultValue"/>.
        /// </summary>
        public static string GetAttributeValue(XmlElement element, string name, string defaultValue, bool required)
        {
            XmlAttribute attribute = element == null ? null : element.GetAttributeNode(name);
            if (attribute != null)
            {
                return attribute.Value;
            }
            if (required)
            {
                throw new SOperationAbortedException(Errors.MissingNecessaryElement,
                    "Attribute '{0}' is missing in element '{1}'", name, element == null ? null : element.Name);
            }
            return defaultValue;
        }

        /// <summary>
        /// Sets the attribute's value, adding the attribute when missing.
        /// </summary>
        public static void SetAttributeValue(XmlElement element, string name, string value)
        {
            SetAttributeValue(element, name, value, false);
        }

        /// <summary>
        /// Sets the attribute's value. With <paramref name="mustExist"/> the attribute must already
        /// be there; otherwise it is added when missing.
        /// </summary>
        public static void SetAttributeValue(XmlElement element, string name, string value, bool mustExist)
        {
            if (mustExist && !element.HasAttribute(name))
            {
                throw new SOperationAbortedException(Errors.MissingNecessaryElement,
                    "Attribute '{0}' is missing in element '{1}'", name, element.Name);
            }
            element.SetAttribute(name, value);
        }

        #endregion

        #region Elements

        /// <summary>
        /// Selects the first node matching the XPath expression, or null.
        /// </summary>
        public static XmlNode GetNode(XmlNode node, string xpath)
        {
            return GetNode(node, xpath, null, false);
        }

        /// <summary>
        /// Selects the first node matching the XPath expression; none found gives null, or throws
        /// when required.
        /// </summary>
        public static XmlNode GetNode(XmlNode node, string xpath, bool required)
        {
            return GetNode(node, xpath, null, required);
        }

        /// <summary>
        /// Selects the first node matching the XPath expression with the given namespaces.
        /// </summary>
        public static XmlNode GetNode(XmlNode node, string xpath, XmlNamespaceManager namespaces, bool required)
        {
            XmlNode result = node == null ? null
                : namespaces == null ? node.SelectSingleNode(xpath) : node.SelectSingleNode(xpath, namespaces);
            if (result == null && required)
            {
                throw new SOperationAbortedException(Errors.MissingNecessaryElement, "Node '{0}' was not found", xpath);
            }
            return result;
        }

        /// <summary>
        /// Returns the first child element of the given name.
        /// </summary>
        public static XmlElement GetChildElement(XmlElement parent, string name, bool required)
        {
            return GetFirstMatchingChildXmlElement(parent, name, required);
        }

        /// <summary>
        /// Returns the first child element of the given name; none found gives null, or throws when
        /// required.
        /// </summary>
        public static XmlElement GetFirstMatchingChildXmlElement(this XmlElement parent, string name, bool required)
        {
            return GetFirstMatchingChildXmlElement(parent, name, null, null, required, true);
        }

        /// <summary>
        /// Returns the first child element of the given name whose attribute has the given value.
        /// </summary>
        public static XmlElement GetFirstMatchingChildXmlElement(XmlElement parent, string name,
            string attributeName, string attributeValue, bool required)
        {
            return GetFirstMatchingChildXmlElement(parent, name, attributeName, attributeValue, required, true);
        }

        /// <summary>
        /// Returns the first child element of the given name whose attribute has the given value,
        /// compared with or without case.
        /// </summary>
        public static XmlElement GetFirstMatchingChildXmlElement(XmlElement parent, string name,
            string attributeName, string attributeValue, bool required, bool caseSensitive)
        {
            if (parent != null)
            {
                foreach (XmlNode child in parent.ChildNodes)
                {
                    XmlElement element = child as XmlElement;
                    if (element != null && element.Name == name && (attributeName == null
                        || string.Equals(element.GetAttribute(attributeName), attributeValue,
                            caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase)))
                    {
                        return element;
                    }
                }
            }
            if (required)
            {
                throw new SOperationAbortedException(Errors.MissingNecessaryElement,
                    "Element '{0}' {1}={2} was not found", name, attributeName, attributeValue);
            }
            return null;
        }

        /// <summary>
        /// Appends a child element with the given text to the parent and returns it.
        /// </summary>
        public static XmlElement AddChildElement(XmlElement parent, XmlDocument doc, string name, string text)
        {
            XmlElement child = doc.CreateElement(name);
            child.InnerText = text;
            parent.AppendChild(child);
            return child;
        }

        /// <summary>
        /// Replaces the element by an element of the new name holding the same children, and the
        /// same attributes when <paramref name="keepAttributes"/> is true. Returns the new element.
        /// </summary>
        public static XmlElement RenameNode(XmlElement element, string newName, bool keepAttributes)
        {
            if (element.Name == newName)
            {
                return element;
            }
            XmlElement renamed = element.OwnerDocument.CreateElement(newName);
            if (keepAttributes)
            {
                while (element.Attributes.Count > 0)
                {
                    renamed.Attributes.Append(element.Attributes[0]);
                }
            }
            while (element.HasChildNodes)
            {
                renamed.AppendChild(element.FirstChild);
            }
            element.ParentNode.ReplaceChild(renamed, element);
            return renamed;
        }

        #endregion

        #region Escaping

        /// <summary>
        /// Escapes the XML special characters of a value (&amp;, &lt;, &gt;, quotes).
        /// </summary>
        public static string XmlEscape(string value)
        {
            return value == null ? null : System.Security.SecurityElement.Escape(value);
        }

        /// <summary>
        /// Reverses <see cref="XmlEscape"/>: replaces the XML entities of a value by their characters.
        /// </summary>
        public static string XmlDecodeValue(string value)
        {
            if (string.IsNullOrEmpty(value) || value.IndexOf('&') < 0)
            {
                return value;
            }
            return value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"")
                .Replace("&apos;", "'").Replace("&amp;", "&");
        }

        #endregion
    }
}
