namespace Caltavex.Common.Policy
{
    /// <summary>Encrypts and signs published policies with the keys it is given.</summary>
    public interface IPolicyCryptoService
    {
        /// <summary>Sets the signature key (an RSA private key as XML).</summary>
        void SetSignatureKey(string value);

        /// <summary>Sets the encryption key (Base64).</summary>
        void SetEncryptionKey(string value);

        /// <summary>Encrypts a message with a new initialization vector, which is returned.</summary>
        byte[] EncryptMessage(byte[] message, out byte[] IV);

        /// <summary>Signs a message.</summary>
        byte[] SignMessage(byte[] message);
    }
}
