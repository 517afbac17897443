/*
 * Declares key storage and cryptographic operations: keys are set, kept, generated or opened by
 * EncryptionKeyIndexes slot, and OpenKey yields an int handle that the encrypt, decrypt, IV,
 * signing and file calls take, with CloseKeyHandle taking it at the end.
 */
using Caltavex.Utils;
using static Caltavex.Common.ClientConstants;

namespace Caltavex.Backend.Agent.Controller.SecurityLayer
{
	/// <summary>
	/// Indexes 0 through 6 follow declaration order, while Test is fixed at 100, so inserting a
	/// member renumbers the later implicit slots but not Test.
	/// </summary>
	public enum EncryptionKeyIndexes :int
	{
		ProtectorPolicySignatureKey,
		ProtectorPolicyEncryptionKey,
		EventsPublicKey,
		PolicyServerSymmetricKey,		
		FileRepositoryMetadataSymmetricKey,
		DBInfoSymmetricKey,
		ProtectorPolicySignatureVerificationKey, 
		Test = 100
	}

	public interface ISecurityLayer
	{
		void Init(string storagePath, string storageName);
		byte[] GetObjectIdFromFile (string encryptedFilePath);
		void SetKey(string keyValue, SSLKeyTypes keyType, EncryptionKeyIndexes index);
		void PreserveKey(SSLKeyTypes keyType, EncryptionKeyIndexes index, string item);
		void GenerateKey(SSLKeyTypes keyType, EncryptionKeyIndexes keyIndex);
		int OpenKey(EncryptionKeyIndexes keyIndex, SSLEncryptionAlgorithms encryptionAlgorithm);
		void CloseKeyHandle(int keyHandle);
		byte[] Encrypt(int keyHandle, byte[] data);
		byte[] Decrypt(int keyHandle, byte[] encryptedBuffer);
		void GenerateIV(int keyHandle);
		void SetIV(int keyHandle, byte[] IV);
		byte[] GetIV(int keyHandle, int IVSize);
		byte[] HashAndSign(int keyHandle, byte[] dataBuffer, SSLHashTypes hashType);
		SSLErrorCodes VerifySignature(int keyHandle, byte[] dataBuffer, SSLHashTypes hashType, byte[] signature);
		/// <summary>
		/// tempKeyhandle is ref, so the caller must initialise it and the method may replace it
		/// with a new handle.
		/// </summary>
		byte[] GenerateTempKey(SSLEncryptionAlgorithms encryptionAlgorithm, int publicKeyHandle, ref int tempKeyhandle );
		SSLErrorCodes EncryptFileToFile(int keyHandle, string inFile, string outFile);
		SSLErrorCodes EncryptFileWithEmbeddedKeys(byte[] guid, byte guidLength, int encryptionAlgorithm, int keyHandle, string inFile, string outFile);
		SSLErrorCodes DecryptFileToFile(int keyHandle, string inFile, string outFile);
	}
}
