using System.Collections.Generic;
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
            Locations.Add(new MatchedItemLocation(location, Length));
        }
    }
}
