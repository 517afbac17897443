/*
 * Keeps a list of in-memory message layouts in step with component edits. The constructor
 * subscribes UpdateLayouts to the data source's ControlsUpdated event, so each SaveData on that
 * source passes its changed control ids here before committing. For each layout, the text is
 * parsed into a WindowTemplate, the changed justification and assistance elements are copied in
 * from the data source, and the template is serialized back. Nothing here writes to storage.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.UI.Common.Messaging;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    /// <summary>
    /// This class syncs all the layouts required based on updated
    /// components.
    /// </summary>
    public class LayoutComponentsSynchronizer
    {
        #region Members

        /// <summary>
        /// The layouts to patch; callers fill or replace this list through MessagesLayouts, and
        /// only the list held when the event fires is updated.
        /// </summary>
        private List<MessageLayoutBag> lstMessageLayout_;
        private EndUserMessagesComponentsDataSource componentsDataSource_;
        #endregion Members

        #region Construction

        public LayoutComponentsSynchronizer(EndUserMessagesComponentsDataSource comonentsDataSource)
        {
            lstMessageLayout_ = new List<MessageLayoutBag>();

            this.componentsDataSource_ = comonentsDataSource;

            // From here on, every SaveData call on the data source reaches UpdateLayouts.
            this.componentsDataSource_.ControlsUpdated += new EndUserMessagesComponentsDataSource.ControlsUpdatedEventHandler(this.UpdateLayouts);
        }
        #endregion Construction

        #region Properties
        
        public List<MessageLayoutBag> MessagesLayouts
        {
            get
            {
                return lstMessageLayout_;
            }
            set
            {
                lstMessageLayout_ = value;
            }
        }

        public EndUserMessagesComponentsDataSource DataSource
        {
            get
            {
                return componentsDataSource_;
            }
        }
        #endregion Properties

        #region Event Handlers

        public void UpdateLayouts(string[] controlIds)
        {
            
            // With no layouts there is nothing to patch, so the data source isn't read.
            if (lstMessageLayout_.Count == 0)
                return;

            List<String> addedIds = new List<String>(controlIds);            

            // Each flag is computed once per event rather than once per layout.
            bool isJustMultiSelectModified = addedIds.Contains(Common.Agent.Interfaces.MessageContextItems.JustificationMultiSelectionControlId);
            bool isJustMultiSelectionExpLabelModified = addedIds.Contains(Common.Agent.Interfaces.MessageContextItems.JustificationMultiSelectionExplanationLabelControlId);
            bool isJustFreeTextModified = addedIds.Contains(Common.Agent.Interfaces.MessageContextItems.JustificationFreeTextControlId);
            bool isJustFreeTextExpLabelModified = addedIds.Contains(Common.Agent.Interfaces.MessageContextItems.JustificationFreeTextExplanationLabelControlId);
            bool isAssistanceInfoModified = addedIds.Contains(Common.Agent.Interfaces.MessageContextItems.AssistanceInfoControlId);

            WindowTemplate layoutTemplate;
            
            foreach (MessageLayoutBag lay in lstMessageLayout_)
            {
                layoutTemplate = new WindowTemplate(lay.Layout.Layout);

                // A justification part is replaced only in layouts that already contain it. Both
                // the control and its explanation label are read even if just one changed, and the
                // indexer throws if either id isn't loaded.
                if (layoutTemplate.JustificationMultiSelectionPresent)
                {
                    if (isJustMultiSelectionExpLabelModified || isJustMultiSelectModified)
                    {
                        XmlElement multiSelectEl = componentsDataSource_[Common.Agent.Interfaces.MessageContextItems.JustificationMultiSelectionControlId];
                        XmlElement multiSelectElExpLabel = componentsDataSource_[Common.Agent.Interfaces.MessageContextItems.JustificationMultiSelectionExplanationLabelControlId];
                        layoutTemplate.SetJustificationMultiSelection(multiSelectEl, multiSelectElExpLabel);
                    }
                }
                if (layoutTemplate.JustificationFreeTextPresent)
                {
                    if (isJustFreeTextExpLabelModified || isJustFreeTextModified)
                    {
                        XmlElement freeTextEl = componentsDataSource_[Common.Agent.Interfaces.MessageContextItems.JustificationFreeTextControlId];
                        XmlElement freeTextElExpLabel = componentsDataSource_[Common.Agent.Interfaces.MessageContextItems.JustificationFreeTextExplanationLabelControlId];
                        layoutTemplate.SetJustificationFreeText(freeTextEl, freeTextElExpLabel);
                    }
                }
                // Unlike the justification parts, the assistance element is set in every layout
                // when it changed, without checking the template.
                if (isAssistanceInfoModified)
                {
                    XmlElement assEl = componentsDataSource_[Common.Agent.Interfaces.MessageContextItems.AssistanceInfoControlId];
                    layoutTemplate.SetAssistanceInfo(assEl);
                }
                

                // Every layout is rewritten from its template, even when nothing in it changed.
                lay.Layout.Layout = layoutTemplate.ToString();
            }
        }
        #endregion Event handlers
    }
}
