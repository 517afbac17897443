namespace Caltavex.Utils.DB
{
    /// <summary>
    /// A database provider: the connection details and the query builder of its dialect.
    /// </summary>
    public interface IDBProvider : IQueryBuilder
    {
        /// <summary>
        /// The connection details.
        /// </summary>
        DBInfo DBInfo { get; }
    }
}
