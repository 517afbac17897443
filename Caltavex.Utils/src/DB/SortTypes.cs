namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Sort direction of <see cref="IQueryBuilder.OrderBy"/>.
    /// </summary>
    public enum SortTypes
    {
        Ascending,
        Descending,

        Asc = Ascending, ASC = Ascending,
        Desc = Descending,
    }
}
