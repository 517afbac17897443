/*
 * Turns an inspector XML message into DataItemBag objects, one per dataItem element that carries
 * non-empty data. ParseMessage loads the text, retrying once with control characters stripped, and
 * checks the version and channel attributes. It then writes the channel and every message-level
 * context item into the caller's Context, and only after that hands each dataItem to
 * _ParseDataItem, which clones that enriched context per item. Data is read as base64 bytes, a
 * file path, a folder path or Unicode text, according to the dataEncoding element. CreateDataItem
 * sends a synthetic file-path element through the same path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins
{
	public class IncidentXmlParser
	{
		//*************************************************************
		// XML Strings
		//*************************************************************
		public abstract class Xml
		{
			/// <summary>
			/// Element and attribute names that the parsing methods look up by exact,
			/// case-sensitive XML name.
			/// </summary>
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
		};

		private abstract class TextFormatConsts
		{
			/// <summary>
			/// This is the only textFormat value that changes the text handling; any other value
			/// falls to the default branch and leaves the text unchanged.
			/// </summary>
			public const string ClearText = "clearText";
		};

		//*************************************************************
		// Consts
		//*************************************************************
		private const string FORMAT_VERSION = "1";

		/// <summary>
		/// Member names must match the dataEncoding element text exactly, because _ParseDataItem
		/// checks the string with Enum.IsDefined, which is case-sensitive and matches names only:
		/// "base64" passes, while "Base64" or "1" raises FormatException.
		/// </summary>
		public enum DataEncodings
		{
			text,
			base64,
			filePath,
			folderPath,
		}

		//*************************************************************
		// Cached types
		//*************************************************************
		private static Type _channelsType;
		/// <summary>
		/// Cached once by the static constructor for the Enum.IsDefined and Enum.Parse calls made
		/// on every message and every data item.
		/// </summary>
		private static Type _dataEncodingsType;

		//*************************************************************
		// Ctors
		//*************************************************************
		static IncidentXmlParser()
		{
			_channelsType = typeof(Channels);
			_dataEncodingsType = typeof(DataEncodings);
		}
		//*************************************************************
		// Interface
		//*************************************************************
		/// <summary>
		/// Parses DataItems also...
		/// </summary>
		public static List<DataItemBag> ParseMessage(string xmlString, Context initialContext, IRawBytesRepository repos)
		{
			// Stays empty when the message has no dataItem elements or when every dataItem carries
			// empty data.
			List<DataItemBag> bags = new List<DataItemBag>();

			//*************************************************************
			//  GET THE INCIDENTS AND CONTEXTS AND SO FORTH...
			//*************************************************************
			XmlElement docEle = GetXmlDocumentElement_(xmlString);

			// Read as a required attribute and then compared with FORMAT_VERSION, so only "1"
			// passes; "1.0" or "2" raise FormatException.
			string version = XmlUtils.GetAttributeValue(docEle, Xml.VERSION_ATTR, true);

			//*************************************************************
			// Verify Version:
			//*************************************************************
			if (string.Compare(version, FORMAT_VERSION) != 0)
				throw new FormatException(string.Format("Message's format ({0} is not as expected: {1}", version, FORMAT_VERSION));

			//*************************************************************
			// Verify Channel:
			//*************************************************************
			string _channel = XmlUtils.GetAttributeValue(docEle, Xml.CHANNEL_ATTR, true);

			// Checking the name first turns an unknown channel into a FormatException that carries
			// the name, instead of the ArgumentException that Enum.Parse would throw.
			if (!Enum.IsDefined(_channelsType, _channel))
				throw new FormatException(string.Format("Channel isn't defined: {0}", _channel));
			Channels channel = (Channels)Enum.Parse(_channelsType, _channel);

			// The caller's initialContext is modified here and by ParseContext_ below, so every
			// clone made later for a data item inherits the channel and all message-level context
			// items.
			initialContext.AddInfo("Channel", _channel, true);

			//*************************************************************
			// Parse Context
			//*************************************************************
			ParseContext_(docEle[Xml.CONTEXT_TAG],
						   initialContext);

			//*************************************************************
			// Parse Data Items
			//*************************************************************
			XmlNodeList dataItems = docEle.SelectNodes(Xml.DATA_ITEM_TAG);
			// Items are parsed in document order. A FormatException from any item ends the whole
			// call, while items with empty data return null and are skipped.
			if (dataItems != null)
			{
				foreach (XmlElement ele in dataItems)
				{
					DataItemBag bag = _ParseDataItem(initialContext, ele, repos, channel);
					if (bag != null)
						bags.Add(bag);
				}
			}

			return bags;
		}

		//*************************************************************
		// Interface
		//*************************************************************
		/// <summary>
		/// This function only parses a context string, useful for debuging PP-Plugins
		/// </summary>
		public static Context ParseContext(string xmlString)
		{
			// No version or channel check is made here and no Channel entry is added; only the
			// context element's items go into a new Context.
			XmlElement docEle = GetXmlDocumentElement_(xmlString);

			Context context = new Context();

			ParseContext_(docEle[Xml.CONTEXT_TAG],
						   context);

			return context;
		}

		//*************************************************************
		// Interface
		//*************************************************************
		/// <summary>
		/// Creates a data item for a file location
		/// </summary>
		public static DataItemBag CreateDataItem(Context initialContext, string dataItemLocation, IRawBytesRepository repos, Channels channel)
		{
			//*************************************************************
			//  CREATE FAKE DATAITEM AND PARSE IT
			//*************************************************************
			XmlDocument doc = new XmlDocument();
			// _ParseDataItem reads only the dataEncoding, data and contextItem children, whatever
			// the element's own name is. This element has no contextItem children, so the bag's
			// context is a plain clone of initialContext.
			XmlElement dataItemEle = doc.CreateElement(Xml.CONTEXT_ITEM_TAG);
			XmlUtils.AddChildElement(dataItemEle,
				doc,
				Xml.DATA_ENCODING_TAG,
				DataEncodings.filePath.ToString());
			XmlUtils.AddChildElement(dataItemEle,
				doc,
				Xml.DATA_TAG,
				dataItemLocation);

			DataItemBag bag = _ParseDataItem(initialContext, dataItemEle, repos, channel);

			// An empty location makes _ParseDataItem return null before any RawBytes is created,
			// so the null is passed straight back.
			if (bag == null)
				return null;

			// The file-path RawBytes built by _ParseDataItem has DeleteFileOnDisposal set to
			// false.
			bag.Bytes.DeleteFileOnDisposal = false;

			return bag;
		}

		//*************************************************************
		// Internal
		//*************************************************************
		private static XmlElement GetXmlDocumentElement_(string xmlString)
		{
			XmlDocument doc = new XmlDocument();
			// Only XmlException triggers the retry. An exception thrown by the retry is wrapped
			// inside that catch block and is not caught again by the later general catch, because
			// sibling catch clauses never catch each other's exceptions. Any other exception from
			// the first LoadXml is wrapped as a FormatException with the original as its inner
			// exception.
			try
			{
				doc.LoadXml(xmlString);
			}
			catch (XmlException )
			{
				//*************************************************************
				// Retry after removing control characters.
				// If there will still be an error while parsing the invalid XML file, 
				// something wrong is happening and we need to fix it.
				try
				{
					doc.LoadXml(TextUtils.RemoveControlChars(xmlString));
				}
				catch (Exception ee)
				{
					throw new FormatException("After remove control chars - given message is an invalid XML!", ee);
				}
			}
			catch (Exception e)
			{
				throw new FormatException("Given message is an invalid XML!", e);
			}

			// Callers read attributes and children straight from this root element.
			return doc.DocumentElement;
		}

		private static void ParseContext_(XmlElement contextElement,
										Context context)
		{
			string name, value;
			int val;

			// Every child of the context element is taken as a context item and must carry name
			// and value attributes, both read as required.
			foreach (XmlElement ele in contextElement.ChildNodes)
			{
				name = XmlUtils.GetAttributeValue(ele, Xml.NAME_ATTR, true);
				value = XmlUtils.XmlDecodeValue(XmlUtils.GetAttributeValue(ele, Xml.VALUE_ATTR, true));

				//*************************************************
				// Not string based contexts, evaluate them right here:
				//*************************************************
				if (name.EndsWith("Int32") || name.Equals("ProcessId") || name.Equals("WindowHandle"))
				{
					val = 0;
					try
					{
						// Names ending in Int32, plus ProcessId and WindowHandle, are stored as
						// integers. Any conversion failure, such as text like "abc" or an overflow
						// like "3000000000", becomes a FormatException that names the parameter.
						val = Convert.ToInt32(value);
					}
					catch
					{
						throw new FormatException(string.Format("Given context paramter ({0}) isn't Int32 valid value: {1}",
							name,
							value));
					}

					// ProcessId and WindowHandle get an Int32 suffix, so ProcessId="1234" is
					// stored as ProcessIdInt32=1234, while a name that already ends in Int32 keeps
					// its name.
					if (name.Equals("ProcessId"))
						context.AddNonString("ProcessIdInt32", val);
					else if (name.Equals("WindowHandle"))
						context.AddNonString("WindowHandleInt32", val);
					else
						context.AddNonString(name, val);
				}
				else
					context.AddInfo(name,
						value);
			}
		}

		/// <summary>
		/// Reads one contextItem's required name and its decoded value, returning the name and
		/// passing the value out through val.
		/// </summary>
		private static string _ParseContextParameter(XmlElement ele,
												   out string val)
		{
			string name = XmlUtils.GetAttributeValue(ele, Xml.NAME_ATTR, true);
			val = XmlUtils.XmlDecodeValue(XmlUtils.GetAttributeValue(ele, Xml.VALUE_ATTR, true));
			return name;
		}

		private static DataItemBag _ParseDataItem(Context initialContext,
											   XmlElement dataItemEle,
											   IRawBytesRepository repos,
											   Channels channel)
		{
			DataItemBag dataBag = new DataItemBag();

			//*************************************************************
			// 1. Clone the initialContext to acheive vanila context per every dataitem
			//*************************************************************
			dataBag.Context = initialContext.Clone();

			//*************************************************************
			// 2. Parse DataItem's context:
			//*************************************************************
			XmlNodeList contexts = dataItemEle.SelectNodes(Xml.CONTEXT_ITEM_TAG);
			string val;
			string name;
			// Item-level values go only into the clone, so one item's contextItems never appear in
			// another item's context or in initialContext.
			foreach (XmlElement ele in contexts)
			{
				val = null;
				name = _ParseContextParameter(ele, out val);
				dataBag.Context.AddInfo(name, val, true);
			}

			//*************************************************************
			// 3. Parse the data item
			//*************************************************************
			string dataEncoding = dataItemEle[Xml.DATA_ENCODING_TAG].InnerText;
			if (!Enum.IsDefined(_dataEncodingsType, dataEncoding))
				throw new FormatException(string.Format("DataEncoding isn't defined: {0}", dataEncoding));
			DataEncodings encoding = (DataEncodings)Enum.Parse(_dataEncodingsType, dataEncoding);

			string data = XmlUtils.XmlDecodeValue(dataItemEle[Xml.DATA_TAG].InnerText);
			// Empty data, after decoding, returns null before any bytes or size entries are
			// created, and the cloned context with its item values is dropped along with it.
			if (data == string.Empty)
				return null;

			byte[] bytes;
			switch (encoding)
			{
				case DataEncodings.base64:
					bytes = null;
					// Invalid base64 makes Convert.FromBase64String throw FormatException, which
					// propagates out of ParseMessage. For example, "QUJD" decodes to 3 bytes,
					// giving DataSize "3".
					bytes = Convert.FromBase64String(data);
					dataBag.Bytes = new RawBytes(bytes, repos);
					dataBag.Context.AddInfo("DataSize", dataBag.Bytes.Size.ToString(), true);
					// true.ToString() stores the value "True" with a capital T.
					dataBag.Context.AddInfo("TextualDataItem", true.ToString(), true);
					break;
				// The listed channels build RawBytes through the four-argument constructor with
				// false and true; every other channel uses the two-argument constructor.
				case DataEncodings.filePath:
					//*************************************************************
					// For user explored locations this is true. because of SIMON related synching issues.
					//*************************************************************
					if ( channel == Channels.FileCopyingEncryption
						|| channel == Channels.FileEncryption
						|| channel == Channels.Outlook
						|| channel == Channels.OutlookDetection
						|| channel == Channels.DeviceConnection
						|| channel == Channels.InternetBrowserUpload
						|| channel == Channels.Shadow
						|| channel == Channels.OnDemandScanner
						|| channel == Channels.FTP)
						dataBag.Bytes = new RawBytes(data, repos, false, true);
					else
						dataBag.Bytes = new RawBytes(data, repos);

					// FileSize and DataSize both take the RawBytes size, and DataFormat starts as
					// Unknown.
					dataBag.Context.AddInfo("FileSize", dataBag.Bytes.Size.ToString(), true);

					dataBag.Context.AddInfo("DataSize", dataBag.Bytes.Size.ToString(), true);
					dataBag.Context.AddInfo("DataFormat", Common.InspectorEntities.FileFormats.Unknown.ToString(), true);
					break;
				case DataEncodings.folderPath:
					// A folder path gets a RawBytes built from the path alone, without the
					// repository, and no size or format entries are added.
					dataBag.Bytes = new RawBytes(data);
					break;
				case DataEncodings.text:
					//*************************************************************
					// Check if data has TextFormat node to determine the encoding format
					//*************************************************************
					XmlElement textFormatNode = dataItemEle[Xml.TEXTFORMAT_TAG];
					// Without a textFormat element the text is stored as UTF-16 bytes, but
					// DataSize and TextualDataItem are not added; only the branch below records
					// them.
					if (textFormatNode == null)
					{
						// The two-byte UTF-16 little-endian preamble goes first, so "ab" becomes 2
						// + 4 = 6 bytes.
						byte[] unicodeDataWithPreamble = ListUtils.MergeBytes(
							Encoding.Unicode.GetPreamble(),
							Encoding.Unicode.GetBytes(data)
							);
						dataBag.Bytes = new RawBytes(unicodeDataWithPreamble, repos);
					}
					else
					{
						switch (textFormatNode.InnerText)
						{
							case TextFormatConsts.ClearText:
								//*************************************************************
								// Replace double CR LFs with single CR LF
								//*************************************************************
								data = data.Replace("\r\n\r\n", "\r\n");
								// Replace works left to right without overlap, so three CRLFs in a
								// row become two after the first pass and one after the second.
								// Bytes hold the once-replaced text, while Text holds the
								// twice-replaced text.
								dataBag.Text = data.Replace("\r\n\r\n", "\r\n");
								break;
							default:
								break;
						}

						// For textFormat values other than clearText both replace passes are
						// skipped, Text stays null, and the bytes hold the text unchanged.
						byte[] unicodeDataWithPreamble = ListUtils.MergeBytes(
							Encoding.Unicode.GetPreamble(),
							Encoding.Unicode.GetBytes(data)
							);
						dataBag.Bytes = new RawBytes(unicodeDataWithPreamble, repos);
						dataBag.Context.AddInfo("DataSize", dataBag.Bytes.Size.ToString(), true);
						dataBag.Context.AddInfo("TextualDataItem", true.ToString(), true);
					}

					break;
				default:
					break;
			}

			// The bag always has its cloned Context. Bytes is set for each of the four encodings,
			// while Text is set only for clearText.
			return dataBag;
		}
	}
}
