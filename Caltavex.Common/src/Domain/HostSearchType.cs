namespace Caltavex.Common.Domain
{
    /// <summary>Which hosts a host search returns.</summary>
    public enum HostSearchType
    {
        All = 0,
        Computers = 1,
        MobileDevices = 2,
        User = 3,
        CompleteMatchStart = 4,
        Mobile = MobileDevices
    }
}
