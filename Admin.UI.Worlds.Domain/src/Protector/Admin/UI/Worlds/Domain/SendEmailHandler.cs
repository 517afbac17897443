/*
 * Delegate for a callback given a key type, host name, note and response text.
 */
using Caltavex.Common.Encryptor;

namespace Caltavex.Protector.Admin.UI.Worlds.Domain
{
    public delegate void SendEmailHandler( EncryptionKeyType keyType, string hostName, string note, string response );
}
