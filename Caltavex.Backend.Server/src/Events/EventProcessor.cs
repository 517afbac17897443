/*
 * Entry point for processing events. It wraps a batch with its source, type and raw bytes in an
 * EventProcessingContext and hands both to eventProcessors_, which it inherits from
 * BaseEventProcessor. ProcessEvent puts a single event in a one-element list and takes the same
 * path.
 */
using System;
using System.Collections;
using Caltavex.Backend.Server.Events.Shadows;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Trace;
using Caltavex.Utils.DB;
using Caltavex.Backend.Server.Domain;
using Caltavex.Utils.Xml;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Policy;
using Caltavex.Common.Reporting;

namespace Caltavex.Backend.Server.Events
{
	/// <summary>
	/// Handles event processing.
	/// </summary>
	public class EventProcessor: BaseEventProcessor
	{
		#region Construction and initialization

		public EventProcessor(Tracer tracer)
			:base(tracer)
		{
		}
		
		#endregion

		#region Implementation
		public void ProcessEvents(EventSource source, byte[] rawEventsEncoding, IList events, Event.Types submitType)
		{
			// Source and list are checked before any processor runs; rawEventsEncoding may be
			// null.
			if (null == source)
				throw new ArgumentNullException("source");

			if (null == events)
				throw new ArgumentNullException("events");

			EventProcessingContext eventProcessingContext = new EventProcessingContext(source, submitType, rawEventsEncoding);
			eventProcessors_.Process(events, eventProcessingContext);
		}

		public void ProcessEvent(EventSource source, byte[] rawEventEncoding, Event eventToProcess, Event.Types submitType)
		{
			// A null eventToProcess is still added, since only the list and the source are
			// checked.
			IList eventList = new ArrayList(1);
			eventList.Add(eventToProcess);

			ProcessEvents(source, rawEventEncoding, eventList, submitType);
		}
		#endregion
	}
}
