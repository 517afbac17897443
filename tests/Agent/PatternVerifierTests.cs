using Caltavex.Backend.Agent.Controller.Classifier.Verifiers;
using Xunit;

namespace Caltavex.Tests.Agent
{
    using LuhnVerifier = Caltavex.Backend.Agent.Controller.Classifier.Verifiers.LuhnVerifier;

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
    }
}
