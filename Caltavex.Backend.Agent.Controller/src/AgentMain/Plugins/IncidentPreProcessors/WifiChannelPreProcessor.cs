/*
 * Channel pre-processor that handles only WiFi incidents at Medium scheduler priority. It yields a
 * single ItemData built from the initial incident's context, with no raw data.
 */
using System.Collections.Generic;

using Caltavex.Common.DataInspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors
{
    class WifiChannelPreProcessor : BaseChannelPreProcessor
    {
        public WifiChannelPreProcessor()
            : base(Utils.SchedulerPriority.Medium)
        {
        }

        #region IncidentPreProcessor Members

        protected override bool ShouldProcess_(Channels channel, Context initialContext, IList<DataItemBag> initialItemsList)
        {
            return channel == Channels.WiFi;
        }
        #endregion

        protected override ItemData InternalProcess_(Context initialContext, IList<DataItemBag> initialItemsList)
        {
            // The raw-data argument is null, so this item carries only the context. The base
            // Process then adds InspectionPriority to it and appends the original data items after
            // it.
            return new ItemData(initialContext.Id, initialContext.ParentId, null, initialContext);
        }
    }
}
