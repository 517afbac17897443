using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Remoting;
using System.Security.Principal;
using Caltavex.Utils;
using Caltavex.Common.Agent;
using Caltavex.Common;

namespace Caltavex.Backend.Agent.Controller.TextExtraction
{
    /// <summary>
    /// Used by IDataParserManager::Init()
    /// </summary>
    public static class DataParsersRemotingConsts
    {
        #region Public Members

        public const string SDPExtractorRemotingChannelName = "SDPExtractorChannel";
        /// <summary>
        /// This is readonly rather than const because its value depends on the dev-mode check made
        /// when the class is first used.
        /// </summary>
        public static readonly string IPCRemotingExtractorPort;

        public static readonly string IPCRemotingExtractorIntrfacePort;

        public const string IPCRemotingParserManagerURI = "ParserManager";
        public static readonly string IPCParserManagerServicePath;

        public const string SDPAgentExtractorIntrfaceRemotingChannelName = "SDPAgentExctractorChannel";
        public const string SDPExtractorName = @"SDPExtractor.exe";
        public const int ConnectionTimeout = 3000;
        #endregion

        #region Private Members
        private const string DevPortSuffix = "DEV";
        #endregion

        static DataParsersRemotingConsts()
        {
            IPCRemotingExtractorPort = "SDPExtractor";
            IPCRemotingExtractorIntrfacePort = "SDPExtractorInterface";
            // In dev mode the port names get "DEV" appended, so a dev instance uses its own IPC
            // ports.
            if (AgentEnvironmentUtils.DevMode)
            {
                IPCRemotingExtractorPort += DevPortSuffix;
                IPCRemotingExtractorIntrfacePort += DevPortSuffix;
            }

            IPCParserManagerServicePath =
                "ipc://" + IPCRemotingExtractorIntrfacePort + @"/" + IPCRemotingParserManagerURI;
        }
    }
}
