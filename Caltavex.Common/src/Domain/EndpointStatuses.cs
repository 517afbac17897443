namespace Caltavex.Common.Domain
{
    /// <summary>The licence status of an endpoint.</summary>
    public enum EndpointStatuses
    {
        NotInstalled = 0,
        Licensed = 1,
        NotLicensed = 2,
        NotActivated = 3,
        Retired = 4
    }
}
