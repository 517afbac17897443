using System;
using System.Collections.Generic;

using Caltavex.Common.DataInspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors
{
    /// <summary>
    /// Base for pre-processors that turn one incident into a primary item plus one item per initial
    /// data bag, for a single channel.
    /// </summary>
    abstract class BaseChannelPreProcessor : IncidentPreProcessor
    {
        protected const string GROUPS_SEPARATOR = ";s=";
        private SchedulerPriority _priority;

        public BaseChannelPreProcessor(SchedulerPriority priority)
        {
            _priority = priority;
        }

        /// <summary>
        /// When this method is called, initialDataItemsList contains a list of items to handle out of a <Data/> tag
        /// of the initial incident. 
        /// When the method finishes, the result is contained in itemsList 
        /// The calling method will add the itemsList items as top level Data items of the processed incident.
        /// </summary>
        /// <param name="initialContext">Context of the initial incident</param
        /// <param name="initialItemsList">List of the initial incident items</param>
        /// <param name="itemsList">List of the processed items (supplied from the plugin,
        public void Process(Context initialContext, IList<DataItemBag> initialItemsList, IList<ItemData> itemsList)
        {
            // itemsList is checked before the channel filter, so a null list throws even for
            // incidents this processor would skip.
            ArgumentGuard.NotNull(itemsList);

            if (!ShouldProcess_(_GetChannel(initialContext), initialContext, initialItemsList))
            {
                return;
            }

            ItemData itemData = InternalProcess_(initialContext, initialItemsList);
            // A priority already present in the incident context overrides the processor's
            // default.
            string inspactionPriority = _GetInspectionPriority(initialContext, _priority);
            // The primary item is added before the per-bag items, so it is always first in
            // itemsList.
            itemData.Context.AddInfo("InspectionPriority", inspactionPriority, true);
            itemsList.Add(itemData);
            _AddItemsToList(initialItemsList, itemsList);
        }

        protected abstract ItemData InternalProcess_(Context initialContext, IList<DataItemBag> initialItemsList);
        protected abstract bool ShouldProcess_(Channels channel, Context initialContext, IList<DataItemBag> initialItemsList);

        /// <summary>
        /// Missing or unrecognized channel strings map to UnknownChannel rather than throwing.
        /// </summary>
        protected Channels _GetChannel(Context initialContext)
        {
            Channels channel = Channels.UnknownChannel;
            if (initialContext.Contains("Channel"))
            {

                String channelStr = (String)initialContext.GetSingleValue("Channel");
                if (Enum.IsDefined(typeof(Channels), channelStr))
                {
                    channel = (Channels)Enum.Parse(typeof(Channels), channelStr);
                }

            }
            return channel;
        }
    
        protected void _AddItemsToList(IList<DataItemBag> initialItemsList, IList<ItemData> itemsList)
        {
            foreach (DataItemBag dataItemBag in initialItemsList)
            {
                RawInfo rawInfo = new RawInfo(dataItemBag.Bytes, dataItemBag.Text, dataItemBag.Context);
                ItemData itemData = new ItemData(dataItemBag.Context.Id, dataItemBag.Context.ParentId, rawInfo);
                itemsList.Add(itemData);
            }

        }

        protected string _GetInspectionPriority(Context initialContext, SchedulerPriority priorityToSet)
        {
            if (initialContext != null && initialContext.Contains("InspectionPriority"))
            {
                return initialContext["InspectionPriority"][0];
            }
            return priorityToSet.ToString();
        }
    }

}
