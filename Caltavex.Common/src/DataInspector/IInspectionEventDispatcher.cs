namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// Sends the events of an inspected incident to the server.
    /// </summary>
    public interface IInspectionEventDispatcher
    {
    }
}
