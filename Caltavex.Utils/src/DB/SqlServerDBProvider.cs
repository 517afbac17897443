using System.Data.Common;
using System.Data.SqlClient;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// A SQL Server, through System.Data.SqlClient; with a domain set, Windows authentication.
    /// </summary>
    internal sealed class SqlServerDBProvider : BaseDBProvider
    {
        private readonly int minPoolSize_;
        private readonly int maxPoolSize_;

        internal SqlServerDBProvider(Tracer tracer, DBInfo dbInfo, int minPoolSize, int maxPoolSize) : base(tracer, dbInfo, DBProviders.MSSql)
        {
            minPoolSize_ = minPoolSize;
            maxPoolSize_ = maxPoolSize;
        }

        internal override DbProviderFactory Factory
        {
            get { return SqlClientFactory.Instance; }
        }

        internal override string ConnectionString
        {
            get
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                builder.DataSource = DBInfo.Port != 0 ? DBInfo.DBHost + "," + DBInfo.Port : DBInfo.DBHost;
                builder.InitialCatalog = DBInfo.DBName ?? string.Empty;
                if (string.IsNullOrEmpty(DBInfo.Domain))
                {
                    builder.UserID = DBInfo.User;
                    builder.Password = DBInfo.Password;
                }
                else
                {
                    builder.IntegratedSecurity = true;
                }
                if (maxPoolSize_ > 0)
                {
                    builder.MinPoolSize = minPoolSize_;
                    builder.MaxPoolSize = maxPoolSize_;
                }
                return builder.ConnectionString;
            }
        }

        internal override DBException Translate(DbException e)
        {
            SqlException error = e as SqlException;
            if (error == null)
            {
                return null;
            }
            switch (error.Number)
            {
                case 2601:
                case 2627:
                    return new DBExceptionDuplicateKey(e.Message, e);
                case 1801:
                    return new DBExceptionDatabaseExist(e.Message, e);
                case 18456:
                case 4060:
                    return new DBExceptionInvalidCredentials(e.Message, e);
                case 53:
                case 2:
                case -2:
                    return new DBExceptionIOFailure(e.Message, e);
                default:
                    return null;
            }
        }
    }
}
