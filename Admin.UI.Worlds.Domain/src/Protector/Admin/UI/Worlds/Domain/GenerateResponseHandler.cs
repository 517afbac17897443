/*
 * Delegate for a callback that turns a challenge, along with key type, agent version, host name
 * and note, into response strings.
 */
using Caltavex.Common.Encryptor;
using Caltavex.Common.Policy;

namespace Caltavex.Protector.Admin.UI.Worlds.Domain
{
    public delegate string[] GenerateResponseHandler( EncryptionKeyType keyType, AgentVersion clientVersion, string hostName, string note, string[] challenge );
}
