using System;
using System.Collections;
using System.Data;
using System.IO;
using Caltavex.Utils.DB;
using Caltavex.Utils.DB.SQLite;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Utils.DB
{
    /// <summary>
    /// The DB manager runs the builder's statements on a real MariaDB (made by .ci/run on
    /// 127.0.0.1) and on an SQLite file.
    /// </summary>
    public class DBManagerTests
    {
        private static readonly Tracer tracer_ = new Tracer(new NullTraceWriter());

        [Fact]
        public void RunsStatementsLocksAndMergeViewsOnMariaDB()
        {
            DBInfo info = new DBInfo("caltavex_test", "caltavex_test", "", "127.0.0.1", "caltavex_test", IniDefaultValue.MYSQL_DATABASE_PORT, 1000000,
                                     DBProviders.MySql, false, "");
            using (IDBManagerFactory factory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, info)))
            {
                DBManager db = factory.AcquireConnectedDBManager();
                IQueryBuilder b = db.QueryBuilder;
                foreach (string table in new[] { "logview", "log", "log_1" })
                {
                    db.ExecuteNonQuery(string.Format("DROP {0} IF EXISTS {1}", table == "logview" ? "VIEW" : "TABLE", table));
                }
                db.ExecuteNonQuery("CREATE TABLE log (Id INT PRIMARY KEY, Name VARCHAR(50))");
                string odd = "O'Brien \\ \"x\"";
                db.StartTransaction(IsolationLevel.Serializable);
                Assert.Equal(1, db.Insert(b.InsertFromValues("log", new[] { b.ColumnName("Id"), b.ColumnName("Name") }, new[] { b.Value(1), b.Value(odd) })));
                db.Rollback();
                db.Insert(b.InsertFromValues("log", new[] { b.ColumnName("Id"), b.ColumnName("Name") }, new[] { b.Value(1), b.Value(odd) }));
                Assert.Throws<DBExceptionDuplicateKey>(() => db.Insert(b.InsertFromValues("log",
                    new[] { b.ColumnName("Id"), b.ColumnName("Name") }, new[] { b.Value(1), b.Value("dup") })));
                Assert.Equal(0, db.Update(b.UpdateFromValues("log", new[] { b.ColumnAssignment("Name", b.Value("y")) },
                    PredicateUtils.CreateEqualsPredicate(b, "Id", 7))));

                db.DuplicateTable("log", new Formatter_());
                db.Insert(b.InsertFromSelect("log_1", new[] { b.ColumnName("Id"), b.ColumnName("Name") },
                    b.Select(new IExpression[] { b.ColumnName("Id"), b.FuncConcat(new IExpression[] { b.ColumnName("Name"), b.Value("!") }) },
                             new[] { b.FromClause("log") })));
                IList tables = db.ShowTables("log", false);
                Assert.Equal(new[] { "log", "log_1" }, tables);
                db.CreateView("logview", tables);
                Assert.True(db.IsExistingTable("LOGVIEW"));
                DataTable rows = db.Select(b.Select(b.AllColumns, new[] { b.FromClause("logview") },
                    PredicateUtils.CreateLikePredicateWithFreeSuffix(b, "Name", "O'"), new[] { b.OrderBy(b.ColumnName("Name"), SortTypes.Desc) }, null));
                Assert.Equal(new object[] { odd + "!", odd }, new[] { rows.Rows[0]["Name"], rows.Rows[1]["Name"] });

                IDbCursor cursor = db.CreateDbCursor();
                cursor.Query = b.Select(b.AllColumns, new[] { b.FromClause("logview") }, null, new[] { b.OrderBy(b.ColumnName("Name"), SortTypes.Asc) }, null);
                bool more;
                Assert.Equal(odd, cursor.Fetch(0, 1, out more).Rows[0]["Name"]);
                Assert.True(more);
                Assert.Equal(1, cursor.Fetch(1, 5, out more).Rows.Count);
                Assert.False(more);

                DBManager other = factory.AcquireConnectedDBManager();
                Assert.True(db.GetLock("caltavex_test_lock", 5));
                Assert.False(other.GetLock("caltavex_test_lock", 0));
                Assert.False(other.ReleaseLock("caltavex_test_lock"));
                Assert.True(db.ReleaseLock("caltavex_test_lock"));
                factory.ReleaseDBManager(other);
                factory.ReleaseDBManager(db);
            }
        }

        [Fact]
        public void RunsStatementsOnSQLiteFile()
        {
            string path = Path.GetTempFileName();
            try
            {
                using (DBManager db = new DBManager(new SQLiteDBProvider(tracer_, new DBInfo(string.Empty, path, DBProviders.SQLite)), tracer_))
                {
                    IQueryBuilder b = db.QueryBuilder;
                    db.ExecuteNonQuery("CREATE TABLE datastorage (_Key TEXT PRIMARY KEY, _Value TEXT)");
                    db.Insert(b.InsertFromValues("datastorage", new[] { b.ColumnName("_Key"), b.ColumnName("_Value") }, new[] { b.Value("k"), b.Value("it's") }));
                    Assert.Throws<DBExceptionDuplicateKey>(() => db.Insert(b.InsertFromValues("datastorage",
                        new[] { b.ColumnName("_Key"), b.ColumnName("_Value") }, new[] { b.Value("k"), b.Value("v") })));
                    Assert.Equal("it's", db.ExecuteScalar(b.Select(new[] { b.ColumnName("_Value") }, new[] { b.FromClause("datastorage") },
                        PredicateUtils.CreateEqualsPredicate(b, "_Key", "k"))));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        private class Formatter_ : ITableNameFormatter
        {
            public string GetFormattedTableName(string tableName)
            {
                return tableName + "_1";
            }

            public string GetViewName(string tableName)
            {
                return tableName + "view";
            }
        }
    }
}
