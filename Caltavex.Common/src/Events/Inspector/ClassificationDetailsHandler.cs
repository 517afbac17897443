using System;
using System.Collections.Generic;

using Caltavex.Common.Classifier;
using Caltavex.Common.DataInspector;
using Caltavex.Utils.Trace;

namespace Caltavex.Common.Events.Inspector
{
    /// <summary>
    /// One thing that made an effective rule of an incident trigger: a match of a classification
    /// in the text of a data item, or (for a classification that holds without matches, by its
    /// context) the classification itself.
    /// </summary>
    public class EffectiveIncidentItem
    {
        /// <summary>The item of a rule and classification, at a match (null for none) in a data item.</summary>
        public EffectiveIncidentItem(string ruleName, string classificationRule, int dataItemId, MatchedItemLocation matchedItemLocation)
        {
            RuleName = ruleName;
            ClassificationRule = classificationRule;
            DataItemId = dataItemId;
            MatchedItemLocation = matchedItemLocation;
        }

        /// <summary>The name of the effective rule.</summary>
        public string RuleName { get; private set; }

        /// <summary>The name of the classification that triggered it.</summary>
        public string ClassificationRule { get; private set; }

        /// <summary>The data item of the match; -1 for none.</summary>
        public int DataItemId { get; private set; }

        /// <summary>Where the match is; null when the classification held without one.</summary>
        public MatchedItemLocation MatchedItemLocation { get; private set; }

        /// <summary>Whether the item is a place in the text.</summary>
        public bool IsSpecificInText
        {
            get { return MatchedItemLocation != null; }
        }
    }

    /// <summary>
    /// Reads from an incident what made its effective rules trigger (see
    /// <see cref="EffectiveIncidentItem"/>).
    /// </summary>
    public class ClassificationDetailsHandler
    {
        private readonly Tracer tracer_;

        /// <summary>A handler tracing to <paramref name="tracer"/>.</summary>
        public ClassificationDetailsHandler(Tracer tracer)
        {
            tracer_ = tracer;
        }

        /// <summary>Nothing of the handler's output is text of its own: names come from the incident.</summary>
        public void Localize()
        {
        }

        /// <summary>
        /// For each effective rule, each classification whose tag predicate held in it: its
        /// matches, or one item without a match when it has none.
        /// </summary>
        public List<EffectiveIncidentItem> GetIncidentEffectiveTriggers(IncidentInfo info)
        {
            if (info == null) throw new ArgumentNullException("info");
            List<EffectiveIncidentItem> items = new List<EffectiveIncidentItem>();
            foreach (string ruleId in info.ListEffectiveRules)
            {
                RuleTrace rule = info.ListTriggeredRules.Find(trace => trace.RuleID == ruleId);
                if (rule == null)
                {
                    continue;
                }
                foreach (Classification classification in IncidentUtils.GetClassificationsOfRule_(rule, info))
                {
                    int before = items.Count;
                    foreach (SearchResult result in classification.SearchResult)
                    {
                        foreach (MatchedItem match in result.MatchedItems)
                        {
                            foreach (MatchedItemLocation location in match.Locations)
                            {
                                items.Add(new EffectiveIncidentItem(rule.Name, classification.Name, result.DataItemId, location));
                            }
                        }
                    }
                    if (items.Count == before)
                    {
                        items.Add(new EffectiveIncidentItem(rule.Name, classification.Name, -1, null));
                    }
                }
            }
            if (tracer_ != null)
            {
                tracer_.Debug("{0} effective triggers found", items.Count);
            }
            return items;
        }
    }

    /// <summary>Reads the rules and classifications of an incident.</summary>
    public static class IncidentUtils
    {
        /// <summary>
        /// The rule that decided the incident: the first effective rule, else the first triggered
        /// one; an empty trace when there is none.
        /// </summary>
        public static RuleTrace GetMostEffectiveRule(IncidentInfo info)
        {
            if (info == null) throw new ArgumentNullException("info");
            foreach (string ruleId in info.ListEffectiveRules)
            {
                RuleTrace rule = info.ListTriggeredRules.Find(trace => trace.RuleID == ruleId);
                if (rule != null)
                {
                    return rule;
                }
            }
            return info.ListTriggeredRules.Count > 0 ? info.ListTriggeredRules[0] : new RuleTrace();
        }

        /// <summary>The (first) classification that triggered the rule; null when none did.</summary>
        public static Classification GetClassificationFromRule(RuleTrace rule, IncidentInfo info)
        {
            List<Classification> classifications = GetClassificationsOfRule_(rule, info);
            return classifications.Count > 0 ? classifications[0] : null;
        }

        internal static List<Classification> GetClassificationsOfRule_(RuleTrace rule, IncidentInfo info)
        {
            List<Classification> result = new List<Classification>();
            if (rule == null || info.Classifications == null)
            {
                return result;
            }
            foreach (BasePredicateTrace trace in rule.EffectivePredicates)
            {
                TagPredicateTrace tag = trace as TagPredicateTrace;
                if (tag == null || !tag.EvaluationResult)
                {
                    continue;
                }
                foreach (Classification classification in info.Classifications.GetClassifications())
                {
                    if (classification.Tags != null && Array.IndexOf(classification.Tags, tag.Tag) >= 0 && !result.Contains(classification))
                    {
                        result.Add(classification);
                    }
                }
            }
            return result;
        }
    }
}
