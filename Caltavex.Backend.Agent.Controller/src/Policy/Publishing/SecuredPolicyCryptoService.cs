/*
 * Keeps the policy signing and encryption keys in a secure key store obtained from
 * SecurityLayerFactory and signs and encrypts messages with them. SetSignatureKey and
 * SetEncryptionKey store keys under fixed indexes; EncryptMessage and SignMessage open a handle on
 * first use and cache it in a field, where -1 means not yet opened. Dispose closes whichever
 * handles were opened, and HasKeys checks both keys with short-lived handles of its own. Every
 * store call is wrapped in debug trace lines before and after.
 */
using System;

using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Utils.Trace;
using Caltavex.Utils;
using Caltavex.Utils.Crypto;

using Caltavex.Backend.Agent.Controller;
using Caltavex.Backend.Agent.Controller.SecurityLayer;

namespace Caltavex.Backend.Agent.Controller.Policy.Publishing
{
    public class SecuredPolicyCryptoService : IPolicyCryptoService, IDisposable
    {
        /// <summary>
        /// Number of IV bytes EncryptMessage requests from GetIV; 8 bytes is the block size of
        /// triple DES, which the TDES_CBC handle uses.
        /// </summary>
        private const int	    _IV_SIZE = 8;
	    private ISecurityLayer  _secureStorage;
        /// <summary>
        /// Both handle fields start at -1 and are opened lazily by the first SignMessage or
        /// EncryptMessage call, then reused for every later call.
        /// </summary>
        private int             _signatureKeyHandle;
	    private int             _encryptionKeyHandle;
        private Tracer		    _tracer;
	    
        #region Constructor and destructor
        public SecuredPolicyCryptoService(Tracer tracer)
	    {
		    _tracer				    = tracer;
            _secureStorage          = SecurityLayerFactory.GetInstance();
            _signatureKeyHandle     = -1;
            _encryptionKeyHandle    = -1;
	    }

	    /// <summary>
	    /// Each handle is closed in its own try block with errors swallowed, so a failure closing
	    /// the signature handle still lets the encryption handle be closed.
	    /// </summary>
	    public void Dispose()
	    {
            if(_signatureKeyHandle != -1)
            {
                try
                {
                    _tracer.Debug("SecuredPolicyCryptoService::~SecuredPolicyCryptoService - Calling CloseKeyHandle in Secure Storage for signature key handle");
                    _secureStorage.CloseKeyHandle(_signatureKeyHandle);
                    _tracer.Debug("SecuredPolicyCryptoService::~SecuredPolicyCryptoService - Called CloseKeyHandle in Secure Storage successfully");
                }
                catch{}
            }
            if(_encryptionKeyHandle != -1)
            {
                try
                {
                    _tracer.Debug("SecuredPolicyCryptoService::~SecuredPolicyCryptoService - Calling CloseKeyHandle in Secure Storage for encryption key handle");
                    _secureStorage.CloseKeyHandle(_encryptionKeyHandle);
                    _tracer.Debug("SecuredPolicyCryptoService::~SecuredPolicyCryptoService - Called CloseKeyHandle in Secure Storage successfully");
                }
                catch{}
            }
	    }
	    #endregion

	    #region IPolicyCryptoService
	    /// <summary>
	    /// Stores the private key, derives its public half with BasicCryptoUtils.GetPublicRsaKey
	    /// for the verification index, and preserves only that public key; the value must therefore
	    /// be an RSA private key in a form that call accepts.
	    /// </summary>
	    public void SetSignatureKey(string value)
        {
            _tracer.Debug("SecuredPolicyCryptoService::SetSignatureKey - Calling SetKey in Secure Storage for ProtectorPolicySignatureKey");
            _secureStorage.SetKey(value, ClientConstants.SSLKeyTypes.PrivateKey, EncryptionKeyIndexes.ProtectorPolicySignatureKey);
            _secureStorage.SetKey(BasicCryptoUtils.GetPublicRsaKey(value), ClientConstants.SSLKeyTypes.PublicKey, EncryptionKeyIndexes.ProtectorPolicySignatureVerificationKey);
            _secureStorage.PreserveKey(ClientConstants.SSLKeyTypes.PublicKey, EncryptionKeyIndexes.ProtectorPolicySignatureVerificationKey, ClientConstants.ArmadilloItemPublicKey);
            _tracer.Debug("SecuredPolicyCryptoService::SetSignatureKey - Called SetKey in Secure Storage successfully");
	    }

        /// <summary>
        /// Stores the symmetric key and then preserves it under its own item name; an exception
        /// from the store propagates to the caller.
        /// </summary>
        public void SetEncryptionKey(string value)
        {
            _tracer.Debug("SecuredPolicyCryptoService::SetEncryptionKey - Calling SetKey in Secure Storage for ProtectorPolicyEncnryptionKey");
            _secureStorage.SetKey(value, ClientConstants.SSLKeyTypes.SymmetricKey, EncryptionKeyIndexes.ProtectorPolicyEncryptionKey);
            _secureStorage.PreserveKey(ClientConstants.SSLKeyTypes.SymmetricKey, EncryptionKeyIndexes.ProtectorPolicyEncryptionKey, ClientConstants.ArmadilloItemSymmetricKey);
            _tracer.Debug("SecuredPolicyCryptoService::SetEncryptionKey - Called SetKey in Secure Storage successfully");
        }

        /// <summary>
        /// Each call generates a new IV on the handle, reads it back, and only then encrypts, so
        /// the IV returned through the out parameter is read between GenerateIV and Encrypt on the
        /// same handle and must travel with the ciphertext for decryption.
        /// </summary>
        public byte[] EncryptMessage(byte[] message, out byte[] IV)
        {
            if(_encryptionKeyHandle == -1)
            {
                _tracer.Debug("SecuredPolicyCryptoService::EncryptMessage - Calling OpenKey in Secure Storage for ProtectorPolicyEncnryptionKey");
                _encryptionKeyHandle = _secureStorage.OpenKey(EncryptionKeyIndexes.ProtectorPolicyEncryptionKey, ClientConstants.SSLEncryptionAlgorithms.TDES_CBC);
                _tracer.Debug("SecuredPolicyCryptoService::EncryptMessage - Called OpenKey in Secure Storage successfully");
            }

            _tracer.Debug("SecuredPolicyCryptoService::EncryptMessage - Calling GenerateIV in Secure Storage");
            _secureStorage.GenerateIV(_encryptionKeyHandle);
            _tracer.Debug("SecuredPolicyCryptoService::EncryptMessage - Called GenerateIV in Secure Storage successfully");

            _tracer.Debug("SecuredPolicyCryptoService::EncryptMessage - Calling GetIV in Secure Storage");
            IV = _secureStorage.GetIV(_encryptionKeyHandle, _IV_SIZE);
            _tracer.Debug("SecuredPolicyCryptoService::EncryptMessage - Called GetIV in Secure Storage successfully");
            
            _tracer.Debug("SecuredPolicyCryptoService::EncryptMessage - Calling Encrypt in Secure Storage");
            byte[] encryptedData = _secureStorage.Encrypt(_encryptionKeyHandle, message);
            _tracer.Debug("SecuredPolicyCryptoService::EncryptMessage - Called Encrypt in Secure Storage successfully");
            return encryptedData;
        }
	    
	    /// <summary>
	    /// Opens the signature key with the RSA_MD5 algorithm on first use, then hashes with MD5
	    /// and signs in one store call; the returned bytes are the signature only, not the message.
	    /// </summary>
	    public byte[] SignMessage(byte[] message)
	    {
            if(_signatureKeyHandle == -1)
            {
                _tracer.Debug("SecuredPolicyCryptoService::SignMessage - Calling OpenKey in Secure Storage for ProtectorPolicySignatureKey");
                _signatureKeyHandle = _secureStorage.OpenKey(EncryptionKeyIndexes.ProtectorPolicySignatureKey, ClientConstants.SSLEncryptionAlgorithms.RSA_MD5);
                _tracer.Debug("SecuredPolicyCryptoService::SignMessage - Called OpenKey in Secure Storage successfully");
            }
            _tracer.Debug("SecuredPolicyCryptoService::SignMessage - Calling HashAndSign in Secure Storage");
            byte[] signature = _secureStorage.HashAndSign(_signatureKeyHandle, message, ClientConstants.SSLHashTypes.MD5);
            _tracer.Debug("SecuredPolicyCryptoService::SignMessage - Called HashAndSign in Secure Storage successfully");
            return signature;
	    }

	    /// <summary>
	    /// Opens and closes a fresh handle for each key without touching the cached ones; any
	    /// exception from either open or close yields false. The encryption key is tried first, so
	    /// if it is missing the signature key is never checked.
	    /// </summary>
	    public bool	HasKeys
	    {
		    get
		    {
			    //Get handle
                try
                {
                    int handle = -1;
                    handle = _secureStorage.OpenKey(EncryptionKeyIndexes.ProtectorPolicyEncryptionKey, ClientConstants.SSLEncryptionAlgorithms.TDES_CBC);
                    _secureStorage.CloseKeyHandle(handle);
                    handle = _secureStorage.OpenKey(EncryptionKeyIndexes.ProtectorPolicySignatureKey, ClientConstants.SSLEncryptionAlgorithms.RSA_MD5);
                    _secureStorage.CloseKeyHandle(handle);
                    return true;
                }
                catch {}
                return false;
		    }
	    }
	    #endregion
    }
}
