namespace Caltavex.Backend.Server.Domain
{
    public partial class DBDomainManagerDataSource
    {
        /// <summary>The columns of the domain tables the queries name.</summary>
        private enum Columns
        {
            PK, DN, Name, SID, ClientId, Served, AuthenticationToken, EffectivePolicyID, UpdatedMachinePolicyID,
            EncryptionMachineKey, EncryptionSecret1, EncryptionSecret2, InitOTPDate, InstalledComponents, LastLogSequenceId
        }

        /// <summary>Fixed values of the domain tables.</summary>
        private static class Constants
        {
            /// <summary>The DN (container PK) older versions filed the computers not in the domain under.</summary>
            public const uint VIRTUAL_OU_OLD = NOT_IN_DOMAIN_DNPK;
        }
    }
}
