using System.Text.RegularExpressions;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// The result of checking one block of a challenge key (Success and Valid are the same).
    /// </summary>
    public enum ChallengeValidationResult
    {
        /// <summary>The block is well formed.</summary>
        Success = 0,
        /// <summary>Same as Success.</summary>
        Valid = Success,
        /// <summary>The block doesn't have the length of a block.</summary>
        InvalidLength,
        /// <summary>The block holds a character that isn't a hexadecimal digit.</summary>
        InvalidCharacters
    }

    /// <summary>
    /// Checks the challenge keys a user types in, block by block.
    /// </summary>
    public static class SecretUtils
    {
        /// <summary>The number of characters of a challenge block.</summary>
        public const int BLOCK_LENGTH = 9;

        private static readonly Regex HexDigits_ = new Regex("^[0-9a-fA-F]*$");

        /// <summary>
        /// Checks that a challenge block is BLOCK_LENGTH hexadecimal digits.
        /// </summary>
        public static ChallengeValidationResult ValidateBlock(string block)
        {
            if (block == null || block.Length != BLOCK_LENGTH)
            {
                return ChallengeValidationResult.InvalidLength;
            }
            return HexDigits_.IsMatch(block) ? ChallengeValidationResult.Success : ChallengeValidationResult.InvalidCharacters;
        }
    }
}
