using System;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// What is done with the event a rule, port or client event raises: logged, alerted on,
    /// ignored... The values are flags, so actions can be combined (e.g. LogEvent | RemoteAlert).
    /// </summary>
    [Flags]
    public enum EventActions
    {
        None = 0,
        ActionNotDefined = 0x1,
        NothingSpecific = 0x2,
        Nothing = 0x4,
        Log = 0x8,
        Alert = 0x10,
        Ignore = 0x20,
        LogOnly = 0x40,
        DonTLog = 0x80,
        LogEvent = 0x100,
        AlertOnLog = 0x200,
        AlertOnly = 0x400,
        TransactionAlone = 0x800,
        SilentLog = 0x1000,
        Allow = 0x2000,
        GenerateEvent = 0x4000,
        DoNotLogAndHide = 0x8000,
        NoRecord = 0x10000,
        TransactionAndFile = 0x20000,
        DoNotReport = 0x40000,
        Report = 0x80000,
        Audit = 0x100000,
        Skip = 0x200000,
        AskUserLogEvent = 0x400000,
        AuthorizedLogEvent = 0x800000,
        DoNotMonitor = 0x1000000,
        Local = 0x2000000,
        Central = 0x4000000,
        NotifyAndLog = 0x8000000,
        ReportUsingPopup = 0x10000000,
        RemoteAlert = 0x20000000,
        Undefined = 0x40000000,
        Unknown = unchecked((int)0x80000000)
    }
}
