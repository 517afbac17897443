using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    /// <summary>
    /// The e-mail settings of a channel rule (Additional settings): the attachment types the rule
    /// leaves alone. They are kept on the rule as a complex predicate tagged EmailAttachmentType
    /// holding a "DataFormat none of" predicate tagged AttachmentTypeWhitelist.
    /// </summary>
    public class EmailSettingsTab : UserControl, IDataControlPolicyTab
    {
        private const string DATA_FORMAT_ = "DataFormat";
        private readonly IPolicyManager policyManager_;
        private readonly Label label_ = new Label();
        private readonly CheckedListBox formats_ = new CheckedListBox();
        private string tabName_;

        /// <summary>Creates the tab with the file formats of the policy manager.</summary>
        public EmailSettingsTab(IPolicyManager policyManager, string feature)
        {
            policyManager_ = policyManager;
            label_.Dock = DockStyle.Top;
            label_.Height = 30;
            formats_.Dock = DockStyle.Fill;
            formats_.CheckOnClick = true;
            formats_.DisplayMember = "Name";
            Controls.Add(formats_);
            Controls.Add(label_);
        }

        /// <summary>Lists the file formats, the rule's whitelisted ones checked.</summary>
        public void Initialize(DataSecurityRule mainRule, List<DataSecurityRule> destinationGroups)
        {
            List<object> whitelisted = new List<object>();
            ContextPredicate whitelist = FindWhitelist_(mainRule);
            if (whitelist != null)
            {
                foreach (DefItem item in whitelist.Values)
                {
                    whitelisted.Add(item.Id);
                }
            }
            formats_.Items.Clear();
            foreach (DefItem format in DlpPolicyUtils.GetAllItems(ReservedDefinitions.FileFormatsDefId, policyManager_))
            {
                formats_.Items.Add(format, whitelisted.Exists(id => id.CompareIds(format.Id)));
            }
        }

        /// <summary>Localizes the tab.</summary>
        public void Localize(ResourceManager manager)
        {
            tabName_ = LocalizationUtils.GetString(manager, "EmailSettingsTab_TabName");
            label_.Text = LocalizationUtils.GetString(manager, "EmailSettingsTab_AttachmentTypesLabel");
        }

        /// <summary>Always ready.</summary>
        public bool CanSave()
        {
            return true;
        }

        /// <summary>
        /// Replaces the rule's attachment-type predicate by one of the checked formats; none
        /// checked leaves the rule without it.
        /// </summary>
        public void Save(DataSecurityRule mainRule, List<DataSecurityRule> destinationGroups)
        {
            IList<BasePredicate> children = mainRule.Predicate.Children;
            for (int i = children.Count - 1; i >= 0; i--)
            {
                if (DlpPolicyUtils.GetPredicateTag(children[i]) == PredicateTagValues.EmailAttachmentType)
                {
                    children.RemoveAt(i);
                }
            }
            if (formats_.CheckedItems.Count == 0)
            {
                return;
            }
            ContextPredicate whitelist = DlpPolicyUtils.CreateNewContextPredicate(policyManager_);
            whitelist.Tag = PredicateTagValues.AttachmentTypeWhitelist.ToString();
            whitelist.ContextParameter = DATA_FORMAT_;
            whitelist.CompareMode = CompareModes.InList;
            whitelist.ConditionalOperator = ConditionalOperators.None;
            whitelist.ParameterValuesDefinition = policyManager_.GetDefMetadata(ReservedDefinitions.FileFormatsDefId);
            foreach (DefItem format in formats_.CheckedItems)
            {
                whitelist.Values.Add(format);
            }
            ComplexPredicate attachments = DlpPolicyUtils.CreateNewComplexPredicate(policyManager_);
            attachments.Tag = PredicateTagValues.EmailAttachmentType.ToString();
            attachments.Operator = PredicateOps.And;
            attachments.Children.Add(whitelist);
            children.Add(attachments);
        }

        /// <summary>Additional settings.</summary>
        public DataControlPolicyTabs TabType
        {
            get { return DataControlPolicyTabs.AdditionalSettings; }
        }

        /// <summary>The localized tab name.</summary>
        public string TabName
        {
            get { return tabName_; }
        }

        /// <summary>The channel editing topic.</summary>
        public string HelpTopic
        {
            get { return HelpTopics.PolicyWorld.InspectorPolicy.EditChannelPrefix + Channels.Office_365; }
        }

        /// <summary>After the general and destination tabs.</summary>
        public int TabOrder
        {
            get { return 2; }
        }

        private static ContextPredicate FindWhitelist_(DataSecurityRule rule)
        {
            foreach (BasePredicate child in rule.Predicate.Children)
            {
                ComplexPredicate attachments = child as ComplexPredicate;
                if (attachments != null && DlpPolicyUtils.GetPredicateTag(child) == PredicateTagValues.EmailAttachmentType)
                {
                    foreach (BasePredicate item in attachments.Children)
                    {
                        if (DlpPolicyUtils.GetPredicateTag(item) == PredicateTagValues.AttachmentTypeWhitelist)
                        {
                            return item as ContextPredicate;
                        }
                    }
                }
            }
            return null;
        }
    }
}
