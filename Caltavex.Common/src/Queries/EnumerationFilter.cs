using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.DB;

namespace Caltavex.Common.Queries
{
    /// <summary>
    /// Keeps rows whose column holds one of the chosen values of an enumeration. Include and
    /// Exclude narrow the values offered: when Include is set only its values are offered, and the
    /// values in Exclude never are; null when not set.
    /// </summary>
    [Serializable]
    public class EnumerationFilter : QueryFilter
    {
        /// <summary>Creates a filter with no values chosen.</summary>
        public EnumerationFilter()
        {
            Values = new List<long>();
            Include = new List<long>();
            Exclude = new List<long>();
        }

        /// <summary>The values chosen.</summary>
        public ICollection<long> Values { get; set; }

        /// <summary>The only values offered (all when null).</summary>
        public ICollection<long> Include { get; set; }

        /// <summary>The values never offered (none when null).</summary>
        public ICollection<long> Exclude { get; set; }

        /// <summary>The enumeration type of the column, by assembly-qualified name.</summary>
        public string ColumnTypeName { get; set; }

        /// <summary>The enumeration type of the column.</summary>
        public Type ColumnType
        {
            get { return string.IsNullOrEmpty(ColumnTypeName) ? null : Type.GetType(ColumnTypeName); }
            set { ColumnTypeName = value == null ? null : value.AssemblyQualifiedName; }
        }

        /// <inheritdoc/>
        public override void Initialize(XmlNode node)
        {
            base.Initialize(node);
            XmlElement element = (XmlElement)node;
            ColumnTypeName = element.GetAttribute("columnType");
            Values = Read_(element, "values") ?? new List<long>();
            Include = Read_(element, "include");
            Exclude = Read_(element, "exclude");
        }

        /// <inheritdoc/>
        protected override void Write(XmlElement element)
        {
            element.SetAttribute("columnType", ColumnTypeName ?? string.Empty);
            element.SetAttribute("values", Join_(Values));
            element.SetAttribute("include", Join_(Include));
            element.SetAttribute("exclude", Join_(Exclude));
        }

        /// <inheritdoc/>
        public override IPredicate ToPredicate(IQueryBuilder builder)
        {
            if (Values == null || Values.Count == 0)
            {
                return False(builder);
            }
            return builder.BinaryPred(BinOperators.In, builder.ColumnName(ColumnName), builder.Set(new List<long>(Values)));
        }

        /// <summary>The values of a list attribute; null when it has none (a list not set).</summary>
        private static List<long> Read_(XmlElement element, string name)
        {
            if (element.GetAttribute(name).Length == 0)
            {
                return null;
            }
            List<long> values = new List<long>();
            foreach (string value in element.GetAttribute(name).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                values.Add(long.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
            }
            return values;
        }

        private static string Join_(ICollection<long> values)
        {
            return values == null ? string.Empty : string.Join(",", values);
        }
    }
}
