/*
 * Parses office and container files through the KeyView filter, handing out a container's nested
 * files one at a time, each with its own context and extracted text. StartParse_ pushes a root
 * node onto a stack. Each InternalMoveNext_ pops one node, loads its bytes into currentFile_,
 * probes the format and fills the context; when extraction is required, ExtractSubsFile_ writes
 * sub-files into the temp folder and pushes them as new nodes. InternalGetContext_ and
 * InternalGetText_ work on whatever currentFile_ holds, so they must follow a successful move.
 * Passwords for protected containers come from ParserHelper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Common.InspectorEntities;
using Autonomy.API.Filter;

namespace Caltavex.Backend.Agent.Controller.TextExtraction.KeyView
{
	/// <summary>
	/// This parser is using KeyView to extract data from office formats
	/// </summary>
	[Serializable]
	public class KeyViewParser : BaseDataParser
	{
		#region consts

		//KeyView's return exceptions of this type for subfiles in password protected containers
		private const string ROOT_PREFIX = "root/";
		/// <summary>
		/// Matched by substring in an exception's Message in InternalMoveNext_ to trigger one more
		/// password attempt.
		/// </summary>
		private const string PASSWORD_PROTECTED_ERROR = "KVERR_PasswordProtected";
		/// <summary>
		/// Matched in FilterException messages so a missing reader is not logged as an error; the
		/// file is still marked as not a container.
		/// </summary>
		private const string NO_READER_ERROR = "KVERR_NoReader";
		public const string PARSER_NAME = "KeyViewParser";
		/// <summary>
		/// KeyView library default names and paths init argument names
		/// </summary>
		public abstract class KeyViewConsts
		{
			public const String KeyViewLibDir = "kv_lib";

		}

		/// <summary>
		/// Arguments for initialization
		/// </summary>
		public abstract class InitArgs
		{
			/// <summary>
			/// Full path to KeyView dlls
			/// </summary>
			public const String KeyViewLibraryPath = "KeyViewLibraryPath"; 
		}

		/// <summary>
		/// A PDF is re-extracted right-to-left only if its text holds words at least this many
		/// characters long from the range below.
		/// </summary>
		private const int HEBREW_MIN_WORD_LENGTH = 3;

		#endregion consts

		#region fields
		
		/// <summary>
		/// Null means every format has its sub-files extracted; see IsExtractionRequired_.
		/// </summary>
		private ExtractionRequiredCallback extractionRequiredCallback_;
		private KeyViewFilter filter_;
		/// <summary>
		/// Pending files, last pushed popped first, so the walk goes depth first and a container's
		/// later sub-files come out before its earlier ones.
		/// </summary>
		private Stack<FileTreeNode> fileTree_;
		/// <summary>
		/// The file most recently popped by InternalMoveNext_; InternalGetContext_,
		/// InternalGetText_ and GetEncoding_ read it, and it is replaced for every child node.
		/// </summary>
		private FileDataBag currentFile_;
		/// <summary>
		/// Bounds of the Unicode range searched in PDF output; see HEBREW_MIN_WORD_LENGTH.
		/// </summary>
		private readonly char UNICODE_HEBREW_FIRST_CHAR = Convert.ToChar(0x5D0);
		private readonly char UNICODE_HEBREW_LAST_CHAR = Convert.ToChar(0x5E9);

		#endregion fields

		#region delegates

		/// <summary>
		/// Callbcak to get indication whether a child file extraction is required
		/// </summary>
		/// <param name="fileFormat">The child file format</param>
		/// <returns>true if child extraction is required, false otherwise</returns>
		public delegate bool ExtractionRequiredCallback(FileFormats fileFormat);

		#endregion delegates

		#region constructors

		/// <summary>
		/// Constuctor for use with ParserFactory
		/// </summary>
		public KeyViewParser() : base(PARSER_NAME)
		{
			extractionRequiredCallback_ = null;
		}

		/// <summary>
		/// Constructor taking a callback to determine whether to extract child files
		/// </summary>
		/// <param name="getChildExtractionCallback">The callback</param>
		public KeyViewParser(ExtractionRequiredCallback getChildExtractionCallback)
			:base(PARSER_NAME)
		{
			extractionRequiredCallback_ = getChildExtractionCallback;
		}

		public KeyViewParser(ExtractionRequiredCallback getChildExtractionCallback, System.Runtime.Remoting.Lifetime.ISponsor sponsor)
			: base(PARSER_NAME, sponsor)
		{
			extractionRequiredCallback_ = getChildExtractionCallback;
		}

		#endregion constructors

		#region public methods

		public override IDataParser Clone()
		{
			// The copy shares the callback and base fields but gets no filter, tree or current
			// file, so it needs StartParse_ before use; StartParse_ creates a filter when none is
			// set.
			KeyViewParser parser = (KeyViewParser)this.MemberwiseClone();
			parser.filter_ = null;
			parser.fileTree_ = null;
			parser.currentFile_ = null;
			return parser;
		}

		#endregion public methods

		#region BaseDataParser methods

		/// <summary>
		/// Move to the next available child 
		/// </summary>
		/// <param name="avilableText">Set to null</param>
		/// <returns>The result of processing the next child</returns>
		protected override ExtractionResult InternalMoveNext_(ref RawBytes bytes, out string avilableText, bool extractAll)
		{
			avilableText = null;

			// An empty stack ends the walk: the root and every pushed sub-file have been handed
			// out.
			if (this.fileTree_.Count == 0)
			{
				return ExtractionResult.ReachedEnd;
			}

			FileTreeNode node = fileTree_.Pop();

			try
			{
				//if node is a child, replace the data with the one extracted to file
				if (!node.Path.Equals(String.Empty))
				{
					// The root keeps the bytes passed in; a child is read back from the temp file
					// its extraction wrote.
					bytes = this.CreateRawBytes_(node.Path, false, true);
				}

				Caltavex.Common.Policy.Inspector.Context CurrentContext = null;
				// Only the root carries its own context; a child carries its container's context,
				// cloned here so each child's entries stay apart from the parent's and its
				// siblings'.
				if (null == node.ParentContext)
				{
					//if was extracted as root, reuse original context
					CurrentContext = node.CurrentContext;
				}
				else
				{
					//otherwise, create a copy of original context to reflect current extracted file
					CurrentContext = node.ParentContext.Clone();
					// A child starts marked as not a container; ExtractSubsFile_ changes this if
					// it finds sub-files in it.
					CurrentContext.AddInfo("IsContainer", Boolean.FalseString);
				}

				// Children only (the root has ParentId -1): the previous file's stream is closed
				// and a new bag built on the child bytes; the root uses the bag made in
				// StartParse_.
				if (node.ParentId >= 0)
				{
					//dispose of previous file data (temp file at this stage)
					if (currentFile_ != null)
						currentFile_.Dispose();

					// A child's DataLocation builds on its container's: a container at
					// 'c:\in\a.zip' with child 'doc/b.txt' gives 'c:\in\a.zip/doc/b.txt'; without
					// one the temp path is used.
					if (CurrentContext.Contains("DataLocation") )
					{
                        string parent_path = CurrentContext["DataLocation"][0];
                        CurrentContext.AddInfo("DataLocation", parent_path + "/" + node.FileName);
					}else
					{
                        CurrentContext.AddInfo("DataLocation", node.Path);
					}

					//prepare the data bag
					currentFile_ = new FileDataBag();
					currentFile_.Data = bytes;
				}

				// FileName is the last segment of DataLocation, so in the example above it becomes
				// 'b.txt'.
				if (CurrentContext.Contains("DataLocation"))
					CurrentContext.AddInfo("FileName",Path.GetFileName(CurrentContext["DataLocation"][0]));

				// Byte length of the current data; a Size summary hint added after a successful
				// move overwrites it.
				CurrentContext.AddInfo("DataSize", currentFile_.Data.Length.ToString());

				currentFile_.Context = CurrentContext;

				//probe the file
				ADDOCINFO? info = filter_.GetDocInfo(this.currentFile_.Data);
				// A format KeyView cannot identify stops the move here: no sub-files are pushed,
				// summary info is skipped, and the stream is still closed in finally.
				if (info == null)
				{
                    return ExtractionResult.UnknownFormat;
				}

				FileFormats fmt = info.Value.eFormat;

				// Kept on the bag so GetEncoding_ and InternalGetText_ can pick the encoding and
				// PDF handling.
				currentFile_.FileFormat = fmt;

				//indicate file format and type in context
				CurrentContext.AddInfo("DataFormat", fmt.ToString());

				//check if we need to extract file
				bool isRequired = IsExtractionRequired_(fmt);

				// extractAll overrides the callback's answer.
				if (extractAll || isRequired)
				{
					//if reader was missing no need to try extraction
					if(!node.NoReader)
					{
						try
						{
							ExtractSubsFile_(CurrentContext, node, fmt, 0);
						}
						catch (FilterPasswordProtectedException ex)
						{
							try
							{
								string password = this.GetPasswordForFile_(CurrentContext);
								if(password != null)
								{
									this.currentFile_.DataInfoTable  = new Dictionary<DataInfo, string>();
									this.currentFile_.DataInfoTable.Add(DataInfo.Password, password);
									ExtractSubsFile_(CurrentContext, node, fmt, ex.SubFileIndex); 
								}
								else
								{
									CurrentContext.AddInfo("IsContainer", Boolean.FalseString);
									this.tracer_.Error("Failed to retrieve password for container");
								}
							}
							catch (Exception e)
							{
								// The retry can fail with the same protected error as a plain
								// exception; it is recognised by message text and gets one more
								// attempt from the first exception's index, while any other
								// failure ends this move as Failed.
								if(e.Message.IndexOf(PASSWORD_PROTECTED_ERROR) > -1 )
								{
									string password = this.GetPasswordForFile_(CurrentContext);
									if(password != null)
									{
										this.currentFile_.DataInfoTable  = new Dictionary<DataInfo, string>();
										this.currentFile_.DataInfoTable.Add(DataInfo.Password, password);
										ExtractSubsFile_(CurrentContext, node, fmt, ex.SubFileIndex);
									}
									else
									{
										CurrentContext.AddInfo("IsContainer", Boolean.FalseString);
										this.tracer_.Error("Failed to retrieve password for container");
									}
								}
								else
								{
									this.tracer_.Error(e, "Failed to retrieve password for container");
									CurrentContext.AddInfo("IsContainer", Boolean.FalseString);
									return ExtractionResult.Failed;
								}
							}
						}
						catch(FilterException ex)
						{
							if(!ex.Message.Contains(NO_READER_ERROR))
							{
								this.tracer_.Error("ExtractOpenDocument failed, error {0}", ex);
							}
							CurrentContext.AddInfo("IsContainer", Boolean.FalseString);
						}
						catch (Exception ex)
						{
							this.tracer_.Error(ex, "Failed to retrieve extracted data from file");
							CurrentContext.AddInfo("IsContainer", Boolean.FalseString);
						}
					}
				}
				else
				{
					CurrentContext.AddInfo("IsContainer", Boolean.FalseString);
				}
			}
			catch (Exception ex)
			{
				this.tracer_.Error(ex);
				return ExtractionResult.Failed;
			}
			finally
			{
				//close current file's stream
				try
				{
					currentFile_.Data.CloseStream();
				}
				catch (Exception e)
				{
					this.tracer_.Error(e, "Failed to close raw bytes stream");
				}
			}

			// Reached only on the success path; each summary field is renamed and added by
			// AddHintToContext_.
			IEnumerable<KeyViewFilter.KVInfoElement> summaries = filter_.GetSummaryInfo(this.currentFile_.Data);

			foreach (KeyViewFilter.KVInfoElement element in summaries)
			{
				AddHintToContext_(element.type, element.value, currentFile_.Context);
			}

			return ExtractionResult.Succeeded;
		}

		protected override Caltavex.Common.Policy.Inspector.Context InternalGetContext_()
		{
			// Returns the context of the file last popped, so it is meaningful only after a move.
			return currentFile_.Context;
		}

		protected override void InternalDispose_(bool dispose)
		{
			if(dispose)
			{
				//dispose of filter resources
				this.filter_.Dispose();
		
				// dispose of current file data bag's resources (opened streams or temp files)
				if (currentFile_ != null)
				{
					currentFile_.Dispose();
				}
			}
		}


		protected override RawBytes InternalGetText_()
		{
			if (currentFile_.Data == null)
				return null;
			
			Encoding encoding;
			RawBytes extractedData = null;
			string tempFilePath = null;

			try
			{
				// Formats the filter cannot take text from give null rather than an exception.
				if (!filter_.CanExtractText(currentFile_.Data))
				{
					return null;
				}

				//determine encoding
				GetEncoding_(out encoding);

				filter_.SetSourceEncoding(encoding);
				filter_.SetPDFDirection(LPDF_DIRECTION.LPDF_AUTO);

				//KeyView only processes file (excluding its children) content passed as data,
				//so we write it to a temp file and pass its path
				do
				{
					// GUID names are drawn until one is not yet present in TempFilesFolder.
					tempFilePath = Path.Combine(TempFilesFolder, Guid.NewGuid().ToString());
				}
				while (File.Exists(tempFilePath));

				if (currentFile_.Data.FilePath != null)
				{
					tracer_.Info("going to filter text from: " + currentFile_.Data.FilePath);
				}
				filter_.ExtractText(currentFile_.Data, tempFilePath);

				// The first pass uses automatic PDF direction; if a PDF's output then holds
				// qualifying words in the Hebrew letter range, the same file is extracted again
				// right-to-left over the same temp file.
				if ( ( (int)currentFile_.FileFormat == (int)FileFormats.PDF) && TextUtils.ContainsWordsInUnicodeRange(tempFilePath, (int)UNICODE_HEBREW_FIRST_CHAR, (int)UNICODE_HEBREW_LAST_CHAR, HEBREW_MIN_WORD_LENGTH))
				{
					filter_.SetPDFDirection(LPDF_DIRECTION.LPDF_RTL);
					filter_.ExtractText(currentFile_.Data, tempFilePath);
				}

				// The result reads from the temp file and carries the filter's output encoding,
				// not the source encoding set above.
				extractedData = CreateRawBytes_(tempFilePath, false, true);
				extractedData.Encoding = filter_.GetOutputEncoding();
			}
			catch (Exception ex)
			{
				this.tracer_.Error(ex);
				string exText = ex.ToString();
				if (currentFile_.Data.FilePath != null)
				{
					exText = "failed to filter file at: " + currentFile_.Data.FilePath + " due to Exception: \n" + exText;
				}

				// On failure the partial temp file is deleted, ignoring delete errors, and the
				// error is rethrown as TextExtractionFailedException whose text names the source
				// path when known.
				if (tempFilePath != null && File.Exists(tempFilePath))
				{
					tracer_.Warning("Text extraction Failed: deleting temp file {0}.", tempFilePath);
					try
					{
						File.Delete(tempFilePath);
					}
					catch (Exception) { }
				}

				//report error with lower verbosity
				throw new TextExtractionFailedException(exText);
			}

			return extractedData;
		}

		#endregion BaseDataParser methods

		#region private methods

		private void GetEncoding_(out Encoding encoding)
		{
			// A CodePage entry in the context wins; its single value is parsed as an integer, so
			// '1255' selects code page 1255.
			if (currentFile_.Context.Contains("CodePage"))
			{
				int codePage = Convert.ToInt32(currentFile_.Context.GetSingleValue("CodePage"));
				encoding = Encoding.GetEncoding(codePage);
			}
			else if (currentFile_.FileFormat == FileFormats.TEXT ||
				(int)currentFile_.FileFormat == (int)FileFormats.SPREADSHT ||
				(int)currentFile_.FileFormat == (int)FileFormats.WORD6 ||
				(int)currentFile_.FileFormat == (int)FileFormats.WORD_PERFECT
				||(int)currentFile_.FileFormat == (int)FileFormats.XML) 
			{
				// Text, spreadsheet, Word 6, WordPerfect and XML formats pass null to
				// SetSourceEncoding; every other format is read as UTF-16 (Encoding.Unicode).
				encoding = null;
			}
			else
			{
				encoding = Encoding.Unicode;
			}
		}

		/// <summary>
		/// Called before the firs MoveNext_()
		/// </summary>
		/// <param name="data">The data to parse</param>
		/// <param name="baseCtx">The data info context</param>
		/// <returns>
		/// Succeeded - initialization was successful
		/// Failed - initialization failed for any reason
		/// </returns>
		protected override ExtractionResult StartParse_(RawBytes data, Context baseCtx)
		{
			currentFile_ = new FileDataBag();
			currentFile_.Data = data;
			if (null == currentFile_.Context)
			{ 
				currentFile_.Context = baseCtx;
			}
			currentFile_ = new FileDataBag();
			currentFile_.Data = data;

			try
			{
				if (filter_ == null)
					filter_ = new KeyViewFilter();

				// Every parse starts a fresh stack that holds only the root.
				fileTree_ = new Stack<FileTreeNode>();
                ExtractOpenDocConfig configBlock = new ExtractOpenDocConfig();
                configBlock.UserName = null;
                configBlock.Password = null;
                configBlock.UserIDFile = null;
                configBlock.CreateRootNode = true;
				configBlock.ExtractDirectory = TempFilesFolder;

                // Add root file to the tree
                bool noReader = false;
                int id = 0;
                // The root has ParentId -1, id 0, no parent context and an empty path and name;
                // InternalMoveNext_ recognises it by the empty path and null parent context.
                FileTreeNode root = new FileTreeNode(-1, id, baseCtx, null, String.Empty, String.Empty, true);
                root.NoReader = noReader;
				// The bag ends up with baseCtx as its context, so the root's file reports the
				// caller's context.
				if (null == currentFile_.Context)
				{
					currentFile_.Context = baseCtx;
				}
                fileTree_.Push(root);

                return ExtractionResult.Succeeded;


			}
			catch (Exception e)
			{
				base.TraceError_(e, "StartParse failed to complete due to unknown error");
				return ExtractionResult.Failed;
			}
		}


		protected override bool CanParse_(RawBytes data, Context ctx)
		{
			// Probes with a short-lived filter of its own, disposed right after, so it needs no
			// StartParse_.
			using (KeyViewFilter filter = new KeyViewFilter())
			{
				bool can_parse = filter.CanParse(data);
				return can_parse;
			}
		}
		protected override void InternalInit_(IDictionary<string, string> initArgs)
		{
			//if path is not loaded already load it
			// i.e. for UI and Agent
			if (string.IsNullOrEmpty(KeyViewFilter.KeyViewDir))
			{
				KeyViewFilter.KeyViewDir = initArgs[InitArgs.KeyViewLibraryPath];
			}
		}

		private void ExtractSubsFile_(Context currentCtx, FileTreeNode currentNode, FileFormats fmt, int startIndex)
		{
			// Get subfile list
			int parentId = currentNode.SelfId;

            KeyViewExtraction kvExtractor = filter_.CreateExtractor(this.TempFilesFolder, this.currentFile_.Data);
            try
            {
                int filesNum = kvExtractor.GetSubFilesNum();

                // update if this is a container
                if (filesNum > 0)
                {
                    currentCtx.AddInfo("IsContainer", Boolean.TrueString);
                }
                else
                {
                    currentCtx.AddInfo("IsContainer", Boolean.FalseString);
                    return;
                }

                // Stays true only if every listed entry is a folder or an external reference; the
                // file is then marked not a container after the loop.
                bool isContainer = true;
                for (int i = startIndex; i < filesNum; i++)
                {
                    try
                    {
                        KeyViewExtraction.KVSubFileInfo pFileInfo = kvExtractor.GetSubFileInfo(i);

                        // Folders and external references have nothing to extract and are skipped.
                        if (KeyViewExtraction.KVSubFileType.Folder == pFileInfo.subFileType ||
                            KeyViewExtraction.KVSubFileInfoFlag.External == pFileInfo.infoFlag)
                        {
                            continue;
                        }
                        isContainer = false;

                        String actualFileName = pFileInfo.subFileName;

                        // Remove root/ prefix
                        if (actualFileName.StartsWith(ROOT_PREFIX, true, null))
                        {
                            actualFileName = actualFileName.Remove(0, ROOT_PREFIX.Length);
                        }

                        // Only the last name segment is used; if it still resolves outside
                        // TempFilesFolder a GUID name replaces it, and a name already taken gets a
                        // numeric suffix.
                        String filePath = Path.Combine(TempFilesFolder, GetFileName_(actualFileName));
                        if (!IsInsideFolder_(filePath, TempFilesFolder))
                        {
                            filePath = Path.Combine(TempFilesFolder, Guid.NewGuid().ToString());
                        }
                        if (File.Exists(filePath))
                        {
                            filePath = GetUniqueFileName_(filePath);
                        }

                        KeyViewExtraction.KVSubFileExtractInfo subInfo;
                        subInfo = kvExtractor.ExtractSubFile(i, filePath);

                        // KeyView's own output path is preferred; otherwise the path is rebuilt
                        // from the full sub-file name, and a name resolving outside the temp
                        // folder drops the sub-file.
                        String path = null;
                        if (subInfo.filePath != null)
                            path = subInfo.filePath;
                        else if (subInfo.fileName != null) // some parser needs the name to differentiate
                        {					// between the subfiles
                            path = Path.Combine(TempFilesFolder, actualFileName);
                            if (!IsInsideFolder_(path, TempFilesFolder))
                            {
                                path = null;
                            }
                        }

                        if (path != null)
                        {
                            // Children are pushed with no own context and the container's context
                            // as parent, so InternalMoveNext_ clones it when they are popped; the
                            // sub-file index i becomes the node's id.
                            bool needsExtraction = (subInfo.infoFlag & KeyViewExtraction.KVSubFileExtractInfoFlag.NeedsExtraction) == KeyViewExtraction.KVSubFileExtractInfoFlag.NeedsExtraction;
                            fileTree_.Push(new FileTreeNode(parentId, i, null, currentCtx, path, actualFileName, needsExtraction));
                        }
                    }
                    catch (FilterPasswordProtectedException) //internal to ExtractSubs_
                    {
                        throw;
                    }
                    catch (FilterException ex)
                    {
                        this.TraceError_(ex, "Failed to extract subfile");
                    }
                }//for

                if (isContainer)
                {
                    currentCtx.AddInfo("IsContainer", Boolean.FalseString);
                }
            }//try
            finally
            {
                // Close resource
                try
                {
                    if (kvExtractor != null)
                        kvExtractor.Dispose();
                }
                catch (Exception e)
                {
                    this.tracer_.Error(e, "Failed to call filter ExtractCloseDocument");
                }
            }//finally
		}//extractSubsFile_

		private string GetPasswordForFile_(Context ctx)
		{
			// The password slot starts as null and ParserHelper fills it in place; null comes back
			// when there is no helper, the helper throws, or it leaves the slot empty.
			Dictionary<DataInfo, string> dataInfo = new Dictionary<DataInfo, string>();
			dataInfo.Add(DataInfo.Password, null);

			if (null != this.ParserHelper)
			{
				try
				{
					this.ParserHelper.GetMoreDataInfo(ctx, dataInfo);
				}
				catch(Exception e)
				{
					try
					{
						this.tracer_.Error(e, "Failed to get password using GetMoreInfoDelegate for file {0}", ctx.GetSingleValue("DataLocation"));
					}
					catch{}
				}
				if (dataInfo[DataInfo.Password] == null)
				{
					return null;
				}
				return dataInfo[DataInfo.Password];
			}
			return null;
		}

		/// <summary>
		/// GetFileName_: extracts just the filename from a complete path
		/// </summary>
		private String GetFileName_(String path)
		{
			// Only '/' separators count: 'a/b.doc' gives 'b.doc', while 'a/' (slash last) and
			// 'b.doc' come back unchanged.
			int index = path.LastIndexOf('/');

			if ((index == -1) || (path.Length - 1 <= index))
			{
				return path;
			}

			return path.Substring(index + 1, path.Length - index - 1);
		}

		private bool IsInsideFolder_(String path, String folder)
		{
			try
			{
				// Both paths are made absolute and the folder gets a trailing separator, so
				// 'C:\tmp2\x' is not inside 'C:\tmp'; 'x/../../y' resolves outside and fails, and
				// any path error counts as outside.
				String baseDir = Path.GetFullPath(String.IsNullOrEmpty(folder) ? "." : folder);
				if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					baseDir += Path.DirectorySeparatorChar;
				}
				String fullPath = Path.GetFullPath(path);
				return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception)
			{
				return false;
			}
		}

		private String GetUniqueFileName_(String filePath)
		{
			// Suffixes start at _0 and count up: if 'b.doc' and 'b.doc_0' exist, 'b.doc_1' is
			// returned.
			int count = 0;
			String newName = filePath + "_" + count;

			while (File.Exists(newName))
			{
				count++;
				newName = filePath + "_" + count;
			}

			return newName;
		}

		/// <summary>
		/// Class to bind a file with original location and extraction name
		/// </summary>
		private class FileTreeNode
		{
			/// <summary>
			/// ParentId -1 marks the root; a child's ParentId is its container's SelfId, and its
			/// SelfId is its sub-file index in that container.
			/// </summary>
			private int parentId_;
			private int selfId_;
			private Context parentContext_;
			private Context currentContext_;
			private string selfPath_;
			private bool needsExtract_;
			private string fileName_;
			private bool noReader_;
			public FileTreeNode(int parentId, int selfId, Context currentCtx, Context parentContext, string path, string name, bool needsExtract)
			{
				parentId_ = parentId;
				selfId_ = selfId;
				parentContext_ = parentContext;
				selfPath_ = path;
				needsExtract_ = needsExtract;
				fileName_ = name;
				currentContext_ = currentCtx;
				this.noReader_ = false;
			}

			public bool NoReader
			{
				get { return this.noReader_; }
				set { this.noReader_ = value; }
			}

			public string FileName
			{
				get
				{
					return fileName_;
				}
			}

			public bool NeedsExtract
			{
				get { return this.needsExtract_; }
			}

			public string Path
			{
				get
				{
					return selfPath_;
				}
			}

			public int ParentId
			{
				get
				{
					return parentId_;
				}
			}

			public int SelfId
			{
				get
				{
					return selfId_;
				}
			}

			public Context ParentContext
			{
				get
				{
					return parentContext_;
				}
			}

			public Context CurrentContext
			{
				get 
				{
					return currentContext_;
				}
				set
				{
					currentContext_ = value;
				}
			}
		}



		/// <summary>
		/// clss used to keep context and other data objects together when extracting
		/// </summary>
		private class FileDataBag
		{
			public RawBytes Data;
			public Context Context;
			public FileFormats FileFormat;
			public IDictionary<DataInfo, string> DataInfoTable;

			/// <summary>
			/// Closes only the data stream and ignores any error from it.
			/// </summary>
			internal void Dispose()
			{
				if (Data != null)
				{
					try
					{
						this.Data.CloseStream();
					}
					catch{}
				}
			}
		}
		#endregion private methods

		/// <summary>
		/// Carries the index of the sub-file where protection was hit, so extraction can resume
		/// from it.
		/// </summary>
		[Serializable]
		public class FilterPasswordProtectedException : Autonomy.API.Filter.FilterException 
		{
			private int subFileIndex_;

			public FilterPasswordProtectedException(Autonomy.API.Filter.FilterException trigger, int subFileIndex)
			{
				this.subFileIndex_ = subFileIndex;
			}

			public int SubFileIndex
			{
				get
				{
					return this.subFileIndex_;
				}
				set
				{
					this.subFileIndex_ = value;
				}
			}
		}

		/// <summary>
		/// Translate the KeyView Metadata names to the context's names
		/// </summary>
		/// <param name="hint"> The Metadata's hint value </param>
		/// <param name="value"> The object that contain the Metadata's value </param>
		/// <param name="ctx"> The context to addi the value to </param>
		private void AddHintToContext_(string hint, string value, Context ctx)
		{
			// Known hints are renamed to context names, Size overwrites DataSize with the flag set
			// to true, and any other hint is added under its KeyView name.
			switch (hint)
			{
				case "Author":
					ctx.AddInfo("AuthorUserName", value, false);
					break;
				case "Size":
					ctx.AddInfo("DataSize", value, true);
					break;
				case "Company":
					ctx.AddInfo("FileCompany", value, false);
					break;
				case "Title":
					ctx.AddInfo("FileTitle", value, false);
					break;
				case "Template":
					ctx.AddInfo("FileTemplate", value, false);
					break;
				case "Subject":
					ctx.AddInfo("FileSubject", value, false);
					break;
				default:
					ctx.AddInfo(hint, value, false);
					break;
			}
		}

		private FileFormats ParseFormat_(string fmtStr)
		{
			StringBuilder builder = null;
			try
			{
				// Spaces become underscores before Enum.Parse, so 'UNKNOWN FMT' parses as
				// UNKNOWN_FMT; an unknown name or null input also returns UNKNOWN_FMT.
				builder = new StringBuilder(fmtStr, fmtStr.Length);
				builder.Replace(' ', '_');
				return (FileFormats)Enum.Parse(typeof(FileFormats), builder.ToString());
			}
			catch (Exception e)
			{
				this.tracer_.Error(e, "File format {0} unrecognized, returning Unknown_Fmt", builder);
				return FileFormats.UNKNOWN_FMT;
			}
		}

		private bool IsExtractionRequired_(FileFormats fmt)
		{
			// If there is no extraction required callback assume extraction is required
			if (extractionRequiredCallback_ == null)
			{
				return true;
			}

			// Otherwise the caller's answer for this format decides whether its sub-files are
			// extracted.
			return extractionRequiredCallback_(fmt);
		}
	}
}
