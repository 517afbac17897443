using Caltavex.Utils.DB;
using static Caltavex.Common.Domain.DirectoryObject;


namespace Caltavex
{
    /*
	 * Interface that allow to retrieve columns names of backuped tables
	 */
    public interface IColumnFilterVisitor
    {
        /// <summary>
        /// Returns the column names to back up for the given entity type.
        /// </summary>
        string[] ColumnNamesByEntityType_(ObjectType entityType);
    }
}
