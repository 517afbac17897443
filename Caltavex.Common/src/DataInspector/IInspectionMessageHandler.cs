namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// Shows the end-user messages an inspection decides on.
    /// </summary>
    public interface IInspectionMessageHandler
    {
    }
}
