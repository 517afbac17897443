/*
 * Wraps the native SecurityLayer.dll so managed code can initialise a key store, create and open
 * keys, encrypt and decrypt buffers and files, manage IVs, and sign or verify data. Most public
 * methods check their arguments first. They then pass a lambda to CatchAndRetryOnError_; the
 * lambda makes the native call and turns a non-OK status into SecurityLayerException. On any
 * failure the helper resets the storage directory's ACL and runs the lambda once more. Outputs of
 * variable size use two calls: the first reports the size needed, the second fills a buffer of
 * that size. Multi-step and file calls on a key handle lock a per-handle object, and Init should
 * run first because it records the directory that the permission reset works on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using static Caltavex.Common.ClientConstants;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.SecurityLayer
{
	/// <summary>
	/// Implements ISecurityLayer. Keys are referred to by integer handles that come from OpenKey
	/// and GenerateTempKey, and each instance keeps its own lock table and storage directory.
	/// </summary>
	public class SecurityLayerWrapper : ISecurityLayer
    {
        /// <summary>
        /// Starts with an empty lock table. storageDir_ stays null until Init runs; before that,
        /// the permission reset fails inside its own catch and the retry still goes ahead.
        /// </summary>
        public SecurityLayerWrapper()
        {
            _lockObjs = new Dictionary<int, object>();
        }

		/// <summary>
		/// Both arguments must be non-empty. They are combined into the storage directory path and
		/// are also passed separately to the native Init.
		/// </summary>
		public void Init(string storagePath, string storageName)
		{
			ArgumentGuard.NotNullOrEmpty(storagePath, "storagePath");	
			ArgumentGuard.NotNullOrEmpty(storageName, "storageName");	

			// storageDir_ is set before the native call so that, if Init fails, the permission
			// reset has a directory to work on before the second attempt. Void operations give the
			// generic helper a lambda that returns 0, which the caller ignores.
			CatchAndRetryOnError_<int>("Init", () => { storageDir_ = new DirectoryInfo(Path.Combine(storagePath, storageName));
                                                       var res = (SSLErrorCodes) Interop.Init(storagePath, storageName);
				                                       if (res != SSLErrorCodes.SSL_ERROR_OK)
					                                       throw new SecurityLayerException("Init returned an error", null, res);
				                                       return 0; });
		}

        /// <summary>
        /// Reads the ID stored in an encrypted file with two native calls. It does not go through
        /// the retry helper, so a native failure comes back as null instead of an exception.
        /// </summary>
        public byte[] GetObjectIdFromFile(string encryptedFilePath)
        {
        	int iIDLength = 0;            

            // First call gets Embedded Key Guid Length
			IntPtr id = IntPtr.Zero;                              
			// With a zero pointer the native side is expected to answer BUFFER_OVERFLOW and put
			// the needed length in iIDLength. Any other status, including OK, makes the method
			// return null.
			if(((SSLErrorCodes)Interop.GetObjectIdFromFile(id, ref iIDLength, encryptedFilePath)) != SSLErrorCodes.SSL_ERROR_BUFFER_OVERFLOW)
				return null;

			// Second Call allocates memory, then gets the Guid
			id = Marshal.AllocHGlobal(iIDLength);	
            try
			{ 
				if (Interop.GetObjectIdFromFile(id, ref iIDLength, encryptedFilePath) != (int)SSLErrorCodes.SSL_ERROR_OK)
					return null;

				byte[] bytes = new byte[iIDLength];
				// Copies iIDLength bytes, using the length as the second call left it.
				Marshal.Copy(id, bytes, 0, iIDLength);
				return bytes;
			}       	
            finally
			{
				// free memory
				Marshal.FreeHGlobal(id);   
			}
        } 

        /// <summary>
        /// Stores a key value of the given type at the given index. keyValue must be non-empty and
        /// is marshalled as a UTF-16 string.
        /// </summary>
        public void SetKey(string keyValue, SSLKeyTypes keyType, EncryptionKeyIndexes index)
        {
            ArgumentGuard.NotNullOrEmpty(keyValue, "keyValue");	

            CatchAndRetryOnError_<int>("SetKey", () => { var res = (SSLErrorCodes) Interop.SetKey(keyValue, (int) keyType, (int) index);
                                                         if (res != SSLErrorCodes.SSL_ERROR_OK)
                                                             throw new SecurityLayerException("SetKey returned an error", null, res);
                                                         return 0; });
        }

        /// <summary>
        /// item must be non-empty. A non-OK status throws, and the helper retries it once after the
        /// permission reset.
        /// </summary>
        public void PreserveKey(SSLKeyTypes keyType, EncryptionKeyIndexes index, string item)
        {
            ArgumentGuard.NotNullOrEmpty(item, "item");	
            
            CatchAndRetryOnError_<int>("PreserveKey", () => { var res = (SSLErrorCodes) Interop.PreserveKey((int) keyType, (int) index, item);
                                                              if (res != SSLErrorCodes.SSL_ERROR_OK)
                                                                  throw new SecurityLayerException("PreserveKey returned an error", null, res);
                                                              return 0; });
        }

        /// <summary>
        /// Takes no argument checks; the enum values reach the native side as plain ints. If the
        /// first attempt fails, the whole generation runs a second time after the permission reset.
        /// </summary>
        public void GenerateKey(SSLKeyTypes keyType, EncryptionKeyIndexes keyIndex)
        {
            CatchAndRetryOnError_<int>("GenerateKey", () => { var res = (SSLErrorCodes) Interop.GenerateKey((int) keyType, (int) keyIndex);
                                                              if (res != SSLErrorCodes.SSL_ERROR_OK)
                                                                  throw new SecurityLayerException("GenerateKey returned an error", null, res);
                                                              return 0; });
        }

        /// <summary>
        /// Returns a handle for the handle-based methods below, which accept any value of zero or
        /// more.
        /// </summary>
        public int OpenKey(EncryptionKeyIndexes keyIndex, SSLEncryptionAlgorithms encryptionAlgorithm)
        {
            return CatchAndRetryOnError_<int>("OpenKey", () => { int keyHandle = 0;
				                                                 var res = (SSLErrorCodes) Interop.OpenKey((int) keyIndex, (int) encryptionAlgorithm, ref keyHandle);
				                                                 if (res != SSLErrorCodes.SSL_ERROR_OK)
					                                                throw new SecurityLayerException("OpenKey returned an error", null, res);
				                                                 // A negative handle counts as failure even when the
				                                                 // status is OK, which keeps the rule in
				                                                 // _ValidateHandleArgument that handles are never
				                                                 // below zero.
				                                                 if (keyHandle < 0)
					                                                throw new SecurityLayerException("OpenKey return an invalid handle: " + keyHandle, null, SSLErrorCodes.SSL_ERROR_UNKNOWN);
				   
				                                                 return keyHandle; 
			                                                 });
        }

        /// <summary>
        /// Does not go through the retry helper, so a failure is wrapped once with
        /// SSL_ERROR_UNKNOWN and never retried. The handle's entry in _lockObjs stays after the
        /// close.
        /// </summary>
        public void CloseKeyHandle(int keyHandle)
        {
            _ValidateHandleArgument( keyHandle );
			
			try
			{
                Interop.CloseKeyHandle(keyHandle);
            }
			catch (Exception ex)
			{
				throw new SecurityLayerException("CloseKeyHandle threw an exception", ex, SSLErrorCodes.SSL_ERROR_UNKNOWN);
			}
        }

        /// <summary>
        /// Encrypts a byte array with two native calls under the handle's lock. Example: for 10
        /// bytes of data the first call might report 16. A 16-byte unmanaged buffer then gets the
        /// 10 plaintext bytes, the second call is told 10 bytes of data and 16 of capacity, and all
        /// 16 bytes are returned.
        /// </summary>
        public byte[] Encrypt(int keyHandle, byte[] data)
        {
			_ValidateHandleArgument( keyHandle );
			// Declared outside the lambda, so a retry sees the value left by the first attempt.
			// The finally resets it to zero after freeing, so the second attempt cannot free the
			// same block again.
			IntPtr bufferPtr = IntPtr.Zero;
            return CatchAndRetryOnError_<byte[]>("Encrypt", () => {
				try
				{
                    // A null data array throws here; the helper retries once and then wraps the
                    // NullReferenceException as SecurityLayerException.
                    int dataLen = data.Length;
					// The lock covers both native calls, so another thread using the same handle
					// cannot run between the size query and the encryption.
					lock(_GetLockObj( keyHandle ))
					{
						// Size query: dataLen goes in as the plaintext length with no buffer and
						// zero capacity, and comes back as the size the encrypted output needs.
						var res = (SSLErrorCodes)Interop.Encrypt(keyHandle, IntPtr.Zero, ref dataLen, 0);
						if(res != SSLErrorCodes.SSL_ERROR_OK)
							throw new SecurityLayerException("First call to Encrypt (with empty parameters) failed", null, res);
						
					if(dataLen == 0)
						throw new SecurityLayerException("First call to Encrypt (with empty parameters) failed, expected encrypted buffer size is zero", null, SSLErrorCodes.SSL_ERROR_UNKNOWN);

					// The encrypted size must be at least the plaintext size, because the
					// plaintext is copied into this same buffer, which the native call then
					// encrypts in place.
					if(dataLen < data.Length)
						throw new SecurityLayerException("Bad result from first call to Encrypt, expected encrypted buffer size is smaller than original buffer", null, SSLErrorCodes.SSL_ERROR_UNKNOWN);

                    bufferPtr = Marshal.AllocHGlobal(dataLen);
					if (bufferPtr == IntPtr.Zero)
						throw new SecurityLayerException("Failed to allocate memory for encrypted buffer", null, SSLErrorCodes.SSL_ERROR_HEAP_ERROR);  
						
					Marshal.Copy(data, 0, bufferPtr, data.Length);

					// curDataSize carries the plaintext length, while dataLen gives the native
					// side the buffer's full capacity.
					int curDataSize = data.Length;
					res = (SSLErrorCodes)Interop.Encrypt(keyHandle, bufferPtr, ref curDataSize, dataLen);
					if(res != SSLErrorCodes.SSL_ERROR_OK)
                       throw new SecurityLayerException("Second call to Encrypt (with real parameters) failed", null, res);
						
                    var encryptedBuffer = new byte[dataLen];
                    // Copies dataLen bytes, which is the size from the first call.
                    Marshal.Copy(bufferPtr, encryptedBuffer, 0, dataLen);

                    return encryptedBuffer;
				 	} //lock
				}
				finally     
            	{
					// An exception thrown here while freeing replaces any exception already
					// propagating from the try block.
					try
					{
						if(bufferPtr != IntPtr.Zero)
						{
						    Marshal.FreeHGlobal(bufferPtr);
						    bufferPtr = IntPtr.Zero;
						}
					}
					catch (Exception ex)
					{
						throw new SecurityLayerException("Failed to free memory allocated for encryption buffer!", ex, SSLErrorCodes.SSL_ERROR_HEAP_ERROR);
					}
            	}
			}); 
        }


        /// <summary>
        /// Decrypts in place: the ciphertext is copied into an unmanaged buffer of the same size,
        /// and the native call overwrites it and sets bufferLen to the plaintext length. Example:
        /// 32 bytes of ciphertext with a reported length of 20 give a 20-byte result.
        /// </summary>
        public byte[] Decrypt(int keyHandle, byte[] encryptedBuffer)
        {
			_ValidateHandleArgument( keyHandle );
            return CatchAndRetryOnError_<byte[]>("Decrypt", () => {
				// Unlike in Encrypt, the pointer is local to the lambda, so each attempt allocates
				// and frees its own buffer.
				var bufferPtr = IntPtr.Zero;
				try
				{
                var bufferLen = encryptedBuffer.Length;
					bufferPtr = Marshal.AllocHGlobal(bufferLen);
					if (bufferPtr == IntPtr.Zero)
						throw new SecurityLayerException("Failed to allocate memory for decrypted buffer", null, SSLErrorCodes.SSL_ERROR_HEAP_ERROR);

					Marshal.Copy(encryptedBuffer, 0, bufferPtr, bufferLen);

					// Only the native call is locked; allocation and copying stay outside the lock
					// because this buffer belongs to one call alone.
					lock(_GetLockObj( keyHandle ))
					{
						var res =  (SSLErrorCodes)Interop.Decrypt(keyHandle, bufferPtr, ref bufferLen);

						if(res != SSLErrorCodes.SSL_ERROR_OK)
							throw new SecurityLayerException("Call to Decrypt failed", null, res);
					}

					// A zero or negative output length counts as failure, so an empty plaintext is
					// never returned.
					if(bufferLen < 1)
					    throw new SecurityLayerException("Call to Decrypt failed, return decrypted buffer size is: " + bufferLen, null, SSLErrorCodes.SSL_ERROR_UNKNOWN);	

					var decryptedBuffer = new byte[bufferLen];
					Marshal.Copy(bufferPtr, decryptedBuffer, 0, bufferLen);

					return decryptedBuffer;
				}
				finally
				{
					if (bufferPtr != IntPtr.Zero)
					{
						try
						{
							Marshal.FreeHGlobal(bufferPtr);
						}
						catch (Exception ex)
						{
							throw new SecurityLayerException("Failed to free buffer used for decryption", ex, SSLErrorCodes.SSL_ERROR_HEAP_ERROR);
						}
					}
				}
			}); 
        }

        /// <summary>
        /// Asks the native side to create an IV for the handle. The IV methods take no per-handle
        /// lock.
        /// </summary>
        public void GenerateIV(int keyHandle)
        {
            _ValidateHandleArgument(keyHandle);
			
			CatchAndRetryOnError_<int>("GenerateIV", () => { var res = (SSLErrorCodes) Interop.GenerateIV(keyHandle);
															 if (res != SSLErrorCodes.SSL_ERROR_OK)
															 	throw new SecurityLayerException("GenerateIV returned an error", null, res);
															 return 0; });
        }


        /// <summary>
        /// IV must be non-null and non-empty; it is passed to the native side together with its
        /// length.
        /// </summary>
        public void SetIV(int keyHandle, byte[] IV)
        {
            _ValidateHandleArgument(keyHandle);
            if (IV == null)
				throw new ArgumentNullException("IV");
            if (IV.Length == 0)
				throw new ArgumentException("IV is empty", "IV");

			CatchAndRetryOnError_<int>("SetIV", () => { var res = (SSLErrorCodes) Interop.SetIV(keyHandle, IV, IV.Length);
														if (res != SSLErrorCodes.SSL_ERROR_OK)
															throw new SecurityLayerException("SetIV returned an error", null, res);
														return 0; });
        }

        /// <summary>
        /// The caller chooses IVSize. A new array of that size is filled and returned at that
        /// length, because the native call reports no length back.
        /// </summary>
        public byte[] GetIV(int keyHandle, int IVSize)
        {
            _ValidateHandleArgument(keyHandle);
            if (IVSize <= 0)
				throw new ArgumentException("IVSize is lower or equal to zero", "IVSize");

			return CatchAndRetryOnError_<byte[]>("GetIV", () => { var buffer = new byte[IVSize];
																  // The byte array is pinned during the call, so bytes
																  // written by the native side appear in buffer.
																  var res = (SSLErrorCodes) Interop.GetIV(keyHandle, buffer, buffer.Length);
																  if (res != SSLErrorCodes.SSL_ERROR_OK)
																	  throw new SecurityLayerException("GetIV returned an error", null, res);
																  return buffer; });
        }

        /// <summary>
        /// Signs dataBuffer with the key and the given hash type, using a size query and then a
        /// fill, both inside the handle's lock. dataBuffer must be non-null and non-empty.
        /// </summary>
        public byte[] HashAndSign(int keyHandle, byte[] dataBuffer, SSLHashTypes hashType)
        {
            _ValidateHandleArgument(keyHandle);
            if (dataBuffer == null)
				throw new ArgumentNullException("dataBuffer");
            if (dataBuffer.Length == 0)
				throw new ArgumentException("Given data buffer is empty!", "dataBuffer");

			return CatchAndRetryOnError_<byte[]>("HashAndSign", () => { lock(_GetLockObj( keyHandle ))
																        {
																			var bufferSize = 0;
																			// Passing a null signature buffer makes the native
																			// side report only the signature size, in
																			// bufferSize.
																			var res = (SSLErrorCodes)Interop.HashAndSign(keyHandle,
																		                                                 dataBuffer,
																		                                                 dataBuffer.Length,
																		                                                 (int) hashType,
																		                                                 null,
																		                                                 ref bufferSize);
																			if(res != SSLErrorCodes.SSL_ERROR_OK)
																				throw new SecurityLayerException("HashAndSign returned an error on first call", null, res);
																			if(bufferSize <= 0)
																				throw new SecurityLayerException("HashAndSign return bad signature size on first call: " + bufferSize, null, SSLErrorCodes.SSL_ERROR_UNKNOWN);
															
																			// The returned array has the size reported by the
																			// first call.
																			var buffer = new byte[bufferSize];
																			res = (SSLErrorCodes)Interop.HashAndSign(keyHandle, 
																		                                             dataBuffer,
																		                                             dataBuffer.Length, 
																		                                             (int) hashType,
																		                                             buffer,
																		                                             ref bufferSize);
																        
																			if(res != SSLErrorCodes.SSL_ERROR_OK)
																				throw new SecurityLayerException("HashAndSign returned an error on second call", null, res);

																			return buffer;
															 	        }
															 });
        }

        /// <summary>
        /// Returns the native status and does not throw on a non-OK code, so the caller must check
        /// the result. Only exceptions raised during the call are retried and wrapped, and no
        /// per-handle lock is taken.
        /// </summary>
        public SSLErrorCodes VerifySignature(int keyHandle, byte[] dataBuffer, SSLHashTypes hashType, byte[] signature)
        {
            _ValidateHandleArgument(keyHandle);
            if (dataBuffer == null)
				throw new ArgumentNullException("dataBuffer");
            if (dataBuffer.Length == 0)
				throw new ArgumentException("Given data buffer is empty!", "dataBuffer");
            if (signature == null)
				throw new ArgumentNullException("signature");
            if (signature.Length == 0)
				throw new ArgumentException("Given signature buffer is empty!", "signature");

			return CatchAndRetryOnError_<SSLErrorCodes>("VerifySignature", () => (SSLErrorCodes) Interop. VerifySignature(keyHandle, 
																				  dataBuffer,
																				  dataBuffer.Length,
																				  (int) hashType,
																				  signature,
																				  signature.Length)); 
        
        }

        /// <summary>
        /// Creates a temporary key from the given public key handle. It returns the secured key
        /// bytes and passes the new handle back through tempKeyhandle, using a size query and a
        /// fill without any lock.
        /// </summary>
        public byte[] GenerateTempKey(SSLEncryptionAlgorithms  encryptionAlgorithm, int publicKeyHandle, ref int tempKeyhandle)
        {
			_ValidateHandleArgument(publicKeyHandle);
												
			// dirty hacks to allow enclosure in an anonymous method
			var tempKeyhandleRef = tempKeyhandle; 

			// Both native calls may update tempKeyhandleRef. On a retry the lambda starts from
			// whatever value the failed attempt left in it.
			var ret = CatchAndRetryOnError_<byte[]>("GenerateTempKey", () => { var securedKeySize = 0;
				                                                               var res = (SSLErrorCodes) Interop.GenerateTempKey((int) encryptionAlgorithm,
										                                                                                         publicKeyHandle,
										                                                                                         ref tempKeyhandleRef,
										                                                                                         null,
										                                                                                         ref securedKeySize);
					 															if(res != SSLErrorCodes.SSL_ERROR_OK)
																					throw new SecurityLayerException("GenerateTempKey returned an error on first call", null, res);
																				if(securedKeySize <= 0)
																					throw new SecurityLayerException("GenerateTempKey return bad signature size on first call: " + securedKeySize, null, SSLErrorCodes.SSL_ERROR_UNKNOWN);
															
																				var securedKey = new byte[securedKeySize];
																				res = (SSLErrorCodes) Interop.GenerateTempKey((int) encryptionAlgorithm,
										                                                                      publicKeyHandle,
										                                                                      ref tempKeyhandleRef,
										                                                                      securedKey,
										                                                                      ref securedKeySize);

																				if(res != SSLErrorCodes.SSL_ERROR_OK)
																					throw new SecurityLayerException("GenerateTempKey returned an error on second call", null, res);

																				return securedKey; });
																				
			// Written back only after the helper returns, so if an exception escapes, the caller's
			// tempKeyhandle keeps its original value.
			tempKeyhandle = tempKeyhandleRef;
			return ret;

        }


		/// <summary>
		/// Both paths must be non-null and non-empty. It returns the native status and does not
		/// throw on a non-OK code.
		/// </summary>
		public SSLErrorCodes EncryptFileToFile(int keyHandle, string inFile, string outFile)
		{
			_ValidateHandleArgument(keyHandle);
			if(inFile == null)
				throw new ArgumentNullException("source file location");
			if(inFile.Length == 0)
				throw new ArgumentException("source file location is empty!", "inFile");
			if(outFile == null)
				throw new ArgumentNullException("destination file location");
			if(outFile.Length == 0)
				throw new ArgumentException("destination file location is empty!", "outFile");

			// The native function takes the destination first and the source second, so outFile is
			// passed before inFile.
			return CatchAndRetryOnError_<SSLErrorCodes>("EncryptFileToFile", () => { SSLErrorCodes retValue;
																  					 lock(_GetLockObj( keyHandle ))
																      					retValue = (SSLErrorCodes) Interop.EncryptFileToFile(keyHandle, outFile, inFile);
																 					 return retValue; });
		}

		/// <summary>
		/// guid must be non-null and exactly guidLength bytes long, and guidLength must be above
		/// zero. An empty array with guidLength 0 passes the length-match check and is then
		/// rejected by the zero check.
		/// </summary>
		public SSLErrorCodes EncryptFileWithEmbeddedKeys(byte[] guid, byte guidLength, int encryptionAlgorithm, int keyHandle, string inFile, string outFile)
		{
			_ValidateHandleArgument(keyHandle);
			if(inFile == null)
				throw new ArgumentNullException("source file location");
			if(inFile.Length == 0)
				throw new ArgumentException("source file location is empty!", "inFile");
			if(outFile == null)
				throw new ArgumentNullException("destination file location");
			if(outFile.Length == 0)
				throw new ArgumentException("destination file location is empty!", "outFile");
			if(guid == null)
				throw new ArgumentException("Guid empty!", "Guid");
			if(guid.Length != guidLength)
				throw new ArgumentException("Guid Length does not match!", "Guid");
			if(guidLength == 0)
				throw new ArgumentException("Guid Length is zero!", "GuidLength");

			// encryptionAlgorithm is already an int and is passed unchanged; the paths again go
			// destination first.
			return CatchAndRetryOnError_<SSLErrorCodes>("EncryptFileWithEmbeddedKeys", () => { SSLErrorCodes retValue;
																							  lock(_GetLockObj( keyHandle ))
																								retValue = (SSLErrorCodes)Interop.EncryptFileWithEmbeddedKeys(guid, guidLength, encryptionAlgorithm, keyHandle, outFile, inFile);
															 								  return retValue; });
		}

				
		/// <summary>
		/// Uses the same path checks, per-handle lock and status return as EncryptFileToFile;
		/// outFile is the destination and is passed first.
		/// </summary>
		public SSLErrorCodes DecryptFileToFile(int keyHandle, string inFile, string outFile)
		{
			_ValidateHandleArgument(keyHandle);
			if(inFile == null)
				throw new ArgumentNullException("source file location");
			if(inFile.Length == 0)
				throw new ArgumentException("source file location is empty!", "inFile");
			if(outFile == null)
				throw new ArgumentNullException("destination file location");
			if(outFile.Length == 0)
				throw new ArgumentException("destination file location is empty!", "outFile");

			return CatchAndRetryOnError_<SSLErrorCodes>("DecryptFileToFile", () => { SSLErrorCodes retValue;
																				     lock(_GetLockObj( keyHandle ))
                                                                                        retValue = (SSLErrorCodes)Interop.DecryptFileToFile(keyHandle, outFile, inFile);
                                                                                     return retValue; });
		}


		#region Private Methods

			/// <summary>
			/// Zero counts as a valid handle. Only negative values are rejected, and this happens
			/// before any native call or retry.
			/// </summary>
			private void _ValidateHandleArgument(int handle)
			{
				if(handle < 0)
					throw new ArgumentException("Given key handle value is invalid! Lower than 0.");
			}

			/// <summary>
			/// Creates one lock object per handle value on first use, under a lock on the
			/// dictionary itself, so two threads asking for a new handle at once get the same
			/// object. Entries are never removed.
			/// </summary>
			private object _GetLockObj(int handle)
			{
				lock(_lockObjs)
				{
					if(! _lockObjs.ContainsKey(handle))
						_lockObjs[handle] = new object();

					return _lockObjs[handle];
				}
			}

			#endregion



		#region Directory Permissions Methods

			/// <summary>
			/// status dir is creared and owned by our component( client or agent ).
			/// and is given Full Control permissions
			/// </summary>
			private void SetDirectoryPermissions_()
			{
				// Every failure here is swallowed, including the one from a null storageDir_
				// before Init, so the caller's retry goes ahead anyway.
				try
				{
					// get the required acl, and current user sid
					var security = storageDir_.GetAccessControl();
					// The SID of the process's current Windows identity becomes the owner and the
					// subject of the access rule.
					var sid = WindowsIdentity.GetCurrent(TokenAccessLevels.MaximumAllowed).User;

					// set owner, and full permissions
					security.SetOwner(sid);

					// ResetAccessRule removes the existing rules for this SID and leaves one Allow
					// rule for full control, inherited by both subfolders and files.
					security.ResetAccessRule(new FileSystemAccessRule(sid, 
																	  FileSystemRights.FullControl,
																	  InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
																	  PropagationFlags.None,
																	  AccessControlType.Allow));

					// apply created acl
					storageDir_.SetAccessControl(security);
				}
				catch 
				{
				}
			} 

			/// <summary>
			/// Runs method once; on any exception, including a SecurityLayerException for a non-OK
			/// status, it resets the directory permissions and runs method again. The first
			/// exception is discarded. A SecurityLayerException from the second run is rethrown
			/// unchanged; any other exception is wrapped with methodName and SSL_ERROR_UNKNOWN.
			/// Because the whole lambda is repeated, a native operation may run twice.
			/// </summary>
			private T CatchAndRetryOnError_<T>(string methodName, RetryMethod<T> method)
			{
				try
				{
					return method();
				}
				catch
				{
					SetDirectoryPermissions_();

					try
					{
						return method();
					}
					catch (SecurityLayerException)
					{
						throw;
					}
					catch (Exception ex)
					{
						throw new SecurityLayerException(string.Format("{0} threw an exception", methodName), ex, SSLErrorCodes.SSL_ERROR_UNKNOWN);
					}
				}
			}

        #endregion

        #region DLL Imports

		/// <summary>
		/// P/Invoke declarations for SecurityLayer.dll. Every function except CloseKeyHandle
		/// returns an int status, which the wrapper casts to SSLErrorCodes, and strings marked
		/// LPWStr are marshalled as UTF-16.
		/// </summary>
		private class Interop
		{                                                  
			#region Initialization
				
				[DllImport("SecurityLayer.dll")]
				public static extern int Init([MarshalAs(UnmanagedType.LPWStr)] string storagePath,
											  [MarshalAs(UnmanagedType.LPWStr)] string storageName);

            #endregion Initialization


			#region Keys Related

				[DllImport("SecurityLayer.dll")]
				public static extern int SetKey([MarshalAs(UnmanagedType.LPWStr)] string key,
												int type,
				                              	int keyIndex);

				[DllImport("SecurityLayer.dll")]
				public static extern int PreserveKey(int type,
	                                            	 int keyIndex,
	                                            	 [MarshalAs(UnmanagedType.LPWStr)] string item);

            	[DllImport("SecurityLayer.dll")]
            	public static extern int GenerateKey(int type, 
	                                             	 int keyIndex);

				[DllImport("SecurityLayer.dll")]
				public static extern int OpenKey(int keyIndex,	
												int encryptionAlgorithm,
				                              	ref int keyHandle);

				[DllImport("SecurityLayer.dll")]
				public static extern void CloseKeyHandle(int handle);

				#endregion Keys Related
			
			
			
			#region Encrypt - Decrypt
				/// <summary>
				/// bufferPtr is read and written in place. dataBufferLen goes in as the data length
				/// and comes back as the output size, while nDataSize gives the buffer's capacity,
				/// which is zero for the size query.
				/// </summary>
				[DllImport("SecurityLayer.dll")]
				public static extern int Encrypt(int keyHandle,
				                              	 IntPtr bufferPtr,
				                              	 ref int dataBufferLen,
				                              	 int nDataSize);

				/// <param name="keyHandle"> handle to the key </param>
				/// <param name="pCiphertextDestFile">The file to write the ciphertext to.</param>
				/// <param name="pPlaintextSrcFile">The file that contains the text to encrypt.</param>
				/// <returns>0 if successful, otherwise an error returned from  </returns>
				[DllImport("SecurityLayer.dll")]
				public static extern int EncryptFileToFile(int keyHandle,
				                              	 [MarshalAs(UnmanagedType.LPWStr)] string pCiphertextDestFile,
				                              	 [MarshalAs(UnmanagedType.LPWStr)] string pPlaintextSrcFile);

				/// <param name="guid"> guid to embed in file location </param>
				/// <param name="guidLength"> Embedded Guid length, 16 or less </param>
				/// <param name="keyHandle"> handle to the key </param>
				/// <param name="pCiphertextDestFile">The file to write the ciphertext to.</param>
				/// <param name="pPlaintextSrcFile">The file that contains the text to encrypt.</param>
				/// <returns>0 if successful, otherwise an error returned from  </returns>
				[DllImport("SecurityLayer.dll")]
				public static extern int EncryptFileWithEmbeddedKeys(byte[] guid,
																	 byte guidLength,
																	 int encryptionAlgorithm,
																	 int keyHandle,
																	 [MarshalAs(UnmanagedType.LPWStr)] string pPlaintextDestFile,
																	 [MarshalAs(UnmanagedType.LPWStr)] string pCiphertextSrcFile);

				[DllImport("SecurityLayer.dll")]
				public static extern int Decrypt(int keyHandle,
				                              	 IntPtr dataBuffer,
				                              	 ref int dataBufferLen);

				/// <param name="keyHandle"> handle to the key </param>
				/// <param name="pPlaintextDestFile">The file to write the plaintext to.</param>
				/// <param name="pCiphertextSrcFile">The file that contains the text to decrypt.</param>
				/// <returns>0 if successful, otherwise an error returned from the function.</returns>
				[DllImport("SecurityLayer.dll")]
				public static extern int DecryptFileToFile(int keyHandle,
				                              	 [MarshalAs(UnmanagedType.LPWStr)] string pPlaintextDestFile,
				                              	 [MarshalAs(UnmanagedType.LPWStr)] string pCiphertextSrcFile);
			#endregion Encrypt - Decrypt

        
			#region IV
				[DllImport("SecurityLayer.dll")]
				public static extern int GenerateIV(int keyHandle);

				[DllImport("SecurityLayer.dll")]
				public static extern int SetIV(int keyHandle, 
				                              	byte[] IV,
				                              	int IVLen);
            
				[DllImport("SecurityLayer.dll")]
				public static extern int GetIV(int keyHandle, 
				                              	[MarshalAs(UnmanagedType.LPArray)] byte[] IV,
				                              	int IVSize);
			#endregion IV
        
			#region  Hash - Verify- Sign
				[DllImport("SecurityLayer.dll")]
				public static extern int HashAndSign(int keyHandle, 
				                              	 byte[] dataBuffer,
				                              	 int dataLen,
				                              	 int hashType,
				                              	 [MarshalAs(UnmanagedType.LPArray)] byte[] signatureBuffer,
				                              	 ref int signatureSize);

				[DllImport("SecurityLayer.dll")]
				public static extern int VerifySignature(int keyHandle,
				                              	 byte[] dataBuffer,
				                              	 int dataLen,
				                              	 int hashType,
				                              	 byte[] signatureBuffer,
				                              	 int signatureSize);

				/// <summary>
				/// The wrapper passes a null securedKeyPtr on its first call so that only
				/// securedKeySize is reported.
				/// </summary>
				[DllImport("SecurityLayer.dll")]
				public static extern int GenerateTempKey(int encryptionAlgorithm,
														int pPublicKeyHandle,
														ref int handle,
				                              			[MarshalAs(UnmanagedType.LPArray)] byte[] securedKeyPtr,
				                              			ref int securedKeySize);

            #endregion Hash - Verify- Sign 
        
			#region Embedded Key Methods
				/// <summary>
				/// id is IntPtr.Zero for the length query; idLength is both read and updated.
				/// </summary>
				[DllImport("SecurityLayer.dll")]
				public static extern int GetObjectIdFromFile(IntPtr id, 
				                              			ref int idLength,
				                              			[MarshalAs(UnmanagedType.LPWStr)] string encryptedFilePath);//SSLErrorCodes

					#endregion Embedded Key Methods
		}
		 #endregion DLL Imports

        #region Private Members


        /// <summary>
        /// Delegate with no parameters that produces a result, used by the retry helper for each
        /// lambda.
        /// </summary>
        private delegate T RetryMethod<T>();
		/// <summary>
		/// Lock objects keyed by handle value. The dictionary itself is the lock that guards its
		/// own updates.
		/// </summary>
		private Dictionary<int, object> _lockObjs;
		/// <summary>
		/// Set in Init and read by SetDirectoryPermissions_; it is null before Init.
		/// </summary>
		private DirectoryInfo storageDir_;

        #endregion Private Members
    }
}
