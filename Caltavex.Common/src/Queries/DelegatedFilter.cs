using System;
using System.Xml;
using Caltavex.Utils.DB;

namespace Caltavex.Common.Queries
{
    /// <summary>A filter whose condition is another filter's, shown by an editor of its own sub-type (a vendor name picker...).</summary>
    [Serializable]
    public class DelegatedFilter : QueryFilter
    {
        /// <summary>The editors a delegated filter is shown with.</summary>
        public enum SubTypes
        {
            VendorName
        }

        /// <summary>The editor kind.</summary>
        public SubTypes SubType { get; set; }

        /// <summary>The filter whose condition applies.</summary>
        public QueryFilter InnerFilter { get; set; }

        /// <inheritdoc/>
        public override void Initialize(XmlNode node)
        {
            base.Initialize(node);
            XmlElement element = (XmlElement)node;
            SubType = (SubTypes)Enum.Parse(typeof(SubTypes), element.GetAttribute("subType"));
            InnerFilter = Create((XmlElement)element.SelectSingleNode(Tag));
        }

        /// <inheritdoc/>
        protected override void Write(XmlElement element)
        {
            element.SetAttribute("subType", SubType.ToString());
            element.AppendChild(InnerFilter.ToXml(element.OwnerDocument));
        }

        /// <inheritdoc/>
        public override IPredicate ToPredicate(IQueryBuilder builder)
        {
            return InnerFilter.ToPredicate(builder);
        }
    }
}
