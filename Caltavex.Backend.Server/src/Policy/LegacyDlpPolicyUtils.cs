/*
 * Reads which channel a data security rule applies to from the context predicates in its complex
 * predicate. GetRelatedValue scans only the top-level children for a Channel context predicate
 * using the In compare mode with exactly one value, and GetRelatedChannel turns that value into a
 * Channels value according to its values definition. GetSecurityRuleChannel instead searches
 * nested complex predicates depth first and accepts any Channel context predicate.
 * FindChannelSecurityRuleFromDefinition uses GetRelatedChannel to pick a rule out of a policy
 * definition's added items.
 */
using System;
using Caltavex.Common;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy;
using Caltavex.Utils.Exceptions;


namespace Caltavex.Backend.Server.Policy
{
    public class LegacyDlpPolicyUtils
    {
        /// <summary>
        /// Convenience overload that drops the matched value string.
        /// </summary>
        [Caltavex.Utils.Exceptions.Throws(typeof(ArgumentException), "SecurityRule must have ContextPredicate")]
        [Caltavex.Utils.Exceptions.Throws(typeof(ArgumentException), "No Channel has been found at the DataSecurityRule")]
        [Caltavex.Utils.Exceptions.Throws(typeof(ArgumentException), "SecurityRule must have ComplexPredicate")]
		public static Channels GetRelatedChannel(DataSecurityRule securityRule)
        {
            string relatedValue;

            return GetRelatedChannel(securityRule, out relatedValue);
        }

        /// <summary>
        /// A Channels definition converts the value text to the channel, for example "4" becomes
        /// (Channels)4 through Convert.ToUInt64, which throws FormatException for non-numeric text;
        /// an ApplicationGroup definition yields Channels.Applications whatever the value, and any
        /// other definition throws.
        /// </summary>
        [Throws(typeof(ArgumentException), "No Channel has been found at the DataSecurityRule")]
        [Throws(typeof(ArgumentException), "SecurityRule must have ContextPredicate")]
        [Throws(typeof(ArgumentException), "SecurityRule must have ComplexPredicate")]
        public static Channels GetRelatedChannel(DataSecurityRule securityRule, out string relatedValue)
        {
            ReservedDefinitions reservedDefinistion;

            relatedValue = GetRelatedValue(securityRule, out reservedDefinistion);

            if ((long)reservedDefinistion == (long)ReservedDefinitions.Channels)
            {
                return (Channels)Convert.ToUInt64(relatedValue);
            }
            if ((long)reservedDefinistion == (long)ReservedDefinitions.ApplicationGroup)
            {
                return Channels.Applications;
            }

            throw new ArgumentException("No Channel has been found at the DataSecurityRule", "DataSecurityRule");
        }

        /// <summary>
        /// The out definition ends up set from the matched predicate; any context predicate whose
        /// values definition id is neither a ReservedDefinitions name nor a number aborts the scan
        /// with ArgumentException, even if a later child would have matched.
        /// </summary>
        public static string GetRelatedValue(DataSecurityRule securityRule, out ReservedDefinitions reservedDefinistion)
        {
            if (securityRule.Predicate == null)
            {
                throw new ArgumentException("SecurityRule must have ComplexPredicate", "DataSecurityRule");
            }
            if (securityRule.Predicate.Children.Count == 0)
            {
                throw new ArgumentException("SecurityRule must have ContextPredicate", "DataSecurityRule");
            }
            foreach (BasePredicate basePredicate in securityRule.Predicate.Children)
            {
                if (basePredicate.Type == PredicateTypes.Context)
                {
                    ContextPredicate contextPredicate = (ContextPredicate)basePredicate;

                    try
                    {
                        // Enum.Parse also accepts numeric text, so a numeric id yields that value
                        // even when no named member has it.
                        reservedDefinistion = (ReservedDefinitions)Enum.Parse(
                            typeof(ReservedDefinitions),
                            contextPredicate.ParameterValuesDefinition.Id.ToString());
                    }
                    catch
                    {
                        throw new ArgumentException("No proper Contex Predicate has been found at the DataSecurityRule",
                            "DataSecurityRule");
                    }

                    // An unknown ContextParameter name is not caught here, so Enum.Parse's
                    // ArgumentException reaches the caller.
                    LegacyEnumerations.ContextParameters_344 parameter =
                        (LegacyEnumerations.ContextParameters_344)Enum.Parse
                            (typeof(LegacyEnumerations.ContextParameters_344), contextPredicate.ContextParameter);

                    if (parameter == LegacyEnumerations.ContextParameters_344.Channel && 
                        contextPredicate.CompareMode == CompareModes.In)
                    {
                        // A Channel predicate with zero or several values is skipped, not
                        // rejected, and the scan moves on to the next child.
                        if(contextPredicate.Values != null && contextPredicate.Values.Count == 1)
                        {   
                            return contextPredicate.Values[0].Id.ToString();                                                      
                        }
                        
                    }
                }

            }
            throw new ArgumentException("No proper Contex Predicate has been found at the DataSecurityRule",
                "DataSecurityRule");
        }
        
        /// <summary>
        /// Returns null when no Channel context predicate exists anywhere in the tree; appGroupId
        /// is set only when the channel came from a non-Channels definition, otherwise it stays
        /// null.
        /// </summary>
        [Throws(typeof(ArgumentException), "SecurityRule must have ContextPredicate")]
        [Throws(typeof(ArgumentException), "No Channel has been found at the DataSecurityRule")]
        [Throws(typeof(ArgumentException), "SecurityRule must have ComplexPredicate")]
        public static Channels? GetSecurityRuleChannel(DataSecurityRule rule, out object appGroupId)
        {
            return GetComplexPredicateChannel_(rule.Predicate, out appGroupId);
        }

        /// <summary>
        /// Depth first: children are visited in order and a nested complex predicate is searched
        /// fully before later siblings. Each call resets appGroupId to null, so a nested search
        /// that finds nothing leaves it null for the caller.
        /// </summary>
        private static Channels? GetComplexPredicateChannel_(ComplexPredicate pred, out object appGroupId)
        {
            appGroupId = null;

            foreach (BasePredicate block in pred.Children)
            {
                if (block.Type == PredicateTypes.Context)
                {
                    ContextPredicate cp = block as ContextPredicate;

                    LegacyEnumerations.ContextParameters_344 parameter =
                        (LegacyEnumerations.ContextParameters_344)Enum.Parse
                            (typeof(LegacyEnumerations.ContextParameters_344), cp.ContextParameter);

                    if (parameter != LegacyEnumerations.ContextParameters_344.Channel)
                    {
                        continue;
                    }

                    Channels channel; 
                    // Unlike GetRelatedValue, the compare mode and value count are not checked;
                    // the first value's Value text is parsed as a Channels name or number.
                    if (DlpPolicyUtils.CompareIds(cp.ParameterValuesDefinition.Id, ReservedDefinitions.Channels))
                    {
                        channel = (Channels)Enum.Parse(typeof(Channels), cp.Values[0].Value);
                    }
                    else
                    {
                        // Any definition other than Channels maps to Applications here, with the
                        // first value's id reported as the group, whereas GetRelatedChannel throws
                        // for definitions other than Channels and ApplicationGroup.
                        channel = Channels.Applications;
                        appGroupId = cp.Values[0].Id;
                    }

                    return channel;
                }

                if (block.Type == PredicateTypes.Complex)
                {
                    Channels? channel  = GetComplexPredicateChannel_(block as ComplexPredicate, out appGroupId);

                    if (channel.HasValue)
                    {
                        return channel.Value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first added item whose rule channel equals channel exactly, or null; an item
        /// without a usable Channel predicate makes GetRelatedChannel throw, ending the search
        /// instead of being skipped.
        /// </summary>
        public static DataSecurityRule FindChannelSecurityRuleFromDefinition(PolicyDefinition securityRuleDefinition, Channels channel)
        {
            foreach (DefItem item in securityRuleDefinition.ModificationsDescriptor.AddedItems)
            {
                DataSecurityRule rule = new DataSecurityRule(item);
                Channels ruleChannel = GetRelatedChannel(rule);
                
                if (ruleChannel == channel)
                {
                    return rule;
                }
            }

            return null;
        }
    }
}
