using System.Collections;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// A SQL statement. ToString() gives its SQL text with values written as literals;
    /// <see cref="DBManager"/> runs it with values passed as parameters.
    /// </summary>
    public interface IStatement
    {
    }

    /// <summary>
    /// A SELECT (or a UNION of selects); it may stand as an expression, for example the set of
    /// an IN predicate.
    /// </summary>
    public interface ISelect : IStatement, IExpression
    {
        /// <summary>
        /// The select list (IColumn items); empty or null selects every column.
        /// </summary>
        IList Columns { get; set; }

        /// <summary>
        /// The FROM items (IFromClause).
        /// </summary>
        IList From { get; set; }

        /// <summary>
        /// The WHERE condition, or null.
        /// </summary>
        IPredicate Where { get; set; }
    }

    /// <summary>
    /// An INSERT.
    /// </summary>
    public interface IInsert : IStatement
    {
    }

    /// <summary>
    /// INSERT INTO table (columns) VALUES (values).
    /// </summary>
    public interface IInsertFromValues : IInsert
    {
    }

    /// <summary>
    /// INSERT INTO table (columns) SELECT ...
    /// </summary>
    public interface IInsertFromSelect : IInsert
    {
        /// <summary>
        /// The target table.
        /// </summary>
        ITableName Table { get; set; }

        /// <summary>
        /// The select giving the rows.
        /// </summary>
        ISelect Query { get; set; }
    }

    /// <summary>
    /// Several inserts run as one statement.
    /// </summary>
    public interface IBulkInsert : IInsert
    {
    }

    /// <summary>
    /// An UPDATE.
    /// </summary>
    public interface IUpdate : IStatement
    {
    }

    /// <summary>
    /// UPDATE table SET assignments WHERE condition.
    /// </summary>
    public interface IUpdateFromValues : IUpdate
    {
        /// <summary>
        /// The updated table.
        /// </summary>
        ITableName Table { get; set; }

        /// <summary>
        /// The WHERE condition; null updates every row.
        /// </summary>
        IPredicate Where { get; set; }
    }

    /// <summary>
    /// A DELETE.
    /// </summary>
    public interface IDelete : IStatement
    {
    }

    /// <summary>
    /// DELETE FROM table WHERE condition.
    /// </summary>
    public interface IDeleteWhere : IDelete
    {
        /// <summary>
        /// The table rows are deleted from.
        /// </summary>
        ITableName Table { get; set; }
    }

    /// <summary>
    /// DROP TABLE.
    /// </summary>
    public interface IDropTable : IStatement
    {
    }
}
