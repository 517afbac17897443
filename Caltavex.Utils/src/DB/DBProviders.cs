namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Database products. The names also name the per-provider SQL script resources.
    /// </summary>
    public enum DBProviders
    {
        MySql,
        MSSql,
        SQLite,
        PostgreSql,
        /// <summary>SQL Server 2005, for hints meant for that version only.</summary>
        SQL_SERVER2005,
        /// <summary>Every provider, for hints.</summary>
        All,
    }
}
