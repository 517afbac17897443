using System.Data;

namespace Caltavex.Backend.Server.Reporting.ClassifyingUsersActivityReport
{
    /// <summary>The data the classifying users activity layout binds: one row per user.</summary>
    public class ClassifyingUsersActivityReportDS : DataSet
    {
        /// <summary>Creates the data set with its empty table.</summary>
        public ClassifyingUsersActivityReportDS()
        {
            DataSetName = "ClassifyingUsersActivityReportDS";
            ReportDataSetUtils.AddTable(this, "UserClassifyingActivity",
                "Index", "UserName", "SuccessfulMatches", "RemovedMatches", "AddedMatches", "ViewLogs");
        }
    }
}
