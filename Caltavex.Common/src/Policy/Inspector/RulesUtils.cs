using System;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// Reads the parts of a data security rule's predicate: the channel (or application group,
    /// or device) it applies to, and its blacklist (the child complex predicate tagged
    /// <see cref="PredicateTagValues.Blacklist"/>, whose context predicate lists the destinations).
    /// </summary>
    public static class RulesUtils
    {
        private const string CHANNEL_PARAMETER = "Channel";

        /// <summary>
        /// The channel the rule applies to.
        /// </summary>
        /// <exception cref="ArgumentException">The rule names no channel.</exception>
        public static Channels GetRelatedChannel(DataSecurityRule rule)
        {
            string relatedValue;
            return GetRelatedChannel(rule, out relatedValue);
        }

        /// <summary>
        /// The channel the rule applies to: the channel item of its "Channel" context predicate,
        /// <see cref="Channels.ApplicationGroup"/> for an application group, <see cref="Channels.Device"/>
        /// for a device. relatedValue is the id of the item named.
        /// </summary>
        /// <exception cref="ArgumentException">The rule names no channel.</exception>
        public static Channels GetRelatedChannel(DataSecurityRule rule, out string relatedValue)
        {
            ReservedDefinitions definition;
            relatedValue = GetRelatedValue(rule, out definition);
            switch (definition)
            {
                case ReservedDefinitions.CoreChannel:
                    return (Channels)Convert.ToUInt64(relatedValue);
                case ReservedDefinitions.ApplicationGroups:
                    return Channels.ApplicationGroup;
                case ReservedDefinitions.Devices:
                    return Channels.Device;
                default:
                    throw new ArgumentException("No Channel has been found at the DataSecurityRule", "rule");
            }
        }

        /// <summary>
        /// The id of the first value of the rule's "Channel" context predicate, and the definition
        /// that value is an item of.
        /// </summary>
        /// <exception cref="ArgumentException">The rule has no such predicate.</exception>
        public static string GetRelatedValue(DataSecurityRule rule, out ReservedDefinitions reservedDefinition)
        {
            if (rule.Predicate != null)
            {
                foreach (BasePredicate child in rule.Predicate.Children)
                {
                    ContextPredicate context = child as ContextPredicate;
                    if (context != null && context.ContextParameter == CHANNEL_PARAMETER &&
                        context.Values.Count > 0 && context.ParameterValuesDefinition != null)
                    {
                        reservedDefinition = (ReservedDefinitions)Convert.ToInt64(context.ParameterValuesDefinition.Id);
                        return Convert.ToString(context.Values[0].Id);
                    }
                }
            }
            throw new ArgumentException("No Channel context predicate has been found at the DataSecurityRule", "rule");
        }

        /// <summary>
        /// The rule's blacklist predicate, or null.
        /// </summary>
        public static ComplexPredicate GetBlacklistComplexPredicate(DataSecurityRule rule)
        {
            if (rule.Predicate == null)
            {
                return null;
            }
            foreach (BasePredicate child in rule.Predicate.Children)
            {
                if (child.Type == PredicateTypes.Complex && child.Tag == PredicateTagValues.Blacklist.ToString())
                {
                    return (ComplexPredicate)child;
                }
            }
            return null;
        }

        /// <summary>
        /// The context predicate of the rule's blacklist, or null.
        /// </summary>
        public static ContextPredicate GetBlacklistContextPredicate(DataSecurityRule rule)
        {
            return GetBlacklistContextPredicate(GetBlacklistComplexPredicate(rule));
        }

        /// <summary>
        /// The (first) context predicate of a blacklist predicate, or null.
        /// </summary>
        public static ContextPredicate GetBlacklistContextPredicate(ComplexPredicate blacklist)
        {
            if (blacklist != null)
            {
                foreach (BasePredicate child in blacklist.Children)
                {
                    if (child.Type == PredicateTypes.Context)
                    {
                        return (ContextPredicate)child;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Whether the rule sets any of its action, event action and monitoring level.
        /// </summary>
        public static bool IsConfigured(DataSecurityRule rule)
        {
            return rule.Action != SecurityActions.Undefined ||
                   rule.EventAction != EventActions.Undefined ||
                   rule.MonitoringLevel != MonitoringLevels.Undefined;
        }
    }
}
