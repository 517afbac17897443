/*
 * Trims the string, then removes every dash, space, colon and underscore, so " 12-34 56 " becomes
 * "123456".
 */
using System;
using System.Text;

namespace Caltavex.Backend.Agent.Controller.Classifier.Verifiers
{
    public static class PatternVerificationUtils
    {
        public static string RemoveDeilimiters(string str)
        {
            str = str.Trim();
            string[] parts = str.Split(DELIMITERS_ARR);
            // With no delimiter present, Split yields one part, which is returned as is.
            if (parts.Length == 1)
            {
                return parts[0];
            }
            StringBuilder sb = new StringBuilder();
            foreach (string part in parts)
            {
                sb.Append(part);
            }
            return sb.ToString();
        }

        private static readonly char[] DELIMITERS_ARR = new char[] { '-', ' ', ':', '_' };

    }
}
