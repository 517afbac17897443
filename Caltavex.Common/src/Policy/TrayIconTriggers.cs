namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The security actions that make an agent component show a tray icon notification; the
    /// names are those of the security actions.
    /// </summary>
    public enum TrayIconTriggers
    {
        Allow = 0,
        Block = 1,
        Ask = 2,
        ReadOnly = 3,
        Encrypt = 4
    }
}
