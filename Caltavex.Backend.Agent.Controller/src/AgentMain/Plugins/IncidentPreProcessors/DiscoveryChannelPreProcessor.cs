using System.Collections.Generic;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Backend.Agent.Controller.AgentMain.Plugins;
using Caltavex.Common.DataInspector;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors
{
	/// <summary>
	/// Since the Discovery channel (TDetectProcessor in the agent side) doesn't send data
	/// but DataLocation, and the IncidentXmlParser doesn't support these type of message,
	/// this class supports their special format of messages,
	/// and translates them to the item location, making sure it backwards compatible with the old behavior.
	/// </summary>
	internal class DiscoveryChannelPreProcessor : BaseChannelPreProcessor
	{
		public DiscoveryChannelPreProcessor() : base( SchedulerPriority.High )
		{
		}

		protected override bool ShouldProcess_( Channels channel, Context initialContext,
		                                        IList<DataItemBag> initialItemsList )
		{
			return channel == Channels.Discovery;
		}

		protected override ItemData InternalProcess_( Context initialContext, IList<DataItemBag> initialItemsList )
		{
			string dataLocation;

			// The IncidentDestination TDetectProcessor::Incident::TContext is set
			// in SlaveModeProcessor - TUserSession::ProcessDiscoveryItem
			if ( initialContext.Contains( "IncidentDestination" ) )
			{
				dataLocation = initialContext["IncidentDestination"][0];

				// Replicate old behaviour in plugin engine - previously the data item was the file
				// (discovery channel didn't send data item or context item but this path)
				initialItemsList[0].Context.AddInfo( "DataLocation", dataLocation, true );
			}

			// The returned item data carries only the message context, so a location added above
			// is kept only on the first item's context.
			ItemData itemData = new ItemData( initialContext.Id, initialContext.ParentId, null, initialContext );

			return itemData;
		}
	}
}
