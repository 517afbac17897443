using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Xunit;

namespace Caltavex.Tests.Common.Policy
{
    /// <summary>
    /// Rules built by the console are stored as items and read back by server and agent; the
    /// agent evaluates their context predicates against an inspected item's context.
    /// </summary>
    public class PredicateTests
    {
        private static ContextPredicate ChannelPredicate_(params string[] channels)
        {
            PolicyDefinition channelsDef = PolicyDefinition.CreateOfflineDefinition(false);
            ContextPredicate predicate = new ContextPredicate(PolicyDefinition.CreateOfflineDefinition(false));
            predicate.ContextParameter = "Channel";
            predicate.ParameterValuesDefinition = channelsDef;
            foreach (string channel in channels)
            {
                predicate.Values.Add(channelsDef.GenerateDefItem(channel, string.Empty, string.Empty));
            }
            return predicate;
        }

        [Fact]
        public void ChannelPredicateHoldsOnlyForItsChannels()
        {
            ContextPredicate predicate = ChannelPredicate_("Email", "Web");
            Context context = new Context();

            Assert.False(ContextPredicateEvaluator.Evaluate(predicate, context));
            context.AddInfo("Channel", "Mail", true);
            Assert.True(ContextPredicateEvaluator.Evaluate(predicate, context));
            context.AddInfo("Channel", "FTP", true);
            Assert.False(ContextPredicateEvaluator.Evaluate(predicate, context));

            predicate.ConditionalOperator = ConditionalOperators.None;
            Assert.True(ContextPredicateEvaluator.Evaluate(predicate, context));
        }

        [Fact]
        public void SecurityRuleRoundTripsThroughItsItem()
        {
            PolicyDefinition rulesDef = PolicyDefinition.CreateOfflineDefinition(false);
            ComplexPredicate predicate = new ComplexPredicate(PolicyDefinition.CreateOfflineDefinition(false));
            predicate.Children.Add(ChannelPredicate_("Email"));
            DataSecurityRule rule = new DataSecurityRule(rulesDef);
            rule.Predicate = predicate;
            rule.Action = SecurityActions.Denied;
            rule.PolicyName = "Finance & <Legal>";
            rule.Weight = 3;

            DefItem stored = DefItem.CreateDefItem(7, rule.ToDefItem(), rulesDef, false);
            DataSecurityRule read = new DataSecurityRule(stored);

            Assert.Equal(SecurityActions.Denied, read.Action);
            Assert.Equal("Finance & <Legal>", read.PolicyName);
            Assert.Equal(3, read.Weight);
            Assert.Null(read.DataLabel);
            ContextPredicate channel = (ContextPredicate)read.Predicate.Children[0];
            Assert.Equal("Email", channel.Values[0].Value);
            Assert.Equal(rule.ToString(), read.ToString());
        }
    }
}
