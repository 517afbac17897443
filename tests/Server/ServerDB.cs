using System.Data;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;

namespace Caltavex.Tests.Server
{
    /// <summary>The MariaDB test database .ci/run prepares on 127.0.0.1, with tables made by each test.</summary>
    internal static class ServerDB
    {
        /// <summary>The event reader's saved queries table (the server's DBEventReaderDataSource), dropped and made anew.</summary>
        public static readonly string[] QueriesTable = { "DROP TABLE IF EXISTS Queries",
            "CREATE TABLE Queries (Id BIGINT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255), Type BIGINT, Description TEXT, " +
            "CreatedBy VARCHAR(255), Mutable TINYINT, `Default` TINYINT, QueryXml MEDIUMTEXT, " +
            "LastModifiedDateTimeGMT DATETIME, LastViewedDateTimeGMT DATETIME)" };

        /// <summary>Drops every table and view of the test database.</summary>
        public static void DropAll(DBManager db)
        {
            foreach (DataRow row in db.Execute("SELECT TABLE_NAME, TABLE_TYPE FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = DATABASE()").Rows)
            {
                db.ExecuteNonQuery(((string)row[1] == "VIEW" ? "DROP VIEW `" : "DROP TABLE `") + row[0] + "`");
            }
        }

        /// <summary>A pooled factory on caltavex_test, after running <paramref name="sql"/> (the test's tables).</summary>
        public static IDBManagerFactory Open(params string[] sql)
        {
            DBInfo info = new DBInfo("caltavex_test", "caltavex_test", "", "127.0.0.1", "caltavex_test", IniDefaultValue.MYSQL_DATABASE_PORT, 1000000,
                                     DBProviders.MySql, false, "");
            IDBManagerFactory factory = PooledDBManagerFactory.Instance(
                DBProviderFactory.GetDBProvider(new Tracer(new NullTraceWriter()), info));
            DBManager db = factory.AcquireConnectedDBManager();
            foreach (string statement in sql)
            {
                db.ExecuteNonQuery(statement);
            }
            factory.ReleaseDBManager(db);
            return factory;
        }
    }
}
