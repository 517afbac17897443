/*
 * Entry point for a command-line tool that migrates legacy log tables. It reads option definitions
 * from an embedded XML resource and parses the process arguments against them. Unless help is
 * asked for, it builds a pooled database manager factory from a DB config XML file and passes it,
 * with the tracer, to a TableTypeMigrator. It runs MigrateTableType for the server, client and
 * file handlers in that order, then calls ManipulateData. The migrateData and fixClientVersion
 * flags decide which of those stages do any work. Any exception is printed to the console and
 * traced instead of ending the process with an error.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;

using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Utils;
using Caltavex.Utils.CmdLine;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Resources;

using Caltavex.Protector.Admin.App.DBMaintenance;

namespace Caltavex
{
    class LegacyLogsMigrator
    {
        //options -i <config XML> -help, -migrateData, -fixClientVersion
        private const string _OPT_I = "i";
        private const string _OPT_HELP = "help";
        private const string _OPT_MIGRATE = "migrateData";
        private const string _OPT_FIXCLIENTVERSION = "fixClientVersion";

        static void Main(string[] args)
        {
            Tracer tracer = TracerFactory.GetAsyncRollingFileTracer("LogsUpgrader",
                ".\\", "LogsUpgrader", 5, 5 * 1024 * 1024, TraceLevels.Error | TraceLevels.Critical);

            CmdLineParser parser = null;

            try
            {
                // The resource name comes from the class namespace, so here it resolves to
                // "Caltavex.cmdlineconf.xml"; renaming the namespace or the embedded file breaks
                // option parsing.
                using (Stream stream = ResourceUtils.GetResourceStream(System.Reflection.Assembly.GetExecutingAssembly(), typeof(LegacyLogsMigrator).Namespace + ".cmdlineconf.xml"))
                {
                    XmlTextReader reader = new XmlTextReader(stream);
                    parser = new CmdLineParser(reader, Environment.GetCommandLineArgs(), true);
                }
                // Help also prints when no option at all is given, and the process exits before
                // Validate runs, so running with no arguments never reports a validation error.
                if (parser.IsOptionEnabled(_OPT_HELP) || parser.EnabledOptions.Length == 0)
                {
                    Console.WriteLine(parser.GetDefaultHelpString());
                    Environment.Exit((int)ExitCodesEnum.Success);
                }

                parser.Validate();

                bool migrate = parser.IsOptionEnabled(_OPT_MIGRATE);
                bool fixClientVersion = parser.IsOptionEnabled(_OPT_FIXCLIENTVERSION);
                // Only the first argument of -i is used; without -i the path stays null and is
                // still passed to GetManagerFactory_.
                string dbConfigPath = parser.IsOptionEnabled(_OPT_I) ? parser.GetOption(_OPT_I).GetArgument(0) : null;

                // The cast relies on the SecuredObject wrapping the PooledDBManagerFactory built
                // in GetManagerFactory_.
                IDBManagerFactory dbFactory = (IDBManagerFactory)GetManagerFactory_(dbConfigPath, tracer).Unwrap();
                TableTypeMigrator tableTypeMigrator = new TableTypeMigrator(dbFactory, tracer, migrate, fixClientVersion);

                Console.WriteLine("Starting legacy logs migrater");
                tracer.Info("Starting logs upgrader");
                // Handler order sets the order in which server, client and file tables are
                // migrated. Each handler's constructor already opens a connection, so a database
                // failure can surface here.
                BaseTableHandler[] tableHandlers = { new ServerHandler(dbFactory, tracer),
                                                     new ClientHandler(dbFactory, tracer), 
                                                     new FileHandler(dbFactory, tracer)};
                foreach (BaseTableHandler handler in tableHandlers)
                {
                    tableTypeMigrator.MigrateTableType(handler);
                }
                // Runs after every handler, so the client version update also reaches rows copied
                // during migration.
                tableTypeMigrator.ManipulateData();
                Console.WriteLine("Finished legacy logs migrater");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error running legacy logs migrater:");
                Console.WriteLine(ex.Message);
                tracer.Error(ex);
            }
            tracer.Info("Logs upgrader finished.");
        }

        /// <summary>
        /// Loads the XML file, builds DBInfo from its root element, and wraps a pooled factory that
        /// shares the caller's tracer.
        /// </summary>
        static SecuredObject GetManagerFactory_(string dbInfoPath, Tracer tracer)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(dbInfoPath);

            // Create db info
            DBInfo info = new DBInfo(doc.DocumentElement);
            IDBProvider provider = DBProviderFactory.GetDBProvider(tracer, info, 0, 500);

            PooledDBManagerFactory managerFactory = new PooledDBManagerFactory(provider);
            managerFactory.Tracer = tracer;
            return new SecuredObject(managerFactory, true, false);
        }
    }
}
