using System.Collections.Generic;
using Caltavex.Common.Policy.Inspector;
using Xunit;

namespace Caltavex.Tests.Common.Policy
{
    /// <summary>
    /// A definition exported with its changed items (a delta the server sends) is imported whole
    /// by the agent, and an item's children text (stored beside the item) names its children back.
    /// </summary>
    public class PolicyDefinitionTests
    {
        [Fact]
        public void ExportedDefinitionImportsWithItsItemsAndChildren()
        {
            PolicyDefinition keywords = PolicyDefinition.CreateDefinition(PolicyDefinition.CreateOfflineDefinition(false), 12u, 3u);
            keywords.Name = "Keywords";
            DefItem word = keywords.GenerateDefItem("secret", "10", string.Empty);
            word.Id = 5u;
            DefItem rule = keywords.GenerateDefItem("rule", string.Empty, string.Empty);
            rule.Children["word; one"] = word;

            PolicyDefinition imported = PolicyDefinition.ImportDefinition(keywords.ExportDefinition().OuterXml);

            Assert.Equal(new object[] { 12ul, 3u, "Keywords" }, new object[] { imported.Id, imported.Revision, imported.Name });
            IList<DefItem> added = imported.ModificationsDescriptor.AddedItems;
            Assert.Equal(2, added.Count);
            Assert.Equal(new object[] { 5ul, "secret", "10" }, new object[] { added[0].Id, added[0].Value, added[0].PublicInfo });
            Assert.Same(imported, added[0].Definition);

            IDictionary<string, DefinitionEntry> children = DefinitionRelationParsers.ParseChildrenString(rule.ChildrenString);
            Assert.Equal("12#5#3", children["word; one"].ToString());
            Assert.Equal(5ul, children["word; one"].ItemId);
        }
    }
}
