using System;
using System.Collections.Generic;

using Caltavex.Backend.Agent.Controller.AgentMain.Plugins;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Xunit;

namespace Caltavex.Tests.Agent
{
    using IncidentXmlParser = Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentXmlParser;

    /// <summary>
    /// Incident pre-processing starts from the hook's message: the channel goes into the context,
    /// each data item gets its own copy of it, empty items are dropped, and a message of another
    /// format version or of an unknown channel is refused.
    /// </summary>
    public class IncidentMessageTests
    {
        private static string Message_(string version, string channel)
        {
            return "<inspectorMessage version=\"" + version + "\" channel=\"" + channel + "\"><context><contextItem name=\"User\" value=\"bob\"/></context>"
                + "<dataItem><contextItem name=\"DataLocation\" value=\"a.txt\"/><dataEncoding>text</dataEncoding><data>secret</data></dataItem>"
                + "<dataItem><dataEncoding>text</dataEncoding><data></data></dataItem></inspectorMessage>";
        }

        [Fact]
        public void ItemsTakeTheChannelAndTheirOwnContext()
        {
            Context context = new Context();
            List<DataItemBag> bags = IncidentXmlParser.ParseMessage(Message_("1", "Email"), context, new RawBytesFSRepository());

            DataItemBag bag = Assert.Single(bags);
            Assert.Equal("Email", context.GetSingleValue("Channel"));
            Assert.Equal("bob", bag.Context.GetSingleValue("User"));
            Assert.Equal("a.txt", bag.Context.GetSingleValue("DataLocation"));
            Assert.False(context.Contains("DataLocation"));
            Assert.Throws<FormatException>(() => IncidentXmlParser.ParseMessage(Message_("1.0", "Email"), new Context(), new RawBytesFSRepository()));
            Assert.Throws<FormatException>(() => IncidentXmlParser.ParseMessage(Message_("1", "Pigeon"), new Context(), new RawBytesFSRepository()));
        }
    }
}
