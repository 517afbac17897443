using System;
using Caltavex.Backend.Agent.Controller.TextExtraction;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils.Trace;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.DataInspector;

namespace Caltavex.Backend.Agent.Controller.DataInspection
{
    class TextAndContextParser
    {
        /// <summary>
        /// Parsing the raw data in order to get the channel context (for later queries) and extract containing text if needed
        /// </summary>
        /// <param name="maxTextSizeBytes">maximum size of parsed text in bytes.
        /// this is determined by global setting "AgentResourceLimitationsMaxTextSize"</param>
        /// <param name="filterText">should agent extract containing text from raw item data</param>
        public static Context ExtractIncidentData(DataInspector.AgentIncidentInfo incidentInfo, TextExtractor textExtractor,
                                                    Policy.IDataCentricPolicyRepository dataSource, int maxTextSizeBytes, bool filterText,
                                                    Tracer tracer)
        {
            System.Collections.Generic.List<ItemData> incident;

            // Allocate a vector of RawInfo for the inspector
            incidentInfo.ListRawInfo = new System.Collections.Generic.List<RawInfo>();

            // Get the parsed incident
            incident = incidentInfo.Incident;

            // Create a new incident context which will be a merge of all context objects of the incident items
            //   We initialize it with the first item's context which we can't have nulls
            Context incidentContext = new IncidentContext();
            // This assumes Incident holds at least one item. An empty list throws here, before the
            // try block.
            ItemData itemData = incident[0];
            Context incidentItemContext = itemData.Context;
            incidentInfo.Iterators = new System.Collections.Generic.List<DataIterator>();

            int itemsExtractedWithoutErrors = 0;
            int itemsDidntExtracted = 0;
            try
            {
                incidentContext.MergeInfo(incidentItemContext, false);

                System.Collections.Generic.List<ItemData> rest = new System.Collections.Generic.List<ItemData>();
                ItemData item;
                DataIterator da;
                string itemErrorMessage;
                bool firstItemProcessed;
                bool errorHasOccur;

                // New parts found during iteration go into rest and are appended only after the
                // loop, because adding to incident while enumerating it would throw.
                foreach (ItemData curItem in incident)
                {
                    tracer.Debug("Extracting data item");

                    item = curItem;
                    
                    // Items without data are skipped. They add no RawInfo and take no part in the
                    // merged context.
                    if (item.Data == null)
                        continue;

                    // Update the item context with the simple group membership in case of a wide scan
                    UpdateContextFromChannelContext_(
                        item.Context,
                        incidentItemContext,
                        incidentInfo.Channel,
                        dataSource);

                    // Iterate the parce items and extract the context from each file
                    // Note: The first parsed item will be returned with the same It as the original,
                    //       But next parsed items will be returned with a new, 0 initialized It

                    da = textExtractor.CreateIterator(item.Data, item.Context);
                    if (da == null)
                    {
                        string itemInfo = (!string.IsNullOrEmpty(item.Data.FilePath)) ? " Item data is " + item.Data.FilePath : " Item data is a memory object";
                        tracer.Info("CreateIterator() on item data: {0} returns null", itemInfo);

                        // An item that no extractor can iterate still adds its existing context to
                        // the incident context.
                        if (item.RawInfo.Context != null)
                        {
                            incidentContext.MergeInfo(item.RawInfo.Context, false);
                        }
                        continue;
                    }

                    incidentInfo.Iterators.Add(da);

                    firstItemProcessed = false;
                    errorHasOccur = false;

                    ExtractionResult extractionResult = ExtractionResult.Succeeded;

                    do
                    {
                        int dataOffset = 0;
                        int itemLength = 0;
                        extractionResult = da.ExtractNext(out dataOffset, out itemLength);

                        if ((extractionResult != ExtractionResult.Succeeded) && (extractionResult != ExtractionResult.ReachedEnd))
                        {
                            ++itemsDidntExtracted;

                            string itemInfo = "Item data is a memory object";
                            if ((item.Data != null) && !string.IsNullOrEmpty(item.Data.FilePath))
                            {
                                itemInfo = " Item data is " + item.Data.FilePath;
                            }

                            // A failure with no CurrentInfo stops this item's loop. When
                            // CurrentInfo is present, the partial result is still recorded below
                            // and the iteration continues.
                            if ((extractionResult == ExtractionResult.Failed && da.CurrentInfo == null) ||
                                (extractionResult == ExtractionResult.FailedToExtractBinary && da.CurrentInfo == null))
                            {
                                tracer.Error("[{0}] : Failed to extract next item from item data {1}", incidentInfo.JobCounter, itemInfo);
                                errorHasOccur = true;
                                break;
                            }
                            else if (extractionResult == ExtractionResult.ReachedEndWithErrors)
                            {
                                tracer.Error("[{0}] : Reached extraction end with error from item data {1}", incidentInfo.JobCounter, itemInfo);
                            }
                        }
                        else if (extractionResult == ExtractionResult.Succeeded)
                        {
                            ++itemsExtractedWithoutErrors;
                            if (filterText)
                            {
                                tracer.Debug("Extracting text from data item: {0}", dataOffset);
                                da.ExtractText();
                            }
                        }

                        if (da.CurrentInfo != null) // NULL if ExtractionResult.ReachedEnd
                        {
                            // The first part reuses the original item's RawInfo. Every later part
                            // becomes a new ItemData at its own offset and length.
                            if (!firstItemProcessed)
                            {
                                item.RawInfo.Context = da.CurrentInfo.Context;

                                if ((da.CurrentInfo.TextBytesList != null) && (da.CurrentInfo.TextBytesList.Count > 0))
                                    item.RawInfo.TextBytesList = da.CurrentInfo.TextBytesList;

                                incidentInfo.ListRawInfo.Add(item.RawInfo);
                                firstItemProcessed = true; // We should always descend here only once per curItem
                            }
                            else
                            {
                                incidentInfo.ListRawInfo.Add(da.CurrentInfo);
                                // item is reassigned here, so the UnknownFormat tag below lands on
                                // the new part and not on the original item.
                                item = new ItemData(dataOffset, itemLength, da.CurrentInfo);
                                rest.Add(item);
                            }
                            if (extractionResult == ExtractionResult.UnknownFormat)
                            {
                                item.Context.AddInfo("DataFormat", FileFormats.Unknown.ToString(), true);
                            }
                            if (da.CurrentInfo.Context != null)
                            {
                                incidentContext.MergeInfo(da.CurrentInfo.Context, false);
                            }
                        }

                    } while ((extractionResult != ExtractionResult.ReachedEnd) && (extractionResult != ExtractionResult.ReachedEndWithErrors));

                    // Close is called only after a normal end of the loop. The iterator stays in
                    // Iterators either way.
                    da.Close();
                }

                if (0 < rest.Count)
                {
                    incidentInfo.Incident.AddRange(rest);
                }

                if (0 == itemsDidntExtracted)
                {
                    tracer.Info("DataInspector [{0}]: parsing results: successfully parsed {1} data items", incidentInfo.JobCounter, itemsExtractedWithoutErrors);
                }
                else
                {
                    tracer.Info("DataInspector [{0}]: parsing results: failed parsing {1} out of {2} data items", incidentInfo.JobCounter, itemsDidntExtracted, itemsDidntExtracted + itemsExtractedWithoutErrors);
                }
            }
            catch (Exception e)
            {
                tracer.Error(e, "Data Parsing failed.");
            }

            // The total is summed over the incident list, which now includes the appended parts.
            // It uses each item's RawInfo, so every item, including one without Data, needs a
            // non-null RawInfo.
            if (IsTextLengthExceedMaximum_(incident, maxTextSizeBytes))
            {
                throw new TextExtractionAbortedException(String.Format(
                    "overall size of inspected text is larger than threshold ({0} bytes)", maxTextSizeBytes));
            }

            return incidentContext;
        }

        /// <summary>
        /// Text extraction for all RawInfos in the incident.
        /// execute only when we are in inspection stage
        /// </summary>
        /// <param name="maxTextSizeBytes">maximum size of parsed text in bytes.
        /// this is determined by global setting "AgentResourceLimitationsMaxTextSize"</param>
        public static void ExtractText(DataInspector.AgentIncidentInfo incidentInfo, TextExtractor textExtractor,
                                       int maxTextSizeBytes, Tracer tracer)
        {
            // Iterate the list of raw info items and extract the text for items which their
            // text is null and there is no list when thes items exists (2nd+ parsed part)
            foreach(var rawInfoDataListItem in incidentInfo.ListRawInfo)
            {
                // Only entries with no text at all are extracted. These are parts with bytes but
                // neither TextBytesList nor Text, which happens when parsing ran with filterText
                // off.
                if(rawInfoDataListItem != null
                    && rawInfoDataListItem.Bytes != null
                    && rawInfoDataListItem.TextBytesList == null
                    && rawInfoDataListItem.Text == null)
                {
                    try
                    {
                        textExtractor.ExtractInfoText(rawInfoDataListItem);
                    }
                    catch(TextExtractionFailedException te)
                    {
                        tracer.Error(te);
                    }

                    // Setting Text to empty marks a failed item as done, so that it is not
                    // extracted again on a later pass.
                    if(rawInfoDataListItem.TextBytesList == null)
                    {
                        rawInfoDataListItem.Text = String.Empty;
                        tracer.Error("Failed [{0}]: Can't extract text from item data", incidentInfo.JobCounter);
                    }
                }
            }


            // Check if overall text size is lower than max text limit
            long seachedContentBytes = 0;
            foreach (var rawInfo in incidentInfo.ListRawInfo)
            {
                // The sum is kept in a long, so totals above int.MaxValue are compared correctly
                // against the int limit.
                seachedContentBytes += rawInfo.GetTotalTextLength();
            }
            if (seachedContentBytes > (long)maxTextSizeBytes)
            {
                throw new TextExtractionAbortedException(
                    String.Format("overall size of inspected text is larger than threshold ({0} bytes)", maxTextSizeBytes));
            }            
        }

        /// <summary>
        /// Check whether the text extracted is too long
        /// </summary>
        /// <param name="limit">the thresholds of maximum bytes</param>
        /// <returns>true if the limit is exceeded, false otherwise</returns>
        static private bool IsTextLengthExceedMaximum_(System.Collections.Generic.List<ItemData> itemsList, int limit)
        {
            long totalTextLength = 0;
            
            foreach(var item in itemsList)
            {
                totalTextLength += item.RawInfo.GetTotalTextLength();
            }

            return (totalTextLength > limit);
        }
        /// <summary>
        /// Updates the incident item context with the channel context
        /// for wide scan events where the item context isn't fully filled.
        /// This update will eliminate the need to merge the contexts before queries where
        /// item context isn't needed and the channel context's are enough.
        /// </summary>
        static void UpdateContextFromChannelContext_(Context context, Context channelContext, Channels channel, Policy.IDataCentricPolicyRepository dataSource)
        {
            // When either context is null, the item gets neither the priority nor the
            // FilePropertiesRequired flag.
            if (context == null || channelContext == null) return;
            if (channelContext.Contains("InspectionPriority"))
            {
                context.AddInfo("InspectionPriority", channelContext["InspectionPriority"][0],true);
            }
            else
            {
                // When the channel gives no priority, Normal is stored, so InspectionPriority is
                // always set on the item.
                context.AddInfo("InspectionPriority", Caltavex.Utils.SchedulerPriority.Normal.ToString(),true);
            }
            string[] groupIDs = context["ApplicationGroupId"];
            context.AddInfo(
                "FilePropertiesRequired",
                dataSource.ChannelRequiresFilePropertiesExtraction(channel, groupIDs).ToString(),
                true);
        }
    }
}
