/*
 * Groups string constants, each a resource key, under a nested abstract class for the events
 * world, reached as HelpTopics.EventsWorld.WorldHelp and so on.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
    public abstract class HelpTopics
	{
		protected HelpTopics()
		{
		}

		#region EventsWorld

		public abstract class EventsWorld
		{
			protected EventsWorld()
			{
			}

			/// <summary>
			/// Each value is the outer and nested class names joined by underscores, followed by
			/// the field name.
			/// </summary>
			public static string WorldHelp = "HelpTopics_EventsWorld_WorldHelp";
			public static string ExportQueryResults = "HelpTopics_EventsWorld_ExportQueryResults";
			public static string QueryManager = "HelpTopics_EventsWorld_QueryManager";
			public static string SaveShadowedFiles = "HelpTopics_EventsWorld_SaveShadowedFiles";

		}

		#endregion EventsWorld

	}
}
