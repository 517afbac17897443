using System.Collections;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Builds SQL statements in the dialect of one database provider. Names are quoted the
    /// provider's way; values become parameters when <see cref="DBManager"/> runs a statement.
    /// </summary>
    public interface IQueryBuilder
    {
        /// <summary>A column name; "t.col" is qualified by table, "*" stands for every column.</summary>
        IColumnName ColumnName(string name);

        /// <summary>A column name given an alias in a select list ("name AS alias").</summary>
        IColumnName ColumnName(string name, string alias);

        /// <summary>A value; null is SQL NULL.</summary>
        IValue Value(object value);

        /// <summary>A value with a provider hint.</summary>
        IValue Value(object value, DBHint hint);

        /// <summary>A parenthesised list of values (or expressions) for IN.</summary>
        IExpression Set(IList values);

        /// <summary>A named parameter whose value is bound when the statement runs.</summary>
        IParameter Parameter(string name);

        /// <summary>The binding of a named parameter to a value.</summary>
        IParameter Parameter(string name, object value);

        /// <summary>"left op right". With And/Or a null operand is left out.</summary>
        IBinaryPred BinaryPred(BinOperators op, IExpression left, IExpression right);

        /// <summary>A unary operator applied to an operand (NOT, IS NULL, ...).</summary>
        IPredicate UnaryPred(UnOperators op, IExpression operand);

        /// <summary>"column = value" for an UPDATE.</summary>
        IColumnAssignment ColumnAssignment(string column, IExpression value);

        /// <summary>An expression given an alias in a select list.</summary>
        IColumnExpression ColumnExpression(IExpression expression, string alias);

        /// <summary>The 1-based position of a result column, for ORDER BY.</summary>
        IColumnRef ColumnIndex(int index);

        /// <summary>A select list of every column ("*").</summary>
        IList AllColumns { get; }

        /// <summary>A sort key.</summary>
        IOrderBy OrderBy(IExpression expression, SortTypes sort);

        /// <summary>A table name.</summary>
        ITableName TableName(string name);

        /// <summary>A table of a FROM clause.</summary>
        IFromTable FromClause(string table);

        /// <summary>A table of a FROM clause with an alias.</summary>
        IFromTable FromClause(string table, string alias);

        /// <summary>A sub-select of a FROM clause with an alias.</summary>
        IFromClause FromClause(ISelect select, string alias);

        /// <summary>"left JOIN right ON leftColumn = rightColumn".</summary>
        IFromJoin FromClause(JoinTypes type, ITableName left, ITableName right, IColumnName leftColumn, IColumnName rightColumn);

        /// <summary>A join whose left side is itself a join.</summary>
        IFromJoin FromClause(JoinTypes type, IFromClause left, ITableName right, IColumnName leftColumn, IColumnName rightColumn);

        /// <summary>SELECT columns FROM from.</summary>
        ISelect Select(IList columns, IList from);

        /// <summary>SELECT columns FROM from WHERE where.</summary>
        ISelect Select(IList columns, IList from, IPredicate where);

        /// <summary>
        /// A SELECT. Items of the two lists that are IOrderBy sort the result; other
        /// expressions group it. Null parts are left out.
        /// </summary>
        ISelect Select(IList columns, IList from, IPredicate where, IList orderBy, IList groupBy);

        /// <summary>A SELECT of at most limit rows (no limit when limit is not positive).</summary>
        ISelect Select(IList columns, IList from, IPredicate where, IList orderBy, IList groupBy, int limit);

        /// <summary>A SELECT with a provider hint.</summary>
        ISelect Select(IList columns, IList from, IPredicate where, IList orderBy, IList groupBy, DBHint hint);

        /// <summary>first UNION second.</summary>
        ISelect Union(ISelect first, ISelect second);

        /// <summary>first UNION ALL second.</summary>
        ISelect UnionAll(ISelect first, ISelect second);

        /// <summary>INSERT INTO table (columns) VALUES (values).</summary>
        IInsertFromValues InsertFromValues(string table, IList columns, IList values);

        /// <summary>INSERT INTO table (columns) SELECT ...</summary>
        IInsertFromSelect InsertFromSelect(string table, IList columns, ISelect select);

        /// <summary>UPDATE table SET assignments WHERE where.</summary>
        IUpdateFromValues UpdateFromValues(string table, IList assignments, IPredicate where);

        /// <summary>DELETE FROM table WHERE where (every row when where is null).</summary>
        IDeleteWhere DeleteWhere(string table, IPredicate where);

        /// <summary>Several inserts run together; the row counts add up.</summary>
        IBulkInsert BulkInsert(IList inserts);

        /// <summary>Several updates run together; the row counts add up.</summary>
        IUpdate BulkUpdate(IList updates);

        /// <summary>Several deletes run together; the row counts add up.</summary>
        IDelete BulkDelete(IList deletes);

        /// <summary>Renames a table.</summary>
        IStatement RenameTable(ITableName table, ITableName newName);

        /// <summary>DROP TABLE.</summary>
        IDropTable DropTable(ITableName table);

        /// <summary>DROP VIEW.</summary>
        IStatement DropView(ITableName view);

        /// <summary>whenTrue where condition holds, else whenFalse.</summary>
        IFuncIf FuncIf(IPredicate condition, IExpression whenTrue, IExpression whenFalse);

        /// <summary>COUNT(expression).</summary>
        IFunction FuncCount(IExpression expression);

        /// <summary>SUM(expression).</summary>
        IFunction FuncSum(IExpression expression);

        /// <summary>MAX(expression).</summary>
        IFunction FuncMax(IExpression expression);

        /// <summary>MIN(expression).</summary>
        IFunction FuncMin(IExpression expression);

        /// <summary>DISTINCT expression (a select item, or inside COUNT).</summary>
        IFunction FuncDistinct(IExpression expression);

        /// <summary>The time of day part of a date and time.</summary>
        IFunction FuncTime(IExpression expression);

        /// <summary>The length of a string.</summary>
        IFunction FuncLength(IExpression expression);

        /// <summary>The strings joined end to end.</summary>
        IFunction FuncConcat(IEnumerable expressions);

        /// <summary>The first length characters of a string.</summary>
        IFunction FuncLeft(IExpression expression, IExpression length);

        /// <summary>The last length characters of a string.</summary>
        IFunction FuncRight(IExpression expression, IExpression length);

        /// <summary>The database's local date and time.</summary>
        IFunction FuncNow();

        /// <summary>The database's UTC date and time.</summary>
        IFunction FuncNowGMT();

        /// <summary>A new unique identifier.</summary>
        IFunction FuncNewId();

        /// <summary>A date less amount units.</summary>
        IFunction FuncSubDate(IExpression date, uint amount, DateTimeUnits units);
    }
}
