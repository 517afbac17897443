/*
 * Encrypts session data with a temporary symmetric key that the security layer creates on first
 * use. The first call to Encrypt, GetEncryptedSymethricKey or IV asks the security layer for an
 * RC4 key wrapped under the public key handle, then generates an IV for it and reads back IV_SIZE
 * bytes. Later calls reuse that key handle, so the data, the wrapped key and the IV all belong to
 * the same key. Close releases both handles, and the finalizer releases only a temporary key that
 * is still open.
 */
using Caltavex.Backend.Agent.Controller.SecurityLayer;
using Caltavex.Utils.Trace;
using Caltavex.Common;

namespace Caltavex.Backend.Agent.Controller.Incident
{
    public class EventSessionEncryptor
    {
        private const int IV_SIZE = 8;

        private ISecurityLayer _securedStorage;

        int _publicKeyHandle;
        /// <summary>
        /// Security layer handle of the temporary key. -1 means no key has been generated yet or
        /// Close has released it, and every public member checks this value before using the key.
        /// </summary>
        int _tempKeyHandle;
        byte[] _encryptedTempKey;
        byte[] _IV;
        Tracer _tracer;

        public EventSessionEncryptor(int publicKeyHandle, Tracer tracer)
        {
            _tracer = tracer;
            _publicKeyHandle = publicKeyHandle;
            _securedStorage = SecurityLayerFactory.GetInstance();
            _tempKeyHandle = -1; // No enryptor yet            
        }

        /// <summary>
        /// Copies only the public key handle. The new instance starts with no temporary key and
        /// generates its own on first use, so it never shares the other instance's temporary key or
        /// IV.
        /// </summary>
        public EventSessionEncryptor(EventSessionEncryptor encryptor, Tracer tracer)
            : this(encryptor._publicKeyHandle, tracer)
        {
        }

        //Destructor
        ~EventSessionEncryptor()
        {
         
            // Close resets the handle to -1, so a key already released there is not closed again
            // here. Any exception from the security layer is ignored in the finalizer.
            if (_tempKeyHandle != -1)
            {
                //Release the security layer encryptor's key handle
                try
                {
                    _tracer.Debug("~EventSessionEncryptor Calling CloseKeyHandle in Secure Storage for _tempKeyHandle");
                    _securedStorage.CloseKeyHandle(_tempKeyHandle);
                    _tracer.Debug("~EventSessionEncryptor Called CloseKeyHandle in Secure Storage successfully");
                }
                catch
                {
                    //NOTE: If there was an exception - closing the temp key was unsuccessful.
                }
            }
        }

        public byte[] Encrypt(byte[] data)
        {
            if (_tempKeyHandle == -1)
            {
                _GenerateTempKey();
            }
            _tracer.Debug("EventSessionEncryptor Calling Encrypt in Secure Storage");
            byte[] encryptedData = _securedStorage.Encrypt(_tempKeyHandle, data);
            _tracer.Debug("EventSessionEncryptor Called Encrypt in Secure Storage successfully");

            return encryptedData;
        }

        public byte[] GetEncryptedSymethricKey()
        {
            if (_tempKeyHandle == -1)
            {
                _GenerateTempKey();
            }
            return _encryptedTempKey;
        }

        /// <summary>
        /// Releases the temporary key first, if one exists, and then the public key handle given to
        /// the constructor. The public handle is closed on every call.
        /// </summary>
        public void Close()
        {
            if (_tempKeyHandle != -1)
            {
                _tracer.Debug("EventSessionEncryptor - Calling CloseKeyHandle in Secure Storage for temp key handle");
                _securedStorage.CloseKeyHandle(_tempKeyHandle);
                _tempKeyHandle = -1;
                _tracer.Debug("EventSessionEncryptor - Called CloseKeyHandle in Secure Storage successfully");
            }
            //Unload key
            _tracer.Debug("EventSessionEncryptor - Calling CloseKeyHandle in Secure Storage for public key handle");
            _securedStorage.CloseKeyHandle(_publicKeyHandle);
            _tracer.Debug("EventSessionEncryptor - Called CloseKeyHandle in Secure Storage successfully");
        }

        public byte[] IV
        {
            get
            {
                if (_tempKeyHandle == -1)
                {
                    _GenerateTempKey();                     
                }
                return _IV;
            }
        }        

        private void _GenerateTempKey()
        {
            _tracer.Debug("EventSessionEncryptor - Calling GenerateTempKey in Secure Storage");
            // GenerateTempKey sets _tempKeyHandle through the ref argument and returns the wrapped
            // key. The IV steps below need that handle, so this call must come first.
            _encryptedTempKey = _securedStorage.GenerateTempKey(ClientConstants.SSLEncryptionAlgorithms.RC4,
                                                   _publicKeyHandle,
                                                   ref _tempKeyHandle);
            _tracer.Debug("EventSessionEncryptor - CallCalled GenerateTempKey in Secure Storage successfully");

            _tracer.Debug("EventSessionEncryptor - Calling GenerateIV in Secure Storage");
            // The IV must be generated on the key handle before GetIV can read it back.
            _securedStorage.GenerateIV(_tempKeyHandle);
            _tracer.Debug("EventSessionEncryptor - Called GenerateIV in Secure Storage successfully");

            _tracer.Debug("EventSessionEncryptor - Calling GetIV in Secure Storage");
            _IV = _securedStorage.GetIV(_tempKeyHandle, IV_SIZE);
            _tracer.Debug("EventSessionEncryptor - Called GetIV in Secure Storage successfully");            
        }
    }
}
