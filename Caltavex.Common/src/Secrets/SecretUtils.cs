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
        /// Checks that <paramref name="block"/> is one block of a challenge: nine letters or
        /// digits.
        /// </summary>
        public static ChallengeValidationResult ValidateBlock(string block)
        {
            if (block == null || block.Length != BlockLength)
            {
                return ChallengeValidationResult.InvalidLength;
            }
            foreach (char c in block)
            {
                if (!char.IsLetterOrDigit(c) || c > 'z')
                {
                    return ChallengeValidationResult.InvalidCharacters;
                }
            }
            return ChallengeValidationResult.Success;
        }
    }
}
