/*
 * Provides ISecurityLayer using managed .NET crypto classes. Keys are indexed by
 * EncryptionKeyIndexes and saved with BinaryFormatter to a file in the application directory; the
 * constructor loads that file, and each SetKey or GenerateKey rewrites all of it. OpenKey turns a
 * stored key into an int handle that maps to a live algorithm object and a key type. Encrypt,
 * Decrypt and the IV calls accept only symmetric handle types, HashAndSign needs an RSA_PRIV
 * handle, and GenerateTempKey needs an RSA_PUB handle. CloseKeyHandle must release each handle,
 * and it disposes the algorithm. EncryptFileWithEmbeddedKeys uses all of these to write a file
 * header holding an RSA-wrapped temporary key and its IV, followed by the encrypted content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Caltavex.Common.Agent;
using Caltavex.Utils.Crypto;
using Caltavex.Common;

namespace Caltavex.Backend.Agent.Controller.SecurityLayer
{
    public class UnsecureSecurityLayer : ISecurityLayer
    {
        /// <summary>
        /// Persisted form of one key: the string value (Base64 for symmetric keys, XML for RSA),
        /// its type and its index; it does not change after construction.
        /// </summary>
        [Serializable]
        private class KeyInfo
        {
            private string _value;
            public string Value { get { return _value; } }

            private ClientConstants.SSLKeyTypes _type;
            public ClientConstants.SSLKeyTypes Type { get { return _type; } }
            
            private EncryptionKeyIndexes _index;
            public EncryptionKeyIndexes Index { get { return _index; } }

            public KeyInfo(string keyValue, ClientConstants.SSLKeyTypes keyType, EncryptionKeyIndexes index)
            {
                _value = keyValue;
                _type = keyType;
                _index = index;
            }
        }

        /// <summary>
        /// Exists only in memory: a live algorithm object (SymmetricAlgorithm or
        /// RSACryptoServiceProvider) plus the key type that decides which operations the handle
        /// allows.
        /// </summary>
        private class HandleInfo
        {
            private Object _encryptionAlgorithm;
            public Object EncryptionAlgorithm { get { return _encryptionAlgorithm; } }

            private ClientConstants.SSLKeyTypes _type;
            public ClientConstants.SSLKeyTypes Type { get { return _type; } }

            public HandleInfo(Object encryptionAlgorithm, ClientConstants.SSLKeyTypes keyType)
            {
                _encryptionAlgorithm = encryptionAlgorithm;
                _type = keyType;
            }
        }

        /// <summary>
        /// Used only when the keys file is read; any type outside the allow-list throws
        /// SerializationException before an object of that type is created.
        /// </summary>
        private sealed class KeysFileBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The false argument makes an unresolvable name return null, so it is rejected by
                // the check below and not thrown as a load error.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !_IsAllowedType(type))
                {
                    throw new SerializationException("Unexpected type in keys file: " + typeName);
                }
                return type;
            }

            private static bool _IsAllowedType(Type type)
            {
                // Arrays are accepted when their element type is allowed, which covers the
                // KeyValuePair array that a serialized Dictionary contains.
                if (type.IsArray)
                {
                    return _IsAllowedType(type.GetElementType());
                }
                return type == typeof(Dictionary<EncryptionKeyIndexes, KeyInfo>)
                    || type == typeof(KeyValuePair<EncryptionKeyIndexes, KeyInfo>)
                    || type == typeof(KeyInfo)
                    || type == typeof(EncryptionKeyIndexes)
                    || type == typeof(ClientConstants.SSLKeyTypes)
                    || type == typeof(string)
                    || (typeof(IEqualityComparer<EncryptionKeyIndexes>).IsAssignableFrom(type) && type.Assembly == typeof(object).Assembly);
            }
        }

        /// <summary>
        /// Full path of the key store, built from the application base directory when the instance
        /// is created.
        /// </summary>
        public readonly string KEYS_FILE = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "UslFile.dat");

        private const int TRIPLEDES_IV_SIZE = 8;
        private const int AES256_IV_SIZE = 16;
        private const int RC4_IV_SIZE = 8;
        
        /// <summary>
        /// Index to key; a repeated index overwrites the old entry.
        /// </summary>
        private Dictionary<EncryptionKeyIndexes, KeyInfo> _keys = new Dictionary<EncryptionKeyIndexes, KeyInfo>();
        /// <summary>
        /// Handle number to live algorithm; reads and writes of this table lock on the dictionary
        /// itself.
        /// </summary>
        private Dictionary<int, HandleInfo> _handles = new Dictionary<int, HandleInfo>();
        /// <summary>
        /// Where the search for a free handle number starts; _CreateNewHandle moves it forward.
        /// </summary>
        private int _lastHandle;

        public UnsecureSecurityLayer()
        {
            // Without a keys file the layer starts with no keys; a corrupt file or a rejected type
            // throws from the constructor.
            if (File.Exists(KEYS_FILE))
            {
                using (Stream stream = File.Open(KEYS_FILE, System.IO.FileMode.Open))
                {
                    BinaryFormatter bFormatter = new BinaryFormatter();
                    bFormatter.Binder = new KeysFileBinder();
                    _keys = (Dictionary<EncryptionKeyIndexes, KeyInfo>)bFormatter.Deserialize(stream);
                    stream.Close();
                }
            }
        }

        public void Init(string storagePath, string storageName)
        {
        }

        public void SetKey(string keyValue, ClientConstants.SSLKeyTypes keyType, EncryptionKeyIndexes index)
        {
            KeyInfo key = new KeyInfo(keyValue, keyType, index);
            _keys[index] = key;
            _StoreKeys();
        }

        public void PreserveKey(ClientConstants.SSLKeyTypes keyType, EncryptionKeyIndexes index, string item)
        {
        }

        /// <summary>
        /// Only SYMMETRIC and BackendClient keys can be generated; other types throw
        /// ERROR_NOT_SUPPORTED and leave the stored keys unchanged.
        /// </summary>
        public void GenerateKey(ClientConstants.SSLKeyTypes keyType, EncryptionKeyIndexes keyIndex)
        {
            string keyValue = null;
            switch (keyType)
            {

                case ClientConstants.SSLKeyTypes.SYMMETRIC:
                case ClientConstants.SSLKeyTypes.BackendClient:
                    {

                        using (SymmetricAlgorithm sa = CryptoUtils.GetPolicySymmetricAlgorithmProvider())
                        {
                            sa.GenerateKey();
                            // Stored as Base64 so OpenKey can decode it with
                            // Convert.FromBase64String.
                            keyValue = Convert.ToBase64String(sa.Key);
                        }
                    }
                    break;



                default:
                    throw new SecurityLayerException("The method or operation is not implemented.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }

            KeyInfo key = new KeyInfo(keyValue, keyType, keyIndex);
            _keys[keyIndex] = key;
            _StoreKeys();
        }

        public int OpenKey(EncryptionKeyIndexes keyIndex, ClientConstants.SSLEncryptionAlgorithms encryptionAlgorithm)
        {
            KeyInfo key;
            if (!_keys.TryGetValue(keyIndex, out key))
            {
                // A missing index fails with ERROR_INVALID_KEY, not ERROR_INVALID_PARAMS.
                throw new SecurityLayerException("No key stored for index \"" + keyIndex + "\".", null, ClientConstants.SSLErrorCodes.ERROR_INVALID_KEY);
            }

            switch (encryptionAlgorithm)
            {
                case ClientConstants.SSLEncryptionAlgorithms.TRIPLEDES:
                    {
                        SymmetricAlgorithm tripleDES = CryptoUtils.GetPolicySymmetricAlgorithmProvider();
                        tripleDES.Key = Convert.FromBase64String(key.Value);
                        // Starts with a zero-filled IV one block long (8 bytes for a 64-bit block)
                        // until SetIV or GenerateIV replaces it; the handle keeps the key type
                        // that was stored.
                        tripleDES.IV = new byte[tripleDES.BlockSize / 8];
                        return _CreateNewHandle(tripleDES, key.Type);
                    }
                case ClientConstants.SSLEncryptionAlgorithms.AES256:
                case ClientConstants.SSLEncryptionAlgorithms.Rijndael:
                    {
                        // The Rijndael request uses Rijndael.Create and the other uses the
                        // factory, but both handles get the AES256 type whatever type the key was
                        // stored with.
                        SymmetricAlgorithm aes = encryptionAlgorithm == ClientConstants.SSLEncryptionAlgorithms.Rijndael ? Rijndael.Create() : AesCryptoServiceFactory.GetAesImplementation();
                        aes.Key = Convert.FromBase64String(key.Value);
                        return _CreateNewHandle(aes, _SSLEncryptionAlgorithmToSSLKeyTypes(encryptionAlgorithm));
                    }
                case ClientConstants.SSLEncryptionAlgorithms.RSA:
                case ClientConstants.SSLEncryptionAlgorithms.RSA_MD5:
                    {
                        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                        // The key value must be RSA XML; PublicOnly decides the type, so the same
                        // index gives RSA_PUB for a public-only key and RSA_PRIV when private
                        // parameters are present.
                        rsa.FromXmlString(key.Value);
                        return _CreateNewHandle(rsa, rsa.PublicOnly ? ClientConstants.SSLKeyTypes.RSA_PUB : ClientConstants.SSLKeyTypes.RSA_PRIV);
                    }
                default:
                    throw new SecurityLayerException("The method or operation is not implemented.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }
        }

        public void CloseKeyHandle(int keyHandle)
        {
            HandleInfo handle = null;
            lock (_handles)
            {
                // An unknown or already closed handle is ignored, so closing twice or closing -1
                // does nothing.
                if (_handles.TryGetValue(keyHandle, out handle))
                {
                    _handles.Remove(keyHandle);
                    // Both stored algorithm kinds implement IDisposable; disposing under the lock
                    // ensures no other caller can get this entry afterwards.
                    IDisposable disposable = (IDisposable)handle.EncryptionAlgorithm;
                    disposable.Dispose();
                }
            }
        }

        public byte[] Encrypt(int keyHandle, byte[] data)
        {
            HandleInfo handle = GetHandle(keyHandle);

            // RSA handles are rejected; only symmetric types reach BasicCryptoUtils with the
            // handle's current key and IV.
            switch (handle.Type)
            {
                case ClientConstants.SSLKeyTypes.AES256:
                case ClientConstants.SSLKeyTypes.SYMMETRIC:
                    SymmetricAlgorithm symmetricAlgorithm = (SymmetricAlgorithm)handle.EncryptionAlgorithm;
                    return BasicCryptoUtils.EncryptMessage(data, symmetricAlgorithm);
                default:
                    throw new SecurityLayerException("Encryption algorithm is not supported.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }
        }

        public byte[] Decrypt(int keyHandle, byte[] encryptedBuffer)
        {
            HandleInfo handle = GetHandle(keyHandle);
            SymmetricAlgorithm symmetricAlgorithm;
            switch (handle.Type)
            {
                case ClientConstants.SSLKeyTypes.AES256:
                case ClientConstants.SSLKeyTypes.SYMMETRIC:
                    {
                        symmetricAlgorithm = (SymmetricAlgorithm)handle.EncryptionAlgorithm;
                        return BasicCryptoUtils.DecryptMessage(encryptedBuffer, symmetricAlgorithm);
                    }
                default:
                    throw new SecurityLayerException("The method or operation is not implemented.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }
        }
        
        public void GenerateIV(int keyHandle)
        {
            HandleInfo handle = GetHandle(keyHandle);
            switch (handle.Type)
            {
                case ClientConstants.SSLKeyTypes.AES256:
                case ClientConstants.SSLKeyTypes.SYMMETRIC:
                    {
                        SymmetricAlgorithm symmetricAlgorithm = (SymmetricAlgorithm)handle.EncryptionAlgorithm;
                        symmetricAlgorithm.GenerateIV();
                    }
                    break;
                default:
                    throw new SecurityLayerException("Encryption algorithm is not supported.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }
        }
        
        public void SetIV(int keyHandle, byte[] IV)
        {
            HandleInfo handle = GetHandle(keyHandle);
            switch (handle.Type)
            {
                case ClientConstants.SSLKeyTypes.AES256:
                case ClientConstants.SSLKeyTypes.SYMMETRIC:
                    {
                        SymmetricAlgorithm symmetricAlgorithm = (SymmetricAlgorithm)handle.EncryptionAlgorithm;
                        try
                        {
                            // A shorter IV (the agent's 8-byte database IV under AES) fills the
                            // start of a zeroed block.
                            if (IV.Length < symmetricAlgorithm.BlockSize / 8)
                            {
                                // Array.Resize replaces only the local reference, so the caller's
                                // array is not changed. An IV longer than a block is not trimmed;
                                // the setter throws, and that is reported as ERROR_INVALID_PARAMS.
                                Array.Resize(ref IV, symmetricAlgorithm.BlockSize / 8);
                            }
                            symmetricAlgorithm.IV = IV;
                        }
                        catch (Exception ex)
                        {
                            throw new SecurityLayerException("Wrong IV size.", ex, ClientConstants.SSLErrorCodes.ERROR_INVALID_PARAMS);
                        }
                    }
                    break;
                default:
                    throw new SecurityLayerException("The method or operation is not implemented.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }
        }
        
        public byte[] GetIV(int keyHandle, int IVSize)
        {
            HandleInfo handle = GetHandle(keyHandle);
            switch (handle.Type)
            {
                case ClientConstants.SSLKeyTypes.AES256:
                case ClientConstants.SSLKeyTypes.SYMMETRIC:
                    {
                        SymmetricAlgorithm symmetricAlgorithm = (SymmetricAlgorithm)handle.EncryptionAlgorithm;
                        // Returns the algorithm's current IV, which is the value set by the latest
                        // GenerateIV or SetIV call.
                        return symmetricAlgorithm.IV;
                    }
                default:
                    throw new SecurityLayerException("Encryption algorithm is not supported.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }
        }
        
        public byte[] HashAndSign(int keyHandle, byte[] dataBuffer, ClientConstants.SSLHashTypes hashType)
        {
            HandleInfo handle = GetHandle(keyHandle);
            if (ClientConstants.SSLKeyTypes.RSA_PRIV != handle.Type)
            {
                throw new SecurityLayerException("Encryption algorithm is not supported.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }
            // Only SHA1 and MD5 are accepted; the matching hash object is created for each call
            // and disposed after signing.
            if (ClientConstants.SSLHashTypes.SHA1 != hashType && ClientConstants.SSLHashTypes.MD5 != hashType)
            {
                throw new SecurityLayerException("Hashing algorithm is not supported.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }
            
            RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)handle.EncryptionAlgorithm;
            using (HashAlgorithm ha = ClientConstants.SSLHashTypes.MD5 == hashType ? (HashAlgorithm)MD5.Create() : SHA1.Create())
            {
                return rsa.SignData(dataBuffer, ha);
            }
        }
        
        public ClientConstants.SSLErrorCodes VerifySignature(int keyHandle, byte[] dataBuffer, ClientConstants.SSLHashTypes hashType, byte[] signature)
        {
            throw new SecurityLayerException("The method or operation is not implemented.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
        }
        
        public byte[] GenerateTempKey(ClientConstants.SSLEncryptionAlgorithms encryptionAlgorithm, int publicKeyHandle, ref int tempKeyhandle)
        {
            HandleInfo handle = GetHandle(publicKeyHandle);
            if (ClientConstants.SSLKeyTypes.RSA_PUB != handle.Type)
            {
                throw new SecurityLayerException("Key handle supplied is not a public key.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }
            RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)handle.EncryptionAlgorithm;
            SymmetricAlgorithm symAlg = _GetSymmetricAlgorithm(encryptionAlgorithm);
            symAlg.GenerateKey();
            // The IV length comes from the constants above (for example 16 bytes for AES256) and
            // the IV is zero-filled until GenerateIV runs.
            symAlg.IV = new byte[_GetSymmetricAlgorithmIVSize(encryptionAlgorithm)];
            // The handle is assigned to the ref parameter before the RSA encryption, so a failure
            // there still leaves a handle the caller can close.
            tempKeyhandle = _CreateNewHandle(symAlg, _SSLEncryptionAlgorithmToSSLKeyTypes(encryptionAlgorithm));
            byte[] key = symAlg.Key;
            if (ClientConstants.SSLEncryptionAlgorithms.AES256 == encryptionAlgorithm)
            {
                // For AES256 the byte order of the returned key array is reversed before it is
                // encrypted; the other algorithms pass it as is.
                Array.Reverse(key);
            }
            // The false argument selects PKCS#1 v1.5 padding, not OAEP.
            return rsa.Encrypt(key, false);
        }
        
        public ClientConstants.SSLErrorCodes EncryptFileToFile(int keyHandle, string inFile, string outFile)
        {
            // Outside DevMode this throws; in DevMode it copies the file unencrypted and throws if
            // outFile already exists.
            if (!AgentEnvironmentUtils.DevMode)
            {
                throw new SecurityLayerException("The method or operation is not implemented.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }
            File.Copy(inFile, outFile);

            return ClientConstants.SSLErrorCodes.ERROR_SUCCESS;
        }


        public ClientConstants.SSLErrorCodes EncryptFileWithEmbeddedKeys(byte[] guid, byte guidLength, int encryptionAlgorithm, int keyHandle, string inFile, string outFile)
        {
            // -1 means no handle yet; if GenerateTempKey fails before assigning one, the finally
            // block's CloseKeyHandle(-1) does nothing.
            int tempKeyHandle = -1;
            try
            {
            byte[] encryptedTempKey = GenerateTempKey((ClientConstants.SSLEncryptionAlgorithms)encryptionAlgorithm, keyHandle, ref tempKeyHandle);

            GenerateIV(tempKeyHandle);
            // A new random IV is created for each file and stored in the header so the reader can
            // set it back.
            byte[] iv = GetIV(tempKeyHandle, _GetSymmetricAlgorithmIVSize((ClientConstants.SSLEncryptionAlgorithms)encryptionAlgorithm));
            
            using (FileStream fsInFile = new FileStream(inFile, FileMode.Open, FileAccess.Read))
            {
                // CreateNew makes the call fail if outFile already exists and never overwrites it.
                using (FileStream fsOutFile = new FileStream(outFile, FileMode.CreateNew, FileAccess.Write))
                {
                    byte[] fsWaterMark = Encoding.ASCII.GetBytes(EncryptedFileShadowHeader.FILE_SHADOW_SECURITY_LAYER_WATERMARK);
                    fsOutFile.Write(fsWaterMark, 0, fsWaterMark.Length);

                    byte[] fsVersion = { Convert.ToByte(EncryptedFileShadowHeader.FILE_SHADOW_SECURITY_LAYER_VERSION) };
                    fsOutFile.WriteByte(fsVersion[0]);

                    // The length is one byte, so a guid longer than 255 bytes makes Convert.ToByte
                    // throw OverflowException.
                    byte[] fsGuidLength = { Convert.ToByte(guid.Length) };
                    fsOutFile.WriteByte(fsGuidLength[0]);

                    fsOutFile.Write(guid, 0, guid.Length);

                    // BitConverter writes the integer fields in machine byte order: 4 bytes each
                    // for the algorithm, the key length and the IV length, and 8 bytes for the
                    // plain file length (a long).
                    byte[] fsEncryptionAlgorithm = BitConverter.GetBytes(encryptionAlgorithm);
                    fsOutFile.Write(fsEncryptionAlgorithm, 0, fsEncryptionAlgorithm.Length);

                    byte[] fsEncTempKeyLength = BitConverter.GetBytes(encryptedTempKey.Length);
                    fsOutFile.Write(fsEncTempKeyLength, 0, fsEncTempKeyLength.Length);
                    
                    fsOutFile.Write(encryptedTempKey, 0, encryptedTempKey.Length);


                    byte[] fsIvLength = BitConverter.GetBytes(iv.Length);
                    fsOutFile.Write(fsIvLength, 0, fsIvLength.Length);

                    fsOutFile.Write(iv, 0, iv.Length);


                    byte[] fsShadowFileLength = BitConverter.GetBytes(fsInFile.Length);
                    fsOutFile.Write(fsShadowFileLength, 0, fsShadowFileLength.Length);
                    

                    // Each 4096-byte read (the last one may be shorter) is encrypted on its own
                    // with the temporary handle, and the ciphertexts are written one after
                    // another. For example, a 10000-byte file is read as 4096, 4096 and 1808.
                    const int readSizeChunk = 4096;
                    byte[] buffer = new byte[readSizeChunk];
                    int nBytes;
                    while ((nBytes = fsInFile.Read(buffer, 0, readSizeChunk)) != 0)
                    {
                        byte[] subBuffer = new byte[nBytes];
                        Array.Copy(buffer, subBuffer, nBytes);
                        byte[] encryptedBuffer = Encrypt(tempKeyHandle, subBuffer);
                        fsOutFile.Write(encryptedBuffer, 0, encryptedBuffer.Length);
                    }
                }
            }

            return (ClientConstants.SSLErrorCodes.ERROR_SUCCESS);
            }
            finally
            {
                // The temporary handle is always released, on success or failure, which disposes
                // its key material.
                CloseKeyHandle(tempKeyHandle);
            }
        }


        public ClientConstants.SSLErrorCodes DecryptFileToFile(int keyHandle, string inFile, string outFile)
        {
            if (!AgentEnvironmentUtils.DevMode)
            {
                throw new SecurityLayerException("The method or operation is not implemented.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }
            File.Copy(inFile, outFile);

            return ClientConstants.SSLErrorCodes.ERROR_SUCCESS;
        }


        public byte[] GetObjectIdFromFile(string encryptedFilePath)
        {
            throw new SecurityLayerException("The method or operation is not implemented.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
        }


        private void _StoreKeys()
        {
            // Create truncates any existing file, so every call writes the whole dictionary again.
            using (Stream stream = File.Open(KEYS_FILE, System.IO.FileMode.Create))
            {
                BinaryFormatter bFormatter = new BinaryFormatter();
                bFormatter.Serialize(stream, _keys);
                stream.Close();
            }
        }

        /// <summary>
        /// The lock covers only the lookup; the returned algorithm object is then used outside it.
        /// </summary>
        private HandleInfo GetHandle(int handle)
        {
            HandleInfo keyHandle = null;
            lock (_handles)
            {
                if (!_handles.TryGetValue(handle, out keyHandle))
                {
                    throw new SecurityLayerException("The handle doesn't exist.", null, ClientConstants.SSLErrorCodes.ERROR_INVALID_PARAMS);
                }
            }
            return keyHandle;
        }
        
        private int _CreateNewHandle(Object encryptionAlgorithm, ClientConstants.SSLKeyTypes keyType)
        {
            HandleInfo keyHandle = new HandleInfo(encryptionAlgorithm, keyType);
            int newHandle = 0;
            lock (_handles)
            {
                // Probes forward from the last number issued and wraps from Int32.MaxValue to 0.
                // Example: handles {0,1} and _lastHandle 1, so 1 is taken, 2 is free and 2 is
                // returned. The counter stays on the issued number, so the next call first moves
                // past it.
                while (_handles.ContainsKey(_lastHandle))
                {
                    if (Int32.MaxValue == _lastHandle)
                    {
                        _lastHandle = 0;
                    }
                    else
                    {
                        _lastHandle++;
                    }
                }
                _handles.Add(_lastHandle, keyHandle);
                newHandle = _lastHandle;
            }
            return newHandle;
        }

        /// <summary>
        /// Supplies the algorithms allowed for temporary keys; AES256 gets zero padding, and
        /// Rijndael and RSA requests throw here.
        /// </summary>
        private SymmetricAlgorithm _GetSymmetricAlgorithm(ClientConstants.SSLEncryptionAlgorithms encryptionAlgorithm)
        {
            SymmetricAlgorithm symAlg;
            switch (encryptionAlgorithm)
            {
                case ClientConstants.SSLEncryptionAlgorithms.TRIPLEDES:
                    symAlg = new TripleDESCryptoServiceProvider();
                    break;
                case ClientConstants.SSLEncryptionAlgorithms.AES256:
                    symAlg = AesCryptoServiceFactory.GetAesImplementation();
                    symAlg.Padding = PaddingMode.Zeros;
                    break;
                case ClientConstants.SSLEncryptionAlgorithms.RC4:
                    symAlg = new RC4();
                    break;
                default:
                    throw new SecurityLayerException("Encryption algorithm is not supported.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }
            return symAlg;
        }

        /// <summary>
        /// AES256 and Rijndael map to the AES256 handle type and TRIPLEDES and RC4 map to
        /// SYMMETRIC; both types pass the symmetric checks in Encrypt, Decrypt and the IV methods.
        /// </summary>
        private ClientConstants.SSLKeyTypes _SSLEncryptionAlgorithmToSSLKeyTypes(ClientConstants.SSLEncryptionAlgorithms encryptionAlgorithm)
        {
            switch (encryptionAlgorithm)
            {
                case ClientConstants.SSLEncryptionAlgorithms.AES256:
                case ClientConstants.SSLEncryptionAlgorithms.Rijndael:
                    return ClientConstants.SSLKeyTypes.AES256;
                case ClientConstants.SSLEncryptionAlgorithms.TRIPLEDES:
                case ClientConstants.SSLEncryptionAlgorithms.RC4:
                    return ClientConstants.SSLKeyTypes.SYMMETRIC;
                default:
                    throw new SecurityLayerException("Encryption algorithm is not supported.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }
        }

        /// <summary>
        /// IV lengths in bytes for temporary keys; they match the block sizes of TripleDES (8) and
        /// AES (16), and RC4 uses 8.
        /// </summary>
        private int _GetSymmetricAlgorithmIVSize(ClientConstants.SSLEncryptionAlgorithms encryptionAlgorithm)
        {
            switch (encryptionAlgorithm)
            {
                case ClientConstants.SSLEncryptionAlgorithms.TRIPLEDES:
                    return TRIPLEDES_IV_SIZE;
                case ClientConstants.SSLEncryptionAlgorithms.RC4:
                    return RC4_IV_SIZE;
                case ClientConstants.SSLEncryptionAlgorithms.AES256:
                    return AES256_IV_SIZE;
                default:
                    throw new SecurityLayerException("Encryption algorithm is not supported.", null, ClientConstants.SSLErrorCodes.ERROR_NOT_SUPPORTED);
            }
        }

    }
}
