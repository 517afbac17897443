using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Autonomy.API.Filter;

using Caltavex.Utils.Exceptions;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;

using InspectorEntities = Caltavex.Common.InspectorEntities;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer.FileViewing
{
	public class KeyViewFileUtils
	{
		// Extracted directory (from KeyView) postfix
		private const string TEMP_DIR_POSTFIX = "_sfiext";
		// temporary empty files created by KeyView for unknown encoding usage
		private const string KV_TEMP_FILE_PATTERN = @"kv\w*.tmp";
		// KeyView exception string which indicates that Keyview doesn't support particular file
		private const string UNSUPPORTED_FORMAT_EXCEPTION_STRING = "KVERR_FormatNotSupported";
		// prefix of metadata element which holds the codepage of text file
		private const string KV_CODEPAGE_STRING = "CodePage";
		// prefix of KeyView encoding names (KVCS_CODE_PAGE)
		private const string KV_ENCODING_PREFIX = "KVCS_";
		// suffix of KeyView unknown encoding name
		private const string KV_UNKNOWN_ENCODING = "KVCS_UNKNOWN";
		// suffix of KeyView unicode encoding name
		private const string KV_UNICODE_ENCODING = "KVCS_UNICODE";
		// name of KeyView dll folder name
		private const string KV_DLL_FOLDER = "kv_lib";
		// extracted text file extension
		private const string EXTRACTED_TEXT_FILE_EXTENSION = ".stx";
        
		// indicates how KeyView will parse the input file
		private const uint FILTER_FLAGS = 0x0C000000;
		#region hebrew specific
		
		// hebrew unicode range first char
		private static readonly char UNICODE_HEBREW_FIRST_CHAR = Convert.ToChar(0x5D0);
        
		// hebrew unicode range last char
		private static readonly char UNICODE_HEBREW_LAST_CHAR = Convert.ToChar(0x5E9);

		// one more characteristic of hebrew range is
		// that it appears only in pdf files
		private const int HEBREW_MIN_WORD_LENGTH = 3;
		#endregion
		private static readonly FileFormats[] NON_UNICODE_FORMAT_LIST =
			{ FileFormats.ASCII, FileFormats.Wang_WP, FileFormats.Lotus_1_2_3, FileFormats.Excel_97_200X, FileFormats.ANSI };
		#region private members
		private IRawBytesRepository rawBytesRepository_;
		private IDictionary<FileFormats, bool> extractionConfig_;
        private Regex kvTempFileRegex_;
		#endregion
		private static string kvDllFolder_ = Path.Combine(System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase, KV_DLL_FOLDER);
		
		public KeyViewFileUtils(IRawBytesRepository repos, IDictionary<FileFormats, bool> extractionConfig)
		{
			rawBytesRepository_ = repos;
			this.extractionConfig_ = extractionConfig;
			kvTempFileRegex_ = new Regex(KV_TEMP_FILE_PATTERN);
		}

		public Context[] GetChildren(string containterFile, Context parentContext, Context.IDGenerator idGenerator, string user, string password)
		{
			List<Context> subItemList = new List<Context>();
			Filter filter = new Filter();
			uint docId = 0;
			try
			{
				ExtractOpenDocConfig openDoc = new ExtractOpenDocConfig();
				if (user != null)
				{
					openDoc.UserName = user;
				}
				if (password != null)
				{
					openDoc.Password = password;
				}
				docId = filter.ExtractOpenDocument(containterFile, openDoc);
				ExtractMainFileInfo mainFile = filter.ExtractGetMainFileInfo((int)docId);

				if (mainFile.DocFormatInfo.Encrypted && password == null)
				{
					throw new SOperationAbortedException(Errors.PasswordProtected,
						"A Password is required in order to open this file: {0}", Path.GetFileName(containterFile)
						);
				}

				int numSubFiles = (int)mainFile.NumSubFiles;
				for (int i = 0; i < numSubFiles; i++)
				{
					ExtractSubFileInfo tmpSubItem = filter.ExtractGetSubFileInfo((int)docId, i);

					Context ctxForSubItem = parentContext.Clone(idGenerator);
					ctxForSubItem.AddInfo("DataLocation",
						parentContext.GetSingleValue("DataLocation") + tmpSubItem.SubFileName, true);
					if (tmpSubItem.Folder)
					{
						ctxForSubItem.AddInfo("IsContainer", true.ToString(), true);
						ctxForSubItem.AddInfo("DataFormat", FileFormats.Folder.ToString(), true);
					}
					else
					{
						ctxForSubItem.AddInfo("DataSize", tmpSubItem.SubFileSize.ToString(), true);
						ctxForSubItem.AddInfo("FileModificationTime", new string(tmpSubItem.FileTime), true);
						if (tmpSubItem.ChildArray != null && tmpSubItem.ChildArray.Length > 0)
						{
							ctxForSubItem.AddInfo("IsContainer", true.ToString(), true);
						}
					}
					ctxForSubItem.AddNonString("IndexInContainerInt32", i);

					subItemList.Add(ctxForSubItem);
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw SOperationAbortedException.WithFormat(
					ex, Errors.UnspecifiedInternalError,
					"Failed to extract sub items information from: {0}",
                     containterFile
					);
			}
			finally
			{
				try
				{
					filter.ExtractCloseDocument(docId);
					filter.ShutdownFilter();
				}
				catch
				{
				}
			}

			return subItemList.ToArray();
		}
	    
		public RawInfo[] ExtractChildren(RawBytes data, Context parentContext,
			Context.IDGenerator idGenerator, string outDirectory, string user, string password)
		{
			string baseTempDir = GetUniqueDirName_(outDirectory);
			try
			{
				Directory.CreateDirectory(baseTempDir);
			}
			catch (Exception ex)
			{
				throw SOperationAbortedException.WithFormat(
					ex, Errors.UnspecifiedInternalError,
					"Failed to create temporary directory: {0}",
					baseTempDir
					);
			}
		    
			Filter filter = new Filter();
			int docId = 0;

			filter.FilterDirectory = kvDllFolder_;
			Dictionary<string, ExtractSubFileExtractInfo> subItemExtractMap =
				new Dictionary<string, ExtractSubFileExtractInfo>();
			Dictionary<string, ExtractSubFileInfo> subItemInfoMap =
				new Dictionary<string, ExtractSubFileInfo>();
		    
			try
			{
				ExtractOpenDocConfig openDoc = new ExtractOpenDocConfig();
				if (user != null)
				{
					openDoc.UserName = user;
				}
				if (password != null)
				{
					openDoc.Password = password;
				}
				docId = KeyViewFilterUtils.ExtractOpenDocument(filter, data, openDoc);
				ExtractMainFileInfo mainFile = filter.ExtractGetMainFileInfo((int)docId);
				
				if (mainFile.DocFormatInfo.Encrypted && password == null)
				{
					throw new SOperationAbortedException(Errors.PasswordProtected,
						"A Password is required in order to open this file");
				}
				
				int numSubFiles = (int)mainFile.NumSubFiles;
				for (int i = 0; i < numSubFiles; i++)
				{
					ExtractSubFileInfo tmpSubItem = filter.ExtractGetSubFileInfo((int)docId, i);
					// sub items whose location points outside the extraction directory are not extracted
					if (!IsInsideDirectory_(baseTempDir, TranslateLocation_(tmpSubItem.SubFileName)))
					{
						continue;
					}
					string tmpDirPath = Path.Combine(outDirectory, TranslateLocation_(tmpSubItem.SubFileName));
                    
					// if extracted sub item is a folder - we won't extract it, because we want to create the hierarchy
					// from the bottom up.
					if (!Directory.Exists(tmpDirPath))
					{
                        
						if (tmpSubItem.Folder)
						{
							try
							{
								Directory.CreateDirectory(Path.Combine(baseTempDir, TranslateLocation_(tmpSubItem.SubFileName)));
								continue;
							}
							catch (Exception ex)
							{
								throw SOperationAbortedException.WithFormat(
									ex, Errors.UnspecifiedInternalError,
									"Failed to create temporary directory: {0}",
									tmpSubItem.SubFileName
									);
							}
						}
						// we do want only metadata from the folders, the rest will be parsed in next phase
						ExtractSubFileExtractConfig extractConfig = new ExtractSubFileExtractConfig();
						string tmpSubItemFile = Path.Combine(baseTempDir, tmpSubItem.SubFileName);
						if (File.Exists(tmpSubItemFile))
						{
							int j = 0;
							while (File.Exists(tmpSubItemFile))
							{
								tmpSubItemFile = Path.Combine(baseTempDir, j.ToString() + "_" + tmpSubItem.SubFileName);
								j++;
							}
						}
						extractConfig.FilePath = tmpSubItemFile;
						extractConfig.ExtractDirectory = baseTempDir;
						extractConfig.CreateDirectory = true;
						extractConfig.OverWrite = true;
						extractConfig.ExcludeMailHeader = false;
						extractConfig.GetFormattedBody = false;
						extractConfig.SourceCharset = null;
						extractConfig.TargetCharset = null;
						extractConfig.LittleEndian = false;
						extractConfig.CreateDirectory = true;

						ExtractSubFileExtractInfo subFileInfo =
							filter.ExtractSubFile((int)docId, i, extractConfig);
						string mapKey = TranslateLocation_(subFileInfo.FilePath);
						subItemExtractMap.Add(mapKey, subFileInfo );
						subItemInfoMap.Add(mapKey, tmpSubItem);
					}
				}
				
				// create return hierarchy
				List<RawInfo> rawChildInfo = new List<RawInfo>();
				GetObjectsInfoFromDir_(rawChildInfo, subItemExtractMap, subItemInfoMap,
					baseTempDir, baseTempDir, parentContext, idGenerator, filter);

				return rawChildInfo.ToArray();
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw SOperationAbortedException.WithFormat(
					ex, Errors.UnspecifiedInternalError,
					"Failed to extract sub items information");
			}
			finally
			{
				try
				{
					filter.ExtractCloseDocument((uint)docId);
					filter.ShutdownFilter();
				}
				catch
				{
				}
			}
		}

		private static string GetOutputFileName_(string filePath)
		{
			string resultFilePath = filePath + EXTRACTED_TEXT_FILE_EXTENSION;
			if (File.Exists(resultFilePath))
			{
				try
				{
					File.Delete(resultFilePath);
				}
				catch (Exception)
				{
					while (File.Exists(resultFilePath))
					{
						// appended random to extracted file name to void losing text
						resultFilePath = Path.Combine(Path.GetDirectoryName(filePath),
							Guid.NewGuid().ToString().Substring(0, 5) + EXTRACTED_TEXT_FILE_EXTENSION);
					}
				}
			}
			return resultFilePath;
		}
        
		/// <summary>
		/// return a unique dir name for temporary extraction (sib) items
		/// </summary>
		/// <param name="outDirectory"> dir in which tha sub items will be extracted</param>
		/// <returns> unique dir path for the current extraction operation</returns>
		private static string GetUniqueDirName_(string outDirectory)
		{
			string tmpDir = Guid.NewGuid().ToString().Substring(0, 5);
			// extracted items folder are ended with pre extracted folder...
			string tmpDirPath = Path.Combine(outDirectory, tmpDir + TEMP_DIR_POSTFIX);

			while (Directory.Exists(tmpDirPath))
			{
				tmpDir = Guid.NewGuid().ToString().Substring(0, 5);
				tmpDirPath = Path.Combine(outDirectory, tmpDir + TEMP_DIR_POSTFIX);
			}
			return tmpDirPath;
		}
        
		// KeyView wrapper for string extraction
		public static string FilterText(RawBytes rawBytesObj, out bool encodingRecognized)
		{
			string kvEncString = null;
			return FilterText(rawBytesObj, ref kvEncString, out encodingRecognized, null);
		}
        
		// KeyView wrapper for string extraction with encoding restraint
		public static string FilterText(RawBytes rawBytesObj, Encoding encoding)
		{
			string kvEncString = KeyViewFilterUtils.GetEncodingByCodePage(encoding.CodePage).ToString();
			bool discard;
			return FilterText(rawBytesObj, ref kvEncString, out discard, encoding);
		}
        
        
		// the string extraction interface ,for further needs
		public static string FilterText(RawBytes rawBytesObj, ref string kvCharSet, out bool encodingRecognized, Encoding encodingToUse)
		{
			// Create a list of file name's formats that we don't gather its encoding value. we will use DB constants due
			// to a fact that KeyView is giving us most of its strings back in db constant format, so we will save
			// mapping time.
			List<FileFormats> nonUnicodeFormatList = new List<FileFormats>(NON_UNICODE_FORMAT_LIST);
			
			Filter filter;
			FileFormats containerFormat = default(FileFormats);
			if (kvCharSet == null)
			{
				Filter tmpFilter = new Filter();
				try
				{
					tmpFilter.FilterDirectory = kvDllFolder_;
					tmpFilter.SetInputSource(rawBytesObj.FilePath);
					DocFormatInfo docFormatInfo = tmpFilter.GetDocFormatInfo();
					if (docFormatInfo.DocumentFormat != null && !docFormatInfo.DocumentFormat.Equals(String.Empty))
					{
						StringBuilder strBldr = new StringBuilder(docFormatInfo.DocumentFormat, docFormatInfo.DocumentFormat.Length);
						strBldr.Replace(' ', '_');
						containerFormat = (FileFormats)System.Enum.Parse(typeof(FileFormats), strBldr.ToString());
					}
				}
				finally
				{
					tmpFilter.ShutdownFilter();
				}
				filter = nonUnicodeFormatList.Contains(containerFormat) ?
					new Filter(KV_UNKNOWN_ENCODING, FILTER_FLAGS) :
					new Filter(KV_UNICODE_ENCODING, FILTER_FLAGS);
			}
			else if (kvCharSet.Equals(String.Empty))
			{
				filter = new Filter(KV_UNKNOWN_ENCODING, FILTER_FLAGS);
			}
			else
			{
				filter = new Filter(kvCharSet, FILTER_FLAGS);
			}
			filter.FilterDirectory = kvDllFolder_;

			string tmpFile = null;
			StreamReader tmpStreamReader =null;

			try
			{
				
				tmpFile = GetOutputFileName_(rawBytesObj.FilePath);
				filter.DoFilter(rawBytesObj.FilePath, tmpFile);
				if ((int)containerFormat == (int)FileFormats.Adobe_PDF &&
					TextUtils.ContainsWordsInUnicodeRange(tmpFile, (int)UNICODE_HEBREW_FIRST_CHAR,
						(int)UNICODE_HEBREW_LAST_CHAR, HEBREW_MIN_WORD_LENGTH))
				{
					filter.PDFLogicalOrder = 2;
					filter.DoFilter(rawBytesObj.FilePath, tmpFile);
				}
				// Once we extract particular file to temp file, we do check to verify that rhe output file format
				if (nonUnicodeFormatList.Contains(containerFormat) ||
					(kvCharSet != null && kvCharSet.Equals(String.Empty)))
				{
					encodingToUse = Encoding.UTF8;
					encodingRecognized = false;
				}
				else if (kvCharSet == null || (kvCharSet != null && kvCharSet.Equals(String.Empty)))
				{
					encodingToUse = Encoding.Unicode;
					encodingRecognized = true;
				}
				else
				{
					encodingRecognized = true;
				}
				
				tmpStreamReader = new StreamReader(tmpFile, encodingToUse);
				return tmpStreamReader.ReadToEnd();
			}
			catch(Exception ex)
			{
				if (ex.Message.Contains(UNSUPPORTED_FORMAT_EXCEPTION_STRING))
				{
					encodingRecognized = false;
					return null;
				}
				throw SOperationAbortedException.WithFormat(
					ex, Errors.ExtractingFailed,
									  "Failed to extract text from item");
			}
			finally
			{
				// Close extracted output file
				try
				{
					tmpStreamReader.Close();
				}
				catch (Exception)
				{
				}

				// Delete extracted file
				if(tmpFile != null)
				{
					try
					{
						File.Delete(tmpFile);
					}
					catch (Exception)
					{
					}
				}
				// Close keyview filter
				try
				{
					filter.ShutdownFilter();
				}
				catch (Exception )
				{
				}
			}
		}

        public bool IsKvTempFile(String filePath)
        {
            if (!kvTempFileRegex_.IsMatch(Path.GetFileName(filePath)))
            {
                return false;
            }
            FileInfo fi = new FileInfo(filePath);
            return fi.Length == 0;
        }
		// the interface for extracting only one sub item with its index
		public RawBytes ExtractSubFileWithIndex(string containerFile, Context ctx, string outDirectory, string user, string password)
		{
			Filter filter = new Filter();
			uint docId = 0;
			try
			{
				ExtractOpenDocConfig openDoc = new ExtractOpenDocConfig();
				if (user != null)
				{
					openDoc.UserName = user;
				}
				if (password != null)
				{
					openDoc.Password = password;
				}
				docId = filter.ExtractOpenDocument(containerFile, openDoc);
				ExtractMainFileInfo mainFile = filter.ExtractGetMainFileInfo((int)docId);

				if (mainFile.DocFormatInfo.Encrypted && password == null)
				{
					throw new SOperationAbortedException(Errors.PasswordProtected,
						"A Password is required in order to open this file: {0}", Path.GetFileName(containerFile));
				}

				int childIndexInContainer = (int)ctx.GetNonString("IndexInContainerInt32");
                
				
				ExtractSubFileExtractConfig config = new ExtractSubFileExtractConfig();
				config.CreateDirectory = true;
				config.ExtractDirectory = outDirectory;
				ExtractSubFileExtractInfo subFileInfo =
					filter.ExtractSubFile((int)docId, childIndexInContainer, config);

				RawBytes rawBytes = new RawBytes(subFileInfo.FileName, rawBytesRepository_);

				return rawBytes;
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw SOperationAbortedException.WithFormat(
					ex, Errors.UnsupportedFormatExtraction,
					"Failed to extract sub items information from: {0}",
                    containerFile
					);
			}
			finally
			{
				filter.ExtractCloseDocument(docId);
				filter.ShutdownFilter();
			}
		}
        
		/// <summary>
		///return a KeyViewd encoded string as extracted from code page info 
		///supports only Unicode variants
		///</summary>
		///<param name="codePage">pagecode as given by KeyView CodePage system field</param> 
		///<param name="bigEndian">out param that will be set to true only if codePage is of big endian UNICODE </param> 
		///<returns>KeyViewd encoded string</returns> 
		public static string GetKeyViewEncodingString(string codePage, out bool bigEndian)
		{
			bigEndian = false;
			switch (codePage)
			{
				case "932":
					return KV_ENCODING_PREFIX + "SJIS";
				case "936":
					return KV_ENCODING_PREFIX + "GB";
				case "950":
					return KV_ENCODING_PREFIX + "BIG5";
				case "949":
					return KV_ENCODING_PREFIX + "KSC";
				case "1250":
					return KV_ENCODING_PREFIX + "1250";
				case "1251":
					return KV_ENCODING_PREFIX + "1251";
				case "1252":
					return KV_ENCODING_PREFIX + "1252";
				case "1253":
					return KV_ENCODING_PREFIX + "1253";
				case "1254":
					return KV_ENCODING_PREFIX + "1254";
				case "1255":
					return KV_ENCODING_PREFIX + "1255";
				case "1256":
					return KV_ENCODING_PREFIX + "1256";
				case "1257":
					return KV_ENCODING_PREFIX + "1257";
				case "1258":
					return KV_ENCODING_PREFIX + "1258";
				case "65000":
					return KV_ENCODING_PREFIX + "UTF7";
				case "65001":
					return KV_ENCODING_PREFIX + "UTF8";
				case "1200":
					return KV_ENCODING_PREFIX + "UTF16";
				case "1201":
					bigEndian = true;
					return KV_ENCODING_PREFIX + "UTF16";
				default:
					return KV_ENCODING_PREFIX + codePage;
			}
		}
        
		/// <summary>
		///return an encoding object
		///</summary>
		///<param name="kvEncString">KeyView encoding string, used when no code page is given</param> 
		///<param name="codePage">code page number or encoding name, may be null</param> 
		///<returns>encoding object matches the given constant or null if it's an unknown db constant or invalid constant given</returns> 
		public static Encoding GetEncodingByKeyViewString(string kvEncString, string codePage)
		{
			if (codePage != null)
			{
				int code;
				if (int.TryParse(codePage, out code))
				{
					return Encoding.GetEncoding(code);
				}
				try
				{
					return Encoding.GetEncoding(codePage);
				}
				catch (Exception)
				{
					//invalid const
					return null;
				}
			}
			String encodingName = kvEncString.Substring(KV_ENCODING_PREFIX.Length);
            
			try
			{
				return Encoding.GetEncoding(encodingName);
			}
			catch (Exception )
			{
				//unknown constant
				return null;	
			}
		}

		/// <summary>
		/// returns the objects code page from its metadata summary info in a specific stream by using
		/// KeyView DLLs 
        /// Used for text file extraction only in order to recognize text file encoding
		/// </summary> 
		/// <param name="filterObj">filter encapsulating the dll</param> 
		/// <param name="streamObj">a stream to read metadata from</param> 
		/// <returns> object's code page, null if not found</returns> 
		public static string GetObjectCodePage(Filter filterObj, Stream streamObj)
		{
			//position the stream to begin
			streamObj.Seek(0, SeekOrigin.Begin);
			List<Autonomy.API.Filter.SummaryInfoElement> summaryInfoList = filterObj.GetSummaryInfo(streamObj);
			if(summaryInfoList == null)
			{
				return null;
			}

			foreach (SummaryInfoElement element in summaryInfoList)
			{
				if(element.ElementName.Equals(KV_CODEPAGE_STRING))
				{
					return element.Data;
				}
			}
			return null;
		}

		public bool IsContainer(Context ctx)
		{
			return true;
		}

		public IDictionary<FileFormats, bool> ExtractionConfig
		{
			get
			{
				return this.extractionConfig_;
			}
			set
			{
				this.extractionConfig_ = value;
			}
		}


		private void GetObjectsInfoFromDir_(ICollection<RawInfo> infoList, 
			Dictionary<string, ExtractSubFileExtractInfo> extractionInfoMap, 
            Dictionary<string, ExtractSubFileInfo> extractionMetaDataMap, 
			String parentDirPath, String mainDir, Context parentContext, 
			Context.IDGenerator idGenerator, Filter filter)
		{
			string[] subItems = Directory.GetFiles(parentDirPath);
			string[] subDirs = Directory.GetDirectories(parentDirPath);

			foreach (string subItem in subItems)
			{
				// encrypted extracted temp file may be present il dir - we must ignore these files
				if (extractionInfoMap.ContainsKey(subItem) && !IsKvTempFile(subItem))
				{
					Context ctxForSubItem = parentContext.Clone(idGenerator);
					ExtractSubFileExtractInfo extractInfo = extractionInfoMap[subItem];
					ctxForSubItem.AddInfo("DataLocation", extractInfo.FileName, true);
					FileFormats fmtForSubItem = ParseFormat_(extractInfo.DocFormatInfo.DocumentFormat);

					// dig the file and try to figure out if it's a container
					bool isContainer = false;
					try
					{
						ExtractOpenDocConfig openDoc = new ExtractOpenDocConfig();
						uint subItemCtxtDocId = filter.ExtractOpenDocument(subItem, openDoc);
						try
						{
							ExtractMainFileInfo mainFileInfo = filter.ExtractGetMainFileInfo((int)subItemCtxtDocId);
							if (mainFileInfo.NumSubFiles > 0)
							{
								isContainer = true;
							}
						}
						catch
						{
						}
						finally
						{
							filter.ExtractCloseDocument(subItemCtxtDocId);
						}
					}
					catch
					{
					}
					ctxForSubItem.AddInfo("IsContainer", isContainer.ToString(), true);
					ctxForSubItem.AddInfo("DataFormat", fmtForSubItem.ToString(), true);
					// for some format we can't gather sizes nor modification times (ex xls)
					if (extractionMetaDataMap.ContainsKey(subItem))
					{
						ExtractSubFileInfo subItemInfo = extractionMetaDataMap[subItem];
						ctxForSubItem.AddInfo("DataSize", subItemInfo.SubFileSize.ToString(), true);
						if (subItemInfo.FileTime != null && subItemInfo.FileTime.Length > 0)
						{
							ctxForSubItem.AddInfo("FileModificationTime", new string(subItemInfo.FileTime), true);
						}
					}

					RawInfo rawDataForInfoList = new RawInfo();
					rawDataForInfoList.Context = ctxForSubItem;
					rawDataForInfoList.Bytes = new RawBytes(subItem, rawBytesRepository_);
					try
					{
						bool discard;
						rawDataForInfoList.SetText(FilterText(rawDataForInfoList.Bytes, out discard));
					}
					catch
					{
					}
					infoList.Add(rawDataForInfoList);
				}
			}
			//for sub dirs since they have no raw data they are not extracted, we just
			//collect their info to recorded which files have sub directories inside
			foreach (string subDir in subDirs)
			{
				if (!subDir.EndsWith(TEMP_DIR_POSTFIX))
				{
					string locationForSubDir = subDir.Substring(mainDir.Length + 1, subDir.Length - mainDir.Length - 1);
					Context ctxForSubDir = parentContext.Clone(idGenerator);
					ctxForSubDir.AddInfo("DataLocation", locationForSubDir, true);
					ctxForSubDir.AddInfo("DataFormat", FileFormats.Folder.ToString(), true);
					ctxForSubDir.AddInfo("IsContainer", false.ToString(), true);
					if (extractionMetaDataMap.ContainsKey(subDir))
					{
						ExtractSubFileInfo subDirInfo = extractionMetaDataMap[subDir];
						if (subDirInfo.FileTime != null && subDirInfo.FileTime.Length > 0)
						{
							ctxForSubDir.AddInfo("FileModificationTime",
								new string(subDirInfo.FileTime), true);
						}
					}
					RawInfo rawForSubDir = new RawInfo();
					rawForSubDir.Context = ctxForSubDir;
					//no RawBytes for directory
					infoList.Add(rawForSubDir);
					GetObjectsInfoFromDir_(infoList, extractionInfoMap, extractionMetaDataMap, 
						subDir, mainDir, ctxForSubDir, idGenerator, filter);
				}
			}
		}
		/// <summary>
		/// return the db constant for FileFormats enum for specific KeyView format name
		/// </summary>
		/// <param name="fmtStr">keyView file format</param> 
		/// <returns>matching db constant</returns> 
		private static FileFormats ParseFormat_(string fmtStr)
		{
			StringBuilder strBldr = new StringBuilder(fmtStr, fmtStr.Length);
			strBldr.Replace(' ', '_');
			return (FileFormats)System.Enum.Parse(typeof(FileFormats), strBldr.ToString());
		}
		
		private static string TranslateLocation_(string location)
		{
			return location.Replace('/', '\\');
		}

		private static bool IsInsideDirectory_(string baseDir, string relativePath)
		{
			string basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
				+ Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(Path.Combine(baseDir, relativePath));
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}
	}
}
