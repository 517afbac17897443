using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Common;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.DataInspector;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors
{
    /// <summary>
    /// This class is used to pre-process email data for an incident. 
    /// </summary>
    /// It updates the email addressee count parameters (to, cc, bcc and all addressees) and adds
    /// a hasAttachment parameter according to the attachments. It also merges the binary data of the
    /// email body with the title data into one new body item.
    class EmailChannelPreProcessor : BaseChannelPreProcessor
    {
        private IRawBytesRepository repos_;

        public EmailChannelPreProcessor(IRawBytesRepository repos)
            : base(SchedulerPriority.Email)
        {
            repos_ = repos;
        }

        protected override bool ShouldProcess_(Caltavex.Common.Policy.Inspector.Channels channel, Caltavex.Common.Policy.Inspector.Context initialContext, IList<DataItemBag> initialItemsList)
        {
            if (channel == Caltavex.Common.Policy.Inspector.Channels.Email)
                return true;
            else
                return false;
        }

        protected override ItemData InternalProcess_(Caltavex.Common.Policy.Inspector.Context initialContext, IList<DataItemBag> initialItemsList)
        {
            InsertAddresseeCount_(initialContext, "EmailToNumber", "EmailTo");
            InsertAddresseeCount_(initialContext, "EmailCcNumber", "EmailCc");
            InsertAddresseeCount_(initialContext, "EmailBccNumber", "EmailBcc");
            InsertAddresseeCount_(initialContext, "EmailAddresseesNumber", "IncidentDestination");

            // This parameter will be used in order to know if an attachment exists, if so action dialog changes 
            bool hasAttachment = EvaluateHasAttachment_(initialItemsList);
            initialContext.AddInfo("HasEmailAttachment", hasAttachment.ToString(), true);
            // The merged list replaces the contents of the caller's list, so the original body and
            // title bags, whose bytes are disposed, are no longer kept.
            IList<DataItemBag> mergedItemsList = AddLocationToBody_(initialItemsList);
            if (!ReferenceEquals(mergedItemsList, initialItemsList))
            {
                initialItemsList.Clear();
                foreach (DataItemBag itemBag in mergedItemsList)
                    initialItemsList.Add(itemBag);
            }
            return new ItemData(initialContext.Id, initialContext.ParentId, null, initialContext);
        }

        private IList<DataItemBag> AddLocationToBody_(IList<DataItemBag> itemsList)
        {
            DataItemBag locationItem = GetItem_(itemsList, ItemTypes.Title);
            DataItemBag bodyItem = GetItem_(itemsList, ItemTypes.Body);

            // Merging needs both parts; with either missing the list is returned as is and nothing
            // is disposed.
            if (locationItem == null || bodyItem == null) 
                //We can't merge data - this item is incomplete
                return itemsList;
            
            byte[] bodyData = bodyItem.Bytes.GetBytes(); 
            byte[] locationData = locationItem.Bytes.GetBytes();

            // Body first, then a UTF-16 newline, then the title bytes; e.g. a 10-byte body and
            // 6-byte title give 10 + 4 + 6 = 20 bytes, since Environment.NewLine on Windows is two
            // chars of two bytes each.
            byte[] newBodyData = ListUtils.MergeBytes(new byte[][] {bodyData, Encoding.Unicode.GetBytes(Environment.NewLine), locationData});
            IList<DataItemBag> newItemBagList = new List<DataItemBag>();
            foreach (DataItemBag itemBag in itemsList)
            {
                // Bags without an ItemType parameter are kept as they are
                if (!itemBag.Context.Contains("ItemType"))
                {
                    newItemBagList.Add(itemBag);
                    continue;
                }
                string itemType = itemBag.Context["ItemType"][0];
                // Enum.Parse throws if an ItemType value is not a member name of ItemTypes, which
                // aborts the whole merge.
                switch ((ItemTypes)(Enum.Parse(typeof(ItemTypes), itemType)))
                {
                    // Original body and title bags are dropped here because the merged bag added
                    // below replaces both.
                    case ItemTypes.Body:
                        continue;
                    case ItemTypes.Title:
                        continue;
                    default:
                        newItemBagList.Add(itemBag);
                        break;
                }
            }
            //Adding new bag
            DataItemBag newDataItemBag = new DataItemBag();
            // The new bag shares the body's context object, so the DataSize update below also
            // changes the old body bag's context.
            newDataItemBag.Context = bodyItem.Context;
            newDataItemBag.Bytes = new RawBytes(newBodyData, repos_);
            newDataItemBag.Context.AddInfo("DataSize", newDataItemBag.Bytes.Size.ToString(), true);

            newItemBagList.Add(newDataItemBag);
            // Disposed only after the merged bytes are built from them; reading either bag's bytes
            // afterwards is not valid.
            locationItem.Bytes.Dispose();
            bodyItem.Bytes.Dispose();
            return newItemBagList;

        }

        /// <summary>
        /// Returns the first matching bag only; later bags of the same type are ignored, and null
        /// when none matches.
        /// </summary>
        private DataItemBag GetItem_(IList<DataItemBag> itemsList, ItemTypes itemType)
        {
            foreach (DataItemBag itemBag in itemsList)
            {// If this bag contains an ItemType parameter and this the type os the type we are looking for
                if (itemBag.Context.Contains("ItemType") && itemBag.Context["ItemType"][0] == itemType.ToString())
                    return itemBag;
            }
            return null;
        }

        private void InsertAddresseeCount_(Caltavex.Common.Policy.Inspector.Context initialContext, string destinationParameter, string sourceParameter)
        {
            if (initialContext.Contains(sourceParameter))
            {
                // The count is the number of values stored under the source parameter; an absent
                // parameter yields "0", never a missing entry.
                initialContext.AddInfo(destinationParameter, initialContext[sourceParameter].Length.ToString(), true);
            }
            else
            {
                // No destinations were added, set count parameter to 0
                initialContext.AddInfo(destinationParameter, Convert.ToString(0), true);
            }
        }

        /// <summary>
        /// Checks whether any item of the list holds a data location
        /// </summary>
        private bool EvaluateHasAttachment_(IList<DataItemBag> initialItemsList)
        {
            // Any bag with a DataLocation parameter counts as an attachment, whatever its item
            // type.
            foreach(DataItemBag dataItemBag in initialItemsList)
                if (dataItemBag.Context.Contains("DataLocation"))
                {
                    return true;
                }
            return false; }
      }
}
