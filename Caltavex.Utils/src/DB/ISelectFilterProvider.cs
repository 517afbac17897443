namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Says which rows and columns of a table a backup takes.
    /// </summary>
    public interface ISelectFilterProvider
    {
        /// <summary>
        /// The condition of the rows to take, or null.
        /// </summary>
        IPredicate GetFilter();

        /// <summary>
        /// The columns to take; none means every column.
        /// </summary>
        string[] GetColumnNames();
    }
}
