using System;

namespace Caltavex.Common.Secrets
{
    /// <summary>
    /// Helpers for the challenges and responses of encryption secrets.
    /// </summary>
    public static class SecretUtils
    {
        /// <summary>The number of characters of a challenge block.</summary>
        public const int BlockLength = 9;

        /// <summary>
        /// Checks that <paramref name="block"/> is one block of a challenge: nine hexadecimal
        /// digits, as the console's challenge boxes accept.
        /// </summary>
        public static ChallengeValidationResult ValidateBlock(string block)
        {
            if (block == null || block.Length != BlockLength)
            {
                return ChallengeValidationResult.InvalidLength;
            }
            foreach (char c in block)
            {
                if (!Uri.IsHexDigit(c))
                {
                    return ChallengeValidationResult.InvalidCharacters;
                }
            }
            return ChallengeValidationResult.Success;
        }
    }
}
