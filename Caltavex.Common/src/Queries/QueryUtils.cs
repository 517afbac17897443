using System;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Common.Policy;
using Caltavex.Utils.Xml;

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

        /// <summary>
        /// Reads the queries of a file written by <see cref="ExportQueries"/>, the names of
        /// built-in entities ("$$KEY$$") put in the localizer's language. The queries are not stored yet.
        /// </summary>
        public static Query[] ImportQueries(string fileName, PolicyEntitiesLocalizer localizer)
        {
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            string xml = localizer == null ? document.OuterXml : localizer.Localize(document.OuterXml);
            List<Query> queries = new List<Query>();
            foreach (XmlElement element in XmlUtils.LoadXml(xml).DocumentElement.SelectNodes("query"))
            {
                DataSource.Types type = (DataSource.Types)Enum.Parse(typeof(DataSource.Types), element.GetAttribute("type"));
                Query query = Query.Create(type, (long)DataSource.SuperTypes.Generic);
                query.Name = element.GetAttribute("name");
                query.Description = element.GetAttribute("description");
                XmlElement body = element.SelectSingleNode("*") as XmlElement;
                if (body != null)
                {
                    query.Body = new Query.QueryBody(body.OuterXml);
                }
                queries.Add(query);
            }
            return queries.ToArray();
        }
    }
}
