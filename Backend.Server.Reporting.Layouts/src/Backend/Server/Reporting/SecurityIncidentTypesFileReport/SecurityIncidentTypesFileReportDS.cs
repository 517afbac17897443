using System.Data;

namespace Caltavex.Backend.Server.Reporting.SecurityIncidentTypesFileReport
{
    /// <summary>
    /// The data the incident types (files) layout binds: one row per incident type, its rows per
    /// action (through the relation AllSecurityData_AllSecurityTypes on Type), and the chart's top
    /// types.
    /// </summary>
    public class SecurityIncidentTypesFileReportDS : DataSet
    {
        /// <summary>Creates the data set with its empty tables and their relation.</summary>
        public SecurityIncidentTypesFileReportDS()
        {
            DataSetName = "SecurityIncidentTypesFileReportDS";
            DataTable data = ReportDataSetUtils.AddTable(this, "AllSecurityData",
                "Index", "Type", "Total", "TotalFileSize", "Users", "Machines", "ViewLogs");
            DataTable types = ReportDataSetUtils.AddTable(this, "AllSecurityTypes", "Type", "Action", "Count", "TotalFileSize");
            ReportDataSetUtils.AddTable(this, "TopSecurityTypes", "Type", "Allowed", "Blocked");
            Relations.Add("AllSecurityData_AllSecurityTypes", data.Columns["Type"], types.Columns["Type"], false);
        }
    }
}
