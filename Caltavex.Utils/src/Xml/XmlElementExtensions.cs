using System.Xml;

namespace Caltavex.Utils.Xml
{
    /// <summary>
    /// Extension methods reading and writing the text of an element's child elements.
    /// </summary>
    public static class XmlElementExtensions
    {
        /// <summary>
        /// Returns the first child element of the given name; a missing child is appended when
        /// <paramref name="create"/> is true, otherwise null is returned.
        /// </summary>
        public static XmlElement GetChildElement(this XmlElement parent, string name, bool create)
        {
            XmlElement child = XmlUtils.GetFirstMatchingChildXmlElement(parent, name, false);
            if (child == null && create)
            {
                child = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
            }
            return child;
        }

        /// <summary>
        /// Returns the text of the first child element of the given name; a missing child gives
        /// string.Empty when <paramref name="emptyIfMissing"/> is true, otherwise null.
        /// </summary>
        public static string GetElementValue(this XmlElement parent, string name, bool emptyIfMissing)
        {
            XmlElement child = XmlUtils.GetFirstMatchingChildXmlElement(parent, name, false);
            return child != null ? child.InnerText : emptyIfMissing ? string.Empty : null;
        }
    }
}
