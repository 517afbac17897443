/*
 * Builds the plain-text description shown for an incident, for the email and web-posting channels
 * only. Along with the text it records annotation ranges for the field labels and holders marking
 * where each item's text starts. GetIncidentDescription reads Channel from the first item's
 * context and passes the work to the email or web-post builder, and ShouldDescriptionBeDisplayed
 * repeats the same checks to answer only whether a description exists. Each builder appends lines
 * to a StringBuilder while counting line breaks in a ref counter, and every recorded offset is the
 * builder length minus that count. Item text comes from GetDataItemText_, which chooses between a
 * raw UTF-8 read and KeyViewFileUtils filtering based on the monitoring level and data format.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Text;

using Caltavex.Common.DataInspector;
using Caltavex.Common.Events;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer.FileViewing;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer
{
    /// <summary>
    /// Holds only the localized strings and the event localizer as readonly fields, so one instance
    /// can build several descriptions in turn without carrying state between them.
    /// </summary>
    public class IncidentDescriptionFactory
    {
        #region Localization Keys

        /// <summary>
        /// Keys looked up in the localized strings dictionary. Attachments and LocalTime are read
        /// with the indexer, so they must be present whenever an email description uses them. The
        /// two file-name keys are optional and fall back to the built-in defaults.
        /// </summary>
        public class LocalizationKeys
        {
            public const string Attachments = "Attachments";
            public const string LocalTime = "LocalTime";
            public const string EmailChannelDefaultFileName = "EmailChannelDefaultFileName";
            public const string WebChannelDefaultFileName = "WebChannelDefaultFileName";
        }

        #endregion Localization Keys

        #region Constructor

        /// <summary>
        /// Stores both dependencies as given without null checks; both are used by each description
        /// builder.
        /// </summary>
        public IncidentDescriptionFactory(IDictionary<string, string> localizedStrings, EventLocalizer localizer)
        {
            localizedStrings_ = localizedStrings;
            eventLocalizer_ = localizer;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Returns null when the incident has no items, when the first item's context lacks
        /// Channel, when the value isn't a defined Channels name, or for WebBrowsing and any other
        /// channel. Enum.IsDefined with a string matches names exactly and case-sensitively, so
        /// "email" or a numeric string is rejected before Enum.Parse could throw.
        /// </summary>
        public IncidentDescription GetIncidentDescription(Caltavex.Common.Events.Event eve, IncidentInfo incident)
        {
            if (incident.Incident.Count == 0)
            {
                return null;
            }

            Context ctx = incident.Incident[0].Context;

            if (!ctx.Contains("Channel"))
            {
                return null;
            }

            string chStr = ctx.GetSingleValue("Channel");

            if (!Enum.IsDefined(typeof(Channels), chStr))
            {
                return null;
            }

            var ch = (Channels)Enum.Parse(typeof(Channels), chStr);

            switch (ch)
            {
                case Channels.Email:
                    return CreateEmailDescription_(eve, incident, ctx);

                case Channels.WebPosting:
                    return CreateWebPostDescription_(incident, ctx);

                case Channels.WebBrowsing:
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Applies the same checks as GetIncidentDescription and returns true exactly for Email and
        /// WebPosting, the two channels whose builder produces a description. Keep the two switches
        /// in step when a channel is added.
        /// </summary>
        public bool ShouldDescriptionBeDisplayed(IncidentInfo incident)
        {
            if (incident.Incident.Count == 0)
            {
                return false;
            }

            Context ctx = incident.Incident[0].Context;

            if (!ctx.Contains("Channel"))
            {
                return false;
            }

            string chStr = ctx.GetSingleValue("Channel");

            if (!Enum.IsDefined(typeof(Channels), chStr))
            {
                return false;
            }

            var ch = (Channels)Enum.Parse(typeof(Channels), chStr);

            switch (ch)
            {
                case Channels.Email:
                case Channels.WebPosting:
                    return true;

                case Channels.WebBrowsing:
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Collects, in input order, the IIDs of items whose ItemType is one of the five body,
        /// header, details or metadata types; items without ItemType are skipped. The value isn't
        /// tested with Enum.IsDefined here, so an ItemType that isn't a defined name makes
        /// Enum.Parse throw and no list is returned.
        /// </summary>
        public List<int> GetDescriptionItems(List<ItemData> items)
        {
            var returnList = new List<int>();

            foreach (ItemData item in items)
            {
                if (item.Context.Contains("ItemType"))
                {
                    var type = (Common.InspectorEntities.ItemTypes)Enum.Parse(typeof(Common.InspectorEntities.ItemTypes), item.Context.GetSingleValue("ItemType"));
                    switch (type)
                    {
                        case ItemTypes.EmailBody:
                            returnList.Add(item.IID);
                            break;

                        case ItemTypes.EmailHeaders:
                            returnList.Add(item.IID);
                            break;

                        case ItemTypes.WebPostBody:
                           returnList.Add(item.IID);
                            break;
                        case ItemTypes.WebPostDetails:
                            returnList.Add(item.IID);
                            break;
                        case ItemTypes.WebPostMetaData:
                            returnList.Add(item.IID);
                            break;

                        default:
                            break;
                    }
                }
            }

            return returnList;
        }
        #endregion Public Methods

        #region Static and Private

        /// <summary>
        /// Web-post layout: a blank first line, then URL, ReferrerURL and WebPageTitle each
        /// followed by a blank line, then a localized body heading, and finally the post body
        /// itself. All annotation and holder offsets subtract currLineLength, the number of line
        /// breaks written so far.
        /// </summary>
        private IncidentDescription CreateWebPostDescription_(IncidentInfo info, Context incidentContext)
        {

            var description = new StringBuilder();
            int currLineLength = 0;
            var descriptionObj = new IncidentDescription();
            

                description.AppendLine();
                currLineLength += 1;

                // WriteContextValue_ writes nothing for a missing parameter, but the AppendLine
                // after it still runs, so a missing URL leaves a single empty line where a present
                // one leaves its value line plus a blank line.
                WriteContextValue_(incidentContext, "URL", description, descriptionObj, ref currLineLength);
                description.AppendLine();
                currLineLength += 1;
                WriteContextValue_(incidentContext, "ReferrerURL", description, descriptionObj, ref currLineLength);
                description.AppendLine();
                currLineLength += 1;
                WriteContextValue_(incidentContext, "WebPageTitle", description, descriptionObj, ref currLineLength);
                // Two breaks are written in one statement, so the counter is raised twice to keep
                // later offsets aligned.
                description.AppendLine(); description.AppendLine();
                currLineLength += 1;
                currLineLength += 1;
           
            ItemData textDataItem = null;

             // The loop doesn't stop at a match, so when several items are WebPostBody the last
             // one in the list wins.
             foreach (Common.DataInspector.ItemData item in info.Incident)
            {
                if ((item.Context.Contains("ItemType")) && item.Context.GetSingleValue("ItemType") == ItemTypes.WebPostBody.ToString())
                {
                    textDataItem = item;

                  
                }
            }

            // Without a body item that has Data, both the heading and the body are left out and
            // the text ends after the blank lines above.
            if (textDataItem != null && (textDataItem.Data != null))
            {
                WriteHeaderValue_(eventLocalizer_.ToString(ItemTypes.WebPostBody), description, descriptionObj, ref currLineLength);
                description.AppendLine(); description.AppendLine();
                currLineLength += 1;
                currLineLength += 1;

                // append the data
                textDataItem.RawInfo.SetText(GetDataItemText_(textDataItem, info));
                // The holder offset is taken before the body is appended, so it marks where the
                // body starts, measured as builder length minus line-break count.
                descriptionObj.ItemHoldersList.Add(new IncidentDescription.ItemHolder(description.Length - currLineLength, textDataItem));
                description.Append(textDataItem.RawInfo.GetText());
            }

            // The constant name is replaced only when the localized table has the web file-name
            // key.
            descriptionObj.DestinedFileName = WEB_DEFAULT_FILE_NAME;
            if (localizedStrings_.ContainsKey(LocalizationKeys.WebChannelDefaultFileName))
            {
                descriptionObj.DestinedFileName = localizedStrings_[LocalizationKeys.WebChannelDefaultFileName];
            }

            descriptionObj.Text = description.ToString();
            return descriptionObj;
        }

        /// <summary>
        /// Email layout: a blank line, the headers label and headers text, a blank line, then the
        /// From, To, Cc and Bcc lines and the local time. After another blank line come an
        /// attachments line with a blank line after it when there are attachments, and then the
        /// body text.
        /// </summary>
        private IncidentDescription CreateEmailDescription_(Caltavex.Common.Events.Event eve, IncidentInfo info, Context incidentContext)
        {
            var descriptionObj = new IncidentDescription();
            var description = new StringBuilder();
            int currLineLength = 0;
            
            // leave first line empty 
            description.AppendLine();
            // With a two-character line break the builder length is now 2 and the counter is 1, so
            // the headers label annotation below starts at 2 - 1 = 1.
            currLineLength += 1;

            
           
            // Attachments
            ItemData textDataItem = null;
            ItemData headerDataItem = null;
           
            var attachmentsList = new List<ItemData>();

            // The last EmailBody item and the last EmailHeaders item win. An item without ItemType
            // becomes an attachment only when its PIID is 0, and items with any other ItemType are
            // ignored.
            foreach (Common.DataInspector.ItemData item in info.Incident)
            {
                if (item.Context.Contains("ItemType"))
                {
                    if (item.Context.GetSingleValue("ItemType") == Common.InspectorEntities.ItemTypes.EmailBody.ToString())
                    {
                        textDataItem = item;
                    }
                    else if (item.Context.GetSingleValue("ItemType") == Common.InspectorEntities.ItemTypes.EmailHeaders.ToString())
                    {
                        headerDataItem = item;
                    }
                }
                else if (item.PIID == 0)
                {
                    attachmentsList.Add(item);
                }
            }
            {
                // The annotation length adds one to the label length so the range also covers the
                // colon appended next, but not the tab.
                int additionalLength = description.Length;
                description.Append(eventLocalizer_.ToString(Common.InspectorEntities.ItemTypes.EmailHeaders));

                descriptionObj.AnnotationsList.Add(new AnnotationInfo(additionalLength - currLineLength, (description.Length - additionalLength) + 1));
                description.Append(":\t");

                // The headers text is regenerated, and a holder recorded, only when Data is
                // present. When the item exists without Data, whatever text its RawInfo already
                // holds is still appended, but no holder is recorded.
                if (headerDataItem != null && (headerDataItem.Data != null))
                {
                    // only generate the data if it's needed
                    headerDataItem.RawInfo.SetText(GetDataItemText_(headerDataItem, info));
                    descriptionObj.ItemHoldersList.Add(new IncidentDescription.ItemHolder(description.Length - currLineLength, headerDataItem));
                }

                if (headerDataItem != null)
                {
                    // append the data
                    description.Append(headerDataItem.RawInfo.GetText());
                }

                // leave an empty line (after the header detail entry' value)
                description.AppendLine();
                currLineLength += 1;
                description.AppendLine();
                currLineLength += 1;

                // Each present parameter writes a label, a tab and its semicolon-joined values,
                // then its own line break. Absent ones write nothing and leave no blank line.
                WriteContextValue_(incidentContext, "EmailFrom", description, descriptionObj, ref currLineLength);
                WriteContextValue_(incidentContext, "EmailTo", description, descriptionObj, ref currLineLength);
                WriteContextValue_(incidentContext, "EmailCc", description, descriptionObj, ref currLineLength);
                WriteContextValue_(incidentContext, "EmailBcc", description, descriptionObj, ref currLineLength);

                AddTime_(eve, description, descriptionObj, ref currLineLength);

                description.AppendLine(); currLineLength += 1;

                // Attachments details

                if (attachmentsList.Count > 0)
                {
                    // CreateAttachmentsString_ skips attachments without DataLocation, so the line
                    // can be just a label with an empty value when none of them has one.
                    string attachmentString = CreateAttachmentsString_(attachmentsList);
                    {
                        int li = description.Length;
                        // Read with the indexer, so the Attachments key must be in the localized
                        // table for any email that has attachments.
                        description.Append(localizedStrings_[LocalizationKeys.Attachments]);
                        description.Append(":\t");
                        descriptionObj.AnnotationsList.Add(new AnnotationInfo(li - currLineLength, description.Length - li));
                        description.Append(attachmentString);
                    }
                    description.AppendLine(); currLineLength += 1;
                    description.AppendLine(); currLineLength += 1;
                }

               

                // append the data
                if (textDataItem != null && (textDataItem.Data != null))
                {
                    // only generate the data if it's needed
                    textDataItem.RawInfo.SetText(GetDataItemText_(textDataItem, info));
                    // The offset is taken before the body is appended, so the holder points at the
                    // first character of the body in the line-break-adjusted coordinates shared
                    // with the annotations.
                    descriptionObj.ItemHoldersList.Add(
                        new IncidentDescription.ItemHolder(
                            description.Length - currLineLength, textDataItem));
                    description.Append(textDataItem.RawInfo.GetText());
                }

                descriptionObj.Text = description.ToString();

                descriptionObj.DestinedFileName = MAIL_DEFAULT_FILE_NAME;
                if (localizedStrings_.ContainsKey(LocalizationKeys.EmailChannelDefaultFileName))
                {
                    descriptionObj.DestinedFileName = localizedStrings_[LocalizationKeys.EmailChannelDefaultFileName];
                }

                return descriptionObj;
            }
        }

        /// <summary>
        /// Joins attachment names with ", " in list order, taking each name from the last path
        /// segment of DataLocation. Returns an empty string when no attachment has a DataLocation.
        /// </summary>
        private static string CreateAttachmentsString_(IEnumerable<ItemData> attachmentsList)
        {
            var sb = new StringBuilder();
            foreach (ItemData attachment in attachmentsList)
            {
                if (attachment.Context.Contains("DataLocation"))
                {
                    string loc = attachment.Context.GetSingleValue("DataLocation");
                    string name = GetNameFromDataLocation_(loc);

                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(name);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes the localized LocalTime label, a tab and the event's local-time attribute as one
        /// line. The annotation covers the label and the tab, and the shared counter rises by one
        /// for the line break. LocalTime is read with the indexer, so it must exist in the
        /// localized table.
        /// </summary>
        private void AddTime_(Caltavex.Common.Events.Event eve, StringBuilder sb, IncidentDescription descObj, ref int additionalLength)
        {
            string timeStr = eve[Common.Events.Event.Attributes.EventTimeLocal];

            int currentLength = sb.Length;

            sb.Append(localizedStrings_[LocalizationKeys.LocalTime]);
            sb.Append(":\t");
            descObj.AnnotationsList.Add(new AnnotationInfo(currentLength - additionalLength, sb.Length - currentLength));
            sb.Append(timeStr);
            sb.AppendLine();
            additionalLength += 1;
        }

        /// <summary>
        /// Trims slashes and backslashes from both ends, then returns the text after the rightmost
        /// separator of either kind, or the whole value when none remains. For dir\a.doc/ the trim
        /// gives dir\a.doc, the last backslash is at index 3 and no slash remains, so the result is
        /// a.doc. A value made only of separators trims to an empty string, which is returned.
        /// </summary>
        private static string GetNameFromDataLocation_(string location)
        {
            location = location.Trim(new[] { '\\', '/' });

            int lastPathDelimiter = location.LastIndexOf('\\');
            int lastSlashDelimiter = location.LastIndexOf('/');
            if ((lastPathDelimiter == -1) && (lastSlashDelimiter == -1))
            {
                return location;
            }
            // Whichever separator appears later decides the cut, so mixed paths split at the
            // rightmost one.
            if (lastSlashDelimiter > lastPathDelimiter)
            {
                return location.Substring(lastSlashDelimiter + 1, location.Length - lastSlashDelimiter - 1);
            }

            return location.Substring(lastPathDelimiter + 1, location.Length - lastPathDelimiter - 1);
        }

        /// <summary>
        /// Chooses how to turn an item's data into text from the incident's monitoring level.
        /// TextOnly always reads raw UTF-8, and any level other than TextOnly or Typ yields null.
        /// Under Typ, a missing or undefined DataFormat, or a format other than TextFile and
        /// CommaDelimited, also falls back to the raw read.
        /// </summary>
        private static string GetDataItemText_(ItemData item, IncidentInfo info)
        {

            if (info.SecurityDecision.MonLevel == MonitoringLevels.TextOnly)
            {
                return GetItemText_(item);
            }

            if (info.SecurityDecision.MonLevel != MonitoringLevels.Typ)
            {
                return null;
            }

            if (item.Context.Contains("DataFormat") == false)
            {
                return GetItemText_(item);
            }
            string fileFormatStr = item.Context.GetSingleValue("DataFormat");

            if (Enum.IsDefined(typeof(FileFormats), fileFormatStr) == false)
            {
                return GetItemText_(item);
            }
            var fileFormat = (FileFormats)Enum.Parse(typeof(FileFormats), fileFormatStr);

            switch (fileFormat)
            {
                case FileFormats.TextFile:
                    string fileContents = string.Empty;

                    // CodePage must parse as an integer and name an encoding that
                    // Encoding.GetEncoding supports; otherwise the call throws and no text is
                    // returned.
                    if (item.Context.Contains("CodePage"))
                    {
                        int codePage = int.Parse(item.Context.GetSingleValue("CodePage"));
                        return KeyViewFileUtils.FilterText(item.Data, Encoding.GetEncoding(codePage));
                    }

                    // Without a code page, the overload taking a ref contents string, an out flag
                    // and a null encoding is used, and the flag's value is discarded.
                    bool filterFlag;
                    return KeyViewFileUtils.FilterText(item.Data, ref fileContents, out filterFlag, (Encoding)null);

                case FileFormats.CommaDelimited:
                    Encoding encoding;

                    if (item.Context.Contains("CodePage"))
                    {
                        int codePage = int.Parse(item.Context.GetSingleValue("CodePage"));
                        encoding = Encoding.GetEncoding(codePage);
                    }
                    else
                    {
                        // Comma-delimited data without CodePage is filtered as UTF-8, whereas a
                        // text file without one goes through the null-encoding overload above.
                        encoding = Encoding.UTF8;
                    }

                    return KeyViewFileUtils.FilterText(item.Data, encoding);

                default:
                    break;
            }

            return GetItemText_(item);
        }


        /// <summary>
        /// Reads the whole data stream as UTF-8. Any failure, including one while obtaining the
        /// stream, is rethrown as SOperationAbortedException carrying IncidentViewer_GetData_Failed
        /// and the original message. Errors while closing the reader are swallowed, so they can't
        /// replace the result or the rethrown exception.
        /// </summary>
        private static string GetItemText_(ItemData item)
        {
            StreamReader sr = null;

            try
            {
                sr = new StreamReader(item.Data.ToStream(), Encoding.UTF8);
                return sr.ReadToEnd();
            }
            catch (Exception ex)
            {

                throw SOperationAbortedException.WithFormat(ex, Errors.IncidentViewer_GetData_Failed, ex.Message);
            }
            finally
            {
                if (sr != null)
                {
                    try
                    {
                        sr.Close();
                        sr.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// When a localizer result contains this marker, WriteContextValue_ shows the raw parameter
        /// name instead.
        /// </summary>
        private const string NOT_FOUND_LOCALIZATION = "Not Found:";
        /// <summary>
        /// Fallback output file names, used when the localized table has no entry for the channel's
        /// file-name key.
        /// </summary>
        private const string MAIL_DEFAULT_FILE_NAME = "Email.txt";
        private const string WEB_DEFAULT_FILE_NAME = "Web.txt";
        private readonly IDictionary<string, string> localizedStrings_;
        private readonly EventLocalizer eventLocalizer_;

        /// <summary>
        /// Writes one labelled line for a context parameter when it is present: the label, a colon
        /// and tab, all its values joined by ';', then a line break. The annotation spans the label
        /// plus the colon and tab. For a 3-character label written at builder length 20 with the
        /// counter at 2, the annotation starts at 18 with length 5.
        /// </summary>
        private void WriteContextValue_(Context ctx, string param, StringBuilder sb, IncidentDescription descriptionObj, ref int additionalLength)
        {
            if (ctx.Contains(param) == false)
            {
                return;
            }

            int currentLength = sb.Length;

            string paramStr = eventLocalizer_.LocalizeContextParameter(param);
            if (paramStr.IndexOf(NOT_FOUND_LOCALIZATION) > -1)
            {
                paramStr = param;
            }
            sb.Append(paramStr);
            sb.Append(":\t");

            descriptionObj.AnnotationsList.Add(new AnnotationInfo(currentLength - additionalLength, sb.Length - currentLength));
            sb.Append(GetConcatedContextString_(ctx, param));
            sb.AppendLine();

            additionalLength += 1;
        }

        /// <summary>
        /// Appends a heading and a bare colon, with no tab and no line break, so the counter is
        /// left unchanged and the caller writes the breaks. The value is tried as a key in the
        /// localized table first and used verbatim when absent. The annotation covers the heading
        /// and the colon.
        /// </summary>
        private void WriteHeaderValue_(string value, StringBuilder sb, IncidentDescription descriptionObj, ref int additionalLength)
        {
            int currentLength = sb.Length;

            string header;
            if (localizedStrings_.ContainsKey(value))
            {
                header = localizedStrings_[value];
            }
            else
            {
                header = value;
            }

            sb.Append(header);
            sb.Append(':');
            descriptionObj.AnnotationsList.Add(new AnnotationInfo(currentLength - additionalLength, sb.Length - currentLength));
        }

        /// <summary>
        /// Joins every value of the parameter with ';'. The separator is added only once the
        /// builder is non-empty, so leading empty values vanish: ["", "a"] gives "a", while ["x",
        /// "", "y"] gives "x;;y".
        /// </summary>
        private static string GetConcatedContextString_(Context ctx, string param)
        {
            string[] valuesArr = ctx[param];
            var sb = new StringBuilder();

            foreach (string value in valuesArr)
            {
                if (sb.Length > 0)
                {
                    sb.Append(';');
                }
                sb.Append(value);
            }

            return sb.ToString();
        }

        #endregion Static and Private
    }
}
