/*
 * Parses an outgoing web request stored as a MIME file into items for inspection. StartParse_
 * loads the file with the Chilkat Mime component, records the Referer header, and sets the thread
 * culture from the active user's registry locale. It then walks every part with ParseMime_, which
 * gathers headers and plain bodies into one text buffer and saves other bodies to queued temp
 * files. InternalMoveNext_ steps through the Phases: first the base context, then the combined
 * text as UTF-16 bytes, then one attachment per call until ReachedEnd. Configured URL field rules
 * are stripped from the text before it is returned.
 */
using Caltavex.Backend.Agent.Controller.TextExtraction;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Chilkat;
using Microsoft.Win32;
using Caltavex.Common;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Context = Caltavex.Common.Policy.Inspector.Context;
using Thread = System.Threading.Thread;

namespace Caltavex
{
    public class MIMEParser : BaseDataParser
    {
        public const string PARSER_NAME = "MIMEParser";

        private const string USER_CULTURE_PATH = @"Control Panel\International";
        private const string USER_LOCALE = "Locale";
        private const string REFERER_ATTR = "Referer";
        private const string CONTENT_TYPE_FIELD = "Content-Type";
        private const string FILENAME_ATTR = "Filename";
        private const string FILENAME_FIELD = "filename";

        /// <summary>
        /// InternalGetContext_ returns this context. It is the initial context itself in the Start
        /// phase, and a new clone of it for the text item and for each attachment.
        /// </summary>
        private Context currentContext_;
        private Context initialContext_;
        /// <summary>
        /// Holds the header of every part plus the plain bodies, and is filled completely by
        /// ParseMime_ before the first InternalMoveNext_ call.
        /// </summary>
        private StringBuilder allText_;
        /// <summary>
        /// Starts at Phases.Start, because Dud and Start share the value 0, which is the default of
        /// an enum field.
        /// </summary>
        private Phases phase_;
        /// <summary>
        /// Filled in part order by ParseMime_ and drained one entry per InternalMoveNext_ call in
        /// the Attachments phase.
        /// </summary>
        private Queue<Attachment> attachments_;
        /// <summary>
        /// Stays null when no rules were configured, and in that case no URL fields are removed
        /// from the text.
        /// </summary>
        private IgnoredURLFields ignoredURLFields_;

        public MIMEParser()
            :base(PARSER_NAME)
        {
        }

        /// <summary>
        /// Builds this parser's registration: two condition groups, one for each web channel; the
        /// assembly and type names used to create the parser; and the ignored URL field rules read
        /// from the global policy. The rules value is null when the policy has no such item.
        /// </summary>
        public static ParserConfig CreateWebParserConfig(IConfiguration serviceConfig)
        {
            ParserConfig parserConfig = new ParserConfig();

            // Add all possible condition group
            parserConfig.ContextConditions = new List<Dictionary<string, string>>();

            // OutgoingWebTraffic condition group
            Dictionary<string, string> conditionItem = new Dictionary<string, string>();
            conditionItem.Add("Channel", Common.Policy.Inspector.Channels.OutgoingWebTraffic.ToString());
            parserConfig.ContextConditions.Add(conditionItem);

            // OutgoingWebTrafficHTTPS condition group
            conditionItem = new Dictionary<string, string>();
            conditionItem.Add("Channel", Common.Policy.Inspector.Channels.OutgoingWebTrafficHTTPS.ToString());
            parserConfig.ContextConditions.Add(conditionItem);

            // Set ParserConfig fields
            parserConfig.ParserAssembly = typeof(MIMEParser).Assembly.FullName;
            parserConfig.ParserName = PARSER_NAME;
            parserConfig.ParserType = typeof(MIMEParser).FullName;

            // Set ParserConfig init info
            parserConfig.ParserInitInfo = new Dictionary<string, string>();
            parserConfig.ParserInitInfo[ConfigItems.IGNORED_URL_FIELDS] = IgnoredURLFields.FromConfig(serviceConfig);

            return parserConfig;
        }

        protected override void InternalInit_(IDictionary<string, string> initArgs)
        {
            tracer_ = TracerFactory.GetTracer(typeof(MIMEParser));

            string ignoredURLFields;
            // A missing or empty value leaves ignoredURLFields_ null. Malformed XML still yields
            // an object, holding whatever rules were read before the error.
            if (!initArgs.TryGetValue(ConfigItems.IGNORED_URL_FIELDS, out ignoredURLFields) ||
                string.IsNullOrEmpty(ignoredURLFields))
            {
                return;
            }

            ignoredURLFields_ = new IgnoredURLFields(ignoredURLFields);
        }

        protected override void InternalDispose_(bool dispose)
        {
        }

        protected override bool CanParse_(RawBytes data, Context ctx)
        {
            // is it a browser channel?
            if (!ctx.Contains("Channel") || ctx["Channel"].Length == 0)
            {
                tracer_.Warning("Context doesn't contain channel type");
                return false;
            }

            Common.Policy.Inspector.Channels channel;
            try
            {
                // A channel name that is not an enum member throws and is treated as unparseable.
                // Of the valid channels, only OutgoingWebTraffic is accepted.
                channel = (Common.Policy.Inspector.Channels)Enum.Parse(typeof(Common.Policy.Inspector.Channels), ctx["Channel"][0]);
                if (channel != Common.Policy.Inspector.Channels.OutgoingWebTraffic) { return false; }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to parse channel context parameter");
                return false;
            }

            // Check the item type of the current context
            if (ctx.Contains("ItemType"))
            {
                var itemTypeStr = ctx.GetSingleValue("ItemType");
                var itemType = (ItemTypes)Enum.Parse(typeof(ItemTypes), itemTypeStr);

                switch (itemType)
                {
                    case ItemTypes.Directory:
                    case ItemTypes.ContainerData:
                    case ItemTypes.Container:
                    case ItemTypes.EmbeddedContainer:
                    case ItemTypes.Data:
                    case ItemTypes.EmbeddedObject:
                    case ItemTypes.Embedded:
                        return false;
                }
            }

            return true;
        }

        protected override ExtractionResult StartParse_(RawBytes data, Context baseCtx)
        {
            if (!CanParse(data, baseCtx)) { return ExtractionResult.UnknownFormat; }

            // The buffer and queue are recreated for each parse, so text and attachments from an
            // earlier message are not carried into this one.
            allText_ = new StringBuilder();
            initialContext_ = baseCtx;
            // This must come after initialContext_ is assigned, because it reads ActiveUserId from
            // that context.
            UpdateCultureBasedOnCurrentUser_();
            attachments_ = new Queue<Attachment>();

            Mime mime = new Mime();
            // The component must be unlocked before the file can be loaded. Either failure ends
            // the parse with Failed before any part is read.
            if (!mime.UnlockComponent(CommonLicenses.ChilkatLicense))
            {
                tracer_.Error("Failed to unlock MIME component (licensing problem?)");
                return ExtractionResult.Failed;
            }

            if (!mime.LoadMimeFile(data.FilePath))
            {
                tracer_.Error("Failed to load MIME file from RawBytes");
                return ExtractionResult.Failed;
            }

            string referrer = mime.GetHeaderField(REFERER_ATTR);
            if (!string.IsNullOrEmpty(referrer))
            {
                tracer_.Info("Referrer: {0}", referrer);
                // The referrer is added to the initial context before any clone is made, so the
                // text item and every attachment context start from a context that holds it.
                initialContext_.AddInfo("ReferrerURL", referrer, true);
            }

            ParseMime_(mime);
            return ExtractionResult.Succeeded;
        }

        protected override ExtractionResult InternalMoveNext_(ref RawBytes bytes, out string avilableText, bool extractAll)
        {
            if (phase_ == Phases.Start)
            {
                // Start phase: the first call yields the base context itself, with no text, and
                // then moves on to Text.
                phase_++;
                currentContext_ = initialContext_;
                currentContext_.AddInfo("IsContainer", bool.FalseString, true);
                avilableText = null;

                return ExtractionResult.Succeeded;
            }

            if (phase_ == Phases.Text)
            {
                phase_++;
                // Text phase: the combined text becomes one Embedded item described by a new clone
                // taken from the same id generator as the attachments.
                currentContext_ = initialContext_.Clone(idGenerator_);
                currentContext_.AddInfo("IsContainer", bool.FalseString, true);
                currentContext_.AddInfo("ItemType", ItemTypes.Embedded.ToString(), true);
                // allText_ is null only if StartParse_ has not run, in which case an empty text
                // item is produced.
                avilableText = allText_ == null ? string.Empty : allText_.ToString();
                if (ignoredURLFields_ != null && initialContext_.Contains("URL"))
                {
                    // Fields are removed only from the returned copy. allText_ keeps them, and
                    // InternalGetText_ writes that unfiltered buffer.
                    ignoredURLFields_.RemoveFieldsFromURL(ref avilableText, initialContext_.GetSingleValue("URL"));
                }

                // The bytes are UTF-16 little-endian with a leading byte order mark; for example,
                // "Hi" becomes FF FE 48 00 69 00.
                bytes = CreateRawBytes_(
                    ListUtils.MergeBytes(new byte[][] { Encoding.Unicode.GetPreamble(), Encoding.Unicode.GetBytes(avilableText) }));

                return ExtractionResult.Succeeded;
            }

            if (phase_ == Phases.Attachments && attachments_.Count > 0)
            {
                // Attachments phase: each call takes the next temp file in part order and
                // describes it in a new clone with its name and both sizes.
                Attachment attachment = attachments_.Dequeue();

                bytes = CreateRawBytes_(attachment.TempFileName, false, true);
                avilableText = null;

                currentContext_ = initialContext_.Clone(idGenerator_);
                currentContext_.AddInfo("IsContainer", bool.FalseString, true);
                currentContext_.AddInfo("DataLocation", attachment.FileName, true);
                currentContext_.AddInfo("DataSize", attachment.DataSize.ToString(), true);
                currentContext_.AddInfo("FileSize", attachment.FileSize.ToString(), true);
                currentContext_.AddInfo("ItemType", ItemTypes.EmbeddedObject.ToString(), true);

                return ExtractionResult.UnknownFormat;
            }

            // Reached once the queue is empty, including when the message had no attachments.
            // phase_ stays at Attachments, so later calls keep returning ReachedEnd.
            avilableText = null;
            bytes = null;
            return ExtractionResult.ReachedEnd;
        }

        protected override Context InternalGetContext_()
        {
            return currentContext_;
        }

        protected override RawBytes InternalGetText_()
        {
            // A context with Id 0 gets no text. For any other context, the whole unfiltered buffer
            // is written to a new temp file.
            if (currentContext_.Id == 0) { return null; }

            string tempFilePath;
            // New GUID names are drawn until one does not already exist as a file in
            // TempFilesFolder.
            do
            {
                tempFilePath = Path.Combine(TempFilesFolder, Guid.NewGuid().ToString());
            }
            while (File.Exists(tempFilePath));

            // The file is written as UTF-16 with a byte order mark, the same encoding
            // InternalMoveNext_ uses for the text item.
            File.WriteAllText(tempFilePath, allText_.ToString(), Encoding.Unicode);
            return CreateRawBytes_(tempFilePath, false, true);
        }

        /// <summary>
        /// Walks the part tree depth-first. Every part, including multipart containers, adds its
        /// header to allText_, but only leaf parts add bodies. A text leaf with a charset and no
        /// file name is kept only as text. A text leaf with a charset and a file name is written to
        /// a UTF-8 temp file. Any other leaf is saved with SaveBody and named MIMEBody.bin when it
        /// has no file name, in which case its body is also in allText_.
        /// </summary>
        private void ParseMime_(Mime mime)
        {
            // Parse header
            string header = mime.GetEntireHead();
            tracer_.Info("Appending header as text: {0}", header);
            // This is not an HTTP header, no need for parsing.
            allText_.AppendLine(header);

            if (mime.IsMultipart())
            {
                tracer_.Info("Parsing {0} sub-parts", mime.NumParts);
                for (int i = 0; i < mime.NumParts; i++)
                {
                    ParseMime_(mime.GetPart(i));
                }
            }
            else
            {
                // Parse body
                string bodyDecoded;
                string fileName = GetMimeFileName_(mime);

                if (string.IsNullOrEmpty(fileName))
                {
                    bodyDecoded = mime.GetBodyDecoded();
                    allText_.AppendLine(TextUtils.ParseHttpText(bodyDecoded));
                    tracer_.Info("Appending body as text.");

                    // Additionally handle UTF8 encoded text.
                    bodyDecoded = GetUTF8String_(bodyDecoded);
                    if (!string.IsNullOrEmpty(bodyDecoded))
                    {
                        tracer_.Info("Found UTF8 characters - appending body as UTF8.");
                        allText_.AppendLine(TextUtils.ParseHttpText(bodyDecoded));
                    }
                }

                // Parse attachments
                Attachment attachment = new Attachment();
                if (string.IsNullOrEmpty(fileName))
                {
                    attachment.FileName = "MIMEBody.bin";
                }
                else
                {
                    // For filenames we want to support UTF8 characters.
                    attachment.FileName = GetUTF8String_(fileName) ?? fileName;
                }
                // The temp path is only chosen here. A text body without a file name returns below
                // before any file is written, so nothing is created for it.
                attachment.TempFileName = Path.Combine(TempFilesFolder, Guid.NewGuid().ToString());

                if (mime.IsText() && !string.IsNullOrEmpty(mime.Charset))
                {
                    // Such a body was already appended to allText_ above, so no attachment is
                    // queued for it.
                    if (string.IsNullOrEmpty(fileName)) { return; } // No need to parse text in body

                    bodyDecoded = mime.GetBodyDecoded();
                    File.WriteAllText(attachment.TempFileName, bodyDecoded, Encoding.UTF8);
                    attachment.FileSize = new FileInfo(attachment.TempFileName).Length;
                    // DataSize counts characters, while FileSize counts bytes written as
                    // UTF-8.
                    attachment.DataSize = bodyDecoded.Length;

                    tracer_.Info("Found text attachment named '{0}', file size {1}, data size {2}", attachment.FileName, attachment.FileSize, attachment.DataSize);
                }
                else
                {
                    // Covers non-text bodies and text bodies without a charset. The saved file's
                    // byte length is used for both sizes.
                    mime.SaveBody(attachment.TempFileName);
                    attachment.FileSize = new FileInfo(attachment.TempFileName).Length;
                    attachment.DataSize = attachment.FileSize;

                    tracer_.Info("Found binary attachment named '{0}' of size {1}", attachment.FileName, attachment.FileSize);
                }
                attachments_.Enqueue(attachment);
            }
        }

        /// <summary>
        /// Converts the text to bytes in the system default code page and, if any byte is above
        /// 127, decodes those bytes as UTF-8. For example, with a Windows-1252 default, "Ã©" gives
        /// bytes C3 A9 and becomes "é". Returns null when every byte is 127 or below.
        /// </summary>
        private static string GetUTF8String_(string text)
        {
            byte[] data = Encoding.Default.GetBytes(text);

            foreach (byte b in data)
            {
                if (b > 127) // Find UTF8 characters
                {
                    return Encoding.UTF8.GetString(data);
                }
            }

            return null;
        }

        /// <summary>
        /// Tries the part's Filename property first, then the filename attribute of the
        /// Content-Type header, then a header named filename. The result of the last lookup is
        /// returned as is, and callers check it with IsNullOrEmpty.
        /// </summary>
        private static string GetMimeFileName_(Mime mime)
        {
            // Try a few ways to find the attachments file name.
            // Tried Filename field (not really header) and Content-Type header.
            string fileName = mime.Filename;
            if (!string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }

            fileName = mime.GetHeaderFieldAttribute(CONTENT_TYPE_FIELD, FILENAME_ATTR);
            if (!string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }

            return mime.GetHeaderField(FILENAME_FIELD);
        }

        /// <summary>
        /// Reads Locale under HKEY_USERS\&lt;ActiveUserId&gt;\Control Panel\International and
        /// parses it as a hexadecimal locale id for the current thread's culture; for example,
        /// "00000409" parses to 1033. Without ActiveUserId, or without that key, the culture is
        /// left unchanged.
        /// </summary>
        private void UpdateCultureBasedOnCurrentUser_()
        {
            if (!initialContext_.Contains("ActiveUserId")) { return; }

            string activeUserId = initialContext_["ActiveUserId"][0];
            string localeTxt = null;
            RegistryKey cultureRKey = Registry.Users.OpenSubKey(string.Format("{0}\\{1}", activeUserId, USER_CULTURE_PATH));
            if (cultureRKey != null) { localeTxt = Convert.ToString(cultureRKey.GetValue(USER_LOCALE)); }

            if (localeTxt != null)
            {
                int locale = int.Parse(localeTxt, NumberStyles.HexNumber);
                System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo(locale);
                tracer_.Info(string.Format("Set culture of the current thread to {0}", Thread.CurrentThread.CurrentCulture.EnglishName));
            }
        }

        /// <summary>
        /// These keys are shared by CreateWebParserConfig and InternalInit_ for the parser init
        /// arguments.
        /// </summary>
        public static class ConfigItems
        {
            public const string IGNORED_URL_FIELDS = "IgnoredURLFields";
        }

        #region IgnoredURLFields
        /// <summary>
        /// Maps a host suffix to a field identifier to strip from the text of requests to matching
        /// hosts. The rules are read once from XML shaped as an IgnoredURLFields element holding
        /// Field elements, each with a hostSuffix attribute and the field identifier as its text.
        /// </summary>
        class IgnoredURLFields
        {
            private const string FIELDS_XPATH = "//IgnoredURLFields/Field";
            private const string HOST_SUFFIX_ATTR = "hostSuffix";
            /// <summary>
            /// A field value ends at the first of these characters, and the delimiter itself stays
            /// in the text.
            /// </summary>
            private static readonly char[] URL_FIELD_DELIMITERS = new char[] { '&', '"', '\r', '\n' };
            private static readonly Tracer TRACER = TracerFactory.GetTracer(typeof(MIMEParser.IgnoredURLFields));

            private readonly Dictionary<string, string> fields_;

            public IgnoredURLFields(string config)
            {
                try
                {
                    // The dictionary is created before the XML is read, so it is never null even
                    // when parsing fails. A duplicate hostSuffix, or a Field without the
                    // attribute, throws and ends reading at that element, and the entries added
                    // before it are kept.
                    fields_ = new Dictionary<string,string>();

                    XmlDocument xml = new XmlDocument();
                    xml.LoadXml(config);

                    foreach (XmlElement field in xml.SelectNodes(FIELDS_XPATH))
                    {
                        fields_.Add(field.Attributes[HOST_SUFFIX_ATTR].Value, field.InnerText);
                    }
                }
                catch (Exception ex)
                {
                    TRACER.Error(ex, "Error parsing URL fields ignore rules");
                }
            }

            /// <summary>
            /// Returns the IgnoredURLFields item of the global policy body as a string. Returns
            /// null when the item is absent or is not a string.
            /// </summary>
            public static string FromConfig(IConfiguration serviceConfig)
            {
                // Get the global policy body.
                SettingsPolicyBody policyBody = new SettingsPolicyBody((string)serviceConfig["globalPolicyBody"]);

                // Get the item in the global policy body.
                if (!policyBody.HasItem(Common.Policy.SettingsPolicyProperties.ContentInspection.IgnoredURLFields.ToString()))
                {
                    return null;
                }

                return policyBody[Common.Policy.SettingsPolicyProperties.ContentInspection.IgnoredURLFields.ToString()] as string;
            }

            public void RemoveFieldsFromURL(ref string post, string url)
            {
                try
                {
                    // A URL that does not parse throws here, before any change, so the text is
                    // left as it was and the failure is only logged. Every rule whose suffix ends
                    // the host is applied, so several rules can strip fields from one text.
                    Uri uri = new Uri(url);
                    foreach (KeyValuePair<string, string> kvp in fields_)
                    {
                        if (uri.Host.EndsWith(kvp.Key))
                        {
                            RemoveField_(ref post, kvp.Value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TRACER.Warning(ex, "Failed to remove fields from URL '{0}'", url);
                }
            }

            private static void RemoveField_(ref string post, string fieldID)
            {
                TRACER.Info("Removing field '{0}' from URLs to reduce false positives", fieldID);

                int fieldIndex;
                // Cuts each occurrence of fieldID together with its value, up to but not including
                // the next delimiter, or to the end of the text if none follows. For example,
                // "a=1&sid=xyz&b=2" with fieldID "sid=" becomes "a=1&&b=2".
                fieldIndex = post.IndexOf(fieldID, 0, StringComparison.InvariantCulture);

                while (fieldIndex != -1)
                {
                    int fieldEndIndex = post.IndexOfAny(URL_FIELD_DELIMITERS, fieldIndex + fieldID.Length);
                    post = (fieldEndIndex != -1) ? post.Remove(fieldIndex, fieldEndIndex - fieldIndex) : post.Remove(fieldIndex);

                    // After a cut that ended at a delimiter, position fieldIndex holds that
                    // delimiter, so searching from fieldIndex + 1 resumes just past it. The
                    // assignment inside the call only performs that increment.
                    fieldIndex = post.IndexOf(fieldID, fieldIndex = fieldIndex + 1, StringComparison.InvariantCulture);
                }
            }
        }
        #endregion

        #region Attachment
        /// <summary>
        /// Describes one queued body: the name reported as DataLocation, the temp file holding its
        /// content, and the sizes reported as DataSize and FileSize.
        /// </summary>
        class Attachment
        {
            public string FileName;
            public string TempFileName;
            public long DataSize;
            public long FileSize;
        }
        #endregion

        #region Phases
        /// <summary>
        /// Dud and Start share 0, so a new parser begins at Start. InternalMoveNext_ advances with
        /// ++ from Start to Text to Attachments, so the members must stay in this order.
        /// </summary>
        enum Phases
        {
            Dud,
            Start = Dud,
            Text,
            Attachments
        }
        #endregion
    }
}
