namespace Caltavex.Common.Domain
{
    /// <summary>The kinds of agent (client) a host runs.</summary>
    public enum AgentTypes
    {
        NotDefined = 0,
        Standard = 1,
        Machine = 2,
        DeviceAgent = 3,
        Mobile = 4,
        MobileStandard = 5,
        MobileClient = 6,
        MobileConsole = 7,
        ActiveSyncAgent = 8,
        ShellSecurityAgent = 9,
        Scout = 10,
        StorageEncryption = 11,
        Inspector = 12,
        TamperDetector = 13,
        EndPointProtector = 14,
        Ppp = 15,
        Discovery = 16,
        AgentType_WindowsEx = 17,
        AgentType_LinuxEx = 18,
        AgentType_Unknown = NotDefined
    }
}
