namespace Caltavex.Utils
{
    /// <summary>
    /// How often a recurring job (such as a backup) runs.
    /// </summary>
    public enum ScheduleType
    {
        Daily,
        Weekly,
        Monthly
    }
}
