using System;

namespace Caltavex.Common.Reporting
{
    public enum ScheduledReportsTimeUnits
    {
    }
}
