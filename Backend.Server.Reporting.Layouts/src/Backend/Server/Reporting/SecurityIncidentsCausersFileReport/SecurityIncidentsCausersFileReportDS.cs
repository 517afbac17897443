using System.Data;

namespace Caltavex.Backend.Server.Reporting.SecurityIncidentsCausersFileReport
{
    /// <summary>
    /// The data the incident causers (files) layouts bind: the chart's counts per organizational
    /// unit and the units' incident rows.
    /// </summary>
    public class SecurityIncidentsCausersFileReportDS : DataSet
    {
        /// <summary>Creates the data set with its empty tables.</summary>
        public SecurityIncidentsCausersFileReportDS()
        {
            DataSetName = "SecurityIncidentsCausersFileReportDS";
            ReportDataSetUtils.AddTable(this, "OUsChart", "Name", "Type1Count", "Type2Count", "Type3Count", "Type4Count", "Type5Count");
            ReportDataSetUtils.AddTable(this, "OUsIncidents", "DN", "Name", "TotalCount", "TotalFileSize", "ComputersCount", "UsersCount");
        }
    }
}
