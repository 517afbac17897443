using System.Data;

namespace Caltavex.Backend.Server.Reporting.SecurityIncidentsCausersReport
{
    /// <summary>
    /// The data the incident causers layouts bind: the chart's counts per organizational unit, the
    /// units' incident rows and the users' incident rows.
    /// </summary>
    public class SecurityIncidentsCausersReportDS : DataSet
    {
        /// <summary>Creates the data set with its empty tables.</summary>
        public SecurityIncidentsCausersReportDS()
        {
            DataSetName = "SecurityIncidentsCausersReportDS";
            ReportDataSetUtils.AddTable(this, "OUsChart", "Name", "Type1Count", "Type2Count", "Type3Count", "Type4Count", "Type5Count");
            ReportDataSetUtils.AddTable(this, "OUsIncidents", "DN", "Name", "TotalCount", "ComputersCount", "UsersCount");
            ReportDataSetUtils.AddTable(this, "UsersIncidents", "Name", "TotalCount", "ComputersCount", "ViewLogs", "RowNum");
        }
    }
}
