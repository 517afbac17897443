namespace Caltavex.Common.Secrets
{
    /// <summary>
    /// The result of checking one block of a challenge.
    /// </summary>
    public enum ChallengeValidationResult
    {
        /// <summary>The block is well formed.</summary>
        Success = 0,
        /// <summary>The block is well formed.</summary>
        Valid = Success,
        /// <summary>The block has the wrong length.</summary>
        InvalidLength,
        /// <summary>The block holds characters a challenge does not use.</summary>
        InvalidCharacters,
    }
}
