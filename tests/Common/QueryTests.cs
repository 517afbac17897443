using System.Globalization;
using System.IO;
using Caltavex.Common.Policy;
using Caltavex.Common.Queries;
using Caltavex.Utils.Xml;
using Xunit;

namespace Caltavex.Tests.Common
{
    /// <summary>
    /// A new query takes the filters its data source configuration gives; the server stores the
    /// body as XML text and reads the same filters back.
    /// </summary>
    public class QueryTests
    {
        private const string Config_ =
            "<dataSources><dataSource type='Device' readTable='deviceevents' writeTable='deviceevents'>" +
            "<column name='UserName' metadata='User'><filter kind='Text' column='UserName' enabled='False' text=''/></column>" +
            "<column name='Time' type='System.DateTime' metadata='EventTimeGMT'/>" +
            "</dataSource></dataSources>";

        [Fact]
        public void ABodyStoredAsXmlReadsBackTheSameFilters()
        {
            Query.DatasourceConfig = new DataSourceConfig(XmlUtils.LoadXml(Config_).DocumentElement);
            try
            {
                Query query = Query.Create(DataSource.Types.Device, 7);
                TextFilter filter = (TextFilter)query.Body["UserName"];
                filter.Enabled = true;
                filter.Text = "ann";

                Query.QueryBody stored = new Query.QueryBody(query.Body.ToXml().OuterXml);

                TextFilter read = (TextFilter)stored["UserName"];
                Assert.True(read.Enabled);
                Assert.Equal("ann", read.Text);
                Assert.False(stored.HasFilter("Time"));
            }
            finally
            {
                Query.DatasourceConfig = null;
            }
        }

        /// <summary>The built-in queries the database maintenance adds are read from query files.</summary>
        [Fact]
        public void QueriesExportedToAFileImportWithTheirFilters()
        {
            Query.DatasourceConfig = new DataSourceConfig(XmlUtils.LoadXml(Config_).DocumentElement);
            string file = Path.GetTempFileName();
            try
            {
                Query query = Query.Create(DataSource.Types.Device, 7);
                query.Name = "Ann's devices";
                ((TextFilter)query.Body["UserName"]).Text = "ann";
                QueryUtils.ExportQueries(new[] { query }, file);

                Query read = Assert.Single(QueryUtils.ImportQueries(file, new PolicyEntitiesLocalizer(CultureInfo.InvariantCulture)));

                Assert.Equal(DataSource.Types.Device, read.Type);
                Assert.Equal("Ann's devices", read.Name);
                Assert.Equal("ann", ((TextFilter)read.Body["UserName"]).Text);
            }
            finally
            {
                Query.DatasourceConfig = null;
                File.Delete(file);
            }
        }
    }
}
