/*
 * Turns one input document and every file nested inside it into text and metadata, one file per
 * call, using the KeyView filter. StartParse_ opens the root document and pushes a single root
 * node onto a stack. Each InternalMoveNext_ pops a node, makes it the current file, and fills its
 * context with location, name, size and format. When extraction is wanted, it opens the file as a
 * container and pushes each extracted subfile as a new node, so the tree is walked depth first.
 * InternalGetContext_ and InternalGetText_ then act on currentFile_, which each move replaces. A
 * password-protected subfile aborts the loop with its index, so extraction resumes there once
 * ParserHelper supplies a password.
 */
namespace Caltavex.Backend.Agent.Controller.TextExtraction
{
using System;
using System.Diagnostics;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils;
using System.IO;
using Autonomy.API.Filter;
using Autonomy.API.Options;
using System.Runtime.Remoting.Lifetime;
using Caltavex.Backend.Agent.Controller.Policy;

///<summary>
///<para>Description: This class implements the KeyView text extraction engine by deriving from the abstract BaseDataParser class</para>
///</summary>
[Serializable]
public class KeyViewFileParser : BaseDataParser
{
    #region Consts
    public abstract class KeyViewConsts
    {
        public const string KeyViewLibDir = "kv_lib";
    }
    #endregion

    #region Fields
    /// <summary>
    /// Decides, per detected format, whether a file's subfiles are extracted; when none is given,
    /// IsExtractionRequired_ answers true for every format.
    /// </summary>
    public delegate bool ExtractionRequiredCallback(FileFormats fileFormat);

    public const string PARSER_NAME = "KeyViewFileParser";

    private const string FILTER_UNICODE_ENCODING = "KVCS_UNICODE";
    private const string FILTER_DEFAULT_ENCODING = "KVCS_UNKNOWN";
    private const string UNKNOWN_FORMAT = "Unknown_Fmt";
    /// <summary>
    /// Flags passed to every Filter this class creates, whether for the root document, for format
    /// probing in CanParse_ or for text output in InternalGetText_.
    /// </summary>
    private const uint FILTER_FLAGS = 2348810240;
    /// <summary>
    /// Stripped case-insensitively from subfile names before they become the node's FileName and
    /// the base of the extract path.
    /// </summary>
    private const string ROOT_PREFIX = "root/";
    /// <summary>
    /// Matched as a substring of filter exception messages to recognise a password-protected
    /// subfile.
    /// </summary>
    private const string PASSWORD_PROTECTED_ERROR = "KVERR_PasswordProtected";
    /// <summary>
    /// Matched in exception messages to spot a document with no reader; such a document is marked
    /// non-container without logging an error.
    /// </summary>
    private const string NO_READER_ERROR = "KVERR_NoReader";

    /// <summary>
    /// Minimum length of a Hebrew word that makes InternalGetText_ filter a PDF a second time in
    /// right-to-left order.
    /// </summary>
    private const int HEBREW_MIN_WORD_LENGTH = 3;
    private readonly char UNICODE_HEBREW_FIRST_CHAR = Convert.ToChar(0x5D0); // Alef Character
    private readonly char UNICODE_HEBREW_LAST_CHAR  = Convert.ToChar(0x5E9); // Shin Character

    /// <summary>
    /// May be null, in which case every format counts as needing extraction.
    /// </summary>
    ExtractionRequiredCallback extractionRequiredCallback_;

    /// <summary>
    /// Holds the open root document and every extraction handle; created in StartParse_, and shut
    /// down and set to null in InternalDispose_.
    /// </summary>
    private Filter filter_;
    /// <summary>
    /// Pending nodes; because the last subfile pushed is popped first, a container's children are
    /// processed before its siblings, in reverse index order.
    /// </summary>
    private Stack<FileTreeNode> fileTree_;
    private string filterLibDirectory_;
    /// <summary>
    /// State of the file produced by the latest move; InternalGetText_ and InternalGetContext_ read
    /// it, so they always refer to the most recent InternalMoveNext_.
    /// </summary>
    private FileDataBag currentFile_;
    #endregion

    #region Ctors
    public KeyViewFileParser() :
        base(PARSER_NAME)
    {
        extractionRequiredCallback_ = null;
    }
    public KeyViewFileParser(ExtractionRequiredCallback getChildExtractionCallback) :
        base(PARSER_NAME)
    {
        extractionRequiredCallback_ = getChildExtractionCallback;
    }
    /// <summary>
    /// Same as the callback constructor, but passes a remoting lifetime sponsor on to the base
    /// parser.
    /// </summary>
    public KeyViewFileParser(ExtractionRequiredCallback getChildExtractionCallback, ISponsor sponsor) :
        base(PARSER_NAME, sponsor)
    {
        extractionRequiredCallback_ = getChildExtractionCallback;
    }
    #endregion

    #region BaseDataParser Members

    /// <summary>
    /// Returns ReachedEnd on an empty stack, UnknownFormat when the filter names no format, Failed
    /// on an unexpected error or an unresolved password failure, and Succeeded otherwise, even when
    /// container extraction failed.
    /// </summary>
    protected override ExtractionResult InternalMoveNext_(ref RawBytes bytes, out string avilableText, bool extractAll)
    {
        avilableText = null;
        if (fileTree_.Count == 0)
        {
            return ExtractionResult.ReachedEnd;
        }
        FileTreeNode node = fileTree_.Pop();

        try
        {
            // The root node has an empty path, so the caller's bytes are kept; a subfile is read
            // back from the temp path it was extracted to.
            if (!node.Path.Equals(String.Empty))
            {
                bytes = CreateRawBytes_(node.Path, false, true);

            }
            #region Context cloning and parent addition, reset extracted data

            Context ctx = null;
            // The root keeps its own context, while a subfile clones the parent's so it inherits
            // the parent's properties; IsContainer is reset because the clone would carry the
            // parent's True.
            if (node.ParentContext == null)//handle root file
            {
                ctx = node.CurrentContext;
            }
            else
            {
                ctx = node.ParentContext.Clone();
                ctx.AddInfo("IsContainer", bool.FalseString, true);
            }
            // Only subfiles replace currentFile_; the root keeps the bag built in StartParse_.
            // Disposing the previous bag closes its stream.
            if (node.ParentId >= 0)
            {
                if (currentFile_ != null)
                    currentFile_.Dispose();
                // Locations chain through nesting: a parent at "mail.msg" with subfile "a.zip"
                // gives "mail.msg/a.zip", and its child "doc.txt" then gets
                // "mail.msg/a.zip/doc.txt". With no parent location, the temp path is used.
                if (ctx.Contains("DataLocation"))
                {
                    string parentDataLocation = ctx.GetSingleValue("DataLocation");
                    ctx.AddInfo("DataLocation", parentDataLocation + "/" + node.FileName, true);
                }
                else
                {
                    ctx.AddInfo("DataLocation", node.Path, true);
                }

                // Points the shared filter at the extracted subfile, so the format query and the
                // container open below act on it and not on the previous file.
                filter_.SetInputSource(node.Path);

                //if not normal sub file clear fields for reuse
                currentFile_ = new FileDataBag();
                currentFile_.Data = bytes;
            }
            #endregion

            if (ctx.Contains("DataLocation"))//Just to be sure that we have some File name in context
            {
                // The name is the last segment of DataLocation, e.g. "doc.txt" for
                // "mail.msg/a.zip/doc.txt".
                ctx.AddInfo("FileName", Path.GetFileName(ctx["DataLocation"][0]), true);
            }
            ctx.AddInfo("DataSize", currentFile_.Data.Length.ToString(), true);

            currentFile_.Context = ctx;
            FileFormats fmt = 0;
            // Items flagged TextualDataItem "True" skip format detection; fmt stays 0 and
            // currentFile_.FileFormat is left unchanged.
            if (!ctx.Contains("TextualDataItem") || ctx["TextualDataItem"][0] != true.ToString())
            {
                DocFormatInfo fmtInfo = filter_.GetDocFormatInfo();
                if (fmtInfo.DocumentFormat == null ||
                     fmtInfo.DocumentFormat.Equals(String.Empty))
                {
                    // This early return skips extraction and metadata; the finally block still
                    // closes the document handle and the stream.
                    return ExtractionResult.UnknownFormat;
                }
                else
                {
                    //try to parse fmt:
                    fmt = ParseFormat_(fmtInfo.DocumentFormat);
                }
                currentFile_.FileFormat = fmt;
                ctx.AddInfo("DataFormat", fmt.ToString(), true);
            }

            // The callback is consulted even when extractAll is set, but then its answer doesn't
            // change the outcome.
            bool needExtraction = IsExtractionRequired_(fmt);

            if (extractAll || needExtraction)
            {
                // NoReader is set only on the root when opening it reported no reader; such a file
                // is not opened as a container.
                if (!node.NoReader)
                {
                    try
                    {
                        // A first attempt starts at subfile 0.
                        ExtractSubsFile_(ctx, node, fmt, 0);
                    }

                    catch (FilterPasswordProtectedException fppe)
                    {
                        // The password is stored in a fresh DataInfoTable, which ExtractSubsFile_
                        // reads into its open config. Extraction resumes at the failing index, so
                        // subfiles already pushed are not pushed again.
                        try//Handle passowrd protected container file
                        {
                            string pass = GetPasswordForFile_(ctx);
                            if (pass != null)
                            {
                                currentFile_.DataInfoTable = new Dictionary<DataInfo, string>();//handle for password protected containers.
                                currentFile_.DataInfoTable.Add(DataInfo.Password, pass);

                                ExtractSubsFile_(ctx, node, fmt, fppe.SubFileIndex);
                            }
                            else
                            {
                                ctx.AddInfo("IsContainer", bool.FalseString, true);
                                tracer_.Error("Failed to retrieve password for container");
                            }
                        }
                        catch (Exception ex)
                        {
                            // If the retry fails with the password error again, the password is
                            // requested once more and a third attempt is made from the original
                            // index; any other failure ends the move with Failed.
                            if (ex.Message.IndexOf(PASSWORD_PROTECTED_ERROR) > -1)
                            {
                                string pass = GetPasswordForFile_(ctx);
                                if (pass != null)
                                {
                                    currentFile_.DataInfoTable = new Dictionary<DataInfo, string>();//handle for password protected containers.
                                    currentFile_.DataInfoTable.Add(DataInfo.Password, pass);

                                    ExtractSubsFile_(ctx, node, fmt, fppe.SubFileIndex);
                                }
                                else
                                {
                                    ctx.AddInfo("IsContainer", bool.FalseString, true);
                                    tracer_.Error("Failed to retrieve password for container");
                                }
                            }
                            else
                            {
                                tracer_.Error(ex, "Failed to retrieve password for container");
                                ctx.AddInfo("IsContainer", bool.FalseString, true);
                                return ExtractionResult.Failed;
                            }
                        }
                    }
                    catch (FilterException e)
                    {
                        // Any other filter failure is logged, unless it is the no-reader case, and
                        // the file is marked non-container, but the move still succeeds.
                        if (!e.Message.Contains(NO_READER_ERROR))
                        {
                            tracer_.Error("ExtractOpenDocument failed, error {0}", e);
                        }
                        ctx.AddInfo("IsContainer", bool.FalseString, true);
                    }
                    catch (Exception e)
                    {
                        tracer_.Debug(e, "Failed to retrieve extracted data from file");
                        ctx.AddInfo("IsContainer", bool.FalseString, true);
                    }
                }
                else
                {
                    ctx.AddInfo("IsContainer", bool.FalseString, true);//mark it as non-container
                }
            }
            else
            {
                ctx.AddInfo("IsContainer", bool.FalseString, true);//mark it as non-container
            }
            try
            {
                // Close errors are only logged, so a failed close never changes the result.
                if (node != null)
                    filter_.ExtractCloseDocument((uint)node.SelfId);
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to call filter ExtractCloseDocument");
            }
            try
            {
                currentFile_.Data.CloseStream();
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to close raw bytes stream");
            }
            // The filter's summary entries become context properties through AddHintToContext_,
            // skipping empty names or values. With no summary at all, metadata is read directly
            // from the file when it has a path on disk.
            List<SummaryInfoElement> filterHints = filter_.GetSummaryInfo();
            if (filterHints != null)
            {
                foreach (SummaryInfoElement hint in filterHints)
                {
                    if (hint.ElementName != null && hint.Data != null &&
                        hint.ElementName.Length > 0 && hint.Data.Length > 0)
                    {
                        AddHintToContext_(hint.ElementName, hint.Data, ctx);
                    }
                }
            }
            else
            {
                if (currentFile_.Data.FilePath != null)
                {
                    DocumentPropertiesExtractor.GetFileMetadata(tracer_, currentFile_.Data.FilePath, ctx);
                }
            }
            return ExtractionResult.Succeeded;
            #region Exceptions
        }
        catch (Exception ex)
        {
            tracer_.Error(ex);
            return ExtractionResult.Failed;
        }
        finally
        {
            // Runs on every exit, including the early UnknownFormat return and the failure path.
            try
            {
                if (node != null)
                    filter_.ExtractCloseDocument((uint)node.SelfId);
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to call filter ExtractCloseDocument");
            }
            try
            {
                currentFile_.Data.CloseStream();
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to close raw bytes stream");
            }
        }
        #endregion
    }
    protected override Context InternalGetContext_()
    {
        return currentFile_.Context;
    }

    /// <summary>
    /// Closes the handle of every node still pending, ignoring errors, then shuts the filter down
    /// and drops it and the stack, so a later call skips this part. The current file's stream is
    /// closed only when dispose is true.
    /// </summary>
    protected override void InternalDispose_(bool dispose)
    {
        if (filter_ != null)
        {
            if (fileTree_ != null)
            {
                foreach (FileTreeNode node in fileTree_)
                {
                    try
                    {
                        filter_.ExtractCloseDocument((uint)node.SelfId);
                    }
                    catch
                    {
                    }
                }
            }
            filter_.ShutdownFilter();
            fileTree_ = null;
            filter_ = null;
        }
        if (dispose && currentFile_ != null)
        {
            currentFile_.Dispose();
        }
    }
    /// <summary>
    /// Extracts the text form current file raw bytes 
    /// </summary>
    /// <returns>RawBytes which contain the extracted text</returns>
    protected override RawBytes InternalGetText_()
    {
        // No data gives no text.
        if (currentFile_.Data == null)
        {
            return null;
        }
        Encoding encoding = null;
        Filter textFilter = null;
        RawBytes ret = null;
        string textFile = null;
        try
        {
            // Uses a separate Filter for text output, with the charset chosen by
            // GetFilterAndEncoding_; the finally block shuts it down on every path, including the
            // early null return.
            textFilter = GetFilterAndEncoding_(out encoding);
            textFilter.FilterDirectory = filterLibDirectory_;
            KeyViewFilterUtils.SetFilterInputSource(textFilter, currentFile_.Data);
            if (!textFilter.CanFilter())
            {
                return null;
            }

            // Find a free tempfile name 
            do
            {
                textFile = Path.Combine(TempFilesFolder, Guid.NewGuid().ToString());
            } while (File.Exists(textFile));

            if (currentFile_.Data.FilePath != null)
            {
                tracer_.Info("going to filter text from: " + currentFile_.Data.FilePath);
            }
            KeyViewFilterUtils.DoFilter(textFilter, currentFile_.Data, textFile);
            // After the first pass, a PDF whose text holds a Hebrew word of at least 3 letters,
            // from Alef to Shin, is filtered again into the same temp file with logical order 2,
            // which reads right to left.
            if ((int)currentFile_.FileFormat == (int)FileFormats.Adobe_PDF && TextUtils.ContainsWordsInUnicodeRange(textFile, (int)UNICODE_HEBREW_FIRST_CHAR, (int)UNICODE_HEBREW_LAST_CHAR, HEBREW_MIN_WORD_LENGTH))
            {
                textFilter.PDFLogicalOrder = 2; //read Hebrew files from right to left 

                KeyViewFilterUtils.DoFilter(textFilter, currentFile_.Data, textFile);
            }
            // Tagging the result with the .NET encoding matching the filter's output charset lets
            // readers decode the text as it was written.
            ret = CreateRawBytes_(textFile, false, true);
            ret.Encoding = encoding;
            #region Exceptions
            }
        catch (Exception e)
        {
            // On failure, the partial temp file is deleted and the error is rethrown as
            // TextExtractionFailedException, prefixed with the source path when known.
            tracer_.Error(e);
            string message = e.ToString();
            if (currentFile_.Data.FilePath != null)
            {
                message = "failed to filter file at: " + currentFile_.Data.FilePath + " due to Exception: \n" + message;
            }
            // Delete file tempfile
            if (textFile != null && File.Exists(textFile))
            {
                tracer_.Warning("Text extraction Failed: deleting temp file {0}.", textFile);
                try
                {
                    File.Delete(textFile);
                }
                catch (Exception)
                {
                    //don't care here
                }
            }
            throw new TextExtractionFailedException(message);
        }
        #endregion
        finally
        {
            if (textFilter != null)
            {
                textFilter.ShutdownFilter();
            }
        }
        return ret;
    }
    /// <summary>
    /// A CodePage in the context wins: "1255" gives Encoding.GetEncoding(1255) and the filter
    /// encoding mapped from 1255. Text-like formats get UTF-8, and every other format gets UTF-16
    /// little-endian (Encoding.Unicode). A non-numeric CodePage throws, which InternalGetText_
    /// reports as a failed extraction.
    /// </summary>
    private Filter GetFilterAndEncoding_(out Encoding encoding)
        {
        KeyViewEncodings kvEncoding;
        if (currentFile_.Context.Contains("CodePage"))
        {
            int codePage = Convert.ToInt32(currentFile_.Context.GetSingleValue("CodePage"));
            kvEncoding = KeyViewFilterUtils.GetEncodingByCodePage(codePage);
            encoding = Encoding.GetEncoding(codePage);
        }
        else if ((currentFile_.FileFormat == FileFormats.ASCII)
                || (currentFile_.FileFormat ==  FileFormats.HTML)
                || (currentFile_.FileFormat ==  FileFormats.Java_Class_File)
                || (currentFile_.FileFormat ==  FileFormats.Java_Source)
                || (currentFile_.FileFormat ==  FileFormats.XML))
            {
            encoding = Encoding.UTF8;
            kvEncoding = KeyViewEncodings.KVCS_UTF8;
            }
        else
            {
            encoding = Encoding.Unicode;
            kvEncoding = KeyViewEncodings.KVCS_UNICODE;
            }
        return new Filter(kvEncoding.ToString(), FILTER_FLAGS);
        }

    /// <summary>
    /// Opens the root file, sets one node to filters list
    /// </summary>
    protected override ExtractionResult StartParse_(RawBytes data, Context baseCtx)
    {
        // The bag is created before the filter, so the data stream is reachable for disposal even
        // if filter setup fails.
        currentFile_ = new FileDataBag();
        currentFile_.Data = data;
        try
        {
            filter_ = new Filter(FILTER_DEFAULT_ENCODING, FILTER_FLAGS);
            filter_.FilterDirectory = filterLibDirectory_;
            KeyViewFilterUtils.SetFilterInputSource(filter_, data);

            fileTree_ = new Stack<FileTreeNode>();

            ExtractOpenDocConfig config = new ExtractOpenDocConfig();
            config.UserName = null;
            config.Password = null;
            config.UserIDFile = null;
            config.CreateRootNode = true;

            config.ExtractDirectory = TempFilesFolder;
            bool noReader = false;
            int selfId = 0;
            // A failed open doesn't fail the parse: selfId stays 0 and the root is still pushed,
            // while a no-reader failure is flagged so InternalMoveNext_ skips container
            // extraction.
            try
            {
                selfId = KeyViewFilterUtils.ExtractOpenDocument(filter_, data, config);
            }
            catch (FilterException fe)
            {
                if (fe.Message.Contains(NO_READER_ERROR))
                {
                    noReader = true;
                }
                else
                {
                    tracer_.Error("ExtractOpenDocument failed, error {0}", fe);
                }
                
            }
            catch (Exception e)
            {
                tracer_.Error("ExtractOpenDocument failed, error {0}", e);
            }
            //first item in tree:
            FileTreeNode root = new FileTreeNode((-1), selfId, baseCtx, null, string.Empty, string.Empty, true);
            root.NoReader = noReader;
            // currentFile_ was just created, so its context is always null here and becomes
            // baseCtx.
            if (currentFile_.Context == null)
            {
                currentFile_.Context = baseCtx;
            }
            fileTree_.Push(root);

            return ExtractionResult.Succeeded;
        }
        catch (FilterException fe)
        {
            TraceError_(fe, "StartParse failed to complete due to unknown error");
            return ExtractionResult.Failed;
        }
        catch (Exception e)
        {
            TraceError_(e, "StartParse failed to complete due to unknown error");
            return ExtractionResult.Failed;
        }
    }

    /// <summary>
    /// Probes with a throwaway filter, answering true when it can filter the data, or else only
    /// when the reported format name maps to a known FileFormats value. Filter errors are rethrown
    /// as TextExtractionFailedException, and the probe filter is shut down on every path.
    /// </summary>
    protected override bool CanParse_(RawBytes data, Context ctx)
    {
        Filter filter = null;
        try
        {
            filter = new Filter(FILTER_DEFAULT_ENCODING, FILTER_FLAGS);
            filter.FilterDirectory = filterLibDirectory_;
            KeyViewFilterUtils.SetFilterInputSource(filter, data);

            if (filter.CanFilter())
            {
                return true;
            }
            DocFormatInfo fmtInfo = filter.GetDocFormatInfo();
            if (fmtInfo.DocumentFormat == null ||
                 fmtInfo.DocumentFormat.Equals(String.Empty))
            {
                return false;
            }
            FileFormats fileFormat;
            try
            {
                fileFormat = ParseFormat_(fmtInfo.DocumentFormat);
                if (fileFormat == FileFormats.UNDEFINED)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }


            #region Log Exceptions
        }
        catch (FilterException fe)
        {
            TraceError_(fe, "CanParse failed to complete due to unknown error");
            throw new TextExtractionFailedException("CanParse failed to complete due to KeyView Exception: " + fe.Message);
        }
        catch (Exception e)
        {
            TraceError_(e, "CanParse failed to complete due to unknown error");
            throw e;
        }
        #endregion
        finally
        {
            if (filter != null)
            {
                try
                {
                    filter.ShutdownFilter();
                }
                catch (Exception e)
                {
                    tracer_.Warning(e);
                }
            }
        }
    }

    /// <summary>
    /// Every Filter created later gets this directory, so this must run before CanParse_ or
    /// StartParse_.
    /// </summary>
    protected override void InternalInit_(IDictionary<string, string> initArgs)
    {
        filterLibDirectory_ = initArgs[InitArgs.KeyViewLibraryPath];
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Loads the subfiles file inside the curently handled file.
    /// Requires to have opened file
    /// </summary>
    /// <param name="currentCtx">current Context to be extracted (Should be containter)</param>
    /// <param name="currentNode">The node from witch the extraction was requierd</param>
    /// <param name="fmt">the format of the parent as extracted earlier </param>
    /// <param name="startIndex">Index of the first subfile to extract</param>
    private void ExtractSubsFile_(Context currentCtx, FileTreeNode currentNode, FileFormats fmt, int startIndex)
    {
        // parentId starts as the node's own id and is replaced by the handle of the document
        // opened below.
        int parentId = currentNode.SelfId;
        bool openDocument = false;
        try
        {
            // ParentId is -1 for the root and at least 0 for subfiles, so the current data is
            // opened here for every node this class creates.
            if (currentNode.ParentId >= -1)
            {//first must open the sub file to be able to extract it
                #region Extract one file
                string userId = null, user = null, password = null;
                // Credentials come only from DataInfoTable, which the password path in
                // InternalMoveNext_ fills; on a first attempt all three stay null.
                if (currentFile_.DataInfoTable != null)
                {
                    if (currentFile_.DataInfoTable.ContainsKey(DataInfo.Password))
                    {
                        password = currentFile_.DataInfoTable[DataInfo.Password];
                    }
                    if (currentFile_.DataInfoTable.ContainsKey(DataInfo.User))
                    {
                        user = currentFile_.DataInfoTable[DataInfo.User];
                    }
                    if (currentFile_.DataInfoTable.ContainsKey(DataInfo.UserIdFile))
                    {
                        userId = currentFile_.DataInfoTable[DataInfo.UserIdFile];
                    }
                }
                ExtractOpenDocConfig config = new ExtractOpenDocConfig();
                config.UserName = user;
                config.Password = password;
                config.UserIDFile = userId;
                config.CreateRootNode = true;

                config.ExtractDirectory = TempFilesFolder;
                parentId = (int)KeyViewFilterUtils.ExtractOpenDocument(filter_, currentFile_.Data, config);
                openDocument = true;
                #endregion
            }
            ExtractMainFileInfo fileInfo = filter_.ExtractGetMainFileInfo(parentId);
            int numFiles = (int)fileInfo.NumSubFiles;
            // With no subfiles, the file is marked non-container and the method returns; the
            // finally block still closes the opened document.
            if (numFiles > 0)
            {
                currentCtx.AddInfo("IsContainer", bool.TrueString, true);
            }
            else
            {
                currentCtx.AddInfo("IsContainer", bool.FalseString, true);
                return;
            }
            bool noSubFilesExtracted = true;
            // startIndex lets a resumed call skip entries handled before a password failure.
            for (int i = startIndex; i < numFiles; i++)
            {
                try
                {
                    ExtractSubFileInfo subFileInfo = filter_.ExtractGetSubFileInfo(parentId, i);
                    // Folders and external entries are skipped and don't count as extracted, so a
                    // container holding only these ends up marked non-container.
                    if (subFileInfo.Folder || subFileInfo.External)
                    {
                        continue;
                    }
                    noSubFilesExtracted = false;
                    ExtractSubFileExtractConfig subFileExtractConfig = new ExtractSubFileExtractConfig();
                    string fileName = subFileInfo.SubFileName;

                    // For example, "root/docs/a.txt" becomes the node name "docs/a.txt", and the
                    // extract name uses only "a.txt".
                    if (fileName.StartsWith(ROOT_PREFIX, true, null))
                    {
                        fileName = fileName.Remove(0, ROOT_PREFIX.Length);
                    }

					//there are multi levels of directories in archive (zip) files
					// we should use only the file name to avoid failures
                    string extractName = Path.Combine(TempFilesFolder, GetFileName_(fileName));
                    // A name that resolves outside TempFilesFolder, such as one made of "..", is
                    // replaced by a GUID name.
                    if (!IsInsideFolder_(TempFilesFolder, extractName))
                    {
                        extractName = Path.Combine(TempFilesFolder, Guid.NewGuid().ToString());
                    }
                    // If "a.txt" already exists, GetUniqueFileName_ yields "a.txt_0", then
                    // "a.txt_1", and so on.
                    if (File.Exists(extractName))
                    {
                        extractName = GetUniqueFileName_(extractName);
                    }
                    subFileExtractConfig.FilePath = extractName;
                    subFileExtractConfig.ExtractDirectory = TempFilesFolder;
                    subFileExtractConfig.CreateDirectory = true;
                    subFileExtractConfig.OverWrite = true;
                    subFileExtractConfig.ExcludeMailHeader = false;
                    subFileExtractConfig.GetFormattedBody = false;
                    subFileExtractConfig.SourceCharset = null;
                    subFileExtractConfig.TargetCharset = null;
                    subFileExtractConfig.LittleEndian = false;

                    ExtractSubFileExtractInfo extractSubFileInfo = null;
                    try
                    {
                        extractSubFileInfo = filter_.ExtractSubFile(parentId, i, subFileExtractConfig);
                    }
                    catch (FilterException e)
                    {
                        // The password case carries index i up to InternalMoveNext_ so extraction
                        // can resume at this subfile; other filter errors are rethrown as
                        // TextExtractionFailedException.
                        if (e.Message.IndexOf(PASSWORD_PROTECTED_ERROR) > -1)
                        {
                            throw new FilterPasswordProtectedException(e, i);
                        }
                        else
                        {
                            throw new TextExtractionFailedException("ExtractSubFiles failed due to KeyView Exception: " + e.Message);
                        }
                    }
                    string newPath = null;
                    if (extractSubFileInfo.FilePath != null)
                    {
                        newPath = extractSubFileInfo.FilePath;
                    }
                    else if (extractSubFileInfo.FileName != null)
                    {
                        // When the filter reports only a name, the path is the extract name
                        // the subfile was written to.
                        newPath = extractName;
                    }
                    if (newPath != null)
                    {
                        // The new node stores the container handle as ParentId and the entry index
                        // as SelfId; it has no context of its own, only the container's context,
                        // which it will clone.
                        fileTree_.Push(new FileTreeNode(parentId, i, null, currentCtx, newPath, fileName, extractSubFileInfo.NeedsExtraction));
                    }
                }
                catch (FilterPasswordProtectedException)//different than the others since we need to continue from here
                {
                    // Rethrown untouched, so the caller can resume from the stored index rather
                    // than losing the failure to the handler below.
                    throw;
                }
                catch (FilterException fe)
                {
                    // A failure on one entry is logged and the loop moves on to the next entry.
                    TraceError_(fe, "Failed to extract subfile");
                }
            }
            if (noSubFilesExtracted)
            {
                currentCtx.AddInfo("IsContainer", bool.FalseString, true);
            }
        }

        finally
        {
            try
            {
                // Only a document opened in this call is closed here.
                if (openDocument)
                {
                    filter_.ExtractCloseDocument((uint)parentId);
                }
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to call filter ExtractCloseDocument");
            }
        }
    }

    /// <summary>
    /// Asks ParserHelper to fill the Password entry of a one-entry table; returns null when there
    /// is no helper, when the helper throws (logged), or when it leaves the entry null.
    /// </summary>
    private string GetPasswordForFile_(Context ctx)
    {
        Dictionary<DataInfo, string> diTable = new Dictionary<DataInfo, string>();

        diTable.Add(DataInfo.Password, null);

        if (ParserHelper != null)
        {
            try
            {
                ParserHelper.GetMoreDataInfo(ctx, diTable);

            }
            catch (Exception e)
            {
                try
                {
                    // The log call is itself guarded, so a failure while building the message
                    // can't replace the handled error.
                    tracer_.Error(e, "Failed to get password using GetMoreInfoDelegate for file {0}", ctx.GetSingleValue("DataLocation"));
                }
                catch
                {
                    //don't care here. delegate will always log better context
                }
            }
            if (diTable[DataInfo.Password] == null)
            {
                return null;
            }
            return diTable[DataInfo.Password];
        }
        return null;
    }

    /// <summary>
    /// Gets file name from a file path. e.g dir1/dir2/d.txt will return d.txt
    /// </summary>
    private string GetFileName_(string str)
    {
        // Both separators count: "a\\b.txt" gives "b.txt". A trailing separator, as in "dir1/",
        // returns the input unchanged.
        int index = str.LastIndexOfAny(new char[] { '/', '\\' });
        if (index == -1)
        {
            return str;
        }
        if (str.Length - 1 <= index)
        {
            return str;
        }
        return str.Substring(index + 1, str.Length - index - 1);
    }

    /// <summary>
    /// Both paths are made absolute and compared case-insensitively, with a separator appended to
    /// the base so a sibling such as "tmp2" doesn't match "tmp". The folder itself counts as
    /// outside, and any path error gives false.
    /// </summary>
    private static bool IsInsideFolder_(string folder, string path)
    {
        try
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.Length > basePath.Length && fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Counts suffixes from 0 until a free name is found; the original name is never returned.
    /// </summary>
    private string GetUniqueFileName_(string filePath)
    {
        int i = 0;
        string newPath = filePath + "_" + i.ToString();
        while (File.Exists(newPath))
        {
            i++;
            newPath = filePath + "_" + i.ToString();
        }
        return newPath;
    }
    /// <summary>
    /// The hint name is mapped to a context parameter; FileSize replaces any earlier value, others
    /// are appended, and each parameter name is also listed under AllFileProperties.
    /// </summary>
    private void AddHintToContext_(string hint, string value, Context ctx)
    {
        string param = MetaDataHints.ToContextParam(hint);
        bool singleValue = false;
        if (param == "FileSize")
        {
            singleValue = true;
        }
        ctx.AddInfo(param, value, singleValue);
        ctx.AddInfo("AllFileProperties", param, false);
    }
    /// <summary>
    /// Gets file format from the textual representation of the document format, with spaces replaced by underscores
    /// </summary>
    /// <param name="fmtStr">format in string format</param>
    /// <returns>The FileFormats type of the format</returns>
    private FileFormats ParseFormat_(string fmtStr)
    {
        // Spaces become underscores before the enum lookup, e.g. "Adobe PDF" gives "Adobe_PDF" and
        // FileFormats.Adobe_PDF. An unknown name is logged and yields UNDEFINED.
        StringBuilder str = null;
        try
        {
            str = new StringBuilder(fmtStr, fmtStr.Length);

            str.Replace(' ', '_');
            return (FileFormats)Enum.Parse(typeof(FileFormats), str.ToString());

            #region Log Exceptions
            }
        catch (Exception e)
        {
            tracer_.Error(e, "File format {0} unrecognized, returning Unknown_Fmt", str);
            return FileFormats.UNDEFINED;
        }
        #endregion
        }

    /// <summary>
    /// Called once per move with the format detected for the current file.
    /// </summary>
    private bool IsExtractionRequired_(FileFormats fmt)
    {
        if (extractionRequiredCallback_ == null)
        {
            return true;
        }
        return extractionRequiredCallback_(fmt);
    }
    #endregion

    #region Inner Classes
    /// <summary>
    /// Inner class to support in-document tree structure .
    /// </summary>
    private class FileTreeNode
    {
        /// <summary>
        /// For the root, ParentId is -1 and SelfId is the handle from StartParse_; for a subfile,
        /// ParentId is the container's open handle and SelfId is the entry index within it.
        /// </summary>
        int parentId_;
        int selfId_;
        Context parentContext_;
        /// <summary>
        /// Only the root is built with its own context; subfiles receive null here and use
        /// ParentContext.
        /// </summary>
        Context currentContext_;
        string selfPath_;
        bool needsExtract_;
        string fileName_;
        //used to handle docs with unsupported format
        bool noReader_;


        public FileTreeNode(int parentId, int selfId, Context currentCtx, Context parentContext, string path, string name, bool needsExtract)
        {
            this.parentId_ = parentId;
            this.selfId_ = selfId;
            this.parentContext_ = parentContext;
            this.selfPath_ = path;
            this.needsExtract_ = needsExtract;
            fileName_ = name;
            currentContext_ = currentCtx;
            noReader_ = false;
        }
        public bool NoReader
        {
            get { return noReader_; }
            set { noReader_ = value; }
        }
        public string FileName { get { return fileName_; } }
        public bool NeedsExtract { get { return needsExtract_; } }
        public string Path { get { return selfPath_; } }
        public int ParentId { get { return parentId_; } }
        public int SelfId { get { return selfId_; } }
        public Context ParentContext { get { return parentContext_; } }
        public Context CurrentContext { get { return currentContext_; } set { currentContext_ = value; } }
    }

    public abstract class InitArgs
    {
        public const string KeyViewLibraryPath = "KeyViewLibraryPath";
    }

    /// <summary>
    /// Per-file state replaced on each subfile move; Dispose closes the data stream and ignores
    /// errors.
    /// </summary>
    private class FileDataBag
    {
        public RawBytes Data;
        public Context Context;
        public FileFormats FileFormat;
        public IDictionary<DataInfo, string> DataInfoTable;

        internal void Dispose()
        {
            if (Data != null)
            {
                try
                {
                    Data.CloseStream();
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// Carries the index of the subfile whose extraction needed a password, so ExtractSubsFile_ can
    /// restart from that entry.
    /// </summary>
    [Serializable]
    public class FilterPasswordProtectedException : FilterException
    {
        private int subFileIndex_;

        public FilterPasswordProtectedException(FilterException trigger, int subFileIndex)
        {
            subFileIndex_ = subFileIndex;
        }
        public int SubFileIndex { get { return subFileIndex_; } set { subFileIndex_ = value; } }

    }
    #endregion

    }
}
