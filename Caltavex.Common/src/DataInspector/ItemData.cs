using System.Globalization;
using System.IO;
using System.Xml;

using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;

namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// One item of an incident, placed in the incident's item tree by its id and its parent's id.
    /// In the incident XML it is a &lt;dataItem iid="" piid=""&gt; with its &lt;signature&gt;,
    /// context, text and &lt;shadowInfo&gt;&lt;shadowUid&gt;.
    /// </summary>
    public class ItemData
    {
        internal const string ElementName = "dataItem";

        /// <summary>
        /// Creates the item <paramref name="iid"/> under the item <paramref name="piid"/> (-1 for
        /// the root) with its data; a null <paramref name="rawInfo"/> gives the item no data.
        /// </summary>
        public ItemData(int iid, int piid, RawInfo rawInfo)
        {
            IID = iid;
            PIID = piid;
            RawInfo = rawInfo ?? new RawInfo();
        }

        /// <summary>Creates an item with its data (null for none) and context.</summary>
        public ItemData(int iid, int piid, RawBytes data, Context ctx)
            : this(iid, piid, new RawInfo(data, null, ctx))
        {
        }

        /// <summary>The item id.</summary>
        public int IID { get; private set; }

        /// <summary>The parent item id; -1 for the root.</summary>
        public int PIID { get; private set; }

        /// <summary>The item's data and text.</summary>
        public RawInfo RawInfo { get; set; }

        /// <summary>The item's data; null when it has none.</summary>
        public RawBytes Data
        {
            get { return RawInfo.Bytes; }
        }

        /// <summary>The item's context.</summary>
        public Context Context
        {
            get { return RawInfo.Context; }
        }

        /// <summary>Where the item's data is kept for the console: its shadow id or file name; null when not kept.</summary>
        public string DataId { get; set; }

        /// <summary>Whether the item carries only context (no data of its own).</summary>
        public bool ContextOnly { get; set; }

        /// <summary>Whether the item is a folder (its type says so, or its data is a folder).</summary>
        public bool IsFolderItem()
        {
            if (Context != null && Context.GetSingleValue(SFieldStrings.ItemType) == ItemTypes.Directory.ToString())
            {
                return true;
            }
            return Data != null && Data.FilePath != null && Directory.Exists(Data.FilePath);
        }

        internal XmlElement ToXml_(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement(ElementName);
            element.SetAttribute("iid", IID.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("piid", PIID.ToString(CultureInfo.InvariantCulture));
            if (ContextOnly)
            {
                element.SetAttribute("contextOnly", bool.TrueString);
            }
            element.AppendChild(doc.CreateElement("signature")).InnerText = RawInfo.Signature ?? string.Empty;
            if (Context != null)
            {
                element.AppendChild(Context.ToXml(doc));
            }
            if (RawInfo.Text != null)
            {
                element.AppendChild(doc.CreateElement("text")).InnerText = RawInfo.Text;
            }
            if (DataId != null)
            {
                element.AppendChild(doc.CreateElement("shadowInfo")).AppendChild(doc.CreateElement("shadowUid")).InnerText = DataId;
            }
            return element;
        }

        internal static ItemData Parse_(XmlElement element)
        {
            int iid = int.Parse(element.GetAttribute("iid"), CultureInfo.InvariantCulture);
            int piid = int.Parse(element.GetAttribute("piid"), CultureInfo.InvariantCulture);
            XmlElement context = element["context"];
            XmlElement text = element["text"];
            XmlNode shadowUid = element.SelectSingleNode("shadowInfo/shadowUid");
            XmlElement signature = element["signature"];
            RawInfo rawInfo = new RawInfo(null, text == null ? null : text.InnerText, context == null ? null : Context.Parse(context, iid, piid));
            rawInfo.Signature = signature == null || signature.InnerText.Length == 0 ? null : signature.InnerText;
            ItemData item = new ItemData(iid, piid, rawInfo);
            item.ContextOnly = element.GetAttribute("contextOnly") == bool.TrueString;
            item.DataId = shadowUid == null ? null : shadowUid.InnerText;
            return item;
        }
    }
}
