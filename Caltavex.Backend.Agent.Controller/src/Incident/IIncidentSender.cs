/*
 * Declares the types that move event sessions and shadowed data out of the agent: dispatch and
 * transmit result codes, session storage flags, completion callbacks, a repository that creates,
 * lists, finds and deletes sessions, and a transmitter whose Init takes a raw-bytes repository and
 * two result callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Caltavex.Utils;
using Caltavex.Utils.Files;
using Caltavex.Common;
using Caltavex.Common.Events;
using static Caltavex.Common.Events.Event;
using Caltavex.Common.Events.Inspector;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Agent.Controller.Incident
{
	public enum DispatchResult
	{		
		Sent = 0,
		Store = 1,
		Ignored = 2,
		Error = 3
	}
	public enum EventDispatcherWorkModes { Online = 0, Offline = 1 }
	/// <summary>
	/// Flags, so Repository | Memory, value 3, is a valid combined value.
	/// </summary>
	[Flags]
	public enum EventSessionStores
	{
		Repository	= 0x0001,
		Memory		= 0x0002
	}
	/// <summary>
	/// Succeeded is an alias of Success, both 0, so a switch cannot list them as separate cases.
	/// </summary>
	public enum EventTransmitResult {Success, RetryLater, Failed, Succeeded = Success}

	public delegate void AsyncSendEventsEndedDelegate(bool success);
	public delegate void AsyncDispatchEndedDelegate(string uid, DispatchResult result, Exception error);
	public delegate void EventDispatcherErrorDelegate(string errorMessage);

	//Events for IEventTransmitter
	public delegate void TransmittedEventSession(FileInfo session, EventTransmitResult transmitResult);
	public delegate void TransmittedShadow(RawBytes data, EventTransmitResult transmitResult);

	public interface IEventSessionRepository
	{
		/// <summary>
		/// errors is an out parameter assigned on every return, letting failures be reported next
		/// to the returned sessions.
		/// </summary>
		EventSession[] GetSortedSessions(out ICollection<EventRepositoryException> errors);
		EventSession CreateNewEventSession(EventSessionStores store, Event.Types type);
		void DeleteSession(string id);
		EventSession GetSessionByPath(string path);
		bool IsSessionExists(string tag);
	}

	public interface IEventTransmitter : IDisposable
	{
		void Init(IRawBytesRepository rawBytesRepos, TransmittedEventSession eventSessionTransmitCallback, TransmittedShadow shadowTransmitCallback);
		void SendEvents(ICollection<EventSession> eventSessions, ICollection<IFileRepositoryFile> shadowedData);
		void SendPersistantEvents(IEnumerable<string> eventSessions, IEnumerable<string> shadowedData);

		bool Persistant {get;}		
	}
}
