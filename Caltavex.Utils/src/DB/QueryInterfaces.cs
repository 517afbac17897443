using System.Collections;
using System.Text;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// A piece of SQL made by an <see cref="IQueryBuilder"/>: a column, a value, a function, a
    /// predicate or a sub-select. ToString() gives its SQL text with values written as literals.
    /// </summary>
    public interface IExpression
    {
        /// <summary>
        /// Appends the SQL text of the expression, values written as literals.
        /// </summary>
        void ToString(StringBuilder sql);
    }

    /// <summary>
    /// A value. Statements run by <see cref="DBManager"/> pass it as a parameter.
    /// </summary>
    public interface IValue : IExpression
    {
        /// <summary>
        /// The value itself (null for SQL NULL).
        /// </summary>
        object Value { get; set; }
    }

    /// <summary>
    /// A named parameter of a prepared statement: in a statement it stands for its value; given
    /// to DBManager.Select/Insert/Update/Delete it binds that value.
    /// </summary>
    public interface IParameter : IValue
    {
        /// <summary>
        /// The parameter name, without the provider's marker.
        /// </summary>
        string Name { get; }
    }

    /// <summary>
    /// An item of a select list.
    /// </summary>
    public interface IColumn : IExpression
    {
    }

    /// <summary>
    /// A reference to a result column (a name or a column position), usable in ORDER BY.
    /// </summary>
    public interface IColumnRef : IColumn
    {
    }

    /// <summary>
    /// A column name, optionally qualified by its table ("t.col") and given an alias.
    /// </summary>
    public interface IColumnName : IColumnRef
    {
        /// <summary>
        /// The column name as given to the builder.
        /// </summary>
        string Name { get; }
    }

    /// <summary>
    /// An expression given an alias in a select list.
    /// </summary>
    public interface IColumnExpression : IColumn
    {
    }

    /// <summary>
    /// A SQL function call.
    /// </summary>
    public interface IFunction : IColumn
    {
    }

    /// <summary>
    /// A conditional value: the first expression where the predicate holds, else the second.
    /// </summary>
    public interface IFuncIf : IFunction
    {
    }

    /// <summary>
    /// A condition.
    /// </summary>
    public interface IPredicate : IExpression
    {
    }

    /// <summary>
    /// A condition of two operands joined by a <see cref="BinOperators"/>.
    /// </summary>
    public interface IBinaryPred : IPredicate
    {
    }

    /// <summary>
    /// A sort key of ORDER BY.
    /// </summary>
    public interface IOrderBy
    {
    }

    /// <summary>
    /// "column = value" of an UPDATE.
    /// </summary>
    public interface IColumnAssignment
    {
    }

    /// <summary>
    /// A table name.
    /// </summary>
    public interface ITableName
    {
        /// <summary>
        /// The table name; statements built on it use the name it has when they run.
        /// </summary>
        string Name { get; set; }
    }

    /// <summary>
    /// An item of a FROM clause.
    /// </summary>
    public interface IFromClause
    {
    }

    /// <summary>
    /// A table in a FROM clause.
    /// </summary>
    public interface IFromTable : IFromClause
    {
        /// <summary>
        /// The table.
        /// </summary>
        ITableName Table { get; set; }
    }

    /// <summary>
    /// Two FROM items joined on two equal columns.
    /// </summary>
    public interface IFromJoin : IFromClause
    {
    }
}
