namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// Knows the applications of the machine and which of them are inspected.
    /// </summary>
    public interface IApplicationManager
    {
    }
}
