using System;
using Caltavex.Backend.Server.Domain;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>The one-time password sequence of a client's period, as the OTP manager reads, advances and stores it.</summary>
    public class OTPManagerTests
    {
        [Fact]
        public void DaysSinceTheStartAreTakenOffOnce()
        {
            // The sequence as InitOTP stored it (499 long), ten days ago; two passwords asked for today.
            OTPSequenceGenerator stored = new OTPSequenceGenerator(OTPSequenceGenerator.DefaultSequenceLength - 1,
                Convert.ToBase64String(new byte[20]), DateTime.Now.AddDays(-10));
            byte[] password;
            Assert.True(stored.GetNext(0, out password));
            OTPSequenceGenerator next = new OTPSequenceGenerator(stored.SequenceLength, stored.Seed, stored.initDate);
            Assert.True(next.GetNext(0, out password));
            // The second password is the one just before the first, not ten days further on.
            Assert.Equal(stored.SequenceLength - 1, next.SequenceLength);
        }
    }
}
