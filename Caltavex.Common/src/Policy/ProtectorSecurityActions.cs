namespace Caltavex.Common.Policy
{
    /// <summary>The security actions of device control policies of earlier releases.</summary>
    public enum ProtectorSecurityActions
    {
        NotConfigured = 0,
        DontApply = 1,
        Allow = 2,
        ReadOnly = 3,
        Disable = 4,
        Ask = 5,
        AskMax = 6
    }
}
