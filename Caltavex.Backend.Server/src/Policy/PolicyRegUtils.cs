/*
 * Writes a policy payload and its signature as a registry script under a fixed policy key, in
 * either the per-user or the per-machine hive. GeneratePolicyRegFile checks the file name and
 * creates the file. It then writes the header, the key line, a dword holding the payload length,
 * the payload split into numbered hex values, and the signature. Each value line is written by one
 * of the two private writers, and any file or other failure is rethrown as
 * SOperationAbortedException.
 */
using System;
using System.IO;

using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Policy;
using Caltavex.Common;
using SErrors=Caltavex.Utils.Exceptions.Errors;

namespace Caltavex.Backend.Server.Policy 
{
	/// <summary>	
	/// This class provides tools to manage a .reg file with policy information.
	/// </summary>
	public class PolicyRegUtils
	{
		#region Constants

		private const string _REG_FILE_HEADER = "Windows Registry Editor Version 5.00";

		private const string _POLICY_USER_REGISTRY_KEY = @"[HKEY_CURRENT_USER\SOFTWARE\Policies\Caltavex\Protector_v2]";

		private const string _POLICY_MACHINE_REGISTRY_KEY = @"[HKEY_LOCAL_MACHINE\SOFTWARE\Policies\Caltavex\Protector_v2]";

		public const string PolicySizeKey = "PolicySize";

		public const string PolicyKey = "Policy";

		public const string SignatureKey = "Signature";

		#endregion Constants

		#region NonConstructor

		private PolicyRegUtils()
		{
		}

		#endregion NonConstructor

		#region Public Interface

		/// <summary>
		/// Creates a .reg file that represents a policy data and it s signature
		/// </summary>
		/// <param name="payload">policy data</param>
		/// <param name="regFileName">the name of the .reg file to be created.</param>
		/// <param name="signature">the signature</param>
		public static 
		void GeneratePolicyRegFile(string regFileName, byte[] payload, byte[] signature, 
									bool userSection)
		{
			// This check runs before the try block, so its exception is not wrapped again by the
			// catch clauses below.
			if (!regFileName.EndsWith(@".reg"))
				throw new SOperationAbortedException(SErrors.ERR_BAD_FILE_NAME, regFileName);	
			
			try
			{
				FileInfo regFileInfo = FileUtils.GetFileInfo(regFileName);

				int chunkSize = ClientConstants.POLICY_CHUNK_SIZE;

				// Ceiling division: if the chunk size were 1000, a 2500-byte payload gives 2 + 1 =
				// 3 chunks, while an empty payload gives none, so only PolicySize 0 is written.
				int numOfChunks = (payload.Length / chunkSize)
								+ (payload.Length % chunkSize == 0 ? 0 : 1);
	
				// Open a writer to the .reg file.
				using (FileStream fileStream = regFileInfo.Open(FileMode.Create, FileAccess.Write, FileShare.None))
				{
					using (TextWriter tw = new StreamWriter(fileStream))
					{
						// Write the header and an empty line.
						tw.WriteLine(_REG_FILE_HEADER);
						tw.WriteLine();

						// Write the key.
						tw.WriteLine(userSection ? _POLICY_USER_REGISTRY_KEY : _POLICY_MACHINE_REGISTRY_KEY);
						tw.WriteLine();

						// Write the policy data.
						_WriteRegistryDwordValue(tw, PolicySizeKey, payload.Length);

						int readLength = payload.Length;
						for (int i = 0; i < numOfChunks; i++)
						{
							// Value names are numbered from 1 (Policy1, Policy2, ...); with 2500
							// bytes and a chunk size of 1000, readLength goes 2500, 1500, 500, so
							// the chunk lengths are 1000, 1000, 500.
							_WriteRegistryHexValue(tw, PolicyKey + (i + 1), payload, i * chunkSize, 
								Math.Min(chunkSize, readLength));
							tw.WriteLine();
							tw.WriteLine();
							readLength -= chunkSize;
						}

						// Write the signature.
						tw.WriteLine();
						// The signature is written whole as a single hex value and is not split
						// into chunks.
						_WriteRegistryHexValue(tw, SignatureKey, signature, 0, signature.Length);
						tw.WriteLine();
	
						// Close the writer.
						tw.Close();
					}
					fileStream.Close();
				}
			}
			catch (FileUtils.BadFileNameException ex)
			{
				throw new SOperationAbortedException(ex, SErrors.ERR_BAD_FILE_NAME, regFileName);
			}
			catch (IOException ex)
			{
				throw new SOperationAbortedException(ex, SErrors.ERR_FILE_IO_ERROR, regFileName);
			}
			catch (Exception ex)
			{
				// Any other failure is reported as unknown; the inner exception is kept but the
				// file name is not.
				throw new SOperationAbortedException(ex, SErrors.ERR_UNKNOWN);
			}
		}

		private static 
		void _WriteRegistryDwordValue(TextWriter tw, string name, int value)
		{
			// X8 prints the value as eight hex digits, so 2500 becomes 000009C4.
			tw.WriteLine("\"{0}\"=dword:{1:X8}", name, value);
		}

		private static
		void _WriteRegistryHexValue(TextWriter tw, string name, byte[] value, int offset, int length)
		{
			// No newline is written here, so the caller ends each value line itself.
			tw.Write("\"{0}\"=hex:", name);
			// With a length of 0 only the name and "hex:" are written; otherwise the bytes appear
			// as two-digit hex separated by commas, such as 0A,FF.
			if (length > 0)
			{
				tw.Write(value[offset].ToString("X2"));
				for (int i = offset + 1; i < offset + length; i++)	
					tw.Write(",{0}", value[i].ToString("X2"));
			}
		}

		#endregion Public Interface
	}
}
