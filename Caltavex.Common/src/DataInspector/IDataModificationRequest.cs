using System.Xml;

namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// A change a decision makes to the inspected data, written into the decision XML.
    /// </summary>
    public interface IDataModificationRequest
    {
        /// <summary>
        /// Returns the request as an element of <paramref name="ownerDoc"/>.
        /// </summary>
        XmlElement ToXML(XmlDocument ownerDoc);
    }
}
