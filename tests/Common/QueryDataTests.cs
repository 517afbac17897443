using System.IO;
using System.Xml.Serialization;
using Caltavex.Common.Events;
using Xunit;

namespace Caltavex.Tests.Common
{
    /// <summary>
    /// A console started with query fields hands them to the running console as the XML of an
    /// XmlSerializer, which reads them back on the other side.
    /// </summary>
    public class QueryDataTests
    {
        [Fact]
        public void FieldsSurviveTheXmlSerializer()
        {
            QueryData data = new QueryData();
            data[QueryData.Fields.USER] = "corp\\ann";
            data[QueryData.Fields.SCOPE] = Event.Scopes.Storage.ToString();
            XmlSerializer serializer = new XmlSerializer(typeof(QueryData));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, data);

            QueryData read = (QueryData)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.Equal("corp\\ann", read[QueryData.Fields.USER]);
            Assert.Equal("Storage", read[QueryData.Fields.SCOPE]);
            Assert.Null(read[QueryData.Fields.COMPUTER]);
        }
    }
}
