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
	}
}
