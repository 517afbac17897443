/*
 * Carries the source, the event type and the optional raw encoded bytes of a batch through event
 * processing; EventProcessor builds one per batch, and EventSequenceChecker.Process casts its info
 * argument back to this type.
 */
using System;
using Caltavex.Common.Events;

namespace Caltavex.Backend.Server.Events
{
	/// <summary>
	/// Event processing context.
	/// </summary>
	public class EventProcessingContext
	{
		#region Fields
		private EventSource _eventSource;
		private Event.Types _eventsType;
		private byte[] _rawEventsEncoding;
		#endregion

		#region Construction and initialization
		public EventProcessingContext(EventSource eventSource, Event.Types eventsType, byte[] rawEventsEncoding)
		{
			Source = eventSource;
			Type = eventsType;
			RawEventsEncoding = rawEventsEncoding;
		}

		/// <summary>
		/// Used when no raw encoding is available, which leaves RawEventsEncoding null.
		/// </summary>
		public EventProcessingContext(EventSource eventSource, Event.Types eventsType)
			: this(eventSource, eventsType, null)
		{
		}
		#endregion

		#region Properties
		public EventSource Source
		{
			get
			{
				return _eventSource;
			}
			set
			{
				_eventSource = value;
			}
		}

		public Event.Types Type
		{
			get
			{
				return _eventsType;
			}
			set
			{
				_eventsType = value;
			}
		}

		public byte[] RawEventsEncoding
		{
			get
			{
				return _rawEventsEncoding;
			}
			set
			{
				_rawEventsEncoding = value;
			}
		}
		#endregion
	}
}
