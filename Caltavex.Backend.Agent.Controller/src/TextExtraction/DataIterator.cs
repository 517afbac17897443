/*
 * Steps through the items a single parser yields and keeps the RawInfo of the current item for the
 * caller. ExtractNext advances the parser and records the item's ids, ExtractText attaches the
 * parser's text to the current RawInfo, and CleanData or Close release the parser. The two release
 * methods differ in whether the current RawInfo is disposed as well.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Common.InspectorEntities;

namespace Caltavex.Backend.Agent.Controller.TextExtraction
{
    public class DataIterator
    {
        private IDataParser parser_;
        private RawInfo currentInfo_;
        private readonly Tracer tracer_;
        /// <summary>
        /// Set by Close, so a later CleanData does not dispose the parser a second time.
        /// </summary>
        private bool isParserDisposed_;

        public DataIterator(IDataParser parser, Tracer tracer)
        {
            parser_ = parser;
            tracer_ = tracer;
        }

        /// <summary>
        /// Exceptions from the parser are caught: both ids become -1, the current info is cleared
        /// and Failed is returned, so callers see no throw.
        /// </summary>
        public ExtractionResult ExtractNext(out int currentId, out int parentId)
        {
            RawBytes unifiedData = null;
            try
            {
                string newName;
                ExtractionResult status = parser_.MoveNext(ref unifiedData, out newName, false);
                  
                Context ctx = parser_.GetContext();
                currentId = ctx.Id;
                parentId = ctx.ParentId;

                // success and unknow format are possible for root streams that the parser can't read.
                // in this case the dataInfo will contain the root data buffer.
                // the incidet creator use the failed buffer to create a CompleteBinary item data.
                if (status == ExtractionResult.Succeeded)
                {
                    currentInfo_ = new RawInfo(unifiedData, newName, ctx);
                }
                else if ((status == ExtractionResult.UnknownFormat || status == ExtractionResult.Failed) && unifiedData != null)
                {
                    currentInfo_ = new RawInfo(unifiedData, newName, ctx);
                }
                else
                {
                    // Reached for any other status, including the end statuses, or for a failed or
                    // unknown-format item that returned no data.
                    currentInfo_ = null;
                }
                return status;
            }
            catch (Exception e)
            {
                currentInfo_ = null;
                currentId = -1;
                parentId = -1;
                tracer_.Warning("Failed on ExtractNext: " + e);
                
                return ExtractionResult.Failed;
            }
        }

        [ThrowsAttribute(Errors.WriteFailure, "Thrown when the cleaning have failed")]
        public void CleanData()
        {
            // Disposes the parser but leaves the current RawInfo alone, so infos already handed
            // out stay usable.
            if  (parser_ != null && !isParserDisposed_)
            {
                parser_.Dispose();
            }
            parser_ = null;
        }
        public void Close()
        {
            if  (parser_ != null)
            {
                parser_.Dispose();
                isParserDisposed_ = true;
            }

            // Unlike CleanData, Close also disposes the RawInfo of the last item.
            if  (currentInfo_ != null)
            {
                currentInfo_.Dispose();
            }
        }

        public ExtractionResult ExtractText()
        {
            RawBytes text;

            try
            {
                // If GetText throws, FailedToExtractText is returned. A failure while storing the
                // text, such as when there is no current info, is only traced, and Succeeded is
                // still returned. Any text list already on the info is replaced by a one-element
                // list.
                text = parser_.GetText();
                if (text != null)
                {
                    try
                    {
                        List<RawBytes> list = new List<RawBytes>();
                        list.Add(text);
                        currentInfo_.TextBytesList = list;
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

        public RawInfo CurrentInfo
        {
            get { return currentInfo_; }
        }

    }
}
