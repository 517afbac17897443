/*
 * Limits the folder data-item preprocessing inherited from the base class to incidents on the
 * FileShares_email channel, and passes the raw-bytes repository straight to the base.
 */
using System.Collections.Generic;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors
{
	class NetworkSharesChannelPreProcessor : FolderDataItemsPreProcessor
	{
		public NetworkSharesChannelPreProcessor(IRawBytesRepository repos)
			: base(repos)
		{ }

		protected override bool ShouldProcess_(Channels channel, Context initialContext, IList<DataItemBag> initialItemsList)
		{
			return (channel == Channels.FileShares_email);
		}
	}
}
