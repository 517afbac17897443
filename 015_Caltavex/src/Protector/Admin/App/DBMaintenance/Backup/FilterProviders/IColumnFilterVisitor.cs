using Caltavex.Utils.DB;
using static Caltavex.Common.Domain.DirectoryObject;

using Sch = Caltavex.Protector.Admin.App.DBMaintenance.DbSchema;

namespace Caltavex.Protector.Admin.App.DBMaintenance.Backup.FilterProviders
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
