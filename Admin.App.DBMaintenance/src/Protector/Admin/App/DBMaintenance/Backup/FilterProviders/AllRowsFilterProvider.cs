/*
 * Offline filter provider that keeps every row by returning the table it is given unchanged.
 */
using Caltavex.Utils.DB;
using System.Data;

namespace Caltavex.Protector.Admin.App.DBMaintenance.Backup.FilterProviders
{
    public class AllRowsFilterProvider : IOfflineFilterProvider
    {
        #region IOfflineFilterProvider Members

        public DataTable FilterTable(DataTable dt)
        {
            // The same instance comes back, so edits to the result also change the caller's table.
            return dt;
        }

        #endregion
    }
}
