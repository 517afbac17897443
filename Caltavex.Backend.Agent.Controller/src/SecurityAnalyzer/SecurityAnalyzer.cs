/*
 * Turns the classifications attached to an incident into a security decision. GetSecurityDecision
 * walks each security action with its classification rules and evaluates them. It removes failing
 * rules from the incident's maps and evaluator, stops at the first rule that passes for a deciding
 * action, and sets the out flag continueLazy. CompleteSecurityDecision later evaluates the
 * classifications still mapped to merged rules again and raises the decision's event and
 * monitoring levels to the highest found. Both methods use FindRuleTrace_, which keeps one trace
 * per rule id on the incident, and UpdateTraceWithClassification_, which marks the matching tag
 * predicate as true.
 */
namespace Caltavex.Backend.Agent.Controller.SecurityAnalyzer
{
    public static class SecurityAnalyzer 
    {
        public static void GetSecurityDecision(Caltavex.Backend.Agent.Controller.DataInspection.DataInspector.AgentIncidentInfo incidentInfo, Caltavex.Common.Policy.Inspector.Channels channel, Caltavex.Common.Policy.Inspector.Context context, Caltavex.Backend.Agent.Controller.DataInspection.DataInspector.UserMessageDelegate userMessageCallBack, Caltavex.Backend.Agent.Controller.Policy.DataCentricRepositoryUtilizer dataSource, string[] applicationGroups, out bool continueLazy)
        {
            bool auditMessageSent = false;
            Caltavex.Backend.Agent.Controller.Policy.AgentDataSecurityRule effectiveRule = null;
            Caltavex.Common.DataInspector.RuleTrace effectiveRuleTrace = null;
            // Actions are taken in the dictionary's enumeration order, and the first passing rule
            // of a non-audit action ends the method, so that order decides which action wins.
            foreach (Caltavex.Common.Policy.SecurityActions action in incidentInfo.SecurityActionToClassification.Keys)
            {
                // For Monitor or None, when the channel needs neither data stamping nor end-user
                // messages, the method returns a plain Monitor decision at once, with continueLazy
                // true and nothing evaluated.
                if (action == Caltavex.Common.Policy.SecurityActions.Monitor
                    || action == Caltavex.Common.Policy.SecurityActions.None)
                {
                    if (dataSource.ChannelRequiresDataStamping(channel, applicationGroups) == false
                        && dataSource.ChannelRequiresEndUserMessages(channel, applicationGroups) == false)
                    {// if no monitoring action - do not evaluate classification
                        continueLazy = true;                      
                        incidentInfo.SecurityDecision = new Caltavex.Common.DataInspector.SecurityDecision();
                        incidentInfo.SecurityDecision.Action = Caltavex.Common.Policy.SecurityActions.Monitor;
                        return;
                    }
                }
                // The rules are copied into an array because failing rules are removed from the
                // same collection while this loop runs.
                Caltavex.Common.Policy.Inspector.ClassificationRule[] rules =
                    new Caltavex.Common.Policy.Inspector.ClassificationRule[incidentInfo.SecurityActionToClassification[action].Count];
                incidentInfo.SecurityActionToClassification[action].CopyTo(rules, 0);             
                foreach (Caltavex.Common.Policy.Inspector.ClassificationRule rule in rules)
                {// go on all classifications triggered by the action 
                    // After a custom audit has passed, rules of other actions are evaluated only
                    // if they are user-visible, so their metadata can still be recorded; invisible
                    // rules are skipped.
                    if (!auditMessageSent || action == Caltavex.Common.Policy.SecurityActions.GenerateCustomAudit || rule.UserVisible)
                    {
                        bool classificationEvaluationResult = incidentInfo.Evaluator.EvaluateClassification(rule);

                        // save evaluated classification in ei
                        if (rule.UserVisible || action == Caltavex.Common.Policy.SecurityActions.GenerateCustomAudit)
                        {
                            Caltavex.Common.Policy.Inspector.ClassificationRule.Metadata rm = new Caltavex.Common.Policy.Inspector.ClassificationRule.Metadata(rule);
                            rm.Evaluated = true;
                            rm.AutoDecision = classificationEvaluationResult;
                            incidentInfo.EvaluatedClassificationRulesMetadata.Add(rm);
                        }
                        if (!classificationEvaluationResult)
                        {
                            // A failing rule is removed from the merged-rule map, from the
                            // action's list and from the evaluator, so CompleteSecurityDecision
                            // never sees it.
                            incidentInfo.ClassificationToMergedRule.Remove(rule);
                            incidentInfo.SecurityActionToClassification[action].Remove(rule);
                            incidentInfo.Evaluator.RemoveClassification(rule);
                            continue;
                        }
                        else
                        {
                            // After a passing audit, later passing rules only keep their metadata
                            // and do not replace the decision.
                            if (auditMessageSent)
                                continue;

                            // classification that triggered the effective rule; used for ei
                            effectiveRule = incidentInfo.ClassificationToMergedRule[rule];

                            // The decision starts from the merged rule. Its trace is found or
                            // added to the triggered list, and the rule's tag predicate is marked
                            // true.
                            incidentInfo.SecurityDecision = new Caltavex.Common.DataInspector.SecurityDecision(effectiveRule);                           
                            effectiveRuleTrace = FindRuleTrace_(incidentInfo, effectiveRule);
                            UpdateTraceWithClassification_(effectiveRuleTrace, rule.Tag);
                            
                            continueLazy = true;
                            if (action == Caltavex.Common.Policy.SecurityActions.AllowWithMessage)
                            {
                                // The callback runs before the decision is rebuilt, using the
                                // trace message of the winning rule.
                                userMessageCallBack(context, incidentInfo, effectiveRuleTrace.Message);

                                // add the message annotation to the security decision but keep the security action granted
                                incidentInfo.SecurityDecision = new Caltavex.Common.DataInspector.SecurityDecision(effectiveRule, incidentInfo.SecurityDecision.Action);
                            }
                            else if (action == Caltavex.Common.Policy.SecurityActions.Encrypt)
                            {
                                // This call can lower the action to Monitor for an unknown
                                // encrypted file-system destination.
                                TreatActionEncrypt_(incidentInfo.SecurityDecision, channel, context);
                            }
                            else if (action == Caltavex.Common.Policy.SecurityActions.GenerateCustomAudit)
                            {
                                // A passing custom audit does not end the search. The loop goes on
                                // so other rules can be evaluated, removed or recorded, and the
                                // message is sent after the loop.
                                auditMessageSent = true;
                                continue;
                            }

                            // Every other passing action returns here with continueLazy true.
                            return; 
                        }                                            
                    }
                }
            }

            // effectiveRule and effectiveRuleTrace here belong to the first passing audit rule,
            // because later passing rules skip ahead before reassigning them.
            if (auditMessageSent)
            {
                // just send the message. the classification decided that we shouldn't treat the incident
                userMessageCallBack(context, incidentInfo, effectiveRuleTrace.Message);
                incidentInfo.SecurityDecision = new Caltavex.Common.DataInspector.SecurityDecision(effectiveRule, incidentInfo.SecurityDecision.Action);
                continueLazy = true;
            }
            else
            {             
                // No rule passed, so continueLazy is false and the decision falls back to Monitor.
                continueLazy = false;
                incidentInfo.SecurityDecision = new Caltavex.Common.DataInspector.SecurityDecision();
                incidentInfo.SecurityDecision.Action = Caltavex.Common.Policy.SecurityActions.Monitor;
            }
        }


        public static void CompleteSecurityDecision(Caltavex.Backend.Agent.Controller.DataInspection.DataInspector.AgentIncidentInfo incidentInfo)
        {
            // here the ClassificationToMergedRule collection holds only the rules triggered by EvaluateClassification
            Caltavex.Common.DataInspector.RuleTrace effectiveRuleTrace = null;
            foreach (System.Collections.Generic.KeyValuePair<Caltavex.Common.Policy.Inspector.ClassificationRule, Caltavex.Backend.Agent.Controller.Policy.AgentDataSecurityRule> de
                 in incidentInfo.ClassificationToMergedRule)
            {
                Caltavex.Common.Policy.Inspector.ClassificationRule rule = de.Key;

                // Each remaining classification is evaluated again, and only passing ones add
                // their rule id to ListEffectiveRules.
                if (incidentInfo.Evaluator.EvaluateClassification(rule))
                {
                    Caltavex.Backend.Agent.Controller.Policy.AgentDataSecurityRule effectiveRule = de.Value;
                    effectiveRuleTrace = FindRuleTrace_(incidentInfo, effectiveRule);
                    incidentInfo.ListEffectiveRules.Add(effectiveRuleTrace.RuleID);
                    UpdateTraceWithClassification_(effectiveRuleTrace, rule.Tag);

                    // Events and MonLevel only rise here: each passing rule raises them to its own
                    // value when that value is higher. With levels 1, 3 and 2, the result is 3.
                    Caltavex.Common.DataInspector.SecurityDecision sd = new Caltavex.Common.DataInspector.SecurityDecision(effectiveRule, incidentInfo.SecurityDecision.Action);
                    if (incidentInfo.SecurityDecision.Events < sd.Events)
                        incidentInfo.SecurityDecision.Events = sd.Events;

                    if (incidentInfo.SecurityDecision.MonLevel < sd.MonLevel)
                        incidentInfo.SecurityDecision.MonLevel = sd.MonLevel;
                }
            }
        }

        private static void TreatActionEncrypt_(Caltavex.Common.DataInspector.SecurityDecision securityDecisionResult, Caltavex.Common.Policy.Inspector.Channels currentChannel, Caltavex.Common.Policy.Inspector.Context channelContex)
        {
            if (currentChannel == Caltavex.Common.Policy.Inspector.Channels.FileSystem)
            {// we want to treat file system encryption (send to/from empty or unknown encrypted devices) in a different place (ipDataCopy)
                // Only the first value of DestinationStorageEncrypted is checked. A missing or
                // empty entry leaves the Encrypt action unchanged.
                string[] ret = channelContex["DestinationStorageEncrypted"];
                if (ret != null && ret.Length > 0)
                {// empty or unknwon encrypted device
                    if (ret[0] == "1")
                    {// unknwon device - we want to monitor this event and not encrypt as we don't know what to to with the data :-)
                        securityDecisionResult.Action = Caltavex.Common.Policy.SecurityActions.Monitor;
                        securityDecisionResult.Message = string.Empty;
                    }
                    // else - do nothing we just encrypt data in ipDataCopy
                }
            }
        }

        private static Caltavex.Common.DataInspector.RuleTrace FindRuleTrace_(Caltavex.Backend.Agent.Controller.DataInspection.DataInspector.AgentIncidentInfo incidentInfo, Caltavex.Backend.Agent.Controller.Policy.AgentDataSecurityRule winningRule)
        {
            // A fresh trace is built from the rule only to learn its RuleID. If a trace with that
            // id already exists, it is returned instead, so marks made on it add up across calls.
            Caltavex.Common.DataInspector.RuleTrace targetedRuleTrace = new Caltavex.Common.DataInspector.RuleTrace();
            targetedRuleTrace.PopulateFromRule(winningRule);

            bool found = false;
            foreach (Caltavex.Common.DataInspector.RuleTrace rule in incidentInfo.ListTriggeredRules)
            {
                if (targetedRuleTrace.RuleID == rule.RuleID)
                {
                    targetedRuleTrace = rule;
                    found = true;
                    break;
                }
            }

            // Unknown rules are appended, so this method adds at most one trace per RuleID.
            if (!found)
                incidentInfo.ListTriggeredRules.Add(targetedRuleTrace);

            return targetedRuleTrace;
        }

        private static void UpdateTraceWithClassification_(Caltavex.Common.DataInspector.RuleTrace trace, string tag)
        {
            // Only the first tag predicate with the same tag is marked. If none matches, the trace
            // stays unchanged.
            foreach (Caltavex.Common.Events.Inspector.BasePredicateTrace p in trace.EffectivePredicates)
            {
                Caltavex.Common.Events.Inspector.TagPredicateTrace classificationPredicateTrace = p as Caltavex.Common.Events.Inspector.TagPredicateTrace;
                if (classificationPredicateTrace != null && classificationPredicateTrace.Tag == tag)
                {
                    classificationPredicateTrace.EvaluationResult = true;
                    break;
                }
            }
        }
    }
}
