/*
 * Loads the shared XML components that end-user message windows use from the components definition
 * and writes edits to them back. LoadData pages in every component item, parses each item's public
 * info into an XmlElement keyed by the item's value, and reads the assistance-info flag from the
 * first stored message layout. The indexer setter records which components were replaced. SaveData
 * writes those components back, raises ControlsUpdated, commits, then rewrites each stored message
 * layout that uses a changed component. LoadData must run before the indexer or SaveData, since
 * both read the tables it fills.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy;
using Caltavex.Common.Messaging;
using Caltavex.UI.Common.Messaging;
using Caltavex.Common.Agent.Interfaces;
using System.Xml;
using System.Resources;
using Caltavex.Utils.Resources;
using System.Diagnostics.CodeAnalysis;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    public class EndUserMessagesComponentsDataSource
    {
        #region Statics and Consts

        private const string ASSISTANCE_INFO_ITEM_ID = "AssistanceInfo";
        #endregion Statics and Consts

        #region Inner Interfaces

        /// <summary>
        /// Signature of ControlsUpdated; SaveData passes the ids recorded by the indexer setter.
        /// </summary>
        public delegate void ControlsUpdatedEventHandler(string[] controlIds);

        #endregion Inner Interfaces

        #region Members

        private IPolicyManager policyManager_;
        /// <summary>
        /// Parsed component XML by control id; the indexer reads and replaces entries here, and
        /// SaveData serializes them back into the matching def items.
        /// </summary>
        private Dictionary<String, XmlElement> controlsTable_;
        /// <summary>
        /// Def items under the same ids as controlsTable_, so an edited element can be written into
        /// its item's PublicInfo; SaveData refills it after committing.
        /// </summary>
        private Dictionary<String, DefItem> defItemsTable_;
        /// <summary>
        /// Ids replaced through the indexer setter; they decide which items SaveData writes and
        /// which layout parts UpdateLayouts_ rewrites. Only LoadData clears it, so ids stay
        /// recorded across SaveData calls until the next load.
        /// </summary>
        private List<String> updatedCtlIds_;
        private PolicyDefinition componentsDefinition_;
        private bool dataLoaded_;
        private ResourceManager resourceManager_;
        private bool showAssistanceInfo_;
        /// <summary>
        /// Assistance-info flag as stored in the layouts at load or last sync; UpdateLayouts_
        /// compares it with showAssistanceInfo_ to decide whether to add or remove the assistance
        /// info.
        /// </summary>
        private bool origShowAssistanceInfo_;
        public event ControlsUpdatedEventHandler ControlsUpdated;

        #endregion Members

        #region Construction

        public EndUserMessagesComponentsDataSource(IPolicyManager policyManager)
        {
            this.policyManager_ = policyManager;
            this.updatedCtlIds_ = new List<string>();
            this.controlsTable_ = new Dictionary<string, XmlElement>();
            this.defItemsTable_ = new Dictionary<string, DefItem>();
            resourceManager_ = LocalizationUtils.OpenResource();            
        }
        #endregion Construction
        
        /// <summary>
        /// Rebuilds all state from storage and discards unsaved edits and recorded ids. If an
        /// item's PublicInfo isn't well-formed XML, LoadXml throws. If two items share a Value,
        /// Dictionary.Add throws. In either case the tables are left partly filled and DataLoaded
        /// is left unchanged.
        /// </summary>
        public void LoadData()
        {
            uint startRank = 0;
            bool moreItems = true;

            #region resetting data

            if (updatedCtlIds_ != null)
            {
                updatedCtlIds_.Clear();
            }
            if (controlsTable_ != null)
            {
                controlsTable_.Clear();
            }
            if (defItemsTable_ != null)
            {
                defItemsTable_.Clear();
            }
            #endregion resetting data

            #region setting new data

            uint revision;
            // The first chunk holds up to 100 items and also returns the definition that the later
            // chunk calls take.
            IList<DefItem> configDefItems = policyManager_.GetAllDefItemsFirstChunk(ReservedDefinitions.COMPONENTS_HASH_TABLE, 100, null, out moreItems, out revision,out componentsDefinition_);

            List<DefItem> allDefItems = new List<DefItem>();

            allDefItems.AddRange(configDefItems);

            // Chunks are requested as ranks 0, 1, 2 and so on until moreItems comes back false;
            // each call also replaces componentsDefinition_. A null chunk adds nothing.
            while (moreItems)
            {
                startRank++;
                IList<DefItem> tmpDefItems = policyManager_.GetAllDefItems(componentsDefinition_, 100, startRank, componentsDefinition_.Revision, true, null, out moreItems, out componentsDefinition_);
                if (tmpDefItems != null)
                {
                    allDefItems.AddRange(tmpDefItems);
                }
            }

            foreach (DefItem defItem in allDefItems)
            {
                String id = defItem.Value;                
                            
                //holds o' the XML for this defItem
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(defItem.PublicInfo);

                controlsTable_.Add(id, xmlDoc.DocumentElement);
                defItemsTable_.Add(id, defItem);
            }

            // Both copies start equal, so UpdateLayouts_ adds or removes the assistance info only
            // after ShowAssistanceInfo is set to a different value.
            origShowAssistanceInfo_ = showAssistanceInfo_ = GetShowAssistanceInfo_();

            dataLoaded_ = true;
            #endregion setting new data
        }

        /// <summary>
        /// True once the setter stored different XML for ctlId since the last LoadData; assigning
        /// identical XML doesn't count.
        /// </summary>
        public Boolean WasControlUpdated(string ctlId)
        {
            return updatedCtlIds_.Contains(ctlId);
        }

        /// <summary>
        /// The steps run in a fixed order: the changed XML is copied into the def items, listeners
        /// get the changed ids, the components definition is committed, the stored layouts are
        /// rewritten from controlsTable_, and defItemsTable_ is reloaded. controlsTable_ is not
        /// reloaded, so it keeps the edited elements.
        /// </summary>
        public void SaveData()
        {
            foreach (string id in updatedCtlIds_)
            {                                
                this.defItemsTable_[id].PublicInfo = this.controlsTable_[id].OuterXml;
            }

            // Handlers run before anything is committed, so an exception in one stops the save.
            if (ControlsUpdated != null)
            {
                ControlsUpdated(updatedCtlIds_.ToArray());
            }

            // Set the public info for those items that we changed
            componentsDefinition_ = policyManager_.CommitDef(componentsDefinition_, false, true);

            //do the syncronization
            UpdateLayouts_();

            
            uint startRank = 0;
            bool moreItems = true;
            // Get the updated defItems table
            List<DefItem> allDefItems = new List<DefItem>();
            uint revision;
            // Re-reads the components after the commit; later chunks here are requested with the
            // revision from this first call.
            IList<DefItem> configDefItems = policyManager_.GetAllDefItemsFirstChunk(ReservedDefinitions.COMPONENTS_HASH_TABLE, 100, null, out moreItems, out revision, out componentsDefinition_);
            allDefItems.AddRange(configDefItems);
            while (moreItems)
            {
                startRank++;
                IList<DefItem> tmpDefItems = policyManager_.GetAllDefItems(componentsDefinition_, 100, startRank, revision, true, null, out moreItems);
                if (tmpDefItems != null)
                {
                    allDefItems.AddRange(tmpDefItems);
                }
            }

            // Clear the table and refill it with the updated items
            defItemsTable_.Clear();
            foreach (DefItem defItem in allDefItems)
            {
                String id = defItem.Value;                

                defItemsTable_.Add(id, defItem);
            }
        }

        /// <summary>
        /// Returns the live element stored for the id; an unknown id throws KeyNotFoundException.
        /// Editing the returned element in place isn't recorded, because only the setter adds to
        /// updatedCtlIds_.
        /// </summary>
        public XmlElement this[String ctlID]
        {
            get
            {
                
                // This is O(1) - so it is a light weight function
                return controlsTable_[ctlID];
            }
            set
            {
                //NOTE: it is important to compare the outer xml values
                //      because the OuterXml property includes the element
                //      in a form like '<element ... />' or '<element ...><\element>'

                if (!controlsTable_.ContainsKey(ctlID))
                    throw new ArgumentException("The given control id isn't present in the list");

                // Only XML with a different serialized form replaces the element and records the
                // id. The id is appended without a check, so replacing one control twice lists it
                // twice.
                if (value.OuterXml != controlsTable_[ctlID].OuterXml)
                {
                    controlsTable_[ctlID] = value;
                    updatedCtlIds_.Add(ctlID);

                }
            }
        }

        public bool DataLoaded
        {
            get
            {
                return dataLoaded_;
            }
            set
            {
                dataLoaded_ = value;
            }
        }

        public bool ShowAssistanceInfo
        {
            get
            {
                return showAssistanceInfo_;
            }
            set
            {
                showAssistanceInfo_ = value;
            }
        }

        #region Private Methods
                
        /// <summary>
        /// Reloads every stored message layout and patches each one's window template with the
        /// edited components, then commits the layouts definition. A layout item is rewritten only
        /// if one of its parts changed. Components are read from controlsTable_, so the ids used
        /// must have been loaded.
        /// </summary>
        private void UpdateLayouts_()
        {
            List<DefItem> defItems = new List<DefItem>();
            uint revision;
            bool moreItems = false;
            PolicyDefinition messageLayoutDef = null;

            uint startRank = 0;
            // Get the definition over again in its entirety
            IList<DefItem> configDefItems = policyManager_.GetAllDefItemsFirstChunk(ReservedDefinitions.MESSAGE_LAYOUTS_HASH_TABLE, 100, null, out moreItems, out revision, out messageLayoutDef);
            defItems.AddRange(configDefItems);
            while (moreItems)
            {
                startRank++;
                IList<DefItem> tmpDefItems = policyManager_.GetAllDefItems(messageLayoutDef, 100, startRank, revision, true, null, out moreItems);
                if (tmpDefItems != null)
                {
                    defItems.AddRange(tmpDefItems);
                }
            }

            
            foreach (DefItem defItem in defItems)
            {
                MessageCenterLayout layout = new MessageCenterLayout(defItem);
                WindowTemplate template = new WindowTemplate(layout.Layout);
                bool wasUpdated = false;

                // If either the multi-select control or its explanation label changed, both
                // elements are pushed together, so both ids must exist in controlsTable_. Layouts
                // without a multi-select part are skipped.
                if (updatedCtlIds_.Contains(MessageContextItems.JustificationMultiSelectionControlId) ||
                    updatedCtlIds_.Contains(MessageContextItems.JustificationMultiSelectionExplanationLabelControlId))
                {
                    if (template.JustificationMultiSelectionPresent)
                    {
                        template.SetJustificationMultiSelection(this.controlsTable_[MessageContextItems.JustificationMultiSelectionControlId],
                                                               this.controlsTable_[MessageContextItems.JustificationMultiSelectionExplanationLabelControlId]);
                        wasUpdated = true;

                    }
                }
                if (updatedCtlIds_.Contains(MessageContextItems.JustificationFreeTextControlId) ||
                   updatedCtlIds_.Contains(MessageContextItems.JustificationFreeTextExplanationLabelControlId))
                {
                    if (template.JustificationFreeTextPresent)
                    {
                        template.SetJustificationFreeText(this.controlsTable_[MessageContextItems.JustificationFreeTextControlId],
                                                          this.controlsTable_[MessageContextItems.JustificationFreeTextExplanationLabelControlId]);
                        wasUpdated = true;
                    }
                }

                // A change of the flag takes priority over a content edit. If the original flag is
                // false and the new one is true, each layout gets ShowAssistanceInfo set and the
                // current assistance element inserted. If it goes from true to false, the element
                // is removed.
                if (origShowAssistanceInfo_ != this.showAssistanceInfo_)
                {
                    template.ShowAssistanceInfo = this.ShowAssistanceInfo;
                    if (this.ShowAssistanceInfo)
                    {
                        template.SetAssistanceInfo(this.controlsTable_[MessageContextItems.AssistanceInfoControlId]);
                    }
                    else
                    {
                        template.RemoveAssistanceInfo();
                    }
                    wasUpdated = true;
                }
                else if (this.ShowAssistanceInfo && updatedCtlIds_.Contains(MessageContextItems.AssistanceInfoControlId))
                {
                    // The flag is unchanged but on, and the assistance control was edited, so only
                    // its content is replaced. While the flag is off, edits to that control leave
                    // the layouts alone.
                    template.SetAssistanceInfo(this.controlsTable_[MessageContextItems.AssistanceInfoControlId]);
                    wasUpdated = true;
                }

                if (wasUpdated)
                {
                    
                    // The template is serialized back into the layout, and the item's Value and
                    // PublicInfo are refreshed from the layout's metadata and text before the
                    // commit.
                    layout.Layout = template.ToString();
                    
                    defItem.Value = layout.Metadata;
                    defItem.PublicInfo = layout.Layout;
                }
            }

            // Marks the flag as synced, so a later SaveData with the same flag doesn't add or
            // remove the assistance info again.
            origShowAssistanceInfo_ = this.showAssistanceInfo_;
            messageLayoutDef = policyManager_.CommitDef(messageLayoutDef, false, true);
        }

        /// <summary>
        /// Reads only the first item of the first chunk of message layouts and uses its flag for
        /// all; an empty definition yields false.
        /// </summary>
        private bool GetShowAssistanceInfo_()
        {
            uint revision;
            bool moreItems = false;
            PolicyDefinition messageLayoutDef = null;

            IList<DefItem> configDefItems = policyManager_.GetAllDefItemsFirstChunk(ReservedDefinitions.MESSAGE_LAYOUTS_HASH_TABLE, 
                                                                                    100, 
                                                                                    null, 
                                                                                    out moreItems, 
                                                                                    out revision, 
                                                                                    out messageLayoutDef);
            if (configDefItems.Count == 0)
            {
                return false;
            }
            else
            {
                MessageCenterLayout layout = new MessageCenterLayout(configDefItems[0]);                                
                WindowTemplate template = new WindowTemplate(layout.Layout);

                return template.ShowAssistanceInfo;
            }
        }
        #endregion Private Methods
    }
}
