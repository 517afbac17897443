namespace Caltavex.Common.Encryptor
{
    /// <summary>
    /// The console service that hands out the keys of encrypted computers.
    /// </summary>
    public interface IEncryptionKeysProvider
    {
    }
}
