/*
 * Chooses a parser for a piece of data and drives it to pull out nested items and their text.
 * Every parser comes from CreateParser_ under one lock. It asks the factory by context first, then
 * by content, and gives each attempt a fresh temp folder under the configured directory, deleting
 * that folder when StartParse fails. Extract and CreateIterator wrap the parser in a DataIterator
 * yielding RawInfo items, while ExtractInfoText drives a parser directly to collect texts for one
 * existing info. An Init overload must run before any extraction, since the factory is null until
 * then; Stop disposes it.
 */
using Caltavex.Backend.Agent.Controller.TextExtraction;
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

namespace Caltavex
{
    public class TextExtractor
    {
        public static class Xml
        {
            public const string CONST_ROOT_TAG = "textExtractorConf";
            public const string CONST_EXTRACTION_TYPES_TAG = "typesConf";
            public const string CONST_TYPE_TAG = "type";
            public const string CONST_TYPE_NAME_ATTR = "name";
            public const string CONST_TYPE_ACTION_ATTR = "action";
        }

        /// <summary>
        /// Appended to every temp folder name this class creates.
        /// </summary>
        private const string EXTRACTION_TEMP_FOLDER_SUFFIX = "stxrt";

        private readonly Tracer tracer_;

        private ParserFactory parserFactory_;
        /// <summary>
        /// Guards both replacing the factory in Init and looking up and starting parsers in
        /// CreateParser_, so no parser is built from a factory being swapped.
        /// </summary>
        private readonly object parserFactoryLock_;

        private readonly ILocalDataParserHelper parserHelper_;

        private readonly string tempDirPath_;
        private readonly IRawBytesRepository repos_;

        public TextExtractor(IConfiguration installConfig, IRawBytesRepository repos)
        {
            tracer_ = TracerFactory.GetTracer(typeof(TextExtractor));

            parserFactoryLock_ = new object();

            parserHelper_ = new LocalDataParserHelper();
            // The helper is passed to every factory built in Init. Through this callback a parser
            // can request another parser for embedded data, which goes through the same
            // CreateParser_ path.
            parserHelper_.NewParserRequiredCallback = NewParserRequired_;

            // Read from the install configuration; the folder is created when missing.
            tempDirPath_ = Convert.ToString(installConfig["TextExtractionTempDirPath"]);
            repos_ = repos;

            if (!Directory.Exists(tempDirPath_))
            {
                Directory.CreateDirectory(tempDirPath_);
            }
        }

        [Throws(Errors.TextExtractorInitError, "Thrown if the method failed to read the configuration")]
        public void Init(List<ParserConfig> parsersConfig, XmlElement confEle)
        {
            lock (parserFactoryLock_)
            {
                parserFactory_ = new ParserFactory(parsersConfig, confEle, parserHelper_, tracer_);
            }
        }

        /// <summary>
        /// This overload does not use formatsTable and gives the factory no configuration element.
        /// </summary>
        [Throws(Errors.TextExtractorInitError, "Thrown if the method failed to read the configuration")]
        public void Init(List<ParserConfig> parsersConfig, IDictionary<FileFormats, bool> formatsTable)
        {
            lock (parserFactoryLock_)
            {
                parserFactory_ = new ParserFactory(parsersConfig, null, parserHelper_, tracer_);
            }
        }

        [Throws(Errors.TextExtractorInitError, "Thrown if the method failed to read the configuration")]
        public void Init(XmlElement confEle)
        {
            lock (parserFactoryLock_)
            {
                parserFactory_ = new ParserFactory(null, confEle, parserHelper_, tracer_);
            }
        }

        /// <summary>
        /// Walks every item the iterator yields until the end, collecting the item infos. Throws
        /// NullReferenceException when no parser accepts the data, because the iterator is null.
        /// The parser is disposed at the end; its temp folder stays, since the infos returned may
        /// keep their bytes and texts there.
        /// </summary>
        public ExtractionResult Extract(
            RawBytes data,
            Context ctx,
            Context.IDGenerator idGenerator,
            out RawInfo[] extractedData,
            bool extractText)
        {
            DataIterator iterator = CreateIterator(data, ctx, idGenerator);

            List<RawInfo> extractedDataList = new List<RawInfo>();
            ExtractionResult result = ExtractionResult.Succeeded;
            try
            {
                // Only the two end results stop the loop; any other result, Failed and
                // UnknownFormat included, is handled as an item.
                while (result != ExtractionResult.ReachedEnd &&
                       result != ExtractionResult.ReachedEndWithErrors)
                {
                    int currentId, parentId;
                    result = iterator.ExtractNext(out currentId, out parentId);
                    switch (result)
                    {
                        case ExtractionResult.ReachedEnd:
                            break;
                        case ExtractionResult.ReachedEndWithErrors:
                            break;
                        default:
                            // Text is extracted before CurrentInfo is read, so the collected info
                            // already carries its text list.
                            if (extractText)
                            {
                                iterator.ExtractText();
                            }
                            if (iterator.CurrentInfo != null)
                            {
                                extractedDataList.Add(iterator.CurrentInfo);
                            }
                            break;
                    }
                }
            }
            finally
            {
                if (iterator != null)
                {
                    try
                    {
                        // Disposal errors are logged and not rethrown, so the collected infos are
                        // still returned.
                        iterator.CleanData();
                    }
                    catch (Exception e)
                    {
                        tracer_.Error(e, "Error disposing parser");
                    }
                }
            }

            extractedData = extractedDataList.ToArray();
            // The returned value is the last result, which is ReachedEnd or ReachedEndWithErrors
            // unless an exception left the loop.
            return result;
        }

        /// <summary>
        /// When no parser can be created or started, the info is left as it was. The parser is
        /// always disposed before the texts are assigned.
        /// </summary>
        public void ExtractInfoText(RawInfo info, Context.IDGenerator idGenerator)
        {
            IDataParser parser = null;

            try
            {
                parser = CreateParser_(info.Context, idGenerator, info.Bytes, null);
            }
            catch (Exception e)
            {
                tracer_.Warning(e, "Failed to create parser");
            }

            if (parser == null)
            {
                return;
            }

            ExtractionResult result = ExtractionResult.Succeeded;
            List<RawBytes> textsList = new List<RawBytes>();

            try
            {
                while (result != ExtractionResult.ReachedEnd &&
                       result != ExtractionResult.ReachedEndWithErrors)
                {
                    string debugInfo;
                    RawBytes data = null;
                    result = parser.MoveNext(ref data, out debugInfo, true);
                    if (result == ExtractionResult.Succeeded)
                    {
                        RawBytes text = parser.GetText();
                        if (text != null)
                        {
                            textsList.Add(text);
                        }

                        // For a root info (ParentId -1) or a container, only the first successful
                        // step's text is taken. Otherwise texts from every successful step up to
                        // the end are gathered.
                        if ((info.Context.ParentId == -1) ||
                            (info.Context.Contains(DefaultParametersNames.IsContainer) && 
                             bool.Parse(info.Context.GetSingleValue(DefaultParametersNames.IsContainer))))
                        {
                            // embedded root is of a parser
                            break;
                        }
                    }
                }
            }
            finally
            {
                try
                {
                    parser.Dispose();
                }
                catch (Exception e)
                {
                    tracer_.Error(e, "Error disposing parser");
                }
            }
            // Replaces any earlier list, even with an empty one.
            info.TextBytesList = textsList;
        }

        /// <summary>
        /// Throws for null arguments and returns null when no parser could be started for the data.
        /// </summary>
        public DataIterator CreateIterator(
            RawBytes data,
            Context ctx,
            Context.IDGenerator idGenerator)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }

            if (idGenerator == null)
            {
                throw new ArgumentNullException("idGenerator");
            }

            IDataParser parser = CreateParser_(ctx, idGenerator, data, null);
            if (parser == null)
            {
                return null;
            }

            DataIterator iterator = new DataIterator(parser, tracer_);
            return iterator;
        }

        public void Stop()
        {
            parserFactory_.Dispose();
        }

        /// <summary>
        /// The requesting parser's name is passed as the parser to ignore in the factory lookups.
        /// </summary>
        private IDataParser NewParserRequired_(RawBytes data, Context ctx, Context.IDGenerator idGenerator, string parserName)
        {
            return CreateParser_(ctx, idGenerator, data, parserName);
        }

        private IDataParser CreateParser_(Context ctx, Context.IDGenerator idGenerator, RawBytes data, string parserToIgnore)
        {
            IDataParser parser;

            lock (parserFactoryLock_)
            {
                // The parser chosen by context is tried first; if it starts, it is returned.
                // Otherwise its temp folder is deleted and the lookup falls back to the data.
                parser = parserFactory_.GetParserByCtx(ctx, parserToIgnore);
                if (parser != null)
                {
                    parser.RawBytesRepository = repos_;
                    parser.TempFilesFolder = CreateTempDirectory_();
                    if (parser.StartParse(data, ctx, idGenerator) == ExtractionResult.Succeeded)
                    {
                        return parser;
                    }
                    CleanTempDirectory_(parser.TempFilesFolder);
                }

                // Returns null when no parser matches the data or the chosen one fails to start,
                // in which case its folder is removed.
                parser = parserFactory_.GetParserByData(data, parserToIgnore, ctx);
                if (parser == null)
                {
                    return null;
                }
                parser.RawBytesRepository = repos_;
                parser.TempFilesFolder = CreateTempDirectory_();
                if (parser.StartParse(data, ctx, idGenerator) != ExtractionResult.Succeeded)
                {
                    CleanTempDirectory_(parser.TempFilesFolder);
                    return null;
                }
            }

            return parser;
        }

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
            // The name is the first five characters of a new GUID, drawn again while such a folder
            // exists. The suffix comes after that, giving for example "3f9a1.stxrt".
            string extractionPath = Path.Combine(tempDirPath_, Guid.NewGuid().ToString().Substring(0, 5));

            while (Directory.Exists(extractionPath))
            {
                extractionPath = Path.Combine(tempDirPath_, Guid.NewGuid().ToString().Substring(0, 5));
            }

            extractionPath += "." + EXTRACTION_TEMP_FOLDER_SUFFIX;

            try
            {
                Directory.CreateDirectory(extractionPath);
            }
            catch (Exception e)
            {
                // A failure to create the folder is raised as an aborted-operation error carrying
                // the path.
                throw SOperationAbortedException.WithFormat(e, Errors.OperationAbortedInternalError, "Failed to create directory in path: {0}", extractionPath);
            }

            return extractionPath;
        }
    }

    /// <summary>
    /// Class that iterates through a given data, using a given parser.
    /// This class do not execute text extraction.
    /// </summary>
    public class DataIterator
    {
        private IDataParser parser_;
        private readonly Tracer tracer_;

        /// <summary>
        /// Set only by Close, so a later CleanData does not dispose the parser a second time.
        /// </summary>
        private bool isParserDisposed_;

        public DataIterator(IDataParser parser, Tracer tracer)
        {
            parser_ = parser;
            tracer_ = tracer;
        }

        /// <summary>
        /// CurrentInfo is replaced on every call. It is set for Succeeded, and for UnknownFormat or
        /// Failed when the parser returned bytes; it is null otherwise.
        /// </summary>
        public ExtractionResult ExtractNext(out int currentId, out int parentId)
        {
            RawBytes data = null;
            try
            {
                string debugInfo;
                ExtractionResult result = parser_.MoveNext(ref data, out debugInfo, false);
                // The context is read after MoveNext, so the ids describe the item just reached.
                Context ctx = parser_.GetContext();
                currentId = ctx.Id;
                parentId = ctx.ParentId;

                if (result == ExtractionResult.Succeeded)
                {
                    CurrentInfo = new RawInfo(data, debugInfo, ctx);
                }
                else
                {
                    if ((result == ExtractionResult.UnknownFormat) ||
                        (result == ExtractionResult.Failed))
                    {
                        if (data != null)
                        {
                            CurrentInfo = new RawInfo(data, debugInfo, ctx);
                        }
                        else
                        {
                            CurrentInfo = null;
                        }
                    }
                    else
                    {
                        CurrentInfo = null;
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                // Any exception, from the parser or from reading its context, is logged and
                // reported as Failed with both ids -1 and no current info.
                CurrentInfo = null;
                currentId = -1;
                parentId = -1;

                tracer_.Warning("Failed on ExtractNext: " + e);

                return ExtractionResult.Failed;
            }
        }

        [Throws(Errors.OperationAbortedInternalError, "Thrown when the cleaning have failed")]
        public void CleanData()
        {
            // Drops the parser after disposing it. Later ExtractNext calls then fail inside the
            // try and return Failed.
            if (parser_ != null && !isParserDisposed_)
            {
                parser_.Dispose();
            }
            parser_ = null;
        }

        /// <summary>
        /// Disposes the parser and the current info but keeps the parser reference, so CleanData
        /// can still run afterwards.
        /// </summary>
        public void Close()
        {
            if (parser_ != null)
            {
                parser_.Dispose();
                isParserDisposed_ = true;
            }
            if (CurrentInfo != null)
            {
                CurrentInfo.Dispose();
            }
        }

        /// <summary>
        /// Attaches a one-element text list to CurrentInfo. If CurrentInfo is null, the assignment
        /// fails inside the inner try, is logged, and Succeeded is still returned.
        /// FailedToExtractText is returned only when GetText itself throws.
        /// </summary>
        public ExtractionResult ExtractText()
        {
            try
            {
                RawBytes extractedText = parser_.GetText();
                if (extractedText != null)
                {
                    try
                    {
                        List<RawBytes> textsList = new List<RawBytes>();
                        textsList.Add(extractedText);
                        CurrentInfo.TextBytesList = textsList;
                    }
                    catch (Exception e)
                    {
                        tracer_.Error(e);
                    }
                }
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to extract text from item with parser {0}", parser_.Name);
                return ExtractionResult.FailedToExtractText;
            }
            return ExtractionResult.Succeeded;
        }

        public RawInfo CurrentInfo { get; private set; }
    }
}
