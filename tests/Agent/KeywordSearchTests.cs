using System.Collections.Generic;
using System.Text;

using Caltavex.Backend.Agent.Controller.Classifier.SearchProviders;
using Caltavex.Common.Events.Inspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.TextExtraction;
using Xunit;

namespace Caltavex.Tests.Agent
{
    using TokenPatternData = Caltavex.Backend.Agent.Controller.Classifier.SearchProviders.TokenPatternData;
    using SpKeyword = Caltavex.Backend.Agent.Controller.Classifier.SearchProviders.SpKeyword;
    using SpPattern = Caltavex.Backend.Agent.Controller.Classifier.SearchProviders.SpPattern;

    /// <summary>
    /// Content inspection: the classifier's keyword provider finds a rule's keywords in an item's
    /// extracted text, one match per keyword and text with every place it occurs and the
    /// keyword's weight.
    /// </summary>
    public class KeywordSearchTests
    {
        [Fact]
        public void KeywordsAreFoundWithTheirPlacesAndWeights()
        {
            RawInfo item = new RawInfo();
            item.Context = new Context();
            item.TextBytesList = new List<RawBytes> {
                new RawBytes(Encoding.Unicode.GetBytes("Project falcon is secret; falcon ships soon."), new RawBytesFSRepository(), true, Encoding.Unicode, "t.txt") };
            IPattern[] words = { new TokenPatternData("falcon", 11, "5", 1, 1), new TokenPatternData("budget", 12, "3", 1, 1) };

            IList<MatchedItem> found = new SpKeyword().Search(new[] { item }, words);

            MatchedItem match = Assert.Single(found);
            Assert.Equal(11, match.ItemId);
            Assert.Equal(5, match.Weight);
            Assert.Equal(2, match.Locations.Count);
        }

        [Fact]
        public void PatternWithoutPublicTagIsFound()
        {
            RawInfo item = new RawInfo();
            item.Context = new Context();
            item.Text = "Order 4711 ships soon.";

            IList<MatchedItem> found = new SpPattern().Search(new[] { item }, new IPattern[] { new TokenPatternData("[0-9]+", 21, "", 1, 1) });

            MatchedItem match = Assert.Single(found);
            Assert.Equal(21, match.ItemId);
            Assert.Equal(0, match.Weight);
        }

        /// <summary>
        /// The newer agent's numeric pattern provider scans every text file of an item, also those
        /// after a text kept only in memory.
        /// </summary>
        [Fact]
        public void NumericPatternsAreFoundInEveryTextFileOfAnItem()
        {
            RawInfo item = new RawInfo();
            item.Context = new Context();
            item.TextBytesList = new List<RawBytes> {
                new RawBytes(Encoding.Unicode.GetBytes("Nothing to see here.")),
                new RawBytes(Encoding.Unicode.GetBytes("Card 4111-1111-1111-1111 on file."), new RawBytesFSRepository(), true, Encoding.Unicode, "t.txt") };
            IPattern[] patterns = { new global::Caltavex.TokenPatternData("####-####-####-####", 21, "4", 1, 1) };

            IList<MatchedItem> found = new global::Caltavex.SpNumericPattern().Search(new[] { item }, patterns);

            MatchedItem match = Assert.Single(found);
            Assert.Equal(21, match.ItemId);
        }
    }
}
