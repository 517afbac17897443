using Caltavex.Utils.DB;

namespace Caltavex.Common.Domain
{
    /// <summary>
    /// Adds a joined table to computer listings: the table, the two columns the join compares, an
    /// optional filter and the extra columns selected.
    /// </summary>
    public interface IComputersSelectExtender
    {
        /// <summary>The table joined to the hosts.</summary>
        ITableName GetTableName(IQueryBuilder builder);

        /// <summary>The hosts column of the join condition.</summary>
        IColumnName GetLeftColumn(IQueryBuilder builder);

        /// <summary>The joined table's column of the join condition.</summary>
        IColumnName GetRightColumn(IQueryBuilder builder);

        /// <summary>An extra filter, or null for none.</summary>
        IPredicate GetPredicate(IQueryBuilder builder);

        /// <summary>The joined table's columns added to the listing.</summary>
        IExpression[] GetColumnsToSelect(IQueryBuilder builder);
    }
}
