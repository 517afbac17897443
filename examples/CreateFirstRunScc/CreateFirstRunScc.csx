// The first-run policy file (.scc) the server makes for a machine's agent (ClientConfig.scc of the
// client installation folder, ServerUtils.CreateClientInstallFolder), for Mono's csharp, run from
// the repository root after ./build.sh, the database example and a start of the local service
// (which registers its node: the addresses the global settings give the agents):
//
//   csharp -r:bin/Caltavex.Utils.dll -r:bin/Caltavex.Common.dll -r:bin/Caltavex.Backend.Server.dll \
//          -r:bin/ManagementServerUtils.dll -r:bin/ManagementServerConstants.dll -r:bin/ManagementServerSettings.dll \
//          -s examples/CreateFirstRunScc/CreateFirstRunScc.csx <file>
//
// The console asks the local service for it, behind the licence check; this runs from just
// behind that check, as the tests do: the licence given is an empty one.

using System.Globalization;
using System.IO;
using Caltavex;
using Caltavex.Backend.Server.Policy;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Trace;

class ConsoleTraceWriter : TraceWriter
{
    public override void Write(string text) { Console.WriteLine(text); }
}

if (Args.Length != 1)
{
    Console.Error.WriteLine("usage: CreateFirstRunScc.csx <file>");
    Environment.Exit(2);
}
Tracer tracer = new Tracer(new ConsoleTraceWriter());
using (IDBManagerFactory factory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer, ServerConfigurationUtils.GetDBInfo())))
{
    DBManager db = factory.AcquireConnectedDBManager();
    IConfiguration config = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer, db, null).Unwrap();
    factory.ReleaseDBManager(db);
    using (DBPolicyDataSource policies = new DBPolicyDataSource(tracer, factory, (string)config["exportImportPlugIns"]))
    {
        // The console's name for the policy of a client installation (SettingsManager).
        Environment.Exit(SccCreators.CreateDlpAgentScc(Path.GetFullPath(Args[0]), config, policies, new CultureInfo("en-US"),
            new LicensingInfo(), "Global Policy Settings", tracer) ? 0 : 1);
    }
}
