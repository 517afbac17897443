using Caltavex.Common.Events;
using Caltavex.Common.Queries;

namespace Caltavex.Backend.Server.Events
{
    public static partial class EventUtils
    {
        /// <summary>The id an event is dispatched under (event log, e-mail, executable): its own id.</summary>
        public static ushort GetDispatchedEventId(Event.Ids id)
        {
            return (ushort)id;
        }

        /// <summary>
        /// The data source (log table) an event goes to: the server's for server events, else the
        /// one its scope gives.
        /// </summary>
        public static DataSource.Types GetEventSourceType(EventSource source, Event ev)
        {
            if (source is ServerEventSource)
            {
                return DataSource.Types.Server;
            }
            return Caltavex.Common.Events.EventUtils.GetClientEventSourceType(ev.Scope, ev.Id);
        }
    }
}
