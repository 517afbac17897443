namespace Caltavex.Common.Domain
{
    /// <summary>The kinds of host.</summary>
    public enum HardwareTypes
    {
        Unknown = 0,
        Computer = 1,
        Device = 2,
        Mobile = 3,
        Host = Computer,
        All = 4
    }
}
