using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Caltavex.Utils.DB.Sql
{
    /// <summary>
    /// A part of a statement that writes its own SQL text.
    /// </summary>
    internal interface ISqlNode
    {
        void Write(SqlWriter w);
    }

    /// <summary>
    /// Writes statements as SQL text of one provider. With a parameter list, values become
    /// parameters (@p0, @p1, ...); without one they are written as literals.
    /// </summary>
    internal sealed class SqlWriter
    {
        internal readonly BaseDBProvider Db;
        internal readonly StringBuilder Sql;
        internal readonly List<DBParameter> Params;

        internal SqlWriter(BaseDBProvider db, StringBuilder sql, List<DBParameter> parameters)
        {
            Db = db;
            Sql = sql;
            Params = parameters;
        }

        internal SqlWriter Append(string text)
        {
            Sql.Append(text);
            return this;
        }

        /// <summary>
        /// Writes an expression, a sub-select in parentheses; any other object as a value.
        /// </summary>
        internal SqlWriter Expr(object e)
        {
            if (e is ISelect)
            {
                Sql.Append('(');
                ((ISqlNode)e).Write(this);
                return Append(")");
            }
            ISqlNode node = e as ISqlNode;
            if (node != null)
            {
                node.Write(this);
            }
            else if (e is IExpression)
            {
                ((IExpression)e).ToString(Sql);
            }
            else
            {
                Value(e, null);
            }
            return this;
        }

        internal SqlWriter List(IEnumerable items, string separator)
        {
            string sep = "";
            foreach (object item in items)
            {
                Sql.Append(sep);
                Expr(item);
                sep = separator;
            }
            return this;
        }

        /// <summary>
        /// Writes a possibly qualified name ("t.col"), each part quoted; "*" stays as it is.
        /// </summary>
        internal SqlWriter Name(string name)
        {
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                if (i > 0)
                {
                    Sql.Append('.');
                }
                Sql.Append(parts[i] == "*" ? "*" : Db.Quote(parts[i]));
            }
            return this;
        }

        /// <summary>
        /// Writes a value; a value node written twice (an expression both selected and grouped
        /// by) keeps one parameter, so the database sees the same expression.
        /// </summary>
        internal SqlWriter Value(object value, DBHint hint, object node = null)
        {
            bool ansi = hint != null && hint.Hint == DBHint.Hints.UseNonUnicodeString && hint.AppliesTo(Db.Kind);
            if (Params == null)
            {
                Db.Literal(Sql, value, ansi);
                return this;
            }
            string name;
            if (node == null || !names_.TryGetValue(node, out name))
            {
                name = "p" + Params.Count;
                Params.Add(new DBParameter(name, value, ansi));
                if (node != null)
                {
                    names_[node] = name;
                }
            }
            return Append("@" + name);
        }

        private readonly Dictionary<object, string> names_ = new Dictionary<object, string>();
    }

    /// <summary>
    /// A parameter value to bind.
    /// </summary>
    internal sealed class DBParameter
    {
        internal readonly string Name;
        internal readonly object Value;
        internal readonly bool Ansi;

        internal DBParameter(string name, object value, bool ansi)
        {
            Name = name;
            Value = value;
            Ansi = ansi;
        }
    }

    /// <summary>
    /// Base of the builder's statements and expressions: made for one provider, whose dialect
    /// ToString() writes.
    /// </summary>
    internal abstract class SqlNode : ISqlNode
    {
        protected readonly BaseDBProvider db_;

        protected SqlNode(BaseDBProvider db)
        {
            db_ = db;
        }

        public abstract void Write(SqlWriter w);

        public void ToString(StringBuilder sql)
        {
            Write(new SqlWriter(db_, sql, null));
        }

        public override string ToString()
        {
            StringBuilder sql = new StringBuilder();
            ToString(sql);
            return sql.ToString();
        }
    }
}
