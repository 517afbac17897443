namespace Caltavex.Backend.Server.Secrets
{
    /// <summary>
    /// This class has all the additional params keys for a plugin request.
    /// </summary>
    public class PluginConstants
    {
        // Common conf
        public const string MachineIDInt = "machineID";//needed namely for machine specific secrets.
        /// <summary>
        /// Holds the user's primary key. Local user accounts are sent as 0.
        /// </summary>
        public const string UserIDInt = "userID"; //needed for user specific secrets
        /// <summary>
        /// Holds a BoundEntityType value.
        /// </summary>
        public const string EntityTypeEnum = "entityType";
        /// <summary>
        /// When present on removal, it limits the removal to this single secret id.
        /// </summary>
        public const string SecretIDString = "secretID";
        
        // For now an extra parameter, don't see why I need it since secrets should be
        // encrypted server side. This way it's possible to have specific behavior per client version.
        public const string AgentTypeEnum = "agentType";
        /// <summary>
        /// Holds an AgentVersion object, despite the name.
        /// </summary>
        public const string ClientVersionEnum = "clientVersion";

        //GetSecrets conf
        public const string OverrideExistingBool = "overrideExisting";
    }
}
