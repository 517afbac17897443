using System.Data.Common;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.Trace;
using Mono.Data.Sqlite;

namespace Caltavex.Utils.DB.SQLite
{
    /// <summary>
    /// An SQLite database file (DBInfo.DBName is its path), through Mono.Data.Sqlite; the file
    /// is made when missing. A non-empty password opens it encrypted.
    /// </summary>
    public class SQLiteDBProvider : BaseDBProvider
    {
        /// <summary>
        /// The database file of the connection details.
        /// </summary>
        public SQLiteDBProvider(Tracer tracer, DBInfo dbInfo) : base(tracer, dbInfo, DBProviders.SQLite)
        {
        }

        /// <summary>
        /// Changes the password of a database file: oldPassword (null or empty when not
        /// encrypted) opens it, newPassword (empty for none) then protects it.
        /// </summary>
        public static void SetDBPassword(string path, string oldPassword, string newPassword)
        {
            if (string.IsNullOrEmpty(oldPassword) && string.IsNullOrEmpty(newPassword))
            {
                return;
            }
            using (SqliteConnection connection = new SqliteConnection(ConnectionString_(path, oldPassword)))
            {
                connection.Open();
                connection.ChangePassword(newPassword);
            }
        }

        internal override DbProviderFactory Factory
        {
            get { return SqliteFactory.Instance; }
        }

        internal override string ConnectionString
        {
            get { return ConnectionString_(DBInfo.DBName, DBInfo.Password); }
        }

        /// <summary>
        /// Lets a statement wait up to 30 seconds for a lock another connection holds (the agent's
        /// dispatcher writes the files others read) rather than fail at once.
        /// </summary>
        internal override void Opened(DbConnection connection)
        {
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = "PRAGMA busy_timeout = 30000";
                command.ExecuteNonQuery();
            }
        }

        internal override DBException Translate(DbException e)
        {
            SqliteException error = e as SqliteException;
            if (error == null)
            {
                return null;
            }
            switch (error.ErrorCode)
            {
                case SQLiteErrorCode.Constraint:
                    return new DBExceptionDuplicateKey(e.Message, e);
                case SQLiteErrorCode.TooBig:
                    return new DBExceptionQueryTooLong(e.Message, e);
                case SQLiteErrorCode.IOErr:
                case SQLiteErrorCode.CantOpen:
                    return new DBExceptionIOFailure(e.Message, e);
                default:
                    return null;
            }
        }

        private static string ConnectionString_(string path, string password)
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            builder.DataSource = path;
            if (!string.IsNullOrEmpty(password))
            {
                builder.Password = password;
            }
            return builder.ConnectionString;
        }
    }
}
