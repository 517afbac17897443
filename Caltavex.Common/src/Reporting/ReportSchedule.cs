using System;

namespace Caltavex.Common.Reporting
{
    public class ReportSchedule
    {
    }
}
