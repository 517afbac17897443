/*
 * Provides the admin panel for inspector-category DLP policies by overriding hooks of the base
 * security-policy panel. A new policy gets an empty inspector body. A customized policy is built
 * from a template: an offline policy is created and registered with the policy manager, then each
 * template security rule is rebuilt under the new name. Property editing opens a modal form whose
 * tabs come from the injected tabs creator. License checks go to DlpPolicyUtils with the inspector
 * category, using policyManager_ and licensingInfo_ from the base class.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.Policy.Inspector;
using System.Windows.Forms;
using Caltavex.Common.Messaging;
using Caltavex.Utils;
using System.Resources;
using Caltavex.Common.Policy;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    public class InspectorSecurityPolicyPanel : BaseSecurityPolicyPanel
    {
        /// <summary>
        /// Returned through PanelID_ so the base panel can identify this panel.
        /// </summary>
        private const string PanelID = "InspectorSecurityPolicyPanel";
        private IPolicyTabsCreator tabsCreator_;

        public InspectorSecurityPolicyPanel(ResourceManager resourceManager, IPolicyTabsCreator tabsCreator)
            : base(resourceManager)
        {
            // Fixes the base panel to the inspector category; tabsCreator_ is kept for building
            // the property dialog's tabs in ShowPolicyDialog_.
            category_ = PolicyCategory.Inspector;
            tabsCreator_ = tabsCreator;

            VisiblePolicyOrder = true;
        }

        protected override string PanelID_
        {
            get { return PanelID; }
        }

        protected override string Feature_
        {
            // Same key that GetCustomizedPolicy_ and GenerateNewPolicy_ pass to SetBody, so the
            // feature and the policy body key match.
            get { return "$$$inspector"; }
        }

        protected override Caltavex.Common.Policy.DlpPolicy GetCustomizedPolicy_(string customizedPolicyName, Caltavex.Common.Policy.DlpPolicy templatePolicy)
        {
            ArgumentGuard.NotNullOrEmpty(customizedPolicyName, "customizedPolicyName");
            ArgumentGuard.NotNull(templatePolicy, "templatePolicy");

            // Starts from a fresh offline policy with an empty inspector body, copying only
            // description and options from the template; the template's rules are rebuilt below.
            Caltavex.Common.Policy.DlpPolicy customizedPolicy = Caltavex.Common.Policy.DlpPolicy.CreateOfflinePolicy(false);
            customizedPolicy.Name = customizedPolicyName;
            customizedPolicy.Description = templatePolicy.Description;
            customizedPolicy.Options = templatePolicy.Options;
            customizedPolicy.SetBody("$$$inspector",
                new InspectorPolicyBody(), InspectorPolicyBody.Version);

		    // Keeps the instance returned by the policy manager, so the definition read on the
		    // next line comes from the registered policy.
		    customizedPolicy = policyManager_.CreatePolicy(customizedPolicy, false);

            PolicyDefinition inspectorGroupsDef = DlpPolicyUtils.GetPolicyDefinition(customizedPolicy, "$$$inspector", "$7-^$SecRules");
			PolicyDefinition predDef = policyManager_.GetDefMetadata(ReservedDefinitions.PredFileName, null);

            var templateRules = DlpPolicyUtils.GetAllPolicySecurityRules(templatePolicy, policyManager_);
			IList<DefItem> clonedRuleItems = new DefItem[templateRules.Count];
            TagPredicate predicate = null;
            // Only the first template rule is searched for a filename tag predicate, so the
            // template must hold at least one rule. The predicate found there is copied into every
            // rebuilt rule.
            foreach (BasePredicate curPred in templateRules[0].Predicate.Children)
            {
				if (curPred.Type == PredicateTypes.Filename)
				{
					predicate = curPred as TagPredicate;
					break;
				}
            }

            // With no filename predicate, each rule is a plain clone that only has its policy name
            // changed.
            if (predicate == null)
            {
                for (int j = 0; j < templateRules.Count; j++)
                {
                    DataSecurityRule templateRule = templateRules[j].Clone(false) as DataSecurityRule;
                    templateRule.PolicyName = customizedPolicyName;
                    clonedRuleItems[j] = templateRule.ToDefItem();
                }
            }
            else
            {
                PolicyDefinition predGroupsDef = policyManager_.GetDefMetadata(ReservedDefinitions.PredGroupName, null);
                PolicyDefinition tagDef = policyManager_.GetDefMetadata(ReservedDefinitions.TagFileName, null);
                for (int j = 0; j < templateRules.Count; j++)
                {
                    // Otherwise each rule is rebuilt field by field so its predicate tree can be
                    // re-created with the filename predicate first. For example, children [size,
                    // filename, keyword] become [filename taken from rule 0, size, keyword],
                    // keeping AtLeast and Operator.
                    DataSecurityRule ruleClone = new DataSecurityRule(predDef);
                    ruleClone.Action = templateRules[j].Action;
                    ruleClone.EventAction = templateRules[j].EventAction;
                    ruleClone.MonitoringLevel = templateRules[j].MonitoringLevel;
                    ruleClone.Message = CloneMessage_(templateRules[j].Message);

                    ruleClone.DataLabel = templateRules[j].DataLabel;

                    ruleClone.Predicate = new ComplexPredicate(predGroupsDef);
                    ruleClone.Predicate.AtLeast = templateRules[j].Predicate.AtLeast;
                    ruleClone.Predicate.Operator = templateRules[j].Predicate.Operator;

                    TagPredicate fileNamePredClone = new TagPredicate(tagDef);
                    fileNamePredClone.Name = predicate.Name;
                    fileNamePredClone.Rule = predicate.Rule;
                    fileNamePredClone.Tag = predicate.Tag;

                    ruleClone.Predicate.Children.Add(fileNamePredClone);

                    foreach (BasePredicate curPred in templateRules[j].Predicate.Children)
                    {
                        // Filename predicates are skipped because the copy from the first rule is
                        // already added, so each rebuilt rule holds exactly one.
                        if (curPred.Type != PredicateTypes.Filename)
                        {
                            // Clone
                            BasePredicate clonedPredicate = curPred.Clone(false) as BasePredicate;
                            ruleClone.Predicate.Children.Add(clonedPredicate);
                        }
                    }

                    ruleClone.PolicyName = customizedPolicyName;
                    clonedRuleItems[j] = ruleClone.ToDefItem();
                }
            }

            // Each cloned item becomes the target of a reference created against the new policy's
            // security-rule definition.
            for (int i = 0; i < clonedRuleItems.Count; i++)
            {
                DefItemRef rule = new DefItemRef(inspectorGroupsDef);
                rule.TargetItem = clonedRuleItems[i];
			}
            return customizedPolicy;
        }

        /// <summary>
        /// Returns null for a null message. Otherwise it clones the message, passing whether its
        /// message-center layout is global as the Clone flag.
        /// </summary>
        private static DefItem CloneMessage_(DefItem message)
        {
            if (message == null)
            {
                return null;
            }

            bool global = new MessageCenterLayout(message).Global;
            return message.Clone(global) as DefItem;
        }

        protected override Caltavex.Common.Policy.DlpPolicy GenerateNewPolicy_(string name)
        {
            // Rejects a null or empty name before any policy object is created.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name");
            }

            Caltavex.Common.Policy.DlpPolicy policy = Caltavex.Common.Policy.DlpPolicy.CreateOfflinePolicy(false);
			// Unlike GetCustomizedPolicy_, this method does not pass the new policy to the policy
			// manager.
			policy.SetBody("$$$inspector", new InspectorPolicyBody(), InspectorPolicyBody.Version);

            policy.Name = name;

            return policy;
        }

        protected override DialogResult ShowPolicyDialog_(Caltavex.Common.Policy.DlpPolicy dlpPolicy)
        {
            // The using block disposes the form once the dialog closes. The same context
            // dictionary goes to the tabs creator and to the form, so both see the same policy,
            // resources and licensing service.
            using (PolicyPropertyForm policyPropertyForm = new PolicyPropertyForm(Common.Policy.Inspector.PolicyCategory.Inspector))
            {
                Dictionary<PolicyPropertiesContextItems, object> propContext = new Dictionary<PolicyPropertiesContextItems, object>();
                propContext.Add(PolicyPropertiesContextItems.DlpPolicy, dlpPolicy);
                propContext.Add(PolicyPropertiesContextItems.ResourceManager, ResourceMngr);
                propContext.Add(PolicyPropertiesContextItems.LicensingService, licensingInfo_);
                policyPropertyForm.PropertyTabs = tabsCreator_.CreateTabs(propContext);
                policyPropertyForm.Context = propContext;
                policyPropertyForm.Localize(ResourceMngr);
                policyPropertyForm.HelpTopic = HelpTopics.PolicyWorld.InspectorPolicy.PolicyAssociations;
                return policyPropertyForm.ShowDialog();
            }
        }

        protected override bool ValidatePolicyLicense_(Caltavex.Common.Policy.DlpPolicy dlpPolicy)
        {
            // Checks the license with the inspector category, using the base panel's licensing
            // info and policy manager.
            return DlpPolicyUtils.ValidatePolicyLicense(dlpPolicy, PolicyCategory.Inspector, licensingInfo_, policyManager_);
        }
    }
}
