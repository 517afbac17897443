namespace Caltavex.Common
{
    /// <summary>Constants of the agent and of its exchanges with the server.</summary>
    public static class ClientConstants
    {
        /// <summary>The data tunnel request entry telling what the request carries (a <see cref="Events.TransimittedDataTypes"/>).</summary>
        public const string DICTIONARY_KEY_TAG_TRANSMISSION_TYPE_TAG = "[TransmissionType]";
        /// <summary>The data tunnel request entry carrying the agent's id.</summary>
        public const string DICTIONARY_KEY_TAG_CLIENTID_TAG = "[ClientId]";
        /// <summary>The data tunnel request entry carrying the agent's token.</summary>
        public const string DICTIONARY_KEY_TAG_CLIENTTOKEN_TAG = "[ClientToken]";
        /// <summary>The data tunnel request entry carrying the agent's protocol version.</summary>
        public const string DICTIONARY_KEY_TAG_AGENT_VERSION = "[AgentVersion]";
        /// <summary>The data tunnel response entry carrying the overall result.</summary>
        public const string DICTIONARY_KEY_TAG_RESULT = "[Result]";
        /// <summary>The key of the token a demo client sends.</summary>
        public const string DICTIONARY_KEY_TAG_DEMO_CLIENT_TOKEN = "[DemoClientToken]";
        /// <summary>The agent's registry key under the company key.</summary>
        public const string DataProtectionAgentKey = "DataProtectionAgent";
        /// <summary>The secure-storage item that preserves the policy signature verification key.</summary>
        public const string ArmadilloItemPublicKey = "PolicyPublicKey";
        /// <summary>The secure-storage item that preserves the policy encryption key.</summary>
        public const string ArmadilloItemSymmetricKey = "PolicySymmetricKey";
        /// <summary>Marks a legacy policy text as base64 payload.</summary>
        public const string LegacySCCTag = "[SCC]";
        /// <summary>The largest piece a policy is split into when written to the registry or an INI file.</summary>
        public const int POLICY_CHUNK_SIZE = 2000;

        /// <summary>The status a server web service returns (the same numbers as <see cref="Common.WebServiceStatus"/>).</summary>
        public enum WebServiceStatus
        {
            Success = Common.WebServiceStatus.Success,
            OK = Common.WebServiceStatus.OK,
            STATUS_OK = Common.WebServiceStatus.STATUS_OK,
            Failed = Common.WebServiceStatus.Failed,
            RetryLater = Common.WebServiceStatus.RetryLater,
            DenialInSource = Common.WebServiceStatus.DenialInSource,
            Statistics = Common.WebServiceStatus.Statistics,
            SendImmediate = Common.WebServiceStatus.SendImmediate,
            STATUS_TRANSMISSION_FAILURE = Common.WebServiceStatus.STATUS_TRANSMISSION_FAILURE
        }

        /// <summary>The commands the server sends an agent.</summary>
        public enum ServerControlCommands
        {
            WorkstationShutdown,
            SendEvents,
            WMISendLogs,
            RequestUpdatePolicy,
            WMIConfigServerUrl,
            WMIConnectServer,
            WMIRefreshPolicy,
            WMIUpdateCrawlerParameters,
            WMIStopScan,
            SERVER_CONTROL_CMD_START_RESCAN_DISCOVERER_POLICY
        }

        /// <summary>The hard disk encryption status an agent reports.</summary>
        public enum HardDiskEncryptionStatus
        {
            None,
            Unknown,
            Disabled,
            Encrypting,
            Encrypted,
            Decrypting
        }

        /// <summary>The kinds of keys the agent's security layer keeps.</summary>
        public enum SSLKeyTypes
        {
            SymmetricKey,
            PublicKey,
            PrivateKey,
            BackendClient,
            Internal,
            /// <summary>An AES-256 key; the agent's security layer tells it from the other symmetric (3DES) keys.</summary>
            AES256,
            SYMMETRIC = SymmetricKey,
            SSL_KT_SYMMETRIC_KEY = SymmetricKey,
            RSA_PUB = PublicKey,
            RSA_PRIV = PrivateKey
        }

        /// <summary>The encryption algorithms of the agent's security layer.</summary>
        public enum SSLEncryptionAlgorithms
        {
            Aes256,
            Rijndael,
            TDES_CBC,
            RSA,
            RSA_MD5,
            RC4,
            AES256 = Aes256,
            AES = Aes256,
            SSL_EA_AES256 = Aes256,
            SSL_EA_RSA2048 = RSA,
            TRIPLEDES = TDES_CBC
        }

        /// <summary>The hash algorithms of the agent's security layer.</summary>
        public enum SSLHashTypes
        {
            MD5,
            SHA1
        }

        /// <summary>The results of the agent's security layer.</summary>
        public enum SSLErrorCodes
        {
            ERROR_SUCCESS = 0,
            ERROR_NOT_SUPPORTED = 1,
            ERROR_INVALID_PARAMS = 2,
            ERROR_INVALID_KEY = 3,
            SSL_ERROR_BUFFER_OVERFLOW = 4,
            SSL_ERROR_HEAP_ERROR = 5,
            SSL_ERROR_UNKNOWN = 6,
            SSL_ERROR_OK = ERROR_SUCCESS
        }

        /// <summary>What an agent does with a removable device that is not encrypted.</summary>
        public enum UnencryptedDeviceFallbackAction
        {
            Block,
            ReadOnly,
            Allow
        }
    }
}
