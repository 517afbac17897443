namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// Creates the file encryptors of the channels that encrypt data.
    /// </summary>
    public interface IFileEncryptorFactory
    {
    }
}
