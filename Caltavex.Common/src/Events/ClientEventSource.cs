using Caltavex.Common.Domain;

namespace Caltavex.Common.Events
{
    /// <summary>Events an agent submitted, with what its event header told about it.</summary>
    public class ClientEventSource : EventSource
    {
        /// <summary>The operating system of the agent's host.</summary>
        public class OSInfo
        {
            /// <summary>The system is not known (the agent did not tell): named, as the agents name theirs, by its number.</summary>
            public static readonly OSInfo Unknown = new OSInfo(((int)Caltavex.Utils.OSNames.Unknown).ToString(), string.Empty);

            /// <summary>Creates the information.</summary>
            public OSInfo(string name, string servicePack)
            {
                Name = name;
                ServicePack = servicePack;
            }

            /// <summary>The system's name.</summary>
            public string Name { get; set; }

            /// <summary>The service pack.</summary>
            public string ServicePack { get; set; }
        }

        /// <summary>Creates the source of a host of unknown hardware.</summary>
        public ClientEventSource(string clientId, string hostName, string clientVersion, string clientBuildNumber,
            AgentTypes agentType, OSInfo clientOS, bool isFromServer)
            : this(clientId, hostName, clientVersion, clientBuildNumber, agentType, clientOS, isFromServer, HardwareTypes.Unknown)
        {
        }

        /// <summary>Creates the source.</summary>
        /// <param name="isFromServer">Whether the server raised the events on the agent's behalf.</param>
        public ClientEventSource(string clientId, string hostName, string clientVersion, string clientBuildNumber,
            AgentTypes agentType, OSInfo clientOS, bool isFromServer, HardwareTypes hardwareType)
            : base(hostName)
        {
            ClientId = clientId;
            ClientVersion = clientVersion;
            ClientBuildNumber = clientBuildNumber;
            AgentType = agentType;
            ClientOS = clientOS;
            IsFromServer = isFromServer;
            HardwareType = hardwareType;
        }

        /// <summary>The agent's id.</summary>
        public string ClientId { get; private set; }

        /// <summary>The agent's version.</summary>
        public string ClientVersion { get; set; }

        /// <summary>The agent's build number.</summary>
        public string ClientBuildNumber { get; set; }

        /// <summary>The kind of agent.</summary>
        public AgentTypes AgentType { get; private set; }

        /// <summary>The host's operating system.</summary>
        public OSInfo ClientOS { get; private set; }

        /// <summary>Whether the server raised the events on the agent's behalf.</summary>
        public bool IsFromServer { get; private set; }

        /// <summary>The kind of host.</summary>
        public HardwareTypes HardwareType { get; private set; }
    }
}
