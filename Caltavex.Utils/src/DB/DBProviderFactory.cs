using System;
using Caltavex.Utils.DB.SQLite;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Makes the provider of a database.
    /// </summary>
    public static class DBProviderFactory
    {
        /// <summary>
        /// The provider of the database of the connection details; the tracer traces the
        /// statements of its managers.
        /// </summary>
        public static IDBProvider GetDBProvider(Tracer tracer, DBInfo dbInfo)
        {
            return GetDBProvider(tracer, dbInfo, 0, 0);
        }

        /// <summary>
        /// The provider of the database, its connection pool kept between the given sizes
        /// (the ADO.NET provider's defaults when maxPoolSize is 0).
        /// </summary>
        public static IDBProvider GetDBProvider(Tracer tracer, DBInfo dbInfo, int minPoolSize, int maxPoolSize)
        {
            if (dbInfo == null)
            {
                throw new ArgumentNullException("dbInfo");
            }
            switch (dbInfo.DBProvider)
            {
                case DBProviders.MySql:
                    return new MySqlDBProvider(tracer, dbInfo, minPoolSize, maxPoolSize);
                case DBProviders.MSSql:
                    return new SqlServerDBProvider(tracer, dbInfo, minPoolSize, maxPoolSize);
                case DBProviders.SQLite:
                    return new SQLiteDBProvider(tracer, dbInfo);
                default:
                    throw new NotSupportedException("No provider for " + dbInfo.DBProvider);
            }
        }
    }
}
