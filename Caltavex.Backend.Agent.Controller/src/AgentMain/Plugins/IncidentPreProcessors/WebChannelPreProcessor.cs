namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors
{
	using System.Collections.Generic;

	using Caltavex.Common.DataInspector;
	using Caltavex.Common.Policy.Inspector;

	/// <summary>
	/// A pre processor that handles http / https transactions. 
	/// It merges the context of the first data item into the initial context and removes that item from the list.
	/// </summary>
	internal class WebChannelPreProcessor : BaseChannelPreProcessor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WebChannelPreProcessor"/> class.
		/// </summary>
		public WebChannelPreProcessor()
			: base(Utils.SchedulerPriority.High)
		{
		}

		/// <summary>
		/// Determines whether the incident should be processed by this pre processor.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="initialContext">The original context.</param>
		/// <param name="initialItemsList">The original data item.</param>
		/// <returns>
		///  Returns true if plugin should process the incident, otherwise false 
		/// (incident will be discarded and will not be processed.)
		/// </returns>
		protected override bool ShouldProcess_(Channels channel, Context initialContext, IList<DataItemBag> initialItemsList)
		{
			// Only plain and secure URL-access channels are accepted; incidents from any other
			// channel are discarded by this pre processor.
			return channel == Channels.UrlAccessHTTP || channel == Channels.UrlAccessHTTPS;
		}

		/// <summary>
		/// Performs the processing of the item (happens only after pre processing has occurred)
		/// </summary>
		/// <param name="initialContext">The initial context.</param>
		/// <param name="initialItemsList">The initial data item.</param>
		/// <returns>
		/// A context only item built from the first data item, or null if the list is empty.
		/// </returns>
		protected override ItemData InternalProcess_(Context initialContext, IList<DataItemBag> initialItemsList)
		{
			ItemData returnValue = null;

			if (initialItemsList.Count > 0)
			{
				// The first item's bytes are attached to a new item that takes its id, parent id
				// and context from the incoming incident context.
				returnValue = new ItemData(
					initialContext.Id,
					initialContext.ParentId,
					initialItemsList[0].Bytes,
					initialContext);

				returnValue.ContextOnly = true;
				// Size entries are removed after merging so the first item's sizes do not describe
				// this context-only item.
				returnValue.Context.MergeInfo(initialItemsList[0].Context, true);
                returnValue.Context.RemoveInfo("DataSize");
				returnValue.Context.RemoveInfo("FileSize");
				// The first item is removed from the caller's list in place, so later processing
				// sees only the remaining items.
				initialItemsList.RemoveAt(0);
			}

			return returnValue;
		}
	}
}
