namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The agent releases and builds a client reports to the server; later releases have higher numbers
    /// (callers compare them).
    /// </summary>
    public enum AgentVersion
    {
        vUninitialized = 0,
        v3_0 = 30,
        Version_3_3 = 33,
        CONTROL_4S = 34,
        Version_3_3_3 = 35,
        CONTROL_ENFORCE_3S = 36,
        Ver3_5_1 = 37,
        Version_4_1 = 41,
        v5_0 = 50,
        v5_1 = 51,
        Current = v5_1,
        Windows = 52,
        Linux = 53,
        Mac = 54,
        Encrypted = 55,
        EncryptedWindows = 56,
        EncryptedLinux = 57,
        EncryptedMac = 58,
        EncryptedCDROMWindows = 59,
        EncryptedCDROMLinux = 60,
        EncryptedCDROMMac = 61
    }
}
