using System;
using Caltavex.Common.Reporting;
using Xunit;

namespace Caltavex.Tests.Common
{
    /// <summary>The console stores a report's schedule as XML; the server's scheduler reads it back to run, mail and archive the report.</summary>
    public class ReportScheduleTests
    {
        [Fact]
        public void AStoredScheduleReadsBackTheSame()
        {
            DateTime start = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            ReportSchedule schedule = ReportSchedule.GetSchedule("12", true, start, 2, ScheduledReportsTimeUnits.Weeks, @"C:\archive", null,
                ReportExportFormats.Excel, true, new[] { "ann@example.com", "bob@example.com" }, "Weekly", ReportExportFormats.PDF, true, false, false, true);

            ReportSchedule read = ReportSchedule.GetSchedule(schedule.ToString());

            Assert.Equal("12", read.ReportId);
            Assert.Equal(start, read.Starting);
            Assert.Equal(ScheduledReportsTimeUnits.Weeks, read.TimeUnit);
            Assert.Equal(ReportExportFormats.Excel, read.MailFormat);
            Assert.Equal(new[] { "ann@example.com", "bob@example.com" }, read.GetAddressees());
            Assert.True(read.ArchivingActivated && read.SendEmptyEmail && !read.AddLink);
        }
    }
}
