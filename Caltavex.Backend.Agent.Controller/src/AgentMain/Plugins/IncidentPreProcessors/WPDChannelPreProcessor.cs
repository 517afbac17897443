/*
 * Applies the folder data-item preprocessing inherited unchanged from its base class, but only to
 * incidents on the WPD channel.
 */
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors
{
    class WPDChannelPreProcessor : FolderDataItemsPreProcessor
    {
        public WPDChannelPreProcessor(Utils.IRawBytesRepository repos) : base(repos)
        {
        }

        protected override bool ShouldProcess_(Channels channel, Context initialContext, System.Collections.Generic.IList<DataItemBag> initialItemsList)
        {
            return channel == Channels.WpdChannel;
        }

    }
}
