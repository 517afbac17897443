using System;

namespace Caltavex.Common.Reporting
{
    public interface IReportDataSource
    {
    }
}
