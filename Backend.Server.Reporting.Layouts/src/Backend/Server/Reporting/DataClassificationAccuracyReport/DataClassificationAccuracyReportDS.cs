using System.Data;

namespace Caltavex.Backend.Server.Reporting.DataClassificationAccuracyReport
{
    /// <summary>
    /// The data the classification accuracy layout binds: the chart's counts per channel and the
    /// per-channel result rows.
    /// </summary>
    public class DataClassificationAccuracyReportDS : DataSet
    {
        /// <summary>Creates the data set with its empty tables.</summary>
        public DataClassificationAccuracyReportDS()
        {
            DataSetName = "DataClassificationAccuracyReportDS";
            ReportDataSetUtils.AddTable(this, "MainChartsTable", "Channel", "Matched", "Removed", "Added");
            ReportDataSetUtils.AddTable(this, "ChannelStatsTable", "Channel", "ResultDescription", "Total", "ViewLogs", "Index");
        }
    }
}
