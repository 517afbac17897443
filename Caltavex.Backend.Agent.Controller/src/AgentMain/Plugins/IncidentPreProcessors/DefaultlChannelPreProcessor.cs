/*
 * Accepts incidents from the cross-application and OLE storage channels and turns each into an
 * item data that carries only the initial context's ids and the context itself, leaving the item
 * list untouched.
 */
using System.Collections.Generic;
using Caltavex.Common.DataInspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors
{
	/// <summary>
	/// Handles all other channels for which no specific pre processor exists.
	/// </summary>
	internal class DefaultlChannelPreProcessor : BaseChannelPreProcessor
	{
		public DefaultlChannelPreProcessor() : base(SchedulerPriority.Medium)
		{

		}

		/// <summary>
		/// Any channel other than the two listed falls through to false, so this pre-processor
		/// skips it.
		/// </summary>
		protected override bool ShouldProcess_(Channels channel, Context initialContext, IList<DataItemBag> initialItemsList)
		{
			switch (channel)
			{
				case Channels.ChannelCrossApplication:
				case Channels.ChannelOleStorage:
					return true;
			}
			return false;
		}


		protected override ItemData InternalProcess_(Context initialContext, IList<DataItemBag> initialItemsList)
		{
			return new ItemData(initialContext.Id, initialContext.ParentId, null, initialContext);
		}
	}
}
