using System.Data;

namespace Caltavex.Backend.Server.Reporting.CustomizableLogsReport
{
    /// <summary>
    /// The data the customizable logs layout binds: LogsTable with one column per chosen log
    /// field, Column1 to Column50.
    /// </summary>
    public class CustomizableLogsReportDS : DataSet
    {
        /// <summary>Creates the data set with its empty table.</summary>
        public CustomizableLogsReportDS()
        {
            DataSetName = "CustomizableLogsReportDS";
            DataTable logs = ReportDataSetUtils.AddTable(this, "LogsTable");
            for (int i = 1; i <= 50; i++)
            {
                logs.Columns.Add("Column" + i, typeof(string));
            }
        }
    }
}
