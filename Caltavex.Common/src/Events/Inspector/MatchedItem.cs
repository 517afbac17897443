using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.TextExtraction;

namespace Caltavex.Common.Events.Inspector
{
    /// <summary>A text (lexem) a classification search found in a data item, with the places it was found.</summary>
    public class MatchedItem
    {
        /// <summary>Creates the match, with no place yet.</summary>
        public MatchedItem(long itemId, int weight, IPattern pattern, int dataItemId, string lexem, int length)
            : this(itemId, weight, pattern, dataItemId, lexem, length, new int[0])
        {
        }

        /// <summary>Creates the match found at the given places.</summary>
        public MatchedItem(long itemId, int weight, IPattern pattern, int dataItemId, string lexem, int length, int[] locations)
        {
            ItemId = itemId;
            Weight = weight;
            Pattern = pattern;
            DataItemId = dataItemId;
            Lexem = lexem;
            Length = length;
            Locations = new List<MatchedItemLocation>();
            foreach (int location in locations)
            {
                AddLocation(location);
            }
        }

        /// <summary>The definition item matched.</summary>
        public long ItemId { get; private set; }

        /// <summary>The weight the match adds.</summary>
        public int Weight { get; private set; }

        /// <summary>The pattern searched for.</summary>
        public IPattern Pattern { get; private set; }

        /// <summary>The data item the match is in.</summary>
        public int DataItemId { get; private set; }

        /// <summary>The text found.</summary>
        public string Lexem { get; private set; }

        /// <summary>The length of the text found.</summary>
        public int Length { get; private set; }

        /// <summary>The places the text was found.</summary>
        public List<MatchedItemLocation> Locations { get; private set; }

        /// <summary>Adds a place the text was found.</summary>
        public void AddLocation(int location)
        {
            Locations.Add(new MatchedItemLocation(location, Length) { MatchedItem = this });
        }

        /// <summary>The match as a &lt;match&gt; element with a &lt;location&gt; per place (the pattern is left out).</summary>
        internal XmlElement ToXml_(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement("match");
            element.SetAttribute("itemId", ItemId.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("weight", Weight.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("dataItemId", DataItemId.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("lexem", Lexem ?? string.Empty);
            element.SetAttribute("length", Length.ToString(CultureInfo.InvariantCulture));
            foreach (MatchedItemLocation location in Locations)
            {
                element.AppendChild(doc.CreateElement("location")).InnerText = location.Location.ToString(CultureInfo.InvariantCulture);
            }
            return element;
        }

        /// <summary>Reads a match written by <see cref="ToXml_"/>.</summary>
        internal static MatchedItem Parse_(XmlElement element)
        {
            List<int> locations = new List<int>();
            foreach (XmlNode location in element.SelectNodes("location"))
            {
                locations.Add(int.Parse(location.InnerText, CultureInfo.InvariantCulture));
            }
            return new MatchedItem(long.Parse(element.GetAttribute("itemId"), CultureInfo.InvariantCulture),
                int.Parse(element.GetAttribute("weight"), CultureInfo.InvariantCulture), null,
                int.Parse(element.GetAttribute("dataItemId"), CultureInfo.InvariantCulture), element.GetAttribute("lexem"),
                int.Parse(element.GetAttribute("length"), CultureInfo.InvariantCulture), locations.ToArray());
        }
    }
}
