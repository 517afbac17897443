namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Names the generations of a log table and the view that merges them.
    /// </summary>
    public interface ITableNameFormatter
    {
        /// <summary>
        /// The name of the current generation of the table.
        /// </summary>
        string GetFormattedTableName(string tableName);

        /// <summary>
        /// The name of the view over every generation of the table.
        /// </summary>
        string GetViewName(string tableName);
    }
}
