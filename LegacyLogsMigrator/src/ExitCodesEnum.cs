namespace Caltavex
{
    /// <summary>
    /// The process exit codes of the migrator.
    /// </summary>
    enum ExitCodesEnum
    {
        Success = 0
    }
}
