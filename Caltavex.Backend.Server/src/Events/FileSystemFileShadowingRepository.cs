/*
 * Stores, reads and prunes shadow copies of files under a repository directory, in folders laid
 * out by creation time as year\month\day and so on down to the configured depth. Init must run
 * first. Write, Read and both Delete overloads also need the tracer, process id, path limit, chunk
 * size and depth entries from the additional config. Write compares the repository's encryption
 * and compression settings with the incoming EncryptionData, layers the matching streams over the
 * file, and updates that EncryptionData through ref so it describes the stored bytes. File-system
 * work runs under the impersonator built from the configured account.
 */
#region Using Directives

 using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Xml;

#endregion

namespace Caltavex.Backend.Server.Events
{
	#region FileSystemFileShadowingRepository
	public class FileSystemFileShadowingRepository : IFileShadowingRepository
	{
		private static readonly string SHORT_DATE_PATTERN = string.Format("{0}/{1}/{2}", "yyyy", "MM", "dd");
		private static readonly string SHORT_TIME_PATTERN = string.Format("{0}:{1}:{2}", "HH", "mm", "ss");

		private const string ENCRYPTION_EXTENSION = ".enc";
		private const string COMPRESSION_EXTENSION = ".gz";
		private const string INFO_FILE_NAME = "reposinfo.xml";
		/// <summary>
		/// These two formats assemble, from path tokens, the "year/month/day hour:minute:second"
		/// string that the patterns in dateTimeFormat_ parse.
		/// </summary>
		private const string DATE_FORMAT = "{0}/{1}/{2}";
		private const string TIME_FORMAT = "{0}:{1}:{2}";

		private Guid id_;
		private string location_;
		private DateTimeFormatInfo dateTimeFormat_;
		private string globalProcessId_;
		private Tracer tracer_;
		private WindowsUserImpersonator impersonator_;
		private bool initialized_ = false;
		private bool additionalConfigValid_ = false;
		private bool compression_ = false;
		private bool encryption_ = false;
		private bool enableStreamChanges_ = false;
		private int maxPathLength_;
		private int maxChunkSize_;		// chunk size in bytes
		/// <summary>
		/// Depth of the date folder tree, from Year down to Second. The Millisecond default falls
		/// to the default branch of both depth switches, which throws ArgumentException.
		/// </summary>
		private TimeUnits depthResolution_ = TimeUnits.Millisecond;

		/// <summary>
		/// Guards reads and writes of active_ and full_.
		/// </summary>
		private object stateLock_ = new object();
		private bool active_;
		private bool full_;
		private bool writable_;

		public FileSystemFileShadowingRepository()
		{
			dateTimeFormat_ = new DateTimeFormatInfo();
			dateTimeFormat_.ShortDatePattern = SHORT_DATE_PATTERN;
			dateTimeFormat_.ShortTimePattern = SHORT_TIME_PATTERN;
		}

		#region IFileShadowingRepository Members

		public Guid Id
		{
			get
			{
				CheckIfInitialized_();
				return id_;
			}
		}

		public bool Active
		{
			get
			{
				lock (stateLock_) { return active_; }
			}
			set
			{
				lock (stateLock_) { active_ = value; }
			}
		}

		public bool Full
		{
			get
			{
				lock (stateLock_) { return full_; }
			}
			set
			{
				lock (stateLock_) { full_ = value; }
			}
		}

		public string Location
		{
			get
			{
				CheckIfInitialized_();
				return location_;
			}
		}

		public bool Writable
		{
			get
			{
				return writable_;
			}
			set
			{
				writable_ = value;
			}
		}

		public void Init(FileShadowingRepositoryConfiguration config, IDictionary additionalConfig)
		{
			if (initialized_)
				throw new InvalidOperationException("Instance already initialized");

			if (null == config)
				throw new ArgumentNullException("config");
			if (null == additionalConfig)
				throw new ArgumentNullException("additionalConfig");

			id_ = config.Id;
			location_ = config.Location;
			compression_ = config.Compression;
			encryption_ = config.Encryption;
			// When the endpoint settings are used, no stream changes are made and Write stores the
			// bytes exactly as received.
			enableStreamChanges_ = !config.UseEndpointSettings;
			writable_ = config.Enabled;
			// This is set before the additional config is read, so Id, Location and the methods
			// that only call CheckIfInitialized_ accept an incomplete additional config.
			initialized_ = true;

			// Write, Read and Delete need all five entries. Each entry that is present is still
			// applied on its own below.
			if (additionalConfig.Contains(FileShadowingConfigItems.Tracer) &&
				additionalConfig.Contains(FileShadowingConfigItems.GlobalProcessIdString) &&
				additionalConfig.Contains(FileShadowingConfigItems.MaxPathLengthInt32) &&
				additionalConfig.Contains(FileShadowingConfigItems.MaxReadBufferInBytesInt32) &&
				additionalConfig.Contains(FileShadowingConfigItems.DepthResolutionTimeUnits))
			{
				additionalConfigValid_ = true;
			}

			// When no tracer entry is supplied, a class-level tracer from TracerFactory is used
			// instead.
			if (additionalConfig.Contains(FileShadowingConfigItems.Tracer))
				tracer_ = additionalConfig[FileShadowingConfigItems.Tracer] as Tracer;
			else
				tracer_ = TracerFactory.GetTracer(typeof(FileSystemFileShadowingRepository));

			string domain, user;
			string username = config.Username;
			string password = config.Password;
			// The configured username is split into domain and user for the impersonator, which
			// every file-system method below activates.
			Win32PrincipalUtils.ParseWindowsUniquePrincipalName(username, out domain, out user);
			impersonator_ = new WindowsUserImpersonator(user, domain, password);

			if (additionalConfig.Contains(FileShadowingConfigItems.DepthResolutionTimeUnits))
				depthResolution_ = (TimeUnits)additionalConfig[FileShadowingConfigItems.DepthResolutionTimeUnits];
			if (additionalConfig.Contains(FileShadowingConfigItems.GlobalProcessIdString))
				globalProcessId_ = additionalConfig[FileShadowingConfigItems.GlobalProcessIdString].ToString();
			if (additionalConfig.Contains(FileShadowingConfigItems.MaxPathLengthInt32))
				maxPathLength_ = (int)additionalConfig[FileShadowingConfigItems.MaxPathLengthInt32];
			if (additionalConfig.Contains(FileShadowingConfigItems.MaxReadBufferInBytesInt32))
				maxChunkSize_ = (int)additionalConfig[FileShadowingConfigItems.MaxReadBufferInBytesInt32];
		}
		#endregion

		/// <summary>
		/// Sanitizes the extension and returns it empty when it is longer than 10 characters, so an
		/// oversized extension cannot lengthen the stored path; a 12-character result gives an
		/// empty string.
		/// </summary>
		private static string GetNormalizedExtension_(string fileName)
		{
			string extension = FileUtils.GetFileExtension(fileName);

			extension = FileUtils.GetSafeFilename(extension);
			if (extension.Length > 10)
			{
				return string.Empty;
			}
			return extension;
		}

		private void CheckIfInitialized_()
		{
			if (!initialized_)
				throw new InvalidOperationException("Instance must be properly initialized");
		}

		private void CheckIfAdditionalConfigValid_()
		{
			if (!additionalConfigValid_)
				throw new InvalidOperationException("Instance must be properly initialized");
		}

		/// <summary>
		/// Write, Read and both Delete overloads use this stricter check.
		/// </summary>
		private void CheckIfFullyConfigured_()
		{
			CheckIfInitialized_();
			CheckIfAdditionalConfigValid_();
		}

		/// <summary>
		/// Stores array, starting at fileEncryptionData.DataStart, as a new file and returns its
		/// repository-relative path and stored size. fileEncryptionData comes back describing how
		/// the stored bytes are encrypted and compressed, with DataStart reset to 0.
		/// </summary>
		public FileShadowInfo Write(string fileName, DateTime creationTimeGMT, byte[] array, ref EncryptionData fileEncryptionData)
		{
			// Captured before ConstructFilePathForWrite_ replaces fileName through ref, so the
			// error log names the caller's file.
			string originalFileName = FileUtils.GetFileName(fileName);

			try
			{
				CheckIfFullyConfigured_();

				// Determine whether we need to make changes to the written stream according
				// to the connection settings and the data's current encryption state
				StreamChanges changes = GetStreamChanges_(ref fileEncryptionData);

				string extension = GetNormalizedExtension_(fileName);

				// Append encryption extension if need to encrypt
				if (StreamChanges.Encrypt == (changes & StreamChanges.Encrypt))
				{
					// When both changes apply, the extension gains .enc and then .gz.
					extension += ENCRYPTION_EXTENSION;
				}
				// Append compression extension if need to gzip
				if (StreamChanges.Compress == (changes & StreamChanges.Compress))
				{
					extension += COMPRESSION_EXTENSION;
				}

				// Local-time ticks, written into the name in hex, keep repeated writes of the same
				// name apart. A clash within one tick is caught by the File.Exists check below.
				long fileIndex = DateTime.Now.Ticks;

				string relativePath;
				// Passing true when the data is already encrypted, or is about to be, makes the
				// stored name a GUID in both cases.
				string path = ConstructFilePathForWrite_(creationTimeGMT, ref fileName, fileIndex, EncryptionAlgorithms.Null != fileEncryptionData.CryptoAlgorithm || StreamChanges.Encrypt == (changes & StreamChanges.Encrypt), extension, out relativePath);
				// An existing target aborts the write instead of overwriting it.
				if (File.Exists(path))
				{
					throw new SOperationAbortedException(Errors.FileShadowingFileNameAlreadyExistsError);
				}

				using (impersonator_)
				{
					impersonator_.Impersonate();

					// CreateDirectory does nothing for folders that already exist, so each write
					// can create its date folders on demand.
					Directory.CreateDirectory(Path.GetDirectoryName(path));

					// Create stream as required
					using (Stream stream = CreateFileStream_(path, changes, ref fileEncryptionData))
					{
						// Write the data
						stream.Write(array, (int)fileEncryptionData.DataStart, (int)(array.Length - fileEncryptionData.DataStart));
					}
					// Reset data start just in case
					fileEncryptionData.DataStart = 0;

					FileShadowInfo fileShadowInfo = new FileShadowInfo();
					fileShadowInfo.Path = relativePath;
					fileShadowInfo.Name = FileUtils.GetFileName(path);
					fileShadowInfo.RepositoryId = id_;
					// Measured after the stream is closed, so this is the size of the stored,
					// possibly compressed or encrypted, bytes rather than array.Length.
					fileShadowInfo.SizeOnRepository = new FileInfo(path).Length;

					tracer_.Info("Successfully written file '{0}' to repository '{1}'", path, id_.ToString());
					return fileShadowInfo;
				}
			}
			catch (Exception ex)
			{
				tracer_.Error(ex, "Failed writing file '{0}' to repository '{1}'", originalFileName, id_.ToString());
				throw;
			}
		}

		/// <summary>
		/// Returns chunk number chunkNumber, each maxChunkSize_ bytes long; e.g. with a 65536-byte
		/// chunk size, chunk 2 starts at byte 131072.
		/// </summary>
		public byte[] Read(string path, int chunkNumber, out int totalBytes, out bool isEof)
		{
			try
			{
				CheckIfFullyConfigured_();

				isEof = false;

				impersonator_.Impersonate();

				using (impersonator_)
				{
					// A missing repository root is reported as the repository being unavailable,
					// not as a missing file.
					if (!Directory.Exists(location_))
					{
						throw new SOperationAbortedException(Errors.FileShadowingRepositoryUnavailableForReadError, id_);
					}

					byte[] buffer = FileUtils.ReadBinaryFile(Path.Combine(Location, path), chunkNumber * maxChunkSize_, maxChunkSize_, out totalBytes);
					// isEof is set when fewer bytes than a full chunk are reported.
					isEof = totalBytes < maxChunkSize_;
					return buffer;
				}
			}
			catch (Exception ex)
			{
				tracer_.Error(ex, "Failed reading file {0} from repository '{1}'", path, id_.ToString());
				throw;
			}
		}

		/// <summary>
		/// Deletes the oldest resolutionUnitsCount leaf date folders, a leaf being a folder at the
		/// configured depth; a count of zero or less selects every such folder.
		/// </summary>
		public bool Delete(int resolutionUnitsCount)
		{
			CheckIfFullyConfigured_();

			tracer_.Info("Going to delete {0} oldest directories", resolutionUnitsCount);

			impersonator_.Impersonate();

			using (impersonator_)
			{
				List<string> matchingDirectories = new List<string>();
				GetMatchingDirectories_(matchingDirectories, resolutionUnitsCount);
				tracer_.Info("Found {0} directories matching required resolution", matchingDirectories.Count);

				bool atLeastOneDirectoryWasDeleted = false;
				foreach (string directory in matchingDirectories)
				{
					try
					{
						// Failures are logged and the remaining folders are still tried. The
						// result is true if any deletion succeeded.
						Directory.Delete(directory, true);
						atLeastOneDirectoryWasDeleted = true;
						tracer_.Info("Successfully deleted directory '{0}'", directory);
					}
					catch (Exception ex)
					{
						tracer_.Error(ex, "Failed deleting directory '{0}'", directory);
					}
				}

				if (!atLeastOneDirectoryWasDeleted)
				{
					tracer_.Info("No directories were deleted.");
				}

				return atLeastOneDirectoryWasDeleted;
			}
		}

		/// <summary>
		/// Deletes the leaf date folders whose start time is earlier than lastDate, working from
		/// oldest to newest.
		/// </summary>
		public bool Delete(DateTime lastDate)
		{
			CheckIfFullyConfigured_();

			tracer_.Info("Going to delete shadows created before {0}", lastDate.ToString());

			impersonator_.Impersonate();

			using (impersonator_)
			{
				List<string> matchingDirectories = new List<string>();
				// -1 removes the count limit, so every leaf folder is listed.
				GetMatchingDirectories_(matchingDirectories, -1);
				tracer_.Info("Found {0} directories matching required resolution", matchingDirectories.Count);

				bool atLeastOneDirectoryWasDeleted = false;
				foreach (string directory in matchingDirectories)
				{
					DateTime directoryTime = PathToDateTime_(directory.Remove(0, Location.Length));
					// Folders arrive in ascending order, so the first one at or after lastDate
					// ends the walk. A folder's time is its start: at Day depth, a day folder is
					// deleted whenever lastDate is later than that day's midnight, even if some of
					// its files are newer than lastDate.
					if (directoryTime >= lastDate)
					{
						break;
					}
					try
					{
						Directory.Delete(directory, true);
						atLeastOneDirectoryWasDeleted = true;
						tracer_.Info("Successfully deleted directory '{0}'", directory);
					}
					catch (Exception ex)
					{
						tracer_.Error(ex, "Failed deleting directory '{0}'", directory);
					}
				}

				if (!atLeastOneDirectoryWasDeleted)
				{
					tracer_.Info("No directories were deleted.");
				}

				return atLeastOneDirectoryWasDeleted;
			}
		}

		/// <summary>
		/// Each flag is one transformation applied while writing. CreateFileStream_ rejects
		/// contradictory combinations.
		/// </summary>
		[Flags]
		private enum StreamChanges
		{
			None = 0,
			Compress = 1,
			Decompress = 2,
			Encrypt = 4,
			Decrypt = 8
		}

		/// <summary>
		/// Compares the repository settings with the state recorded in encryptionData. Plain data
		/// is encrypted when the repository encrypts, and encrypted data is decrypted when it does
		/// not; compression follows the same rule. E.g. plain, uncompressed data sent to an
		/// encrypting, compressing repository yields Encrypt | Compress.
		/// </summary>
		private StreamChanges GetStreamChanges_(ref EncryptionData encryptionData)
		{
			StreamChanges changes = StreamChanges.None;

			// Ignore settings instructions
			if (false == enableStreamChanges_)
			{
				return changes;
			}

			if (encryption_)
			{
				if (EncryptionAlgorithms.Null == encryptionData.CryptoAlgorithm)
				{
					changes |= StreamChanges.Encrypt;
				}
			}
			else
			{
				if (EncryptionAlgorithms.Null != encryptionData.CryptoAlgorithm)
				{
					changes |= StreamChanges.Decrypt;
				}
			}

			if (compression_)
			{
				if (CompressionUtils.CompressionType.None == encryptionData.CompressionAlgorithm)
				{
					changes |= StreamChanges.Compress;
				}
			}
			else
			{
				if (CompressionUtils.CompressionType.None != encryptionData.CompressionAlgorithm)
				{
					changes |= StreamChanges.Decompress;
				}
			}

			return changes;
		}
		/// <summary>
		/// Wraps streams so the one added last is outermost. Written bytes therefore pass through
		/// decryption, then compression, then encryption or decompression before reaching the file.
		/// encryptionData is updated to match what ends up on disk.
		/// </summary>
		private static Stream CreateFileStream_(string targetFilePath, StreamChanges changes, ref EncryptionData encryptionData)
		{
			if ((StreamChanges.Encrypt == (changes & StreamChanges.Encrypt)) && (StreamChanges.Decrypt == (changes & StreamChanges.Decrypt)))
			{
				// Should not happen
				throw new ArgumentException("Cannot encrypt and decrypt simultaneously");
			}

			if ((StreamChanges.Compress == (changes & StreamChanges.Compress)) && (StreamChanges.Decompress == (changes & StreamChanges.Decompress)))
			{
				// Should not happen
				throw new ArgumentException("Cannot compress and decompress simultaneously");
			}

			if ((StreamChanges.Encrypt == (changes & StreamChanges.Encrypt)) && (StreamChanges.Decompress == (changes & StreamChanges.Decompress)))
			{
				// Should not happen
				throw new ArgumentException("Cannot decompress if encrypting shadow");
			}

			// First consider encryption
			Stream stream;
			if (StreamChanges.Encrypt == (changes & StreamChanges.Encrypt))
			{
				// OpenOrCreate does not truncate an existing file; Write reaches this point only
				// after checking that the path does not exist.
				stream = EncryptStream_(ref encryptionData, new FileStream(targetFilePath, FileMode.OpenOrCreate));
			}
			else if (StreamChanges.Decompress == (changes & StreamChanges.Decompress))
			{
				stream = new GZipDecompressedFileStream(targetFilePath, FileMode.OpenOrCreate, encryptionData.CompressionAlgorithm);
				// Recorded as uncompressed because the stored file holds the decompressed bytes.
				encryptionData.CompressionAlgorithm = CompressionUtils.CompressionType.None;
			}
			else
			{
				stream = new FileStream(targetFilePath, FileMode.OpenOrCreate);
			}

			// Next we'll consider compression
			if (StreamChanges.Compress == (changes & StreamChanges.Compress))
			{
				stream = CompressionUtils.CreateGZipStream(stream);
				encryptionData.CompressionAlgorithm = CompressionUtils.CompressionType.GZip;
			}

			if (StreamChanges.Decrypt == (changes & StreamChanges.Decrypt))
			{
				stream = DecryptStream_(ref encryptionData, stream);
			}

			return stream;
		}

		/// <summary>
		/// Generates a fresh AES key and IV for each call and returns them to the caller only
		/// through encryptionData.
		/// </summary>
		private static Stream EncryptStream_(ref EncryptionData encryptionData, Stream outputStream)
		{
			// Create encryption data
			SymmetricAlgorithm cryptoAlgorithm = AesCryptoServiceFactory.GetAesImplementation();

			cryptoAlgorithm.Padding = PaddingMode.PKCS7;
			cryptoAlgorithm.GenerateIV();
			cryptoAlgorithm.GenerateKey();
			encryptionData.IV = cryptoAlgorithm.IV;
			encryptionData.Key = cryptoAlgorithm.Key;
			encryptionData.CryptoAlgorithm = EncryptionAlgorithms.Aes;

			return BasicCryptoUtils.GetEncryptionStream(outputStream, cryptoAlgorithm);
		}

		/// <summary>
		/// Builds the algorithm from the key material already held in encryptionData, then marks
		/// the data as unencrypted because the stored file will hold plain bytes.
		/// </summary>
		private static Stream DecryptStream_(ref EncryptionData encryptionData, Stream outputStream)
		{
			SymmetricAlgorithm cryptoAlgorithm = CommonCryptoUtils.GetSymmetricAlgorithm(encryptionData);

			cryptoAlgorithm.Padding = PaddingMode.PKCS7;
			encryptionData.CryptoAlgorithm = EncryptionAlgorithms.Null;

			return BasicCryptoUtils.GetDecryptionStream(outputStream, cryptoAlgorithm);
		}

		/// <summary>
		/// Returns the full path and outputs the path relative to Location: date folders, base
		/// name, then extension, process id and hex index, then the extension again. E.g. at Day
		/// depth, base name report, extension x, process id P and index T give
		/// yyyy\MM\dd\reportx.P.Tx.
		/// </summary>
		private string ConstructFilePathForWrite_(DateTime date, ref string fileName, long fileIndex, bool encrypt, string extension, out string relativePath)
		{
			StringBuilder path = new StringBuilder(256);

			if (encrypt)
				// Change the file name to a GUID. This is necessary since we don't want to leak identity information
				// about the encrypted data.
				fileName = Guid.NewGuid().ToString("B");
			else
			{
				// Leave only the last file name on the path
				fileName = FileUtils.GetFileNameWithoutExtension(fileName);

				fileName = FileUtils.GetSafeFilename(fileName);
			}

			ConstructPathFromDate_(date, path);

			string ordinalFileName = string.Format("{0}.{1}.{2}", extension, globalProcessId_, fileIndex.ToString("X"));

			relativePath = string.Format(@"{0}{1}{2}{3}", path, fileName, ordinalFileName, extension);
			string fullPath = Path.Combine(Location, relativePath);

			if (fullPath.Length > maxPathLength_)
			{
				// Only the base name is shortened, by exactly the excess: a 270-character path
				// with a 260 limit trims 10 characters from the name. If the name is no longer
				// than the excess, construction fails instead.
				int cutLength = fullPath.Length - maxPathLength_;
				if (fileName.Length <= cutLength)
				{
					string message = string.Format("Failed constructing file path: {0}. Check MaxPathLength setting in configuration.", fullPath);
					tracer_.Error(message);

					throw new InvalidOperationException(message);
				}

				// Decrease the base (uncompressed) file name length to enable Windows to write the file
				// We count on having enough room to ignore extensions
				fileName = fileName.Substring(0, fileName.Length - cutLength);

				relativePath = string.Format(@"{0}{1}{2}{3}", path, fileName, ordinalFileName, extension);
				fullPath = Path.Combine(Location, relativePath);
			}

			return fullPath;
		}

		/// <summary>
		/// Falls through from the configured unit up to the year, inserting each two-digit part
		/// (four digits for the year) at the front. Hour depth therefore yields yyyy\MM\dd\HH\ with
		/// a trailing separator.
		/// </summary>
		private void ConstructPathFromDate_(DateTime date, StringBuilder path)
		{
			switch (depthResolution_)
			{
				case TimeUnits.Second:
					path.Insert(0, string.Format(@"{0}\", date.Second.ToString("D02")));
					goto case TimeUnits.Minute;
				case TimeUnits.Minute:
					path.Insert(0, string.Format(@"{0}\", date.Minute.ToString("D02")));
					goto case TimeUnits.Hour;
				case TimeUnits.Hour:
					path.Insert(0, string.Format(@"{0}\", date.Hour.ToString("D02")));
					goto case TimeUnits.Day;
				case TimeUnits.Day:
					path.Insert(0, string.Format(@"{0}\", date.Day.ToString("D02")));
					goto case TimeUnits.Month;
				case TimeUnits.Month:
					path.Insert(0, string.Format(@"{0}\", date.Month.ToString("D02")));
					goto case TimeUnits.Year;
				case TimeUnits.Year:
					path.Insert(0, string.Format(@"{0}\", date.Year.ToString("D04")));
					return;
				default:
					// Millisecond, the field's default, ends here, as does any other unit not
					// listed above.
					throw new ArgumentException("Invalid '{0}' value", FileShadowingConfigItems.DepthResolutionTimeUnits);
			}
		}

		/// <summary>
		/// Depth-first walk that collects up to count folders at requiredLevel, where level 0 holds
		/// the year folders under root. Each level is sorted by name, and every date part is
		/// zero-padded, so the walk is chronological and the first folders collected are the
		/// oldest.
		/// </summary>
		private void GetMatchingDirectories_(ICollection<string> directories, string root, int requiredLevel, int currentLevel, int count)
		{
			if (count <= 0)
			{
				// A non-positive count means no limit; the recursive calls below receive the
				// replaced value.
				count = int.MaxValue;
			}

			string[] rootDirectories = Directory.GetDirectories(root);
			Array.Sort(rootDirectories);
			foreach (string directory in rootDirectories)
			{
				if (currentLevel == requiredLevel)
				{
					// Weeding out shadows directories (because no date)
					try
					{
						// Only folders whose path relative to Location parses as a date are
						// collected, so GUID-named or other non-date folders at this level are
						// skipped.
						PathToDateTime_(directory.Remove(0, Location.Length));
					}
					catch
					{
						// Probably shadow directory. Ignore for now
						continue;
					}
					if (directories.Count < count)
					{
						directories.Add(directory);
					}
					else
					{
						// Once count is reached, this level stops. Sibling branches above still
						// recurse, but each breaks at its first parsable folder and adds nothing.
						break;
					}
				}
				else
				{
					GetMatchingDirectories_(directories, directory, requiredLevel, currentLevel + 1, count);
				}
			}
		}

		private void GetMatchingDirectories_(ICollection<string> directories, int requiredLevel, int count)
		{
			GetMatchingDirectories_(directories, Location, requiredLevel, 0, count);
		}

		/// <summary>
		/// Turns a relative folder path into its start time, filling missing parts with the lowest
		/// value: tokens year and month give year/month/01 00:00:00. Parts that do not form a valid
		/// date make Convert.ToDateTime throw.
		/// </summary>
		private DateTime PathToDateTime_(string path)
		{
			if (path[0] == Path.DirectorySeparatorChar)
			{
				// Removing Location leaves a leading separator, which would otherwise become an
				// empty first token.
				path = path.Substring(1);
			}
			string[] pathTokens = path.Split(Path.DirectorySeparatorChar);
			string dateTimeString = string.Format("{0} {1}",
													string.Format(DATE_FORMAT, pathTokens[0], (pathTokens.Length > 1) ? pathTokens[1] : "01", (pathTokens.Length > 2) ? pathTokens[2] : "01"),
													string.Format(TIME_FORMAT, (pathTokens.Length > 3) ? pathTokens[3] : "00", (pathTokens.Length > 4) ? pathTokens[4] : "00", (pathTokens.Length > 5) ? pathTokens[5] : "00"));

			return Convert.ToDateTime(dateTimeString, dateTimeFormat_);
		}

		/// <summary>
		/// Maps the depth unit to the tree level of the leaf folders, from Year at level 0 to
		/// Second at level 5.
		/// </summary>
		private void GetMatchingDirectories_(ICollection<string> directories, int count)
		{
			switch (depthResolution_)
			{
				case TimeUnits.Second:
					GetMatchingDirectories_(directories, 5, count);
					break;
				case TimeUnits.Minute:
					GetMatchingDirectories_(directories, 4, count);
					break;
				case TimeUnits.Hour:
					GetMatchingDirectories_(directories, 3, count);
					break;
				case TimeUnits.Day:
					GetMatchingDirectories_(directories, 2, count);
					break;
				case TimeUnits.Month:
					GetMatchingDirectories_(directories, 1, count);
					break;
				case TimeUnits.Year:
					GetMatchingDirectories_(directories, 0, count);
					break;
				default:
					throw new ArgumentException("Invalid '{0}' value", FileShadowingConfigItems.DepthResolutionTimeUnits);
			}
		}
		#region IFileShadowingRepository Members

		public long GetSize()
		{
			CheckIfInitialized_();

			impersonator_.Impersonate();

			using (impersonator_)
			{
				return (long)FileUtils.GetDirectorySize(Location);
			}
		}

		/// <summary>
		/// Returns the age in minutes of the oldest leaf folder, measured from its start time to
		/// the current UTC time, or 0 when there are no such folders. Folder times come from
		/// Write's GMT creation times, so UTC is the matching clock; e.g. a folder that started 90
		/// minutes ago returns 90.
		/// </summary>
		public int GetDepth()
		{
			CheckIfInitialized_();

			impersonator_.Impersonate();

			using (impersonator_)
			{

				List<string> matchingDirectories = new List<string>();
				// A count of 1 stops the walk at the oldest folder.
				GetMatchingDirectories_(matchingDirectories, 1);

				if (matchingDirectories.Count == 0)
				{
					return 0;
				}

				DateTime oldestFileTime = PathToDateTime_(matchingDirectories[0].Remove(0, Location.Length));
				TimeSpan depthSpan = DateTime.Now.ToUniversalTime() - oldestFileTime;
				// Convert.ToInt32 rounds fractional minutes to the nearest whole number, with ties
				// going to the even value.
				return Convert.ToInt32(depthSpan.TotalMinutes);
			}
		}

		/// <summary>
		/// Returns the root element of reposinfo.xml in the repository root, or null when that file
		/// does not exist; other read or parse errors propagate.
		/// </summary>
		public XmlElement GetInfo()
		{
			CheckIfInitialized_();

			impersonator_.Impersonate();

			using (impersonator_)
			{
				try
				{
					return XmlUtils.GetXmlDocument(Path.Combine(Location, INFO_FILE_NAME), FileShare.Read).DocumentElement;
				}
				catch (FileNotFoundException)
				{
				}
				return null;
			}
		}

		/// <summary>
		/// Overwrites reposinfo.xml with the element's outer XML, which GetInfo reads back.
		/// </summary>
		public void SetInfo(XmlElement info)
		{
			CheckIfInitialized_();

			impersonator_.Impersonate();

			using (impersonator_)
			{
				if (null == info)
				{
					throw new ArgumentNullException("info");
				}
				File.WriteAllText(Path.Combine(Location, INFO_FILE_NAME), info.OuterXml);
			}
		}

		/// <summary>
		/// Checks that the root exists and is writable by creating a GUID-named folder holding an
		/// empty file and then deleting it; any failure surfaces as the exception thrown.
		/// </summary>
		public void Test()
		{
			CheckIfInitialized_();
			impersonator_.Impersonate();

			using (impersonator_)
			{
				// Tests the existence of the repository and write access to the repository
				if (!Directory.Exists(Location))
				{
					throw new DirectoryNotFoundException();
				}

				string testRepositoryDir = Path.Combine(Location, Guid.NewGuid().ToString("B"));
				string testFile = Path.Combine(testRepositoryDir, Guid.NewGuid().ToString("B"));

				Directory.CreateDirectory(testRepositoryDir);
				File.WriteAllText(testFile, string.Empty);
				Directory.Delete(testRepositoryDir, true);
			}
		}
		#endregion
	}
	#endregion FileSystemFileShadowingRepository
}
