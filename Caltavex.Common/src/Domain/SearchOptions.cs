namespace Caltavex.Common.Domain
{
    /// <summary>Which status a host search filters on.</summary>
    public enum SearchOptions
    {
        All = 0,
        AuthenticationStatus = 1,
        Encrypted = 2,
        EndpointStatus = 3
    }
}
