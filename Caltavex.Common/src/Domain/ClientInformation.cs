using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Caltavex.Common.Domain
{
    /// <summary>
    /// What the server learned about a client from its events, as items named after the columns
    /// the clients tables keep; only the items present are written.
    /// </summary>
    [Serializable]
    public class ClientInformation : Dictionary<string, object>
    {
        /// <summary>Items the event plug-ins fill in, named as the items are.</summary>
        public enum ClientInformationItems
        {
            SoftwareVersion,
            EffectivePolicyLastUpdate,
            DiscoveryStatus,
            DiscoveryScanRevision,
            DiscoveryDateOfLastScan,
            DiscoveryPolicyName,
            SettingsMachinePolicyName,
            SettingsEffectivePolicyName
        }

        /// <summary>Creates the information of the given client.</summary>
        public ClientInformation(string clientId, AgentTypes agentType)
        {
            ClientId = clientId;
            AgentType = agentType;
        }

        /// <summary>Deserialises the information.</summary>
        protected ClientInformation(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ClientId = info.GetString("ClientId");
            AgentType = (AgentTypes)info.GetValue("AgentType", typeof(AgentTypes));
        }

        /// <summary>The client's id.</summary>
        public string ClientId { get; private set; }

        /// <summary>The kind of agent.</summary>
        public AgentTypes AgentType { get; private set; }

        /// <summary>Records that the client was just heard from (its last activity time).</summary>
        public void AccessDefaultProperties()
        {
            this["LastActivityTime"] = DateTime.UtcNow;
        }

        /// <summary>An item by its well-known name; null when absent.</summary>
        public object this[ClientInformationItems item]
        {
            get
            {
                object value;
                return TryGetValue(item.ToString(), out value) ? value : null;
            }
            set { this[item.ToString()] = value; }
        }

        /// <inheritdoc/>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ClientId", ClientId);
            info.AddValue("AgentType", AgentType);
        }
    }
}
