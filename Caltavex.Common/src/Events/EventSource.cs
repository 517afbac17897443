using System.Collections;

namespace Caltavex.Common.Events
{
    /// <summary>Where a batch of events comes from: an agent (<see cref="ClientEventSource"/>) or the server itself (<see cref="ServerEventSource"/>).</summary>
    public abstract class EventSource
    {
        /// <summary>Creates the source.</summary>
        protected EventSource(string hostName)
        {
            HostName = hostName;
            Events = new ArrayList();
        }

        /// <summary>The host the events come from.</summary>
        public string HostName { get; protected set; }

        /// <summary>The events of the batch (<see cref="Event"/> items).</summary>
        public IList Events { get; private set; }
    }
}
