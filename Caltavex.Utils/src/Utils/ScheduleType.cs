namespace Caltavex.Utils
{
    /// <summary>How often a scheduled job runs.</summary>
    public enum ScheduleType
    {
        /// <summary>Every day.</summary>
        Daily,
        /// <summary>Once a week.</summary>
        Weekly,
        /// <summary>Once a month.</summary>
        Monthly,
    }
}
