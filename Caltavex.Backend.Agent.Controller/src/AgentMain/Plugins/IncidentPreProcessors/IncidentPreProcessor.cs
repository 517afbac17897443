/*
 * Declares an internal contract that takes an initial Context and DataItemBag list together with a
 * list of ItemData.
 */
using Caltavex.Backend.Agent.Controller.AgentMain.Plugins;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Policy.Inspector;
using System.Collections.Generic;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors
{
    interface IncidentPreProcessor
    {
        void Process(Context initialContext, IList<DataItemBag> initialItemsList, IList<ItemData> itemsList);
    }
}
