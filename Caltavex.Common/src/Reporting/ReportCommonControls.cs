using System;

namespace Caltavex.Common.Reporting
{
    public static class ReportCommonControls
    {
    }
}
