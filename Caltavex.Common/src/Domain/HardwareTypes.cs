namespace Caltavex.Common.Domain
{
    /// <summary>The kinds of host: the server's host queries and the agents' session headers give
    /// 0 for a computer and 1 for a mobile device.</summary>
    public enum HardwareTypes
    {
        Computer = 0,
        Device = 1,
        Mobile = Device,
        Host = Computer,
        Unknown = 2,
        All = 4
    }
}
