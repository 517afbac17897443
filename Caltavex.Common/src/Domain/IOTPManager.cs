using System;

namespace Caltavex.Common.Domain
{
    /// <summary>Gives the one-time passwords that unlock agents offline.</summary>
    public interface IOTPManager : IDisposable
    {
        /// <summary>Starts (or restarts) a client's password sequences and gives the hash of the first password of each period.</summary>
        void InitOTP(string clientId, out byte[] period1PwdHash, out byte[] period2PwdHash, out byte[] period3PwdHash,
            out byte[] period4PwdHash, out byte[] period5PwdHash, out int sequenceLength, out int reInit);

        /// <summary>Gives the next password of a client for the period.</summary>
        void GetNextOTP(string clientId, string note, OTPTimePeriods timePeriodIndex, int expirationDurationInDays, out byte[] pwdHash,
            out int sequenceIndex);
    }
}
