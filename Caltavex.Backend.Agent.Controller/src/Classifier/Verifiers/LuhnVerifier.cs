/*
 * Checks a digit string with a weighted checksum. After delimiters are removed, each digit is
 * multiplied by a weight aligned from the right end of the multiplication vector, and a two-digit
 * product can optionally be reduced to the sum of its digits. The string passes when the total is
 * positive and divisible by the division number.
 */
namespace Caltavex.Backend.Agent.Controller.Classifier.Verifiers {
public class LuhnVerifier : IPatternVerifier {
    private int[] _multiplicationVector;
    private int _divisionNumber;
    private bool _sumTwoDigitMultiplicationResult;

    public LuhnVerifier(int[] multiplicationVector, int devisionNumber, bool sumTwoDigitMultiplicationResult) {
        _multiplicationVector = multiplicationVector;
        _divisionNumber = devisionNumber;
        _sumTwoDigitMultiplicationResult = sumTwoDigitMultiplicationResult;
    }

    #region IPatternVerifier Members

    public bool Verify(string str) {
        str = PatternVerificationUtils.RemoveDeilimiters(str);
        if (str.Length > _multiplicationVector.Length) {
            return false;
        }
        int sum = 0;
        // j starts at the vector's last weight, so a shorter input uses only the tail of the
        // vector.
        for (int index = str.Length - 1, j = _multiplicationVector.Length - 1; index >= 0; index--) {
            int digitInt;
            try {
                digitInt = str[index] - '0';
                if (digitInt < 0 || digitInt > 9) {
                    return false; // its a non-digit character                    
                }
            } catch {
                return false; // its a non-digit character
            }

            digitInt *= _multiplicationVector[j];
            if (_sumTwoDigitMultiplicationResult && digitInt > 9) {
                // E.g. 7 weighted by 2 gives 14, which becomes 1 + 4 = 5.
                digitInt = (digitInt % 10) + (digitInt / 10);
            }
            sum += digitInt;
            j--;
        }
        // An all-zero input sums to 0 and is rejected.
        return ((sum > 0) && ((sum % _divisionNumber) == 0));
    }

    #endregion
}
}
