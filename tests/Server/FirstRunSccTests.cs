using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;
using Caltavex.Common;
using Caltavex.Common.Agent;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Tests.Host;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// The first-run policy file (.scc) of a machine's agent, as the server makes it for the
    /// client installation folder, on a database made by the database maintenance's scripts. It starts behind the local
    /// service's licence check: the licence given is an empty one.
    /// </summary>
    public class FirstRunSccTests
    {
        /// <summary>
        /// Made while the local service runs (it has registered its node, under its brand and the
        /// web site of bin/iis.xml): the global settings give the agent the addresses of the
        /// agents' web application that web/host.sh serves, its registration at the authentication
        /// web service and its policy requests at the policy web service.
        /// </summary>
        [Fact]
        public void ServerWritesTheFirstRunSccWithTheAddressesItPublishes()
        {
            string scc = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".scc");
            try
            {
                LocalServiceTests.RunService_(null, host => Assert.True(host.WriteFirstRunScc(scc)));

                DBInfo info = new DBInfo(string.Empty, scc, DBProviders.SQLite);
                info.External = true;
                using (IDBManagerFactory file = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(new Tracer(new NullTraceWriter()), info)))
                {
                    DBManager data = file.AcquireConnectedDBManager();
                    DataTable rows = data.Execute("SELECT Key, Data FROM datastorage");
                    XmlDocument body = new XmlDocument();
                    body.LoadXml((string)data.Execute("SELECT Body FROM policies_machine WHERE Feature = '$$$settings'").Rows[0][0]);
                    file.ReleaseDBManager(data);
                    Assert.Equal(DataRepositoryConsts.SccVersion.ToString(), rows.Select("Key = 'version'")[0]["Data"]);
                    Assert.Contains("Initial Policy", (string)rows.Select("Key = 'defaultProtectorPolicy'")[0]["Data"]);
                    SettingsPolicyBody settings = new SettingsPolicyBody(body.SelectSingleNode("/body/legacy").InnerText);
                    Assert.EndsWith(":8080/CaltavexClient/AuthenticationWebService.asmx",
                        (string)settings[SettingsPolicyProperties.AuthenticationProperties.WebServiceRegisterUrl.ToString()]);
                    Assert.EndsWith(":8080/CaltavexClient/PolicyWebService.asmx",
                        (string)settings[SettingsPolicyProperties.PolicyProperties.WebServiceUrl.ToString()]);
                }
            }
            finally
            {
                File.Delete(scc);
            }
        }

        /// <summary>
        /// The administration's Clients page, Recreate on a folder that exists: the server writes
        /// the policy files over the old ones and copies the agent's installation files in.
        /// </summary>
        [Fact]
        public void RecreateReplacesTheFilesOfAnExistingFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string source = Path.GetFullPath(ManagementServerConstants.ClientInstallDirectory);
            bool madeSource = !Directory.Exists(source);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "ClientConfig.scc"), "old");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "a4-setup.txt"), "setup");
            using (InstalledServerDB server = new InstalledServerDB())
            {
                try
                {
                    DBManager db = server.Factory.AcquireConnectedDBManager();
                    IConfiguration config = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(server.Tracer, db, null).Unwrap();
                    server.Factory.ReleaseDBManager(db);
                    ServerUtils.CreateClientInstallFolder(server.Tracer, new LicensingInfo(), config, server.Factory, folder, "Legacy",
                        new CultureInfo("en-US"), "Global Policy Settings", (string)config["policyRsaConfig"],
                        Convert.FromBase64String((string)config["policySymKey"]), Products.TLM);

                    Assert.NotEqual("old", File.ReadAllText(Path.Combine(folder, "ClientConfig.scc")));
                    Assert.Equal("setup", File.ReadAllText(Path.Combine(folder, "a4-setup.txt")));
                }
                finally
                {
                    Directory.Delete(folder, true);
                    File.Delete(Path.Combine(source, "a4-setup.txt"));
                    if (madeSource)
                    {
                        Directory.Delete(source);
                    }
                }
            }
        }
    }
}
