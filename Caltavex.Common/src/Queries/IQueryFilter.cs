using System.Xml;
using Caltavex.Utils.DB;

namespace Caltavex.Common.Queries
{
    /// <summary>
    /// A condition on one column of a query. Its state reads from and writes to XML (its
    /// ToString is its XML element), so queries, report links and the data source configuration
    /// carry filters as text.
    /// </summary>
    public interface IQueryFilter
    {
        /// <summary>The column filtered.</summary>
        string ColumnName { get; }

        /// <summary>Whether the condition applies.</summary>
        bool Enabled { get; set; }

        /// <summary>Whether the condition always applies and cannot be switched off.</summary>
        bool Mandatory { get; }

        /// <summary>Reads the filter's state from its XML element.</summary>
        void Initialize(XmlNode node);

        /// <summary>The condition as a predicate of the query builder.</summary>
        IPredicate ToPredicate(IQueryBuilder builder);
    }
}
