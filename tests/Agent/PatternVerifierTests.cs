using Caltavex.Backend.Agent.Controller.Classifier.Verifiers;
using Xunit;

namespace Caltavex.Tests.Agent
{
    using LuhnVerifier = Caltavex.Backend.Agent.Controller.Classifier.Verifiers.LuhnVerifier;
    using PatternVerifierFactory = Caltavex.Backend.Agent.Controller.Classifier.Verifiers.PatternVerifierFactory;
    using PolicyDefinition = Caltavex.Common.Policy.Inspector.PolicyDefinition;
    using TokenizationRule = Caltavex.Common.Policy.Inspector.TokenizationRule;

    /// <summary>
    /// The agent's classifier confirms a matched card number with the weighted check-digit test.
    /// </summary>
    public class PatternVerifierTests
    {
        private static readonly int[] CardWeights_ = { 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1 };

        [Fact]
        public void CardNumberPassesOnlyWithItsCheckDigit()
        {
            IPatternVerifier verifier = new LuhnVerifier(CardWeights_, 10, true);

            Assert.True(verifier.Verify("4111 1111 1111 1111"));
            Assert.False(verifier.Verify("4111 1111 1111 1112"));
            Assert.False(verifier.Verify("4111 1111 1111 111x"));
            Assert.False(verifier.Verify("0000 0000 0000 0000"));
        }

        /// <summary>A verifier of a policy's own type, taking its setting as its argument.</summary>
        public class MinimumLengthVerifier : IPatternVerifier
        {
            private readonly int minimumLength_;

            public MinimumLengthVerifier(string minimumLength)
            {
                minimumLength_ = int.Parse(minimumLength);
            }

            public bool Verify(string str)
            {
                return str.Length >= minimumLength_;
            }
        }

        [Fact]
        public void VerifierOfItsOwnTypeGetsTheValuesOfItsArguments()
        {
            TokenizationRule.TokenVerifier verifierData = new TokenizationRule.TokenVerifier(PolicyDefinition.CreateOfflineDefinition(true).GenerateDefItem(
                "<verifier type=\"" + typeof(MinimumLengthVerifier).FullName + "\" assembly=\"" + typeof(MinimumLengthVerifier).Assembly.FullName + "\"><arg name=\"minimumLength\" value=\"5\"/></verifier>",
                string.Empty, string.Empty));

            IPatternVerifier verifier = PatternVerifierFactory.GetVerifier(verifierData);

            Assert.True(verifier.Verify("12345"));
            Assert.False(verifier.Verify("1234"));
        }

        /// <summary>
        /// The newer agent's identity number check: a South African number passes only with a
        /// real month and its check digit, and a candidate holding a letter is refused, not thrown.
        /// </summary>
        [Fact]
        public void SouthAfricanIdPassesOnlyWithARealDate()
        {
            IPatternVerifier verifier = new global::Caltavex.SouthAfricanIdNumberVerifier();

            Assert.True(verifier.Verify("800101 5009 087"));
            Assert.False(verifier.Verify("8013015009082"));
            Assert.False(verifier.Verify("8001015009O87"));
        }
    }
}
