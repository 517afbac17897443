namespace Caltavex.Backend.Server.Policy
{
    /// <summary>
    /// Represents data needed for the definition and policy fetching layers.
    /// Both layers require a hash, a signature and the payload of the signed object.
    /// This class enables them to do that.
    /// </summary>
    public class PolicyVersionData
    {
        private byte[] _hash;
        public byte[] Hash
        {
            get { return _hash; }
        }

        private byte[] _signature;
        public byte[] Signature
        {
            get { return _signature; }
        }

        private byte[] _payload;
        public byte[] Payload
        {
            get { return _payload; }
        }

        public PolicyVersionData(byte[] hash, byte[] payload, byte[] signature)
        {
            _hash = hash;
            _payload = payload;
            _signature = signature;
        }
    }
}
