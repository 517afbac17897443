// The host's part of the server installer's database step (the installer package made the
// database at install), for Mono's csharp, run from the repository root after ./build.sh:
//
//   csharp -r:bin/Caltavex.Utils.dll -r:bin/Caltavex.Backend.Server.dll -r:bin/ManagementServerUtils.dll \
//          -r:bin/Admin.App.DBMaintenance.dll \
//          -s examples/CreateDatabase/CreateDatabase.csx <name> <user> <password> [<host> [<port>]]
//
// Creates the empty database <name> on the MySQL/MariaDB server (host 127.0.0.1 and port 3306
// when not given; the user needs the rights to create it, or it exists already without tables),
// writes bin/dbinfo.xml pointing at it, and creates the schema of the current version in it
// through the database maintenance (DBMaintenanceManager.CreateSchema). The new configuration
// holds the product's version as its serverVersion, the one the service checks at start.

using System.Globalization;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.DB;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Protector.Admin.App.ManagementServer;

class ConsoleTraceWriter : TraceWriter
{
    public override void Write(string text) { Console.WriteLine(text); }
}

if (Args.Length < 3)
{
    Console.Error.WriteLine("usage: CreateDatabase.csx <name> <user> <password> [<host> [<port>]]");
    Environment.Exit(2);
}
string dbName = Args[0];
string host = Args.Length > 3 ? Args[3] : "127.0.0.1";
uint port = Args.Length > 4 ? uint.Parse(Args[4]) : 3306;
Tracer tracer = new Tracer(new ConsoleTraceWriter());
// The culture the new configuration is made in (its names and the server's cultureName).
LocalizationUtils.CultureInfo = new CultureInfo("en-US");

try
{
    // The empty database, made through the server itself (no database named).
    DBInfo serverInfo = new DBInfo(Args[1], Args[2], "", host, "", port, 1000000, DBProviders.MySql, false, "");
    try
    {
        DBUtils.CreateEmptySchema(serverInfo, tracer, dbName);
    }
    catch (DBExceptionDatabaseExist)
    {
        tracer.Info("Database {0} exists already", dbName);
    }

    // bin/dbinfo.xml: where the server, the tools and the version handlers find the database.
    DBInfo dbInfo = new DBInfo(Args[1], Args[2], "", host, dbName, port, 1000000, DBProviders.MySql, false, "");
    dbInfo.ToXml(false).Save(ManagementServerConstants.DBInfoFile);
    tracer.Info("Wrote {0}", ManagementServerConstants.DBInfoFile);

    using (IDBManagerFactory factory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer, dbInfo)))
    {
        DBManager db = factory.AcquireConnectedDBManager();
        int tables = db.ShowTables("", false).Count;
        factory.ReleaseDBManager(db);
        if (tables > 0)
        {
            Console.Error.WriteLine("Database {0} has tables already; drop it first to create it anew", dbName);
            Environment.Exit(1);
        }
        using (ClusterNodeDataSource nodes = new ClusterNodeDataSource(tracer, factory, 5))
        {
            DBMaintenanceManager maintenance = Caltavex.DBMaintenanceManagerFactory.GetDBMaintenanceManager(tracer,
                new DBMaintenanceTasksDataSource(tracer, "dbmaintenancetasks", nodes, factory, dbInfo));
            maintenance.AcquireExternalLock();
            try
            {
                maintenance.CreateSchema(typeof(DBMaintenanceManager).Assembly.GetName().Version, false);
            }
            finally
            {
                maintenance.ReleaseExternalLock();
            }
        }
    }
    tracer.Info("Database {0} created", dbName);
}
catch (Exception e)
{
    tracer.Error(e, "Failed to create database {0}", dbName);
    Environment.Exit(1);
}
