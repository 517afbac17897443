/*
 * Detects gaps in the sequence numbers of client-submitted events and reports them as one
 * ProcessingMissingEvents event. Process walks a batch in order, checking each number against the
 * successor of the last one. It then asks the client manager for the stored last number to check
 * the gap before the batch, and joins all ranges into one details string. Increment, decrement and
 * range formatting wrap between Event.MinSequenceNumber and Event.MaxSequenceNumber. Init must run
 * first to resolve the dependencies from the shared config.
 */
using System;
using System.Collections;
using System.Xml;
using System.Text;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Trace;
using Caltavex.Common.Events;
using Caltavex.Common.Domain;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;
using Caltavex.Common.Policy;

namespace Caltavex.Backend.Server.Events
{
	/// <summary>
	/// Checks for missing events' sequence numbers for each client.
	/// </summary>
	public class EventSequenceChecker: IListProcessor
	{
		#region Init
		/// <summary>
		/// XML attribute names whose values are keys into the config dictionary given to Init.
		/// </summary>
		public static class InitAttributes
		{
			public const string Tracer = "tracer";
			public const string ClientManager = "clientManager";
			public const string EventProcessor = "eventProcessor";
			public const string GetClientEventActionDelegate = "getClientEventActionDelegate";
		}
		#endregion

		#region Fields
		/// <summary>
		/// Tracer for this instance.
		/// </summary>
		private Tracer tracer_;

		/// <summary>
		/// Client manager for this instance.
		/// </summary>
		private IClientManager clientManager_;

		/// <summary>
		/// Handles event processing.
		/// </summary>
		private EventProcessor eventProcessor_;

		/// <summary>
		/// Returns the client's action for an event
		/// </summary>
		private GetClientEventActionDelegate getClientEventActionDelegate_;
		#endregion

		#region IListProcessor Members

		/// <summary>
		/// Checks for missing client events' sequence numbers.
		/// </summary>
		/// <param name="events">A list of events to check for sequence numbers.</param>
		/// <param name="info">Event processing context.</param>
		public bool Process(IList events, object info)
		{
			// Every path that does not throw returns true.
			if (events.Count == 0) return true;

			EventProcessingContext eventProcessingContext = (EventProcessingContext)info;

			if (Event.Types.Alert == eventProcessingContext.Type) return true;

			// Check that the event is from a client (not from server itself)
			ClientEventSource source = eventProcessingContext.Source as ClientEventSource;
			// Only a ClientEventSource that is not from the server and not a Ppp agent is checked;
			// any other source falls through to return true.
			if ((null != source) && (!source.IsFromServer) && (source.AgentType != AgentTypes.Ppp))
			{
				// Check for missing sequence numbers in the events' sequence

				bool bLogMissingEvent = false;
				StringBuilder sb = null;
				bool first = true;
				// sequenceNumber is the last accepted number, previousSequenceNumber keeps the
				// batch's first parsed number, and currentSequenceNumber the latest parsed one.
				uint sequenceNumber = 0;
				uint previousSequenceNumber = 0;
				uint currentSequenceNumber = 0;
				string eventTimeLocal = null;
				string eventTimeGMT = null;
				string user = null;

				// Check for missing sequences numbers between events
				foreach (Event e in events)
				{
					// Events with no sequence or with -1 are ignored and do not move the expected
					// number.
					if (!String.IsNullOrEmpty(e[Event.Attributes.Sequence]) &&
						0 != String.Compare("-1", e[Event.Attributes.Sequence]))
					{
						try
						{
							// A parse failure, either non-numeric or outside uint, is traced as a
							// warning and the event is skipped, leaving the running state
							// unchanged.
							currentSequenceNumber = UInt32.Parse(e[Event.Attributes.Sequence]);

							// Is this the first event
							if (first)
							{
								// The first numbered event only sets the baseline; a gap before it
								// is checked after the loop.
								sequenceNumber = currentSequenceNumber;
								previousSequenceNumber = sequenceNumber;
								first = false;
							}
							else
							{
								// Skip events with 0 sequence number (legacy events)
								 if (currentSequenceNumber == 0) continue;

								// Check that last sequence number was not missed
								sequenceNumber = IncrementSequenceNumber(sequenceNumber);

								// For example, after 5 and 6 the expected number is 7, so an event
								// numbered 9 appends "7-8". A zero-numbered event is skipped
								// earlier and does not advance the expected number.
								if (currentSequenceNumber != sequenceNumber)
								{
									// The first gap creates the builder and takes that event's
									// times and user; later ranges are separated by a comma.
									if (bLogMissingEvent)
									{
										sb.Append(", ");
									}
									else
									{
										sb = new StringBuilder(50);
										bLogMissingEvent = true;
										eventTimeLocal = e[Event.Attributes.EventTimeLocal];
										eventTimeGMT = e[Event.Attributes.EventTimeGMT];
										user = e.User;
									}

									sb.Append(FormatMissingSequenceRange(sequenceNumber, currentSequenceNumber, (uint)Event.MinSequenceNumber, (uint)Event.MaxSequenceNumber));
								}

								// Resyncs to the received number, so each gap is reported once.
								sequenceNumber = currentSequenceNumber;
							}
						}
						catch (Exception ex)
						{
							tracer_.Warning(ex, "Failed to process event: {0}", e);
						}
					}
				}

				// No event had a usable sequence number, so nothing is compared or stored.
				if (first) return true;

				// Check for missing sequences numbers between the first event and
				// the last sequence number for this client.
				uint newLastSequenceNumber = 0;
				try
				{
					// Passes the batch's last parsed number and the number just before its first;
					// the returned value, incremented, is the number the first event was expected
					// to have.
					newLastSequenceNumber =
						IncrementSequenceNumber(clientManager_.GetAndSetLastSequenceNumber(
									source.ClientId, currentSequenceNumber,
									DecrementSequenceNumber(previousSequenceNumber)));
				}
				catch (SOperationAbortedException ex)
				{
					// On LastSequenceTooLate the batch is only traced, and gaps found inside it
					// are not reported either.
					if (ex.Error == Errors.LastSequenceTooLate)
					{
						tracer_.Warning(ex);
						return true;
					}
					throw;
				}

				// For example, a stored last number of 10 gives 11; a batch starting at 14 appends
				// "11-13".
				if (previousSequenceNumber != newLastSequenceNumber)
				{
					if (bLogMissingEvent)
					{
						sb.Append(", ");
					}
					else
					{
						sb = new StringBuilder(50);
						bLogMissingEvent = true;
						Event firstEvent = (Event)events[0];
						eventTimeLocal = firstEvent[Event.Attributes.EventTimeLocal];
						eventTimeGMT = firstEvent[Event.Attributes.EventTimeGMT];
						user = firstEvent.User;
					}
					sb.Append(FormatMissingSequenceRange(newLastSequenceNumber, previousSequenceNumber, (uint)Event.MinSequenceNumber, (uint)Event.MaxSequenceNumber));
				}

				if (bLogMissingEvent)
				{
					// The delegate decides whether the report is ignored, raised as an alert, or,
					// for any other action, logged.
					EventActions eventAction = getClientEventActionDelegate_(ClientEvents.ProcessingMissingEvents);
					if (EventActions.Ignore != eventAction)
					{
						Event.Types eventType = (EventActions.Alert == eventAction) ? Event.Types.Alert : Event.Types.Log;
					
						Event missingEvent = new Event(Event.Ids.ProcessingMissingEvents, eventType, Event.Scopes.Device, user);
						missingEvent[Event.Attributes.Sequence] = Event.MinSequenceNumber.ToString();
						missingEvent[Event.Attributes.EventTimeLocal] = eventTimeLocal;
						missingEvent[Event.Attributes.EventTimeGMT] = eventTimeGMT;
						missingEvent[Event.Attributes.Details] = sb.ToString();

						// A copy of the source with its final constructor flag set to true carries
						// the report, which goes through the same EventProcessor without raw
						// bytes.
						source = new ClientEventSource(source.ClientId, source.HostName, source.ClientVersion, 
													source.ClientBuildNumber, source.AgentType, source.ClientOS, true);
						eventProcessor_.ProcessEvent(source, null, missingEvent, eventType);
					}
				}
			}
			return true;
		}

		#endregion

		#region IProcessor Members

		public void Init(XmlElement initElement, System.Collections.Generic.IDictionary<string, object> config)
		{
			string tracerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.Tracer, true);
			string clientManagerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.ClientManager, true);
			string eventProcessorKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.EventProcessor, true);
			string getClientEventActionDelegateKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.GetClientEventActionDelegate, true);

			// Direct casts throw InvalidCastException on a wrong type, but clientManager uses as,
			// so a wrong type shows up in the null check below. A key absent from config makes the
			// indexer throw.
			tracer_ = (Tracer)config[tracerKey];
			clientManager_ = config[clientManagerKey] as IClientManager;
			eventProcessor_ = (EventProcessor)config[eventProcessorKey];
			getClientEventActionDelegate_ = (GetClientEventActionDelegate)config[getClientEventActionDelegateKey];

			// A null dependency fails Init with an ArgumentException that names its config key.
			if (null == tracer_)
				throw new System.ArgumentException(string.Format("config[{0}] = null", tracerKey));
			if (null == clientManager_)
				throw new System.ArgumentException(string.Format("config[{0}] = null", clientManagerKey));
			if (null == eventProcessor_)
				throw new System.ArgumentException(string.Format("config[{0}] = null", eventProcessorKey));
			if (null == getClientEventActionDelegate_)
				throw new System.ArgumentException(string.Format("config[{0}] = null", getClientEventActionDelegateKey));
		}

		#endregion

		/// <summary>
		/// Increments a sequence number, taking into account the max and min values.
		/// </summary>
		/// <param name="sequenceNumber">A sequence number to be incremented.</param>
		/// <returns>Incremeneted sequence number.</returns>
		private static uint IncrementSequenceNumber(uint sequenceNumber)
		{
			// Pre-increments, then wraps past the maximum, so incrementing max returns min.
			if (++sequenceNumber > Event.MaxSequenceNumber)
			{
				sequenceNumber = (uint)Event.MinSequenceNumber;
			}

			return sequenceNumber;
		}

		/// <summary>
		/// Decrements a sequence number, taking into account the max and min values.
		/// </summary>
		/// <param name="sequenceNumber">A sequence number to be decremented.</param>
		/// <returns>Decremeneted sequence number.</returns>
		private static uint DecrementSequenceNumber(uint sequenceNumber)
		{
			// Mirror of the increment: decrementing min returns max.
			if (--sequenceNumber < Event.MinSequenceNumber)
			{
				sequenceNumber = (uint)Event.MaxSequenceNumber;
			}

			return sequenceNumber;
		}

		/// <summary>
		/// Formats the range of missing sequence numbers between the expected and
		/// the actual sequence number to a trace friendly string. If the range wraps
		/// around from the max to the min, it is written as two ranges.
		/// </summary>
		/// <param name="expected">Expected event sequence number.</param>
		/// <param name="actual">Actual event sequence number.</param>
		/// <param name="min">Minimal event sequence number.</param>
		/// <param name="max">Maximal event sequence number.</param>
		private static string FormatMissingSequenceRange(uint expected, uint actual, uint min, uint max)
		{
			// actual below expected means the numbering wrapped, so two ranges are written. With
			// min 1 and max 100, expected 99 and actual 3 give "99-100, 1-2"; actual 1 gives only
			// "99-100".
			if (actual < expected)
			{
				if (actual == min)
				{
					return FormatRange(expected, max);
				}
				else
				{
					return String.Format("{0}, {1}", FormatRange(expected, max), FormatRange(min, actual - 1));
				}
			}
			// Without a wrap, expected 7 and actual 9 give "7-8".
			return FormatRange(expected, actual - 1);
		}

		/// <summary>
		/// Formats a range of sequence numbers to string.
		/// </summary>
		/// <param name="from">minimal sequence number.</param>
		/// <param name="to">maximal sequence number.</param>
		private static string FormatRange(uint from, uint to)
		{
			// A single missing number prints alone, as "7" rather than "7-7".
			if (from == to)
				return from.ToString();
			return String.Format("{0}-{1}", from, to);
		}

	}
}
