using System.Collections.Generic;
using System.Collections;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;

namespace Caltavex.Backend.Server.Events
{
    /// <summary>
    /// Interface to the event writer data source
    /// </summary>
    public interface IEventWriterDataSource
    {
        #region interface methods
        /// <summary>
        /// Writes an event to the database
        /// </summary>
        /// <param name="source">the event source</param>
        /// <param name="ev">the event</param>
        void WriteEvent(EventSource source, Event ev);

        /// <summary>
        /// Write events to the DB (batch function)
        /// </summary>
        /// <param name="source">the event source</param>
        /// <param name="events">the events to store. Each should be of type OrderedEvent</param>
        void WriteEvents(EventSource source, IList events);
        #endregion
    }
}
