namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// Encrypts the data of an incident when its decision asks for it.
    /// </summary>
    public interface IDataEncryptor
    {
    }
}
