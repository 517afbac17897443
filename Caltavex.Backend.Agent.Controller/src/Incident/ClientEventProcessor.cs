using System;
using System.Collections.Generic;

using Caltavex.Common.Events;
using Caltavex.Common;
using Caltavex.Utils;
using Caltavex.Utils.Trace;
using System.Collections;


namespace Caltavex.Backend.Agent.Controller.Incident
{
	/// <summary>
	/// Passes batches of events on to the processors held by the base class.
	/// </summary>
	public class ClientEventProcessor: BaseEventProcessor
	{
		/// <summary>
		/// Key names expected in the initialisation data.
		/// </summary>
		public abstract class InitKeys
		{
			public const string POLICY_KEY = "policy";
			public const string USER_KEY = "username";
			public const string TRACER_KEY = "tracer";
			public const string ID_KEY = "id";
		}

		///<summary>
		///Default Constructor
		///</summary>
		///<param name="tracer">Tracer Reference</param>
		public ClientEventProcessor(Tracer tracer) : base(tracer)
		{
		}

		/// <summary>
		/// A null list throws; additional data is passed through unchecked.
		/// </summary>
		public void ProcessEvents(IList eventsList, IDictionary additionalData)
		{
			if (eventsList == null)
			{
				throw new ArgumentNullException("eventsList");
			}

			this.eventProcessors_.Process(eventsList, additionalData);
		}
	}

	/// <summary>
	/// Carries the event that was being processed when the failure happened.
	/// </summary>
	public class ClientProcessingException : Exception
	{
		public ClientProcessingException(Event eventObj, Exception innerException, string messageFormat, params object[] args)
			: base(string.Format(messageFormat, args), innerException)
		{
			_event = eventObj;
		}

		public ClientProcessingException(Event eventObj, string messageFormat, params string[] args)
			: base(string.Format(messageFormat, args))
		{
			_event = eventObj;
		}

		/// <summary>
		/// Assumes an event was supplied; with a null event this throws.
		/// </summary>
		public override string ToString()
		{
			string strDev = string.Format("Error occured for Event type {0} and sequence {1}: ", _event.Id, _event[Event.Attributes.Sequence]);
			return strDev + base.ToString();
		}

		public Event Event
		{
			get { return _event; }
			set { _event = value; }
		}

		public override string Message
		{
			get
			{
				string strDev = string.Format("Error occured for Event type {0} and sequence {1}: ", _event.Id, _event[Event.Attributes.Sequence]);
				return strDev + base.Message;
			}
		}

		Event _event;
	}
}
