/*
 * Turns an inspector message in XML into data item bags for inspection. ParseMessage loads the
 * document, retrying once with control characters stripped. It checks the version and channel
 * attributes, writes the channel and the message-level context entries into the caller's initial
 * context, then builds one bag per dataItem element. Each bag holds a clone of that context, its
 * own entries and the decoded bytes. CreateDataItem reuses the same per-item parsing by building a
 * small in-memory element for a file path, and the static Type fields set by the static
 * constructor serve the enum checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Xml;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Backend.Agent.Controller.AgentMain.Plugins;
namespace Caltavex
{
    public class IncidentXmlParser
    {
        #region constants

        /// <summary>
        /// Element and attribute names shared by the parsing code below.
        /// </summary>
        public abstract class Xml
        {
            public const string ROOT_TAG = "inspectorMessage";
            public const string VERSION_ATTR = "version";
            public const string CHANNEL_ATTR = "channel";

            public const string CONTEXT_TAG = "context";
            public const string CONTEXT_ITEM_TAG = "contextItem";

            public const string ITEM_TAG = "item";
            public const string NAME_ATTR = "name";
            public const string VALUE_ATTR = "value";

            public const string DATA_ITEM_TAG = "dataItem";
            public const string DATA_ENCODING_TAG = "dataEncoding";
            public const string DATA_TAG = "data";
            public const string TEXTFORMAT_TAG = "textFormat";
        }

        private abstract class TextFormatConsts
        {
            public const string ClearText = "clearText";
        }
        
        /// <summary>
        /// The dataEncoding element's text is matched against these names with Enum.IsDefined, so
        /// it must spell a member name exactly, case included.
        /// </summary>
        public enum DataEncodings
        {
            text,
            base64,
            filePath,
            folderPath
        }

        #endregion

        /// <summary>
        /// Messages whose version attribute is not exactly this string are rejected with a
        /// FormatException.
        /// </summary>
        private const string FORMAT_VERSION = "1";

        private static Type channelsType_;
        private static Type dataEncodingsType_;

        static IncidentXmlParser()
        {
            channelsType_ = typeof(Channels);
            dataEncodingsType_ = typeof(DataEncodings);
        }

        /// <summary>
        /// The initialContext argument is changed in place: Channel and every message context entry
        /// are added to it before the items clone it. The result is empty when there are no
        /// dataItem elements, and items with empty data are left out.
        /// </summary>
        public static List<DataItemBag> ParseMessage(
            string xmlString,
            Context initialContext,
            Context.IDGenerator idGenerator,
            Caltavex.Utils.IRawBytesRepository repos)
        {
            List<DataItemBag> incident = new List<DataItemBag>();

            XmlElement messageEle = GetXmlDocumentElement_(xmlString);

            string formatVersion = XmlUtils.GetAttributeValue(
                messageEle,
                Xml.VERSION_ATTR,
                true);
            if (String.Compare(formatVersion, FORMAT_VERSION) != 0)
            {
                throw new FormatException(String.Format(
                    "Message's format ({0} is not as expected: {1}",
                    formatVersion,
                    FORMAT_VERSION));
            }

            string channelStr = XmlUtils.GetAttributeValue(
                messageEle,
                Xml.CHANNEL_ATTR,
                true);
            // Enum.IsDefined with a string accepts only exact member names, so a numeric channel
            // such as "3" is rejected rather than parsed.
            if (!Enum.IsDefined(channelsType_, channelStr))
            {
                throw new FormatException(String.Format(
                    "Channel isn't defined: {0}",
                    channelStr));
            }
            Channels channel = (Channels)Enum.Parse(channelsType_, channelStr);

            // Added before the context is parsed and before any item clones the context, so every
            // bag carries the channel.
            initialContext.AddInfo("Channel", channelStr, true);

            // The message must contain a context element, because ParseContext_ walks its children
            // directly; a missing one fails there.
            ParseContext_(
                messageEle[Xml.CONTEXT_TAG],
                initialContext);

            // A bare name in SelectNodes matches only direct children named dataItem.
            XmlNodeList dataItemNodes = messageEle.SelectNodes(Xml.DATA_ITEM_TAG);
            if (dataItemNodes != null)
            {
                foreach (XmlElement dataItemEle in dataItemNodes)
                {
                    DataItemBag bag = ParseDataItem_(
                        initialContext,
                        idGenerator,
                        dataItemEle,
                        repos,
                        channel);
                    // A null bag means the item's data was empty.
                    if (bag != null)
                    {
                        incident.Add(bag);
                    }
                }
            }

            return incident;
        }

        /// <summary>
        /// Reads only the context element into a new Context, ignoring version, channel and data
        /// items.
        /// </summary>
        public static Context ParseContext(string xmlString)
        {
            XmlElement messageEle = GetXmlDocumentElement_(xmlString);
            Context context = new Context();

            ParseContext_(
                messageEle[Xml.CONTEXT_TAG],
                context);

            return context;
        }

        /// <summary>
        /// Builds an element with dataEncoding filePath and the location as data, then parses it as
        /// a message item would be. The bag's context is only the clone, since no contextItem
        /// children are added. The channel decides which RawBytes constructor opens the file, and
        /// an empty location returns null.
        /// </summary>
        public static DataItemBag CreateDataItem(
            Context initialContext,
            Context.IDGenerator idGenerator,
            string dataItemLocation,
            Caltavex.Utils.IRawBytesRepository repos,
            Channels channel)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement dataItemEle = doc.CreateElement(Xml.CONTEXT_ITEM_TAG);

            XmlUtils.AddChildElement(
                dataItemEle,
                doc,
                Xml.DATA_ENCODING_TAG,
                DataEncodings.filePath.ToString());
            XmlUtils.AddChildElement(
                dataItemEle,
                doc,
                Xml.DATA_TAG,
                dataItemLocation);

            DataItemBag bag = ParseDataItem_(
                initialContext,
                idGenerator,
                dataItemEle,
                repos,
                channel);

            if (bag == null)
            {
                return null;
            }

            // The file at dataItemLocation stays on disk when the bag's bytes are disposed.
            bag.Bytes.DeleteFileOnDisposal = false;

            return bag;
        }

        /// <summary>
        /// Returns the document root without checking its name against ROOT_TAG. Any failure other
        /// than XmlException on the first load becomes a FormatException at once.
        /// </summary>
        private static XmlElement GetXmlDocumentElement_(string xmlString)
        {
            XmlDocument messageDoc = new XmlDocument();
            try
            {
                messageDoc.LoadXml(xmlString);
            }
            catch (XmlException)
            {
                try
                {
                    // Retries once with control characters removed, since these make LoadXml throw
                    // XmlException; a second failure is wrapped in a FormatException.
                    messageDoc.LoadXml(TextUtils.RemoveControlChars(xmlString));
                }
                catch (Exception e)
                {
                    throw new FormatException("After remove control chars - given message is an invalid XML!", e);
                }
            }
            catch (Exception ex)
            {
                throw new FormatException("Given message is an invalid XML!", ex);
            }

            return messageDoc.DocumentElement;
        }

        /// <summary>
        /// Each child node of the context element is cast to XmlElement by the foreach, so the
        /// context must contain elements only.
        /// </summary>
        private static void ParseContext_(XmlElement contextElement, Context context)
        {
            foreach (XmlElement item in contextElement.ChildNodes)
            {
                string name = XmlUtils.GetAttributeValue(
                    item,
                    Xml.NAME_ATTR,
                    true);
                string value = XmlUtils.XmlDecodeValue(
                    XmlUtils.GetAttributeValue(
                    item,
                    Xml.VALUE_ATTR,
                    true));

                //Such conversion is here just for compatibility
                //CCC bits, prior version, used ints in this way
                if (name.EndsWith("Int32") ||
                    name.Equals("ProcessId") || name.Equals("WindowHandle"))
                {
                    // Names ending in Int32, plus ProcessId and WindowHandle, are stored as ints;
                    // those two get Int32 appended, so ProcessId="1234" is stored as
                    // ProcessIdInt32 = 1234.
                    int intValue;
                    try
                    {
                        // Non-numeric or out-of-range values make Convert.ToInt32 throw; the error
                        // is rethrown as a FormatException naming the parameter and value.
                        intValue = Convert.ToInt32(value);
                    }
                    catch
                    {
                        throw new FormatException(String.Format("Given context paramter ({0}) isn't Int32 valid value: {1}",
                                                                name,
                                                                value));
                    }

                    if (name.Equals("ProcessId"))
                    {
                        context.AddNonString("ProcessIdInt32", intValue);
                    }
                    else if (name.Equals("WindowHandle"))
                    {
                        context.AddNonString("WindowHandleInt32", intValue);
                    }
                    else
                    {
                        context.AddNonString(name, intValue);
                    }
                }
                else
                {
                    context.AddInfo(name, value, false);
                }
            }
        }

        /// <summary>
        /// Returns the name attribute and hands back the XML-decoded value attribute through val.
        /// </summary>
        private static string ParseContextParameter_(XmlElement ele, out string val)
        {
            string name = XmlUtils.GetAttributeValue(
                ele,
                Xml.NAME_ATTR,
                true);
            val = XmlUtils.XmlDecodeValue(
                XmlUtils.GetAttributeValue(
                ele,
                Xml.VALUE_ATTR,
                true));

            return name;
        }

        /// <summary>
        /// Each bag gets its own clone of the context, so entries added for one item reach neither
        /// the other items nor initialContext.
        /// </summary>
        private static DataItemBag ParseDataItem_(
            Context initialContext,
            Context.IDGenerator idGenerator,
            XmlElement dataItemEle,
            Caltavex.Utils.IRawBytesRepository repos,
            Channels channel)
        {
            DataItemBag bag = new DataItemBag();
            bag.Context = initialContext.Clone(idGenerator);

            XmlNodeList dataItemElements = dataItemEle.SelectNodes(Xml.CONTEXT_ITEM_TAG);
            foreach (XmlElement contextItem in dataItemElements)
            {
                string val;
                string name = ParseContextParameter_(contextItem, out val);
                bag.Context.AddInfo(name, val, true);
            }

            // The item must have dataEncoding and data child elements; the indexer returns null
            // for a missing one, and InnerText is then read on it.
            string dataEncodingStr = dataItemEle[Xml.DATA_ENCODING_TAG].InnerText;
            if (!Enum.IsDefined(dataEncodingsType_, dataEncodingStr))
            {
                throw new FormatException(String.Format(
                    "DataEncoding isn't defined: {0}",
                    dataEncodingStr));
            }

            DataEncodings dataEncoding = (DataEncodings)Enum.Parse(
                dataEncodingsType_,
                dataEncodingStr);

            string data = XmlUtils.XmlDecodeValue(dataItemEle[Xml.DATA_TAG].InnerText);

            // Checked after the encoding is validated, so an unknown encoding still throws even
            // when the data is empty.
            if (data == string.Empty)
            {
                return null;
            }

            switch (dataEncoding)
            {
                case DataEncodings.base64:
                    // Malformed base64 makes FromBase64String throw a FormatException, which is
                    // not caught here.
                    byte[] bytes = Convert.FromBase64String(data);
                    bag.Bytes = new RawBytes(bytes, repos);

                    bag.Context.AddInfo("DataSize", bag.Bytes.Size.ToString(), true);
                    bag.Context.AddInfo("TextualDataItem", true.ToString(), true);
                    break;
                case DataEncodings.filePath:  
                    // These channels open the file through the four-argument RawBytes constructor;
                    // every other channel uses the two-argument one with the repository.
                    if ((channel == Channels.FileWrite)
                        || (channel == Channels.Modify)
                        || (channel == Channels.ShellCopyPaste)
                        || (channel == Channels.VeritasCopyPaste)
                        || (channel == Channels.DragAndDropAndClipboard)
                        || (channel == Channels.DragAndDrop)
                        || (channel == Channels.DragAndDropAndClipboard_MailSoftware)
                        || (channel == Channels.ShellCopyPaste_MailSoftware)
                        || (channel == Channels.VeritasCopyPaste_MailSoftware)
                        || (channel == Channels.FileWriteToVirtualDrive))
                    {
                        bag.Bytes = new RawBytes(data, repos, false, true);
                    }
                    else
                    {
                        bag.Bytes = new RawBytes(data, repos);
                    }
                    // FileSize and DataSize both get the byte size, and the format is recorded as
                    // unknown at this point.
                    bag.Context.AddInfo("FileSize", bag.Bytes.Size.ToString(), true);
                    bag.Context.AddInfo("DataSize", bag.Bytes.Size.ToString(), true);
                    bag.Context.AddInfo(
                        Caltavex.Common.InspectorEntities.DefaultParametersNames.DataFormat,
                        Caltavex.Common.InspectorEntities.FileFormats.Unknown.ToString(),
                        true);
                    break;
                case DataEncodings.folderPath:
                    // A folder path is kept as a path only, with no repository and no size
                    // entries.
                    bag.Bytes = new RawBytes(data);
                    break;
                case DataEncodings.text:
                    // RC.80 - If the data is textual take the textual format from the message 
                    // and convert it also to unicode nevertheless of its format
                    XmlElement formatEle = dataItemEle[Xml.TEXTFORMAT_TAG];
                    // Text becomes UTF-16 little-endian with its byte order mark, so "ab" becomes
                    // FF FE 61 00 62 00, six bytes. This branch adds no DataSize or
                    // TextualDataItem entries.
                    if (formatEle == null)
                    {
                        // No text format given - conversion to unicode
                        byte[] bytesArr = ListUtils.MergeBytes(new byte[][]
                            {
                                Encoding.Unicode.GetPreamble(), 
                                Encoding.Unicode.GetBytes(data)
                            });
                        bag.Bytes = new RawBytes(bytesArr, repos);
                    }
                    else
                    {
                        string format = formatEle.InnerText;
                        // With clearText, each \r\n\r\n pair is replaced by a single \r\n before
                        // the bytes are built, and the result is also kept in bag.Text. Any other
                        // format value only gets the conversion below.
                        if (format == TextFormatConsts.ClearText)
                        {
                            data = data.Replace("\r\n\r\n", "\r\n");
                            bag.Text = data.Replace("\r\n\r\n", "\r\n");
                        }

                        // The same conversion to UTF-16 with a byte order mark is applied for
                        // every textFormat value.
                        byte[] bytesArr = ListUtils.MergeBytes(new byte[][]
                            {
                                Encoding.Unicode.GetPreamble(), 
                                Encoding.Unicode.GetBytes(data)
                            });

                        bag.Bytes = new RawBytes(bytesArr, repos);
                        bag.Context.AddInfo("DataSize", bag.Bytes.Size.ToString(), true);
                        bag.Context.AddInfo("TextualDataItem", true.ToString(), true);
                    }
                    break;
            }

            return bag;
        }
    }
}
