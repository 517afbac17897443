/*
 * Supplies the discovery-specific hooks that the BaseSecurityPolicyPanel base class calls to list,
 * create and edit discovery policies. Each policy handled here carries a DiscoveryPolicyBody
 * stored under one body-type key. That key is also reported as the panel's feature. New policies
 * start with an empty body, while customized ones copy a template's settings and its first
 * security rule. Editing opens a modal property form whose tabs come from the injected tabs
 * creator, and license checks go to the policy itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static Caltavex.Common.Domain.DirectoryObject;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using System.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    using DlpPolicy = Caltavex.Common.Policy.DlpPolicy;

	/// <summary>
	/// Discovery security policy panel.
	/// </summary>
    public class DiscoverySecurityPolicyPanel : BaseSecurityPolicyPanel
    {
        /// <summary>
        /// Hides the base constant with new; PanelID_ returns this value.
        /// </summary>
        public new const string PanelID = "DiscoveryPolicyPanel";

        /// <summary>
        /// Key for SetBody and GetBody on every policy handled here, and the value reported by
        /// Feature_.
        /// </summary>
        private const string DiscoveryPolicyBodyType = "$$$discovery";
        /// <summary>
        /// Name of the definition inside the discovery body that receives the copied security rule.
        /// </summary>
        private const string SecRulesDefinitionName = "$7-^$SecRules";

        /// <summary>
        /// Builds the property tabs each time ShowPolicyDialog_ runs.
        /// </summary>
        private IPolicyTabsCreator tabsCreator_;        

        public DiscoverySecurityPolicyPanel(ResourceManager resourceManager, IPolicyTabsCreator tabsCreator)
            : base(resourceManager)
        {            
            tabsCreator_ = tabsCreator;
            // Only user objects are offered for selection, and policy order is hidden;
            // ShowPolicyDialog_ likewise passes DisableOrder.
            SelectObjectFormFilter = ObjectType.User;
            category_ = PolicyCategory.DiscoveryPolicy;
            VisiblePolicyOrder = false;
        }

        #region BaseSecurityPolicyPanel Overrides

        protected override string PanelID_
        {
            get { return PanelID; }
        }

        protected override string Feature_
        {
            get { return DiscoveryPolicyBodyType; }
        }

        /// <summary>
        /// Requires a non-empty name and a template; throws otherwise.
        /// </summary>
        protected override DlpPolicy GetCustomizedPolicy_(string customizedPolicyName, DlpPolicy templatePolicy)
        {
            ArgumentGuard.NotNullOrEmpty(customizedPolicyName, "customizedPolicyName");
            ArgumentGuard.NotNull(templatePolicy, "templatePolicy");
            DlpPolicy customizedPolicy = DlpPolicy.CreateOfflinePolicy(false);
            customizedPolicy.Name = customizedPolicyName;
            customizedPolicy.Description = templatePolicy.Description;
            customizedPolicy.Options = templatePolicy.Options;
            // The new policy starts with an empty body; the template's settings are added after
            // creation.
            customizedPolicy.SetBody(DiscoveryPolicyBodyType, new DiscoveryPolicyBody(), DiscoveryPolicyBody.Version);

            // The local variable is replaced by the policy that CreatePolicy returns, so the
            // settings copy below goes into that returned policy's body, not the offline one.
            customizedPolicy = policyManager_.CreatePolicy(customizedPolicy, false);
            (customizedPolicy.GetBody(DiscoveryPolicyBodyType) as DiscoveryPolicyBody).Settings =
                (templatePolicy.GetBody(DiscoveryPolicyBodyType) as DiscoveryPolicyBody).Settings;

            #region copy rule from template policy

            PolicyDefinition secRulesDef = customizedPolicy.GetPolicyDefinition(DiscoveryPolicyBodyType, SecRulesDefinitionName);
            PolicyDefinition secRuleSetDef = ((IDefinitionManager)policyManager_).GetDefMetadata(ReservedDefinitions.SDefSecRuleSet);

            // Only the template's first rule is copied, so the template needs at least one rule or
            // this indexing fails.
            DataSecurityRule templateSecRule = templatePolicy.GetAllPolicySecurityRules(policyManager_)[0];

            // predicate
            PolicyDefinition complexPredDef = ((IDefinitionManager)policyManager_).GetDefMetadata(ReservedDefinitions.SDefComplexPred);
            PolicyDefinition tagPredDef = ((IDefinitionManager)policyManager_).GetDefMetadata(ReservedDefinitions.SDefTagPred);

            // Builds a fresh rule from the rule-set definition instead of reusing the template's
            // rule object.
            DataSecurityRule newSecRule = new DataSecurityRule(secRuleSetDef);
            newSecRule.Action = templateSecRule.Action;
            newSecRule.EventAction = templateSecRule.EventAction;
            newSecRule.MonitoringLevel = templateSecRule.MonitoringLevel;
            newSecRule.Message = templateSecRule.Message;
            // The root predicate is always rebuilt as a new ComplexPredicate with the template's
            // AtLeast and Operator values.
            newSecRule.Predicate = new ComplexPredicate(complexPredDef);
            newSecRule.Predicate.AtLeast = templateSecRule.Predicate.AtLeast;
            newSecRule.Predicate.Operator = templateSecRule.Predicate.Operator;

            foreach (BasePredicate basePred in templateSecRule.Predicate.Children)
            {
                // Nested complex predicates are rebuilt one level deep: a new complex predicate
                // with copied AtLeast, Operator and Tag, holding new tag predicates. For example,
                // a template child holding two tag predicates yields a new child with two new tag
                // predicates.
                if (basePred.Type == PredicateTypes.ComplexPredicateType)
                {
                    //inner predicate
                    ComplexPredicate newComplexPredicate = new ComplexPredicate(complexPredDef);
                    ComplexPredicate templateComplexPredicate = basePred as ComplexPredicate;
                    newComplexPredicate.AtLeast = templateComplexPredicate.AtLeast;
                    newComplexPredicate.Operator = templateComplexPredicate.Operator;
                    newComplexPredicate.Tag = templateComplexPredicate.Tag;

                    //tags
                    foreach (BasePredicate tagPred in templateComplexPredicate.Children)
                    {
                        // Each child of an inner complex predicate is treated as a TagPredicate,
                        // and only its Name, Rule and Tag are carried over.
                        TagPredicate newTagPred = new TagPredicate(tagPredDef);
                        TagPredicate templateTagPred = tagPred as TagPredicate;
                        newTagPred.Name = templateTagPred.Name;
                        newTagPred.Rule = templateTagPred.Rule;
                        newTagPred.Tag = templateTagPred.Tag;
                        newComplexPredicate.Children.Add(newTagPred);
                    }
                    newSecRule.Predicate.Children.Add(newComplexPredicate);
                }
                else
                {
                    // Any other predicate type is added as a clone.
                    BasePredicate predClone = basePred.Clone(false) as BasePredicate;
                    newSecRule.Predicate.Children.Add(predClone);
                }
            }

            // rule itself
            newSecRule.PolicyName = customizedPolicyName;
            // Converts the rebuilt rule to a definition item and sets it as the target of a
            // reference made from the customized policy's rule definition.
            DefItem newSecRuleItem = newSecRule.ToDefItem();
            DefItemRef secRulesItemRef = new DefItemRef(secRulesDef);
            secRulesItemRef.TargetItem = newSecRuleItem;
            #endregion

            return customizedPolicy;
        }

        protected override DlpPolicy GenerateNewPolicy_(string name)
        {
            // Unlike GetCustomizedPolicy_, this throws ArgumentException directly for a null or
            // empty name.
            if (string.IsNullOrEmpty(name)) { throw new ArgumentException("name"); }
            DlpPolicy newPolicy = DlpPolicy.CreateOfflinePolicy(false);
            newPolicy.SetBody(DiscoveryPolicyBodyType, new DiscoveryPolicyBody(), DiscoveryPolicyBody.Version);
            newPolicy.Name = name;
            return newPolicy;
        }

        protected override DialogResult ShowPolicyDialog_(DlpPolicy dlpPolicy)
        {
            // The using block disposes the form once the modal dialog closes.
            using (PolicyPropertyForm propForm = new PolicyPropertyForm(PolicyCategory.DiscoveryPolicy,
                                                                        PolicyOptions.DisableOrder))
            {
                Dictionary<PolicyPropertiesContextItems, object> context 
                    = new Dictionary<PolicyPropertiesContextItems, object>();
                // The tabs creator and the form share this context: the policy being edited, the
                // resource manager and the licensing info.
                context.Add(PolicyPropertiesContextItems.DlpPolicy, dlpPolicy);
                context.Add(PolicyPropertiesContextItems.ResourceManager, ResourceMngr);
                context.Add(PolicyPropertiesContextItems.LicensingService, licensingInfo_);
                IPolicyPropertyTab[] tabs = tabsCreator_.CreateTabs(context);
                propForm.PropertyTabs = tabs;
                propForm.Context = context;
                // Localization happens before the form is shown, and the association filters allow
                // more object types than the constructor's user-only selection filter.
                propForm.Localize(ResourceMngr);                propForm.AvailableFilters = ObjectType.MapObject | ObjectType.Computer | ObjectType.OU | ObjectType.Group | ObjectType.User;
                propForm.HelpTopic = HelpTopics.PolicyWorld.DiscoveryPolicy.PolicyAssociations;

                // The dialog result goes back to the base class, which decides what to do with the
                // edited policy.
                return propForm.ShowDialog();
            }
        }

        protected override bool ValidatePolicyLicense_(DlpPolicy dlpPolicy)
        {
            // Checks the license for the discovery category using the panel's licensing info and
            // policy manager.
            return dlpPolicy.ValidatePolicyLicense(PolicyCategory.DiscoveryPolicy, licensingInfo_, policyManager_);
        }

        #endregion

    }
}
