using System;
using System.Collections;
using System.Text;

namespace Caltavex.Utils.DB.Sql
{
    /// <summary>
    /// A column name with an optional alias, written only in a select list.
    /// </summary>
    internal sealed class Column : SqlNode, IColumnName
    {
        internal readonly string Alias;

        internal Column(BaseDBProvider db, string name, string alias) : base(db)
        {
            Name = name;
            Alias = alias;
        }

        public string Name { get; private set; }

        public override void Write(SqlWriter w)
        {
            w.Name(Name);
        }
    }

    /// <summary>
    /// The position of a result column.
    /// </summary>
    internal sealed class ColumnIndex : SqlNode, IColumnRef
    {
        private readonly int index_;

        internal ColumnIndex(BaseDBProvider db, int index) : base(db)
        {
            index_ = index;
        }

        public override void Write(SqlWriter w)
        {
            w.Append(index_.ToString());
        }
    }

    /// <summary>
    /// An expression with an alias, written only in a select list.
    /// </summary>
    internal sealed class ColumnExpression : SqlNode, IColumnExpression
    {
        internal readonly IExpression Expression;
        internal readonly string Alias;

        internal ColumnExpression(BaseDBProvider db, IExpression expression, string alias) : base(db)
        {
            Expression = expression;
            Alias = alias;
        }

        public override void Write(SqlWriter w)
        {
            w.Expr(Expression);
        }
    }

    /// <summary>
    /// A value of the builder: a parameter when run, a literal in ToString().
    /// </summary>
    internal sealed class Value : BaseValue, ISqlNode
    {
        private readonly BaseDBProvider db_;
        private readonly DBHint hint_;

        internal Value(BaseDBProvider db, object value, DBHint hint) : base(value)
        {
            db_ = db;
            hint_ = hint;
        }

        public void Write(SqlWriter w)
        {
            w.Value(value_, hint_, this);
        }

        public override void ToString(StringBuilder sql)
        {
            Write(new SqlWriter(db_, sql, null));
        }
    }

    /// <summary>
    /// A named parameter.
    /// </summary>
    internal sealed class Parameter : SqlNode, IParameter
    {
        internal Parameter(BaseDBProvider db, string name, object value) : base(db)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; set; }

        public override void Write(SqlWriter w)
        {
            w.Append("@" + Name);
        }
    }

    /// <summary>
    /// A parenthesised list of values for IN; items that are not expressions are values.
    /// </summary>
    internal sealed class ValueSet : SqlNode, IExpression
    {
        internal readonly IList Items;

        internal ValueSet(BaseDBProvider db, IList items) : base(db)
        {
            Items = items;
        }

        public override void Write(SqlWriter w)
        {
            w.Append("(").List(Items, ", ").Append(")");
        }
    }

    /// <summary>
    /// A SQL text made by the provider from the writer: functions, DDL statements.
    /// </summary>
    internal sealed class Text : SqlNode, IFuncIf, IDropTable, IPredicate
    {
        private readonly Action<SqlWriter> write_;

        internal Text(BaseDBProvider db, Action<SqlWriter> write) : base(db)
        {
            write_ = write;
        }

        public override void Write(SqlWriter w)
        {
            write_(w);
        }
    }

    /// <summary>
    /// "left op right"; And/Or leave out a null operand, = and &lt;&gt; with NULL become IS
    /// [NOT] NULL, and IN an empty set is false.
    /// </summary>
    internal sealed class BinaryPred : SqlNode, IBinaryPred
    {
        private readonly BinOperators op_;
        private readonly IExpression left_;
        private readonly IExpression right_;

        internal BinaryPred(BaseDBProvider db, BinOperators op, IExpression left, IExpression right) : base(db)
        {
            op_ = op;
            left_ = left;
            right_ = right;
        }

        public override void Write(SqlWriter w)
        {
            if ((op_ == BinOperators.And || op_ == BinOperators.Or) && (left_ == null || right_ == null))
            {
                w.Expr(left_ ?? right_ ?? new Text(db_, x => x.Append("1 = 1")));
                return;
            }
            IValue value = right_ as IValue;
            if ((op_ == BinOperators.Equals || op_ == BinOperators.NotEquals) && value != null
                && !(right_ is IParameter) && (value.Value == null || value.Value is DBNull))
            {
                w.Append("(").Expr(left_).Append(op_ == BinOperators.Equals ? " IS NULL)" : " IS NOT NULL)");
                return;
            }
            ValueSet set = right_ as ValueSet;
            if (set != null && set.Items.Count == 0 && (op_ == BinOperators.In || op_ == BinOperators.NotIn))
            {
                w.Append(op_ == BinOperators.In ? "(1 = 0)" : "(1 = 1)");
                return;
            }
            if (op_ == BinOperators.CaseInsNotLike)
            {
                w.Append("(LOWER(").Expr(left_).Append(") NOT LIKE LOWER(").Expr(right_).Append("))");
                return;
            }
            w.Append("(").Expr(left_).Append(" ").Append(Operators_[(int)op_]).Append(" ").Expr(right_).Append(")");
        }

        private static readonly string[] Operators_ =
            { "AND", "OR", "=", "<>", ">", ">=", "<", "<=", "LIKE", "NOT LIKE", "NOT LIKE", "IN", "NOT IN" };
    }

    /// <summary>
    /// A unary operator applied to an operand.
    /// </summary>
    internal sealed class UnaryPred : SqlNode, IPredicate
    {
        private readonly UnOperators op_;
        private readonly IExpression operand_;

        internal UnaryPred(BaseDBProvider db, UnOperators op, IExpression operand) : base(db)
        {
            op_ = op;
            operand_ = operand;
        }

        public override void Write(SqlWriter w)
        {
            switch (op_)
            {
                case UnOperators.Not: w.Append("(NOT ").Expr(operand_).Append(")"); break;
                case UnOperators.IsNull: w.Append("(").Expr(operand_).Append(" IS NULL)"); break;
                case UnOperators.IsNotNull: w.Append("(").Expr(operand_).Append(" IS NOT NULL)"); break;
                case UnOperators.Parenthesis: w.Append("(").Expr(operand_).Append(")"); break;
                case UnOperators.Lower: w.Append("LOWER(").Expr(operand_).Append(")"); break;
                default: w.Expr(operand_); break;
            }
        }
    }

    /// <summary>
    /// A sort key.
    /// </summary>
    internal sealed class OrderBy : SqlNode, IOrderBy
    {
        private readonly IExpression expression_;
        private readonly SortTypes sort_;

        internal OrderBy(BaseDBProvider db, IExpression expression, SortTypes sort) : base(db)
        {
            expression_ = expression;
            sort_ = sort;
        }

        public override void Write(SqlWriter w)
        {
            w.Expr(expression_).Append(sort_ == SortTypes.Descending ? " DESC" : " ASC");
        }
    }

    /// <summary>
    /// "column = value".
    /// </summary>
    internal sealed class ColumnAssignment : SqlNode, IColumnAssignment
    {
        private readonly string column_;
        private readonly IExpression value_;

        internal ColumnAssignment(BaseDBProvider db, string column, IExpression value) : base(db)
        {
            column_ = column;
            value_ = value;
        }

        public override void Write(SqlWriter w)
        {
            w.Name(column_).Append(" = ").Expr(value_);
        }
    }
}
