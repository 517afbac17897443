namespace Caltavex
{
	using Common.Events;
	using Common.Policy;

	public partial class ServerUtils
	{
		/// <summary>
		/// The type of the event an action raises (an alert for an action that alerts, else a
		/// log), as Event gives it.
		/// </summary>
		private static Event.Types EventTypeOf_(EventActions action)
		{
			return new Event(default(Event.Ids), action, default(Event.Scopes), null).Type;
		}

		/// <summary>
		/// The type a server or console event is processed as: Generic, the type the server alert
		/// action dispatcher runs the server's event actions for, when the action alerts; else a log.
		/// </summary>
		private static Event.Types ServerEventTypeOf_(EventActions action)
		{
			return EventTypeOf_(action) == Event.Types.Alert ? Event.Types.Generic : Event.Types.Log;
		}
	}
}
