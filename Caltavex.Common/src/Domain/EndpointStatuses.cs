namespace Caltavex.Common.Domain
{
    /// <summary>The licence status of an endpoint. The computers' EndpointStatus column took the
    /// place of their Served flag: 0, its default, is an endpoint no longer served (the server's
    /// reports read EndpointStatus 0 as retired) and 1 one served under licence.</summary>
    public enum EndpointStatuses
    {
        NotInstalled = 4,
        Licensed = 1,
        NotLicensed = 2,
        NotActivated = 3,
        Retired = 0
    }
}
