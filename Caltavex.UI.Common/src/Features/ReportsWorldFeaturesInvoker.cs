using System.Collections;

namespace Caltavex.UI.Common.Features
{
    /// <summary>
    /// Calls the features of the reports world.
    /// </summary>
    public class ReportsWorldFeaturesInvoker : BaseFeaturesInvoker
    {
        /// <summary>
        /// The recently viewed reports, by date (feature "GetRecentlyViewedReports").
        /// </summary>
        public SortedList GetRecentlyViewedReports()
        {
            return (SortedList)InvokeFeature("GetRecentlyViewedReports");
        }

        /// <summary>Runs the report (a ProtectorReport).</summary>
        public void RunReport(object report)
        {
            InvokeFeature("RunReport", report);
        }

        /// <summary>Lets the user choose and open a new report.</summary>
        public void OpenNewReport()
        {
            InvokeFeature("OpenNewReport");
        }
    }
}
