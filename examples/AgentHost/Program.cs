// Stand-in for the native endpoint agent process (not in the sources) that hosts the agent
// library (Caltavex.Backend.Agent.Controller): it prepares the agent's application folder the way the agent's installation
// leaves it (the settings the library reads at start, the first-run policy file the server made
// for this machine, the extraction process next to it), loads the library there and starts it,
// then acts as the native hook that calls the data control plug-in by name over the plug-in
// manager's pipe.

using System;
using System.Configuration;
using System.IO;
using System.IO.Pipes;
using System.Security;
using System.Text;
using System.Xml;

using Microsoft.Win32;

using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Backend.Agent.Controller.AgentMain.Plugins;
using Caltavex.Utils.Plugins;

namespace Caltavex.Examples.AgentHost
{
    /// <summary>
    /// mono AgentHost.exe [-folder dir] [-scc file] [-server url] [-channel name] text...:
    /// starts the agent in its folder, has each text inspected on the channel, prints the
    /// plug-in's answers and stops the agent.
    /// </summary>
    public static class Program
    {
        /// <summary>The channel a text is seen on unless -channel names another.</summary>
        public const string DefaultChannel = "ChannelCrossApplication";

        private const string PLUGIN_NAME_ = "DataControlPlugin";
        private const int PIPE_TIMEOUT_MILLISECONDS_ = 30000;
        private static readonly TimeSpan SEND_TIMEOUT_ = TimeSpan.FromSeconds(30);

        /// <summary>The example's entry point.</summary>
        public static int Main(string[] args)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AgentHost");
            string scc = null;
            string server = ConfigurationManager.AppSettings["serverUrl"];
            string channel = DefaultChannel;
            int first = 0;
            for (; first + 1 < args.Length && args[first].StartsWith("-"); first += 2)
            {
                switch (args[first])
                {
                    case "-folder": folder = Path.GetFullPath(args[first + 1]); break;
                    case "-scc": scc = args[first + 1]; break;
                    case "-server": server = args[first + 1]; break;
                    case "-channel": channel = args[first + 1]; break;
                    default: return Usage_();
                }
            }
            if (first == args.Length)
            {
                return Usage_();
            }

            AppDomain agentDomain;
            AgentService agent;
            try
            {
                agent = Start(folder, scc, server, out agentDomain);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("The agent did not start: {0}", ex);
                return 1;
            }
            try
            {
                using (Stream pipe = ConnectToPlugins())
                {
                    for (int i = first; i < args.Length; i++)
                    {
                        DataControlPlugin.InspectionReturnValues decision = Inspect(pipe, channel, args[i]);
                        Console.WriteLine("{0}: {1} ({2})", args[i], (int)decision, decision);
                    }
                }
            }
            finally
            {
                Stop(agent, agentDomain);
            }
            return 0;
        }

        /// <summary>
        /// Prepares the agent's folder (see <see cref="PrepareAgentFolder_"/>) and starts the agent
        /// there for the logged-on user, in its application domain.
        /// </summary>
        public static AgentService Start(string folder, string scc, string server, out AppDomain agentDomain)
        {
            agentDomain = PrepareAgentFolder_(folder, scc, server);
            AgentService agent = (AgentService)agentDomain.CreateInstanceFromAndUnwrap(typeof(AgentService).Assembly.Location, typeof(AgentService).FullName);
            try
            {
                agent.Start(Path.Combine(folder, "Logs"), Environment.UserName, "S-1-22-1-" + Mono.Unix.Native.Syscall.getuid(), !string.IsNullOrEmpty(server));
            }
            catch (Exception)
            {
                AppDomain.Unload(agentDomain);
                throw;
            }
            return agent;
        }

        /// <summary>
        /// Stops the agent (with a server, once it has sent its events and had its policy answered, or after 30 seconds) and
        /// unloads its application domain.
        /// </summary>
        public static void Stop(AgentService agent, AppDomain agentDomain)
        {
            agent.Stop(SEND_TIMEOUT_);
            AppDomain.Unload(agentDomain);
        }

        /// <summary>Connects to the plug-in manager's pipe, as the native hook does.</summary>
        public static Stream ConnectToPlugins()
        {
            NamedPipeClientStream pipe = new NamedPipeClientStream(".", PluginManagerConsts.PipeName, PipeDirection.InOut);
            pipe.Connect(PIPE_TIMEOUT_MILLISECONDS_);
            return pipe;
        }

        /// <summary>
        /// Has the data control plug-in inspect a text seen on the channel: starts the inspection,
        /// waits for its decision, then for the inspection's end; returns the decision.
        /// </summary>
        public static DataControlPlugin.InspectionReturnValues Inspect(Stream pipe, string channel, string text)
        {
            string uid = Execute_(pipe, "StartInspectDataText", InspectorMessage_(channel, text));
            string decision = Execute_(pipe, "WaitForInspectionDecision", uid);
            Execute_(pipe, "WaitForInspectionCompletion", uid);
            return (DataControlPlugin.InspectionReturnValues)int.Parse(decision);
        }

        private static int Usage_()
        {
            Console.Error.WriteLine("usage: mono AgentHost.exe [-folder <agent folder>] [-scc <first-run .scc file>] [-server <server url>] [-channel <channel>] <text>...");
            return 2;
        }

        /// <summary>
        /// What the agent's installation leaves for its first start: the application settings
        /// its tracer reads, its extraction process, the server address (registry PSUrl), the
        /// first-run .scc under policy\; then the agent's application domain on that folder.
        /// </summary>
        private static AppDomain PrepareAgentFolder_(string folder, string scc, string server)
        {
            string policyFolder = Path.Combine(folder, "policy");
            Directory.CreateDirectory(policyFolder);
            if (scc != null && !File.Exists(Path.Combine(policyFolder, "policydb.db")))
            {
                File.Copy(scc, Path.Combine(policyFolder, Path.GetFileName(scc)), true);
            }

            // The agent starts its extraction process from its folder; that process finds the
            // libraries where this program runs (MONO_PATH).
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SDPExtractor.exe"), Path.Combine(folder, "SDPExtractor.exe"), true);
            Environment.SetEnvironmentVariable("MONO_PATH", AppDomain.CurrentDomain.BaseDirectory);

            // Mono keeps its registry in files: the agent's registry stays with its folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(folder, "registry"));
            if (!string.IsNullOrEmpty(server))
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SecurityAgent.URL_REG_LOCATION))
                {
                    key.SetValue(SecurityAgent.URL_REG_NAME, server);
                }
            }

            string configFile = Path.Combine(folder, "agent.config");
            File.WriteAllText(configFile,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n  <appSettings>\n" +
                "    <add key=\"TraceFileCount\" value=\"5\"/>\n" +
                "    <add key=\"TraceFileMaxSize\" value=\"5242880\"/>\n" +
                "    <add key=\"TraceLevel\" value=\"Info\"/>\n" +
                "    <add key=\"SynchedTraceLevel\" value=\"Error\"/>\n" +
                "    <add key=\"TraceFilePrefix\" value=\"" + AgentService.TracerName + "\"/>\n" +
                "  </appSettings>\n</configuration>\n");
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = folder + Path.DirectorySeparatorChar;
            setup.ConfigurationFile = configFile;
            return AppDomain.CreateDomain("Agent", null, setup);
        }

        /// <summary>The hook's message: one text data item seen on the channel.</summary>
        private static string InspectorMessage_(string channel, string text)
        {
            return "<inspectorMessage version=\"1\" channel=\"" + channel + "\"><context/>" +
                "<dataItem><dataEncoding>text</dataEncoding><textFormat>clearText</textFormat><data>" +
                SecurityElement.Escape(text) + "</data></dataItem></inspectorMessage>";
        }

        /// <summary>
        /// Calls an [Executable] method of the plug-in by name, as the native caller does: a
        /// request in the plug-in manager's XML format on its pipe; returns the answer's text.
        /// </summary>
        private static string Execute_(Stream pipe, string method, string arg)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement execute = doc.CreateElement("execute");
            execute.SetAttribute("plugin", PLUGIN_NAME_);
            execute.SetAttribute("method", method);
            execute.AppendChild(doc.CreateElement("arg")).InnerText = arg;
            byte[] request = Encoding.UTF8.GetBytes(execute.OuterXml);
            pipe.Write(BitConverter.GetBytes(request.Length), 0, 4);
            pipe.Write(request, 0, request.Length);
            pipe.Flush();

            byte[] answer = Read_(pipe, BitConverter.ToInt32(Read_(pipe, 4), 0));
            doc.LoadXml(Encoding.UTF8.GetString(answer));
            if (doc.DocumentElement.Name != "result")
            {
                throw new InvalidOperationException(method + " failed: " + doc.DocumentElement.InnerText);
            }
            return doc.DocumentElement.InnerText;
        }

        private static byte[] Read_(Stream pipe, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count; )
            {
                int n = pipe.Read(buffer, read, count - read);
                if (n == 0)
                {
                    throw new EndOfStreamException("The agent closed its pipe");
                }
                read += n;
            }
            return buffer;
        }
    }
}
