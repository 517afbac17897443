using System;
using System.Xml;
using Caltavex.Utils;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Queries
{
    /// <summary>
    /// A column of a data source: its name, the .NET type of its values, its labels (comma
    /// separated marks the console and reports act on), the feature it needs, and the filter a
    /// new query puts on it.
    /// </summary>
    [Serializable]
    public class DataSourceColumn
    {
        /// <summary>Creates the column.</summary>
        public DataSourceColumn(string name, string typeName, string assembly, string label, ApplicationFeatures requiredFeature,
            string metadata, bool primaryKey, bool visible, IQueryFilter filter)
        {
            Name = name;
            TypeName = typeName;
            Assembly = assembly;
            Label = label ?? string.Empty;
            RequiredFeature = requiredFeature;
            Metadata = metadata;
            PrimaryKey = primaryKey;
            Visible = visible;
            Filter = filter;
        }

        /// <summary>
        /// Reads the column from its element: <c>&lt;column name=".." type=".." assembly=".." label=".."
        /// requiredFeature=".." metadata=".." primaryKey=".." visible=".."&gt;[&lt;filter .../&gt;]&lt;/column&gt;</c>.
        /// </summary>
        public DataSourceColumn(XmlElement element)
            : this(XmlUtils.GetAttributeValue(element, "name", true), XmlUtils.GetAttributeValue(element, "type", "System.String"),
                XmlUtils.GetAttributeValue(element, "assembly", "mscorlib"), element.GetAttribute("label"),
                (ApplicationFeatures)Enum.Parse(typeof(ApplicationFeatures), XmlUtils.GetAttributeValue(element, "requiredFeature", "None")),
                element.GetAttribute("metadata"), element.GetAttribute("primaryKey") == bool.TrueString,
                element.GetAttribute("visible") != bool.FalseString, null)
        {
            XmlElement filter = element.SelectSingleNode(QueryFilter.Tag) as XmlElement;
            if (filter != null)
            {
                Filter = QueryFilter.Create(filter);
            }
        }

        /// <summary>The column's name.</summary>
        public string Name { get; private set; }

        /// <summary>The name of the type of its values.</summary>
        public string TypeName { get; private set; }

        /// <summary>The assembly of that type.</summary>
        public string Assembly { get; private set; }

        /// <summary>The type of its values.</summary>
        public Type Type
        {
            get { return ReflectionUtils.GetType(TypeName, Assembly); }
        }

        /// <summary>The labels, comma separated.</summary>
        public string Label { get; private set; }

        /// <summary>The feature the column needs.</summary>
        public ApplicationFeatures RequiredFeature { get; private set; }

        /// <summary>Where the value comes from; empty when the source lacks the column.</summary>
        public string Metadata { get; private set; }

        /// <summary>Whether the column is the key.</summary>
        public bool PrimaryKey { get; private set; }

        /// <summary>Whether the column is shown.</summary>
        public bool Visible { get; private set; }

        /// <summary>The filter a new query puts on the column; null when none.</summary>
        public IQueryFilter Filter { get; private set; }

        /// <summary>Whether a new query filters the column.</summary>
        public bool HasFilter
        {
            get { return Filter != null; }
        }

        /// <summary>Whether the column carries the label.</summary>
        public bool IsAnnotatedWithLabel(string label)
        {
            return Array.IndexOf(Label.Split(','), label) >= 0;
        }
    }
}
