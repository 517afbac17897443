namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Join kinds of <see cref="IQueryBuilder.FromClause(JoinTypes, ITableName, ITableName, IColumnName, IColumnName)"/>.
    /// Every join is made on its two columns, so CrossJoin and NotJoined join as InnerJoin does.
    /// </summary>
    public enum JoinTypes
    {
        InnerJoin,
        LeftJoin,
        CrossJoin,
        NotJoined,

        Inner = InnerJoin,
        Left = LeftJoin, JOIN_TYPE_LEFT_OUTER = LeftJoin,
    }
}
