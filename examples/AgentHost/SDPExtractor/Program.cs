// Stand-in for SDPExtractor.exe (not in the sources), the process the agent's RemoteParsersManager
// starts next to it (with the agent's process id) to host its text extraction parsers: it hands
// the agent a RemoteParserFactory of the agent library's parsers and lives as long as the agent.
// The agent asks it for the KeyView parser; the native KeyView library of Unix (kv_lib/kvfilter.so,
// which KeyViewParser loads) can't be had, so that name is served, like the Windows name, by the
// KeyView .NET filter parser (KeyViewFileParser), whose filter has a stand-in.

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using Caltavex.Backend.Agent.Controller.TextExtraction;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Trace;

namespace Caltavex.Examples.AgentHost.SDPExtractor
{
    /// <summary>mono SDPExtractor.exe &lt;agent process id&gt;, as the agent starts it.</summary>
    public static class Program
    {
        /// <summary>The extractor's entry point.</summary>
        public static int Main(string[] args)
        {
            int agentId = int.Parse(args[0]);
            Tracer tracer = new Tracer(new NullTraceWriter());

            RemotingUtils.RegisterIpcServerChannel(tracer, DataParsersRemotingConsts.IPCRemotingExtractorPort,
                DataParsersRemotingConsts.SDPExtractorRemotingChannelName, DataParsersRemotingConsts.ConnectionTimeout);
            IRemoteParsersManager manager = (IRemoteParsersManager)Activator.GetObject(typeof(IRemoteParsersManager),
                DataParsersRemotingConsts.IPCParserManagerServicePath);

            List<ParserConfig> parsers = new List<ParserConfig>();
            foreach (string name in new[] { "KeyViewParser", KeyViewFileParser.PARSER_NAME })
            {
                ParserConfig config = new ParserConfig();
                config.ParserName = name;
                config.ParserAssembly = typeof(KeyViewFileParser).Assembly.FullName;
                config.ParserType = typeof(KeyViewFileParser).FullName;
                config.ParserInitInfo = new Dictionary<string, string>();
                config.ParserInitInfo[KeyViewFileParser.InitArgs.KeyViewLibraryPath] = AppDomain.CurrentDomain.BaseDirectory;
                parsers.Add(config);
            }
            manager.RemoteFactory = new RemoteParserFactory(tracer, parsers, manager.Helper);

            // Mono can't wait for a process it did not start: the agent is looked up until it is gone.
            while (IsRunning_(agentId))
            {
                Thread.Sleep(1000);
            }
            return 0;
        }

        private static bool IsRunning_(int processId)
        {
            try
            {
                return !Process.GetProcessById(processId).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
