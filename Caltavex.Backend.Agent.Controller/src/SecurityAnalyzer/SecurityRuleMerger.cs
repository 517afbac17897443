using System;
using System.Collections.Generic;
using Caltavex.Backend.Agent.Controller.DataInspection;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Common;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Events.Inspector;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Backend.Agent.Controller.Classifier;
using Caltavex.Utils.Trace;
using Caltavex.Common.Agent.Interfaces;


namespace Caltavex.Backend.Agent.Controller.SecurityAnalyzer
{
    /// <summary>
    /// Merges the security rules of each matched classification into one rule. Whitelist and
    /// blacklist predicates decide which rules take part.
    /// </summary>
    public static class SecurityRuleMerger
    {
        /// <summary>
        /// Index 0 is the most restrictive action. PopulateSecurityActions_ and
        /// SortByRestrictiveness_ both rely on every action appearing here, because the sort
        /// indexes the dictionary by each entry.
        /// </summary>
        static readonly SecurityActions[] OrderedActions_ = new[] //0 is most restrictive
												  {
													  SecurityActions.Denied,
													  SecurityActions.PopUpDenied,
													  SecurityActions.PopUpApprove,
													  SecurityActions.PopUpNotify,
													  SecurityActions.Permitted,
													  SecurityActions.Undefined
												  };

        public static void ProcessRules(IDictionary<ClassificationRule, IList<AgentDataSecurityRule>> classificationToRules,
            DataInspector.AgentIncidentInfo incidentInfo, Context context, IReadOnlyPolicyDataSource dataSource, Tracer tracer)
        {
            // Keys are compared with ClassificationComparer rather than by reference. Adding the
            // same classification twice under that comparer throws.
            incidentInfo.ClassificationToMergedRule = new Dictionary<ClassificationRule, AgentDataSecurityRule>(classificationToRules.Count,
                new DataCentricRepositoryUtilizer.ClassificationComparer());
            incidentInfo.SecurityActionToClassification = new Dictionary<SecurityActions, List<ClassificationRule>>();

            // Every action gets an empty list up front, so the Add below never hits a missing key
            // for any action listed in OrderedActions_.
            PopulateSecurityActions_(incidentInfo.SecurityActionToClassification);

            foreach (var winningClassificationAndSecurityActions in classificationToRules)
            {
                tracer.Info("Merging {0} security rules for classification {1}", winningClassificationAndSecurityActions.Value.Count, winningClassificationAndSecurityActions.Key.Name);
                var mergedRule = MergeRules_(winningClassificationAndSecurityActions.Value, incidentInfo, context, dataSource, tracer);

                // A null merged rule means every rule for this classification was excluded by its
                // lists. The classification then appears in neither map.
                if (mergedRule != null)
                {
                    incidentInfo.ClassificationToMergedRule.Add(winningClassificationAndSecurityActions.Key, mergedRule);
                    incidentInfo.SecurityActionToClassification[mergedRule.Action].Add(winningClassificationAndSecurityActions.Key);
                }
            }

            // Actions whose lists stayed empty are removed here. Callers only see actions that
            // hold at least one classification.
            incidentInfo.SecurityActionToClassification = SortByRestrictiveness_(incidentInfo.SecurityActionToClassification, incidentInfo.ClassificationToMergedRule);
        }

        private static Dictionary<SecurityActions, List<ClassificationRule>> SortByRestrictiveness_(Dictionary<SecurityActions, List<ClassificationRule>> securityActionToClassification,
            Dictionary<ClassificationRule, AgentDataSecurityRule> classificationToMergedRule)
        {
            foreach (var securityAction in OrderedActions_)
            {
                // The indexer throws if an action is missing. This holds because
                // PopulateSecurityActions_ added all of them.
                var clrs = securityActionToClassification[securityAction];
                if (clrs.Count == 0)
                {
                    // Removing inside the loop is fine because the loop runs over OrderedActions_,
                    // not over the dictionary.
                    securityActionToClassification.Remove(securityAction);
                    continue;
                }

                securityActionToClassification[securityAction] = SortByRestrictiveness_(clrs, classificationToMergedRule);
            }

            return securityActionToClassification;
        }

        /// <summary>
        /// This is an insertion sort into descending Priority. An item with equal priority goes
        /// after the existing ones, so input order is kept among ties. For example, priorities 2,
        /// 5, 2 come out as 5, 2, 2, with the two 2s in their original order.
        /// </summary>
        private static List<ClassificationRule> SortByRestrictiveness_(IList<ClassificationRule> clrs, Dictionary<ClassificationRule, AgentDataSecurityRule> classificationToMergedRule)
        {
            var result = new List<ClassificationRule>(clrs.Count);

            foreach (var clr in clrs)
            {
                // Insert before the first instance with lower priority
                var insertPoint = 0;
                for (; insertPoint < result.Count; insertPoint++)
                {
                    if (classificationToMergedRule[clr].Priority > classificationToMergedRule[result[insertPoint]].Priority)
                    {
                        break;
                    }
                }

                result.Insert(insertPoint, clr);
            }

            return result;
        }


        static void PopulateSecurityActions_(Dictionary<SecurityActions, List<ClassificationRule>> securityActionToClassification)
        {
            foreach (var securityAction in OrderedActions_)
            {
                securityActionToClassification.Add(securityAction, new List<ClassificationRule>());
            }
        }

        /// <summary>
        /// Rules are merged in order until every field is configured. Earlier rules win any field
        /// they set. Returns null when no rule passes its lists.
        /// </summary>
        static AgentDataSecurityRule MergeRules_(IEnumerable<AgentDataSecurityRule> rules,
            DataInspector.AgentIncidentInfo incidentInfo, Context context, IReadOnlyPolicyDataSource dataSource, Tracer tracer)
        {
            AgentDataSecurityRule mergedRule = null;

            // This starts empty, so the first rule is never skipped unless its PolicyName is also
            // empty.
            string currolicyName = string.Empty;
            foreach (var rule in rules)
            {
                // Only the rule right after a merged rule of the same policy is skipped. Excluded
                // rules do not update currolicyName, so later rules of an excluded policy are
                // still tried.
                if (currolicyName == rule.PolicyName)
                {
                    //Previous policy didn't match contexts, no need to check other rules in same policy
                    continue;
                }

                // Before trying to merge, we should check whether the rule passes all the whitelists (if any)
                RuleTrace trace;
                var isMatchWhitelists = IsRulePassingWhiteLists_(rule, context, dataSource, tracer, out trace);
                // A trace is recorded for every rule that is checked, even one that is then
                // excluded.
                incidentInfo.ListTriggeredRules.Add(trace);
                if (!isMatchWhitelists)
                {
                    tracer.Info("Excluding rule {0} because of whitelist /black list", rule.Id.ToString());
                    continue;
                }

                // Only rules that pass their lists contribute, and their position in the input
                // decides which values win.
                mergedRule = MergeRules_(mergedRule, rule);
                currolicyName = rule.PolicyName;

                // Stopping early leaves any later rules unchecked, and no trace is recorded for
                // them.
                if (IsRuleFullyConfigured_(mergedRule))
                {
                    break;
                }
            }

            return mergedRule;
        }

        /// <summary>
        /// Returns true as soon as any complex child holds a WhiteList predicate. Otherwise the
        /// result comes from evaluating the last complex child against the context.
        /// </summary>
        private static bool IsRulePassingWhiteLists_(AgentDataSecurityRule rule, Context context,
            IReadOnlyPolicyDataSource dataSource, Tracer tracer, out RuleTrace trace)
        {
            trace = new RuleTrace();
            trace.PopulateFromRule(rule);

            // Create a root predicate trace. Its children traces will have their results ignored (because in a whitelist OR between the child predicates).
            var rootTrace = PredicateTraceFactory.GetPredicateTrace(rule.Predicate);
            trace.EffectivePredicates.Add(rootTrace);

            ComplexPredicate contextlessComplexPredicate = null;
            BasePredicateTrace contextlessComplexTrace = null;

            // Check if the rule has a Whitelist predicate
            foreach (var pred in rule.Predicate.Children)
            {
                var childTrace = PredicateTraceFactory.GetPredicateTrace(pred);
                trace.EffectivePredicates.Add(childTrace);

                if (pred.Type == PredicateTypes.Complex)
                {
                    // If that's the case - check if the dlpMessage context conforms to one of them
                    bool anyWhiteListMatch = false;
                    foreach (var whiteList in ((ComplexPredicate)pred).Children)
                    {
                        var whitelistMatchTrace = PredicateTraceFactory.GetPredicateTrace(whiteList);
                        // A whitelist hit counts as a match without being checked against the
                        // context.
                        whitelistMatchTrace.EvaluationResult = true; // Set an artificial result for the whitelist-match trace, in order not to count it as unconfigured.
                        trace.EffectivePredicates.Add(whitelistMatchTrace);
                        if (whiteList.Type == PredicateTypes.WhiteList)
                        {
                            anyWhiteListMatch = true;
                        }
                    }

                    if (anyWhiteListMatch)
                        return true;

                    // When there are several complex children, only the last one without a
                    // whitelist is kept for evaluation.
                    contextlessComplexPredicate = pred as ComplexPredicate; //Since we went down one level (the WhiteList node) beforehand
                    contextlessComplexTrace = childTrace;
                }
            }

            //no match in any whitelist was detected, or no whitelist was declared
            //Evaluate the complex predicate without contexts 
            //(Since we know that there's no whitelist match, it will check the blacklist! ONLY blacklist no whitelist)
            var bEffectiveResult = EvaluateComplexPredicate_(contextlessComplexPredicate, trace, context, dataSource, tracer);
            rootTrace.EvaluationResult = bEffectiveResult;
            // If no complex child was kept, this is still null here and there is no trace to update.
            if (contextlessComplexTrace != null)
                contextlessComplexTrace.EvaluationResult = bEffectiveResult;
            return bEffectiveResult;
        }

        // recursive method that evaluates complex predicates
        // using this method because it simpler to evaluate the 'before context' complex 
        // predicate since we ignore the 'context' part of the complex predecate
        private static bool EvaluateComplexPredicate_(ComplexPredicate complexPred, RuleTrace trace, Context context, IReadOnlyPolicyDataSource dataSource, Tracer tracer)
        {
            //if complex equals null then it means that there's no Blacklist
            if (complexPred == null)
                return true;

            //if there's a complex predicate with no children
            if (complexPred.Children.Count == 0)
                return false;

            // For And and Or, the result of the last child is returned once no child has
            // short-circuited. An And with all children true returns true, and an Or with all
            // children false returns false.
            bool innerResult = false;
            foreach (var pred in complexPred.Children)
            {
                var predTrace = PredicateTraceFactory.GetPredicateTrace(pred);
                trace.EffectivePredicates.Add(predTrace);

                if (pred.Type == PredicateTypes.BasicContext)
                {
                    // evaluate the basic predicate (Blacklist's expressions accept only basic context predicates)
                    innerResult = EvaluateBasicContextPredicate_(pred as ContextPredicate, predTrace, context, dataSource, tracer);
                    predTrace.EvaluationResult = innerResult;
                }
                else if (pred.Type == PredicateTypes.Complex)
                {
                    innerResult = EvaluateComplexPredicate_(pred as ComplexPredicate, trace, context, dataSource, tracer);
                }
                else
                    throw new ArgumentException("The evaluated rule contains invalid types of predicates");

                //for AND operator
                if (complexPred.Operator == PredicateOps.And && innerResult == false)
                    return false;

                //for OR operator
                if (complexPred.Operator == PredicateOps.Or && innerResult)
                    return true;

                //for NOT operator
                if (complexPred.Operator == PredicateOps.Not)
                    return !innerResult;
            }

            return innerResult;
        }

        private static bool EvaluateBasicContextPredicate_(ContextPredicate contextPredicate, BasePredicateTrace trace, Context context, IReadOnlyPolicyDataSource dataSource, Tracer tracer)
        {
            return ContextPredicateEvaluator.Evaluate(contextPredicate, context, trace, dataSource, tracer);
        }

        /// <summary>
        /// The first rule's Action is replaced only while it is Undefined. The chosen object is
        /// modified in place, so the rule instance passed in changes.
        /// </summary>
        static AgentDataSecurityRule MergeRules_(AgentDataSecurityRule merged, AgentDataSecurityRule rule)
        {
            if (merged == null)
                return rule;

            var mergedRule = merged;

            if (merged.Action == SecurityActions.Undefined && rule.Action != SecurityActions.Undefined)
            {
                mergedRule = rule;
            }

            // The tests read from merged, not mergedRule. When rule has taken over the action,
            // rule's own fields can be overwritten by merged's configured values.
            mergedRule.DataStamp = (IsDataStampConfigured_(merged)) ? merged.DataStamp : rule.DataStamp;
            mergedRule.EventAction = (merged.EventAction != EventActions.Undefined) ? merged.EventAction : rule.EventAction;
            mergedRule.MonitoringLevel = (merged.MonitoringLevel != MonitoringLevels.Undefined) ? merged.MonitoringLevel : rule.MonitoringLevel;

            return mergedRule;
        }

        /// <summary>
        /// A rule is fully configured only when Action, DataStamp, EventAction and MonitoringLevel
        /// are all set. Until then merging keeps going.
        /// </summary>
        static bool IsRuleFullyConfigured_(AgentDataSecurityRule rule)
        {
            if (rule.Action == SecurityActions.Undefined ||
                !IsDataStampConfigured_(rule))
            {
                return false;
            }

            return (rule.EventAction != EventActions.Undefined &&
                    rule.MonitoringLevel != MonitoringLevels.Undefined);
        }

        static bool IsDataStampConfigured_(AgentDataSecurityRule rule)
        {
            // A stamp with a tag but EnableDataStamp false still counts as unconfigured, so a
            // later rule may supply one.
            return (rule.DataStamp != null &&
                    !string.IsNullOrEmpty(rule.DataStamp.DataStampTag) &&
                    rule.DataStamp.EnableDataStamp);
        }
    }
}
