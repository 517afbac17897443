using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using Caltavex.Utils.DB.Sql;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// One connection to a database: runs SQL text and the statements of its query builder
    /// (values passed as parameters), in a transaction when one is started. Not thread safe.
    /// Provider errors come out as <see cref="DBException"/>s where one stands for them.
    /// </summary>
    public class DBManager : IDisposable
    {
        private readonly BaseDBProvider provider_;
        private readonly Tracer tracer_;
        private DbConnection connection_;
        private DbTransaction transaction_;

        /// <summary>
        /// A manager of the provider's database, not connected yet; the tracer traces the
        /// statements it runs (at Debug level).
        /// </summary>
        public DBManager(IDBProvider provider, Tracer tracer)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            if (tracer == null)
            {
                throw new ArgumentNullException("tracer");
            }
            provider_ = (BaseDBProvider)provider;
            tracer_ = tracer;
        }

        /// <summary>
        /// The builder of statements in the database's dialect.
        /// </summary>
        public IQueryBuilder QueryBuilder
        {
            get { return provider_; }
        }

        /// <summary>
        /// The connection details.
        /// </summary>
        public DBInfo DBInfo
        {
            get { return provider_.DBInfo; }
        }

        /// <summary>
        /// Opens the connection (statements also open it when needed).
        /// </summary>
        public void Connect()
        {
            if (connection_ == null)
            {
                connection_ = provider_.OpenConnection();
            }
        }

        /// <summary>
        /// Closes the connection; an open transaction is rolled back.
        /// </summary>
        public void Disconnect()
        {
            Rollback();
            if (connection_ != null)
            {
                connection_.Dispose();
                connection_ = null;
            }
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public void Dispose()
        {
            Disconnect();
        }

        internal bool IsConnected
        {
            get { return connection_ != null && connection_.State == ConnectionState.Open; }
        }

        #region Transactions

        /// <summary>
        /// Starts a transaction of the database's default isolation level.
        /// </summary>
        public void StartTransaction()
        {
            StartTransaction(IsolationLevel.Unspecified);
        }

        /// <summary>
        /// Starts a transaction; the statements run in it until Commit or Rollback.
        /// </summary>
        public void StartTransaction(IsolationLevel isolationLevel)
        {
            if (transaction_ != null)
            {
                throw new InvalidOperationException("A transaction is already started");
            }
            Connect();
            transaction_ = Run_(() => connection_.BeginTransaction(isolationLevel));
        }

        /// <summary>
        /// Whether a transaction is started.
        /// </summary>
        public bool IsTransactionStarted()
        {
            return transaction_ != null;
        }

        /// <summary>
        /// Commits the transaction.
        /// </summary>
        public void Commit()
        {
            if (transaction_ == null)
            {
                throw new InvalidOperationException("No transaction is started");
            }
            DbTransaction transaction = transaction_;
            transaction_ = null;
            using (transaction)
            {
                Run_(() => { transaction.Commit(); return 0; });
            }
        }

        /// <summary>
        /// Rolls the transaction back; does nothing when none is started.
        /// </summary>
        public void Rollback()
        {
            DbTransaction transaction = transaction_;
            transaction_ = null;
            if (transaction != null && transaction.Connection != null)
            {
                using (transaction)
                {
                    Run_(() => { transaction.Rollback(); return 0; });
                }
            }
        }

        #endregion

        #region Statements

        /// <summary>
        /// Runs SQL text; returns the number of rows it changed.
        /// </summary>
        public int ExecuteNonQuery(string sql)
        {
            return Run_(() => Command_(sql, null).ExecuteNonQuery());
        }

        /// <summary>
        /// Runs SQL text; returns its rows.
        /// </summary>
        public DataTable Execute(string sql)
        {
            return Fill(sql, null);
        }

        /// <summary>
        /// The first column of the first row of the select; null when it has no row.
        /// </summary>
        public object ExecuteScalar(ISelect select)
        {
            List<DBParameter> parameters;
            string sql = Render(select, null, out parameters);
            return Run_(() => Command_(sql, parameters).ExecuteScalar());
        }

        /// <summary>
        /// The rows of the select.
        /// </summary>
        public DataTable Select(ISelect select)
        {
            return Select(select, null);
        }

        /// <summary>
        /// The rows of the select, its named parameters bound to the given values.
        /// </summary>
        public DataTable Select(ISelect select, IParameter[] parameters)
        {
            List<DBParameter> values;
            string sql = Render(select, parameters, out values);
            return Fill(sql, values);
        }

        /// <summary>
        /// Runs the insert; returns the number of rows inserted.
        /// </summary>
        public int Insert(IInsert insert)
        {
            return Insert(insert, null);
        }

        /// <summary>
        /// Runs the insert with its named parameters bound; returns the number of rows inserted.
        /// </summary>
        public int Insert(IInsert insert, IParameter[] parameters)
        {
            return Execute_(insert, parameters);
        }

        /// <summary>
        /// Runs the update; returns the number of rows changed.
        /// </summary>
        public int Update(IUpdate update)
        {
            return Update(update, null);
        }

        /// <summary>
        /// Runs the update with its named parameters bound; returns the number of rows changed.
        /// </summary>
        public int Update(IUpdate update, IParameter[] parameters)
        {
            return Execute_(update, parameters);
        }

        /// <summary>
        /// Runs the delete; returns the number of rows deleted.
        /// </summary>
        public int Delete(IDelete delete)
        {
            return Delete(delete, null);
        }

        /// <summary>
        /// Runs the delete with its named parameters bound; returns the number of rows deleted.
        /// </summary>
        public int Delete(IDelete delete, IParameter[] parameters)
        {
            return Execute_(delete, parameters);
        }

        /// <summary>
        /// A cursor paging through a query on connections of its own.
        /// </summary>
        public IDbCursor CreateDbCursor()
        {
            return new DBCursor(provider_, tracer_);
        }

        #endregion

        #region Schema

        /// <summary>
        /// Whether a table or view of that name exists (letter case ignored).
        /// </summary>
        public bool IsExistingTable(string name)
        {
            foreach (string table in TableNames_(true))
            {
                if (string.Equals(table, name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The names of the tables (not views) called exactly name, or starting with it when
        /// exact is false, letter case ignored, in name order.
        /// </summary>
        public IList ShowTables(string name, bool exact)
        {
            List<string> tables = new List<string>();
            foreach (string table in TableNames_(false))
            {
                if (exact ? string.Equals(table, name, StringComparison.OrdinalIgnoreCase)
                    : table.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                {
                    tables.Add(table);
                }
            }
            tables.Sort(StringComparer.OrdinalIgnoreCase);
            return tables;
        }

        /// <summary>
        /// Creates a view of every row of the given tables (UNION ALL).
        /// </summary>
        public void CreateView(string name, IList tables)
        {
            StringBuilder sql = new StringBuilder("CREATE VIEW ").Append(provider_.Quote(name)).Append(" AS ");
            string union = "";
            foreach (object table in tables)
            {
                sql.Append(union).Append("SELECT * FROM ").Append(provider_.Quote(table.ToString()));
                union = " UNION ALL ";
            }
            ExecuteNonQuery(sql.ToString());
        }

        /// <summary>
        /// Creates the formatter's table name for the table, with the table's columns and no
        /// rows.
        /// </summary>
        public void DuplicateTable(string table, ITableNameFormatter formatter)
        {
            string source = provider_.Quote(table);
            string target = provider_.Quote(formatter.GetFormattedTableName(table));
            switch (provider_.Kind)
            {
                case DBProviders.MySql:
                    ExecuteNonQuery("CREATE TABLE " + target + " LIKE " + source);
                    break;
                case DBProviders.MSSql:
                    ExecuteNonQuery("SELECT * INTO " + target + " FROM " + source + " WHERE 1 = 0");
                    break;
                default:
                    ExecuteNonQuery("CREATE TABLE " + target + " AS SELECT * FROM " + source + " WHERE 0");
                    break;
            }
        }

        private IEnumerable<string> TableNames_(bool withViews)
        {
            string sql;
            switch (provider_.Kind)
            {
                case DBProviders.MySql:
                    sql = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = DATABASE()"
                        + (withViews ? "" : " AND TABLE_TYPE = 'BASE TABLE'");
                    break;
                case DBProviders.MSSql:
                    sql = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES"
                        + (withViews ? "" : " WHERE TABLE_TYPE = 'BASE TABLE'");
                    break;
                default:
                    sql = "SELECT name FROM sqlite_master WHERE type " + (withViews ? "IN ('table', 'view')" : "= 'table'");
                    break;
            }
            foreach (DataRow row in Fill(sql, null).Rows)
            {
                yield return row[0].ToString();
            }
        }

        #endregion

        #region Locks

        /// <summary>
        /// Takes the named database lock, waiting as long as it takes; held until ReleaseLock or
        /// the connection closes.
        /// </summary>
        public bool GetLock(string name)
        {
            return GetLock(name, -1);
        }

        /// <summary>
        /// Takes the named database lock, waiting at most timeout seconds (no limit when
        /// negative); false when the time ran out.
        /// </summary>
        public bool GetLock(string name, int timeout)
        {
            switch (provider_.Kind)
            {
                case DBProviders.MySql:
                    // MariaDB takes no negative timeout: a year stands for no limit.
                    return Convert.ToInt64(Scalar_("SELECT GET_LOCK(@p0, @p1)", name, timeout < 0 ? 31536000 : timeout)) == 1;
                case DBProviders.MSSql:
                    return Convert.ToInt32(Scalar_("DECLARE @r INT; EXEC @r = sp_getapplock @Resource = @p0, "
                        + "@LockMode = 'Exclusive', @LockOwner = 'Session', @LockTimeout = @p1; SELECT @r",
                        name, timeout < 0 ? -1 : timeout * 1000)) >= 0;
                default:
                    throw new NotSupportedException("Named locks are not supported by " + provider_.Kind);
            }
        }

        /// <summary>
        /// Releases the named database lock; false when this connection did not hold it.
        /// </summary>
        public bool ReleaseLock(string name)
        {
            switch (provider_.Kind)
            {
                case DBProviders.MySql:
                    object released = Scalar_("SELECT RELEASE_LOCK(@p0)", name);
                    return !(released is DBNull) && Convert.ToInt64(released) == 1;
                case DBProviders.MSSql:
                    return Convert.ToInt32(Scalar_("DECLARE @r INT; EXEC @r = sp_releaseapplock @Resource = @p0, "
                        + "@LockOwner = 'Session'; SELECT @r", name)) == 0;
                default:
                    throw new NotSupportedException("Named locks are not supported by " + provider_.Kind);
            }
        }

        private object Scalar_(string sql, params object[] values)
        {
            List<DBParameter> parameters = new List<DBParameter>();
            foreach (object value in values)
            {
                parameters.Add(new DBParameter("p" + parameters.Count, value, false));
            }
            return Run_(() => Command_(sql, parameters).ExecuteScalar());
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The SQL text of a statement with its values as parameters; named parameters get the
        /// given values.
        /// </summary>
        internal string Render(object statement, IParameter[] named, out List<DBParameter> parameters)
        {
            parameters = new List<DBParameter>();
            StringBuilder sql = new StringBuilder();
            ((ISqlNode)statement).Write(new SqlWriter(provider_, sql, parameters));
            foreach (IParameter parameter in named ?? new IParameter[0])
            {
                parameters.Add(new DBParameter(parameter.Name, parameter.Value, false));
            }
            return sql.ToString();
        }

        private int Execute_(IStatement statement, IParameter[] named)
        {
            List<DBParameter> parameters;
            string sql = Render(statement, named, out parameters);
            return Run_(() => Command_(sql, parameters).ExecuteNonQuery());
        }

        internal DataTable Fill(string sql, List<DBParameter> parameters)
        {
            return Run_(() =>
            {
                DataTable table = new DataTable();
                using (DbDataAdapter adapter = provider_.Factory.CreateDataAdapter())
                {
                    adapter.SelectCommand = Command_(sql, parameters);
                    adapter.Fill(table);
                }
                return table;
            });
        }

        private DbCommand Command_(string sql, List<DBParameter> parameters)
        {
            tracer_.Debug("SQL: {0}", sql);
            Connect();
            DbCommand command = connection_.CreateCommand();
            command.CommandText = sql;
            command.Transaction = transaction_;
            command.CommandTimeout = 0;
            foreach (DBParameter parameter in parameters ?? new List<DBParameter>())
            {
                DbParameter p = command.CreateParameter();
                p.ParameterName = "@" + parameter.Name;
                p.Value = BaseDBProvider.ToDbValue(parameter.Value);
                if (parameter.Ansi)
                {
                    p.DbType = DbType.AnsiString;
                }
                command.Parameters.Add(p);
            }
            return command;
        }

        /// <summary>
        /// Runs an ADO.NET call, giving provider errors as DBExceptions where one stands for them.
        /// </summary>
        private T Run_<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (DbException e)
            {
                DBException translated = provider_.Translate(e);
                if (translated == null)
                {
                    throw;
                }
                throw translated;
            }
        }

        #endregion
    }
}
