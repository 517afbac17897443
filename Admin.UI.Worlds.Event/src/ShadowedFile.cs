using System;
using System.IO;
using System.Security.Cryptography;
using Caltavex.Common;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Events;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils;
using static Caltavex.Utils.CompressionUtils;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
    /// <summary>
	/// Shadowed file info
	/// </summary>
	public class ShadowedFile
	{
		/// <summary>
		/// Both flags stay false until Download reads the first part.
		/// </summary>
		private bool isEncrypted_;
		private bool isCompressed_;
        private Guid repositoryId_;
        private String filePath_;
		private readonly IEventReaderClient eventReader_;
        private String shadowUid_;

        #region Construction

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="shadowUid">Shadowing unique id (including file name)</param>
        /// <param name="eventClient">event reader object</param>
        public ShadowedFile(String shadowUid, IEventReaderClient eventClient)
        {
            shadowUid_ = shadowUid;
            eventReader_ = eventClient;
        }

        #endregion

        #region Properties

        /// <summary>
		/// File encrypted 
		/// </summary>
		public bool IsEncrypted
		{
			get {return isEncrypted_;}
		}

		/// <summary>
		/// File compressed 
		/// </summary>
		public bool IsCompressed
		{
			get {return isCompressed_;}
		}

        /// <summary>
        /// Shadowing unique id
        /// </summary>
        public String ShadowUid
        {
            get { return shadowUid_; }
            set { shadowUid_ = value; }
        }

        #endregion

        #region Methods

        /// <summary>
		/// Get shadowed file
		/// </summary>
		/// <param name="outputFilePath">Path of output shadowed file</param>
		public void Download(String outputFilePath)
		{
            // saveIndex is incremented before each call, so the first part requested is index 0.
            const int INITIAL_SAVE_INDEX = -1;
            String sourceComputerName = EnvironmentUtils.GetFullComputerName();
            int saveIndex = INITIAL_SAVE_INDEX;
            bool isLastPart = false;
            // Only the first part's encryption data is used; later parts do not touch it.
            EncryptionData encryptionData = new EncryptionData();
            Stream outputFileStream = null;
            repositoryId_ = Guid.Empty;
            filePath_ = null;

            while (!isLastPart)
            {
                byte[] bytes = null;
                int bytesLength;

                // Guid.Empty with a null path means nothing has been fetched yet. The UID call
                // fills both, so every later part goes through GetShadowedFile with the returned
                // repository and path.
                if (repositoryId_ == Guid.Empty && filePath_ == null)
                {
                    /// First download attempt using shadow UID the shadowing events holds a combination of
                    /// shadow UID and file name to achive a unique identifier thus if both don't exist, the
                    /// file shadow may not be downloadable (version 3.3.8 on, or empty shadow UID)
                    bytes = eventReader_.Reader.GetShadowedFileByUid(shadowUid_, //this will contain shadow UID only if version >= 3.3.6
                                                                     ++saveIndex,
                                                                     out bytesLength,
                                                                     out repositoryId_,
                                                                     out filePath_,
                                                                     out encryptionData,
                                                                     out isLastPart);
                }
                else
                {
                    /// Second try with the legacy method used in Protector version 3.3.7 or older. in this version there is
                    /// no appropriate unique identifier and thus the need to supply the source computer name. in this case
                    /// the file shadow is faily tied to its shadowing event location since we need repository ID and file path.
                    bytes = eventReader_.Reader.GetShadowedFile(repositoryId_,
                                                                filePath_,
                                                                sourceComputerName,
                                                                ++saveIndex,
                                                                out bytesLength,
                                                                out isLastPart);
                }

                /// error in repository?
                if (bytes == null && bytesLength == 0 && outputFileStream == null)
                {
                    // This can only throw before the output stream exists, i.e. on the first part.
                    throw new SOperationAbortedException(Errors.SH_FILE_DOES_NOT_EXIST);
                }

                /// is first part, or any other part (encryption data is only present on first part)
                if (saveIndex == 0)
                {
                    /// we need to get encryption data from first file part, in order to read compression and encryption info
                    SymmetricAlgorithm decryptionAlgorithm = (encryptionData.Key == null) ?
                                                             null :
                                                             CommonCryptoUtils.GetSymmetricAlgorithm(encryptionData);
                    // No key means plain data. This flag also decides whether CreateFileStream_
                    // adds a decryption layer.
                    isEncrypted_ = (decryptionAlgorithm != null);
                    // Both flags must be set before CreateFileStream_, which reads them instead of
                    // its arguments. The first part also starts with DataStart header bytes that
                    // are skipped: 1000 bytes with DataStart 64 writes 936.
                    isCompressed_ = (encryptionData.CompressionAlgorithm != CompressionType.None);

                    /// create output file stream
                    outputFileStream = CreateFileStream_(outputFilePath,
                                                         FileMode.Create,
                                                         decryptionAlgorithm,
                                                         encryptionData.CompressionAlgorithm);

                    /// write to file
                    outputFileStream.Write(bytes, (int)(encryptionData.DataStart), (int)(bytesLength - encryptionData.DataStart));
                }
                else
                /// any other part
                {
                    /// everything in stream was decrypted, no need to pass decryptor and file data start
                    outputFileStream.Write(bytes, 0, bytesLength);
                }
            }

            // Only the outermost stream is held, so it is the one closed, once, after the last
            // part.
            outputFileStream.Close(); /// close file stream, last part was read into the file
		}

        /// <summary>
        /// Decryption is the outer layer and the file or decompressing stream the inner one, so
        /// written bytes are decrypted before they are decompressed.
        /// </summary>
        private Stream CreateFileStream_(String targetFilePath, 
                                         FileMode fileMode, 
                                         SymmetricAlgorithm decryptor, 
                                         CompressionType compressionType)
        {
            // Chosen by isCompressed_; compressionType is only passed on to the decompressing
            // stream.
            Stream outputFileStream = isCompressed_ ?
                                      (Stream)new GZipDecompressedFileStream(targetFilePath, fileMode, compressionType) :
                                      (Stream)new FileStream(targetFilePath, fileMode);

            /// allow creation of output stream even if shadowed file is not encrpyted/compressed (magic numbers)
            return isEncrypted_ ?
                   BasicCryptoUtils.GetDecryptionStream(outputFileStream, decryptor) :
                   outputFileStream;
        }

        #endregion
    }
}
