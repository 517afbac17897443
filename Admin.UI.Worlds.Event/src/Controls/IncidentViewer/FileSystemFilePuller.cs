/*
 * Reads an encrypted, compressed item file from a source directory. It decrypts the file with a
 * symmetric algorithm that the constructor sets up once, decompresses it, and wraps the result in
 * a RawBytes backed by a temp-directory repository. GetDataByUid gets the stored file name from
 * GetFileName_, which prefixes a random five-character Guid fragment and retries while that name
 * already exists in the temp directory. ProcessMessage is a standalone helper that runs part of a
 * buffer through any crypto transform.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using Caltavex.Utils;
using Caltavex.Utils.Crypto;
using Caltavex.Common.Events;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Policy.Inspector;
using InspectorEntities = Caltavex.Common.InspectorEntities;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer
{
	/// <summary>
	/// File system based implementation of IFilePuller interface.
	/// Pulls files from the disk, and saves them in a temp directory
	/// </summary>
	public class FileSystemFilePuller : IFilePuller
	{
		/// <summary>
		/// Source directory; each item is read from the file named by its DataId inside it.
		/// </summary>
		private string dirPath_;
        
		private IRawBytesRepository repos_;

		private SymmetricAlgorithm decryptionAlg_;

		private int sizeToSaveInMemory_;

		/// <summary>
		/// GetFileName_ checks for name collisions against this directory.
		/// </summary>
		private string tempDirPath_;

        public FileSystemFilePuller(int sizeToSaveInMemory, string SrcDirPath, string tempDirPath, byte[] symethricKey, byte[] symethricIV)
		{
			// Created first so the repository and collision checks have an existing directory; an
			// existing directory is left as is.
			Directory.CreateDirectory(tempDirPath);
			
			this.dirPath_ = SrcDirPath;

			this.repos_ = new RawBytesFSRepository(tempDirPath);

			this.decryptionAlg_ = AesCryptoServiceFactory.GetAesImplementation();
            // Key and IV are fixed here, so every call to GetDataByUid decrypts with the same
            // settings.
            this.decryptionAlg_.Key = symethricKey;
			this.decryptionAlg_.IV = symethricIV;

			this.sizeToSaveInMemory_ = sizeToSaveInMemory;
			this.tempDirPath_ = tempDirPath;
		}

		#region IFilePuller Members

        public FilePullerResults GetDataByUid(ItemData id, Event ev, out RawBytes bytes)
        {
            bytes = null;

            try
            {
                string tmp = Path.Combine(dirPath_, id.DataId);
				string suggestedFileName = null;
				// The name is built before the existence check, so a missing source file still
				// costs one Guid lookup; without DataLocation the name is only the random prefix.
				if (id.Context.Contains("DataLocation"))
				{
                    suggestedFileName = GetFileName_(id.Context.GetSingleValue("DataLocation"));
				}
				else
				{
                    suggestedFileName = GetFileName_(null);
				}
			
         
                if (File.Exists(tmp))
                {

                    byte[] data = File.ReadAllBytes(tmp);

                    // Decryption must come before decompression, the reverse of how the file was
                    // produced.
                    byte[] decyrptedData = BasicCryptoUtils.DecryptMessage(data, this.decryptionAlg_);
                    decyrptedData = CompressionUtils.DecompressBytes(decyrptedData);

					// Extract object contents from buffer and save to the disk
					bytes = new RawBytes(decyrptedData, this.repos_,
						true, null, suggestedFileName, false);
    					
                    return FilePullerResults.Success;
                }
                else
                {
                    // A missing file is reported as a general failure and bytes stays null.
                    return FilePullerResults.GeneralFailure;
                }
            }
            catch(AccessViolationException)
            {
                
                // Only AccessViolationException maps to AccessDenied; every other exception
                // becomes GeneralFailure.
                return FilePullerResults.AccessDenied;
            }
            catch(Exception )
            {
                return FilePullerResults.GeneralFailure;
            }
        }

		public static byte[] ProcessMessage(byte[] buffer, int offset, int length, ICryptoTransform encryptor)
		{
			using (MemoryStream msTarget = new MemoryStream(length))
			{
				using (CryptoStream csEncryptor = new CryptoStream(msTarget, encryptor, CryptoStreamMode.Write))
				{
					csEncryptor.Write(buffer, offset, length);
					// Closing the CryptoStream writes the final padded block into msTarget, so
					// ToArray must come after it.
					csEncryptor.Close();
                    
					byte[] ret = msTarget.ToArray();
					msTarget.Close();

					return ret;
				}
			}
		}

		#endregion
        public void CleanData()
        {
        }


        public string CurrentTempDir
        {
            get { return tempDirPath_; }
            set { tempDirPath_ = value; }
        }
		
        private string GetFileName_(string name)
		{
			string suggestedName = null;

			if (name != null)
			{
				//Let's look for the 'file name' part of given name.
				// 'name'is represented in Event XML as a path of sub-{folders and\or}{files}
				// Therefore, we should parse it and take only the relevant

				string tmp2 = Path.GetFileName(name);

				// For "a/b/report.doc", whatever Path.GetFileName leaves is cut again after the
				// last '/', giving "report.doc".
				int iSlash = tmp2.LastIndexOf('/');
				if (iSlash < 0)
				{
					suggestedName = tmp2;
				}
				else
				{
					//Remove '/' from the srubstr
					// 1:Substr of the remaining of the name
					// 2. Remove the '/'
					suggestedName = tmp2.Substring(iSlash + 1, tmp2.Length - 1 - iSlash);
				}
			}
			else
			{
				suggestedName = string.Empty;
			}

			// 2. dealing with collision on damn SEC folder, by bring randomness to the file names
			//  -  We always add a unique guid to each file name we extract

            string tmpDir, tmpFile, tmpFileFull;
            // A Guid such as "3f2a9c..." gives the name "3f2a9_report.doc".
            tmpDir = Guid.NewGuid().ToString().Substring(0, 5);
            tmpFile = tmpDir + "_" + suggestedName;
            tmpFileFull = Path.Combine(this.tempDirPath_, tmpFile);

            // Draws new prefixes until the name is unused in the temp directory.
            while (File.Exists(tmpFileFull))
            {
                tmpDir = Guid.NewGuid().ToString().Substring(0, 5);
                tmpFile = tmpDir + "_" + suggestedName;
                tmpFileFull = Path.Combine(this.tempDirPath_, tmpFile);
            }

            // Returns only the file name, not the full path.
            return tmpFile;
        }

    }
}
