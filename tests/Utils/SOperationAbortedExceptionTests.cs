using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Caltavex.Utils.Exceptions;
using Xunit;

namespace Caltavex.Tests.Utils
{
    /// <summary>
    /// An aborted operation reaches the console through remoting (binary serialization) with its
    /// error code, details and message.
    /// </summary>
    public class SOperationAbortedExceptionTests
    {
        [Fact]
        public void CrossesRemotingWithItsErrorCode()
        {
            var thrown = new SOperationAbortedException(new IOException("disk"), Errors.ObjectLocked,
                "Policy {0} is locked by {1}", 7, new object());
            thrown.Context = "CheckOut";

            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, thrown);
            stream.Position = 0;
            var received = (SOperationAbortedException)new BinaryFormatter().Deserialize(stream);

            Assert.Equal(Errors.ObjectLocked, received.Error);
            Assert.Equal(thrown.Message, received.Message);
            Assert.StartsWith("ObjectLocked: Policy 7 is locked by System.Object", received.Message);
            Assert.Equal("CheckOut", received.Context);
            Assert.Equal(7, received.Details[1]);
            Assert.Equal("disk", received.InnerMessage);
        }

        [Fact]
        public void FromExceptionKeepsAnAbortedOperationAndMarksRemotingFailures()
        {
            var aborted = new SOperationAbortedException(Errors.AccessDenied);
            Assert.Same(aborted, SOperationAbortedException.FromException(aborted));
            Assert.Equal(Errors.ERR_UNKNOWN, SOperationAbortedException.FromException(new IOException()).Error);
            Assert.Equal(Errors.ERR_REMOTING, SOperationAbortedException.FromException(
                new System.Runtime.Remoting.RemotingException(), Errors.ERR_UNKNOWN).Error);
        }
    }
}
