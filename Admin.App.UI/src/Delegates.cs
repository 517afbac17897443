/*
 * Delegate signatures the UI calls to get challenge responses and device access keys, to mail an
 * access key response, or to hand over an event action manager.
 */
using Caltavex.Common.Encryptor;

namespace Caltavex.Protector.Admin.App.UI
{
    public delegate string[] GenerateDeviceAccessKeyHandler(string[] challenge, string notes);

    public delegate byte[] GenerateRecoveryResponseHandler(byte[] challenge, string note);

    public delegate byte[] LegacyChallengeResponseHandler(EncryptionKeyType keyType, string hostName, byte[] code, string note);

    public delegate void SendDeviceAccessKeyResponseByMailHandler(string response, string notes);

    public delegate void UpdateEventActionManagerDelegate(EventActionManager eventActionManager);
}
