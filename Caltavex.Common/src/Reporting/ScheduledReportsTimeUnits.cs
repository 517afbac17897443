namespace Caltavex.Common.Reporting
{
    /// <summary>The units of a report schedule's interval (in the order the console offers them).</summary>
    public enum ScheduledReportsTimeUnits
    {
        NotSchedualed = -1,
        Hours = 0,
        Days = 1,
        Weeks = 2,
        Months = 3,
    }
}
