using System.Collections.Generic;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.DataInspector
{
    /// <summary>Reads the parts of the incident XML kept as text of their own.</summary>
    public static class DataIncidentXmlHandler
    {
        /// <summary>
        /// The dictionary of a rule trace's additional information (what the user answered):
        /// &lt;dictionary&gt;&lt;item key=""&gt;value&lt;/item&gt;...&lt;/dictionary&gt;.
        /// </summary>
        public static IDictionary<string, object> DesearlizeDictionary(string xml)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach (XmlElement item in XmlUtils.LoadXml(xml).DocumentElement.SelectNodes("item"))
            {
                result[item.GetAttribute("key")] = item.InnerText;
            }
            return result;
        }
    }
}
