using Caltavex.Backend.Agent.Controller.Classifier.Verifiers;
namespace Caltavex
{
    /// <summary>
    /// A weighted checksum: digits from the right are multiplied by the vector from its end, and a
    /// positive sum divisible by the divisor passes.
    /// </summary>
    public class LuhnVerifier : IPatternVerifier
    {
        /// <summary>
        /// The multiplication vector to use. 
        /// The vector must be the same length as the area to check (e.g : credit number length) 
        /// </summary> 
        private int[] _multiplicationVector;

        /// <summary>
        /// The divison number to use after the sum.
        /// </summary>
        private int _divisionNumber;

        /// <summary>
        /// Sum any 2 digits results after the vector*checked-string multiplication.
        /// </summary>
        private bool _sumTwoDigitMultiplicationResult;

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="multiplicationVector">An int array of multipliers.</param>
        /// <param name="devisionNumber">The divison number to use.</param>
        /// <param name="sumTwoDigitMultiplicationResult">Sum any 2 digits results after the vector*checked-string multiplication.</param>
        public LuhnVerifier(int[] multiplicationVector, int devisionNumber, bool sumTwoDigitMultiplicationResult)
        {
            _multiplicationVector = multiplicationVector;
            _divisionNumber = devisionNumber;
            _sumTwoDigitMultiplicationResult = sumTwoDigitMultiplicationResult;
        }
        /// <summary>
        /// Check if a given string is valid according to this verifier.
        /// </summary>
        /// <param name="str">The string to check.</param>
        /// <returns>True iff valid.</returns>
        public bool Verify(string str)
        {
            str = PatternVerificationUtils.RemoveDeilimiters(str);

            // Strings longer than the vector are rejected. Shorter ones use only the tail of the
            // vector.
            if (str.Length > _multiplicationVector.Length)
            {
                return false;
            }

            int sum = 0;
            int currentVectorIndex = _multiplicationVector.Length - 1;
            for (int index = str.Length - 1; index >= 0; index--)
            {
                int currentDigit;
                try
                {
                    currentDigit = str[index] - '0';

                    //Reject unrecognized digit
                    if (currentDigit < 0 || currentDigit > 9)
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }

                currentDigit = currentDigit * _multiplicationVector[currentVectorIndex];

                if (_sumTwoDigitMultiplicationResult && currentDigit > 9)
                {
                    // Products above 9 have their digits added together. For example, 2×8=16
                    // becomes 7.
                    currentDigit = (currentDigit % 10) + (currentDigit / 10); 
                }

                sum += currentDigit;
                currentVectorIndex--;
            }

            // A sum of 0 fails, so an all-zero string is rejected. With the vector {1,2,1,2…},
            // divisor 10 and digit summing on, "79927398713" passes.
            if (sum > 0 && (sum % _divisionNumber == 0))
            {
                return true;
            }

            return false;
        }
    }
}
