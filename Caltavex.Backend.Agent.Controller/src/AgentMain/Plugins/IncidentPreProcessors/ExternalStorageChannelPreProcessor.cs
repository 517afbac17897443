/*
 * Reshapes incident context for the external storage channel: it splits a combined group-name
 * value into separate entries and copies the incident destination onto the first item.
 */
using System.Collections.Generic;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors
{
	internal class ExternalStorageChannelPreProcessor : BaseChannelPreProcessor
	{
		public ExternalStorageChannelPreProcessor() : base(SchedulerPriority.LOW)
		{
		}

		protected override bool ShouldProcess_(Channels channel, Context initialContext, IList<DataItemBag> initialItemsList)
		{
			return (channel == Channels.ExternalStorage);
		}

		protected override ItemData InternalProcess_(Context initialContext, IList<DataItemBag> initialItemsList)
		{
			if (initialContext.Contains("GroupName"))
			{
				string original = initialContext["GroupName"][0];
				initialContext.RemoveInfo("GroupName");
				// Only the first GroupName value is split, and empty pieces are dropped, so each
				// group name becomes its own entry.
				var groups = original.Split(new[] { GROUPS_SEPARATOR }, System.StringSplitOptions.RemoveEmptyEntries);
				foreach (var group in groups)
				{
					initialContext.AddInfo("GroupName", group, false);
				}
			}
			if (initialContext.Contains("IncidentDestination"))
			{
				string originalDestination = initialContext["IncidentDestination"][0];
				// Needs at least one item; the destination is added to the first item's context
				// only.
				initialItemsList[0].Context.AddInfo("DataLocation", originalDestination, true);
			}

			return new ItemData(initialContext.Id, initialContext.ParentId, null, initialContext);
		}
	}
}
