using System.Xml;

namespace Caltavex.Common.Queries
{
    /// <summary>
    /// Saved queries as files (.spq): an XML document listing each query's type, name,
    /// description and body.
    /// </summary>
    public static class QueryUtils
    {
        /// <summary>
        /// Writes the queries to the file, replacing it.
        /// </summary>
        public static void ExportQueries(Query[] queries, string fileName)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("queries");
            document.AppendChild(root);
            foreach (Query query in queries)
            {
                XmlElement element = document.CreateElement("query");
                element.SetAttribute("type", query.Type.ToString());
                element.SetAttribute("name", query.Name);
                element.SetAttribute("description", query.Description);
                element.AppendChild(document.ImportNode(query.Body.ToXml(), true));
                root.AppendChild(element);
            }
            document.Save(fileName);
        }
    }
}
