namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// Sends the agent's events to the server.
    /// </summary>
    public interface IEventsDispatcher
    {
    }
}
