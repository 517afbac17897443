using System.Data.Common;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.Trace;
using MySqlConnector;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// A MySQL (or MariaDB) server, through MySqlConnector.
    /// </summary>
    internal sealed class MySqlDBProvider : BaseDBProvider
    {
        private readonly int minPoolSize_;
        private readonly int maxPoolSize_;

        internal MySqlDBProvider(Tracer tracer, DBInfo dbInfo, int minPoolSize, int maxPoolSize) : base(tracer, dbInfo, DBProviders.MySql)
        {
            minPoolSize_ = minPoolSize;
            maxPoolSize_ = maxPoolSize;
        }

        internal override DbProviderFactory Factory
        {
            get { return MySqlConnectorFactory.Instance; }
        }

        internal override string ConnectionString
        {
            get
            {
                MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
                builder.Server = DBInfo.DBHost;
                if (DBInfo.Port != 0)
                {
                    builder.Port = DBInfo.Port;
                }
                builder.Database = DBInfo.DBName ?? string.Empty;
                builder.UserID = DBInfo.User;
                builder.Password = DBInfo.Password;
                if (maxPoolSize_ > 0)
                {
                    builder.MinimumPoolSize = (uint)minPoolSize_;
                    builder.MaximumPoolSize = (uint)maxPoolSize_;
                }
                return builder.ConnectionString;
            }
        }

        internal override DBException Translate(DbException e)
        {
            MySqlException error = e as MySqlException;
            if (error == null)
            {
                return null;
            }
            switch (error.ErrorCode)
            {
                case MySqlErrorCode.DuplicateKeyEntry:
                    return new DBExceptionDuplicateKey(e.Message, e);
                case MySqlErrorCode.DatabaseCreateExists:
                    return new DBExceptionDatabaseExist(e.Message, e);
                case MySqlErrorCode.AccessDenied:
                case MySqlErrorCode.DatabaseAccessDenied:
                    return new DBExceptionInvalidCredentials(e.Message, e);
                case MySqlErrorCode.PacketTooLarge:
                    return new DBExceptionQueryTooLong(e.Message, e);
                case MySqlErrorCode.UnableToConnectToHost:
                    return new DBExceptionIOFailure(e.Message, e);
                default:
                    return null;
            }
        }
    }
}
