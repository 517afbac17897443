namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// Sends the agent's events to the server.
    /// </summary>
    public interface IEventsDispatcher
    {
        /// <summary>Queues an event for sending.</summary>
        void Dispatch(Events.Event ev);
    }
}
