namespace Caltavex.Common.Domain
{
    /// <summary>The validity periods of one-time passwords; one generator each.</summary>
    public enum OTPTimePeriods
    {
        Period1 = 0,
        Period2 = 1,
        Period3 = 2,
        Period4 = 3,
        Period5 = 4,
        OTPTIMEPERIOD_COUNT = 5,
        FifteenMinutes = Period1,
        TwoHours = Period2,
        SixHours = Period3,
        Day = Period4,
        Week = Period5
    }
}
