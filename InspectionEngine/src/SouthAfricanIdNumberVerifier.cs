/*
 * Checks whether a string, after delimiters are removed, is a 13-digit identity number with a
 * valid field layout and a matching control digit. Verify strips the delimiters and hands the
 * result to _IsValid. That method checks the length, rejects a zero month or day, matches the
 * field regex, then recomputes the control digit from the first twelve digits.
 */
using Caltavex.Backend.Agent.Controller.Classifier.Verifiers;
using System.Text;
using System.Text.RegularExpressions;

namespace Caltavex
{
    /// <summary>
    /// Verifies South African identity numbers by their structure and control digit.
    /// </summary>
    public class SouthAfricanIdNumberVerifier : IPatternVerifier
    {
        private const int VALID_LENGTH = 13;
        private const int CONTROL_DIGIT_LOCATION = 12;
        private const int CONTROL_DIGIT_CHECK_VALUE = 10;
        private const int CONTROL_DIGIT_CHECK_EXCEPTION_VALUE = 9;
        private const string REGEX_ID_PATTERN = "(?<Year>[0-9][0-9])(?<Month>([0][1-9])|([1][0-2]))(?<Day>([0-2][0-9])|([3][0-1]))(?<Gender>[0-9])(?<Series>[0-9]{3})(?<Citizenship>[0-9])(?<Uniform>[0-9])(?<Control>[0-9])";

        public bool Verify(string str)
        {
            str = PatternVerificationUtils.RemoveDeilimiters(str);
            return _IsValid(str);
        }

        /// <summary>
        /// Expects digits only; a candidate that does not match the field layout returns false.
        /// </summary>
        public bool _IsValid(string id)
        {
            if (id.Length != VALID_LENGTH)
            {
                return false;
            }

            // Month and day must not be zero
            if (id.Substring(2, 2) == "00" || id.Substring(4, 2) == "00")
            {
                return false;
            }

            // The regex already rejects month 00 but accepts day 00, which is why the explicit
            // check above is needed. A match also guarantees that every int.Parse below gets a
            // single digit.
            if (!Regex.IsMatch(id, "^" + REGEX_ID_PATTERN + "$"))
            {
                return false;
            }

            // Example 8502145000086: digits at 0,2,…,10 are 8,0,1,5,0,0, summing to 14. Digits at
            // 1,3,…,11 form 524008, doubled 1048016, digit sum 20. The total is 34, so the
            // expected digit is 10 - 4 = 6, matching the last digit.
            int oddPositionsSum = 0;
            for (int i = 0; i < CONTROL_DIGIT_LOCATION; i += 2)
            {
                oddPositionsSum += int.Parse(id[i].ToString());
            }

            StringBuilder evenPositionsDigits = new StringBuilder();
            for (int i = 1; i < CONTROL_DIGIT_LOCATION; i += 2)
            {
                evenPositionsDigits.Append(id[i]);
            }

            // At most six digits, so 999999 * 2 = 1999998 fits in an int.
            int doubledValue = int.Parse(evenPositionsDigits.ToString()) * 2;
            string doubledDigits = doubledValue.ToString();

            int doubledDigitsSum = 0;
            for (int i = 0; i < doubledDigits.Length; i++)
            {
                doubledDigitsSum += int.Parse(doubledDigits[i].ToString());
            }

            int total = oddPositionsSum + doubledDigitsSum;
            int expectedControlDigit = CONTROL_DIGIT_CHECK_VALUE - (total % 10);
            int controlDigit = int.Parse(id[CONTROL_DIGIT_LOCATION].ToString());

            if (expectedControlDigit == controlDigit)
            {
                return true;
            }

            // A total ending in 0, such as 40, gives an expected value of 10, which is no digit,
            // so a control digit of 0 is accepted instead.
            if (expectedControlDigit > CONTROL_DIGIT_CHECK_EXCEPTION_VALUE)
            {
                return controlDigit == 0;
            }

            return false;
        }
    }
}
