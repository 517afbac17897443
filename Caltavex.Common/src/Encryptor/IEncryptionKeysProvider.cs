using Caltavex.Common.Policy;

namespace Caltavex.Common.Encryptor
{
    /// <summary>
    /// The console service that hands out the keys of encrypted computers.
    /// </summary>
    public interface IEncryptionKeysProvider
    {
        /// <summary>The response to the challenge of the computer for a key of the type.</summary>
        string[] GenerateResponse(EncryptionKeyType keyType, AgentVersion clientVersion, string hostName, string note, string[] challenge);

        /// <summary>Mails the response given to the computer.</summary>
        void SendEmail(EncryptionKeyType keyType, string hostName, string note, string response);
    }
}
