/*
 * Turns a buffer into parsed data items and their text, using parsers obtained from a
 * ParserFactory. Init builds or replaces the factory and must run before Extract, ExtractInfoText,
 * CreateIterator or Stop. Every parser is created by CreateParser_ under one lock, gets the shared
 * repository and its own new temp folder under tempDirPath, and is started on the data. The
 * constructor routes the helper's NewParserRequiredCallback to that same method, so nested content
 * gets parsers the same way. Extract drives a DataIterator to the end and returns the collected
 * infos, while ExtractInfoText re-parses one info to fill its text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Caltavex.Common;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Agent.Controller.TextExtraction
{
    /// <summary>
    /// Plain exception with the standard constructors, including the protected one needed to
    /// deserialize it as a Serializable type.
    /// </summary>
    [Serializable]
    public class TextExtractionFailedException : Exception
    {
        public TextExtractionFailedException()
        {
        }

        public TextExtractionFailedException(string message) : base(message)
        {
        }

        public TextExtractionFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected TextExtractionFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Same constructor set as TextExtractionFailedException, for a separate exception type.
    /// </summary>
    [Serializable]
    public class TextExtractionAbortedException : Exception
    {
        public TextExtractionAbortedException()
        {
        }

        public TextExtractionAbortedException(string message) : base(message)
        {
        }

        public TextExtractionAbortedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected TextExtractionAbortedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    public class TextExtractor
    {
        /// <summary>
        /// Appended, after a dot, to the name of every temp folder this class creates.
        /// </summary>
        private const string EXTRACTION_TEMP_FOLDER_SUFFIX = "stxrt";

        #region Xml Const

        /// <summary>
        /// Element and attribute names used in the extractor's XML configuration.
        /// </summary>
        public abstract class Xml
        {
            public const string CONST_ROOT_TAG = "textExtractorConf";
            public const string CONST_EXTRACTION_TYPES_TAG = "typesConf";
            public const string CONST_TYPE_TAG = "type";
            public const string CONST_TYPE_NAME_ATTR = "name";
            public const string CONST_TYPE_ACTION_ATTR = "action";
        }

        #endregion

        #region Members

        private readonly Tracer tracer_;

        private ParserFactory parserFactory_ = null;
        /// <summary>
        /// Guards every assignment and use of parserFactory_ in Init and CreateParser_, so factory
        /// lookups and StartParse calls run one at a time across threads.
        /// </summary>
        private readonly object parserFactoryLock_ = null;

        private readonly ILocalDataParserHelper parserHelper_;

        private readonly string tempDirPath_;
        private readonly IRawBytesRepository repos_;

        #endregion

        #region Interface

        /// <summary>
        /// tempDirPath and repos are checked for null. helper must also be non-null, because its
        /// callback is set at once. The temp directory is created if it does not exist.
        /// </summary>
        public TextExtractor(Tracer tracer, string tempDirPath, IRawBytesRepository repos, ILocalDataParserHelper helper)
        {
            ArgumentGuard.NotNull(tempDirPath);
            ArgumentGuard.NotNull(repos);

            tracer_ = tracer.Clone(GetType());
            parserFactoryLock_ = new object();
            parserHelper_ = helper;
            // Nested content reported by a parser comes back through NewParserRequired_, so it
            // shares this class's factory, lock and temp root.
            parserHelper_.NewParserRequiredCallback = NewParserRequired_;

            tempDirPath_ = tempDirPath;
            repos_ = repos;
            if (!Directory.Exists(tempDirPath_))
            {
                Directory.CreateDirectory(tempDirPath_);
            }
        }

        [ThrowsAttribute(Errors.XMLReadFailed, "Thrown if the method failed to read the configuration" )]
        public void Init(List<ParserConfig> parsersConfig, XmlElement confEle)
        {
            lock (parserFactoryLock_)
            {
                parserFactory_ = new ParserFactory(parsersConfig, confEle, parserHelper_, tracer_);
            }
        }

        [ThrowsAttribute(Errors.XMLReadFailed, "Thrown if the method failed to read the configuration")]
        public void Init(List<ParserConfig> parsersConfig, IDictionary<FileFormats, bool> formatsTable)
        {
            lock (parserFactoryLock_)
            {
                parserFactory_ = new ParserFactory(parsersConfig, null, parserHelper_, tracer_);
            }
        }

        [ThrowsAttribute(Errors.XMLReadFailed, "Thrown if the method failed to read the configuration")]
        public void Init(XmlElement confEle)
        {
            lock (parserFactoryLock_)
            {
                parserFactory_ = new ParserFactory(null, confEle, parserHelper_, tracer_);
            }
        }

        /// <summary>
        /// If any stream cannot be extracted, the whole buffer  is assumed to be of a binary type.  
        /// The return data will contain a text stream
        /// </summary>
        /// <param name="data">the buffer data</param>
        /// <returns> ExtractionResult - status of the text Extraction process</returns>
        public ExtractionResult Extract(RawBytes data, Context ctx,out RawInfo[] extractedData, bool extractText)
        {
            DataIterator iter = CreateIterator(data, ctx);
            List<RawInfo> results = new  List<RawInfo>();
            ExtractionResult extractionResult = ExtractionResult.Succeeded;

            // The parser is disposed at the end; its temp folder stays, since the infos returned
            // may keep their bytes and texts there.
            try
            {
            // The loop stops only on ReachedEnd or ReachedEndWithErrors, so a normal return always
            // reports one of those, and per-item failures show only in which infos were collected.
            // Example: the statuses Succeeded, then Failed with no data, then ReachedEnd yield one
            // info and ReachedEnd.
            while  (extractionResult != ExtractionResult.ReachedEnd && extractionResult != ExtractionResult.ReachedEndWithErrors)
            {
                int currentId;
                int parentId;
                extractionResult = iter.ExtractNext(out currentId, out parentId);


                if (extractionResult != ExtractionResult.ReachedEnd && extractionResult != ExtractionResult.ReachedEndWithErrors)
                {
                    // The text result is ignored, so an item whose text extraction fails is still
                    // added.
                    if  (extractText)
                        iter.ExtractText();

                    if (iter.CurrentInfo != null)
                        results.Add(iter.CurrentInfo);
                }
            }
            }
            finally
            {
                // Uses CleanData, not Close, so the last item's RawInfo, which is already in
                // results, is not disposed.
                iter.CleanData();
            }

            extractedData = results.ToArray();
            return extractionResult;
        }


        /// <summary>
        /// In case the RawInfo has not text this method will create a text bytes object without changing the complete buffer
        /// </summary>
        /// <param name="info"></param>
        public void ExtractInfoText(RawInfo info)
        {
            // Create the parser
            IDataParser parser = null;
            try
            {
                // A null parserToIgnore leaves every parser open to selection. If no parser can be
                // created and started, the method returns and info is left untouched.
                parser = CreateParser_(info.Context, info.Bytes, null);
            }
            catch (Exception e)
            {
                tracer_.Warning(e, "Failed to create parser");
            }

            if (parser == null)
            {
                return;
            }

            // Move to the curent buffer
            ExtractionResult extractionResult = ExtractionResult.Succeeded;

            List<RawBytes> idataList = new List<RawBytes>();
            // The text of each succeeded item is collected. Reading stops after the first
            // succeeded item when the info is a root (ParentId -1) or is marked IsContainer true;
            // otherwise it runs to an end status.
            while ( extractionResult != ExtractionResult.ReachedEnd &&
                    extractionResult != ExtractionResult.ReachedEndWithErrors)
            {
                string currentItemName;
                RawBytes  currentItemContent = null;
                extractionResult = parser.MoveNext(ref currentItemContent, out currentItemName, true);

                if (extractionResult == ExtractionResult.Succeeded)
                {
                    // Exctract the Text
                    RawBytes text = parser.GetText();
                    if  (text != null)
                        idataList.Add(text);

                    // no need to continiue if this is a child buffer and the requested data is the root
                    if (info.Context.ParentId == -1)
                        break;

                    if  (info.Context.Contains("IsContainer"))
                    {
                        // no need to continiue if the requested buffer is an container (for exmaple pdf with multiple layers)
                        bool isContainer = Boolean.Parse(info.Context.GetSingleValue("IsContainer"));
                        if (isContainer == true)
                            break;
                    }
                }
            }

            // delete the parser        
            try
            {
                parser.Dispose();
            }
            catch (Exception excp)
            {
                tracer_.Error(excp, "Error disposing parser");
            }

            // The collected list replaces any text the info had, and it is set even when empty.
            info.TextBytesList = idataList;
        }

        /// <summary>
        /// Extract possible data items from the given stream
        /// </summary>
        /// <param name="data">Stream to extract from</param>
        /// <param name="ctx"></param>
        /// <returns>Iterator over the inner data items of the given stream</returns>
        public DataIterator CreateIterator(RawBytes data, Context ctx)
        {
            // Null data or a null context throws, and a null return means no parser could be found
            // and started. The returned iterator owns the parser, and the caller ends it with
            // CleanData or Close.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }

            IDataParser parser = CreateParser_(ctx, data, null);
            if (parser == null)
            {
                return null;
            }

            DataIterator iter = new DataIterator(parser, tracer_);
            return iter;
        }

        public void Stop()
        {
            // Requires a prior Init, since parserFactory_ starts as null.
            parserFactory_.Dispose();
        }

        #endregion

        #region Privates
        private IDataParser NewParserRequired_(RawBytes data, Context ctx, string parserName)
        {
            // The name of the parser asking for help is passed as parserToIgnore to both factory
            // lookups in CreateParser_.
            return CreateParser_(ctx, data ,parserName);
        }

        /// <summary>
        /// Tries the context-based lookup first and the data-based one second. Each candidate gets
        /// the repository and a fresh temp folder before StartParse, and its folder is deleted if
        /// StartParse does not succeed. Returns the first parser that starts, or null when neither
        /// lookup yields one.
        /// </summary>
        private IDataParser CreateParser_(Context ctx, RawBytes data, string parserToIgnore)
        {
            IDataParser parser;

            lock (parserFactoryLock_)
            {
                parser = parserFactory_.GetParserByCtx(ctx, parserToIgnore);
                if (parser != null)
                {
                    parser.RawBytesRepository = repos_;
                    parser.TempFilesFolder = CreateTempDirectory_();
                    if( parser.StartParse(data, ctx) == ExtractionResult.Succeeded )
                    {
                        return parser;
                    }
                    // A failed context-based start falls through to the data-based lookup instead
                    // of returning.
                    CleanTempDirectory_(parser.TempFilesFolder);
                }

                parser = parserFactory_.GetParserByData(data, parserToIgnore, ctx);
                if (parser == null)
                {
                    return null;
                }

                parser.RawBytesRepository = repos_;
                parser.TempFilesFolder = CreateTempDirectory_();
                if (parser.StartParse(data, ctx) != ExtractionResult.Succeeded)
                {
                    CleanTempDirectory_(parser.TempFilesFolder);
                    return null;
                }
                
            }

            return parser;
        }
            

        /// <summary>
        /// Deletes recursively; failures are traced, not thrown, so a cleanup error does not
        /// replace the caller's own result.
        /// </summary>
        private void CleanTempDirectory_(string path)
        {
            try
            {
                Directory.Delete(path, true);
            }
            catch (Exception e)
            {
                tracer_.Error(e, "failed to delete temp directory {0}", path);
            }
        }

        private string CreateTempDirectory_()
        {
            // Uses 5 hex chars of a GUID and retries while a folder of that name with the ".stxrt"
            // suffix exists, since earlier parsers' folders may still hold their extracted files.
            string extractionTempDirPath = Path.Combine(tempDirPath_, Guid.NewGuid().ToString().Substring(0,5));
            while (Directory.Exists(extractionTempDirPath + "." + EXTRACTION_TEMP_FOLDER_SUFFIX))
            {
                extractionTempDirPath = Path.Combine(tempDirPath_, Guid.NewGuid().ToString().Substring(0, 5));
            }
            // Example: a GUID beginning 3f2a9c1e gives tempDirPath combined with "3f2a9.stxrt".
            extractionTempDirPath += "." + EXTRACTION_TEMP_FOLDER_SUFFIX;

            // A creation failure is rethrown wrapped with Errors.WriteFailure and the path, and it
            // propagates out of CreateParser_.
            try
            {
                Directory.CreateDirectory(extractionTempDirPath);
            }
            catch (Exception e)
            {
                throw SOperationAbortedException.WithFormat(e, Errors.WriteFailure, "Failed to create directory in path: {0}", extractionTempDirPath);
            }

            return extractionTempDirPath;
        }
        #endregion
    }
}
