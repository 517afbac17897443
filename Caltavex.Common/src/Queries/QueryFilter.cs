using System;
using System.Globalization;
using System.Xml;
using Caltavex.Utils.DB;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Queries
{
    /// <summary>
    /// What every filter shares: the column, its name in a query's body, whether it applies, and its
    /// XML element <c>&lt;filter kind=".." [name=".."] column=".." enabled=".." mandatory=".." .../&gt;</c>;
    /// the kinds add their own attributes.
    /// </summary>
    [Serializable]
    public abstract class QueryFilter : IQueryFilter
    {
        /// <summary>The tag of a filter's element.</summary>
        public const string Tag = "filter";

        private string name_;

        /// <inheritdoc/>
        public string ColumnName { get; set; }

        /// <summary>
        /// The filter's name in a query's body: the column's, unless the filter is known by another
        /// name (the logs world's command line and drill-downs name some filters as the console's
        /// property enums do: OS_TYPE filters the OSName column).
        /// </summary>
        public string Name
        {
            get { return name_ ?? ColumnName; }
            set { name_ = value == ColumnName ? null : value; }
        }

        /// <inheritdoc/>
        public bool Enabled { get; set; }

        /// <inheritdoc/>
        public bool Mandatory { get; set; }

        /// <summary>Creates the filter a filter element describes, of the kind it names.</summary>
        public static QueryFilter Create(XmlElement element)
        {
            QueryFilter filter;
            switch (XmlUtils.GetAttributeValue(element, "kind", true))
            {
                case "Time": filter = new TimeFilter(); break;
                case "Text": filter = new TextFilter(); break;
                case "Enumeration": filter = new EnumerationFilter(); break;
                case "StorageSize": filter = new StorageSizeFilter(); break;
                case "Delegated": filter = new DelegatedFilter(); break;
                default: throw new ArgumentException("Unknown filter kind: " + element.GetAttribute("kind"));
            }
            filter.Initialize(element);
            return filter;
        }

        /// <inheritdoc/>
        public virtual void Initialize(XmlNode node)
        {
            XmlElement element = (XmlElement)node;
            ColumnName = element.GetAttribute("column");
            Name = element.HasAttribute("name") ? element.GetAttribute("name") : null;
            Enabled = element.GetAttribute("enabled") == bool.TrueString;
            Mandatory = element.GetAttribute("mandatory") == bool.TrueString;
        }

        /// <inheritdoc/>
        public abstract IPredicate ToPredicate(IQueryBuilder builder);

        /// <summary>A copy of the filter.</summary>
        public QueryFilter Copy()
        {
            return Create(ToXml(new XmlDocument()));
        }

        /// <summary>Writes the filter as an element of the document.</summary>
        public XmlElement ToXml(XmlDocument document)
        {
            XmlElement element = document.CreateElement(Tag);
            element.SetAttribute("kind", GetType().Name.Replace("Filter", string.Empty));
            if (name_ != null)
            {
                element.SetAttribute("name", name_);
            }
            element.SetAttribute("column", ColumnName);
            element.SetAttribute("enabled", Enabled.ToString());
            element.SetAttribute("mandatory", Mandatory.ToString());
            Write(element);
            return element;
        }

        /// <summary>Writes the kind's own state into the element.</summary>
        protected abstract void Write(XmlElement element);

        /// <summary>A predicate that holds for no row.</summary>
        protected static IPredicate False(IQueryBuilder builder)
        {
            return builder.BinaryPred(BinOperators.Equals, builder.Value(1), builder.Value(0));
        }

        /// <summary>Reads a number attribute; the default when absent.</summary>
        protected static long GetLong(XmlElement element, string name, long defaultValue)
        {
            string value = element.GetAttribute(name);
            return value.Length == 0 ? defaultValue : long.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The filter's XML element as text.</summary>
        public override string ToString()
        {
            return ToXml(new XmlDocument()).OuterXml;
        }
    }
}
