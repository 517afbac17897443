/*
 * Turns an incident's data items into extracted raw infos and a merged folder-level context, then
 * fills in any missing text. ExtractIncidentData opens an iterator for each non-folder item with
 * data and drains it. The first payload refreshes the item's own raw info, later payloads become
 * new items appended to the incident, and each payload's context is merged into the returned
 * context. It resets and fills incidentInfo.ListRawInfo, which ExtractText then reads. Both
 * methods throw TextExtractionAbortedException when the summed text length exceeds the byte limit.
 */
using Caltavex.Backend.Agent.Controller.TextExtraction;
namespace Caltavex
{
    using System;
    using System.Collections.Generic;

    using Caltavex.Common.DataInspector;
    using Caltavex.Common.InspectorEntities;
    using Caltavex.Common.Policy.Inspector;

    using Caltavex.Utils;
    using Caltavex.Utils.Trace;

    public class TextAndContextParser
    {
        public static Context ExtractIncidentData(AgentIncidentInfo incidentInfo, TextExtractor textExtractor, ProcessedInspectionData inspectionData, int maxTextSizeBytes, bool filterText, Tracer tracer)
        {
            incidentInfo.ListRawInfo = new List<RawInfo>();

            Context folderContext = new IncidentContext();

            List<ItemData> groupedList = incidentInfo.Incident;
            // The channel context comes from the first item; this read is outside the try block,
            // so an empty incident list throws here.
            Context channelContext = groupedList[0].Context;
            incidentInfo.Iterators = new List<DataIterator>();
            int successCounter = 0;
            int failCounter = 0;
            try
            {
                folderContext.MergeInfo(channelContext, false);
                // New items are collected here and appended after the loop, because adding to the
                // incident list while the foreach enumerates it would throw.
                List<ItemData> list = new List<ItemData>();

                foreach (ItemData data in groupedList)
                {
                    //Extract text
                    tracer.Debug("Extracting data item");
                    ItemData itemData = data;

                    if (itemData.Data != null && (!itemData.IsFolderItem()))
                    {
                        // Priority and file-property flags are written into the item's context
                        // before CreateIterator receives that same context.
                        UpdateContextFromChannelContext_(itemData.Context, channelContext, incidentInfo.Channel, inspectionData);

                        DataIterator iterator = textExtractor.CreateIterator(itemData.Data, itemData.Context, incidentInfo.IDGenerator);
                        // Without an iterator the item yields no payloads and its raw info is not
                        // added to ListRawInfo.
                        if (iterator == null)
                        {
                            string dataText = String.IsNullOrEmpty(itemData.Data.FilePath) ? " Item data is a memory object" : " Item data is " + itemData.Data.FilePath;
                            tracer.Info("CreateIterator() on item data: {0} returns null", dataText);
                            if (itemData.RawInfo.Context != null)
                            {
                                folderContext.MergeInfo(itemData.RawInfo.Context, false);//if the file failed on parsing we should still save the basic data on it.
                            }

                            continue;
                        }
                        incidentInfo.Iterators.Add(iterator);
                        // Tracks whether the original item's RawInfo has already taken the first
                        // payload.
                        bool first = false;
                        ExtractionResult extractionRes;
                        do
                        {
                            int newPayloadSourceId;
                            int newPayload;
                            
                            extractionRes = iterator.ExtractNext(out newPayloadSourceId, out newPayload);
                            
                            // Every result other than Success and ReachedEnd counts as a failure,
                            // including UnknownFormat and ReachedEndWithErrors. The loop stops
                            // only on the two end results or on the break below.
                            if (extractionRes != ExtractionResult.Success && extractionRes != ExtractionResult.ReachedEnd)
                            {
                                ++failCounter;
                                string itemDataText = "Item data is a memory object";
                                if (itemData.Data != null && !String.IsNullOrEmpty(itemData.Data.FilePath))
                                {
                                    itemDataText = " Item data is " + itemData.Data.FilePath;
                                }
                                // A failed extraction that left no current info aborts this item's
                                // loop; when current info is present, its payload is still
                                // recorded below.
                                if (extractionRes == ExtractionResult.Failed && iterator.CurrentInfo == null
                                    || extractionRes == ExtractionResult.FailedToExtractBinary && iterator.CurrentInfo == null)
                                {
                                    tracer.Error("[{0}] : Failed to extract next item from item data {1}", incidentInfo.JobCounter,itemDataText);
                                    break;
                                }
                                if (extractionRes == ExtractionResult.ReachedEndWithErrors)
                                {
                                    tracer.Error("[{0}] : Reached extraction end with error from item data {1}", incidentInfo.JobCounter, itemDataText);
                                }
                            }
                            else if (extractionRes == ExtractionResult.Success)
                            {
                                ++successCounter;
                                // Text is extracted per successful payload only when filterText is
                                // set; otherwise it is left for ExtractText.
                                if (filterText)
                                {
                                    tracer.Debug("Extracting text from data item: {0}", newPayloadSourceId);
                                    iterator.ExtractText();
                                }
                            }
                            if (iterator.CurrentInfo != null)
                            {
                                if (!first)
                                {
                                    // The original item keeps its RawInfo object, now given the
                                    // payload's context. It takes the payload's text bytes only
                                    // when that list is non-empty.
                                    itemData.RawInfo.Context = iterator.CurrentInfo.Context;
                                    if (iterator.CurrentInfo.TextBytesList != null && iterator.CurrentInfo.TextBytesList.Count > 0)
                                    {
                                        itemData.RawInfo.TextBytesList = iterator.CurrentInfo.TextBytesList;
                                    }
                                    incidentInfo.ListRawInfo.Add(itemData.RawInfo);
                                    first = true;
                                }
                                else
                                {
                                    incidentInfo.ListRawInfo.Add(iterator.CurrentInfo);
                                    // Rebinding itemData makes the UnknownFormat tag below land on
                                    // this newest item rather than on the original one.
                                    itemData = new ItemData(newPayloadSourceId, newPayload, iterator.CurrentInfo);
                                    list.Add(itemData);
                                }
                                if (extractionRes == ExtractionResult.UnknownFormat)
                                {
                                    itemData.Context.AddInfo("DataFormat", FileFormats.Unknown.ToString(), true);
                                }
                                if (iterator.CurrentInfo.Context != null)
                                {
                                    folderContext.MergeInfo(iterator.CurrentInfo.Context, false);
                                }

                            }
                        }
                        while (extractionRes != ExtractionResult.ReachedEnd && extractionRes != ExtractionResult.ReachedEndWithErrors);
                        // Reached both after the loop ends normally and after the break above.
                        iterator.Close();
                    }
                }

                if (list.Count > 0)
                {
                    incidentInfo.Incident.AddRange(list);
                }

                if (failCounter == 0)
                {
                    tracer.Info("DataInspector [{0}]: parsing results: successfully parsed {1} data items", incidentInfo.JobCounter, successCounter);
                }
                else
                {
                    tracer.Info("DataInspector [{0}]: parsing results: failed parsing {1} out of {2} data items", incidentInfo.JobCounter, failCounter, failCounter + successCounter);
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so the size check still runs and whatever
                // context was merged so far is returned.
                tracer.Error(e,"Data Parsing failed.");
            }

            // groupedList is the incident list itself, so items appended from later payloads are
            // counted too.
            if (IsTextLengthExceedMaximum_(groupedList, maxTextSizeBytes))
            {
                // Thrown outside the try block, so the catch above does not swallow it.
                throw new TextExtractionAbortedException(string.Format("overall size of inspected text is larger than threshold ({0} bytes)", maxTextSizeBytes));
            }

            return folderContext;
        }
        #region ExtranctText
        /// <summary>
        /// Only raw infos with bytes and no text are processed. A TextExtractionFailedException is
        /// logged and the loop moves on, while other exceptions propagate.
        /// </summary>
        public static void ExtractText(AgentIncidentInfo incidentInfo, TextExtractor textExtractor, int maxTextSizeBytes, Tracer tracer)
        {
            foreach (RawInfo rawInfo in incidentInfo.ListRawInfo)
            {
                if (rawInfo != null && rawInfo.Bytes != null && !rawInfo.HasText)
                {
                    try
                    {
                        textExtractor.ExtractInfoText(rawInfo, incidentInfo.IDGenerator);
                    }
                    catch (TextExtractionFailedException e)
                    {
                        tracer.Error(e);
                    }
                    // A null TextBytesList after the attempt, whether or not it threw, leaves the
                    // entry with empty text.
                    if(rawInfo.TextBytesList == null)
                    {
                        rawInfo.SetText(String.Empty);
                        tracer.Error("Failed [{0}]: Can't extract text from item data",incidentInfo.JobCounter);
                    }
                }
            }
            // Sums in a long so totals across many entries do not overflow int before they are
            // compared with the int limit.
            long totalTextLength = 0;
            foreach (RawInfo rawInfo in incidentInfo.ListRawInfo)
            {
                totalTextLength += rawInfo.GetTotalTextLength();
            }
            // The comparison is strict: with a 1000-byte limit, a total of 1000 passes and 1001
            // throws.
            if (totalTextLength > maxTextSizeBytes)
            {
                throw new TextExtractionAbortedException(string.Format("overall size of inspected text is larger than threshold ({0} bytes)", maxTextSizeBytes));
            }
        }
        #endregion ExtranctText

        #region ExtractContext
        #region Internal
        private static bool IsTextLengthExceedMaximum_(IEnumerable<ItemData> itemsList, int limit)
        {
            long totalSize = 0;

            foreach (ItemData item in itemsList)
            {
                totalSize += item.RawInfo.GetTotalTextLength();
            }

            // Same strict rule as ExtractText: a total equal to the limit does not count as
            // exceeding it.
            return (totalSize > limit) ? true : false;
        }
        #endregion Internal
        
        /// <summary>
        /// Does nothing when either context is null, which leaves both keys unset.
        /// </summary>
        private static void UpdateContextFromChannelContext_(Context context, Context channelContext, Channels channel, ProcessedInspectionData inspectionData)
        {
            if (context == null || channelContext == null)
            {
                return;
            }

            if (channelContext.Contains("InspectionPriority"))
            {
                // Only the first channel value is copied; Medium is the default when the channel
                // has no priority.
                context.AddInfo("InspectionPriority", channelContext["InspectionPriority"][0], true);
            }
            else
            {
                context.AddInfo("InspectionPriority", SchedulerPriority.Medium.ToString(), true);
            }
            
            string[] applicationGroupIds = context["ApplicationGroupId"];
            // Whether file properties are required is computed from the channel and the item's
            // application group ids, then stored as the bool's string form.
            context.AddInfo("FilePropertiesRequired", inspectionData.ChannelRequiresFilePropertiesExtraction(channel, applicationGroupIds).ToString(), true);
        }
        #endregion ExtractContext
    }
}
