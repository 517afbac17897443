using System;

using Caltavex.Common.Events;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Backend.Server.Events.Actions
{
    /// <summary>
    /// interface of event action dispatcher
    /// </summary>
    public interface IEventActionDispatcher
    {
        #region properties
        /// <summary>
        /// the types of action of the dispatcher
        /// </summary>
        string[] ActionTypes { get; }
        #endregion

        #region interface methods

        /// <summary>
        /// dispatches the action and handles it
        /// </summary>
        /// <param name="eventAction">the event action to perform</param>
        /// <param name="eventId">the event id</param>
        /// <param name="formattedEvent">the event object after formatting</param>
        /// <param name="ev">the event object</param>
        /// <param name="eventSource">the source of the event</param>
        [Throws(typeof(ArgumentException), "Type of input event action is not supported by this dispatcher")]
        void Dispatch(EventAction eventAction, ushort eventId, Event formattedEvent, Event ev, EventSource eventSource);

        /// <summary>
        /// tests the action and dispatches it if needed
        /// </summary>
        /// <param name="eventAction">the event action to perform</param>
        /// <param name="eventId">the event id</param>
        [Throws(typeof(ArgumentException), "Type of input event action is not supported by this dispatcher")]
        void Test(EventAction eventAction, ushort eventId);
        #endregion
    }
}
