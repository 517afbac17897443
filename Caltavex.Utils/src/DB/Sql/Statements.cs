using System.Collections;

namespace Caltavex.Utils.DB.Sql
{
    /// <summary>
    /// A table name.
    /// </summary>
    internal sealed class TableName : ITableName
    {
        internal TableName(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    /// <summary>
    /// A table of a FROM clause, with an optional alias.
    /// </summary>
    internal sealed class FromTable : SqlNode, IFromTable
    {
        private readonly string alias_;

        internal FromTable(BaseDBProvider db, ITableName table, string alias) : base(db)
        {
            Table = table;
            alias_ = alias;
        }

        public ITableName Table { get; set; }

        public override void Write(SqlWriter w)
        {
            w.Name(Table.Name);
            if (alias_ != null)
            {
                w.Append(" ").Name(alias_);
            }
        }
    }

    /// <summary>
    /// A sub-select of a FROM clause with its alias.
    /// </summary>
    internal sealed class FromSelect : SqlNode, IFromClause
    {
        private readonly ISelect select_;
        private readonly string alias_;

        internal FromSelect(BaseDBProvider db, ISelect select, string alias) : base(db)
        {
            select_ = select;
            alias_ = alias;
        }

        public override void Write(SqlWriter w)
        {
            w.Expr(select_).Append(" ").Name(alias_);
        }
    }

    /// <summary>
    /// "left JOIN right ON leftColumn = rightColumn".
    /// </summary>
    internal sealed class Join : SqlNode, IFromJoin
    {
        private readonly JoinTypes type_;
        private readonly object left_;
        private readonly ITableName right_;
        private readonly IColumnName leftColumn_;
        private readonly IColumnName rightColumn_;

        internal Join(BaseDBProvider db, JoinTypes type, object left, ITableName right, IColumnName leftColumn, IColumnName rightColumn)
            : base(db)
        {
            type_ = type;
            left_ = left;
            right_ = right;
            leftColumn_ = leftColumn;
            rightColumn_ = rightColumn;
        }

        public override void Write(SqlWriter w)
        {
            if (left_ is ITableName)
            {
                w.Name(((ITableName)left_).Name);
            }
            else
            {
                w.Expr(left_);
            }
            w.Append(type_ == JoinTypes.LeftJoin ? " LEFT JOIN " : " INNER JOIN ").Name(right_.Name)
                .Append(" ON ").Expr(leftColumn_).Append(" = ").Expr(rightColumn_);
        }
    }

    /// <summary>
    /// A SELECT. Items of the order and group lists that are IOrderBy sort; others group.
    /// </summary>
    internal sealed class Select : SqlNode, ISelect
    {
        private readonly IList[] orderAndGroup_;
        private readonly int limit_;

        internal Select(BaseDBProvider db, IList columns, IList from, IPredicate where, IList orderBy, IList groupBy, int limit)
            : base(db)
        {
            Columns = columns;
            From = from;
            Where = where;
            orderAndGroup_ = new IList[] { orderBy, groupBy };
            limit_ = limit;
        }

        public IList Columns { get; set; }

        public IList From { get; set; }

        public IPredicate Where { get; set; }

        public override void Write(SqlWriter w)
        {
            w.Append("SELECT ");
            if (limit_ > 0 && db_.Kind == DBProviders.MSSql)
            {
                w.Append("TOP " + limit_ + " ");
            }
            if (Columns == null || Columns.Count == 0)
            {
                w.Append("*");
            }
            string sep = "";
            foreach (object column in Columns ?? new object[0])
            {
                w.Append(sep).Expr(column);
                Column name = column as Column;
                ColumnExpression expression = column as ColumnExpression;
                string alias = name != null ? name.Alias : expression != null ? expression.Alias : null;
                if (alias != null)
                {
                    w.Append(" AS ").Name(alias);
                }
                sep = ", ";
            }
            if (From != null && From.Count > 0)
            {
                w.Append(" FROM ").List(From, ", ");
            }
            if (Where != null)
            {
                w.Append(" WHERE ").Expr(Where);
            }
            WriteKeys_(w, " GROUP BY ", false);
            WriteKeys_(w, " ORDER BY ", true);
            if (limit_ > 0 && db_.Kind != DBProviders.MSSql)
            {
                w.Append(" LIMIT " + limit_);
            }
        }

        private void WriteKeys_(SqlWriter w, string clause, bool sort)
        {
            foreach (IList keys in orderAndGroup_)
            {
                foreach (object key in keys ?? new object[0])
                {
                    if ((key is IOrderBy) == sort)
                    {
                        w.Append(clause).Expr(key);
                        clause = ", ";
                    }
                }
            }
        }
    }

    /// <summary>
    /// first UNION [ALL] second; as an ISelect it shows the parts of the first select.
    /// </summary>
    internal sealed class Union : SqlNode, ISelect
    {
        private readonly ISelect first_;
        private readonly ISelect second_;
        private readonly bool all_;

        internal Union(BaseDBProvider db, ISelect first, ISelect second, bool all) : base(db)
        {
            first_ = first;
            second_ = second;
            all_ = all;
        }

        public IList Columns
        {
            get { return first_.Columns; }
            set { first_.Columns = value; }
        }

        public IList From
        {
            get { return first_.From; }
            set { first_.From = value; }
        }

        public IPredicate Where
        {
            get { return first_.Where; }
            set { first_.Where = value; }
        }

        public override void Write(SqlWriter w)
        {
            // SQLite takes no parentheses around the parts of a compound select.
            bool parens = db_.Kind != DBProviders.SQLite;
            WritePart_(w, first_, parens);
            w.Append(all_ ? " UNION ALL " : " UNION ");
            WritePart_(w, second_, parens);
        }

        private static void WritePart_(SqlWriter w, ISelect part, bool parens)
        {
            if (parens && !(part is Union))
            {
                w.Expr(part);
            }
            else
            {
                ((ISqlNode)part).Write(w);
            }
        }
    }

    /// <summary>
    /// INSERT INTO table (columns) VALUES (values).
    /// </summary>
    internal sealed class InsertValues : SqlNode, IInsertFromValues
    {
        private readonly string table_;
        private readonly IList columns_;
        private readonly IList values_;

        internal InsertValues(BaseDBProvider db, string table, IList columns, IList values) : base(db)
        {
            table_ = table;
            columns_ = columns;
            values_ = values;
        }

        public override void Write(SqlWriter w)
        {
            w.Append("INSERT INTO ").Name(table_).Append(" (").List(columns_, ", ")
                .Append(") VALUES (").List(values_, ", ").Append(")");
        }
    }

    /// <summary>
    /// INSERT INTO table (columns) SELECT ...
    /// </summary>
    internal sealed class InsertSelect : SqlNode, IInsertFromSelect
    {
        private readonly IList columns_;

        internal InsertSelect(BaseDBProvider db, ITableName table, IList columns, ISelect query) : base(db)
        {
            Table = table;
            columns_ = columns;
            Query = query;
        }

        public ITableName Table { get; set; }

        public ISelect Query { get; set; }

        public override void Write(SqlWriter w)
        {
            w.Append("INSERT INTO ").Name(Table.Name).Append(" (").List(columns_, ", ").Append(") ");
            ((ISqlNode)Query).Write(w);
        }
    }

    /// <summary>
    /// UPDATE table SET assignments [WHERE condition].
    /// </summary>
    internal sealed class Update : SqlNode, IUpdateFromValues
    {
        private readonly IList assignments_;

        internal Update(BaseDBProvider db, ITableName table, IList assignments, IPredicate where) : base(db)
        {
            Table = table;
            assignments_ = assignments;
            Where = where;
        }

        public ITableName Table { get; set; }

        public IPredicate Where { get; set; }

        public override void Write(SqlWriter w)
        {
            w.Append("UPDATE ").Name(Table.Name).Append(" SET ").List(assignments_, ", ");
            if (Where != null)
            {
                w.Append(" WHERE ").Expr(Where);
            }
        }
    }

    /// <summary>
    /// DELETE FROM table [WHERE condition].
    /// </summary>
    internal sealed class Delete : SqlNode, IDeleteWhere
    {
        private readonly IPredicate where_;

        internal Delete(BaseDBProvider db, ITableName table, IPredicate where) : base(db)
        {
            Table = table;
            where_ = where;
        }

        public ITableName Table { get; set; }

        public override void Write(SqlWriter w)
        {
            w.Append("DELETE FROM ").Name(Table.Name);
            if (where_ != null)
            {
                w.Append(" WHERE ").Expr(where_);
            }
        }
    }

    /// <summary>
    /// Statements run together, separated by ';'.
    /// </summary>
    internal sealed class Bulk : SqlNode, IBulkInsert, IUpdate, IDelete
    {
        private readonly IList statements_;

        internal Bulk(BaseDBProvider db, IList statements) : base(db)
        {
            statements_ = statements;
        }

        public override void Write(SqlWriter w)
        {
            w.List(statements_, ";\n");
        }
    }
}
