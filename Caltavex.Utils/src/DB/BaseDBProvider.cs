using System;
using System.Collections;
using System.Data.Common;
using System.Globalization;
using System.Text;
using Caltavex.Utils.DB.Sql;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Base of the providers: builds statements in the provider's dialect and opens its
    /// connections. A subclass gives the ADO.NET factory, the connection string and the meaning
    /// of the provider's error numbers.
    /// </summary>
    public abstract class BaseDBProvider : IDBProvider
    {
        private readonly DBInfo dbInfo_;

        internal readonly DBProviders Kind;

        /// <summary>
        /// Traces the statements of the managers made without a tracer of their own.
        /// </summary>
        internal readonly Tracer Tracer;

        internal BaseDBProvider(Tracer tracer, DBInfo dbInfo, DBProviders kind)
        {
            if (dbInfo == null)
            {
                throw new ArgumentNullException("dbInfo");
            }
            if (tracer == null)
            {
                throw new ArgumentNullException("tracer");
            }
            Tracer = tracer;
            dbInfo_ = dbInfo;
            Kind = kind;
        }

        /// <summary>
        /// The connection details.
        /// </summary>
        public DBInfo DBInfo
        {
            get { return dbInfo_; }
        }

        internal abstract DbProviderFactory Factory { get; }

        internal abstract string ConnectionString { get; }

        /// <summary>
        /// The DBException that stands for a provider error, or null for any other error.
        /// </summary>
        internal abstract DBException Translate(DbException e);

        /// <summary>
        /// Sets up a connection just opened.
        /// </summary>
        internal virtual void Opened(DbConnection connection)
        {
        }

        internal DbConnection OpenConnection()
        {
            DbConnection connection = Factory.CreateConnection();
            connection.ConnectionString = ConnectionString;
            try
            {
                connection.Open();
                Opened(connection);
            }
            catch (DbException e)
            {
                connection.Dispose();
                throw Translate(e) ?? new DBExceptionIOFailure(e.Message, e);
            }
            return connection;
        }

        #region Dialect

        internal string Quote(string name)
        {
            switch (Kind)
            {
                case DBProviders.MySql: return "`" + name.Replace("`", "``") + "`";
                case DBProviders.MSSql: return "[" + name.Replace("]", "]]") + "]";
                default: return "\"" + name.Replace("\"", "\"\"") + "\"";
            }
        }

        /// <summary>
        /// Writes a value as a SQL literal.
        /// </summary>
        internal void Literal(StringBuilder sql, object value, bool ansi)
        {
            value = ToDbValue(value);
            if (value is DBNull)
            {
                sql.Append("NULL");
            }
            else if (value is bool)
            {
                sql.Append((bool)value ? "1" : "0");
            }
            else if (value is DateTime)
            {
                sql.Append(((DateTime)value).ToString("''yyyy-MM-dd HH:mm:ss''", CultureInfo.InvariantCulture));
            }
            else if (value is byte[])
            {
                sql.Append(Kind == DBProviders.MSSql ? "0x" : "X'");
                foreach (byte b in (byte[])value)
                {
                    sql.Append(b.ToString("X2"));
                }
                sql.Append(Kind == DBProviders.MSSql ? "" : "'");
            }
            else if (value is string)
            {
                string text = ((string)value).Replace("'", "''");
                if (Kind == DBProviders.MySql)
                {
                    text = text.Replace("\\", "\\\\");
                }
                sql.Append(Kind == DBProviders.MSSql && !ansi ? "N'" : "'").Append(text).Append('\'');
            }
            else
            {
                sql.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// The value as the ADO.NET providers take it: DBNull for null, numbers for enums and
        /// unsigned numbers, text for GUIDs and characters; a value given a value (IValue) takes
        /// that value's own.
        /// </summary>
        internal static object ToDbValue(object value)
        {
            if (value is IValue)
            {
                return ToDbValue(((IValue)value).Value);
            }
            if (value == null)
            {
                return DBNull.Value;
            }
            if (value is Enum)
            {
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            }
            if (value is uint || value is ushort || value is sbyte)
            {
                return Convert.ToInt64(value);
            }
            if (value is ulong)
            {
                ulong number = (ulong)value;
                return number <= long.MaxValue ? (object)(long)number : (decimal)number;
            }
            if (value is Guid || value is char)
            {
                return value.ToString();
            }
            return value;
        }

        private Text Function_(string name, params IExpression[] args)
        {
            return new Text(this, w => w.Append(name + "(").List(args, ", ").Append(")"));
        }

        #endregion

        #region IQueryBuilder

        IColumnName IQueryBuilder.ColumnName(string name)
        {
            return new Column(this, name, null);
        }

        IColumnName IQueryBuilder.ColumnName(string name, string alias)
        {
            return new Column(this, name, alias);
        }

        IValue IQueryBuilder.Value(object value)
        {
            return new Sql.Value(this, value, null);
        }

        IValue IQueryBuilder.Value(object value, DBHint hint)
        {
            return new Sql.Value(this, value, hint);
        }

        IExpression IQueryBuilder.Set(IList values)
        {
            return new ValueSet(this, values);
        }

        IParameter IQueryBuilder.Parameter(string name)
        {
            return new Sql.Parameter(this, name, null);
        }

        IParameter IQueryBuilder.Parameter(string name, object value)
        {
            return new Sql.Parameter(this, name, value);
        }

        IBinaryPred IQueryBuilder.BinaryPred(BinOperators op, IExpression left, IExpression right)
        {
            return new Sql.BinaryPred(this, op, left, right);
        }

        IPredicate IQueryBuilder.UnaryPred(UnOperators op, IExpression operand)
        {
            return new Sql.UnaryPred(this, op, operand);
        }

        IColumnAssignment IQueryBuilder.ColumnAssignment(string column, IExpression value)
        {
            return new Sql.ColumnAssignment(this, column, value);
        }

        IColumnExpression IQueryBuilder.ColumnExpression(IExpression expression, string alias)
        {
            return new Sql.ColumnExpression(this, expression, alias);
        }

        IColumnRef IQueryBuilder.ColumnIndex(int index)
        {
            return new Sql.ColumnIndex(this, index);
        }

        IList IQueryBuilder.AllColumns
        {
            get { return new IColumn[] { new Column(this, "*", null) }; }
        }

        IOrderBy IQueryBuilder.OrderBy(IExpression expression, SortTypes sort)
        {
            return new Sql.OrderBy(this, expression, sort);
        }

        ITableName IQueryBuilder.TableName(string name)
        {
            return new Sql.TableName(name);
        }

        IFromTable IQueryBuilder.FromClause(string table)
        {
            return new FromTable(this, new Sql.TableName(table), null);
        }

        IFromTable IQueryBuilder.FromClause(string table, string alias)
        {
            return new FromTable(this, new Sql.TableName(table), alias);
        }

        IFromClause IQueryBuilder.FromClause(ISelect select, string alias)
        {
            return new FromSelect(this, select, alias);
        }

        IFromJoin IQueryBuilder.FromClause(JoinTypes type, ITableName left, ITableName right, IColumnName leftColumn, IColumnName rightColumn)
        {
            return new Join(this, type, left, right, leftColumn, rightColumn);
        }

        IFromJoin IQueryBuilder.FromClause(JoinTypes type, IFromClause left, ITableName right, IColumnName leftColumn, IColumnName rightColumn)
        {
            return new Join(this, type, left, right, leftColumn, rightColumn);
        }

        ISelect IQueryBuilder.Select(IList columns, IList from)
        {
            return new Sql.Select(this, columns, from, null, null, null, 0);
        }

        ISelect IQueryBuilder.Select(IList columns, IList from, IPredicate where)
        {
            return new Sql.Select(this, columns, from, where, null, null, 0);
        }

        ISelect IQueryBuilder.Select(IList columns, IList from, IPredicate where, IList orderBy, IList groupBy)
        {
            return new Sql.Select(this, columns, from, where, orderBy, groupBy, 0);
        }

        ISelect IQueryBuilder.Select(IList columns, IList from, IPredicate where, IList orderBy, IList groupBy, int limit)
        {
            return new Sql.Select(this, columns, from, where, orderBy, groupBy, limit);
        }

        ISelect IQueryBuilder.Select(IList columns, IList from, IPredicate where, IList orderBy, IList groupBy, DBHint hint)
        {
            return new Sql.Select(this, columns, from, where, orderBy, groupBy, 0);
        }

        ISelect IQueryBuilder.Union(ISelect first, ISelect second)
        {
            return new Sql.Union(this, first, second, false);
        }

        ISelect IQueryBuilder.UnionAll(ISelect first, ISelect second)
        {
            return new Sql.Union(this, first, second, true);
        }

        IInsertFromValues IQueryBuilder.InsertFromValues(string table, IList columns, IList values)
        {
            return new InsertValues(this, table, columns, values);
        }

        IInsertFromSelect IQueryBuilder.InsertFromSelect(string table, IList columns, ISelect select)
        {
            return new InsertSelect(this, new Sql.TableName(table), columns, select);
        }

        IUpdateFromValues IQueryBuilder.UpdateFromValues(string table, IList assignments, IPredicate where)
        {
            return new Update(this, new Sql.TableName(table), assignments, where);
        }

        IDeleteWhere IQueryBuilder.DeleteWhere(string table, IPredicate where)
        {
            return new Delete(this, new Sql.TableName(table), where);
        }

        IBulkInsert IQueryBuilder.BulkInsert(IList inserts)
        {
            return new Bulk(this, inserts);
        }

        IUpdate IQueryBuilder.BulkUpdate(IList updates)
        {
            return new Bulk(this, updates);
        }

        IDelete IQueryBuilder.BulkDelete(IList deletes)
        {
            return new Bulk(this, deletes);
        }

        IStatement IQueryBuilder.RenameTable(ITableName table, ITableName newName)
        {
            switch (Kind)
            {
                case DBProviders.MySql:
                    return new Text(this, w => w.Append("RENAME TABLE ").Name(table.Name).Append(" TO ").Name(newName.Name));
                case DBProviders.MSSql:
                    return new Text(this, w => w.Append("EXEC sp_rename ").Value(table.Name, null).Append(", ").Value(newName.Name, null));
                default:
                    return new Text(this, w => w.Append("ALTER TABLE ").Name(table.Name).Append(" RENAME TO ").Name(newName.Name));
            }
        }

        IDropTable IQueryBuilder.DropTable(ITableName table)
        {
            return new Text(this, w => w.Append("DROP TABLE ").Name(table.Name));
        }

        IStatement IQueryBuilder.DropView(ITableName view)
        {
            return new Text(this, w => w.Append("DROP VIEW ").Name(view.Name));
        }

        IFuncIf IQueryBuilder.FuncIf(IPredicate condition, IExpression whenTrue, IExpression whenFalse)
        {
            return new Text(this, w => w.Append("CASE WHEN ").Expr(condition).Append(" THEN ").Expr(whenTrue)
                .Append(" ELSE ").Expr(whenFalse).Append(" END"));
        }

        IFunction IQueryBuilder.FuncCount(IExpression expression)
        {
            return Function_("COUNT", expression);
        }

        IFunction IQueryBuilder.FuncSum(IExpression expression)
        {
            return Function_("SUM", expression);
        }

        IFunction IQueryBuilder.FuncMax(IExpression expression)
        {
            return Function_("MAX", expression);
        }

        IFunction IQueryBuilder.FuncMin(IExpression expression)
        {
            return Function_("MIN", expression);
        }

        IFunction IQueryBuilder.FuncDistinct(IExpression expression)
        {
            return new Text(this, w => w.Append("DISTINCT ").Expr(expression));
        }

        IFunction IQueryBuilder.FuncTime(IExpression expression)
        {
            return Kind == DBProviders.MSSql
                ? new Text(this, w => w.Append("CAST(").Expr(expression).Append(" AS TIME)"))
                : Function_(Kind == DBProviders.MySql ? "TIME" : "time", expression);
        }

        IFunction IQueryBuilder.FuncLength(IExpression expression)
        {
            return Function_(Kind == DBProviders.MSSql ? "LEN" : "LENGTH", expression);
        }

        IFunction IQueryBuilder.FuncConcat(IEnumerable expressions)
        {
            switch (Kind)
            {
                case DBProviders.MySql: return new Text(this, w => w.Append("CONCAT(").List(expressions, ", ").Append(")"));
                case DBProviders.MSSql: return new Text(this, w => w.Append("(").List(expressions, " + ").Append(")"));
                default: return new Text(this, w => w.Append("(").List(expressions, " || ").Append(")"));
            }
        }

        IFunction IQueryBuilder.FuncLeft(IExpression expression, IExpression length)
        {
            return Kind == DBProviders.SQLite
                ? new Text(this, w => w.Append("substr(").Expr(expression).Append(", 1, ").Expr(length).Append(")"))
                : Function_("LEFT", expression, length);
        }

        IFunction IQueryBuilder.FuncRight(IExpression expression, IExpression length)
        {
            return Kind == DBProviders.SQLite
                ? new Text(this, w => w.Append("substr(").Expr(expression).Append(", -(").Expr(length).Append("))"))
                : Function_("RIGHT", expression, length);
        }

        IFunction IQueryBuilder.FuncNow()
        {
            return new Text(this, w => w.Append(Kind == DBProviders.MySql ? "NOW()"
                : Kind == DBProviders.MSSql ? "GETDATE()" : "datetime('now', 'localtime')"));
        }

        IFunction IQueryBuilder.FuncNowGMT()
        {
            return new Text(this, w => w.Append(Kind == DBProviders.MySql ? "UTC_TIMESTAMP()"
                : Kind == DBProviders.MSSql ? "GETUTCDATE()" : "datetime('now')"));
        }

        IFunction IQueryBuilder.FuncNewId()
        {
            return new Text(this, w => w.Append(Kind == DBProviders.MySql ? "UUID()"
                : Kind == DBProviders.MSSql ? "NEWID()" : "lower(hex(randomblob(16)))"));
        }

        IFunction IQueryBuilder.FuncSubDate(IExpression date, uint amount, DateTimeUnits units)
        {
            string unit = units.ToString().ToUpperInvariant();
            switch (Kind)
            {
                case DBProviders.MySql:
                    return new Text(this, w => w.Append("DATE_SUB(").Expr(date).Append(", INTERVAL " + amount + " " + unit + ")"));
                case DBProviders.MSSql:
                    return new Text(this, w => w.Append("DATEADD(" + unit + ", -" + amount + ", ").Expr(date).Append(")"));
                default:
                    return new Text(this, w => w.Append("datetime(").Expr(date).Append(", '-" + amount + " " + unit.ToLowerInvariant() + "s')"));
            }
        }

        #endregion
    }
}
