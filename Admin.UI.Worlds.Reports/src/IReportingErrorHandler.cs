/*
 * Declares a callback for handling exceptions raised during a reporting operation on a report
 * window.
 */
using System;

namespace Caltavex.Protector.Admin.UI.Worlds.Reports
{
    public interface IReportingErrorHandler
    {
        void ExceptionHandler( Exception ex, ReportWindow curretReport, ReportsWorld.ReportingOperation operation );
    }
}
