/*
 * Holds the help topic keys for the reports world as static strings, grouped so callers write
 * HelpTopics.ReportsWorld.OpenReport.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.Reports
{
	public abstract class HelpTopics
	{
		protected HelpTopics()
		{
		}

		public abstract class ReportsWorld
		{
			protected ReportsWorld()
			{
			}

			public static string WorldHelp		= "HelpTopics_ReportsWorld_WorldHelp";
			/// <summary>
			/// Assigned to the open-report dialog's help button.
			/// </summary>
			public static string OpenReport	= "HelpTopics_ReportsWorld_OpenReport";
			public static string SchduleReport	= "HelpTopics_ReportsWorld_SchduleReport";
			public static string SaveAsReport	= "HelpTopics_ReportsWorld_SaveAsReport";
		}
	}
}
