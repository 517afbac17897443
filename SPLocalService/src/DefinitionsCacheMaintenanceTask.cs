/*
 * Sends a periodic broadcast telling listeners to invalidate non-consecutive deltas older than a
 * configured time span. Init must run before Execute. It reads three attribute values from the
 * init element, and each value is a key into the shared config dictionary from which the tracer,
 * the span and the broadcaster are taken. Execute returns the scheduler state unchanged and
 * broadcasts the span as the message argument.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex
{
	public class DefinitionsCacheMaintenanceTask : IInitializableScheduledTask
	{
		public const string TaskName = "Definitions Cache Maintenance";

		private Tracer tracer_;
		private IMessageBroadcaster messageBroadcaster_;
		private TimeSpan staleTimeSpan_;
		private string taskName_;

		#region IScheduledTask Members

		public string Name
		{
			get { return taskName_; }
		}

		#endregion

		#region IInitializableScheduledTask Members

		/// <summary>
		/// Config to expect:
		/// {Infrastructure}
		///		{IMessageBroadcaster}
		///		{Tracer}
		/// </summary>
		public void Init(
			string name,
			XmlElement initElement,
			IDictionary<string, object> config)
		{
			taskName_ = name;
			string tracerPath = XmlUtils.GetAttributeValue(initElement, ConfigItems.TracerKey, true);
			string staleTimeSpanKey = XmlUtils.GetAttributeValue(initElement, ConfigItems.StaleTimeSpanKey, true);
			string messageBroadcasterPath = XmlUtils.GetAttributeValue(initElement, ConfigItems.MessageBroadcasterKey, true);

			// A missing key makes the dictionary indexer throw, and a value of another type makes
			// this cast throw, so a bad configuration fails during Init.
			tracer_ = (Tracer)config[tracerPath];
			// The value is turned into a string before parsing, so either a TimeSpan or a string
			// such as "01:30:00" (one and a half hours) works; text that cannot be parsed throws
			// FormatException.
			staleTimeSpan_ = TimeSpan.Parse(config[staleTimeSpanKey].ToString());
			// Unlike the casts above, "as" yields null for a value of the wrong type, so that
			// mistake only shows up when Execute broadcasts.
			messageBroadcaster_ = config[messageBroadcasterPath] as IMessageBroadcaster;
			tracer_.Info("{0} task initialized successfully.", name);
		}

		#endregion

		#region IScheduledTask Members

		public void Execute(bool scheduled, object oldState, out object newState)
		{
			tracer_.Info("{0} is executing", taskName_);
			newState = oldState;
			messageBroadcaster_.BroadcastMessage("invalidateNonConsecutiveDeltas", staleTimeSpan_);
		}

		public abstract class ConfigItems
		{
			public const string TracerKey = "tracerKey";
			public const string StaleTimeSpanKey = "staleTimeSpanKey";
			public const string MessageBroadcasterKey = "messageBroadcasterKey";
		}
		#endregion
	}
}
